/*
 * Holds three heat-pump run-mode settings, for pre-run, short run and off delay. Each setting is
 * stored twice: as the raw XML string that gets serialized, and as a ProfileHeatPumpRunMode parsed
 * from that string. Each string setter stores the text first and updates the typed property only
 * when the parse succeeds.
 */
using System;
using System.Xml.Serialization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using static DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.Profile;

namespace DorsaTra.Motors.Eon.Infrastructure.Models
{
    [Serializable]
    [XmlRoot("heatPumpRunMode")]
    public class HeatPumpRunModeModel
    {
        private string _serializedPreRun;
        private string _serializedShortRun;
        private string _serializedOffDelay;

        [XmlElement("PreRun")]
        [SecuredValue]
        public string SerializedPreRun
        {
            get { return _serializedPreRun; }
            set
            {
                _serializedPreRun = value;

                // The parse is case-sensitive and also accepts numeric text. On null or unknown
                // text the raw string is still kept, but PreRun keeps its earlier value, which is
                // the default if it was never set.
                if (Enum.TryParse(value, false, out ProfileHeatPumpRunMode preRun))
                {
                    PreRun = preRun;
                }
            }
        }

        /// <summary>
        /// Not serialized. Assigning it does not change SerializedPreRun, so only the string
        /// reaches the XML.
        /// </summary>
        [XmlIgnore]
        public ProfileHeatPumpRunMode PreRun { get; set; }
        [XmlElement("ShortRun")]
        [SecuredValue]
        public string SerializedShortRun
        {
            get { return _serializedShortRun; }
            set
            {
                _serializedShortRun = value;

                if (Enum.TryParse(value, false, out ProfileHeatPumpRunMode shortRun))
                {
                    ShortRun = shortRun;
                }
            }
        }

        [XmlIgnore]
        public ProfileHeatPumpRunMode ShortRun { get; set; }
        [XmlElement("OffDelay")]
        [SecuredValue]
        public string SerializedOffDelay
        {
            get { return _serializedOffDelay; }
            set
            {
                _serializedOffDelay = value;

                if (Enum.TryParse(value, false, out ProfileHeatPumpRunMode offDelay))
                {
                    OffDelay = offDelay;
                }
            }
        }

        [XmlIgnore]
        public ProfileHeatPumpRunMode OffDelay { get; set; }
    }
}
