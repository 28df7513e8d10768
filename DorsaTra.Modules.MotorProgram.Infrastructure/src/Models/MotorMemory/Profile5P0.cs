/*
 * A concrete profile with a name, a mode and exactly three run settings (pre run, short run, off
 * delay), stored in XML files with the MELVAVEL_Profile extension. GetXml builds the profile element
 * and nests each run's own XML under runSettings. SaveData wraps that in a motorProfile root with
 * an encoded product type. The file LoadData reads the document back, fills the existing run
 * objects through the same dictionary, and reports whether the product type matched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DorsaTra.Common;
using DorsaTra.Utilities.Miscellaneous.Helpers;


namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    public class Profile5P0 : Profile
    {
        /// <summary>
        /// run (pre run, short run, off delay) dictionary
        /// </summary>
        private readonly Dictionary<ProfileRun, ProfileRun5P0> _runDictionary =
            new Dictionary<ProfileRun, ProfileRun5P0>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Profile5P0"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="mode">The profile mode.</param>
        public Profile5P0(string name = "", ProfileMode mode = ProfileMode.CoolHeatPump)
        {
            Name = name;
            Mode = mode;
            // Called only from the constructor; a second call would throw ArgumentException on the
            // duplicate keys.
            InitializeRunSettings();
        }

        /// <summary>
        /// Initializes new strict profile run objects (pre run, short run, & off delay)
        /// </summary>
        private void InitializeRunSettings()
        {
            _runDictionary.Add(ProfileRun.PreRun, new ProfileRun5P0());
            _runDictionary.Add(ProfileRun.ShortRun, new ProfileRun5P0());
            _runDictionary.Add(ProfileRun.OffDelay, new ProfileRun5P0());
        }

        /// <summary>
        /// Loads profile data
        /// </summary>
        /// <param name="profile"></param>
        public void LoadData(XmlNode profile, bool setNameAndMode = false)
        {
            // Element names are compared lower-cased and unknown ones are ignored.
            foreach (XmlNode node in profile.ChildNodes)
            {
                switch (node.Name.ToLower())
                {
                    case "name":
                        // Name and mode are skipped unless setNameAndMode is true. The file
                        // LoadData leaves it false, so the current Name and Mode are kept.
                        if (setNameAndMode == false) break;
                        Name = UserMemory.Decode(node.InnerText);
                        break;
                    case "mode":
                        if (setNameAndMode == false) break;
                        Mode = GetMode(UserMemory.Decode(node.InnerText));
                        break;
                    case "runsettings":
                        LoadRunSettings(node);
                        break;
                }
            }
        }

        /// <summary>
        /// Load run settings.
        /// </summary>
        /// <param name="runSettings">The run setting.</param>
        private void LoadRunSettings(XmlNode runSettings)
        {
            foreach (XmlNode node in runSettings.ChildNodes)
            {
                switch (node.Name.ToLower())
                {
                    case "prerun":
                        // Loads into the existing object in place, so references obtained earlier
                        // from Run stay valid. "prerun" matches the "PreRun" element that GetXml
                        // writes.
                        Run(ProfileRun.PreRun).Load(node);
                        break;
                    case "shortrun":
                        Run(ProfileRun.ShortRun).Load(node);
                        break;
                    case "offdelay":
                        Run(ProfileRun.OffDelay).Load(node);
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the XML.
        /// </summary>
        /// <param name="schemaVer">The schema ver.</param>
        /// <param name="indentSpaces">The indent spaces.</param>
        /// <returns></returns>
        public override string GetXml(int schemaVer = 7, short indentSpaces = 0)
        {
            XmlBuilder retval = new XmlBuilder(string.Empty, indentSpaces);
            retval.AppendXmlOpenElement("profile");

            // Schema versions below 7 write name and mode in plain text; 7 and up encode them.
            if (schemaVer < 7)
            {
                retval.AppendXmlElement("name", Name);
                retval.AppendXmlElement("mode", Mode.ToString());
            }
            else
            {
                retval.AppendXmlElement("name", UserMemory.Encode(Name));
                retval.AppendXmlElement("mode", UserMemory.Encode(Mode.ToString()));
            }
            retval.AppendXmlOpenElement("runSettings");
            
            foreach (KeyValuePair<ProfileRun, ProfileRun5P0> kvPair in _runDictionary)
            {
                // Each element is named after the enum member, such as PreRun, and LoadRunSettings
                // matches that name case-insensitively.
                retval.AppendXmlOpenElement(kvPair.Key.ToString());
                // Passes the builder's current indent so the nested run XML lines up with its
                // parent.
                retval.AppendPlainText(kvPair.Value.GetXml(schemaVer, retval.Indent));
                retval.AppendXmlCloseElement(kvPair.Key.ToString());
            }

            retval.AppendXmlCloseElement("runSettings");
            retval.AppendXmlCloseElement("profile");

            return retval.XmlString;
        }

        /// <summary>
        /// Saves data in an XML format
        /// </summary>
        public override void SaveData(string pathAndFileName)
        {
            try
            {
                XmlBuilder data = new XmlBuilder();
                // Adds the extension only when it is missing: "a" becomes "a.MELVAVEL_Profile" and
                // "a.MELVAVEL_Profile" is kept as is.
                if (!pathAndFileName.EndsWith("." + ProfileFileType))
                {
                    pathAndFileName = pathAndFileName + "." + ProfileFileType;
                }

                StreamWriter sw = new StreamWriter(pathAndFileName);

                data.AppendPlainText("<?xml version=\"1.0\"?>");
                data.AppendLine();
                data.AppendXmlOpenElement("motorProfile");
                // The product type is encoded regardless of schema; LoadData decodes it to check
                // the file type.
                data.AppendXmlElement("motorProductType", UserMemory.Encode(ProductTypes.MELVAVEL_5_0.ToString()));
                data.AppendPlainText(GetXml(indentSpaces: data.Indent));
                data.AppendXmlCloseElement("motorProfile");

                sw.Write(data);
                sw.Close();
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message carries the original
                // message and stack trace as text, without the original as inner exception.
                throw new Exception("Save failed. " + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Loads data.
        /// </summary>
        /// <param name="pathAndFileName">The profile file.</param>
        public override bool LoadData(string pathAndFileName)
        {
            if (!pathAndFileName.EndsWith("." + ProfileFileType))
            {
                pathAndFileName = pathAndFileName + "." + ProfileFileType;
            }

            bool correctType = false;
            XmlDocument importDocument = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while the file is
            // parsed.
            importDocument.XmlResolver = null;
            importDocument.Load(pathAndFileName);
            
            XmlElement rootNode = importDocument.DocumentElement;
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                switch (node.Name.ToLower())
                {
                    // Only this match sets the return value. The profile element is loaded even
                    // when the type differs, so false does not mean that no data was read.
                    case "motorproducttype":
                        if (UserMemory.Decode(node.InnerText).ToLower() == ProductTypes.MELVAVEL_5_0.ToString().ToLower())
                        {
                            correctType = true;
                        }
                        break;
                    case "profile":
                        LoadData(node);
                        break;
                    default:
                        // do nothing
                        break;
                }
            }
            return correctType;
        }

        /// <summary>
        /// Stored property that replaces the base members, which throw.
        /// </summary>
        public override ProfileMode Mode { get; set; }

        #region implement run setting interface

        /// <summary>
        /// Run the specified run value.
        /// </summary>
        /// <param name="runValue">The run value.</param>
        /// <returns></returns>
        public override ProfileRun5P0 Run(ProfileRun runValue)
        {
            // All three enum values are added in the constructor, so this lookup cannot miss for
            // them.
            return _runDictionary[runValue];
        }

        /// <summary>
        /// Runs the specified run value.
        /// </summary>
        /// <param name="runValue">The run value.</param>
        /// <param name="value">The value.</param>
        public override void Run(ProfileRun runValue, ProfileRun5P0 value)
        {
            _runDictionary[runValue] = value;
        }
        #endregion
    }
}
