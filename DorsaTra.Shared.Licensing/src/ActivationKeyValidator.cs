/*
 * Checks the activation key that ties the installation to this machine. The licence number shown
 * to the user is derived from the machine (processor ID and system drive serial number). The
 * activation key for it is the owner's RSA signature (SHA-256, Base64) of the licence number,
 * checked with the public key below; the private key is not part of the source, so no key can be
 * made from it. An accepted key is kept in a file in the user's local application data folder and checked
 * again at every start. The class sits in the Interfaces namespace because that is the licensing
 * namespace both of its callers (the bootstrapper and the activation dialog) import.
 */
namespace DorsaTra.Shared.Licensing.Interfaces
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using DorsaTra.Common;

    public static class ActivationKeyValidator
    {
        private const string ActivationPublicKeyModulus = "3qT0OGKH/anqT1g6t2V1Wh+TprFGQHoOhYZsbsmtxiex4ME1K96VaD/cLdSJV9Bp1eIEw9V6fyIhyKzrBMXsHZ7MYvV12r2HYYBRMc6x0UqS/Ef234s+mBJFQ2Efok7C/wpRMIGA196Pg/smBJjglYuUA1cy9vP3751NN51IjKTyaArH9OCA20rqrjSzgSuUkAsrhUr1I972smfdjYa9BISkks4IlgTZhW0rGoXBKE3bpoatgHmFZ4NlrnAqmvj719aKXbEkkhgFjh4j8KdkZUL/deH51oGrQkobATFyNM0H/O/IR0UWrWHFYZJZYy0IpYxa5zAdsl5/co/gGrSO5w==";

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
            if (string.IsNullOrEmpty(activationKey))
            {
                return false;
            }

            try
            {
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.ImportParameters(new RSAParameters { Modulus = Convert.FromBase64String(ActivationPublicKeyModulus), Exponent = new byte[] { 1, 0, 1 } });
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(LicenseNumber), CryptoConfig.MapNameToOID("SHA256"), Convert.FromBase64String(activationKey.Trim()));
                }
            }
            catch (FormatException)
            {
                return false;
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
