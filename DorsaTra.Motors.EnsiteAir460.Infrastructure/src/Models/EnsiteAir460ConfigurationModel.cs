/*
 * Holds one motor program's settings and keeps them in step with a UserMemoryEnsiteAir460 image
 * stored by the base class. XML reading goes through the string-typed Serialized properties, which
 * parse their text and pass it on to typed properties or straight into memory. Typed setters write
 * back to memory, some only once Initialized is true. ConfigurationModelToUserMemory pushes every
 * setting and tap into memory before calling the base, and UserMemoryToConfigurationModel rebuilds
 * the settings and taps from memory. Every tap keeps an OnTapValueChanged subscription, so edits
 * reach memory as soon as they are made.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Events.Args;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Helpers;
using MemoryMapHelper = DorsaTra.Motors.EnsiteAir460.Infrastructure.Helpers.MemoryMapHelper;

namespace DorsaTra.Motors.EnsiteAir460.Infrastructure.Models
{
    /// <summary>
    /// Definition for configuration data for a EnsiteAir460 motor program.
    /// </summary>
    [Serializable]
    [XmlRoot("motorProgram")]
    public class EnsiteAir460ConfigurationModel : ProgramConfigurationModel
    {
        #region Constants for legacy files

        /// <summary>
        /// Exact, case-sensitive text that LowSpeedLimit is checked against before falling back to
        /// integer parsing; braking output also uses these two strings.
        /// </summary>
        private const string VALUE_TRUE = "True";
        private const string VALUE_FALSE = "False";
        /// <summary>
        /// Default tap count, and the threshold above which a loaded memory counts as supporting
        /// nine speeds.
        /// </summary>
        private const int DEFAULT_TAPS_COUNT = 5;

        #endregion

        #region Private Members

        /// <summary>
        /// Raw XML text for the input; it is kept even when it does not parse as a ControlVoltage.
        /// </summary>
        private string _serializedInput;
        private bool _enduraEmulation;
        private ControlVoltage _inputType;
        private string _brakingEnabled;
        private string _serializedMaxOffDelay;
        /// <summary>
        /// Backing byte for MaxOffDelay; _serializedMaxOffDelay mirrors it as text.
        /// </summary>
        private byte _maxOffOffDelay;
        private string _serializedMaxDiscreteSpeedsSupported;
        private MaxDiscreteSpeeds _maxDiscreteSpeedsSupported;
        private UnitsType _demandUnit;

        #region VSP params
        private string _serializedVariableSpeedOn;
        private double _variableSpeedOn;
        private string _serializedVariableSpeedOff;
        private double _variableSpeedOff;
        private string _serializedOnDemandInterpolation;
        private bool _onDemandInterpolation;
        #endregion

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public EnsiteAir460ConfigurationModel()
            : this((UserMemoryEnsiteAir460)null, (MaxDiscreteSpeeds)DEFAULT_TAPS_COUNT)
        { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="maxDiscreteSpeeds">number of max discrete speeds.</param>
        public EnsiteAir460ConfigurationModel(MaxDiscreteSpeeds maxDiscreteSpeeds)
            : this(null, maxDiscreteSpeeds)
        { }

        /// <summary>
        /// Starts as "False" so the XML element has a value before EnduraEmulation is ever set.
        /// </summary>
        private string _serializedEnduraEmulation = false.ToString();

        // The values Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(true.ToString())) and Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(false.ToString()))
        // are a cache to avoid arithmetic operations in the property
        private string _lowSpeedLimit = (LicenseProvider.IsInternalUse || LicenseProvider.IsLowerSpeedSupported(ProductTypes._600A)) ? "VHJ1ZQ==" : "RmFsc2U=";


        /// <summary>
        /// Constructor
        /// </summary>
        public EnsiteAir460ConfigurationModel(UserMemoryEnsiteAir460 userMemory, MaxDiscreteSpeeds maxDiscreteSpeeds = MaxDiscreteSpeeds._5)
        {
            // Runs the base reset only, not this class's Initialize override, so no default taps
            // are created here.
            base.Initialize();
            // With no memory supplied, a fresh memory is built for the requested speed count and
            // stamped with this model's Guid.
            if (userMemory == null)
            {
                // Set while no memory from this call is attached yet, so the setter's write to
                // SupportingAdditionalSpeeds cannot reach the memory created on the next line;
                // that memory is built from maxDiscreteSpeeds directly.
                MaxDiscreteSpeedsSupported = maxDiscreteSpeeds;
                UserMemory = MemoryMapHelper.CreateUserMemory(maxDiscreteSpeeds);
                UserMemory.GUID_EE = Guid;
            }
            else
            {
                // Nine speeds needs both the memory flag and more than five taps. For example, the
                // flag set with NumOfTaps 5 gives _5, and the flag set with 9 taps gives _9.
                if (userMemory.SupportingAdditionalSpeeds && userMemory.NumOfTaps > DEFAULT_TAPS_COUNT)
                {
                    MaxDiscreteSpeedsSupported = MaxDiscreteSpeeds._9;
                }
                else
                {
                    MaxDiscreteSpeedsSupported = MaxDiscreteSpeeds._5;
                }

                // Attached after MaxDiscreteSpeedsSupported is set, so that setter does not write
                // SupportingAdditionalSpeeds into the passed memory.
                UserMemory = userMemory;
                // The GUID flows from memory to model here, the opposite of the null branch.
                Guid = userMemory.GUID_EE;
            }
        }

        #region Convert Configuration Model

        /// <summary>
        /// Convert specific configuration data to user memory data.
        /// </summary>
        protected override void ConfigurationModelToUserMemory()
        {
            UserMemory.SetControlVoltage(InputType);
            UserMemory.BrakingOption(string.Equals(BrakingEnabled, VALUE_TRUE, StringComparison.CurrentCultureIgnoreCase));
            // Text that is exactly "True" or "False" goes in as a flag, and any other text is
            // parsed as an integer; for example, "2" calls LowSpeedLimitFlag(2).
            if (LowSpeedLimit == VALUE_TRUE || LowSpeedLimit == VALUE_FALSE)
            {
                UserMemory.LowSpeedLimitFlag(string.Equals(LowSpeedLimit, VALUE_TRUE, StringComparison.CurrentCultureIgnoreCase));
            }
            else
            {
                UserMemory.LowSpeedLimitFlag(int.Parse(LowSpeedLimit));
            }
            UserMemory.NumOfTaps = (byte)Taps.Count;
            UserMemory.MaxOffDelay = MaxOffDelay;
            // Written directly even though the EnduraEmulation setter has already mirrored it, so
            // memory matches the model at the time of the call.
            UserMemory.EnduraTorqueEmulation = EnduraEmulation;
            // We need to update user memory tap demand values in this method so that program demand will always reflect tap demand. Otherwise tap demand is only updated when tap value is changed in the UI. If tap demand is not updated here, round trip to file and back will not reflect tap demand changes.
            foreach (MotorTapModel tap in Taps)
            {
                // Rewrites rotation, demand and both delays for every tap, so memory reflects the
                // current tap values even if none was edited.
                UpdateTapDemandAndDelay(tap);
                // Add a tap value changed listener in case the motor program configuration model creates new motor tap models
                tap.OnTapValueChanged -= OnTapValueChanged;
                tap.OnTapValueChanged += OnTapValueChanged;
            }

            // The base conversion runs last, after all model-specific fields are in memory.
            base.ConfigurationModelToUserMemory();
        }

        /// <summary>
        /// Convert user memory to specific configuration data(s).
        /// </summary>
        protected override void UserMemoryToConfigurationModel()
        {
            // Braking is stored as the exact strings "True"/"False"; if Initialized is true, the
            // setter writes the same value straight back to memory.
            BrakingEnabled = UserMemory.IsBrakingOn ? VALUE_TRUE : VALUE_FALSE;
            InputType = UserMemory.GetControlVoltage();
            LowSpeedLimit = UserMemory.GetLowSpeedLimitFlag1().ToString();
            MaxOffDelay = UserMemory.MaxOffDelay;
            // The collection is replaced rather than cleared, so AddTap numbers the rebuilt taps
            // from 1.
            Taps = new MotorTapsModel();
            EnduraEmulation = UserMemory.EnduraTorqueEmulation;

            // Captured before the loop because each AddTap rewrites NumOfTaps to the growing
            // Taps.Count, to 1, 2, 3 and so on; reading it inside the loop would end the loop
            // early.
            byte numTaps = UserMemory.NumOfTaps;
            for (var i = 1; i <= numTaps; i++)
            {
                // Tap numbers start at 1, and AddTap takes its arguments in the order off delay,
                // on delay, demand. Because Taps is empty at the start, the MotorTap that AddTap
                // assigns equals i.
                AddTap(UserMemory.OffDelay((MotorTap)i), UserMemory.OnDelay((MotorTap)i), UserMemory.Demand((MotorTap)i));
            }

            base.UserMemoryToConfigurationModel();
        }

        /// <summary>
        /// Reset all data
        /// </summary>
        public override void Initialize()
        {
            // Base reset runs first; the model-specific defaults are then laid over it.
            base.Initialize();

            // Empty strings rather than null, so Validate's null checks still pass after a reset.
            BrakingEnabled = string.Empty;
            LowSpeedLimit = string.Empty;
            Taps = new MotorTapsModel();
            // Creates as many taps as the integer value of MaxDiscreteSpeedsSupported, numbered
            // from 1.
            for (int tapIndex = 1; tapIndex <= (int)MaxDiscreteSpeedsSupported; tapIndex++)
            {
                AddTap();
            }

            if (UserMemory != null)
            {
                UserMemory.NumOfTaps = (byte)Taps.Count;
            }
            // Set last, so that from here on the InputType, BrakingEnabled and LowSpeedLimit
            // setters write through to memory.
            Initialized = true;
        }

        #region Tap value handling

        /// <summary>
        /// Handler that fires when a code tap value changes.
        /// </summary>
        /// <param name="args">The <see cref="MotorTapValueChangedEventArgs"/> object that contains the changed tap.</param>
        private void OnTapValueChanged(MotorTapValueChangedEventArgs args)
        {
            // Writes only the changed tap into memory and leaves the other taps untouched.
            UpdateTapDemandAndDelay(args.ChangedTap);
        }

        /// <summary>
        /// Update user memory with new tap demand and off delay values
        /// </summary>
        /// <param name="tap">The tap that changed.</param>
        private void UpdateTapDemandAndDelay(MotorTapModel tap)
        {
            // Order per tap is rotation, demand, off delay, on delay. Demand is checked against
            // Taps.Count, so the current tap total decides whether this tap is active.
            UserMemory.Rotation(tap.MotorTap, DirectionOfRotation, MaxDiscreteSpeedsSupported);
            DemandTapsToUserMemoryDemand(tap.MotorTap, Taps.Count, tap.Demand);
            OffDelayTapsToUserMemoryOffDelay(tap.OffDelay, tap.MotorTap);
            OnDelayTapsToUserMemoryOnDelay(tap.OnDelay, tap.MotorTap);
        }

        #endregion

        #region Demand And Delay Conversion
        /// <summary>
        /// Convert demand taps to user memory demand.
        /// </summary>
        /// <param name="tap">The tap.</param>
        /// <param name="numtaps">The numbers of taps.</param>
        /// <param name="tapValue">The tap value.</param>
        private void DemandTapsToUserMemoryDemand(MotorTap tap, int numtaps, double? tapValue)
        {
            // An inactive tap always gets demand 0, whatever the model holds. An active tap with a
            // null demand also gets 0 through GetValueOrDefault.
            if (UserMemory.TapActive((MotorTap)tap, numtaps) == TapState.Active)
            {
                UserMemory.Demand(tap, tapValue.GetValueOrDefault(), MaxDiscreteSpeedsSupported);
            }
            else
            {
                UserMemory.Demand(tap, 0.0, MaxDiscreteSpeedsSupported);
            }
        }

        /// <summary>
        /// Converts off-delay taps to user memory off-delay taps.
        /// </summary>
        /// <param name="tapValue">The tap value.</param>
        /// <param name="tap">The tap.</param>

        private void OffDelayTapsToUserMemoryOffDelay(double? tapValue, MotorTap tap)
        {
            // A missing off delay is stored as 0.
            if (tapValue == null)
            {
                UserMemory.OffDelay(tap, 0);
            }
            else
            {
                // The cast truncates toward zero; for example, 4.7 becomes 4 and -4.7 becomes -4.
                UserMemory.OffDelay(tap, (short)tapValue);
            }
        }

        /// <summary>
        /// Same conversion as the off delay: null becomes 0, and other values are truncated to
        /// short.
        /// </summary>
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
        #endregion

        /// <summary>
        /// Check if serialized data contains valid values.
        /// </summary>
        /// <returns>True if data is valid, False otherwise.</returns>
        public override bool Validate()
        {
            // Base checks first; any failure there ends validation.
            if (!base.Validate())
            {
                return false;
            }

            // Only null fails; the empty string that Initialize sets is accepted.
            if (BrakingEnabled == null)
            {
                return false;
            }

            if (LowSpeedLimit == null)
            {
                return false;
            }

            // An empty collection is valid; only a missing one fails.
            return Taps != null;
        }

        /// <summary>
        /// Add a tap to the end of the taps collection, and set offDelay, ondelay  and  demand value.
        /// </summary>
        /// <returns>reference to the code tap that was added.</returns>
        public DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorTapModel AddTap(double offDelay = 0, double onDelay = 0, double demand = 0)
        {
            // MotorTap is Count + 1, so tap numbers stay 1..n with no gaps as long as taps are
            // only removed from the end, which is what RemoveTap does.
            var tap = new MotorTapModel()
            {
                RotationDirection = DirectionOfRotation,
                OffDelay = offDelay,
                OnDelay = onDelay,
                Demand = demand,
                MotorTap = (MotorTap)(Taps.Count + 1)
            };


            // Subscribed before the tap joins the collection, so later edits reach memory through
            // UpdateTapDemandAndDelay.
            tap.OnTapValueChanged += OnTapValueChanged;
            Taps.Add(tap);
            UserMemory.NumOfTaps = (byte)Taps.Count;

            // The same instance that was added, so callers can edit it and have the change pushed
            // to memory.
            return tap;
        }

        /// <summary>
        /// Remove the last tap from the taps collection.
        /// </summary>
        public void RemoveTap()
        {
            // An empty collection is left as it is.
            if (Taps.Count > 0)
            {
                // Always the last tap, which keeps tap numbers contiguous.
                var tap = Taps[Taps.Count - 1];
                // Unsubscribing stops a removed tap from writing into memory if it is edited
                // later.
                tap.OnTapValueChanged -= OnTapValueChanged;
                Taps.Remove(tap);
                UserMemory.NumOfTaps = (byte)Taps.Count;
            }
        }
        #endregion

        #region Serializable Properties

        /// <summary>
        /// Gets or sets the user memory specific to this program.
        /// </summary>
        [XmlIgnore]
        public UserMemoryEnsiteAir460 UserMemory
        {
            get
            {
                // Null when the base holds a memory of another type, as well as when it holds
                // none.
                return base.UserMemory as UserMemoryEnsiteAir460;
            }

            set
            {
                base.UserMemory = value;
            }
        }

        /// <summary>
        /// Gets or sets the input type value of the MELVAVEL Motor Program
        /// </summary>
        [XmlElement(ElementName = "input")]
        [SecuredValue]
        public string SerializedInput
        {
            get
            {
                return _serializedInput;
            }

            set
            {
                // The raw text is stored first, so it survives in XML even when it does not parse.
                _serializedInput = value;
                if (!string.IsNullOrEmpty(_serializedInput))
                {
                    ControlVoltage controlVoltage;
                    // Case-insensitive. Numeric text such as "1" also parses, since Enum.TryParse
                    // accepts numbers. Unparseable text leaves _inputType as it was, and memory is
                    // not touched here.
                    if (Enum.TryParse(value, true, out controlVoltage))
                    {
                        _inputType = controlVoltage;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the torque emulation on the user memory
        /// </summary>
        [XmlElement(ElementName = "enduraEmulation")]
        public string SerializedEnduraEmulation
        {
            get
            {
                return _serializedEnduraEmulation;
            }

            set
            {
                // Kept as given for now; when it parses, the EnduraEmulation setter replaces it
                // with the normalised form, so "true" is stored as "True".
                _serializedEnduraEmulation = value;
                bool enduraEmulation;
                // Text that is not a boolean leaves EnduraEmulation and memory unchanged.
                if (bool.TryParse(value, out enduraEmulation))
                {
                    EnduraEmulation = enduraEmulation;
                }
            }
        }

        /// <summary>
        /// Gets or sets the enduraEmulation setting on the user memory
        /// </summary>
        [XmlIgnore]
        public bool EnduraEmulation
        {
            get
            {
                return _enduraEmulation;
            }

            set
            {
                // The field, its text mirror and memory are all updated together; the memory write
                // is skipped while no memory is attached.
                _enduraEmulation = value;
                _serializedEnduraEmulation = value.ToString();
                if (UserMemory != null)
                {
                    UserMemory.EnduraTorqueEmulation = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the input type value of the MELVAVEL Motor Program
        /// </summary>
        [XmlIgnore]
        public ControlVoltage InputType
        {
            get
            {
                return _inputType;
            }

            set
            {
                _inputType = value;
                // Before Initialized, only the field changes, so _serializedInput and memory can
                // lag until ConfigurationModelToUserMemory runs.
                if (Initialized)
                {
                    UserMemory.SetControlVoltage((ControlVoltage)Convert.ToInt32(value));
                    _serializedInput = _inputType.ToString();
                }
            }
        }

        /// <summary>
        /// Gets or sets the braking flag for the MELVAVEL Motor Program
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
                // The raw text is kept; memory is given true only for a case-insensitive "True"
                // under the current culture, and any other text, including empty, turns braking
                // off.
                _brakingEnabled = value;
                if (Initialized)
                {
                    UserMemory.BrakingOption(string.Equals(value, VALUE_TRUE, StringComparison.CurrentCultureIgnoreCase));
                }
            }
        }

        /// <summary>
        /// Gets or sets the low speed flag
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "lsFlag")]
        public virtual string LowSpeedLimit
        {
            get
            {
                return _lowSpeedLimit;
            }

            set
            {
                // Stored as given. Once Initialized, "True"/"False" (exact case) set the flag, and
                // other text is parsed as an integer, so a value such as "3" passes 3 to memory.
                _lowSpeedLimit = value;
                if (Initialized)
                {
                    if (value == VALUE_TRUE || value == VALUE_FALSE)
                    {
                        UserMemory.LowSpeedLimitFlag(string.Equals(value, VALUE_TRUE, StringComparison.CurrentCultureIgnoreCase));
                    }
                    else
                    {
                        UserMemory.LowSpeedLimitFlag(int.Parse(value));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the flag serialized data value indicating the maximum off delay
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "maxOffDelay")]
        [System.ComponentModel.DefaultValue("0")]
        public string SerializedMaxOffDelay
        {
            // With DefaultValue("0"), XmlSerializer leaves this element out when the value is "0".
            get
            {
                return _serializedMaxOffDelay;
            }

            set
            {
                // Null or empty keeps the raw text but leaves MaxOffDelay unchanged.
                _serializedMaxOffDelay = value;
                if (string.IsNullOrEmpty(_serializedMaxOffDelay))
                {
                    return;
                }

                int tempMaxOffOffDelay;
                if (int.TryParse(value, out tempMaxOffOffDelay))
                {
                    // Only the low byte is kept: "300" gives 300 & 0xFF = 44, and "-1" gives 255.
                    // Text that does not parse changes nothing.
                    MaxOffDelay = (byte)(tempMaxOffOffDelay & 0xFF);
                }
            }
        }

        /// <summary>
        /// Gets or sets the flag serialized data value indicating the maximum off delay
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
                // The byte, its text and memory are kept equal; memory is skipped while none is
                // attached.
                _maxOffOffDelay = value;
                _serializedMaxOffDelay = value.ToString();
                if (UserMemory != null)
                {
                    UserMemory.MaxOffDelay = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the collection of taps for the MELVAVEL Motor Program
        /// </summary>
        [SecuredValue]
        [XmlArray("Taps")]
        [XmlArrayItem("Tap")]
        public MotorTapsModel Taps { get; set; }

        /// <summary>
        /// Gets or sets the maximum discrete speeds read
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
                // Int32.TryParse returns false for null or non-numeric text, so only a number
                // changes MaxDiscreteSpeedsSupported.
                _serializedMaxDiscreteSpeedsSupported = value;
                int intValue;
                if (Int32.TryParse(value, out intValue))
                {
                    MaxDiscreteSpeedsSupported = EnumUtils<MaxDiscreteSpeeds>.GetEnumValue(intValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum discrete speeds read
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
                // Its text form is the enum's integer value, which is what
                // SerializedMaxDiscreteSpeedsSupported parses back.
                _maxDiscreteSpeedsSupported = value;
                _serializedMaxDiscreteSpeedsSupported = ((int)value).ToString();
                if (UserMemory != null)
                {
                    // Only _9 turns on additional speeds in memory; every other value turns them
                    // off.
                    UserMemory.SupportingAdditionalSpeeds = value == MaxDiscreteSpeeds._9;
                }
            }
        }

        /// <summary>
        /// Gets or sets the demand units of the program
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
                // This cached unit, not the memory's DemandUnits, is what SpeedMinimumValue and
                // SpeedMaxValue convert into, so the two can differ if memory is changed directly.
                _demandUnit = value;
                UserMemory.DemandUnits = value;
            }
        }

        /// <summary>
        /// Gets the demand max value.
        /// </summary>
        /// <value>The demand max value.</value>
        [XmlIgnore]
        public double DemandMaximumValue
        {
            get
            {
                // In torque mode the limit is a fixed 1200, with no unit conversion.
                if (UserMemory.RegMode == RegulationMode.TORQUE)
                {
                    return 1200d;
                }
                // In airflow mode, full-output airflow is converted from CF_M into the memory's
                // demand units; any other mode uses full-output torque in the same way.
                if (UserMemory.RegMode == RegulationMode.AIRFLOW)
                {
                    return UserMemory.ConvertDemand(UserMemory.GetFullOutputAirflow(), UnitsType.CF_M, UserMemory.DemandUnits);
                }

                return UserMemory.ConvertDemand(UserMemory.GetFullOutputTorque(), UnitsType.CF_M, UserMemory.DemandUnits);
            }
        }

        /// <summary>
        /// Gets the speed min value.
        /// </summary>
        /// <value>The speed min value.</value>
        [XmlIgnore]
        public double SpeedMinimumValue
        {
            get
            {
                // The memory's minimum speed converted from CF_M into DemandUnit.
                return UserMemory.ConvertDemand(UserMemory.GetMinSpeed(), UnitsType.CF_M, DemandUnit);
            }
        }

        /// <summary>
        /// Gets the speed max value.
        /// </summary>
        /// <value>The speed max value.</value>
        [XmlIgnore]
        public double SpeedMaxValue
        {
            get
            {
                // The memory's maximum speed converted from CF_M into DemandUnit.
                return UserMemory.ConvertDemand(UserMemory.GetMaxSpeed(), UnitsType.CF_M, DemandUnit);
            }
        }
        /// <summary>
        /// Gets or sets vsp mina.
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "VSpdMinDemand")]
        public string SerializedVariableSpeedMinDemand
        {
            get
            {
                // A "." decimal separator is forced so the XML text does not depend on the current
                // culture.
                var formatInfo = new NumberFormatInfo
                {
                    NumberDecimalSeparator = "."
                };
                return VariableSpeedMinDemand.ToString(formatInfo);
            }
            set
            {
                // No backing field: the value goes straight into memory, which must exist during
                // deserialization. byte.Parse throws on null, on non-numeric text, or outside
                // 0..255; for example, "256" throws.
                VariableSpeedMinDemand = byte.Parse(value);
            }
        }

        /// <summary>
        /// Gets or sets vsp mina.
        /// </summary>
        [XmlIgnore]
        public byte VariableSpeedMinDemand
        {
            // Read and written directly on memory's VspMin, so it always matches the image.
            get { return UserMemory.VspMin; }
            set { UserMemory.VspMin = value; }
        }

        /// <summary>
        /// Gets or sets vsp max.
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "VSpdMaxDemand")]
        public string SerializedVariableSpeedMaxDemand
        {
            get
            {
                var formatInfo = new NumberFormatInfo
                {
                    NumberDecimalSeparator = "."
                };
                // Formatted with "." like the minimum demand.
                return VariableSpeedMaxDemand.ToString(formatInfo);
            }
            set
            {
                // Same parsing rules as the minimum: only 0..255, and memory must be attached.
                VariableSpeedMaxDemand = byte.Parse(value);
            }
        }

        /// <summary>
        /// Gets or sets vsp max.
        /// </summary>
        [XmlIgnore]
        public byte VariableSpeedMaxDemand
        {
            // Read and written directly on memory's VspMax.
            get { return UserMemory.VspMax; }
            set { UserMemory.VspMax = value; }
        }

        /// <summary>
        /// Gets or sets vsp on.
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
                // Null or empty keeps the raw text and leaves both the double and memory
                // unchanged.
                _serializedVariableSpeedOn = value;
                if (string.IsNullOrEmpty(_serializedVariableSpeedOn))
                {
                    return;
                }

                double decimalValue;
                // Parsed with the invariant culture, then the current culture. Memory receives the
                // value rounded to even at midpoints, so "12.5" gives 12 and "13.5" gives 14.
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out decimalValue) || double.TryParse(value, out decimalValue))
                {
                    _variableSpeedOn = decimalValue;
                    UserMemory.PwmTurnOnPoint = (short)Math.Round(_variableSpeedOn,0);
                }
            }
        }

        /// <summary>
        /// Gets or sets vsp on.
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
                // The text form uses the current culture's separator, unlike the VSP demand
                // limits, which force ".".
                _variableSpeedOn = value;
                _serializedVariableSpeedOn = _variableSpeedOn.ToString();
                UserMemory.PwmTurnOnPoint = (short)Math.Round(value,0);
            }
        }

        /// <summary>
        /// Gets or sets vsp off.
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
                // Null or empty keeps the raw text and leaves both the double and memory
                // unchanged.
                _serializedVariableSpeedOff = value;
                if (string.IsNullOrEmpty(_serializedVariableSpeedOff))
                {
                    return;
                }

                double decimalValue;
                // Same parsing and round-to-even as the turn-on point; for example, "20.5"
                // writes 20.
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out decimalValue) || double.TryParse(value, out decimalValue))
                {
                    _variableSpeedOff = decimalValue;                    
                    UserMemory.PwmTurnOffPoint = (short)Math.Round(_variableSpeedOff,0);
                }
            } 
        }

        /// <summary>
        /// Gets or sets vsp off.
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
                // The field, its current-culture text and memory's PwmTurnOffPoint are updated
                // together.
                _variableSpeedOff = value;
                _serializedVariableSpeedOff = _variableSpeedOff.ToString();
                UserMemory.PwmTurnOffPoint = (short)Math.Round(value,0);
            }
        }


        /// <summary>
        /// Gets or sets OnDemandInterpolation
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
                // Null or empty keeps the raw text and leaves the flag and memory unchanged.
                _serializedOnDemandInterpolation = value;
                if (string.IsNullOrEmpty(_serializedOnDemandInterpolation))
                {
                    return;
                }

                bool booleanValue;
                // Case-insensitive "true"/"false" only; other text leaves the flag and memory as
                // they were.
                if (bool.TryParse(value, out booleanValue))
                {
                    _onDemandInterpolation = booleanValue;
                    UserMemory.OnDemandInterpolation = _onDemandInterpolation;
                }
            }
        }

        /// <summary>
        /// Gets or sets OnDemandInterpolation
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
                // The field, its text and memory are set together, so memory must be attached.
                _onDemandInterpolation = value;
                _serializedOnDemandInterpolation = _onDemandInterpolation.ToString();
                UserMemory.OnDemandInterpolation = _onDemandInterpolation;
            }
        }

        #endregion
    }
}
