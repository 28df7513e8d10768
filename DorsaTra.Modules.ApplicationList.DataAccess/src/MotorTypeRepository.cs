/*
 * Reads one application definition file into a MotorApplicationInformation. A plain file is
 * deserialized directly. Otherwise the motorPrograms element holds an encrypted string, which is
 * decrypted into place before deserializing. The loaded XmlDocument is kept on the result, along
 * with the file path and the name without its extension, and each program is linked back to its
 * application. Any failure is rethrown as an ApplicationListException that names the file as
 * corrupted.
 */
using DorsaTra.Common;
using DorsaTra.Modules.ApplicationList.Infrastructure.Abstract;
using DorsaTra.Modules.ApplicationList.Infrastructure.Exceptions;
using DorsaTra.Modules.ApplicationList.Infrastructure.Interfaces.DataAccess;
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Linq;

namespace DorsaTra.Modules.ApplicationList.DataAccess
{
    public class MotorTypeRepository : DisposableBase, IMotorTypeRepository
    {
        public MotorApplicationInformation ReadApplicationInformation(FileInfo applicationFile)
        {
            try
            {
                MotorApplicationInformation motorApplicationInfo;

                using (StreamReader sr = new System.IO.StreamReader(applicationFile.FullName))
                {
                    XmlDocument doc = new XmlDocument();

                    string input = sr.ReadToEnd();

                    // Version1 Loaded Application 
                    if (input.Contains("<motorProgram") && input.Contains("<publicationStatus>"))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(MotorApplicationInformation), typeof(MotorApplicationInformation).GetNestedTypes());

                        motorApplicationInfo = serializer.Deserialize(new StringReader(input)) as MotorApplicationInformation;

                        doc.LoadXml(input);
                    }
                    else
                    {
                        // Version2 Loaded Application
                        XElement x = XElement.Parse(input);

                        XElement prog = x.Descendants("motorPrograms").FirstOrDefault();

                        doc.InnerXml = x.ToString();

                        // A file with no motorPrograms element leaves prog null, and the exception
                        // that follows is reported as a corrupted file; an empty element is
                        // deserialized as it stands.
                        if (!string.IsNullOrEmpty(prog.Value))
                        {
                            // Swapping the decrypted markup into the element lets the serializer
                            // read the programs as plain XML; the path requires the root element
                            // to be application.
                            doc.SelectSingleNode("application/motorPrograms").InnerXml = Encryption.DecryptString(prog.Value);
                        }

                        XmlSerializer serializer = new XmlSerializer(typeof(MotorApplicationInformation), typeof(MotorApplicationInformation).GetNestedTypes());

                        motorApplicationInfo = serializer.Deserialize(new StringReader(doc.InnerXml.ToString())) as MotorApplicationInformation;


                    }
                    motorApplicationInfo.ApplicationXml = doc;
                }

                if (motorApplicationInfo == null)
                {
                    return null;
                }

                motorApplicationInfo.FilePath = applicationFile.FullName;
                // Example: "pump.xml" with Extension ".xml" gives "pump".
                motorApplicationInfo.Name = applicationFile.Name.Replace(applicationFile.Extension, string.Empty);

                foreach (MotorProgramInformation program in motorApplicationInfo.Programs)
                {
                    program.Application = motorApplicationInfo;
                }


                return motorApplicationInfo;
            }
            catch (Exception ex)
            {
                throw new ApplicationListException("File " + applicationFile.Name + " Corrupted", ex);
            }
        }
    }
}
