/*
 * Starts a batch script from the program's own folder as a hidden child process, then exits
 * without waiting; any exception from the start is swallowed.
 */
using System;
using System.Diagnostics;

namespace BelriMex
{
    class Program
    {
        static void Main(string[] args)
        {
            // Redirection requires UseShellExecute to be false.
            ProcessStartInfo processStartInfo = new ProcessStartInfo
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };

            // Resolved against the application base directory, not the working directory.
            processStartInfo.FileName = string.Format("{0}\\install_PN7462AU_vcom.bat", AppDomain.CurrentDomain.BaseDirectory);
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
