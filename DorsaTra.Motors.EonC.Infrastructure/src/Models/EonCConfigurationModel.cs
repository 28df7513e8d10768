/*
 * Keeps one motor's program settings in two forms at once: string and double properties that
 * XmlSerializer reads and writes under a motorProgram root, and the UserMemoryEonC image that most
 * setters write straight into. Many settings have no field here and only read or write UserMemory.
 * Others keep a backing value plus the raw text, and the typed setter refreshes that text.
 * XmlSerializer builds the object through the parameterless constructor, which guarantees a
 * UserMemory exists before any element setter runs. ConfigurationModelToUserMemory pushes the
 * backing values into memory and UserMemoryToConfigurationModel pulls them back, each together
 * with the base class, and Initialize marks the model ready once the base has finished.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonC.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.EonC.Infrastructure.Models
{
    /// <summary>
    /// The root model for motor program configuration
    /// </summary>
    [Serializable]
    [XmlRoot("motorProgram")]
    public class EonCConfigurationModel : ProgramConfigurationModel
    {
        #region Private Fields

        /// <summary>
        /// Braking Enabled serialization string
        /// </summary>
        private string _brakingEnabled;

        /// <summary>
        /// Motor Off At Zero DC serialization string
        /// </summary>
        private string _serializedmotorOffAtZeroDC;
        /// <summary>
        /// Backing value for MotorOffAtZeroDC, kept beside its serialization string so that text
        /// which fails to parse leaves the last good value in place.
        /// </summary>
        private bool _motorOffAtZeroDC;

        /// <summary>
        /// Variable Speed On Point serialization string
        /// </summary>
        private string _serializedVariableSpeedOn;
        /// <summary>
        /// Backing field for VariableSpeedOn property
        /// </summary>
        private double _variableSpeedOn;

        /// <summary>
        /// Variable Speed Off Point serialization string
        /// </summary>
        private string _serializedVariableSpeedOff;
        /// <summary>
        /// Backing field for VariableSpeedOff property
        /// </summary>
        private double _variableSpeedOff;

        /// <summary>
        /// Ki Constant serialization string
        /// </summary>
        private string _serializedKi;
        /// <summary>
        /// Backing field for Ki property
        /// </summary>
        private short _ki;

        /// <summary>
        /// Kp Constant serialization string
        /// </summary>
        private string _serializedKp;
        /// <summary>
        /// Backing field for Kp property
        /// </summary>
        private short _kp;

        /// <summary>
        /// Kd Constant serialization string
        /// </summary>
        private string _serializedKd;
        /// <summary>
        /// Backing field for Kd property
        /// </summary>
        private short _kd;

        /// <summary>
        /// On demand interpolation serialization string
        /// </summary>
        private string _serializedOnDemandInterpolation;
        /// <summary>
        /// Backing field for OnDemandInterpolation property
        /// </summary>
        private bool _onDemandInterpolation;

        /// <summary>
        /// Max Off Delay serialization string
        /// </summary>
        private string _serializedMaxOffDelay;
        /// <summary>
        /// Backing field for MaxOffDelay property
        /// </summary>
        private byte _maxOffOffDelay;

        /// <summary>
        /// Backing field for the DemandUnit property
        /// </summary>
        private UnitsType _demandUnit;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EonCConfigurationModel"/> class
        /// </summary>
        public EonCConfigurationModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EonCConfigurationModel"/> class
        /// </summary>
        /// <param name="modelUserMemory">Source model for all members</param>
        public EonCConfigurationModel(UserMemoryEonC modelUserMemory)
            : base(modelUserMemory)
        {
            // The parameterless constructor passes null to the base, so a blank UserMemoryEonC is
            // created here. Nearly every accessor below dereferences UserMemory without a check.
            // The test goes through the cast in the UserMemory property, so base memory of another
            // type also reads as null and is replaced.
            if (UserMemory == null)
            {
                UserMemory = new UserMemoryEonC(null);
            }
        }
        #endregion

        /// <summary>
        /// Appends three tap entries in the order Max, Medium, Min. Taps must already hold a
        /// collection, since nothing in this class assigns one, and each call adds three more
        /// entries without checking for existing ones.
        /// </summary>
        public void AddTaps()
        {
            var t = new MotorTapModel() { MotorTap = MotorTap.Max };
            Taps.Add(t);
            t = new MotorTapModel() { MotorTap = MotorTap.Medium };
            Taps.Add(t);
            t = new MotorTapModel() { MotorTap = MotorTap.Min };
            Taps.Add(t);
        }

        /// <summary>
        /// Gets or sets the motor tap settings of the model.
        /// </summary>
        [XmlArray("Taps")]
        [XmlArrayItem("Tap")]
        [SecuredValue]
        public MotorTapsModel Taps { get; set; }

        #region Public Properties
        /// <summary>
        /// Gets or sets UserMemory
        /// </summary>
        [XmlIgnore]
        public new UserMemoryEonC UserMemory
        {
            // The as cast yields null rather than throwing when the base holds memory of some
            // other type.
            get { return base.UserMemory as UserMemoryEonC; }
            set { base.UserMemory = value; }
        }

        /// <summary>
        /// Gets or sets BrakingEnabled
        /// </summary>
        [XmlElement(ElementName = "braking")]
        public string BrakingEnabled
        {
            get
            {
                return _brakingEnabled;
            }
            set
            {
                _brakingEnabled = value;
                // Braking is on only when the text equals "True" ignoring case under the current
                // culture. "false", "yes", "1", empty and null all turn it off, while the raw text
                // is kept as given for the next save.
                UserMemory.BrakingOption(string.Equals(value, true.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }
        }

        /// <summary>
        /// gets or sets a string for xml serialization that indictates if the motor should turn off with 0 percent demand
        /// </summary>
        [XmlElement(ElementName = "PWMDCOff")]
        public string SerializedmotorOffAtZeroDC
        {
            get
            {
                return _serializedmotorOffAtZeroDC;
            }
            set
            {
                _serializedmotorOffAtZeroDC = value;
                bool b;
                // Only parsable text is forwarded to MotorOffAtZeroDC, which then overwrites the
                // stored string with the canonical form, so "true" is saved back as "True". Text
                // that fails to parse is kept as is and leaves the flag and the memory unchanged.
                if (bool.TryParse(value, out b))
                {
                    MotorOffAtZeroDC = b;
                }
            }
        }

        /// <summary>
        /// gets or sets the motor settings to determine if the motor should turn off with 0 percent demand
        /// </summary>
        [XmlIgnore]
        public bool MotorOffAtZeroDC
        {
            get
            {
                return _motorOffAtZeroDC;
            }
            set
            {
                _motorOffAtZeroDC = value;
               // Keeps the serialized form in step so the next save writes the value just set.
               // UserMemory is checked for null here, unlike most setters in this class.
               _serializedmotorOffAtZeroDC = value.ToString();
                if (UserMemory != null)
                {
                    UserMemory.MotorOffAtZeroDC = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the VariableSpeedMinDemand as a string for serialization
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "VSpdMinDemand")]
        public string SerializedVariableSpeedMinDemand 
        {
            // Output uses the invariant culture, but byte.Parse in the setter uses the current
            // culture. Null, non-numeric text, or a number above 255 such as "300" throws rather
            // than being ignored, which aborts the XML load.
            get { return VariableSpeedMinDemand.ToString(CultureInfo.InvariantCulture); }
            set { VariableSpeedMinDemand = byte.Parse(value); }
        }

        /// <summary>
        /// Gets or sets the default variable speed minimum demand
        /// </summary>
        [XmlIgnore]
        public byte VariableSpeedMinDemand
        {
            // There is no field here: the value lives only in UserMemory, so the getter always
            // reflects the memory image.
            get { return UserMemory.VspMin;}
            set { UserMemory.VspMin = value; }
        }

        /// <summary>
        /// Gets or sets the VariableSpeedMaxDemand as a string for serialization
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "VSpdMaxDemand")]
        public string SerializedVariableSpeedMaxDemand
        {
            get { return VariableSpeedMaxDemand.ToString(CultureInfo.InvariantCulture); }
            set { VariableSpeedMaxDemand = byte.Parse(value); }
        }

        /// <summary>
        /// Gets or sets the default variable speed maximum demand
        /// </summary>
        [XmlIgnore]
        public byte VariableSpeedMaxDemand
        {
            get { return UserMemory.VspMax; }
            set { UserMemory.VspMax = value; }
        }

        /// <summary>
        /// Gets or sets the VariableSpeedOn as a string for serialization
        /// </summary>
        [XmlElement(ElementName = "VSpdOn")]
        [SecuredValue]
        public string SerializedVariableSpeedOn
        {
            get
            {
                return _serializedVariableSpeedOn;
            }
            set
            {
                _serializedVariableSpeedOn = value;
                // The raw text is stored first, so empty or unparsable text is saved back
                // unchanged on the next write while the number and the memory keep their previous
                // setting.
                if (string.IsNullOrEmpty(_serializedVariableSpeedOn))
                {
                    return;
                }

                double d;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) || double.TryParse(value, out d))
                {
                    _variableSpeedOn = d;
                    // Math.Round uses banker's rounding by default, so 12.5 becomes 12 and 13.5
                    // becomes 14 before the cast to short for the turn-on point.
                    UserMemory.PwmTurnOnPoint = (short)Math.Round(_variableSpeedOn);
                }
            }
        }

        /// <summary>
        /// Gets or sets the default variable speed position where the device is switched on
        /// </summary>
        [XmlIgnore]
        public double VariableSpeedOn
        {
            get
            {
                return _variableSpeedOn;
            }
            set
            {
                _variableSpeedOn = value;
                // ToString here uses the current culture; the serialization setter reads the
                // invariant form first and then the current culture's, so "12.5" reads back under
                // any culture and "12,5" under a comma-decimal one.
                _serializedVariableSpeedOn = _variableSpeedOn.ToString();
                UserMemory.PwmTurnOnPoint = (short)Math.Round(value);
            }
        }

        /// <summary>
        /// Gets or sets the VariableSpeedOff as a string for serialization
        /// </summary>
        [XmlElement(ElementName = "VSpdOff")]
        [SecuredValue]
        public string SerializedVariableSpeedOff
        {
            get
            {
                return _serializedVariableSpeedOff;
            }
            set
            {
                _serializedVariableSpeedOff = value;
                if (string.IsNullOrEmpty(_serializedVariableSpeedOff))
                {
                    return;
                }

                double d;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) || double.TryParse(value, out d))
                {
                    _variableSpeedOff = d;
                    UserMemory.PwmTurnOffPoint = (short)Math.Round(_variableSpeedOff);
                }
            }
        }

        /// <summary>
        /// Gets and sets the variable speed position where the device is switched off
        /// </summary>
        [XmlIgnore]
        public double VariableSpeedOff
        {
            get
            {
                return _variableSpeedOff;
            }
            set
            {
                _variableSpeedOff = value;
                _serializedVariableSpeedOff = _variableSpeedOff.ToString();
                // Same rounding as the turn-on point: 7.5 gives 8 and 6.5 gives 6.
                UserMemory.PwmTurnOffPoint = (short)Math.Round(value);
            }
        }

        /// <summary>
        /// Gets or sets the Ki Constant as a string for serialization
        /// </summary>
        [XmlElement(ElementName = "Ki")]
        [SecuredValue]
        public string SerializedKi
        {
            get
            {
                return _serializedKi;
            }
            set
            {
                _serializedKi = value;
                if (string.IsNullOrEmpty(_serializedKi))
                {
                    return;
                }

                // Unlike the Ki property, this setter only updates the backing field and does not
                // call SetFeedbackConstant, so a Ki read from XML reaches UserMemory only when
                // ConfigurationModelToUserMemory runs. Text outside short range, such as "40000",
                // fails TryParse and leaves the field unchanged.
                short b;
                if (short.TryParse(value, out b))
                {
                    _ki = b;
                }
            }
        }

        /// <summary>
        /// Gets or sets the default value of the Ki Constant
        /// </summary>
        [XmlIgnore]
        public short Ki
        {
            get
            {
                return _ki;
            }
            set
            {
                _ki = value;
                _serializedKi = _ki.ToString();
                // Writes through to UserMemory at once, whereas the serialization setter leaves
                // that to ConfigurationModelToUserMemory.
                UserMemory.SetFeedbackConstant(FeedbackConstantLetter.Ki, value);
            }
        }

        /// <summary>
        /// Gets or sets the Kp Constant as a string for serialization
        /// </summary>
        [XmlElement(ElementName = "Kp")]
        [SecuredValue]
        public string SerializedKp
        {
            get
            {
                return _serializedKp;
            }
            set
            {
                _serializedKp = value;
                if (string.IsNullOrEmpty(_serializedKp))
                {
                    return;
                }

                // As with SerializedKi, the memory receives this value only through the Kp
                // property setter or ConfigurationModelToUserMemory.
                short kp;
                if (short.TryParse(value, out kp))
                {
                    _kp = kp;
                }
            }
        }

        /// <summary>
        /// Gets or sets the default value of the Kp Constant
        /// </summary>
        [XmlIgnore]
        public short Kp
        {
            get
            {
                return _kp;
            }
            set
            {
                _kp = value;
                _serializedKp = _kp.ToString();
                UserMemory.SetFeedbackConstant(FeedbackConstantLetter.Kp, value);
            }
        }

        /// <summary>
        /// Gets or sets the Kd Constant as a string for serialization
        /// </summary>
        [XmlElement(ElementName = "Kd")]
        [SecuredValue]
        public string SerializedKd
        {
            get
            {
                return _serializedKd;
            }
            set
            {
                _serializedKd = value;
                if (string.IsNullOrEmpty(_serializedKd))
                {
                    return;
                }

                // As with SerializedKi, the memory receives this value only through the Kd
                // property setter or ConfigurationModelToUserMemory.
                short kd;
                if (short.TryParse(value, out kd))
                {
                    _kd = kd;
                }
            }
        }

        /// <summary>
        /// Gets or sets the default Kd Constant Value
        /// </summary>
        [XmlIgnore]
        public short Kd
        {
            get
            {
                return _kd;
            }
            set
            {
                _kd = value;
                _serializedKd = _kd.ToString();
                UserMemory.SetFeedbackConstant(FeedbackConstantLetter.Kd, value);
            }
        }

        /// <summary>
        /// Gets or sets the hi limit speed
        /// </summary>
        [XmlElement(ElementName = "hilimitspeed")]
        [SecuredValue]
        public string SerializedHighLimitSpeed
        {
            get
            {
                // The getter dereferences UserMemory without a check, while the setter checks it.
                // Text outside short range, such as "40000", fails TryParse and leaves the memory
                // value as it was.
                return UserMemory.MultHiLimitSpeed.ToString();
            }

            set
            {
                short index;
                if (UserMemory != null && short.TryParse(value, out index))
                {
                    UserMemory.MultHiLimitSpeed = index;
                }
            }
        }

        /// <summary>
        /// Gets or sets the hi limit rate
        /// </summary>
        [XmlElement(ElementName = "hilimitrate")]
        [SecuredValue]
        public string SerializedHighLimitRate
        {
            get
            {
                return UserMemory.MultHiLimitRate.ToString();
            }

            set
            {
                short index;
                if (UserMemory != null && short.TryParse(value, out index))
                {
                    UserMemory.MultHiLimitRate = index;
                }
            }
        }

        /// <summary>
        /// gets or sets air flow demand max
        /// </summary>
        [XmlElement(ElementName = "airflowdemandmax")]
        [SecuredValue]
        public string SerializedAirflowDemandMax
        {
            get
            {
                return UserMemory.AirflowDemandMax.ToString();
            }

            set
            {
                short airflowDemandMax;

                // The value is parsed as a short, so the saved text must be a whole number: "12.5"
                // fails and leaves AirflowDemandMax unchanged.
                if (UserMemory != null && short.TryParse(value, out airflowDemandMax))
                {
                    UserMemory.AirflowDemandMax = airflowDemandMax;
                }
            }
        }

        /// <summary>
        /// gets or sets the output state with XML serialization semantics
        /// </summary>
        [XmlElement(ElementName = "outputstate")]
        [SecuredValue]
        public virtual string SerializedOutputState
        {
            get
            {
                // Saves the enum member name, which the case-insensitive parse below reads back. A
                // value with no named member would be saved as its number.
                return UserMemory.OutputState.ToString();
            }

            set
            {
                OutputMode outputMode;
                // Enum.TryParse with ignoreCase true accepts any casing of a member name, and it
                // also accepts a numeric string even when no OutputMode member has that value.
                if (UserMemory != null && Enum.TryParse(value, true, out outputMode))
                {
                    UserMemory.OutputState = outputMode;
                }
            }
        }

        /// <summary>
        /// gets or sets the aux output blink rate with xml serialization semantics
        /// </summary>
        [XmlElement(ElementName = "auxoutblinks")]
        public string SerializedAuxOutBlinks
        {
            get
            {
                return UserMemory.MultAuxOutBlink.ToString();
            }

            set
            {
                double auxOutBlinks;
                // Unlike the neighbouring settings this value is a double, so fractional text such
                // as "2.5" is accepted. It is parsed under the current culture and passed to
                // MultAuxOutBlink as is.
                if (UserMemory != null && double.TryParse(value, out auxOutBlinks))
                {
                    UserMemory.MultAuxOutBlink = auxOutBlinks;
                }
            }
        }

        /// <summary>
        /// gets the minimum value that aux output blink can be set to 
        /// </summary>
        public double MinMultAuxOutBlink
        {
            get
            {
                // This property is get-only, so XmlSerializer skips it. The lower bound is
                // CalcMultAuxOutBlink applied to 255, converted from CCFM into DemandUnit.
                return UserMemory.ConvertDemand(UserMemory.CalcMultAuxOutBlink(255d), UnitsType.CCFM, DemandUnit);
            }
        }

        /// <summary>
        /// gets the maximum value that aux output blink can be set to
        /// </summary>
        public double MaxMultAuxOutBlink
        {
            get
            {
                // RegMode here is the model's own property, which UserMemoryToConfigurationModel
                // copies from memory. In airflow mode the bound starts from AirflowDemandMax, and
                // otherwise from DemandMaximumValue truncated to short (1200 in power mode).
                // CalcMultAuxOutBlink is then applied twice, with a short cast between, before
                // rounding to one decimal.
                if (RegMode == RegulationMode.Cfm)
                {
                    return Math.Round(UserMemory.CalcMultAuxOutBlink((short) UserMemory.CalcMultAuxOutBlink(UserMemory.AirflowDemandMax)), 1);
                }

                return Math.Round(UserMemory.CalcMultAuxOutBlink((short)UserMemory.CalcMultAuxOutBlink((short)DemandMaximumValue)), 1);
            }
        }

        /// <summary>
        /// gets the minimum value of air flow on current motor program configuration with units
        /// </summary>
        [XmlIgnore]
        public double AirflowMinimumValue
        {
            get
            {
                // This converts into UserMemory.DemandUnits, while AirflowMaximumValue uses the
                // DemandUnit field. The two match once DemandUnit has been set through its
                // property, which writes both.
                return UserMemory.ConvertDemand(UserMemory.GetMinimumOutputAirflow(), UnitsType.CCFM, UserMemory.DemandUnits);
            }
        }

        /// <summary>
        /// gets the maximum value of air flow of the current program configuration with units
        /// </summary>
        [XmlIgnore]
        public double AirflowMaximumValue
        {
            get
            {
                return UserMemory.ConvertDemand(UserMemory.GetFullOutputAirflow(), UnitsType.CCFM, DemandUnit);
            }
        }

        /// <summary>
        /// gets or sets the airflow algorithm version with xml serialization semantics
        /// </summary>
        [XmlElement(ElementName = "algorithmversion")]
        [SecuredValue]
        public string SerializedAlgorithmVersion 
        {
            // Only the exact text "2" selects the second airflow algorithm. "1", " 2", empty and
            // null all clear UseCCFM2, and saving writes back either "2" or "1".
            get { return UserMemory.UseCCFM2?"2":"1"; }
            set { UserMemory.UseCCFM2 = value == "2"; }
        }

        /// <summary>
        /// Gets and sets Airflow Coeffecient A0
        /// </summary>
        [XmlElement(ElementName = "A0")]
        [SecuredValue]
        public double SerializedA0
        {
            // The property is declared as double, so XmlSerializer converts it itself in XSD
            // double format, independent of the current culture, unlike the string properties that
            // parse by hand. The getter does not check UserMemory for null.
            get { return UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A0); }
            set
            {
                if (UserMemory != null)
                {
                    // Each coefficient is written separately by its letter through the CCFM2
                    // accessors, without looking at the algorithm version.
                    UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A0);
                }
            }
        }

        /// <summary>
        /// Gets and sets Airflow Coeffecient A1
        /// </summary>
        [XmlElement(ElementName = "A1")]
        [SecuredValue]
        public double SerializedA1
        {
            get { return UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A1); }
            set
            {
                if (UserMemory != null)
                {
                    UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A1);
                }
            }
        }

        /// <summary>
        /// Gets and sets Airflow Coeffecient A2
        /// </summary>
        [XmlElement(ElementName = "A2")]
        [SecuredValue]
        public double SerializedA2
        {
            get { return UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A2); }
            set
            {
                if (UserMemory != null)
                {
                    UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A2);
                }
            }
        }

        /// <summary>
        /// Gets and sets Airflow Coeffecient A3
        /// </summary>
        [XmlElement(ElementName = "A3")]
        [SecuredValue]
        public double SerializedA3
        {
            get { return UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A3); }
            set
            {
                if (UserMemory != null)
                {
                    UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A3);
                }
            }
        }

        /// <summary>
        /// Gets and sets Airflow Coeffecient A4
        /// </summary>
        [XmlElement(ElementName = "A4")]
        [SecuredValue]
        public double SerializedA4
        {
            get { return UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A4); }
            set
            {
                if (UserMemory != null)
                {
                    UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A4);
                }
            }
        }

        /// <summary>
        /// Gets and sets Airflow Coeffecient A5
        /// </summary>
        [XmlElement(ElementName = "A5")]
        [SecuredValue]
        public double SerializedA5
        {
            get { return UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A5); }
            set
            {
                if (UserMemory != null)
                {
                    UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A5);
                }
            }
        }

        /// <summary>
        /// Gets and sets Airflow Coeffecient A6
        /// </summary>
        [XmlElement(ElementName = "A6")]
        [SecuredValue]
        public double SerializedA6
        {
            get { return UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A6); }
            set
            {
                if (UserMemory != null)
                {
                    UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A6);
                }
            }
        }

        /// <summary>
        /// Gets or sets the OnDemandInterpolation as a string for serialization
        /// </summary>
        [XmlElement(ElementName = "ondemandinterpolation")]
        [SecuredValue]
        public string SerializedOnDemandInterpolation
        {
            get
            {
                return _serializedOnDemandInterpolation;
            }
            set
            {
                _serializedOnDemandInterpolation = value;
                if (string.IsNullOrEmpty(_serializedOnDemandInterpolation))
                {
                    return;
                }

                bool b;
                if (bool.TryParse(value, out b))
                {
                    _onDemandInterpolation = b;
                    // As with the speed points, parsable text updates both the field and the
                    // memory, while empty or unparsable text is only stored for the next save.
                    // "TRUE" parses because bool.TryParse ignores case.
                    UserMemory.OnDemandInterpolation = _onDemandInterpolation;
                }
            }
        }

        /// <summary>
        /// Gets or sets the default on demand interpolation
        /// </summary>
        [XmlIgnore]
        public bool OnDemandInterpolation
        {
            get
            {
                return _onDemandInterpolation;
            }
            set
            {
                _onDemandInterpolation = value;
                // Writes the canonical "True" or "False" so the next save matches the flag rather
                // than any earlier raw text.
                _serializedOnDemandInterpolation = _onDemandInterpolation.ToString();
                UserMemory.OnDemandInterpolation = _onDemandInterpolation;
            }
        }

        /// <summary>
        /// Gets or sets the MaxOffDelay as a string for serialization
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "maxOffDelay")]
        [DefaultValue("0")]
        public string SerializedMaxOffDelay
        {
            // With DefaultValue("0"), XmlSerializer omits the element when this text is "0".
            // Reading a file without the element leaves the string null and the delay at its
            // current value, since DefaultValue assigns nothing.
            get
            {
                return _serializedMaxOffDelay;
            }
            set
            {
                _serializedMaxOffDelay = value;
                if (string.IsNullOrEmpty(_serializedMaxOffDelay))
                {
                    return;
                }

                int d;
                if (int.TryParse(value, out d))
                {
                    // Only the low eight bits are kept: "300" becomes 300 & 0xFF = 44 and "-1"
                    // becomes 255. MaxOffDelay then rewrites the stored text as "44" or "255".
                    MaxOffDelay = (byte)(d & 0xFF);
                }
            }
        }

        /// <summary>
        /// Gets or sets the default max off delay value
        /// </summary>
        [XmlIgnore]
        public byte MaxOffDelay
        {
            get
            {
                return _maxOffOffDelay;
            }
            set
            {
                _maxOffOffDelay = value;
                _serializedMaxOffDelay = value.ToString();
                if (UserMemory != null)
                {
                    UserMemory.MaxOffDelay = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the demand demandUnit
        /// </summary>
        [XmlIgnore]
        public UnitsType DemandUnit
        {
            get
            {
                return _demandUnit;
            }
            set
            {
                _demandUnit = value;
                // Writes straight to UserMemory with no null check, keeping DemandUnit and
                // UserMemory.DemandUnits equal.
                UserMemory.DemandUnits = value;
            }
        }

        /// <summary>
        /// gets the maximum value of the demand in the units and program configuration model
        /// </summary>
        [XmlIgnore]
        public double DemandMaximumValue
        {
            get
            {
                // Branches on UserMemory.RegMode, not the model's RegMode, so the two can differ
                // until UserMemoryToConfigurationModel copies one into the other.
                if (UserMemory.RegMode == RegulationMode.Power)
                {
                    // Power mode returns a fixed 1200 with no unit conversion.
                    return 1200;
                }
                else if (UserMemory.RegMode == RegulationMode.Cfm)
                {
                    return UserMemory.ConvertDemand(UserMemory.GetFullOutputAirflow(), UnitsType.CCFM, UserMemory.DemandUnits);
                }

                // Every other mode uses full-output torque, passed with CCFM as its source unit
                // just as the airflow branch does.
                return UserMemory.ConvertDemand(UserMemory.GetFullOutputTorque(), UnitsType.CCFM, UserMemory.DemandUnits);
            }
        }

        /// <summary>
        /// gets the collection of hi limit ratios for populating a combo box
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<string> HiLimitRates{get { return new ObservableCollection<string>(UserMemory.HiLimRates); }}

        /// <summary>
        /// Gets or sets the rescue mode demandUnit with XML serialization semantics
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "RescueModeDemand")]
        [DefaultValue("0")]
        public string SerializedRescueModeSpeed
        {
            // As with MaxOffDelay, DefaultValue("0") makes XmlSerializer leave out the element
            // when the demand is 0. A file without the element keeps the current RescueModeDemand.
            get
            {
                return UserMemory.RescueModeDemand.ToString();
            }

            set
            {
                short rescueModeDemand;

                if (UserMemory != null && short.TryParse(value, out rescueModeDemand))
                {
                    UserMemory.RescueModeDemand = rescueModeDemand;
                }
            }
        }

        /// <summary>
        /// gets or sets the speed range of the motor configuration file
        /// </summary>
        [XmlElement(ElementName = "speedRange")]
        public string SerializedSpeedRange
        {
            get
            {
                return SpeedRange.ToString();
            }

            set
            {
                // Enum.Parse here is case-sensitive and throws on null, empty or unknown names,
                // which aborts the XML load. A numeric string is accepted even if no member has
                // that value.
                SpeedRange = (SpeedRange)Enum.Parse(typeof(SpeedRange), value);
            }
        }

        /// <summary>
        /// gets or sets the speed range of the user memory
        /// </summary>
        [XmlIgnore]
        public SpeedRange SpeedRange
        {
            get
            {
                // There is no backing field, so the model always shows the memory's speed range.
                return UserMemory.SpeedRange;
            }

            set
            {
                UserMemory.SpeedRange = value;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Sets model properties to UserMemory properties
        /// </summary>
        protected override void ConfigurationModelToUserMemory()
        {
            // Compared against the literal "True" with the same culture-sensitive,
            // case-insensitive rule as the BrakingEnabled setter.
            UserMemory.BrakingOption(string.Equals(BrakingEnabled, "True", StringComparison.CurrentCultureIgnoreCase));
            // These round the same way as the VariableSpeedOn and VariableSpeedOff setters, so
            // 12.7 goes into memory as 13.
            UserMemory.PwmTurnOnPoint = (short)Math.Round(_variableSpeedOn);
            UserMemory.PwmTurnOffPoint = (short)Math.Round(_variableSpeedOff);
            UserMemory.OnDemandInterpolation = _onDemandInterpolation;
            UserMemory.DemandUnits = _demandUnit;
            UserMemory.RotationDirection = DirectionOfRotation;
            UserMemory.MaxOffDelay = MaxOffDelay;
            // This step carries Kp, Ki and Kd read from XML into memory, since their serialization
            // setters only fill the fields.
            UserMemory.SetFeedbackConstant(FeedbackConstantLetter.Kp, Kp);
            UserMemory.SetFeedbackConstant(FeedbackConstantLetter.Ki, Ki);
            UserMemory.SetFeedbackConstant(FeedbackConstantLetter.Kd, Kd);
            // The base runs last, so any of these memory fields that it also writes ends up with
            // the base's value.
            base.ConfigurationModelToUserMemory();
        }

        /// <summary>
        /// Sets model properties from the UserMemory properties
        /// </summary>
        protected override void UserMemoryToConfigurationModel()
        {
            // The base runs first here, the reverse of ConfigurationModelToUserMemory. The
            // assignments below go through property setters, which also refresh the serialized
            // strings and write each value straight back to UserMemory.
            base.UserMemoryToConfigurationModel();

            RegMode = UserMemory.RegMode;
            // A short widened to double and rounded back gives the same number, so the write-back
            // to PwmTurnOnPoint leaves memory unchanged.
            VariableSpeedOn = UserMemory.PwmTurnOnPoint;
            VariableSpeedOff = UserMemory.PwmTurnOffPoint;
            OnDemandInterpolation = UserMemory.OnDemandInterpolation;
            // Goes through the DemandUnit setter, which writes the same unit back into
            // UserMemory.DemandUnits.
            DemandUnit = UserMemory.DemandUnits;
            DirectionOfRotation = UserMemory.RotationDirection;
            // Produces "True" or "False", the same text the push step compares against, so the
            // braking setting survives a round trip.
            BrakingEnabled = UserMemory.IsBrakingOn ? "True" : "False";
            Kp = UserMemory.GetFeedbackConstant(FeedbackConstantLetter.Kp);
            Ki = UserMemory.GetFeedbackConstant(FeedbackConstantLetter.Ki);
            Kd = UserMemory.GetFeedbackConstant(FeedbackConstantLetter.Kd);
            // Goes through the MaxOffDelay setter, so the string saved as maxOffDelay is refreshed
            // from memory too.
            MaxOffDelay = UserMemory.MaxOffDelay;
        }
        #endregion

        /// <summary>
        /// Initializes the model
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Set only after base.Initialize returns, so an exception there leaves Initialized
            // unset.
            Initialized = true;
        }
    }
}
