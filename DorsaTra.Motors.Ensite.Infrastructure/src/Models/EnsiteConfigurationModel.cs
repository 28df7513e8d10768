/*
 * Keeps one Ensite motor program's settings in two forms, string properties that XML reads and
 * writes and typed properties, and mirrors them into a UserMemoryEnsite image. The constructors
 * choose five or nine speeds, either from the argument or from the given memory, then create or
 * adopt the memory and share its GUID with the model. ConfigurationModelToUserMemory and
 * UserMemoryToConfigurationModel copy the whole state in one direction or the other. Between those
 * calls, the typed setters and the tap change events write single values straight into memory. The
 * string setters parse into the typed properties, and some typed setters write memory only once
 * Initialized is true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Events.Args;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Helpers;
using MemoryMapHelper = DorsaTra.Motors.Ensite.Infrastructure.Helpers.MemoryMapHelper;

namespace DorsaTra.Motors.Ensite.Infrastructure.Models
{
    /// <summary>
    /// Properties marked XmlIgnore are rebuilt through the setters of their string twins when XML
    /// is read.
    /// </summary>
    [Serializable]
    [XmlRoot("motorProgram")]
    public class EnsiteConfigurationModel : ProgramConfigurationModel
    {
        /// <summary>
        /// Text flags are compared to these case-insensitively, so anything other than a form of
        /// True, including null or empty, counts as false.
        /// </summary>
        private const string VALUE_TRUE = "True";
        private const string VALUE_FALSE = "False";
        /// <summary>
        /// Adopted memory with more taps than this, and with additional speeds on, is treated as
        /// nine-speed.
        /// </summary>
        private const int DEFAULT_TAPS_COUNT = 5;

        private string _serializedInput;
        private ControlVoltage _inputType;
        private string _brakingEnabled;
        /// <summary>
        /// Starts as the Base64 text of the UTF-8 bytes of the word True or False, chosen by
        /// whether the license is internal or supports lower speeds for Ensite. A later call to
        /// Initialize replaces it with an empty string.
        /// </summary>
        private string _lowSpeedLimit = LicenseProvider.IsInternalUse || LicenseProvider.IsLowerSpeedSupported(ProductTypes.Ensite)
                                            ? Convert.ToBase64String(Encoding.UTF8.GetBytes(true.ToString()))
                                            : Convert.ToBase64String(Encoding.UTF8.GetBytes(false.ToString()));
        private string _serializedMaxOffDelay;
        private byte _maxOffOffDelay;
        /// <summary>
        /// These two default to the text False, so XML that lacks their elements still reads as
        /// false.
        /// </summary>
        private string _serializedEnduraEmulation = VALUE_FALSE;
        private bool _enduraEmulation;
        private string _serializedMaxDiscreteSpeedsSupported;
        private string _serializedImportedFromEndura = VALUE_FALSE;
        private MaxDiscreteSpeeds _maxDiscreteSpeedsSupported;

        /// <summary>
        /// Default constructor used for 5-speeds
        /// </summary>
        public EnsiteConfigurationModel() : this(null, MaxDiscreteSpeeds.FiveSpeeds)
        {

        }

        /// <summary>
        /// Constructor to be used for 9 or less speeds motor
        /// </summary>
        public EnsiteConfigurationModel(MaxDiscreteSpeeds maxDiscreteSpeeds) : this(null, maxDiscreteSpeeds)
        {

        }

        /// <summary>
        /// With no memory, a new image is created for the requested speed count and takes the
        /// model's Guid. Given memory is adopted instead, and the model takes its GUID_EE.
        /// </summary>
        public EnsiteConfigurationModel(UserMemoryEnsite userMemory, MaxDiscreteSpeeds maxDiscreteSpeeds = MaxDiscreteSpeeds.FiveSpeeds)
        {
            // This calls the base version directly, so the override below that builds the default
            // taps does not run during construction.
            base.Initialize();

            if (userMemory == null)
            {
                MaxDiscreteSpeedsSupported = maxDiscreteSpeeds;

                UserMemory = MemoryMapHelper.CreateUserMemory(maxDiscreteSpeeds);
                UserMemory.GUID_EE = Guid;
                // Taking the image pulled in its taps: none stay, as XML adds a saved program's own.
                Taps = new MotorTapsModel();
            }
            else
            {
                // For example, memory with additional speeds on and NumOfTaps 7 gives NineSpeeds.
                // With NumOfTaps 5 it gives FiveSpeeds even when the flag is set.
                if (userMemory.SupportingAdditionalSpeeds && userMemory.NumOfTaps > DEFAULT_TAPS_COUNT)
                {
                    MaxDiscreteSpeedsSupported = MaxDiscreteSpeeds.NineSpeeds;
                }
                else
                {
                    MaxDiscreteSpeedsSupported = MaxDiscreteSpeeds.FiveSpeeds;
                }

                UserMemory = userMemory;
                Guid = userMemory.GUID_EE;
            }
        }


        /// <summary>
        /// Writes every Ensite setting and the tap count first, then each tap's rotation, demand
        /// and delays, and calls the base only after that.
        /// </summary>
        protected override void ConfigurationModelToUserMemory()
        {
            UserMemory.SetControlVoltage(InputType);
            UserMemory.BrakingOption(string.Equals(BrakingEnabled, VALUE_TRUE, StringComparison.CurrentCultureIgnoreCase));
            UserMemory.LowSpeedLimitFlag(string.Equals(LowSpeedLimit, VALUE_TRUE, StringComparison.CurrentCultureIgnoreCase));
            UserMemory.NumOfTaps = (byte)Taps.Count;
            UserMemory.MaxOffDelay = MaxOffDelay;
            UserMemory.EnduraTorqueEmulation = EnduraEmulation;

            foreach (var tap in Taps)
            {
                UpdateTapDemandAndDelay(tap);
                // Removing the handler before adding it leaves each tap with exactly one
                // subscription, however often this runs. Taps that came from XML get their handler
                // here.
                tap.OnTapValueChanged -= OnTapValueChanged;
                tap.OnTapValueChanged += OnTapValueChanged;
            }

            //reset previous demand
            UserMemory.UpdateByteValueAt("_nvSpd0", 0x00);

            base.ConfigurationModelToUserMemory();
        }

        /// <summary>
        /// Replaces Taps with a new collection and rebuilds one tap per tap stored in memory, in
        /// tap order starting at 1.
        /// </summary>
        protected override void UserMemoryToConfigurationModel()
        {
            BrakingEnabled = UserMemory.IsBrakingOn ? VALUE_TRUE : VALUE_FALSE;
            InputType = UserMemory.GetControlVoltage();
            LowSpeedLimit = UserMemory.GetLowSpeedLimitFlag() ? VALUE_TRUE : VALUE_FALSE;
            MaxOffDelay = UserMemory.MaxOffDelay;
            Taps = new MotorTapsModel();
            EnduraEmulation = UserMemory.EnduraTorqueEmulation;

            // The count must be read before the loop. Each AddTap call rewrites
            // UserMemory.NumOfTaps to the growing Taps.Count, so with 5 stored taps a live read
            // would drop to 1 after the first add and end the loop at i = 2.
            var numOfTaps = UserMemory.NumOfTaps;

            for (int i = 1; i <= numOfTaps; i++)
            {
                AddTap(
                    UserMemory.OffDelay((MotorTap)i), 
                    UserMemory.OnDelay((MotorTap)i), 
                    UserMemory.Demand((MotorTap)i));
            }

            //reset previous demand
            UserMemory.UpdateByteValueAt("_nvSpd0", 0x00);

            base.UserMemoryToConfigurationModel();
        }


        /// <summary>
        /// Clears the braking and low speed flags to empty strings, which Validate accepts because
        /// it rejects only null. It then rebuilds as many zeroed taps as the integer value of
        /// MaxDiscreteSpeedsSupported.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            BrakingEnabled = string.Empty;
            LowSpeedLimit = string.Empty;
            Taps = new MotorTapsModel();

            for (int i = 1; i <= (int)MaxDiscreteSpeedsSupported; i++)
            {
                AddTap();
            }

            if (UserMemory != null)
            {
                UserMemory.NumOfTaps = (byte)Taps.Count;
            }

            // Initialized is set only after the taps exist. From here on the InputType,
            // BrakingEnabled and LowSpeedLimit setters pass their values into memory.
            Initialized = true;
        }

        /// <summary>
        /// Runs when one tap's values change and writes only that tap into memory.
        /// </summary>
        private void OnTapValueChanged(MotorTapValueChangedEventArgs args)
        {
            UpdateTapDemandAndDelay(args.ChangedTap);
        }

        /// <summary>
        /// Sets the tap's rotation from the model's DirectionOfRotation, then writes its demand,
        /// off delay and on delay. The current Taps.Count lets memory decide whether the tap is
        /// active.
        /// </summary>
        private void UpdateTapDemandAndDelay(MotorTapModel tap)
        {
            UserMemory.Rotation(tap.MotorTap, DirectionOfRotation, MaxDiscreteSpeedsSupported);

            DemandTapsToUserMemoryDemand(tap.MotorTap, Taps.Count, tap.Demand);
            OffDelayTapsToUserMemoryOffDelay(tap.OffDelay, tap.MotorTap);
            OnDelayTapsToUserMemoryOnDelay(tap.OnDelay, tap.MotorTap);
        }

        /// <summary>
        /// Only an active tap keeps its demand, and a null demand becomes 0. An inactive tap always
        /// gets demand 0.
        /// </summary>
        private void DemandTapsToUserMemoryDemand(MotorTap tap, int numtaps, double? tapValue)
        {
            if (UserMemory.TapActive(tap, numtaps) == TapState.Active)
            {
                UserMemory.Demand(tap, tapValue.GetValueOrDefault(), MaxDiscreteSpeedsSupported);
            }
            else
            {
                UserMemory.Demand(tap, 0, MaxDiscreteSpeedsSupported);
            }
        }

        /// <summary>
        /// A null delay is written as 0. Other values are cast to short, which drops the fraction,
        /// so 12.7 becomes 12.
        /// </summary>
        private void OffDelayTapsToUserMemoryOffDelay(double? tapValue, MotorTap tap)
        {
            if (!tapValue.HasValue)
            {
                UserMemory.OffDelay(tap, 0);
            }
            else
            {
                UserMemory.OffDelay(tap, (short)tapValue.Value);
            }
        }

        /// <summary>
        /// Follows the same rules as the off delay: null becomes 0 and the fraction is dropped.
        /// </summary>
        private void OnDelayTapsToUserMemoryOnDelay(double? tapValue, MotorTap tap)
        {
            if (!tapValue.HasValue)
            {
                UserMemory.OnDelay(tap, 0);
            }
            else
            {
                UserMemory.OnDelay(tap, (short)tapValue.Value);
            }
        }


        /// <summary>
        /// Fails when the base check fails, or when braking, low speed limit or Taps is null. Empty
        /// strings pass.
        /// </summary>
        public override bool Validate()
        {
            if (!base.Validate())
            {
                return false;
            }

            if (BrakingEnabled == null)
            {
                return false;
            }

            if (LowSpeedLimit == null)
            {
                return false;
            }

            return Taps != null;
        }

        /// <summary>
        /// Numbers each new tap one past the current count, so a third tap gets (MotorTap)3. Only
        /// NumOfTaps is written here; the tap's values reach memory when it raises a change or when
        /// ConfigurationModelToUserMemory runs.
        /// </summary>
        public MotorTapModel AddTap(double offDelay = 0, double onDelay = 0, double demand = 0)
        {
            var tap = new MotorTapModel
            {
                RotationDirection = DirectionOfRotation,
                OffDelay = offDelay,
                OnDelay = onDelay,
                Demand = demand,
                MotorTap = (MotorTap)(Taps.Count + 1)
            };

            tap.OnTapValueChanged += OnTapValueChanged;
            Taps.Add(tap);

            UserMemory.NumOfTaps = (byte)Taps.Count;

            return tap;
        }

        /// <summary>
        /// Removes only the last tap and detaches its handler. It does nothing when there are no
        /// taps.
        /// </summary>
        public void RemoveTap()
        {
            if (Taps.Count > 0)
            {
                var lastTap = Taps[Taps.Count - 1];

                lastTap.OnTapValueChanged -= OnTapValueChanged;
                Taps.Remove(lastTap);

                UserMemory.NumOfTaps = (byte)Taps.Count;
            }
        }

        /// <summary>
        /// Hides the base property and returns null when the base memory is not a UserMemoryEnsite.
        /// </summary>
        [XmlIgnore]
        public new UserMemoryEnsite UserMemory
        {
            get { return base.UserMemory as UserMemoryEnsite; }
            set { base.UserMemory = value; }
        }

        /// <summary>
        /// Null or empty text is stored but leaves InputType unchanged. Names are parsed ignoring
        /// case, and text that does not parse is ignored. The field is set directly, so memory is
        /// not updated from here.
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
                _serializedInput = value;

                if(string.IsNullOrEmpty(_serializedInput))
                {
                    return;
                }

                ControlVoltage result;
                if(Enum.TryParse(value, true, out result))
                {
                    _inputType = result;
                }
            }
        }

        [XmlIgnore]
        public ControlVoltage InputType
        {
            get { return _inputType; }
            // Before Initialized, only the field changes, and the serialized text is not
            // refreshed.
            set {
                _inputType = value;

                if(!Initialized)
                {
                    return;
                }

                UserMemory.SetControlVoltage((ControlVoltage)Convert.ToInt32(value));
                _serializedInput = _inputType.ToString();
            }
        }

        /// <summary>
        /// After Initialized, every assignment writes the braking option, so null or empty writes
        /// false.
        /// </summary>
        [XmlElement(ElementName = "braking")]
        public string BrakingEnabled
        {
            get { return _brakingEnabled; }
            set
            {
                _brakingEnabled = value;

                if(!Initialized)
                {
                    return;
                }

                UserMemory.BrakingOption(string.Equals(value, VALUE_TRUE, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        /// <summary>
        /// Follows the same rules as braking: after Initialized, any value other than a form of
        /// True writes false to memory.
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "lsFlag")]
        public string LowSpeedLimit
        {
            get { return _lowSpeedLimit; }
            set
            {
                _lowSpeedLimit = value;

                if(!Initialized)
                {
                    return;
                }

                UserMemory.LowSpeedLimitFlag(string.Equals(value, VALUE_TRUE, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        /// <summary>
        /// XmlSerializer leaves the element out when the text equals the default 0. Numbers keep
        /// only their low 8 bits, so 300 becomes 44 and -1 becomes 255. The MaxOffDelay setter then
        /// rewrites this text to that byte value. Text that does not parse is stored without
        /// changing MaxOffDelay.
        /// </summary>
        [SecuredValue]
        [XmlElement(ElementName = "maxOffDelay")]
        [DefaultValue("0")]
        public string SerializedMaxOffDelay
        {
            get
            {
                return _serializedMaxOffDelay;
            }
            set
            {
                _serializedMaxOffDelay = value;

                if(string.IsNullOrEmpty(_serializedMaxOffDelay))
                {
                    return;
                }

                int result;
                if(int.TryParse(value, out result))
                {
                    MaxOffDelay = (byte)(result & 0xFF);
                }
            }
        }

        [XmlIgnore]
        public byte MaxOffDelay
        {
            get { return _maxOffOffDelay; }
            // Unlike braking, this writes to memory whenever memory exists, whether or not the
            // model is initialized.
            set
            {
                _maxOffOffDelay = value;
                _serializedMaxOffDelay = value.ToString();

                if(UserMemory!=null)
                {
                    UserMemory.MaxOffDelay = value;
                }
            }
        }

        [XmlElement(ElementName = "enduraEmulation")]
        public string SerializedEnduraEmulation
        {
            get
            {
                return _serializedEnduraEmulation;
            }
            // bool.TryParse accepts true or false in any case. The EnduraEmulation setter then
            // rewrites the text as True or False. Null or other text is stored and leaves the flag
            // unchanged.
            set
            {
                _serializedEnduraEmulation = value;

                bool result;
                if(bool.TryParse(value, out result))
                {
                    EnduraEmulation = result;
                }
            }
        }

        [XmlIgnore]
        public bool EnduraEmulation
        {
            get { return _enduraEmulation; }
            set
            {
                _enduraEmulation = value;
                _serializedEnduraEmulation = value.ToString();

                if (UserMemory != null)
                {
                    UserMemory.EnduraTorqueEmulation = value;
                }
            }
        }

        /// <summary>
        /// The parsed flag is only kept on the model; it is never written to memory.
        /// </summary>
        [XmlElement(ElementName = "importedFromEndura")]
        public string SerializedImportedFromEndura
        {
            get
            {
                return _serializedImportedFromEndura;
            }
            set
            {
                _serializedImportedFromEndura = value;

                bool result;
                if (bool.TryParse(value, out result))
                {
                    ImportedFromEndura = result;
                }
            }
        }

        [XmlIgnore]
        public bool ImportedFromEndura { get; set; }

        /// <summary>
        /// Serialized as a Taps element holding Tap items. Taps read from XML have no change
        /// handler until ConfigurationModelToUserMemory attaches one.
        /// </summary>
        [XmlArray("Taps")]
        [XmlArrayItem("Tap")]
        [SecuredValue]
        public MotorTapsModel Taps { get; set; }

        /// <summary>
        /// Parses an integer and maps it through EnumUtils to the speed setting. Text that does not
        /// parse is stored without changing the setting.
        /// </summary>
        [SecuredValue]
        [XmlElement("maxSTATSpds")]
        public string SerializedMaxDiscreteSpeedsSupported
        {
            get => _serializedMaxDiscreteSpeedsSupported;
            set
            {
                _serializedMaxDiscreteSpeedsSupported = value;

                int result;
                if (int.TryParse(value, out result))
                {
                    MaxDiscreteSpeedsSupported = EnumUtils<MaxDiscreteSpeeds>.GetEnumValue(result);
                }
            }
        }

        [XmlIgnore]
        public MaxDiscreteSpeeds MaxDiscreteSpeedsSupported
        {
            get
            {
                return _maxDiscreteSpeedsSupported;
            }
            // The memory's additional speeds flag is true only for NineSpeeds. The serialized text
            // is the integer value of the enum.
            set
            {
                _maxDiscreteSpeedsSupported = value;
                _serializedMaxDiscreteSpeedsSupported = ((int)value).ToString();

                if (UserMemory != null)
                {
                    UserMemory.SupportingAdditionalSpeeds = (value == MaxDiscreteSpeeds.NineSpeeds);
                }
            }
        }
    }
}
