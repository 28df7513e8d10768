/*
 * Keeps a fan motor's settings in two forms at once and mirrors both into a UserMemoryEonPlus
 * memory image. Each setting has a string property that XmlSerializer reads and writes, and a
 * typed property used by the rest of the program. When a document is read, each string setter
 * parses its text, stores the typed value and pushes it into the memory image. A typed setter only
 * updates its own field until Initialize has run. After that it also rewrites the string and the
 * memory image. Two methods copy the typed fields into the memory image and back in bulk.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.MotorMemory;
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace DorsaTra.Motors.EonPlus.Infrastructure.Models
{
    /// <summary>
    /// The XmlRoot attribute makes XmlSerializer name the document element motorProgram instead of
    /// the class name. Public read/write properties without XmlIgnore become child elements, using
    /// the names given in their XmlElement attributes.
    /// </summary>
    [Serializable]
    [XmlRoot("motorProgram")]
    public class EonPlusConfigurationModel : ProgramConfigurationModel
    {

        #region Primary Fields

        /// <summary>
        /// Each setting uses a string field plus a typed field. The string is what XmlSerializer
        /// writes, and the typed field is what the program and the memory image use. Any setter
        /// that changes one of the pair must keep the other in step.
        /// </summary>
        protected string _serializedRegulationMode;
        /// <summary>
        /// "static":
        /// </summary>
        protected RegulationMode _regulationMode;

        private string _serializedPoles;
        /// <summary>
        /// "static":
        /// </summary>
        private short _poles;
        private string _serializedPulses;
        /// <summary>
        /// "secured":
        /// </summary>
        private short _pulses;
        private string _serializedOutputState;
        /// <summary>
        /// "secured":
        /// </summary>
        private OutputMode _outputState;
        private string _serializedAirflowDemanMax;
        /// <summary>
        /// "secured":
        /// </summary>
        private short _airflowDemandMax;
        private string _serializedVariableSpeedMinDemand;
        /// <summary>
        /// "secured":
        /// </summary>
        private short _variableSpeedMinDemand;
        private string _serializedVariableSpeedMaxDemand;
        /// <summary>
        /// "secured":
        /// </summary>
        private short _variableSpeedMaxDemand;
        private string _serializedVariableSpeedOn;
        /// <summary>
        /// "secured":
        /// </summary>
        private short _variableSpeedOn;
        private string _serializedVariableSpeedOff;
        /// <summary>
        /// "secured":
        /// </summary>
        private short _variableSpeedOff;
        private string _serializedRescueMode;
        /// <summary>
        /// "secured":
        /// </summary>
        private bool _rescueMode;
        private string _serializedRescueModeSpeed;
        /// <summary>
        /// "secured":
        /// </summary>
        private short _rescueModeSpeed;
        private string _serializedA1;
        /// <summary>
        /// "secured":is rounded so will never be invalid.
        /// </summary>
        private double _a1;
        private string _serializedA2;
        /// <summary>
        /// "secured":is rounded so will never be invalid.
        /// </summary>
        private double _a2;
        private string _serializedA3;
        /// <summary>
        /// "secured":is rounded so will never be invalid.
        /// </summary>
        private double _a3;
        private string _serializedA4;
        /// <summary>
        /// "secured":is rounded so will never be invalid.
        /// </summary>
        private double _a4;
        private string _serializedKi;
        /// <summary>
        /// "secured":
        /// </summary>
        private short _ki;
        private string _serializedKp;
        /// <summary>
        /// "secured":
        /// </summary>
        private short _kp;
        private string _serializedKd;
        /// <summary>
        /// "secured":
        /// </summary>
        private short _kd;
        private string _serializedHighLimitSpeed;
        /// <summary>
        /// "secured":
        /// </summary>
        private short _highLimitSpeed;
        /// <summary>
        /// A null here means no rate is chosen. The HighLimitRate setter writes that case as the
        /// text "None".
        /// </summary>
        private string _serializedHighLimitRate;
        /// <summary>
        /// "secured":
        /// </summary>
        private double? _highLimitRate;
        private string _serializedOnDemandInterpolation;
        /// <summary>
        /// "secured":
        /// </summary>
        private bool _onDemandInterpolation;
        /// <summary>
        /// "static":
        /// </summary>
        private UnitsType _demandUnit;
        /// <summary>
        /// This string and the _auxOutBlink number below can differ after the AuxOutBlink setter
        /// runs. The string keeps the requested value, while the number keeps what the memory image
        /// reports back.
        /// </summary>
        private string _serializedAuxOutBlinks;
        double _auxOutBlink;
        #endregion

        #region Constructors

        /// <summary>
        /// Starts from a fresh memory image, so both the memory defaults and the default blink
        /// value come from a new UserMemoryEonPlus.
        /// </summary>
        public EonPlusConfigurationModel()
        {
            UserMemory = new UserMemoryEonPlus((byte[])null);
            // Takes a snapshot of the memory's blink multiplier at construction time. Later
            // changes to AuxOutBlink leave this value unchanged.
            AuxOutBlinkDefaultValue = UserMemory.MultAuxOutBlink();
        }

        /// <summary>
        /// Wraps a memory image supplied by the caller, so the default blink value reflects
        /// whatever that image already holds.
        /// </summary>
        public EonPlusConfigurationModel(UserMemoryEonPlus userMemory) : base(userMemory)
        {
            AuxOutBlinkDefaultValue = UserMemory.MultAuxOutBlink();
        }

        #endregion

        #region Secondary Fields

        #region UserMemory
        /// <summary>
        /// Hides the base property so callers get the EonPlus-specific memory type, while storage
        /// still lives in the base class.
        /// </summary>
        [XmlIgnore]
        public new UserMemoryEonPlus UserMemory
        {
            get
            {
                // The "as" cast returns null when the base holds a memory image of another type.
                // Every setter below would then fail on its first UserMemory call.
                return base.UserMemory as UserMemoryEonPlus;
            }
            set
            {
                base.UserMemory = value;
            }
        }
        #endregion
        #region RegulationMode
        /// <summary>
        /// Control mode of the motor. This transaltes directly to the RegMode variable in the motor.
        /// </summary>
        [XmlElement(ElementName = "controlmode")]
        public virtual string SerializedRegulationMode
        {
            get { return _serializedRegulationMode; }
            set
            {
                // The raw text is stored before parsing, so text that fails to parse is still kept
                // and written back out unchanged. In that case the typed field keeps its previous
                // value.
                _serializedRegulationMode = value;
                if (!string.IsNullOrEmpty(_serializedRegulationMode))
                {
                    RegulationMode tempRegulationMode;
                    // Parsing ignores case, so "cfm" and "CFM" give the same mode. Enum.TryParse
                    // also accepts numeric text. Unlike the typed setter, this path writes to the
                    // memory image even before initialization.
                    if (Enum.TryParse(value, true, out tempRegulationMode))
                    {
                        _regulationMode = tempRegulationMode;
                        UserMemory.RegMode = tempRegulationMode;
                    }
                }
            }
        }
        /// <summary>
        /// Control mode of the motor. This transaltes directly to the RegMode variable in the motor.
        /// </summary>
        [XmlIgnore]
        public virtual RegulationMode RegulationMode
        {
            get { return _regulationMode; }
            set
            {
                _regulationMode = value;
                // Before Initialize, only the typed field changes; the string and the memory image
                // are left untouched. UserMemoryToConfigurationModel and the base initialization
                // rely on this to fill fields without side effects.
                if (Initialized)
                {
                    _serializedRegulationMode = _regulationMode.ToString();
                    UserMemory.RegMode = value;
                }
            }
        }
        #endregion
        #region Poles
        /// <summary>
        /// This property has no XML attribute, so XmlSerializer writes it under its own property
        /// name. The numeric Poles property below is the one mapped to the poles element.
        /// </summary>
        public virtual string SerializedPoles
        {
            get { return _serializedPoles; }
            set
            {
                _serializedPoles = value;
                if (!string.IsNullOrEmpty(_serializedPoles))
                {
                    short tempPoles;
                    // Text that fits in a short is accepted. For example, "40000" overflows a
                    // short, so TryParse fails and _poles keeps its old value while the text is
                    // still stored.
                    if (short.TryParse(value, out tempPoles))
                    {
                        _poles = tempPoles;
                        UserMemory.NumPoles = _poles;
                    }
                }
            }
        }

        /// <summary>
        /// XmlSerializer reads and writes this short directly under the poles element. During
        /// deserialization Initialized is normally still false, so only _poles changes.
        /// </summary>
        [XmlElement(ElementName = "poles")]
        public short Poles
        {
            get { return _poles; }
            set
            {
                _poles = value;
                if (Initialized)
                {
                    _serializedPoles = _poles.ToString();
                    UserMemory.NumPoles = value;
                }
            }
        }
        #endregion
        #region Pulses
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlElement(ElementName = "pulses")]
        [SecuredValueAttribute]
        public virtual string SerializedPulses
        {
            get { return _serializedPulses; }
            set
            {
                // For example, "abc" leaves _pulses unchanged but keeps "abc" as the text to
                // serialize. Null or empty text is stored as well and skips parsing entirely.
                _serializedPulses = value;
                if (!string.IsNullOrEmpty(_serializedPulses))
                {
                    short tempPulses;
                    if (short.TryParse(value, out tempPulses))
                    {
                        _pulses = tempPulses;
                        UserMemory.NumPulses = _pulses;
                    }
                }
            }
        }
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlIgnore]
        public short Pulses
        {
            get { return _pulses; }
            set
            {
                _pulses = value;
                if (Initialized)
                {
                    _serializedPulses = _pulses.ToString();
                    UserMemory.NumPulses = value;
                }
            }
        }
        #endregion
        #region OutputState
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlElement(ElementName = "outputstate")]
        [SecuredValueAttribute]
        public virtual string SerializedOutputState
        {
            get { return _serializedOutputState; }
            set
            {
                _serializedOutputState = value;
                if (!string.IsNullOrEmpty(_serializedOutputState))
                {
                    OutputMode tempOutputMode;
                    // Case-insensitive, like the regulation mode. When parsing succeeds, the
                    // memory image gets the parsed enum value at once.
                    if (Enum.TryParse(value, true, out tempOutputMode))
                    {
                        _outputState = tempOutputMode;
                        UserMemory.OutputState = _outputState;
                    }
                }
            }
        }
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlIgnore]
        public OutputMode OutputState
        {
            get { return _outputState; }
            set
            {
                _outputState = value;
                if (Initialized)
                {
                    _serializedOutputState = _outputState.ToString();
                    UserMemory.OutputState = value;
                }
            }
        }
        #endregion
        #region AirflowDemanMax
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlElement(ElementName = "airflowdemandmax")]
        [SecuredValueAttribute]
        public string SerializedAirflowDemanMax
        {
            get { return _serializedAirflowDemanMax; }
            set
            {
                _serializedAirflowDemanMax = value;
                if (!string.IsNullOrEmpty(_serializedAirflowDemanMax))
                {
                    short tempAirflowDemandMax;
                    if (short.TryParse(value, out tempAirflowDemandMax))
                    {
                        _airflowDemandMax = tempAirflowDemandMax;
                        UserMemory.AirflowDemandMax = _airflowDemandMax;
                    }
                }
            }
        }
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlIgnore]
        public short AirflowDemandMax
        {
            get { return _airflowDemandMax; }
            set
            {
                _airflowDemandMax = value;
                if (Initialized)
                {
                    _serializedAirflowDemanMax = _airflowDemandMax.ToString();
                    UserMemory.AirflowDemandMax = value;
                }
            }
        }
        #endregion
        #region VariableSpeedMinDemand
        [XmlElement(ElementName = "vspdmindemand")]
        [SecuredValueAttribute]
        public string SerializedVariableSpeedMinDemand
        {
            get { return _serializedVariableSpeedMinDemand; }
            set
            {
                _serializedVariableSpeedMinDemand = value;
                if (!string.IsNullOrEmpty(_serializedVariableSpeedMinDemand))
                {
                    short tempVariableSpeedMinDemand;
                    if (short.TryParse(value, out tempVariableSpeedMinDemand))
                    {
                        _variableSpeedMinDemand = tempVariableSpeedMinDemand;
                        // Minimum and maximum demand are passed to the same PwmDemand method and
                        // told apart only by the PWMDemandLevel argument.
                        UserMemory.PwmDemand(PWMDemandLevel.Min, _variableSpeedMinDemand);
                    }
                }
            }
        }
        [XmlIgnore]
        public short VariableSpeedMinDemand
        {
            get { return _variableSpeedMinDemand; }
            set
            {
                _variableSpeedMinDemand = value;
                if (Initialized)
                {
                    _serializedVariableSpeedMinDemand = _variableSpeedMinDemand.ToString();
                    UserMemory.PwmDemand(PWMDemandLevel.Min, value);
                }
            }
        }
        #endregion
        #region VariableSpeedMaxDemand
        [XmlElement(ElementName = "vspdmaxdemand")]
        [SecuredValueAttribute]
        public string SerializedVariableSpeedMaxDemand
        {
            get { return _serializedVariableSpeedMaxDemand; }
            set
            {
                _serializedVariableSpeedMaxDemand = value;
                if (!string.IsNullOrEmpty(_serializedVariableSpeedMaxDemand))
                {
                    short tempVariableSpeedMaxDemand;
                    if (short.TryParse(value, out tempVariableSpeedMaxDemand))
                    {
                        _variableSpeedMaxDemand = tempVariableSpeedMaxDemand;
                        // Writes the maximum level; the minimum-demand setter above writes the Min
                        // level through the same call.
                        UserMemory.PwmDemand(PWMDemandLevel.Max, _variableSpeedMaxDemand);
                    }
                }
            }
        }
        [XmlIgnore]
        public short VariableSpeedMaxDemand
        {
            get { return _variableSpeedMaxDemand; }
            set
            {
                _variableSpeedMaxDemand = value;
                if (Initialized)
                {
                    _serializedVariableSpeedMaxDemand = _variableSpeedMaxDemand.ToString();
                    UserMemory.PwmDemand(PWMDemandLevel.Max, value);
                }
            }
        }
        #endregion
        #region VariableSpeedOn
        [XmlElement(ElementName = "vspdon")]
        [SecuredValueAttribute]
        public string SerializedVariableSpeedOn
        {
            get { return _serializedVariableSpeedOn; }
            set
            {
                _serializedVariableSpeedOn = value;
                if (!string.IsNullOrEmpty(_serializedVariableSpeedOn))
                {
                    short tempVariableSpeedOn;
                    if (short.TryParse(value, out tempVariableSpeedOn))
                    {
                        _variableSpeedOn = tempVariableSpeedOn;
                        // Stores the turn-on point as parsed; the turn-off point below goes into
                        // its own memory slot.
                        UserMemory.PwmTurnOnPoint = _variableSpeedOn;
                    }
                }
            }
        }
        [XmlIgnore]
        public short VariableSpeedOn
        {
            get { return _variableSpeedOn; }
            set
            {
                _variableSpeedOn = value;
                if (Initialized)
                {
                    _serializedVariableSpeedOn = _variableSpeedOn.ToString();
                    UserMemory.PwmTurnOnPoint = value;
                }
            }
        }
        #endregion
        #region VariableSpeedOff
        [XmlElement(ElementName = "vspdoff")]
        [SecuredValueAttribute]
        public string SerializedVariableSpeedOff
        {
            get { return _serializedVariableSpeedOff; }
            set
            {
                _serializedVariableSpeedOff = value;
                if (!string.IsNullOrEmpty(_serializedVariableSpeedOff))
                {
                    short tempVariableSpeedOff;
                    if (short.TryParse(value, out tempVariableSpeedOff))
                    {
                        _variableSpeedOff = tempVariableSpeedOff;
                        UserMemory.PwmTurnOffPoint = _variableSpeedOff;
                    }
                }
            }
        }
        [XmlIgnore]
        public short VariableSpeedOff
        {
            get { return _variableSpeedOff; }
            set
            {
                _variableSpeedOff = value;
                if (Initialized)
                {
                    _serializedVariableSpeedOff = _variableSpeedOff.ToString();
                    UserMemory.PwmTurnOffPoint = value;
                }
            }
        }
        #endregion
        #region RescueMode
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlElement(ElementName = "rescuemode")]
        [SecuredValueAttribute]
        public string SerializedRescueMode
        {
            get { return _serializedRescueMode; }
            set
            {
                _serializedRescueMode = value;
                if (!string.IsNullOrEmpty(_serializedRescueMode))
                {
                    bool tempRescueMode;
                    // bool.TryParse accepts "true" or "false" in any letter case, with surrounding
                    // white space allowed. Text such as "1" or "yes" fails, so _rescueMode stays
                    // as it was.
                    if (bool.TryParse(value, out tempRescueMode))
                    {
                        _rescueMode = tempRescueMode;
                        UserMemory.RescueMode = _rescueMode;
                    }
                }
            }
        }
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlIgnore]
        public bool RescueMode
        {
            get { return _rescueMode; }
            set
            {
                _rescueMode = value;
                if (Initialized)
                {
                    _serializedRescueMode = _rescueMode.ToString();
                    UserMemory.RescueMode = value;
                }
            }
        }
        #endregion
        #region RescueModeSpeed
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlElement(ElementName = "rescuemodespeed")]
        [SecuredValueAttribute]
        public string SerializedRescueModeSpeed
        {
            get { return _serializedRescueModeSpeed; }
            set
            {
                _serializedRescueModeSpeed = value;
                if (!string.IsNullOrEmpty(_serializedRescueModeSpeed))
                {
                    short tempRescueModeSpeed;
                    if (short.TryParse(value, out tempRescueModeSpeed))
                    {
                        _rescueModeSpeed = tempRescueModeSpeed;
                        UserMemory.RescueModeSpeed = _rescueModeSpeed;
                    }
                }
            }
        }
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlIgnore]
        public short RescueModeSpeed
        {
            get { return _rescueModeSpeed; }
            set
            {
                _rescueModeSpeed = value;
                if (Initialized)
                {
                    _serializedRescueModeSpeed = _rescueModeSpeed.ToString();
                    UserMemory.RescueModeSpeed = value;
                }
            }
        }
        #endregion
        #region InvertedSignal
        /// <summary>
        /// Not serialized. It is derived entirely from the two demand limits, so it needs no field
        /// of its own.
        /// </summary>
        [XmlIgnore]
        public bool InvertedSignal
        {
            get
            {
                // For example, min 200 and max 50 reads as inverted. Equal limits read as not
                // inverted.
                return VariableSpeedMinDemand > VariableSpeedMaxDemand;
            }
            set
            {
                // The assigned value is not read. Each assignment, true or false, swaps the two
                // limits once initialized, so assigning true twice restores the original order.
                if (Initialized)
                {
                    // The swap goes through the typed setters, so both strings and both PwmDemand
                    // levels in the memory image are updated too. With min 200 and max 50, after
                    // the swap min is 50 and max is 200.
                    short tempDemand = VariableSpeedMaxDemand;
                    VariableSpeedMaxDemand = VariableSpeedMinDemand;
                    VariableSpeedMinDemand = tempDemand;
                }
            }
        }
        #endregion
        #region A1
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlElement(ElementName = "A1")]
        [SecuredValueAttribute]
        public string SerializedA1
        {
            get { return _serializedA1; }
            set
            {
                _serializedA1 = value;
                if (!string.IsNullOrEmpty(_serializedA1))
                {
                    double tempA1;
                    // Parsing uses double.TryParse, so the accepted number format follows the
                    // current culture. The parsed value goes into the memory image through the A1
                    // airflow constant slot.
                    if (double.TryParse(value, out tempA1))
                    {
                        _a1 = tempA1;
                        UserMemory.DemandConstantAirflow(ConstantLetter.A1, _a1);
                    }
                }
            }
        }
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlIgnore]
        public double A1
        {
            get { return _a1; }
            set
            {
                _a1 = value;
                if (Initialized)
                {
                    // The string comes from double.ToString, the same culture-dependent form that
                    // SerializedA1 parses back.
                    _serializedA1 = _a1.ToString();
                    UserMemory.DemandConstantAirflow(ConstantLetter.A1, value);
                }
            }
        }
        #endregion
        #region A2
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlElement(ElementName = "A2")]
        [SecuredValueAttribute]
        public string SerializedA2
        {
            get { return _serializedA2; }
            set
            {
                _serializedA2 = value;
                if (!string.IsNullOrEmpty(_serializedA2))
                {
                    double tempA2;
                    if (double.TryParse(value, out tempA2))
                    {
                        _a2 = tempA2;
                        UserMemory.DemandConstantAirflow(ConstantLetter.A2, _a2);
                    }
                }
            }
        }
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlIgnore]
        public double A2
        {
            get { return _a2; }
            set
            {
                _a2 = value;
                if (Initialized)
                {
                    _serializedA2 = _a2.ToString();
                    UserMemory.DemandConstantAirflow(ConstantLetter.A2, value);
                }
            }
        }
        #endregion
        #region A3
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlElement(ElementName = "A3")]
        [SecuredValueAttribute]
        public string SerializedA3
        {
            get { return _serializedA3; }
            set
            {
                _serializedA3 = value;
                if (!string.IsNullOrEmpty(_serializedA3))
                {
                    double tempA3;
                    if (double.TryParse(value, out tempA3))
                    {
                        _a3 = tempA3;
                        UserMemory.DemandConstantAirflow(ConstantLetter.A3, _a3);
                    }
                }
            }
        }
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlIgnore]
        public double A3
        {
            get { return _a3; }
            set
            {
                _a3 = value;
                if (Initialized)
                {
                    _serializedA3 = _a3.ToString();
                    UserMemory.DemandConstantAirflow(ConstantLetter.A3, value);
                }
            }
        }
        #endregion
        #region A4
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlElement(ElementName = "A4")]
        [SecuredValueAttribute]
        public string SerializedA4
        {
            get { return _serializedA4; }
            set
            {
                _serializedA4 = value;
                if (!string.IsNullOrEmpty(_serializedA4))
                {
                    double tempA4;
                    if (double.TryParse(value, out tempA4))
                    {
                        _a4 = tempA4;
                        UserMemory.DemandConstantAirflow(ConstantLetter.A4, _a4);
                    }
                }
            }
        }
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlIgnore]
        public double A4
        {
            get { return _a4; }
            set
            {
                _a4 = value;
                if (Initialized)
                {
                    _serializedA4 = _a4.ToString();
                    UserMemory.DemandConstantAirflow(ConstantLetter.A4, value);
                }
            }
        }
        #endregion
        #region Ki
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlElement(ElementName = "Ki")]
        [SecuredValueAttribute]
        public string SerializedKi
        {
            get { return _serializedKi; }
            set
            {
                _serializedKi = value;
                if (!string.IsNullOrEmpty(_serializedKi))
                {
                    short tempKi;
                    if (short.TryParse(value, out tempKi))
                    {
                        // The parsed value goes into the field and into the memory image.
                        _ki = tempKi;
                        UserMemory.FeedbackConstant(FeedbackConstantLetter.Ki, _ki);
                    }
                }
            }
        }
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlIgnore]
        public short Ki
        {
            get { return _ki; }
            set
            {
                _ki = value;
                if (Initialized)
                {
                    _serializedKi = _ki.ToString();
                    // Feedback constants go into the memory image through FeedbackConstant, keyed
                    // by letter, unlike the airflow constants above.
                    UserMemory.FeedbackConstant(FeedbackConstantLetter.Ki, value);
                }
            }
        }
        #endregion
        #region Kp
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlElement(ElementName = "Kp")]
        [SecuredValueAttribute]
        public string SerializedKp
        {
            get { return _serializedKp; }
            set
            {
                _serializedKp = value;
                if (!string.IsNullOrEmpty(_serializedKp))
                {
                    short tempKp;
                    if (short.TryParse(value, out tempKp))
                    {
                        // As with Ki, parsing fills the field and the memory image.
                        _kp = tempKp;
                        UserMemory.FeedbackConstant(FeedbackConstantLetter.Kp, _kp);
                    }
                }
            }
        }
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlIgnore]
        public short Kp
        {
            get { return _kp; }
            set
            {
                _kp = value;
                if (Initialized)
                {
                    _serializedKp = _kp.ToString();
                    UserMemory.FeedbackConstant(FeedbackConstantLetter.Kp, value);
                }
            }
        }
        #endregion
        #region Kd
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlElement(ElementName = "Kd")]
        [SecuredValueAttribute]
        public string SerializedKd
        {
            get { return _serializedKd; }
            set
            {
                _serializedKd = value;
                if (!string.IsNullOrEmpty(_serializedKd))
                {
                    short tempKd;
                    if (short.TryParse(value, out tempKd))
                    {
                        // As with Ki and Kp, parsing fills the field and the memory image.
                        _kd = tempKd;
                        UserMemory.FeedbackConstant(FeedbackConstantLetter.Kd, _kd);
                    }
                }
            }
        }
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlIgnore]
        public short Kd
        {
            get { return _kd; }
            set
            {
                _kd = value;
                if (Initialized)
                {
                    _serializedKd = _kd.ToString();
                    UserMemory.FeedbackConstant(FeedbackConstantLetter.Kd, value);
                }
            }
        }
        #endregion
        #region HighLimitSpeed
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlElement(ElementName = "hilimitspeed")]
        [SecuredValueAttribute]
        public string SerializedHighLimitSpeed
        {
            get { return _serializedHighLimitSpeed; }
            set
            {
                _serializedHighLimitSpeed = value;
                if (!string.IsNullOrEmpty(_serializedHighLimitSpeed))
                {
                    short tempHighLimitSpeed;
                    if (short.TryParse(value, out tempHighLimitSpeed))
                    {
                        _highLimitSpeed = tempHighLimitSpeed;
                        // The speed limit goes through a method call rather than a property
                        // assignment. The same call is used by the typed setter and by
                        // ConfigurationModelToUserMemory.
                        UserMemory.MultHiLimitSpeed(_highLimitSpeed);
                    }
                }
            }
        }
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlIgnore]
        public short HighLimitSpeed
        {
            get { return _highLimitSpeed; }
            set
            {
                _highLimitSpeed = value;
                if (Initialized)
                {
                    _serializedHighLimitSpeed = _highLimitSpeed.ToString();
                    UserMemory.MultHiLimitSpeed(_highLimitSpeed);
                }
            }
        }
        #endregion
        #region HighLimitRate
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlElement(ElementName = "hilimitrate")]
        [SecuredValueAttribute]
        public string SerializedHighLimitRate
        {
            get { return _serializedHighLimitRate; }
            set
            {
                // Unlike the other setters, this one has no empty check. Null, empty, "None" or
                // any other unparseable text all fail TryParse and clear the rate to null.
                _serializedHighLimitRate = value;
                double tempHighLimitRate;
                if (double.TryParse(value, out tempHighLimitRate))
                {
                    _highLimitRate = tempHighLimitRate;
                }
                else
                {
                    _highLimitRate = null;
                }
                int rateIndex = HiLimitRates.IndexOf(_highLimitRate.HasValue ? _highLimitRate.Value.ToString() : "None");
                if (rateIndex >= 0)
                {
                    UserMemory.MultHiLimitRate = UserMemory.HiLimRateSlopes[rateIndex];
                }
            }
        }
        /// <summary>
        /// "secured":
        /// </summary>
        [XmlIgnore]
        public double? HighLimitRate
        {
            get { return _highLimitRate; }
            set
            {
                _highLimitRate = value;
                if (Initialized)
                {
                    // A null rate is written as "None", which is also the label used for the
                    // lookup on the next line.
                    _serializedHighLimitRate = value.HasValue ? value.Value.ToString() : "None";
                    // The rate's text form is looked up in the list of rate labels, and the slope
                    // at the same index is written to memory. This requires HiLimRates and
                    // HiLimRateSlopes to be parallel arrays. Text that is not in the list gives
                    // index -1, and indexing the slopes with -1 throws.
                    UserMemory.MultHiLimitRate = UserMemory.HiLimRateSlopes[
                        HiLimitRates.IndexOf(value.HasValue ? value.Value.ToString() : "None")];
                }
            }
        }

        public double? GetHighLimitRateDefaultValue()
        {
            // Performs the reverse of the setter's lookup. It finds the memory's current slope
            // among the slopes, takes the label at the same index and parses that label as a
            // number; "None" (any case) is no rate, as in the setter. If the slope is not found,
            // the index is -1 and the label lookup throws.
            var rate = HiLimitRates[Array.IndexOf(UserMemory.HiLimRateSlopes, UserMemory.MultHiLimitRate)];
            return rate.ToLower() == "none" ? null : (double?)double.Parse(rate);
        }
        #endregion
        #region OnDemandInterpolation
        [XmlElement(ElementName = "ondemandinterpolation")]
        [SecuredValueAttribute]
        public string SerializedOnDemandInterpolation
        {
            get { return _serializedOnDemandInterpolation; }
            set
            {
                _serializedOnDemandInterpolation = value;
                if (!string.IsNullOrEmpty(_serializedOnDemandInterpolation))
                {
                    bool tempOnDemandInterpolation;
                    if (bool.TryParse(value, out tempOnDemandInterpolation))
                    {
                        _onDemandInterpolation = tempOnDemandInterpolation;
                        // The memory image receives the parsed flag at once, without waiting for
                        // initialization.
                        UserMemory.OnDemandInterpolation = _onDemandInterpolation;
                    }
                }
            }
        }
        [XmlIgnore]
        public bool OnDemandInterpolation
        {
            get { return _onDemandInterpolation; }
            set
            {
                _onDemandInterpolation = value;
                if (Initialized)
                {
                    _serializedOnDemandInterpolation = _onDemandInterpolation.ToString();
                    UserMemory.OnDemandInterpolation = _onDemandInterpolation;
                }
            }
        }
        #endregion
        #region DemandUnit

        [XmlIgnore]
        public UnitsType DemandUnit
        {
            get { return _demandUnit; }
            set
            {
                _demandUnit = value;
                // Unlike the other typed setters, this writes to the memory image even before
                // Initialize. It never updates a string because DemandUnit has no XML element.
                UserMemory.DemandUnits = value;
            }
        }

        #endregion
        #region AuxOutBlink
        [XmlElement(ElementName = "auxoutblinks")]
        public string SerializedAuxOutBlinks
        {
            get { return _serializedAuxOutBlinks; }
            set
            {
                _serializedAuxOutBlinks = value;
                if (!string.IsNullOrEmpty(_serializedAuxOutBlinks))
                {
                    double tempAuxOutBlinks;
                    if (double.TryParse(value, out tempAuxOutBlinks))
                    {
                        _auxOutBlink = tempAuxOutBlinks;
                        UserMemory.MultAuxOutBlink(_auxOutBlink);
                    }
                }
            }
        }
        [XmlIgnore]
        public double AuxOutBlink
        {
            get { return _auxOutBlink; }
            set
            {
                // The value goes into memory first and is then read back. This way the field holds
                // whatever the memory image actually kept, while the string on the following line
                // keeps the value as requested. The setter is not gated by Initialized.
                UserMemory.MultAuxOutBlink(value);
                _auxOutBlink = UserMemory.MultAuxOutBlink();
                _serializedAuxOutBlinks = value.ToString();
            }
        }
        /// <summary>
        /// Set by both constructors from the memory image's blink multiplier at that moment. It is
        /// not serialized.
        /// </summary>
        [XmlIgnore]
        public double AuxOutBlinkDefaultValue { get; set; }
        #endregion
        #region Calculated Properties

        /// <summary>
        /// Has no setter, so XmlSerializer skips it even without XmlIgnore.
        /// </summary>
        public double MinMultAuxOutBlink
        {
            get
            {
                // Converts the result of CalcMultAuxOutBlink for 255 from PWM units into the
                // model's current DemandUnit.
                return UserMemory.ConvertDemand(UserMemory.CalcMultAuxOutBlink(255), UnitsType.PWM, DemandUnit);
            }
        }
        public double MaxMultAuxOutBlink
        {
            get
            {
                // Reads the backing field, so the regulation mode set by any path, including the
                // bulk copy from memory, selects the branch.
                if (_regulationMode == RegulationMode.Cfm)
                {
                    // The inner CalcMultAuxOutBlink result is cast to short, which drops any
                    // fraction toward zero. That truncated value is then passed through
                    // CalcMultAuxOutBlink again, and the result is rounded to one decimal place.
                    return Math.Round(UserMemory.CalcMultAuxOutBlink(
                        (short)UserMemory.CalcMultAuxOutBlink(UserMemory.AirflowDemandMax)), 1);
                }
                // In other modes the demand maximum, already converted into the current units, is
                // truncated to a short before the same two-step calculation. For example, 99.7
                // becomes 99.
                return Math.Round(UserMemory.CalcMultAuxOutBlink(
                    (short)UserMemory.CalcMultAuxOutBlink((short)DemandMaximumValue)), 1);
            }
        }
        [XmlIgnore]
        public double DemandMaximumValue
        {
            // Converts the memory's maximum demand from PWM into the units stored in the memory
            // image, UserMemory.DemandUnits. That is the same unit as DemandUnit whenever the
            // DemandUnit setter or the bulk copy has run last.
            get { return UserMemory.ConvertDemand(UserMemory.DemandMax, UnitsType.PWM, UserMemory.DemandUnits); }
        }
        [XmlIgnore]
        public double AirflowMaximumValue
        {
            // Unlike the minimum below, this converts into the model's DemandUnit rather than the
            // memory image's DemandUnits. The two match after either the DemandUnit setter or
            // UserMemoryToConfigurationModel.
            get { return UserMemory.ConvertDemand((double)UserMemory.GetFullOutputAirflow(), UnitsType.PWM, DemandUnit); }
        }
        [XmlIgnore]
        public double AirflowMinimumValue
        {
            get { return UserMemory.ConvertDemand((double)UserMemory.GetMinimumOutputAirflow(), UnitsType.PWM, UserMemory.DemandUnits); }
        }
        [XmlIgnore]
        public ObservableCollection<string> HiLimitRates
        {
            // Builds a new collection on every read, so handlers attached to one returned instance
            // never see later reads. The lookups in HighLimitRate and GetHighLimitRateDefaultValue
            // each get a fresh copy.
            get { return new ObservableCollection<string>(UserMemory.HiLimRates); }
        }
        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// Runs the base copy first, then pushes the typed fields into the memory image. Poles,
        /// pulses, the feedback constants, AirflowDemandMax, the high-limit rate and the blink
        /// multiplier are not written here. They reach memory through their own setters.
        /// </summary>
        protected override void ConfigurationModelToUserMemory()
        {
            base.ConfigurationModelToUserMemory();

            UserMemory.RegMode = RegulationMode;
            // Maximum is written before minimum, so when min is written the memory already holds
            // the new maximum.
            UserMemory.PwmDemand(PWMDemandLevel.Max, _variableSpeedMaxDemand);
            UserMemory.PwmDemand(PWMDemandLevel.Min, _variableSpeedMinDemand);
            UserMemory.PwmTurnOnPoint = _variableSpeedOn;
            UserMemory.PwmTurnOffPoint = _variableSpeedOff;
            UserMemory.RescueMode = _rescueMode;
            UserMemory.RescueModeSpeed = _rescueModeSpeed;
            UserMemory.OutputState = _outputState;

            UserMemory.DemandConstantAirflow(ConstantLetter.A1, _a1);
            UserMemory.DemandConstantAirflow(ConstantLetter.A2, _a2);
            UserMemory.DemandConstantAirflow(ConstantLetter.A3, _a3);
            UserMemory.DemandConstantAirflow(ConstantLetter.A4, _a4);
            UserMemory.MultHiLimitSpeed(_highLimitSpeed);
            UserMemory.OnDemandInterpolation = _onDemandInterpolation;
            UserMemory.DemandUnits = _demandUnit;
            // DirectionOfRotation comes from the base model, which the base copy above has already
            // handled.
            UserMemory.RotationDirection = DirectionOfRotation;
        }
        /// <summary>
        /// Fills only the typed backing fields and never the strings. Until a typed setter runs
        /// after initialization, the serialized text still shows whatever was last parsed or
        /// assigned.
        /// </summary>
        protected override void UserMemoryToConfigurationModel()
        {
            base.UserMemoryToConfigurationModel();

            _regulationMode = UserMemory.RegMode;
            _variableSpeedMaxDemand = UserMemory.PwmDemand(PWMDemandLevel.Max);
            _variableSpeedMinDemand = UserMemory.PwmDemand(PWMDemandLevel.Min);
            _variableSpeedOn = UserMemory.PwmTurnOnPoint;
            _variableSpeedOff = UserMemory.PwmTurnOffPoint;
            _rescueMode = UserMemory.RescueMode;
            _rescueModeSpeed = UserMemory.RescueModeSpeed;
            _outputState = UserMemory.OutputState;

            // Math.Round without a digit count rounds to a whole number using banker's rounding:
            // 12.6 becomes 13, while 12.5 becomes 12. A2, A4 and the blink multiplier below are
            // handled the same way.
            _a1 = Math.Round(UserMemory.DemandConstantAirflow(ConstantLetter.A1));
            _a2 = Math.Round(UserMemory.DemandConstantAirflow(ConstantLetter.A2));
            // A3 keeps 11 decimal places instead of becoming a whole number. For example,
            // 0.000123456789012345 becomes 0.00012345679.
            _a3 = Math.Round(UserMemory.DemandConstantAirflow(ConstantLetter.A3), 11);
            _a4 = Math.Round(UserMemory.DemandConstantAirflow(ConstantLetter.A4));
            _highLimitSpeed = UserMemory.MultHiLimitSpeed();
            // Maps the memory's MultHiLimitRate slope back to its label from HiLimitRates, as
            // GetHighLimitRateDefaultValue does. A label that is not numeric gives null.
            int slopeIndex = Array.IndexOf(UserMemory.HiLimRateSlopes, UserMemory.MultHiLimitRate);
            double rate;
            _highLimitRate = slopeIndex >= 0 && double.TryParse(HiLimitRates[slopeIndex], out rate) ? rate : (double?)null;
            _onDemandInterpolation = UserMemory.OnDemandInterpolation;
            _demandUnit = UserMemory.DemandUnits;
            _airflowDemandMax = UserMemory.AirflowDemandMax;
            _auxOutBlink = Math.Round(UserMemory.MultAuxOutBlink());
        }
        #endregion

        #region Implemented Abstract Methods

        /// <summary>
        /// The flag is raised only after the base initialization returns. Any typed setter called
        /// during that base step changes only its field and does not write to the string or the
        /// memory image.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            Initialized = true;
        }

        #endregion
    }
}
