using System;
using System.IO;
using Xunit;

// The tests share the settings file, the fixed service ports and the process environment.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Updater.Tests
{
    /// <summary>
    /// Points the user's data folders (settings file), and the program's documents
    /// folder (updates folder) at a fresh temporary folder before anything reads them.
    /// </summary>
    internal static class TestHome
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "Updater.Tests-" + Guid.NewGuid().ToString("N"));

        static TestHome()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("HOME", Folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Folder, ".local", "share"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, ".config"));
            Environment.SetEnvironmentVariable("LOCALAPPDATA", Path.Combine(Folder, "AppData", "Local"));
            Environment.SetEnvironmentVariable("APPDATA", Path.Combine(Folder, "AppData", "Roaming"));
            Environment.SetEnvironmentVariable("DORSATRA_DOCUMENTS", Path.Combine(Folder, "Documents"));
        }

        public static void Ensure()
        {
        }
    }
}
