using System;
using System.IO;
using Xunit;

// The tests share the settings file, the fixed service ports and the process environment.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Updater.Tests
{
    /// <summary>
    /// Points the user's data folders (settings file), the program's documents folder (updates
    /// folder) and the desktop opener at a fresh temporary folder before anything reads them.
    /// </summary>
    internal static class TestHome
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "Updater.Tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>Where the xdg-open stand-in writes each path the program opens, one a line.</summary>
        public static readonly string OpenedLog = Path.Combine(Folder, "opened.txt");

        static TestHome()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("HOME", Folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Folder, ".local", "share"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, ".config"));
            Environment.SetEnvironmentVariable("LOCALAPPDATA", Path.Combine(Folder, "AppData", "Local"));
            Environment.SetEnvironmentVariable("APPDATA", Path.Combine(Folder, "AppData", "Roaming"));
            Environment.SetEnvironmentVariable("DORSATRA_DOCUMENTS", Path.Combine(Folder, "Documents"));

            // Process.Start of a document or folder reaches the desktop opener (xdg-open under Mono):
            // a recorder stands in for it.
            var bin = Directory.CreateDirectory(Path.Combine(Folder, "bin")).FullName;
            var opener = Path.Combine(bin, "xdg-open");
            File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" >> '" + OpenedLog + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + opener + "\"").WaitForExit();
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        public static void Ensure()
        {
        }
    }
}
