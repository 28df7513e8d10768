/*
 * Root of the profiles document, tying the other models together. It holds a function mode kept
 * both as a raw string and as a parsed FunctionMode, the heat-pump run modes, the slew rates and
 * six profiles. Every element carries an explicit Order, which fixes the write sequence as
 * selectFieldMode, heatPumpRunMode, slewRates, then the profiles.
 */
using System;
using System.Xml.Serialization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.Eon.Infrastructure.Models
{
    [Serializable]
    [XmlRoot(Namespace = "", ElementName = "profiles")]
    public class ProfilesModel
    {
        private string _serializedSelectFieldMode;
        private FunctionMode _functionMode;

        [XmlElement("selectFieldMode", Order = 1)]
        [SecuredValue]
        public string SerializedFunctionMode
        {
            get { return _serializedSelectFieldMode; }
            set
            {
                // The raw text is stored even when it fails to parse, and FunctionMode then keeps
                // its previous value.
                _serializedSelectFieldMode = value;

                if (Enum.TryParse(value, false, out FunctionMode functionMode))
                {
                    FunctionMode = functionMode;
                }
            }
        }

        [XmlIgnore]
        public FunctionMode FunctionMode
        {
            get { return _functionMode; }
            set { _functionMode = value; }
        }

        [XmlElement("heatPumpRunMode", Order = 2)]
        [SecuredValue]
        public HeatPumpRunModeModel HeatPumpRunMode { get; set; }
        [XmlElement("slewRates", Order = 3)]
        [SecuredValue]
        public SlewRatesModel SlewRates { get; set; }
        /// <summary>
        /// All six profiles use the same element name, profile, so in the XML they are told apart
        /// only by position: Order 4 for A through Order 9 for F.
        /// </summary>
        [XmlElement("profile", Order = 4)]
        [SecuredValue]
        public ProfileModel ProfileA { get; set; }
        [XmlElement("profile", Order = 5)]
        [SecuredValue]
        public ProfileModel ProfileB { get; set; }
        [XmlElement("profile", Order = 6)]
        [SecuredValue]
        public ProfileModel ProfileC { get; set; }
        [XmlElement("profile", Order = 7)]
        [SecuredValue]
        public ProfileModel ProfileD { get; set; }
        [XmlElement("profile", Order = 8)]
        [SecuredValue]
        public ProfileModel ProfileE { get; set; }
        [XmlElement("profile", Order = 9)]
        [SecuredValue]
        public ProfileModel ProfileF { get; set; }
    }
}
