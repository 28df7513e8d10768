/*
 * Encrypts and decrypts files, streams and strings with Rijndael using the shared CryptoKey and a
 * random IV per message, and computes salted hashes. Every encrypted form is the IV bytes followed
 * by the ciphertext, so each decrypt method first reads IV-length bytes and builds its decryptor
 * from them. The string methods use the same layout and Base64-encode it. ComputeHash appends the
 * salt after the digest so the salt can be read back when a value is checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using DorsaTra.Common;

namespace DorsaTra.Common
{
    /// <summary>
    /// Encryption functions used by the Toolboxes
    /// </summary>
    public static class Encryption
    {
        /// <summary>
        /// Cryptography key used for encrypting/decrypting saved EEprom files
        /// </summary>
        public static byte[] CryptoKey =
        {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };

        /// <summary>
        /// Encrypts a text file.
        /// </summary>
        /// <param name="srcFile">The SRC file.</param>
        /// <param name="outFile">The out file.</param>
        public static void EncryptTextFile(string srcFile, string outFile)
        {
            var srcReader = new StreamReader(srcFile);
            // Creates or overwrites outFile; the IV goes in unencrypted ahead of the ciphertext so
            // the decrypt methods can recover it.
            var fsOut = new FileStream(outFile, FileMode.Create);

            var rm = new RijndaelManaged();
            // A fresh IV for every file, 16 bytes with RijndaelManaged's default 128-bit block, so
            // the same text encrypts differently each time.
            rm.GenerateIV();
            var initVector = rm.IV;
            fsOut.Write(initVector, 0, initVector.Length);

            // CryptoKey holds 32 bytes, so this is Rijndael with a 256-bit key, in the default CBC
            // mode with PKCS7 padding.
            var encryptor = rm.CreateEncryptor(CryptoKey, initVector);

            var cs = new CryptoStream(fsOut, encryptor, CryptoStreamMode.Write);
            // StreamWriter encodes the text as UTF-8 as it writes into the crypto stream.
            var w = new StreamWriter(cs);

            w.Write(srcReader.ReadToEnd());

            srcReader.Close();
            // Closing the writer flushes it and closes the CryptoStream, which writes the last
            // padded block and closes fsOut beneath it; the later Close calls then have nothing
            // left to do.
            w.Close();
            cs.Close();
            fsOut.Close();

        }

        /// <summary>
        /// Encrypts the binary file.
        /// </summary>
        /// <param name="srcFile">The SRC file.</param>
        /// <param name="outFile">The out file.</param>
        public static void EncryptBinaryFile(string srcFile, string outFile)
        {
            var fsIn = new FileStream(srcFile, FileMode.Open);
            var fsOut = new FileStream(outFile, FileMode.Create);

            var rm = new RijndaelManaged();
            rm.GenerateIV();
            var initVector = rm.IV;
            fsOut.Write(initVector, 0, initVector.Length);

            var encryptor = rm.CreateEncryptor(CryptoKey, initVector);

            var cs = new CryptoStream(fsOut, encryptor, CryptoStreamMode.Write);
            var binaryWriter = new BinaryWriter(cs);

            using (var memoryStream = new MemoryStream())
            {
                // The whole source is read into memory and then written as raw bytes; BinaryWriter
                // adds no length prefix for a byte array, so the layout matches the text variant.
                fsIn.CopyTo(memoryStream);
                binaryWriter.Write(memoryStream.ToArray());
            }
            fsIn.Close();

            // Closing the CryptoStream writes the final padded block; it has to happen before the
            // file is closed.
            cs.Close();
            fsOut.Close();
        }

        /// <summary>
        /// Decrypts the binary file.
        /// </summary>
        /// <param name="srcFile">The SRC file.</param>
        /// <param name="outFile">The out file.</param>
        public static void DecryptBinaryFile(string srcFile, string outFile)
        {
            var fsIn = new FileStream(srcFile, FileMode.Open, FileAccess.Read, FileShare.Read);
            Stream fileOutput = File.Create(outFile);

            var rm = new RijndaelManaged();
            // Only the IV length is taken from this instance; its own random IV is unused, and the
            // first bytes of the file supply the real one.
            var initVector = new byte[rm.IV.Length];
            fsIn.Read(initVector, 0, initVector.Length);

            var decryptor = rm.CreateDecryptor(CryptoKey, initVector);

            // Counts the ciphertext bytes after the IV; PKCS7 output is never shorter than its
            // plaintext, so a buffer of this size can hold the decrypted data.
            var length = (int)(fsIn.Length - fsIn.Position);
            using (var cs = new CryptoStream(fsIn, decryptor, CryptoStreamMode.Read))
            using (var decryptedOutputStream = new MemoryStream())
            using (var outFileStream = new BinaryWriter(fileOutput))
            {
                var buffer = new byte[length];
                var actualLength = cs.Read(buffer, 0, length);
                outFileStream.Write(buffer, 0, actualLength);
            }

            fsIn.Close();
        }

        /// <summary>
        /// Decrypts the text file.
        /// </summary>
        /// <param name="srcFile">The SRC file.</param>
        /// <param name="outFile">The out file.</param>
        public static void DecryptTextFile(string srcFile, string outFile)
        {

            var fsIn = new FileStream(srcFile, FileMode.Open, FileAccess.Read, FileShare.Read);

            var rm = new RijndaelManaged();
            var initVector = new byte[rm.IV.Length];
            fsIn.Read(initVector, 0, initVector.Length);

            var decryptor = rm.CreateDecryptor(CryptoKey, initVector);


            // The decrypted bytes are read as text and written to outFile, which StreamWriter
            // creates or overwrites.
            using (var cs = new CryptoStream(fsIn, decryptor, CryptoStreamMode.Read))
            using (var reader = new StreamReader(cs))
            using (var writer = new StreamWriter(outFile))
            {
                writer.Write(reader.ReadToEnd());
            }

            fsIn.Close();
        }

        /// <summary>
        /// Decrypts a file stream.
        /// </summary>
        /// <param name="inputStream"></param>
        /// <param name="padMode">PKCS7 padding type used by Crypto++ 5.5.x.</param>
        /// <returns></returns>
        public static Stream DecryptStream(Stream inputStream, PaddingMode padMode = PaddingMode.PKCS7)
        {
            // The stream must be seekable, because Length and Position give the ciphertext size
            // after the IV is read; the result is a MemoryStream over the decrypted bytes.
            var rm = new RijndaelManaged();

            var initVector = new byte[rm.IV.Length];
            inputStream.Read(initVector, 0, initVector.Length);
            var length = (int)(inputStream.Length - inputStream.Position);

            // The padding must match the one used for encryption; a mismatch makes the read of the
            // last block throw a CryptographicException.
            rm.Padding = padMode;
            var decryptor = rm.CreateDecryptor(CryptoKey, initVector);

            var cs = new CryptoStream(inputStream, decryptor, CryptoStreamMode.Read);
            var buffer = new byte[length];

            // Read reports how many plaintext bytes came out, fewer than the ciphertext by the
            // padding, e.g. a 20-byte message stored as 32 bytes of ciphertext yields 20, and only
            // those are exposed.
            var actualLength = cs.Read(buffer, 0, length);

            // This MemoryStream wraps buffer without copying, is not resizable and starts at
            // position 0, so callers can read it at once.
            return new MemoryStream(buffer, 0, actualLength);
        }

        /// <summary>
        /// Encrypts a string using AES algorithm
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static string EncryptString(string text)
        {
            // Null or empty text throws, so an empty string cannot be encrypted.
            if (string.IsNullOrEmpty(text))
                throw new ArgumentNullException("text");

            var aesAlg = new RijndaelManaged();
            aesAlg.GenerateIV();

            var encrypted = string.Empty;

            var initVector = aesAlg.IV;
            var encryptor = aesAlg.CreateEncryptor(CryptoKey, initVector);

            using (var msEncrypt = new MemoryStream())
            {
                using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                using (var swEncrypt = new StreamWriter(csEncrypt))
                {
                    // Disposing the writer and CryptoStream writes the final block before
                    // msEncrypt is read; ToArray still works on the closed MemoryStream.
                    swEncrypt.Write(text);
                }

                var encryptedText = msEncrypt.ToArray();
                // Output is the IV then the ciphertext, e.g. 16 + 16 = 32 bytes for a short
                // string, which Base64 turns into 44 characters.
                var encryptedTextWithIV = new byte[initVector.Length + encryptedText.Length];

                Buffer.BlockCopy(initVector, 0, encryptedTextWithIV, 0, initVector.Length);
                Buffer.BlockCopy(encryptedText, 0, encryptedTextWithIV, initVector.Length, encryptedText.Length);

                encrypted = Convert.ToBase64String(encryptedTextWithIV);
            }

            return encrypted;
        }

        public static string DecryptString(string text)
        {
            if (string.IsNullOrEmpty(text))
                throw new ArgumentNullException("text");

            RijndaelManaged aesAlg = new RijndaelManaged();

            string decryptedText = string.Empty;

            // Text that is not valid Base64 throws a FormatException here.
            byte[] decryptedTextWithIV = Convert.FromBase64String(text);

            byte[] initVector = new byte[aesAlg.IV.Length];
            // If fewer bytes were decoded than the IV length, the array size is negative and this
            // throws.
            byte[] encryptedText = new byte[decryptedTextWithIV.Length - initVector.Length];

            // Splits the decoded bytes the same way EncryptString joined them: the IV first, then
            // the ciphertext.
            Array.Copy(decryptedTextWithIV, initVector, initVector.Length);
            Array.Copy(decryptedTextWithIV, initVector.Length, encryptedText, 0, encryptedText.Length);

            ICryptoTransform decryptor = aesAlg.CreateDecryptor(CryptoKey, initVector);

            using (MemoryStream msDecrypt = new MemoryStream(encryptedText))
            {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                    decryptedText = srDecrypt.ReadToEnd();

            }

            return decryptedText;
        }

        /// <summary>
        /// Computes a hash of a plain text using salt and a selected hash algorithm
        /// </summary>
        public static string ComputeHash(string plainText, string hashAlgorithm, byte[] saltBytes)
        {
            // The salt is required, because it is hashed with the text and appended to the result.
            if (null == saltBytes)
            {
                throw new ArgumentNullException("Salt bytes cannot be null.");
            }

            // The hash input is the UTF-8 text followed by the salt, e.g. "ab" with a 4-byte salt
            // gives 6 bytes; a null plainText throws here.
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            var plainTextWithSaltBytes = new byte[plainTextBytes.Length + saltBytes.Length];

            for (var i = 0; i < plainTextBytes.Length; i++)
            {
                plainTextWithSaltBytes[i] = plainTextBytes[i];
            }

            for (var i = 0; i < saltBytes.Length; i++)
            {
                plainTextWithSaltBytes[plainTextBytes.Length + i] = saltBytes[i];
            }

            // A null algorithm name becomes empty and so reaches the default case.
            if (null == hashAlgorithm) { hashAlgorithm = string.Empty; }

            HashAlgorithm hash;

            // Names are matched after upper-casing, so "sha256" works; anything not listed,
            // including empty, selects MD5.
            switch (hashAlgorithm.ToUpper())
            {
                case "SHA1":
                    hash = new SHA1Managed();
                    break;

                case "SHA256":
                    hash = new SHA256Managed();
                    break;

                case "SHA384":
                    hash = new SHA384Managed();
                    break;

                case "SHA512":
                    hash = new SHA512Managed();
                    break;

                default:
                    hash = new MD5CryptoServiceProvider();
                    break;
            }

            var hashBytes = hash.ComputeHash(plainTextWithSaltBytes);
            // The result is the digest followed by the salt, Base64-encoded, e.g. SHA256's 32
            // bytes plus an 8-byte salt make 40 bytes and 56 characters.
            var hashWithSaltBytes = new byte[hashBytes.Length + saltBytes.Length];

            for (var i = 0; i < hashBytes.Length; i++)
            {
                hashWithSaltBytes[i] = hashBytes[i];
            }

            for (var i = 0; i < saltBytes.Length; i++)
            {
                hashWithSaltBytes[hashBytes.Length + i] = saltBytes[i];
            }

            return Convert.ToBase64String(hashWithSaltBytes);
        }

    }
}
