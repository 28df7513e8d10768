/*
 * Small shared helpers: motor serial numbers in base 36, a temporary folder per source folder and
 * the Windows 7 check the label mapping scales by.
 */
using System;
using System.IO;

namespace DorsaTra.Common
{
    public static class Utilities
    {
        private const string Base36Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        public static bool IsWindows7
        {
            get
            {
                var os = Environment.OSVersion;
                return os.Platform == PlatformID.Win32NT && os.Version.Major == 6 && os.Version.Minor == 1;
            }
        }

        /// <summary>
        /// The serial number in base 36, upper case, at least six digits (e.g. 36 gives "000010").
        /// </summary>
        public static string DecToBase36(long value)
        {
            var number = (ulong)value & 0xFFFFFFFFUL;
            var result = string.Empty;
            do
            {
                result = Base36Digits[(int)(number % 36)] + result;
                number /= 36;
            }
            while (number > 0);

            return result.PadLeft(6, '0');
        }

        /// <summary>
        /// A folder under the system temporary folder named after the given folder.
        /// </summary>
        public static string GetTempPath(string dirName)
        {
            var name = Path.GetFileName((dirName ?? string.Empty).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
            return Path.Combine(Path.GetTempPath(), name);
        }
    }
}
