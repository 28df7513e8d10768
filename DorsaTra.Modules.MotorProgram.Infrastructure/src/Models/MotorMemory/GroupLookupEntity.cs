/*
 * Loads a table from XML that maps controller revision, controller type, voltage and mechanical
 * byte to a group name, and answers lookups against it. GroupLookups is the document root holding
 * the dtGroupLookup rows, each read into a GroupLookupEntity whose fields are all strings.
 * GroupLookupHelper keeps the parsed table in a static field that the first lookup fills. As a
 * result, later lookups reuse the table without reading the file again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    [Serializable]
    public class GroupLookupEntity
    {
        #region Properties

        [XmlElement("CtrlRev", IsNullable = false)]
        public string CtrlRev { get; set; }

        [XmlElement("CtrlType", IsNullable = false)]
        public string CtrlType { get; set; }

        [XmlElement("Voltage", IsNullable = false)]
        public string Voltage { get; set; }

        [XmlElement("MechByte", IsNullable = false)]
        public string MechByte { get; set; }

        [XmlElement("Group", IsNullable = false)]
        public string Group { get; set; }

        #endregion
    }

    [Serializable]
    [XmlRoot("dsGroupLookup")]
    public class GroupLookups
    {
        #region Properties

        [System.Xml.Serialization.XmlElement("dtGroupLookup")]
        public List<GroupLookupEntity> Entities { get; set; }

        #endregion
    }

    internal class GroupLookupHelper
    {
        private static GroupLookups _groupLookups;
        private const string GROUP_LOOKUP_FILE_PATH = "GroupLookup.xml";

        /// <summary>
        /// Deserializes the group lookup file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public static GroupLookups DeserializeGroupLookupFile(string filePath)
        {
            // Open the XML file for reading
            using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (var reader = XmlReader.Create(fs))
                {
                    var serializer = new XmlSerializer(typeof(GroupLookups),
                                                       typeof(GroupLookups).GetNestedTypes());

                    // Replaces the shared cache on every call, so calling this method directly
                    // also reloads the table that LookupGroup uses.
                    _groupLookups = (GroupLookups)serializer.Deserialize(reader);
                }

                fs.Close();
                fs.Dispose();
            }

            return _groupLookups;
        }

        /// <summary>
        /// Looks up the group.
        /// </summary>
        /// <param name="fPath">The file path.</param>
        /// <param name="contRev">The cont rev.</param>
        /// <param name="contType">Type of the cont.</param>
        /// <param name="volt">The volt.</param>
        /// <param name="mechType">Type of the mech.</param>
        public static string LookupGroup(string fPath, short contRev, short contType, short volt, int? mechType, out bool foundInFile)
        {
            foundInFile = false;

            try
            {
                // if the GroupLookup has not been deserialized, 
                // deserialize the file into memory
                if (_groupLookups == null)
                    DeserializeGroupLookupFile(fPath);

                // Numbers are compared as their decimal text, ignoring case. A null mechType
                // matches any MechByte; otherwise MechByte must match too. The first matching row
                // wins. Once the table is cached, fPath is no longer read.
                var e = _groupLookups?.Entities?.FirstOrDefault(item => string.Equals(item.CtrlRev, contRev.ToString(), StringComparison.CurrentCultureIgnoreCase)
                                                                        && string.Equals(item.CtrlType, contType.ToString(), StringComparison.CurrentCultureIgnoreCase) && string.Equals(item.Voltage, volt.ToString(), StringComparison.CurrentCultureIgnoreCase) && (!mechType.HasValue || string.Equals(item.MechByte, mechType.Value.ToString(), StringComparison.CurrentCultureIgnoreCase)));

                // Example: with no row for revision 3, type 1 and voltage 120, the result is 31120
                // and foundInFile stays false.
                if (e == null)
                    return contRev.ToString() + contType.ToString() + volt.ToString();

                foundInFile = true;
                return e.Group;
            }
            catch (Exception ex)
            {
                // A missing or unreadable file, or bad XML, is logged and yields a fixed
                // placeholder with foundInFile false. If loading failed, the cache stays null, so
                // the next call tries to load the file again.
                Trace.WriteLine(ex);
                return "-----";
            }
        }

        /// <summary>
        /// Looks up the group.
        /// </summary>
        /// <param name="contRev">The cont rev.</param>
        /// <param name="contType">Type of the cont.</param>
        /// <param name="volt">The volt.</param>
        /// <param name="mechType">Type of the mech.</param>
        public static string LookupGroup(short contRev, short contType, short volt, int? mechType, out bool foundInFile)
        {
            // The file name is relative, so it resolves against the process's current directory.
            return LookupGroup(GROUP_LOOKUP_FILE_PATH, contRev, contType, volt, mechType, out foundInFile);
        }
    }
}
