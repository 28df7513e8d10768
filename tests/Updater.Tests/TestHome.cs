using Tests.Shared;
using Xunit;

// The tests share the settings file, the fixed service ports and the process environment.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Updater.Tests
{
    /// <summary>
    /// Points the user's data folders (settings file), and the program's documents
    /// folder (updates folder) at a fresh temporary folder (tests/Shared/TestFolders.cs) before anything reads them.
    /// </summary>
    internal static class TestHome
    {
        public static readonly string Folder;

        static TestHome()
        {
            Folder = TestFolders.NewHome("Updater.Tests");
        }

        public static void Ensure()
        {
        }
    }
}
