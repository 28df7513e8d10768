/*
 * Reads machine identifiers through WMI: the first non-empty processor ID and the volume serial
 * number of one logical drive. Both methods return the text "Not Found" instead of throwing when a
 * query fails or yields nothing, so callers must treat that string as the absence of a value.
 */
using System;
using System.Globalization;
using System.Management;

namespace DorsaTra.Common
{
    public static class ComputerSpecifics
    {
        /// <summary>
        /// Gets the processor id.
        /// </summary>
        /// <returns></returns>
        public static string GetProcessorID()
        {
            try
            {
                //Get Processor Information
                var searcher = new ManagementObjectSearcher("Select * From Win32_Processor");

                // Get all information in this search returned collection
                var collection = searcher.Get();

                // Returns on the first processor that reports a non-empty ID, so on a machine with
                // several processors the rest are not read.
                foreach (ManagementObject info in collection)
                {
                    var strProcessorId = info["ProcessorID"].ToString();
                    if (strProcessorId.Length > 0)
                    {
                        return strProcessorId;
                    }
                }
                return "Not Found";
            }
            catch (Exception)
            {
                return "Not Found";
            }
        }

        /// <summary>
        /// Gets the HDD serial number.
        /// </summary>
        /// <param name="strDrive">The strDrive, typically "C"</param>
        /// <returns></returns>
        public static string GetHDDSerialNumber(string strDrive)
        {
            //check to see if nothing was passed in for the drive
            if (strDrive.Length == 0)
            {
                // An empty drive letter falls back to C; a null one throws on the Length check,
                // which sits outside the try block.
                strDrive = "C";
            }
            try
            {
                // Builds a WMI object path from the letter plus a colon, e.g. "D" gives
                // Win32_LogicalDisk.DeviceID="D:"; the invariant culture keeps the formatting
                // independent of regional settings.
                var disk = new ManagementObject(string.Format(CultureInfo.InvariantCulture, "Win32_LogicalDisk.DeviceID=\"{0}:\"", strDrive));
                // Get loads the instance's properties; an unknown drive throws here and the catch
                // turns that into "Not Found".
                disk.Get();
                return disk["VolumeSerialNumber"].ToString();
            }
            catch (Exception)
            {
                return "Not Found";
            }
        }

    }
}
