/*
 * Holds the slew rate for five operating states (cool, emergency, heat, heat pump and off), each
 * kept both as the raw XML string and as a SlewRate parsed from it. Every string setter stores the
 * text first and updates its typed property only on a successful parse, so the two can disagree
 * after bad input.
 */
using System;
using System.Xml.Serialization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.Eon.Infrastructure.Models
{
    [Serializable]
    [XmlRoot("slewRates")]
    public class SlewRatesModel
    {
        private string _serializedCool;
        private string _serializedEmergency;
        private string _serializedHeat;
        private string _serializedHeatPump;
        private string _serializedOff;

        [XmlElement("Cool")]
        [SecuredValue]
        public string SerializedCool
        {
            get { return _serializedCool; }
            set
            {
                _serializedCool = value;

                // The parse is case-sensitive and also takes numeric text, including numbers that
                // match no named SlewRate value. Null or unknown names leave Cool unchanged.
                if (Enum.TryParse(value, false, out SlewRate cool))
                {
                    Cool = cool;
                }
            }
        }

        /// <summary>
        /// Ignored by the serializer. Setting Cool directly leaves SerializedCool as it was, so the
        /// XML keeps the old string.
        /// </summary>
        [XmlIgnore]
        public SlewRate Cool { get; set; }
        [XmlElement("Emergency")]
        [SecuredValue]
        public string SerializedEmergency
        {
            get { return _serializedEmergency; }
            set
            {
                _serializedEmergency = value;

                if (Enum.TryParse(value, false, out SlewRate emergency))
                {
                    Emergency = emergency;
                }
            }
        }

        [XmlIgnore]
        public SlewRate Emergency { get; set; }
        [XmlElement("Heat")]
        [SecuredValue]
        public string SerializedHeat
        {
            get { return _serializedHeat; }
            set
            {
                _serializedHeat = value;

                if (Enum.TryParse(value, false, out SlewRate heat))
                {
                    Heat = heat;
                }
            }
        }

        [XmlIgnore]
        public SlewRate Heat { get; set; }
        /// <summary>
        /// The element name is spelled Heat_Pump, with an underscore, unlike the property name, so
        /// the XML must use that spelling to bind here.
        /// </summary>
        [XmlElement("Heat_Pump")]
        [SecuredValue]
        public string SerializedHeatPump
        {
            get { return _serializedHeatPump; }
            set
            {
                _serializedHeatPump = value;

                if (Enum.TryParse(value, false, out SlewRate heatPump))
                {
                    HeatPump = heatPump;
                }
            }
        }

        [XmlIgnore]
        public SlewRate HeatPump { get; set; }
        [XmlElement("Off")]
        [SecuredValue]
        public string SerializedOff
        {
            get { return _serializedOff; }
            set
            {
                _serializedOff = value;

                if (Enum.TryParse(value, false, out SlewRate off))
                {
                    Off = off;
                }
            }
        }

        [XmlIgnore]
        public SlewRate Off { get; set; }
    }
}
