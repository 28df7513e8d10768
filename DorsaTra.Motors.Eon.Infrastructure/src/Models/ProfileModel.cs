/*
 * Maps one profile element: a name, a mode kept both as a raw string and as a parsed ProfileMode,
 * and a nested runSettings block of timed demands. The mode string setter updates Mode only when
 * the text parses, case-sensitively, as a ProfileMode.
 */
using System;
using System.Xml.Serialization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using static DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.Profile;

namespace DorsaTra.Motors.Eon.Infrastructure.Models
{
    [Serializable]
    [XmlRoot("profile")]
    public class ProfileModel
    {
        private string _name;
        private string _serializedMode;

        [XmlElement("name")]
        [SecuredValue]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlElement("mode")]
        [SecuredValue]
        public string SerializedMode
        {
            get { return _serializedMode; }
            set
            {
                _serializedMode = value;

                if (Enum.TryParse(value, false, out ProfileMode mode))
                {
                    Mode = mode;
                }
            }
        }
        
        /// <summary>
        /// Not serialized and not written back to SerializedMode, so a change made only here never
        /// reaches the XML.
        /// </summary>
        [XmlIgnore]
        public ProfileMode Mode { get; set; }

        [XmlElement("runSettings")]
        [SecuredValue]
        public RunSettingsModel RunSettings { get; set; }
    }
}
