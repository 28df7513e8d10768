/*
 * Starts a batch script from the program's own folder as a hidden child process, then exits
 * without waiting; any exception from the start is swallowed.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace BelriMex
{
    class Program
    {
        static void Main(string[] args)
        {
            // CreateNoWindow needs UseShellExecute to be false. The script's streams are not
            // redirected, as no one reads them once this program has exited.
            ProcessStartInfo processStartInfo = new ProcessStartInfo
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardError = false,
                RedirectStandardInput = false,
                RedirectStandardOutput = false
            };

            // Resolved against the application base directory, not the working directory.
            processStartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "install_PN7462AU_vcom.bat");
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;

            try
            {
                Process.Start(processStartInfo);
            }
            catch
            {

            }

        }
    }
}
