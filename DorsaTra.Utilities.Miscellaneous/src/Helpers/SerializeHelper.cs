/*
 * Loads an XML mapping file that sits beside the application's executable and deserializes it into
 * T with XmlSerializer.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DorsaTra.Utilities.Miscellaneous.Helpers
{
    public class SerializeHelper
    {
        public static T DeserializeMapFile<T>(string fileName)
        {
            // fileName is resolved against the application base directory, not the working
            // directory, and FileMode.Open throws FileNotFoundException when the file is absent.
            using (var fileStream = new FileStream(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName), FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                T mapFile;

                using (var xmlReader = XmlReader.Create(fileStream))
                {
                    var serializer = new XmlSerializer(typeof(T));
                    mapFile = (T)serializer.Deserialize(xmlReader);
                }

                fileStream.Close();
                fileStream.Dispose();

                return mapFile;
            }
        }
    }
}
