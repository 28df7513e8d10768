using System;
using System.Diagnostics;
using System.IO;

namespace Updater.Tests
{
    /// <summary>
    /// Starts stubs/services/fakeservices.py (the FileOperations SOAP service and the update table/blob
    /// storage on 127.0.0.1) over a data folder of its own and stops it again; the script also ends by
    /// itself after a minute. The ports are the ones the settings name: App.config's FileOperationsUrl
    /// and the storage account setting's default endpoints.
    /// </summary>
    internal sealed class FakeServices : IDisposable
    {
        public const int SoapPort = 18481;
        public const int BlobPort = 10000;
        public const int TablePort = 10002;

        private readonly Process _process;

        public FakeServices()
        {
            DataFolder = Directory.CreateDirectory(Path.Combine(TestHome.Folder, "services-" + Guid.NewGuid().ToString("N"))).FullName;
            var script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "services", "fakeservices.py");
            _process = Process.Start(new ProcessStartInfo("python3",
                $"\"{script}\" --data \"{DataFolder}\" --soap-port {SoapPort} --blob-port {BlobPort} --table-port {TablePort} --lifetime 60")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            var line = _process.StandardOutput.ReadLine();
            if (line != "ready")
            {
                throw new InvalidOperationException("fakeservices.py did not start: " + line + _process.StandardError.ReadToEnd());
            }
            _process.ErrorDataReceived += (s, e) => { };
            _process.BeginErrorReadLine();
        }

        public string DataFolder { get; }

        /// <summary>A blob of the updater's container, as the storage serves it.</summary>
        public string Blob(string name)
        {
            return Path.Combine(Directory.CreateDirectory(Path.Combine(DataFolder, "blobs", "updatesblob")).FullName, name);
        }

        /// <summary>Stores the updates entity the updater reads (table updatesmetadata, partition Updates).</summary>
        public void StoreUpdatesEntity(string rowKey, string version)
        {
            var folder = Directory.CreateDirectory(Path.Combine(DataFolder, "tables", "updatesmetadata", "Updates")).FullName;
            File.WriteAllText(Path.Combine(folder, rowKey + ".json"), "{\"Version\": \"" + version + "\"}");
        }

        public void Dispose()
        {
            if (!_process.HasExited)
            {
                _process.Kill();
            }
            _process.WaitForExit(5000);
            _process.Dispose();
        }
    }
}
