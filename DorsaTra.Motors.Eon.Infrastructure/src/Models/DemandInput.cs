/*
 * Reads and writes the demand settings of four input taps as XML. Each tap holds five settings
 * stored as text, and each text setter also parses its value into a short property that the
 * serializer skips. Deserializing therefore fills both forms, but changing a short property later
 * leaves the text unchanged, so the saved XML keeps the text as it was read.
 */
using System;
using System.Xml.Serialization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;

namespace DorsaTra.Motors.Eon.Infrastructure.Models
{
    [Serializable]
    public class DemandModel
    {
        private string _serializedMin;
        private string _serializedMax;
        private string _serializedCool;
        private string _serializedHeatPump;
        private string _serializedBackUp;

        [XmlElement("Min")]
        [SecuredValue]
        public string SerializedMin
        {
            get { return _serializedMin; }
            set
            {
                // The raw text is stored before parsing, so text that does not parse is still
                // written back exactly as it was read.
                _serializedMin = value;

                short min;
                // TryParse fails on null, empty or non-numeric text and on values outside -32768
                // to 32767, such as "40000"; Min then keeps its earlier value, which is zero on a
                // new object.
                if (short.TryParse(value, out min))
                    Min = min;
            }
        }

        [XmlIgnore]
        public short Min { get; set; }

        [XmlElement("Max")]
        [SecuredValue]
        public string SerializedMax
        {
            get { return _serializedMax; }
            set
            {
                _serializedMax = value;

                short max;
                // Same rule as Min: text that does not parse leaves Max unchanged.
                if (short.TryParse(value, out max))
                    Max = max;
            }
        }

        [XmlIgnore]
        public short Max { get; set; }

        [XmlElement("Cool")]
        [SecuredValue]
        public string SerializedCool
        {
            get { return _serializedCool; }
            set
            {
                _serializedCool = value;

                short cool;
                if (short.TryParse(value, out cool))
                    Cool = cool;
            }
        }

        [XmlIgnore]
        public short Cool { get; set; }

        [XmlElement("Heat_Pump")]
        [SecuredValue]
        public string SerializedHeatPump
        {
            get { return _serializedHeatPump; }
            set
            {
                _serializedHeatPump = value;

                short heatPump;
                if (short.TryParse(value, out heatPump))
                    HeatPump = heatPump;
            }
        }

        [XmlIgnore]
        public short HeatPump { get; set; }

        [XmlElement("Back_Up")]
        [SecuredValue]
        public string SerializedBackUp
        {
            get { return _serializedBackUp; }
            set
            {
                _serializedBackUp = value;

                // As with the other settings, a failed parse leaves BackUp at its earlier value.
                short backUp;
                if (short.TryParse(value, out backUp))
                    BackUp = backUp;
            }
        }

        [XmlIgnore]
        public short BackUp { get; set; }
    }

    [Serializable]
    [XmlRoot("demands")]
    public class DemandsModel
    {
        [XmlElement("TA")]
        [SecuredValue]
        public DemandModel Ta { get; set; }

        [XmlElement("TB")]
        [SecuredValue]
        public DemandModel Tb { get; set; }

        [XmlElement("TC")]
        [SecuredValue]
        public DemandModel Tc { get; set; }

        [XmlElement("TD")]
        [SecuredValue]
        public DemandModel Td { get; set; }
    }
}
