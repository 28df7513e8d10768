/*
 * Loads an encrypted memory map file from the application's base directory, decrypts it and
 * deserializes it into MemoryMapDefinitions of type T1. Initialize must run before
 * MemoryMapDefinitions is read; until then the property is null.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using Encryption = DorsaTra.Common.Encryption;


namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    public class MemorySecondaryMemoryMap<T1, T2>
        where T1 : MemorySecondaryMemoryMapDefinitionBase<T2>
        where T2 : MemorySecondaryMemoryMapEntryBase
    {

        public void Initialize(string fileName)
        {
            string cpfPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            if (!File.Exists(cpfPath))
            {
                // A missing file is reported as MotorCommunicationException with a
                // FileNotFoundException inner exception.
                throw new MotorCommunicationException("User Memory to Secondary Memory Map File not found", new FileNotFoundException());
            }

            Stream decryptionStream = null;

            try
            {
                // decrypt map file
                decryptionStream = Encryption.DecryptStream(new FileStream(cpfPath, FileMode.Open, FileAccess.Read, FileShare.Read), PaddingMode.PKCS7);

                // deserialize map file to store as in-memory object
                this.MemoryMapDefinitions = MemoryMapHelper.DeserializeMemoryMapFile1<T1>(decryptionStream);
            }
            catch (Exception e)
            {
                // Any decryption or deserialization failure is rewrapped with the caught
                // exception itself as the inner exception.
                throw new MotorCommunicationException("Unable to decrypt Secondary Memory Map Definition File", e);
            }
            finally
            {
                // Runs whether or not deserialization succeeded, so the decrypted stream is always
                // closed.
                if (decryptionStream != null)
                {
                    decryptionStream.Close();
                    decryptionStream.Dispose();
                }
            }
        }


        /// <summary>
        /// Gets or sets the memory map definitions.
        /// </summary>
        /// <value>
        /// The memory map definitions.
        /// </value>
        public T1 MemoryMapDefinitions {
            get;
            set;
        }
    }
}
