/*
 * Checks the activation key that ties the installation to this machine. The licence number shown
 * to the user is derived from the machine (processor ID and system drive serial number). The
 * activation key for it is the Base64 HMAC-SHA256 of the licence number under the owner's
 * activation secret, 44 characters; the secret is not part of the source: it comes from the
 * program's configuration (appSettings "ActivationSecret", Base64), and without it no key is
 * valid. An accepted key is kept in a file in the user's local application data folder and checked
 * again at every start. The class sits in the Interfaces namespace because that is the licensing
 * namespace both of its callers (the bootstrapper and the activation dialog) import.
 */
namespace DorsaTra.Shared.Licensing.Interfaces
{
    using System;
    using System.Configuration;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using DorsaTra.Common;

    public static class ActivationKeyValidator
    {
        private static string ActivationKeyFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DorsaTra", "ActivationKey.txt");

        /// <summary>
        /// Gets this machine's licence number, e.g. 1A2B-3C4D-5E6F-7A8B-9C0D.
        /// </summary>
        public static string LicenseNumber
        {
            get
            {
                using (var sha = SHA256.Create())
                {
                    var digest = sha.ComputeHash(Encoding.UTF8.GetBytes(ComputerSpecifics.GetProcessorID() + ComputerSpecifics.GetHDDSerialNumber("C")));
                    var hex = BitConverter.ToString(digest, 0, 10).Replace("-", string.Empty);
                    return string.Join("-", hex.Substring(0, 4), hex.Substring(4, 4), hex.Substring(8, 4), hex.Substring(12, 4), hex.Substring(16, 4));
                }
            }
        }

        /// <summary>
        /// Checks the stored activation key.
        /// </summary>
        public static bool IsActivationKeyValid()
        {
            return File.Exists(ActivationKeyFile) && IsActivationKeyValid(File.ReadAllText(ActivationKeyFile).Trim());
        }

        /// <summary>
        /// Checks a key against this machine's licence number.
        /// </summary>
        public static bool IsActivationKeyValid(string activationKey)
        {
            var secret = ConfigurationManager.AppSettings["ActivationSecret"];
            if (string.IsNullOrEmpty(secret) || string.IsNullOrEmpty(activationKey))
            {
                return false;
            }

            using (var hmac = new HMACSHA256(Convert.FromBase64String(secret)))
            {
                return string.Equals(Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(LicenseNumber))), activationKey.Trim(), StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// Stores the key for later starts; false when it could not be written.
        /// </summary>
        public static bool SaveActivationKey(string activationKey)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ActivationKeyFile));
                File.WriteAllText(ActivationKeyFile, activationKey);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
