/*
 * The temporary home the tests run in (linked into each test project that needs one): the user's
 * data folders (HOME / XDG_* / LOCALAPPDATA / APPDATA, which the .NET settings provider and the
 * activation key store resolve once, on first use) and the program's documents folder
 * (DORSATRA_DOCUMENTS) are pointed at a fresh temporary folder before anything reads them.
 */
using System;
using System.IO;

namespace Tests.Shared
{
    internal static class TestFolders
    {
        /// <summary>A new temporary folder named after the test project or harness, which the user data folders are pointed at.</summary>
        public static string NewHome(string name)
        {
            var home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), name + "-" + ShortId())).FullName;
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, ".local", "share"));
            Environment.SetEnvironmentVariable("LOCALAPPDATA", Path.Combine(home, "AppData", "Local"));
            Environment.SetEnvironmentVariable("APPDATA", Path.Combine(home, "AppData", "Roaming"));
            Environment.SetEnvironmentVariable("DORSATRA_DOCUMENTS", Path.Combine(home, "documents"));
            return home;
        }

        /// <summary>A short unique folder name: the device stand-in's arguments carry file paths under these folders, and socat limits their length.</summary>
        public static string ShortId() => Guid.NewGuid().ToString("N").Substring(0, 8);
    }
}
