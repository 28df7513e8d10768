using System;
using System.IO;
using Xunit;

// The tests share one settings file, which Save() cannot write from two tests at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Settings.Tests
{
    /// <summary>
    /// Points the user's data folders at a fresh temporary folder before anything in this process
    /// reads settings: the .NET settings provider and the activation key store resolve their
    /// folders from HOME / XDG_DATA_HOME (LOCALAPPDATA on Windows) once, on first use.
    /// </summary>
    internal static class TestHome
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "Settings.Tests-" + Guid.NewGuid().ToString("N"));

        static TestHome()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("HOME", Folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Folder, ".local", "share"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, ".config"));
            Environment.SetEnvironmentVariable("LOCALAPPDATA", Path.Combine(Folder, "AppData", "Local"));
            Environment.SetEnvironmentVariable("APPDATA", Path.Combine(Folder, "AppData", "Roaming"));
        }

        public static void Ensure()
        {
        }
    }
}
