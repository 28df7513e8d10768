/*
 * Keeps a motor program's settings in two forms at once: string properties that XmlSerializer
 * reads and writes under a motorProgram root, and typed properties that the rest of the program
 * edits. Almost every setter writes straight through to the UserMemory142RR image. Most settings
 * come in pairs: the Serialized form caches the raw text and parses it, while the typed form
 * updates its field, refreshes the cached text and writes memory. Taps live in a list whose
 * entries report their own changes through an event, which this class turns into per-tap memory
 * writes. ConfigurationModelToUserMemory pushes cached values and every tap into memory,
 * UserMemoryToConfigurationModel rebuilds the model from memory, and Initialize enables
 * write-through for the output state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Events.Args;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Utilities.Miscellaneous.Helpers;
using DorsaTra.Motors._142RR.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;

namespace DorsaTra.Motors._142RR.Infrastructure.Models
{
    /// <summary>
    /// Many setters below write to UserMemory without a null check and rely on the constructors
    /// having created it. Others, such as MaxOffDelay, the PWM signal range, the rescue demand and
    /// the max discrete speeds, still check for null.
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Coupling is to be expected when handling so many components of a program configuration.")]
    [XmlRoot("motorProgram")]
    public class MELVAVEL142RRConfigurationModel : ProgramConfigurationModel
    {
        #region Constructors

        /// <summary>
        /// XmlSerializer needs a parameterless constructor. This one chains with null, so a fresh
        /// memory image exists before any element setter runs during loading.
        /// </summary>
        public MELVAVEL142RRConfigurationModel() : this(null)
        {
        }

        public MELVAVEL142RRConfigurationModel(UserMemory142RR modelUserMemory) : base(modelUserMemory)
        {
            // UserMemory reads base.UserMemory through an as cast. It is null both when nothing
            // was stored and when the stored object is not a UserMemory142RR, and in either case a
            // new image replaces it.
            if (UserMemory == null)
            {
                UserMemory = new UserMemory142RR();
                // A blank image holds no program's taps, so the list stays unset for a loaded
                // file or the editor to fill.
                Taps = null;
            }
        }

        /// <summary>
        /// Adds 3 new taps.
        /// </summary>
        public void AddTaps()
        {
            // Unlike AddTap, these three taps are not attached to OnTapValueChanged here, and
            // NumOfTaps is left unchanged. ConfigurationModelToUserMemory attaches every tap in
            // Taps when it runs.
            var tap1 = new MotorTapModel() { MotorTap = MotorTap.Tap1 };
            Taps.Add(tap1);
            var tap2 = new MotorTapModel() { MotorTap = MotorTap.Tap2 };
            Taps.Add(tap2);
            var tap3 = new MotorTapModel() { MotorTap = MotorTap.Tap3 };
            Taps.Add(tap3);
        }

        /// <summary>
        /// Event handler attached to each tap. It rewrites only the tap that raised the change, not
        /// the whole list.
        /// </summary>
        private void OnTapValueChanged(MotorTapValueChangedEventArgs args)
        {
            UpdateTapDemandAndOffDelay(args.ChangedTap);
        }

        /// <summary>
        /// Writes every setting of one tap into that tap's slot in memory: demand, both delays,
        /// both slew rates and then rotation. Rotation also receives MaxDiscreteSpeedsSupported at
        /// write time, so changing that setting affects only taps written afterwards.
        /// </summary>
        private void UpdateTapDemandAndOffDelay(MotorTapModel tap)
        {
            DemandTapsToUserMemoryDemand(tap.MotorTap, tap.Demand);
            OffDelayTapsToUserMemoryOffDelay(tap.OffDelay, tap.MotorTap);
            OnDelayTapsToUserMemoryOnDelay(tap.OnDelay, tap.MotorTap);
            OffSlewTapsToUserMemoryOffSlew(tap.OffSlewRate, tap.MotorTap);
            OnSlewTapsToUserMemoryOnSlew(tap.OnSlewRate, tap.MotorTap);

            UserMemory.Rotation(tap.MotorTap, tap.RotationDirection, MaxDiscreteSpeedsSupported);

        }

        /// <summary>
        /// Removes the last tap.
        /// </summary>
        public void RemoveTap()
        {
            // With no taps this does nothing. The handler is detached first, so the removed tap
            // can no longer write into memory if it is still referenced elsewhere. NumOfTaps then
            // drops to the new count, for example from 3 to 2. The removed tap's values already in
            // memory are not cleared here.
            if (Taps.Count > 0)
            {
                var tap = Taps[Taps.Count - 1];
                tap.OnTapValueChanged -= OnTapValueChanged;
                Taps.Remove(tap);
                UserMemory.NumOfTaps = (byte)Taps.Count;
            }
        }

        /// <summary>
        /// Adds a new tap.
        /// </summary>
        public MotorTapModel AddTap(double offDelay = 0, double onDelay = 0, double demand = 0,
            RotationDirection dir = RotationDirection.Brake, int slewOn = 1, int slewOff = 1)
        {
            // The new tap number is one past the current count, so with two taps the new one
            // becomes (MotorTap)3. This matches the 1-based numbering used when taps are read back
            // from memory. Values are set in the initializer before the handler is attached, so
            // they cannot reach OnTapValueChanged.
            var tap = new MotorTapModel
            {
                RotationDirection = dir,
                OffSlewRate = slewOff,
                OnSlewRate = slewOn,
                OffDelay = offDelay,
                OnDelay = onDelay,
                Demand = demand,
                MotorTap = (MotorTap)(Taps.Count + 1)
            };
            tap.OnTapValueChanged += OnTapValueChanged;
            Taps.Add(tap);

            // Only the tap count reaches memory here, cast to byte. The tap's own values are
            // written later, when it raises a change or when ConfigurationModelToUserMemory runs.
            UserMemory.NumOfTaps = (byte)Taps.Count;

            return tap;
        }

        private void DemandTapsToUserMemoryDemand(MotorTap tap, double tapValue)
        {
            UserMemory.Demand(tap, tapValue);
        }

        private void OffDelayTapsToUserMemoryOffDelay(double? tapValue, MotorTap tap)
        {
            // A missing delay is written as 0. Otherwise the explicit cast to short drops the
            // fraction, so 2.7 becomes 2 and -2.7 becomes -2.
            if (tapValue == null)
            {
                UserMemory.OffDelay(tap, 0);
            }
            else
            {
                UserMemory.OffDelay(tap, (short)tapValue);
            }
        }

        private void OnDelayTapsToUserMemoryOnDelay(double? tapValue, MotorTap tap)
        {
            if (tapValue == null)
            {
                UserMemory.OnDelay(tap, 0);
            }
            else
            {
                UserMemory.OnDelay(tap, (short)tapValue);
            }
        }

        private void OffSlewTapsToUserMemoryOffSlew(double? tapValue, MotorTap tap)
        {
            // A missing slew rate is written as 0. Otherwise the cast to int truncates, so 3.9
            // becomes 3.
            if (tapValue == null)
            {
                UserMemory.SlewOff(tap, 0);
            }
            else
            {
                UserMemory.SlewOff(tap, (int)tapValue);
            }
        }

        private void OnSlewTapsToUserMemoryOnSlew(double? tapValue, MotorTap tap)
        {
            if (tapValue == null)
            {
                UserMemory.SlewOn(tap, 0);
            }
            else
            {
                UserMemory.SlewOn(tap, (int)tapValue);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the taps. Each entry is a different tap setting on the motor.
        /// </summary>
        [XmlArray("Taps")]
        [XmlArrayItem("Tap")]
        [SecuredValue]
        public MotorTapsModel Taps
        {
            // XmlSerializer fills this from a Taps element of Tap items. Without that element it
            // stays null, and ConfigurationModelToUserMemory then supplies three default taps.
            get;
            set;
        }

        /// <summary>
        /// Gets the user memory 142rr module.
        /// </summary>
        [XmlIgnore]
        public UserMemory142RR UserMemory
        {
            get
            {
                // Returns null if the base holds a memory object of another type, so every write
                // through this property depends on the constructor's replacement.
                return base.UserMemory as UserMemory142RR;
            }

            set
            {
                base.UserMemory = value;
            }
        }

        private string _brakingEnabled;

        /// <summary>
        /// Gets or sets if braking is enabled.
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
                // The raw text is kept as given. Memory sees braking on only when the value equals
                // "True" ignoring case, which is the text of true.ToString(). Any other value,
                // including null or "1", turns it off.
                UserMemory.BrakingOption(string.Equals(value, true.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }
        }

        /// <summary>
        /// Sets or gets the variable speed minimum demand.
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "VSpdMinDemand")]
        public string SerializedVariableSpeedMinDemand
        {
            get
            {
                return VariableSpeedMinDemand.ToString(CultureInfo.InvariantCulture);
            }

            set
            {
                // byte.Parse throws on null or non-numeric text, and on values outside 0 to 255.
                // For example, "300" raises an overflow instead of being clamped.
                VariableSpeedMinDemand = byte.Parse(value);
            }
        }

        /// <summary>
        /// Gets or sets the variable speed minimum demand.
        /// </summary>
        [XmlIgnore]
        public byte VariableSpeedMinDemand
        {
            get
            {
                // There is no backing field. The value lives only in memory, so it always reflects
                // the current image.
                return UserMemory.VspMin;
            }

            set
            {
                UserMemory.VspMin = value;
            }
        }

        /// <summary>
        /// Sets or gets the variable speed maximum demand.
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "VSpdMaxDemand")]
        public string SerializedVariableSpeedMaxDemand
        {
            get
            {
                return VariableSpeedMaxDemand.ToString(CultureInfo.InvariantCulture);
            }

            set
            {
                VariableSpeedMaxDemand = byte.Parse(value);
            }
        }

        /// <summary>
        /// Gets or sets the variable speed maximum demand.
        /// </summary>
        [XmlIgnore]
        public byte VariableSpeedMaxDemand
        {
            get
            {
                return UserMemory.VspMax;
            }

            set
            {
                UserMemory.VspMax = value;
            }
        }

        private string _serializedVariableSpeedOn;

        /// <summary>
        /// Gets or sets variable speed on value for serialization.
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
                // Null or empty text is cached but changes nothing else, and the previous numeric
                // value and memory stay as they were. Text that fails to parse behaves the same
                // way.
                if (string.IsNullOrEmpty(_serializedVariableSpeedOn))
                {
                    return;
                }

                double demandValue;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out demandValue)
                    || double.TryParse(value, out demandValue))
                {
                    _variableSpeedOn = demandValue;
                    // Math.Round uses banker's rounding by default, so 12.5 becomes 12 and 13.5
                    // becomes 14 before the cast to short.
                    UserMemory.PwmTurnOnPoint = (short)Math.Round(_variableSpeedOn, 0);
                }
            }
        }

        private double _variableSpeedOn;

        /// <summary>
        /// Gets or sets the variable speed on value.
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
                // This ToString and the first TryParse in the serialized setter both use the
                // invariant culture, so the cached text reads back under any culture settings.
                _serializedVariableSpeedOn = _variableSpeedOn.ToString(CultureInfo.InvariantCulture);
                UserMemory.PwmTurnOnPoint = (short)Math.Round(value, 0);
            }
        }

        private string _serializedVariableSpeedOff;

        /// <summary>
        /// Gets or sets variable speed off value for serialization.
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

                double demandValue;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out demandValue)
                    || double.TryParse(value, out demandValue))
                {
                    _variableSpeedOff = demandValue;
                    // Same rules as the turn-on point: empty or unparsable text leaves the numeric
                    // value and memory untouched, and parsed values are rounded half to even.
                    UserMemory.PwmTurnOffPoint = (short)Math.Round(_variableSpeedOff, 0);
                }
            }
        }

        private double _variableSpeedOff;

        /// <summary>
        /// Gets or sets the variable speed off value.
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
                _serializedVariableSpeedOff = _variableSpeedOff.ToString(CultureInfo.InvariantCulture);
                UserMemory.PwmTurnOffPoint = (short)Math.Round(value, 0);
            }
        }

        private string _serializedKi;

        /// <summary>
        /// Gets or sets the Ki value for serialization.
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

                short kiValue;
                // Parsing updates only the field; memory receives the gain when
                // ConfigurationModelToUserMemory runs. Text outside the short range, such as
                // "40000", fails to parse and leaves the previous gain in place.
                if (Int16.TryParse(value, out kiValue))
                {
                    _ki = kiValue;
                }
            }
        }

        private short _ki;

        /// <summary>
        /// Gets or sets the Ki value.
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
                // Unlike the serialized setter, this one writes the gain to memory immediately and
                // refreshes the cached text.
                UserMemory.FeedbackConstant(FeedbackConstantLetter.Ki, value);
            }
        }

        private string _serializedKp;

        /// <summary>
        /// Gets or sets the Kp value for serialization.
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

                short kpValue;
                if (Int16.TryParse(value, out kpValue))
                {
                    // As with Ki, only the field changes here, and memory is updated by
                    // ConfigurationModelToUserMemory.
                    _kp = kpValue;
                }
            }
        }

        private short _kp;

        /// <summary>
        /// Gets or sets the Kp value.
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
                UserMemory.FeedbackConstant(FeedbackConstantLetter.Kp, value);
            }
        }


        private string _serializedKd;

        /// <summary>
        /// Gets or sets the Kd value for serialization. 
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

                short kdValue;
                if (Int16.TryParse(value, out kdValue))
                {
                    // As with Ki, only the field changes here, and memory is updated by
                    // ConfigurationModelToUserMemory.
                    _kd = kdValue;
                }
            }
        }

        private short _kd;

        /// <summary>
        /// Gets or sets the Kd value.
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
                UserMemory.FeedbackConstant(FeedbackConstantLetter.Kd, value);
            }
        }

        private string _serializedOnDemandInterpolation;

        /// <summary>
        /// Gets or sets if on demand interpolation is turned on for serialization.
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

                bool onDemandValue;
                // bool.TryParse accepts "true" or "False" in any case, but not "1" or "yes". Those
                // leave the flag and memory unchanged.
                if (bool.TryParse(value, out onDemandValue))
                {
                    _onDemandInterpolation = onDemandValue;
                    UserMemory.OnDemandInterpolation = _onDemandInterpolation;
                }
            }
        }

        private bool _onDemandInterpolation;

        /// <summary>
        /// Gets or sets if on demand interpolation is turned on.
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
                _serializedOnDemandInterpolation = _onDemandInterpolation.ToString();
                UserMemory.OnDemandInterpolation = _onDemandInterpolation;
            }
        }

        private string _serializedMaxOffDelay;

        /// <summary>
        /// Gets or sets max offDelay value for serialization.
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "maxOffDelay")]
        [DefaultValue("0")]
        public string SerializedMaxOffDelay
        {
            // Because of DefaultValue("0"), XmlSerializer omits the maxOffDelay element when this
            // text is "0".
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

                int offDelayMax;
                // Only the low byte is kept, so 300 becomes 300 & 0xFF = 44 and -1 becomes 255.
                // The MaxOffDelay setter then replaces the cached text with the reduced value, for
                // example "44".
                if (int.TryParse(value, out offDelayMax))
                {
                    // Only pull the last byte
                    MaxOffDelay = (byte)((offDelayMax) & 0xFF);
                }
            }
        }

        private string _serializedOutputState;

        /// <summary>
        /// Gets or sets the output state value for serialization.
        /// </summary>
        [XmlElement(ElementName = "outputstate")]
        [SecuredValue]
        public virtual string SerializedOutputState
        {
            get
            {
                return _serializedOutputState;
            }

            set
            {
                _serializedOutputState = value;
                if (string.IsNullOrEmpty(_serializedOutputState))
                {
                    return;
                }

                OutputMode output;
                // The parse ignores case and also accepts numeric text such as "1", which converts
                // to the matching underlying enum value.
                if (Enum.TryParse(value, true, out output))
                {
                    _outputState = output;
                    // This path writes memory even before Initialize has run, unlike the
                    // OutputState setter.
                    UserMemory.OutputState = _outputState;
                }
            }
        }

        private OutputMode _outputState;

        /// <summary>
        /// Gets or sets output state value.
        /// </summary>
        [XmlIgnore]
        public OutputMode OutputState
        {
            get
            {
                return _outputState;
            }

            set
            {
                _outputState = value;
                // Until Initialize sets Initialized, only the field changes. The cached text and
                // memory are left alone, so values assigned during base initialization do not
                // reach memory through this setter.
                if (!Initialized)
                {
                    return;
                }

                _serializedOutputState = _outputState.ToString();
                UserMemory.OutputState = value;
            }
        }

        private byte _maxOffOffDelay;

        /// <summary>
        /// Gets or sets max offDelay  value.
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
                // The null check allows this setter to run before or without a memory image, in
                // which case only the field and text change.
                if (UserMemory != null)
                {
                    UserMemory.MaxOffDelay = value;
                }
            }
        }

        private UnitsType _demandUnit;

        /// <summary>
        /// Gets or sets the demand units.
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
                UserMemory.DemandUnits = value;
            }
        }

        /// <summary>
        /// Gets the max demand in a format corresponding to the user memory regulation mode.
        /// </summary>
        [XmlIgnore]
        public double DemandMaximumValue
        {
            get
            {
                // In speed regulation the maximum is the fixed 1200. In other modes it is the full
                // output torque converted from ft-lb into the demand units currently set in memory.
                return UserMemory.RegMode == RegulationMode.Speed
                    ? 1200
                    : UserMemory.ConvertDemand(UserMemory.GetFullOutputTorque(), UnitsType.FtLbs, UserMemory.DemandUnits);
            }
        }

        private string _serializedPwmSignalRange;

        /// <summary>
        /// Gets or sets the PWM signal range for serialization. (High/Low)
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "PWMSignalRange")]
        public string SerializedPwmSignalRange
        {
            get
            {
                return _serializedPwmSignalRange;
            }

            set
            {
                _serializedPwmSignalRange = value;
                // Only "low" or "high", ignoring case, change memory. Any other text is cached but
                // leaves the range as it was. The getter returns that cached text, not the range
                // read from memory.
                if (string.Equals(value, "low", StringComparison.InvariantCultureIgnoreCase))
                {
                    UserMemory?.PWMFrequencyRange(PWMFrequencyRange.Low);
                }
                else if (string.Equals(value, "high", StringComparison.InvariantCultureIgnoreCase))
                {
                    UserMemory?.PWMFrequencyRange(PWMFrequencyRange.High);
                }
            }
        }

        [XmlIgnore]
        public ObservableCollection<string> HiLimitRates
        {
            get
            {
                // Each read builds a new collection from memory. Edits to the returned collection
                // never reach memory, and two reads give different instances.
                return new ObservableCollection<string>(UserMemory.HiLimRates);
            }
        }

        [SecuredValue]
        [XmlElement(ElementName = "RescueModeDemand")]
        [DefaultValue("0")]
        public string SerializedRescueModeSpeed
        {
            // The getter reads memory directly. With DefaultValue("0"), the element is omitted
            // when the demand is 0.
            get { return UserMemory.RescueModeDemand.ToString(); }
            set
            {
                short speed;
                // Text that is not a valid short, or a missing memory image, leaves the rescue
                // demand unchanged without an error.
                if (UserMemory != null && Int16.TryParse(value, out speed))
                {
                    UserMemory.RescueModeDemand = speed;
                }
            }
        }

        [XmlElement(ElementName = "speedRange")]
        public string SerializedSpeedRange
        {
            get { return SpeedRange.ToString(); }
            // Enum.Parse is case-sensitive and throws on null or on an unknown name. The value is
            // stored only in memory, through SpeedRange.
            set { SpeedRange = (SpeedRange)Enum.Parse(typeof(SpeedRange), value); }
        }

        [XmlIgnore]
        public SpeedRange SpeedRange
        {
            get { return UserMemory.SpeedRange; }
            set { UserMemory.SpeedRange = value; }
        }

        private string _serializedMaxDiscreteSpeedsSupported;

        /// <summary>
        /// Gets or sets the max discrete speeds value for serialization.
        /// </summary>
        [SecuredValue]
        [XmlElement("maxSTATSpds")]
        public string SerializedMaxDiscreteSpeedsSupported
        {
            get
            {
                return _serializedMaxDiscreteSpeedsSupported;
            }

            set
            {
                _serializedMaxDiscreteSpeedsSupported = value;

                int maxDiscreteSpeeds;
                // Text that is not an integer is cached but leaves the typed value and memory
                // unchanged.
                if (int.TryParse(value, out maxDiscreteSpeeds))
                {
                    MaxDiscreteSpeedsSupported = EnumUtils<MaxDiscreteSpeeds>.GetEnumValue(maxDiscreteSpeeds);
                }
            }
        }

        private MaxDiscreteSpeeds _maxDiscreteSpeedsSupported;

        /// <summary>
        /// Gets or sets the max discrete speeds value.
        /// </summary>
        [XmlIgnore]
        public MaxDiscreteSpeeds MaxDiscreteSpeedsSupported
        {
            get
            {
                return _maxDiscreteSpeedsSupported;
            }

            set
            {
                _maxDiscreteSpeedsSupported = value;

                // The cached text is the enum's integer value. Memory's additional-speeds flag is
                // set only for Nine and cleared for every other value.
                _serializedMaxDiscreteSpeedsSupported = ((int)value).ToString();
                if (UserMemory != null)
                {
                    UserMemory.SupportingAdditionalSpeeds = value == MaxDiscreteSpeeds.Nine;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Pushes the model's cached values and every tap into memory, creating default taps if
        /// none were loaded. The base implementation runs last.
        /// </summary>
        protected override void ConfigurationModelToUserMemory()
        {
            // Update usermemory with configurationModel values. 
            UserMemory.BrakingOption(string.Equals(BrakingEnabled, "True", StringComparison.CurrentCultureIgnoreCase));
            // These values are rounded the same way as in the property setters, so a cached 12.7
            // is written here as 13, as through VariableSpeedOn.
            UserMemory.PwmTurnOnPoint = (short)Math.Round(_variableSpeedOn, 0);
            UserMemory.PwmTurnOffPoint = (short)Math.Round(_variableSpeedOff, 0);
            UserMemory.OnDemandInterpolation = _onDemandInterpolation;
            UserMemory.DemandUnits = _demandUnit;
            UserMemory.RotationDirection = DirectionOfRotation;
            UserMemory.MaxOffDelay = MaxOffDelay;
            UserMemory.FeedbackConstant(FeedbackConstantLetter.Kp, Kp);
            UserMemory.FeedbackConstant(FeedbackConstantLetter.Ki, Ki);
            UserMemory.FeedbackConstant(FeedbackConstantLetter.Kd, Kd);

            // A model loaded without a Taps element gets three default taps, so the loop below
            // always has a list to walk.
            if (Taps == null)
            {
                Taps = new MotorTapsModel();
                Taps.Add(new MotorTapModel() { MotorTap = MotorTap.Tap1 });
                Taps.Add(new MotorTapModel() { MotorTap = MotorTap.Tap2 });
                Taps.Add(new MotorTapModel() { MotorTap = MotorTap.Tap3 });
            }

            foreach (var tap in Taps)
            {
                UpdateTapDemandAndOffDelay(tap);

                // Removing before adding keeps exactly one subscription per tap when this method
                // runs more than once. Removing a handler that was never attached does nothing.
                tap.OnTapValueChanged -= OnTapValueChanged;
                tap.OnTapValueChanged += OnTapValueChanged;
            }

            base.ConfigurationModelToUserMemory();
        }

        protected override void UserMemoryToConfigurationModel()
        {
            // The base runs first, so the values read below come from its state.
            base.UserMemoryToConfigurationModel();

            // Update new configuration with user memory values.
            RegMode = UserMemory.RegMode;
            // Assigning through the typed setters also refreshes each cached serialized string,
            // and writes the same values back into memory.
            VariableSpeedOn = UserMemory.PwmTurnOnPoint;
            VariableSpeedOff = UserMemory.PwmTurnOffPoint;
            OnDemandInterpolation = UserMemory.OnDemandInterpolation;
            DemandUnit = UserMemory.DemandUnits;
            DirectionOfRotation = UserMemory.RotationDirection;
            BrakingEnabled = UserMemory.IsBrakingOn ? "True" : "False";
            Kp = UserMemory.FeedbackConstant(FeedbackConstantLetter.Kp);
            Ki = UserMemory.FeedbackConstant(FeedbackConstantLetter.Ki);
            Kd = UserMemory.FeedbackConstant(FeedbackConstantLetter.Kd);
            MaxOffDelay = UserMemory.MaxOffDelay;


            // The count is read once, before the list is emptied, because RemoveTap and each
            // AddTap call rewrite NumOfTaps with the running list size.
            var numOfTaps = UserMemory.NumOfTaps;

            // Without a tap list, an empty one is created. An existing list is emptied so the
            // taps are rebuilt from memory.
            if (Taps == null)
            {
                Taps = new MotorTapsModel();
            }

            while (Taps.Count > 0)
            {
                RemoveTap();
            }
            for (int i = 1; i <= numOfTaps; i++)
            {
                // AddTap appends and numbers each tap one past the current count. The numbers
                // match i only when Taps starts empty. For example, three taps in memory give Tap1
                // to Tap3, and NumOfTaps ends at 3.
                AddTap(UserMemory.OffDelay((MotorTap)i),
                    UserMemory.OnDelay((MotorTap)i),
                    UserMemory.Demand((MotorTap)i),
                    UserMemory.Rotation((MotorTap)i),
                    (int)UserMemory.SlewOn((MotorTap)i),
                    (int)UserMemory.SlewOff((MotorTap)i)
                    );
            }         
        }

        public override void Initialize()
        {
            base.Initialize();

            // Set only after the base has initialized. From here on, OutputState assignments
            // update the cached text and memory.
            Initialized = true;
        }
        #endregion
    }
}
