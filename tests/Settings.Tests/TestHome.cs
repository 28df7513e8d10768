using Tests.Shared;
using Xunit;

// The tests share one settings file, which Save() cannot write from two tests at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Settings.Tests
{
    /// <summary>
    /// Points the user's data folders at a fresh temporary folder (tests/Shared/TestFolders.cs) before
    /// anything in this process reads settings.
    /// </summary>
    internal static class TestHome
    {
        public static readonly string Folder;

        static TestHome()
        {
            Folder = TestFolders.NewHome("Settings.Tests");
        }

        public static void Ensure()
        {
        }
    }
}
