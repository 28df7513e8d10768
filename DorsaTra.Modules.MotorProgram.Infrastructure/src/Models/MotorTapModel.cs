/*
 * Models one speed tap's delays, slew rates, demand and rotation direction, storing each twice: as
 * a typed value for code and as a string for XML. The string setters, which XmlSerializer calls on
 * load, parse into the typed field without raising any event. The typed setters rewrite the string
 * in invariant culture and raise OnTapValueChanged. MotorTapsModel serializes a list of taps under
 * one root.
 */
using System;
using System.Globalization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Events.Args;
using DorsaTra.Shared.MVVM.Models;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    [XmlRoot("Tap")]
    public class MotorTapModel
    {
        /// <summary>
        /// Identifies which tap this entry is and is written as the element's MotorTap attribute.
        /// </summary>
        [XmlAttribute("MotorTap")]
        public MotorTap MotorTap { get; set; }

        #region Serialized Strings

        [XmlElement("OffDelay")]
        [SecuredValue]
        public string SerializedOffDelay
        {
            get => _serializedOffDelay;
            set
            {
                _serializedOffDelay=value;
                // Null or empty input is stored as the string but leaves the typed value as it
                // was. A string that fails to parse does the same: after "abc", OffDelay keeps its
                // previous number while SerializedOffDelay returns "abc".
                if(string.IsNullOrEmpty(_serializedOffDelay)) return;
                if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var newValue))
                {
                    _offDelay = newValue;
                }
            }
        }
        [XmlElement("OnDelay")]
        [SecuredValue]
        public string SerializedOnDelay
        {
            get => _serializedOnDelay;
            set
            {
                _serializedOnDelay=value;
                if (string.IsNullOrEmpty(_serializedOnDelay)) return;

                if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var newValue))
                {
                    _onDelay = newValue;
                }
            }
        }
        [XmlElement("OnSlewRate")]
        [SecuredValue]
        public string SerializedOnSlewRate
        {
            get => _serializedOnSlewRate;
            set
            {
                _serializedOnSlewRate=value;
                if (string.IsNullOrEmpty(_serializedOnSlewRate)) return;
                // int.TryParse rejects decimals, so "12.5" leaves OnSlewRate unchanged.
                if (int.TryParse(value, out var newValue))
                {
                    _onSlewRate = newValue;
                }
            }
        }
        [XmlElement("OffSlewRate")]
        [SecuredValue]
        public string SerializedOffSlewRate
        {
            get => _serializedOffSlewRate;
            set
            {
                _serializedOffSlewRate=value;
                if (string.IsNullOrEmpty(_serializedOffSlewRate)) return;
                if (int.TryParse(value, out var newValue))
                {
                    _offSlewRate = newValue;
                }
            }
        }
        /// <summary>
        /// Written as the Demand element and parsed into the Demand property.
        /// </summary>
        [XmlElement("Demand")]
        [SecuredValue]
        public string SerializedTorqueValue
        {
            get => _serializedTorqueValue;
            set
            {
                _serializedTorqueValue=value;
                if (string.IsNullOrEmpty(_serializedTorqueValue)) return;
                if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var newValue))
                {
                    _demand = newValue;
                }
            }
        }
        [XmlElement("TapRotation")]
        [SecuredValue]
        public string SerializedRotationDirection
        {
            get => _serializedRotationDirection;
            set
            {
                _serializedRotationDirection = value;
                if (string.IsNullOrEmpty(_serializedRotationDirection)) return;
                // This overload is case-sensitive and also accepts numeric text, so "1" maps to
                // the member with that value, or to an undefined value if no member has it.
                if (Enum.TryParse<RotationDirection>(value, out var rotationDirection))
                {
                    _rotationDirection = rotationDirection;
                }
            }
        }

        #endregion


        #region Backing Variables

        /// <summary>
        /// Each string field mirrors one typed field, and the setters on both sides keep each pair
        /// in step.
        /// </summary>
        private string _serializedOffDelay;        
        private string _serializedOnDelay;         
        private string _serializedOnSlewRate;      
        private string _serializedOffSlewRate;     
        private string _serializedTorqueValue;     
        private string _serializedRotationDirection;
        private double _offDelay;
        private double _onDelay;
        private int _onSlewRate;
        private int _offSlewRate;
        private RotationDirection _rotationDirection;
        private double _demand;



        #endregion
        #region Mutable Model Properties

        /// <summary>
        /// XmlSerializer skips the typed properties. Their setters update the string form, so the
        /// next save writes the new value.
        /// </summary>
        [XmlIgnore]
        public double OffDelay
        {
            get => _offDelay;
            set 
            { 
                _offDelay=value;
                // Invariant culture keeps the decimal point a dot, so 2.5 is written as "2.5" on
                // every machine.
                _serializedOffDelay = _offDelay.ToString(CultureInfo.InvariantCulture);
                // Raised on every assignment, even when the value is unchanged. The
                // null-conditional call means having no subscribers is harmless.
                OnTapValueChanged?.Invoke(new MotorTapValueChangedEventArgs() { ChangedTap=this });
            }
        }
        [XmlIgnore]
        public double OnDelay 
        { 
            get => _onDelay;
            set
            {
                _onDelay =value;
                _serializedOnDelay = _onDelay.ToString(CultureInfo.InvariantCulture);
                OnTapValueChanged?.Invoke(new MotorTapValueChangedEventArgs() { ChangedTap = this });
            }
        }
        [XmlIgnore]
        public int OnSlewRate 
        { 
            get => _onSlewRate;
            set
            {
                _onSlewRate=value;
                _serializedOnSlewRate = _onSlewRate.ToString(CultureInfo.InvariantCulture);

                OnTapValueChanged?.Invoke(new MotorTapValueChangedEventArgs() { ChangedTap = this });
            }
        }
        [XmlIgnore]
        public int OffSlewRate
        { 
            get => _offSlewRate;
            set
            {
                _offSlewRate = value;
                _serializedOffSlewRate = _offSlewRate.ToString(CultureInfo.InvariantCulture);

                OnTapValueChanged?.Invoke(new MotorTapValueChangedEventArgs() { ChangedTap = this });
            }
        }
        [XmlIgnore]
        public RotationDirection RotationDirection
        { 
            get => _rotationDirection;
            set
            {
                _rotationDirection = value;
                // Writes the enum member's name, which Enum.TryParse in
                // SerializedRotationDirection reads back.
                _serializedRotationDirection = _rotationDirection.ToString();
                OnTapValueChanged?.Invoke(new MotorTapValueChangedEventArgs() { ChangedTap = this });
            }
        }
        [XmlIgnore]
        public double Demand
        { 
            get => _demand;
            set
            {
                _demand = value;
                // A demand of 128 is stored as "128" and written under the Demand element.
                _serializedTorqueValue = _demand.ToString(CultureInfo.InvariantCulture);
                OnTapValueChanged?.Invoke(new MotorTapValueChangedEventArgs() { ChangedTap = this });
            }
        }

        /// <summary>
        /// Handlers receive the changed tap in ChangedTap, so one handler can serve many taps.
        /// </summary>
        public delegate void TapValueChangedHandler(MotorTapValueChangedEventArgs args);
        public event TapValueChangedHandler OnTapValueChanged;
        #endregion

        
    }

    /// <summary>
    /// A list subclass with its own XmlRoot, so a whole set of taps is written under a single Taps
    /// element.
    /// </summary>
    [XmlRoot("Taps")]
    public class MotorTapsModel : List<MotorTapModel>
    {
    }
}
