/*
 * Keeps a motor program's settings in two linked forms: string properties that XmlSerializer reads
 * and writes as elements, and typed properties that push each change into a UserMemoryMPT51 memory
 * map. When XML is loaded, the string setters parse the text. Some write to memory at once; others
 * only fill a field that ConfigurationModelToUserMemory copies across later.
 * UserMemoryToConfigurationModel goes the other way and rebuilds the fields and the tap list from
 * memory. Many setters skip the memory write until the base Initialized flag is set, and each
 * tap's OnTapValueChanged event rewrites only that tap's values in memory.
 */
namespace DorsaTra.Motors.MPT51.Infrastructure.Models
{
    #region usings

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Text;
    using System.Xml.Serialization;

    using DorsaTra.Common;
    using DorsaTra.Common.Helpers;
    using DorsaTra.Modules.MotorProgram.Infrastructure.Events.Args;
    using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
    using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
    using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
    using DorsaTra.Motors.Ensite.Infrastructure.Models;
    using DorsaTra.Motors.MPT51.Infrastructure.Helpers;

    #endregion

    [Serializable]
    [XmlRoot("motorProgram")]
    public class MPT51ConfigurationModel : ProgramConfigurationModel
    {
        #region Constants

        /// <summary>
        /// Compared case-insensitively against BrakingEnabled, and produced for it when reading
        /// from memory; it equals bool.ToString() output, so the bool-backed setters can parse it
        /// back.
        /// </summary>
        private const string VALUE_TRUE = "True";

        private const string VALUE_FALSE = "False";

        /// <summary>
        /// Tap count above which the constructor treats a memory map flagged for additional speeds
        /// as Speeds9.
        /// </summary>
        private const int DEFAULT_TAPS_COUNT = 5;

        #endregion

        #region Private Members

        /// <summary>
        /// Raw text of the airflowdemandmax element, kept apart from _airflowDemandMax so that
        /// empty or unparsable text leaves the number as it was.
        /// </summary>
        private string _serializedAirflowDemanMax;

        private short _airflowDemandMax;

        /// <summary>
        /// Starts as the Base64 text of the UTF-8 bytes of "True" or "False", chosen by the
        /// LicenseProvider checks; any later assignment through LowSpeedLimit replaces it with
        /// "false".
        /// </summary>
        private string _lowSpeedLimit = LicenseProvider.IsInternalUse || LicenseProvider.IsLowerSpeedSupported(DorsaTra.Common.ProductTypes.MPT51)
                                            ? Convert.ToBase64String(Encoding.UTF8.GetBytes(true.ToString()))
                                            : Convert.ToBase64String(Encoding.UTF8.GetBytes(false.ToString()));

        private string _serializedInput;

        /// <summary>
        /// Starts as "False", so a model whose file has no enduraEmulation element still writes
        /// text that bool.TryParse accepts.
        /// </summary>
        private string _serializedEnduraEmulation = VALUE_FALSE;

        private bool _enduraEmulation;

        private ControlVoltage _inputType;

        /// <summary>
        /// Kept as text because it is the XML element itself; only "True" in any letter case counts
        /// as braking on, and empty or other text counts as off.
        /// </summary>
        private string _brakingEnabled;

        private string _serializedmotorOffAtZeroDC;

        private bool _motorOffAtZeroDC;

        private string _serializedMaxOffDelay;

        private byte _maxOffOffDelay;

        private UnitsType _demandUnit;

        private string _serializedVariableSpeedOn;

        private double _variableSpeedOn;

        private string _serializedVariableSpeedOff;

        private double _variableSpeedOff;

        private string _serializedKi;

        private short _ki;

        private string _serializedKp;

        private short _kp;

        private string _serializedKd;

        private short _kd;

        private string _serializedMaxDiscreteSpeedsSupported;

        private MaxDiscreteSpeeds _maxDiscreteSpeedsSupported;

        /// <summary>
        /// Written by the OutputMode setter, while the OutputMode getter reads the memory map
        /// instead.
        /// </summary>
        protected OutputMode _outputMode;

        private string _serializedOnDemandInterpolation;

        private bool _onDemandInterpolation;

        private string _serializedPwmSignalRange;
        #endregion

        #region Contructors & Destructors
        /// <summary>
        /// Chains to the main constructor with no memory map and the default
        /// MaxDiscreteSpeeds.Speeds5.
        /// </summary>
        public MPT51ConfigurationModel() : this(null)
        {
        }

        /// <summary>
        /// Creates a fresh memory map laid out for the given maximum number of discrete speeds.
        /// </summary>
        public MPT51ConfigurationModel(MaxDiscreteSpeeds maxDiscreteSpeeds) : this(null, maxDiscreteSpeeds)
        {
        }

        /// <summary>
        /// Either builds a new memory map or adopts one read from a motor. In both cases the model
        /// and the map end up with the same Guid, copied from whichever side already has one.
        /// </summary>
        public MPT51ConfigurationModel(
            UserMemoryMPT51 userMemory,
            MaxDiscreteSpeeds maxDiscreteSpeeds = MaxDiscreteSpeeds.Speeds5)
        {
            // Calls the base version directly, so this class's Initialize override, which builds
            // the tap list, does not run here.
            base.Initialize();

            if (userMemory == null)
            {
                // Set first so the same value also chooses the layout that CreateUserMemory
                // builds.
                this.MaxDiscreteSpeedsSupported = maxDiscreteSpeeds;

                this.UserMemory = Helpers.MemoryMapHelper.CreateUserMemory(maxDiscreteSpeeds);
                // The new map takes the model's Guid, the reverse of the adopting branch below.
                this.UserMemory.GUID_EE = this.Guid;

                return;
            }

            // Both conditions are needed: a map flagged for additional speeds but holding
            // NumOfTaps = 5 stays Speeds5, while the same flag with NumOfTaps = 7 gives Speeds9.
            if (userMemory.SupportingAdditionalSpeeds && userMemory.NumOfTaps > DEFAULT_TAPS_COUNT)
            {
                this.MaxDiscreteSpeedsSupported = MaxDiscreteSpeeds.Speeds9;
            }
            else
            {
                this.MaxDiscreteSpeedsSupported = MaxDiscreteSpeeds.Speeds5;
            }

            // The adopted map's contents are not copied into the model's fields here;
            // UserMemoryToConfigurationModel does that.
            this.UserMemory = userMemory;
            this.Guid = userMemory.GUID_EE;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Writes every field into the memory map in one pass. This covers values that reached only
        /// a field, such as Ki, Kp, Kd and the input type parsed from XML. The base call runs last,
        /// after the taps are written.
        /// </summary>
        protected override void ConfigurationModelToUserMemory()
        {
            this.UserMemory.SetControlVoltage(this.InputType);

            // Any text other than "True" in some letter case, including empty or null, turns
            // braking off.
            this.UserMemory.BrakingOption(string.Equals(this.BrakingEnabled, VALUE_TRUE, StringComparison.CurrentCultureIgnoreCase));
            // The low speed flag is always written as false, whatever LowSpeedLimit holds.
            this.UserMemory.LowSpeedLimitFlag(false);
            this.UserMemory.MaxOffDelay = this.MaxOffDelay;
            // Rounded the same way as the VariableSpeedOn and VariableSpeedOff setters, so 12.7 is
            // written as 13 here and through the property.
            this.UserMemory.PwmTurnOnPoint = (short)Math.Round(this._variableSpeedOn, 0);
            this.UserMemory.PwmTurnOffPoint = (short)Math.Round(this._variableSpeedOff, 0);
            this.UserMemory.OnDemandInterpolation = this._onDemandInterpolation;
            this.UserMemory.DemandUnits = this._demandUnit;
            this.UserMemory.FeedbackConstant(FeedbackConstantLetter.P, this.Kp);
            this.UserMemory.FeedbackConstant(FeedbackConstantLetter.I, this.Ki);
            this.UserMemory.FeedbackConstant(FeedbackConstantLetter.D, this.Kd);
            this.UserMemory.EnduraTorqueEmulation = this.EnduraEmulation;
            this.UserMemory.PWMDCoff = this.MotorOffAtZeroDC;
            // Written before the tap loop. The byte cast keeps only the low eight bits, so a count
            // of 256 would be stored as 0.
            this.UserMemory.NumOfTaps = (byte)this.Taps.Count;

            foreach (MotorTapModel tap in this.Taps)
            {
                this.UpdateTapDemandAndDelay(tap);
                // Removing and then adding leaves exactly one subscription per tap, so a tap
                // already wired by AddTap is not handled twice per change; removing a handler that
                // was never attached does nothing.
                tap.OnTapValueChanged -= OnTapValueChanged;
                tap.OnTapValueChanged += OnTapValueChanged;
            }

            base.ConfigurationModelToUserMemory();
        }

        /// <summary>
        /// Rebuilds the model from the memory map. Most assignments go through property setters,
        /// which also write the same values back into the map, so afterwards the fields, their
        /// serialized text and the map agree.
        /// </summary>
        protected override void UserMemoryToConfigurationModel()
        {
            this.InputType = this.UserMemory.GetControlVoltage();
            this.VariableSpeedOn = this.UserMemory.PwmTurnOnPoint;
            this.VariableSpeedOff = this.UserMemory.PwmTurnOffPoint;
            this.OnDemandInterpolation = this.UserMemory.OnDemandInterpolation;
            this.DemandUnit = this.UserMemory.DemandUnits;
            // Turns the map's braking bit into the "True"/"False" text used by the braking
            // element.
            this.BrakingEnabled = this.UserMemory.IsBrakingOn ? VALUE_TRUE : VALUE_FALSE;
            this.Kp = this.UserMemory.FeedbackConstant(FeedbackConstantLetter.P);
            this.Ki = this.UserMemory.FeedbackConstant(FeedbackConstantLetter.I);
            this.Kd = this.UserMemory.FeedbackConstant(FeedbackConstantLetter.D);
            // The LowSpeedLimit setter stores "false" whatever text it is given.
            this.LowSpeedLimit = "false";
            this.MaxOffDelay = this.UserMemory.MaxOffDelay;
            // The new empty list drops the old taps without detaching their handlers; AddTap below
            // wires up the new ones.
            this.Taps = new MotorTapsModel();
            this.EnduraEmulation = this.UserMemory.EnduraTorqueEmulation;
            this.MotorOffAtZeroDC = this.UserMemory.PWMDCoff;
            // Assigned to the field and its serialized text only, so nothing is written back to
            // memory.
            this._airflowDemandMax = this.UserMemory.AirflowDemandMax;
            this._serializedAirflowDemanMax = this._airflowDemandMax.ToString();

            // Captured in a local because each AddTap call rewrites NumOfTaps with the growing
            // list count. Reading it in the loop condition would stop after the first tap: after
            // one AddTap NumOfTaps is 1, and index 2 fails the test.
            var numoftaps = this.UserMemory.NumOfTaps;

            // Taps are read from 1 upward, matching the Taps.Count + 1 numbering AddTap gives, so
            // each model tap and its MotorTap slot agree.
            for (int index = 1; index <= numoftaps; index++)
            {
                this.AddTap(
                    this.UserMemory.OffDelay((MotorTap)index),
                    this.UserMemory.OnDelay((MotorTap)index),
                    this.UserMemory.Demand((MotorTap)index),
                    this.UserMemory.Rotation((MotorTap)index),
                    (int)this.UserMemory.SlewOn((MotorTap)index),
                    (int)this.UserMemory.SlewOff((MotorTap)index));
            }

            base.UserMemoryToConfigurationModel();
        }

        /// <summary>
        /// Resets the braking and low speed text and builds a fresh list of default taps, one per
        /// discrete speed, then marks the model initialized. From then on the setters that check
        /// Initialized also write to memory.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Empty rather than null, so Validate still passes.
            this.BrakingEnabled = string.Empty;
            this.LowSpeedLimit = string.Empty;

            this.Taps = new MotorTapsModel();
            // The integer value of the MaxDiscreteSpeeds enum is used directly as the tap count.
            for (int i = 1; i <= (int)this.MaxDiscreteSpeedsSupported; i++)
            {
                // AddTap also writes NumOfTaps, and it uses UserMemory without a null check.
                this.AddTap();
            }

            if (this.UserMemory != null)
            {
                this.UserMemory.NumOfTaps = (byte)this.Taps.Count;
            }

            // Until this is set, setters such as InputType, BrakingEnabled and OutputMode change
            // only their fields.
            this.Initialized = true;
        }

        /// <summary>
        /// Raised by a tap when one of its values changes; only that tap's slot is rewritten, not
        /// the whole map.
        /// </summary>
        private void OnTapValueChanged(MotorTapValueChangedEventArgs args)
        {
            this.UpdateTapDemandAndDelay(args.ChangedTap);
        }

        /// <summary>
        /// Rewrites all six per-tap values even when only one of them changed.
        /// </summary>
        private void UpdateTapDemandAndDelay(MotorTapModel tap)
        {
            // Passes the current list size, so TapActive judges the tap against how many taps
            // exist now.
            this.DemandTapsToUserMemoryDemand(tap.MotorTap, this.Taps.Count, tap.Demand);
            this.OffDelayTapsToUserMemoryOffDelay(tap.OffDelay, tap.MotorTap);
            this.OnDelayTapsToUserMemoryOnDelay(tap.OnDelay, tap.MotorTap);
            this.UserMemory.Rotation(tap.MotorTap, tap.RotationDirection, this.MaxDiscreteSpeedsSupported);
            this.SlewOnTapsToUserMemorySlewOn(tap.OnSlewRate, tap.MotorTap);
            this.SlewOffToUserMemorySlewOff(tap.OffSlewRate, tap.MotorTap);
        }

        private void DemandTapsToUserMemoryDemand(MotorTap tap, int numtaps, double? tapValue)
        {
            // An inactive tap is written with demand 0 whatever it holds; on an active tap, a null
            // demand also becomes 0.
            if (this.UserMemory.TapActive(tap, numtaps) == TapState.Active)
            {
                this.UserMemory.Demand(tap, tapValue ?? 0, this.MaxDiscreteSpeedsSupported);
            }
            else
            {
                this.UserMemory.Demand(tap, 0, this.MaxDiscreteSpeedsSupported);
            }
        }

        /// <summary>
        /// A missing delay is written as 0; otherwise the cast to short drops the fraction, so 2.9
        /// becomes 2.
        /// </summary>
        private void OffDelayTapsToUserMemoryOffDelay(double? tapValue, MotorTap tap)
        {
            if (tapValue == null)
            {
                this.UserMemory.OffDelay(tap, 0);
            }
            else
            {
                this.UserMemory.OffDelay(tap, (short)tapValue.Value);
            }
        }

        /// <summary>
        /// Same rule as the off delay: null gives 0, and other values are truncated to short.
        /// </summary>
        private void OnDelayTapsToUserMemoryOnDelay(double? tapValue, MotorTap tap)
        {
            if (tapValue == null)
            {
                this.UserMemory.OnDelay(tap, 0);
            }
            else
            {
                this.UserMemory.OnDelay(tap, (short)tapValue.Value);
            }
        }

        /// <summary>
        /// A null slew rate is written as 0; the slew-off method below follows the same rule.
        /// </summary>
        private void SlewOnTapsToUserMemorySlewOn(int? tapvalue, MotorTap tap)
        {
            if (tapvalue == null)
            {
                this.UserMemory.SlewOn(tap, 0);
            }
            else
            {
                this.UserMemory.SlewOn(tap, tapvalue.Value);
            }
        }

        private void SlewOffToUserMemorySlewOff(int? tapvalue, MotorTap tap)
        {
            if (tapvalue == null)
            {
                this.UserMemory.SlewOff(tap, 0);
            }
            else
            {
                this.UserMemory.SlewOff(tap, tapvalue.Value);
            }
        }

        /// <summary>
        /// Fails when the base check fails or when the braking text, the low speed text or the tap
        /// list is null; empty strings pass.
        /// </summary>
        public override bool Validate()
        {
            if (!base.Validate())
            {
                return false;
            }

            if (this.BrakingEnabled == null)
            {
                return false;
            }

            if (this.LowSpeedLimit == null)
            {
                return false;
            }

            if (this.Taps == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the next tap, numbered one past the current count, so taps stay numbered 1..n
        /// without gaps, and NumOfTaps in memory follows the list size.
        /// </summary>
        public MotorTapModel AddTap(
            double offDelay = 0,
            double onDelay = 0,
            double demand = 0,
            RotationDirection dir = RotationDirection.CW,
            int slewOn = 0,
            int slewOff = 0)
        {
            var newTap = new MotorTapModel
                             {
                                 RotationDirection = dir,
                                 OffDelay = offDelay,
                                 OnDelay = onDelay,
                                 Demand = demand,
                                 OnSlewRate = slewOn,
                                 OffSlewRate = slewOff,
                                 MotorTap = (MotorTap)(this.Taps.Count + 1),
                             };

            // Subscribed after the initializer has set the values, so those initial values do not
            // pass through OnTapValueChanged. They reach memory on a later change or through
            // ConfigurationModelToUserMemory.
            newTap.OnTapValueChanged += this.OnTapValueChanged;
            this.Taps.Add(newTap);

            this.UserMemory.NumOfTaps = (byte)this.Taps.Count;
            return newTap;
        }

        /// <summary>
        /// Removes only the last tap, so the numbering of the rest stays contiguous; on an empty
        /// list it does nothing.
        /// </summary>
        public void RemoveTap()
        {
            if (this.Taps.Count > 0)
            {
                MotorTapModel lastTap = this.Taps[this.Taps.Count - 1];

                // Detached before removal, so the dropped tap no longer writes into memory if it
                // is changed later.
                lastTap.OnTapValueChanged -= this.OnTapValueChanged;
                this.Taps.Remove(lastTap);

                this.UserMemory.NumOfTaps = (byte)this.Taps.Count;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Empty text keeps the previous number. Text that short.TryParse rejects, such as "40000",
        /// which is outside the short range, is stored as text but leaves the number and memory
        /// unchanged. A parsed value is written to memory without checking Initialized.
        /// </summary>
        [XmlElement(ElementName = "airflowdemandmax")]
        [SecuredValue]
        public string SerializedAirflowDemanMax
        {
            get
            {
                return this._serializedAirflowDemanMax;
            }

            set
            {
                this._serializedAirflowDemanMax = value;

                if (string.IsNullOrEmpty(this._serializedAirflowDemanMax))
                {
                    return;
                }

                short shortValue;
                if (short.TryParse(value, out shortValue))
                {
                    this._airflowDemandMax = shortValue;
                    this.UserMemory.AirflowDemandMax = this._airflowDemandMax;
                }
            }
        }

        /// <summary>
        /// Before initialization only the field changes; afterwards the serialized text and memory
        /// follow it.
        /// </summary>
        [XmlIgnore]
        public short AirflowDemandMax
        {
            get
            {
                return this._airflowDemandMax;
            }

            set
            {
                this._airflowDemandMax = value;

                if (!this.Initialized)
                {
                    return;
                }

                this._serializedAirflowDemanMax = this._airflowDemandMax.ToString();
                this.UserMemory.AirflowDemandMax = value;
            }
        }

        /// <summary>
        /// Always the first (Low) range, whatever else is configured.
        /// </summary>
        [XmlIgnore]
        public SpeedRange SpeedRange => SpeedRange.Low;

        /// <summary>
        /// Hides the base property with the MPT51 map type; the as cast gives null if the base
        /// holds a map of another type.
        /// </summary>
        [XmlIgnore]
        public new UserMemoryMPT51 UserMemory
        {
            get
            {
                return base.UserMemory as UserMemoryMPT51;
            }

            set
            {
                base.UserMemory = value;
            }
        }

        /// <summary>
        /// Fills only the field; memory receives the control voltage later, in
        /// ConfigurationModelToUserMemory. With ignoreCase true, Enum.TryParse accepts names in any
        /// letter case and also numeric text.
        /// </summary>
        [XmlElement(ElementName = "input")]
        [SecuredValue]
        public string SerializedInput
        {
            get
            {
                return this._serializedInput;
            }

            set
            {
                this._serializedInput = value;

                if (string.IsNullOrEmpty(this._serializedInput))
                {
                    return;
                }

                ControlVoltage controlVoltageValue;
                if (Enum.TryParse(value, true, out controlVoltageValue))
                {
                    this._inputType = controlVoltageValue;
                }
            }
        }

        /// <summary>
        /// Text that bool.TryParse rejects is kept as text but leaves EnduraEmulation unchanged.
        /// </summary>
        [XmlElement(ElementName = "enduraEmulation")]
        public string SerializedEnduraEmulation
        {
            get
            {
                return this._serializedEnduraEmulation;
            }

            set
            {
                this._serializedEnduraEmulation = value;

                bool boolValue;
                if (bool.TryParse(value, out boolValue))
                {
                    this.EnduraEmulation = boolValue;
                }
            }
        }

        /// <summary>
        /// Keeps the bool, its text and memory together; the memory write is skipped while there is
        /// no map.
        /// </summary>
        [XmlIgnore]
        public bool EnduraEmulation
        {
            get
            {
                return this._enduraEmulation;
            }

            set
            {
                this._enduraEmulation = value;
                this._serializedEnduraEmulation = value.ToString();

                if (this.UserMemory != null)
                {
                    this.UserMemory.EnduraTorqueEmulation = value;
                }
            }
        }

        [XmlIgnore]
        public ControlVoltage InputType
        {
            get
            {
                return this._inputType;
            }

            // Before initialization only the field changes, and SerializedInput keeps its older
            // text.
            set
            {
                this._inputType = value;

                if (!this.Initialized)
                {
                    return;
                }

                // The integer round trip passes the same enum value on to SetControlVoltage.
                this.UserMemory.SetControlVoltage((ControlVoltage)Convert.ToInt32(value));
                this._serializedInput = this._inputType.ToString();
            }
        }

        /// <summary>
        /// Until initialization only the text is stored; after that each set also writes the
        /// braking option to memory.
        /// </summary>
        [XmlElement(ElementName = "braking")]
        public string BrakingEnabled
        {
            get
            {
                return this._brakingEnabled;
            }

            set
            {
                this._brakingEnabled = value;

                if (!this.Initialized)
                {
                    return;
                }

                this.UserMemory.BrakingOption(string.Equals(value, VALUE_TRUE, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        /// <summary>
        /// Same pattern as enduraEmulation: parseable text goes through MotorOffAtZeroDC, and other
        /// text is kept without effect.
        /// </summary>
        [XmlElement(ElementName = "PWMDCOff")]
        public string SerializedmotorOffAtZeroDC
        {
            get
            {
                return this._serializedmotorOffAtZeroDC;
            }

            set
            {
                this._serializedmotorOffAtZeroDC = value;
                bool boolValue;

                if (bool.TryParse(value, out boolValue))
                {
                    this.MotorOffAtZeroDC = boolValue;
                }
            }
        }

        [XmlIgnore]
        public bool MotorOffAtZeroDC
        {
            get
            {
                return this._motorOffAtZeroDC;
            }

            set
            {
                this._motorOffAtZeroDC = value;
                this._serializedmotorOffAtZeroDC = value.ToString();

                if (this.UserMemory != null)
                {
                    this.UserMemory.PWMDCoff = value;
                }
            }
        }

        /// <summary>
        /// The setter ignores its value and always stores "false", so an lsFlag element read from
        /// XML ends as "false". After initialization it also clears the flag in memory.
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "lsFlag")]
        public string LowSpeedLimit
        {
            get
            {
                return this._lowSpeedLimit;
            }

            set
            {
                this._lowSpeedLimit = "false";

                if (!this.Initialized)
                {
                    return;
                }

                this.UserMemory.LowSpeedLimitFlag(false);
            }
        }

        /// <summary>
        /// The low byte of the parsed int is kept, so 300 becomes 44 and -1 becomes 255. Because of
        /// DefaultValue("0"), XmlSerializer omits the element when the text is "0".
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "maxOffDelay")]
        [DefaultValue("0")]
        public string SerializedMaxOffDelay
        {
            get
            {
                return this._serializedMaxOffDelay;
            }

            set
            {
                this._serializedMaxOffDelay = value;

                if (string.IsNullOrEmpty(this._serializedMaxOffDelay))
                {
                    return;
                }

                int intValue;
                if (int.TryParse(value, out intValue))
                {
                    this.MaxOffDelay = (byte)(intValue & 0xFF);
                }
            }
        }

        /// <summary>
        /// Updates the field, its text and, when a map exists, memory, so SerializedMaxOffDelay
        /// always shows the byte actually stored.
        /// </summary>
        [XmlIgnore]
        public byte MaxOffDelay
        {
            get
            {
                return this._maxOffOffDelay;
            }

            set
            {
                this._maxOffOffDelay = value;
                this._serializedMaxOffDelay = value.ToString();

                if (this.UserMemory != null)
                {
                    this.UserMemory.MaxOffDelay = value;
                }
            }
        }

        /// <summary>
        /// Writes memory without a null check; the conversion properties below use this unit.
        /// </summary>
        [XmlIgnore]
        public UnitsType DemandUnit
        {
            get
            {
                return this._demandUnit;
            }

            set
            {
                this._demandUnit = value;
                this.UserMemory.DemandUnits = value;
            }
        }

        /// <summary>
        /// In variable speed mode the full output is returned as is. In airflow mode, and in any
        /// other mode with torque output, it is converted from PWM into the map's DemandUnits.
        /// </summary>
        [XmlIgnore]
        public double DemandMaximumValue
        {
            get
            {
                if (this.UserMemory.RegMode == RegulationMode.Speed)
                {
                    return this.UserMemory.GetFullOutput();
                }
                else if (this.UserMemory.RegMode == RegulationMode.Cfm)
                {
                    return this.UserMemory.ConvertDemand(this.UserMemory.GetFullOutputAirflow(), UnitsType.PWM, this.UserMemory.DemandUnits);
                }
                else
                {
                    return this.UserMemory.ConvertDemand(this.UserMemory.GetFullOutputTorque(), UnitsType.PWM, this.UserMemory.DemandUnits);
                }
            }
        }

        /// <summary>
        /// The map's minimum speed, converted from PWM into the current DemandUnit; the maximum
        /// below works the same way.
        /// </summary>
        [XmlIgnore]
        public double SpeedMinimumValue
        {
            get
            {
                return this.UserMemory.ConvertDemand(this.UserMemory.GetMinSpeed(), UnitsType.PWM, this.DemandUnit);
            }
        }

        [XmlIgnore]
        public double SpeedMaxValue
        {
            get
            {
                return this.UserMemory.ConvertDemand(this.UserMemory.GetMaxSpeed(), UnitsType.PWM, this.DemandUnit);
            }
        }

        /// <summary>
        /// Reads and writes VspMin in memory, with no field of its own. byte.Parse throws on null
        /// or on text outside 0..255, such as "256", so a bad value in the file raises an exception
        /// during deserialization.
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "VSpdMinDemand")]
        public string SerializedVariableSpeedMinDemand
        {
            get
            {
                return this.VariableSpeedMinDemand.ToString(CultureInfo.InvariantCulture);
            }

            set
            {
                this.VariableSpeedMinDemand = byte.Parse(value);
            }
        }

        [XmlIgnore]
        public byte VariableSpeedMinDemand
        {
            get
            {
                return this.UserMemory.VspMin;
            }

            set
            {
                this.UserMemory.VspMin = value;
            }
        }

        /// <summary>
        /// Same as the minimum demand, but for VspMax.
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "VSpdMaxDemand")]
        public string SerializedVariableSpeedMaxDemand
        {
            get
            {
                return this.VariableSpeedMaxDemand.ToString(CultureInfo.InvariantCulture);
            }

            set
            {
                this.VariableSpeedMaxDemand = byte.Parse(value);
            }
        }

        [XmlIgnore]
        public byte VariableSpeedMaxDemand
        {
            get
            {
                return this.UserMemory.VspMax;
            }

            set
            {
                this.UserMemory.VspMax = value;
            }
        }

        /// <summary>
        /// demand when when system is turned on
        /// </summary>
        [XmlElement(ElementName = "VSpdOn")]
        [SecuredValue]
        public string SerializedVariableSpeedOn
        {
            get
            {
                return this._serializedVariableSpeedOn;
            }

            // Empty text keeps the previous value. The parse takes the invariant culture first,
            // then the current culture, and memory gets the value rounded with Math.Round's
            // default to-even rule, so 12.5 becomes 12 and 13.5 becomes 14.
            set
            {
                this._serializedVariableSpeedOn = value;

                if (string.IsNullOrEmpty(this._serializedVariableSpeedOn))
                {
                    return;
                }

                double doubleValue;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue) || double.TryParse(value, out doubleValue))
                {
                    this._variableSpeedOn = doubleValue;
                    this.UserMemory.PwmTurnOnPoint = (short)Math.Round(this._variableSpeedOn, 0);
                }
            }
        }

        [XmlIgnore]
        public double VariableSpeedOn
        {
            get
            {
                return this._variableSpeedOn;
            }

            // Formatted with the current culture, the same culture the serialized setter parses
            // with, so the text round-trips.
            set
            {
                this._variableSpeedOn = value;
                this._serializedVariableSpeedOn = this._variableSpeedOn.ToString();
                this.UserMemory.PwmTurnOnPoint = (short)Math.Round(value, 0);
            }
        }

        /// <summary>
        /// demand when when machine is turned off
        /// </summary>
        [XmlElement(ElementName = "VSpdOff")]
        [SecuredValue]
        public string SerializedVariableSpeedOff
        {
            get
            {
                return this._serializedVariableSpeedOff;
            }

            // Same handling as the turn-on point, written to PwmTurnOffPoint.
            set
            {
                this._serializedVariableSpeedOff = value;

                if (string.IsNullOrEmpty(this._serializedVariableSpeedOff))
                {
                    return;
                }

                double doubleValue;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue) || double.TryParse(value, out doubleValue))
                {
                    this._variableSpeedOff = doubleValue;
                    this.UserMemory.PwmTurnOffPoint = (short)Math.Round(this._variableSpeedOff, 0);
                }
            }
        }

        [XmlIgnore]
        public double VariableSpeedOff
        {
            get
            {
                return this._variableSpeedOff;
            }

            set
            {
                this._variableSpeedOff = value;
                this._serializedVariableSpeedOff = this._variableSpeedOff.ToString();
                this.UserMemory.PwmTurnOffPoint = (short)Math.Round(value, 0);
            }
        }

        [XmlElement(ElementName = "Ki")]
        [SecuredValue]
        public string SerializedKi
        {
            get
            {
                return this._serializedKi;
            }

            set
            {
                this._serializedKi = value;

                if (string.IsNullOrEmpty(this._serializedKi))
                {
                    return;
                }

                short shortValue;
                if (short.TryParse(value, out shortValue))
                {
                    this._ki = shortValue;
                }
            }
        }

        [XmlIgnore]
        public short Ki
        {
            get
            {
                return this._ki;
            }

            set
            {
                this._ki = value;
                this._serializedKi = this._ki.ToString();
                this.UserMemory.FeedbackConstant(FeedbackConstantLetter.I, value);
            }
        }

        /// <summary>
        /// Same as Ki, for the P constant: the field only, with memory written later.
        /// </summary>
        [XmlElement(ElementName = "Kp")]
        [SecuredValue]
        public string SerializedKp
        {
            get
            {
                return this._serializedKp;
            }

            set
            {
                this._serializedKp = value;

                if (string.IsNullOrEmpty(this._serializedKp))
                {
                    return;
                }

                short shortValue;
                if (short.TryParse(value, out shortValue))
                {
                    this._kp = shortValue;
                }
            }
        }

        [XmlIgnore]
        public short Kp
        {
            get
            {
                return this._kp;
            }

            set
            {
                this._kp = value;
                this._serializedKp = this._kp.ToString();
                this.UserMemory.FeedbackConstant(FeedbackConstantLetter.P, value);
            }
        }

        /// <summary>
        /// Same as Ki, for the D constant.
        /// </summary>
        [XmlElement(ElementName = "Kd")]
        [SecuredValue]
        public string SerializedKd
        {
            get
            {
                return this._serializedKd;
            }

            set
            {
                this._serializedKd = value;

                if (string.IsNullOrEmpty(this._serializedKd))
                {
                    return;
                }

                short shortValue;
                if (short.TryParse(value, out shortValue))
                {
                    this._kd = shortValue;
                }
            }
        }

        [XmlIgnore]
        public short Kd
        {
            get
            {
                return this._kd;
            }

            set
            {
                this._kd = value;
                this._serializedKd = this._kd.ToString();
                this.UserMemory.FeedbackConstant(FeedbackConstantLetter.D, value);
            }
        }

        /// <summary>
        /// ConfigurationModelToUserMemory attaches OnTapValueChanged to every tap in this list,
        /// including taps not created through AddTap.
        /// </summary>
        [XmlArray("Taps")]
        [XmlArrayItem("Tap")]
        [SecuredValue]
        public MotorTapsModel Taps { get; set; }

        /// <summary>
        /// Maximum Number of Discrete Speeds the motor program will support
        /// </summary>
        [SecuredValue]
        [XmlElement("maxSTATSpds")]
        public string SerializedMaxDiscreteSpeedsSupported
        {
            get
            {
                return this._serializedMaxDiscreteSpeedsSupported;
            }

            // Text that int.TryParse rejects is kept but leaves the enum unchanged; a number is
            // mapped to the enum by EnumUtils.
            set
            {
                this._serializedMaxDiscreteSpeedsSupported = value;

                int intValue;
                if (int.TryParse(value, out intValue))
                {
                    this.MaxDiscreteSpeedsSupported = EnumUtils<MaxDiscreteSpeeds>.GetEnumValue(intValue);
                }
            }
        }

        [XmlIgnore]
        public MaxDiscreteSpeeds MaxDiscreteSpeedsSupported
        {
            get
            {
                return this._maxDiscreteSpeedsSupported;
            }

            // Only Speeds9 turns SupportingAdditionalSpeeds on, and any other value turns it off.
            // Changing this does not add or remove taps.
            set
            {
                this._maxDiscreteSpeedsSupported = value;
                this._serializedMaxDiscreteSpeedsSupported = ((int)value).ToString();

                if (this.UserMemory != null)
                {
                    this.UserMemory.SupportingAdditionalSpeeds = value == MaxDiscreteSpeeds.Speeds9;
                }
            }
        }

        /// <summary>
        /// Reads memory directly, with no field. Writes are skipped when there is no map or when
        /// the text is not an OutputMode name or number in any letter case.
        /// </summary>
        [XmlElement(ElementName = "outputstate")]
        [SecuredValue]
        public virtual string SerializedOutputState
        {
            get
            {
                return this.UserMemory.OutputState.ToString();
            }

            set
            {
                OutputMode outputModeValue;
                if (this.UserMemory != null && Enum.TryParse(value, true, out outputModeValue))
                {
                    this.UserMemory.OutputState = outputModeValue;
                }
            }
        }

        [XmlIgnore]
        public virtual OutputMode OutputMode
        {
            get
            {
                return this.UserMemory.OutputState;
            }
            // Before initialization the value reaches only _outputMode, and the getter keeps
            // returning the map's state.
            set
            {
                this._outputMode = value;

                if (!this.Initialized)
                {
                    return;
                }

                this.UserMemory.OutputState = value;
            }
        }

        /// <summary>
        /// Stored only in memory; the text is formatted and parsed with the current culture, and
        /// unparsable text is ignored.
        /// </summary>
        [XmlElement(ElementName = "auxoutblinks")]
        public string SerializedAuxOutBlinks
        {
            get
            {
                return this.UserMemory.MultAuxOutBlink.ToString();
            }

            set
            {
                double doubleValue;
                if (this.UserMemory != null && double.TryParse(value, out doubleValue))
                {
                    this.UserMemory.MultAuxOutBlink = doubleValue;
                }
            }
        }

        /// <summary>
        /// Passes 255 to CalcMultAuxOutBlink and converts the result from PWM into the current
        /// DemandUnit.
        /// </summary>
        public double MinMultAuxOutBlink
        {
            get
            {
                return this.UserMemory.ConvertDemand(this.UserMemory.CalcMultAuxOutBlink(255), UnitsType.PWM, this.DemandUnit);
            }
        }

        /// <summary>
        /// Applies CalcMultAuxOutBlink twice: the first result is cast to short, dropping its
        /// fraction, and passed back in, and the second result is rounded to one decimal. The
        /// starting value depends on RegMode: VariableSpeedMaxDemand, the map's AirflowDemandMax,
        /// or DemandMaximumValue truncated to short.
        /// </summary>
        public double MaxMultAuxOutBlink
        { 
            get
            {
                if (this.RegMode == RegulationMode.Speed)
                {
                    return Math.Round(this.UserMemory.CalcMultAuxOutBlink((short)this.UserMemory.CalcMultAuxOutBlink(this.VariableSpeedMaxDemand)), 1);
                }
                else if (this.RegMode == RegulationMode.Cfm)
                {
                    return Math.Round(this.UserMemory.CalcMultAuxOutBlink((short)this.UserMemory.CalcMultAuxOutBlink(this.UserMemory.AirflowDemandMax)), 1);
                }
                else
                {
                    return Math.Round(this.UserMemory.CalcMultAuxOutBlink((short)this.UserMemory.CalcMultAuxOutBlink((short)this.DemandMaximumValue)), 1);
                }
            }
        }

        [XmlElement(ElementName = "ondemandinterpolation")]
        [SecuredValue]
        public string SerializedOnDemandInterpolation
        {
            get
            {
                return this._serializedOnDemandInterpolation;
            }

            // Empty text keeps the previous value; parsed text goes to the field and to memory,
            // with no null check.
            set
            {
                this._serializedOnDemandInterpolation = value;

                if (string.IsNullOrEmpty(this._serializedOnDemandInterpolation))
                {
                    return;
                }

                bool boolValue;
                if (bool.TryParse(value, out boolValue))
                {
                    this._onDemandInterpolation = boolValue;
                    this.UserMemory.OnDemandInterpolation = this._onDemandInterpolation;
                }
            }
        }

        [XmlIgnore]
        public bool OnDemandInterpolation
        {
            get
            {
                return this._onDemandInterpolation;
            }

            // Updates the field, its text and memory together.
            set
            {
                this._onDemandInterpolation = value;
                this._serializedOnDemandInterpolation = this._onDemandInterpolation.ToString();
                this.UserMemory.OnDemandInterpolation = this._onDemandInterpolation;
            }
        }

        [SecuredValue]
        [XmlElement(ElementName = "PWMSignalRange")]
        public string SerializedPwmSignalRange
        {
            get
            {
                return this._serializedPwmSignalRange;
            }
            // Only "low" or "high", in any letter case, changes memory; other text is stored
            // without effect. The ?. operator skips the call when there is no map yet.
            set
            {
                this._serializedPwmSignalRange = value;
                if (string.Equals(value, "low", StringComparison.InvariantCultureIgnoreCase))
                {
                    this.UserMemory?.PWMFrequencyRange(PWMFrequencyRange.Low);
                }
                else if (string.Equals(value, "high", StringComparison.InvariantCultureIgnoreCase))
                {
                    this.UserMemory?.PWMFrequencyRange(PWMFrequencyRange.High);
                }
            }
        }

        /// <summary>
        /// Stored only in memory. short.Parse throws on null, on non-numeric text or on values
        /// outside the short range, so a bad element raises an exception during deserialization.
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "hilimitspeed")]
        public string SerializedHiLimitSpeed
        {
            get
            {
                return this.HiLimitSpeed.ToString(CultureInfo.InvariantCulture);
            }

            set
            {
                this.HiLimitSpeed = short.Parse(value);
            }
        }

        [XmlIgnore]
        public short HiLimitSpeed
        {
            get
            {
                return this.UserMemory.MultHiLimitSpeed;
            }

            set
            {
                this.UserMemory.MultHiLimitSpeed = value;
            }
        }

        /// <summary>
        /// Same handling as the high speed limit, for MultHiLimitRate.
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "hilimitrate")]
        public string SerializedHiLimitRate
        {
            get
            {
                return this.HiLimitRate.ToString(CultureInfo.InvariantCulture);
            }

            set
            {
                this.HiLimitRate = short.Parse(value);
            }
        }

        [XmlIgnore]
        public short HiLimitRate
        {
            get
            {
                return this.UserMemory.MultHiLimitRate;
            }

            set
            {
                this.UserMemory.MultHiLimitRate = value;
            }
        }

        /// <summary>
        /// Each read builds a new collection holding copies of HiLimRates, so edits to it never
        /// reach memory.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<string> HiLimitRates
        {
            get
            {
                return new ObservableCollection<string>(this.UserMemory.HiLimRates);
            }
        }

        /// <summary>
        /// Unparsable text or a missing map leaves RescueModeDemand unchanged. Because of
        /// DefaultValue("0"), XmlSerializer omits the element when the text is "0".
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "RescueModeDemand")]
        [DefaultValue("0")]
        public string SerializedRescueModeSpeed
        {
            get
            {
                return this.UserMemory.RescueModeDemand.ToString();
            }

            set
            {
                short result;
                if (this.UserMemory != null && short.TryParse(value, out result))
                {
                    this.UserMemory.RescueModeDemand = result;
                }
            }
        }

        /// <summary>
        /// The map's full airflow output, converted from PWM into the current DemandUnit.
        /// </summary>
        [XmlIgnore]
        public double AirflowMaximumValue
        {
            get
            {
                return this.UserMemory.ConvertDemand(this.UserMemory.GetFullOutputAirflow(), UnitsType.PWM, this.DemandUnit);
            }
        }

        /// <summary>
        /// Only the exact text "2" sets UseCCFM2; any other text, including "1", " 2" or null,
        /// clears it.
        /// </summary>
        [XmlElement(ElementName = "algorithmversion")]
        [SecuredValue]
        public string SerializedAlgorithmVersion
        {
            get
            {
                return this.UserMemory.UseCCFM2 ? "2" : "1";
            }

            set
            {
                this.UserMemory.UseCCFM2 = value == "2";
            }
        }

        /// <summary>
        /// A0 through A6 each map one 16-bit Half value held in memory under a fixed name. The
        /// getter formats it with the current culture, and the setter ignores text that
        /// Half.TryParse rejects or writes made while there is no map.
        /// </summary>
        [XmlElement(ElementName = "A0")]
        [SecuredValue]
        public string SerializedA0
        {
            get
            {
                return this.UserMemory.GetHalfValueAt("_nvK0").ToString();
            }

            set
            {
                Half result;
                if (this.UserMemory != null && Half.TryParse(value, out result))
                {
                    this.UserMemory.UpdateHalfValueAt("_nvK0", result);
                }
            }
        }

        [XmlElement(ElementName = "A1")]
        [SecuredValue]
        public string SerializedA1
        {
            get
            {
                return this.UserMemory.GetHalfValueAt("_nvK1").ToString();
            }

            set
            {
                Half result;
                if (this.UserMemory != null && Half.TryParse(value, out result))
                {
                    this.UserMemory.UpdateHalfValueAt("_nvK1", result);
                }
            }
        }

        [XmlElement(ElementName = "A2")]
        [SecuredValue]
        public string SerializedA2
        {
            get
            {
                return this.UserMemory.GetHalfValueAt("_nvK2").ToString();
            }

            set
            {
                Half result;
                if (this.UserMemory != null && Half.TryParse(value, out result))
                {
                    this.UserMemory.UpdateHalfValueAt("_nvK2", result);
                }
            }
        }

        [XmlElement(ElementName = "A3")]
        [SecuredValue]
        public string SerializedA3
        {
            get
            {
                return this.UserMemory.GetHalfValueAt("_nvK3").ToString();
            }

            set
            {
                Half result;
                if (this.UserMemory != null && Half.TryParse(value, out result))
                {
                    this.UserMemory.UpdateHalfValueAt("_nvK3", result);
                }
            }
        }

        [XmlElement(ElementName = "A4")]
        [SecuredValue]
        public string SerializedA4
        {
            get
            {
                return this.UserMemory.GetHalfValueAt("_nvK4").ToString();
            }

            set
            {
                Half result;
                if (this.UserMemory != null && Half.TryParse(value, out result))
                {
                    this.UserMemory.UpdateHalfValueAt("_nvK4", result);
                }
            }
        }

        /// <summary>
        /// Same pattern as A0, for its own named slot.
        /// </summary>
        [XmlElement(ElementName = "A5")]
        [SecuredValue]
        public string SerializedA5
        {
            get
            {
                return this.UserMemory.GetHalfValueAt("_nvK5").ToString();
            }

            set
            {
                Half result;
                if (this.UserMemory != null && Half.TryParse(value, out result))
                {
                    this.UserMemory.UpdateHalfValueAt("_nvK5", result);
                }
            }
        }

        [XmlElement(ElementName = "A6")]
        [SecuredValue]
        public string SerializedA6
        {
            get
            {
                return this.UserMemory.GetHalfValueAt("_nvK6").ToString();
            }

            set
            {
                Half result;
                if (this.UserMemory != null && Half.TryParse(value, out result))
                {
                    this.UserMemory.UpdateHalfValueAt("_nvK6", result);
                }
            }
        }

        #endregion
    }
}
