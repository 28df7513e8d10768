/*
 * Loads motor memory-map data from XML, either from an encrypted file, a plain file or an open
 * stream, and turns it into objects of the requested type. All three loaders take their serializer
 * from one shared per-type cache, so repeated loads of the same type reuse it. Hex text such as
 * "1Fh" is parsed into integers, and the user and secondary memory maps are built from a
 * definition file.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Helpers
{
    public class MemoryMapHelper
    {
        /// <summary>
        /// Key passed with each file's leading IV to the Rijndael decryptor; its 32 bytes make a
        /// 256-bit key.
        /// </summary>
        private static readonly byte[] CryptoKey = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                                     0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                                     0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        /// <summary>
        /// Shared by every deserializing method through GetSerializer; the concurrent dictionary
        /// lets several threads load files at once.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, XmlSerializer> SerializerCache = new ConcurrentDictionary<Type, XmlSerializer>();

        /// <summary>
        /// One serializer per type, built with the type's nested types as extra types; an
        /// XmlSerializer built that way is never freed, so each is built once.
        /// </summary>
        public static XmlSerializer GetSerializer(Type type)
        {
            return SerializerCache.GetOrAdd(type, t => new XmlSerializer(t, t.GetNestedTypes()));
        }

        /// <summary>
        /// Expects the file to hold the IV first and the ciphertext right after it; decrypts the
        /// rest and deserializes the XML text as T.
        /// </summary>
        public static T DecryptedMemoryMapFile<T>(string filePath)
        {
            using (var inputFileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Recreate the cypher from the file's initialization vector.
               var rijndaelManaged = new RijndaelManaged();
               // RijndaelManaged defaults to a 128-bit block, so this buffer is 16 bytes and takes
               // the first 16 bytes of the file as the IV.
               var inputFileReader = new byte[rijndaelManaged.IV.Length];
               inputFileStream.Read(inputFileReader, 0, inputFileReader.Length);

               // Ciphertext length after the IV, e.g. a 1040-byte file leaves 1024; decryption
               // only strips padding, so the plaintext fits this buffer.
               var decryptionStreamBackingStoreLength = Convert.ToInt32(inputFileStream.Length - inputFileStream.Position);

               var decryptor = rijndaelManaged.CreateDecryptor(CryptoKey,inputFileReader);
               var decryptionStream = new CryptoStream(inputFileStream, decryptor, CryptoStreamMode.Read);

               // Decrypt the file and parse it into XML
               var fileBackerArray = new byte[(decryptionStreamBackingStoreLength + 1)];
               // The count actually returned, not the buffer size, bounds the MemoryStream below,
               // so unused buffer bytes never reach the XML text.
               var totalBytesDecrypted = decryptionStream.Read(fileBackerArray, 0, decryptionStreamBackingStoreLength);
               T returnValue;

               // StreamReader takes the encoding from a byte-order mark if present, otherwise
               // UTF-8, and the whole text is read before parsing.
               using (var myTextReader = new StreamReader(new MemoryStream(fileBackerArray, 0, totalBytesDecrypted)))
               using (TextReader reader = new StringReader(myTextReader.ReadToEnd()))
               {
                   var xmlSerializer = GetSerializer(typeof(T));
                   returnValue = (T)xmlSerializer.Deserialize(reader);
               }

               inputFileStream.Close();
               return returnValue;
           }
        }
        
        /// <summary>
        /// Plain, unencrypted variant of DecryptedMemoryMapFile for XML stored as is.
        /// </summary>
        public static T DeserializeMemoryMapFile<T>(string filePath)
        {
            using (var inputFileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                T returntype;
                using (var sr = XmlReader.Create(inputFileStream))
                {
                    var xmlSerializer = GetSerializer(typeof(T));
                    returntype =(T)xmlSerializer.Deserialize(sr);
                }             
                inputFileStream.Close();
                inputFileStream.Dispose();
                return returntype;
            }
        }

        /// <summary>
        /// The caller keeps ownership of dataStream: XmlReader.Create with default settings does
        /// not close its input, so the stream stays open afterwards.
        /// </summary>
        public static T DeserializeMemoryMapFile1<T>(Stream dataStream)
        {
            T returnValue;
            using (var sr = XmlReader.Create(dataStream))
            {
                var xmlSerializer = GetSerializer(typeof(T));
                returnValue = (T)xmlSerializer.Deserialize(sr);
            }
            return returnValue;
        }
        /// <summary>
        ///     Converts a HEX formated string to an INT value
        /// </summary>
        public static int GetIntValueOf(string propertyValue)
        {
            int parsedValue;
            TryParseHex(propertyValue, out parsedValue);
           
            return parsedValue;
        }
        

        /// <summary>
        ///     Tries to converts a HEX formated string to an INT value
        /// </summary>
        public static bool TryParseHex(string value, out int parsedValue)
        {
            // Set first so every false return leaves 0 in parsedValue.
            parsedValue = 0;
            if (value == null) return false;
            try
            {
                // Removes every lowercase "h", not only a suffix; uppercase "H" stays and makes
                // the parse fail.
                value = value.Replace("h", string.Empty);
                // AllowHexSpecifier alone admits no sign, "0x" prefix or whitespace; eight digits
                // fill all 32 bits, so "FFFFFFFFh" gives -1.
                return (int.TryParse(value, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out parsedValue));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Loads the concrete UserMemoryMap from the file, then moves its entries and metadata into
        /// a map typed with the base definition classes.
        /// </summary>
        public static UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> GenerateUserMemoryMap(string definitionFilename)
        {
            // The entry list must exist here, since the loop below only adds to it.
            var userMemoryMap = new UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase,MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> {MemoryMapDefinitions = new MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> {Entries = new System.Collections.Generic.List<MemoryMapDefinitionEntryBase>()}};
            var userMemMap = new UserMemoryMap<MemoryMapDefinition, MemoryMapDefinitionEntry, MemoryMapMetaData>();
            userMemMap.Initialize(definitionFilename);

            foreach (var entryItem in userMemMap.MemoryMapDefinitions.Entries)
                userMemoryMap.MemoryMapDefinitions.Entries.Add(entryItem);

            // Takes the loaded metadata object itself rather than building a new one.
            userMemoryMap.MemoryMapDefinitions.MetaData = userMemMap.MemoryMapDefinitions.MetaData;

            return userMemoryMap;
        }

        /// <summary>
        /// Unlike GenerateUserMemoryMap, the map is created and initialized directly with the base
        /// generic types, so nothing is copied.
        /// </summary>
        public static SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> GenerateSecondaryMemoryMap(string definitionFilename)
        {
            var secondaryMemoryMap = new SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>();
            secondaryMemoryMap.Initialize(definitionFilename);

            return secondaryMemoryMap;
        }
    }
}
