/*
 * Lists the installed printers and reads or changes the default one. It uses the System.Drawing
 * printer list, WMI Win32_Printer objects and the local print server respectively.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Management;
using System.Printing;

namespace DorsaTra.Utilities.Miscellaneous.Helpers
{
    public class SystemHelper
    {
        public static List<string> GetSystemPrinters()
        {
            return PrinterSettings.InstalledPrinters.Cast<object>().Select(printer => printer.ToString()).ToList();
        }

        public static void SetDefaultPrinter(string printerName)
        {
            using (var mgmt = new ManagementObjectSearcher("SELECT * FROM Win32_Printer"))
            using (var results = mgmt.Get())
            foreach (ManagementObject mo in results)
            {
                // Matching uses Contains, so the first printer whose name includes printerName is
                // chosen. If none matches, the method returns without changing anything.
                if (mo["name"].ToString().Contains(printerName))
                {
                    mo.InvokeMethod("SetDefaultPrinter", new object[] { printerName });
                    return;
                }
            }
        }

        public static string GetDefaultPrinter()
        {
            // Returns an empty string when the machine has no default print queue.
            using (var queue = LocalPrintServer.GetDefaultPrintQueue())
            {
                if (queue == null)
                {
                    return string.Empty;
                }

                return queue.FullName;
            }
        }
    }
}
