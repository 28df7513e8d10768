/*
 * Pairs a time and a demand for one timed run setting, each kept both as raw XML text and as a
 * parsed float or byte. The text is always stored, but the typed value changes only when the parse
 * succeeds.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;

namespace DorsaTra.Motors.Eon.Infrastructure.Models
{
    [Serializable]
    public class TimeDemandModel
    {
        private string _serializedTime;
        private float _time;
        private string _serializedDemand;
        private byte _demand;

        [XmlElement("time")]
        [SecuredValue]
        public string SerializedTime
        {
            get { return _serializedTime; }
            set
            {
                _serializedTime = value;

                // Parses with the invariant culture's number format, so the decimal separator is
                // always read as a dot whatever the machine's settings.
                if (float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float time))
                {
                    Time = time;
                }
            }
        }

        [XmlIgnore]
        public float Time
        {
            get { return _time; }
            set { _time = value; }
        }

        [XmlElement("demand")]
        [SecuredValue]
        public string SerializedDemand
        {
            get { return _serializedDemand; }
            set
            {
                _serializedDemand = value;

                // Demand must fit a byte, 0 to 255. Text such as 300 fails to parse and leaves
                // Demand at its previous value.
                if (byte.TryParse(value, out byte demand))
                {
                    Demand = demand;
                }
            }
        }

        [XmlIgnore]
        public byte Demand
        {
            get { return _demand; }
            set { _demand = value; }
        }
    }
}
