// Device stand-in launcher for tests (no product code): runs devices.sh, which `devices.sh testhost
// <OutDir>` copied to <OutDir>/devices/, to start the serial box + motor (COM7) and Aldaza (COM8)
// simulators in a fresh work dir, and points this process at them: the current directory (Mono
// opens "COMn" relative to it) and FAKEMODEM_EVENTS (read by the LD_PRELOAD shim on every event).
// Include in a test project with <Compile Include="..\..\stubs\devices\DeviceStandIns.cs" />.
using System;
using System.Diagnostics;
using System.IO;

namespace DorsaTra.Tests.Devices
{
    public sealed class DeviceStandIns : IDisposable
    {
        private readonly string _previousDirectory;

        /// <param name="options">devices.sh start options, e.g. "--no-aldaza --box-args \"--image /tmp/x.s19\"".</param>
        public DeviceStandIns(string options = "")
        {
            var preload = Environment.GetEnvironmentVariable("LD_PRELOAD") ?? "";
            if (!preload.Contains("libfakemodem.so"))
                throw new InvalidOperationException("LD_PRELOAD lacks libfakemodem.so: run the tests with devices.runsettings (devices.sh testhost).");
            WorkDir = Path.Combine(Path.GetTempPath(), "dorsatra-devices-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(WorkDir);
            Run("start \"" + WorkDir + "\" " + options);
            Environment.SetEnvironmentVariable("FAKEMODEM_EVENTS", Path.Combine(WorkDir, ".devices", "events"));
            _previousDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = WorkDir;
        }

        public string WorkDir { get; }

        public static string Script => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devices", "devices.sh");

        public void Dispose()
        {
            Environment.CurrentDirectory = _previousDirectory;
            Run("stop \"" + WorkDir + "\"");
        }

        private static void Run(string arguments)
        {
            var info = new ProcessStartInfo("bash", "\"" + Script + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(info))
            {
                var output = process.StandardOutput.ReadToEnd();
                var error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("devices.sh " + arguments + " failed: " + error + output);
            }
        }
    }
}
