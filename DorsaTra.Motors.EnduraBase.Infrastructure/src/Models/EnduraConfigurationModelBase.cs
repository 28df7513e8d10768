/*
 * Keeps a motor program's settings in two forms at once: the strings read from and written to the
 * motorProgram XML, and typed values that are pushed into a UserMemoryX13 image as they change.
 * Each setting follows the same path. The XML string setter stores the raw text, tries to parse
 * it, and on success calls the typed setter, which stores the value and calls the user memory
 * method for that setting and tap. Text that fails to parse is still kept and saved back, but
 * neither the typed value nor memory changes. Memory is written only if UserMemory is a non-null
 * UserMemoryX13 at the moment a setter runs, so values loaded before a memory is attached never
 * reach it through this class.
 */
using System;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using System.ComponentModel;
using System.Xml.Serialization;

namespace DorsaTra.Motors.EnduraBase.Infrastructure.Models
{
    /// <summary>
    /// XmlSerializer maps the class to a root element named motorProgram. Each XmlElement property
    /// becomes a child element. The XmlIgnore properties exist only for code and are never read
    /// from or written to the file.
    /// </summary>
    [Serializable]
    [XmlRoot("motorProgram")]
    public class EnduraConfigurationModelBase : ProgramConfigurationModel
    {
        /// <summary>
        /// Braking is held as text, so any string read from the XML is saved back unchanged. The
        /// initializer sets "True" without running the setter, so this starting value is never
        /// written to memory.
        /// </summary>
        private string _brakingEnabled = true.ToString();
        /// <summary>
        /// The fields below come in pairs: a _serialized string holds the exact XML text, and the
        /// field beside it holds the parsed value. The two agree only after a string parses. For
        /// most settings, setting the typed property in code leaves the string untouched.
        /// </summary>
        private string _serializedInput;
        private ControlVoltage _inputType;
        private string _serializedOutput;
        private string _serializedMaxOffDelay;
        /// <summary>
        /// Backing byte for MaxOffDelay; its type limits it to 0–255.
        /// </summary>
        private byte _maxOffOffDelay;
        private string _serializedTap1OnSlew;
        private SlewRate _tap1OnSlew;
        private string _serializedTap1OffSlew;
        private SlewRate _tap1OffSlew;
        private string _serializedTap1OnDelay;
        private int _tap1OnDelay;
        private string _serializedTap1OffDelay;
        private double _tap1OffDelay;
        private string _serializedTap1Demand;
        /// <summary>
        /// Tap 1 has two strings here, demand and torque, but both feed the single number
        /// _tap1Demand.
        /// </summary>
        private string _serializedTap1Torque;
        private double _tap1Demand;
        private string _serializedTap1RotationOfDirection;
        private RotationDirection _tap1RotationDirection;
        private string _serializedTap2OnSlew;
        private SlewRate _tap2OnSlew;
        private string _serializedTap2OffSlew;
        private SlewRate _tap2OffSlew;
        private string _serializedTap2OnDelay;
        private int _tap2OnDelay;
        private string _serializedTap2OffDelay;
        private double _tap2OffDelay;
        private string _serializedTap2Torque;
        private string _serializedTap2Demand;
        private double _tap2Demand;
        private string _serializedTap2RotationOfDirection;
        private RotationDirection _tap2RotationDirection;
        private string _serializedTap3OnSlew;
        private SlewRate _tap3OnSlew;
        private string _serializedTap3OffSlew;
        private SlewRate _tap3OffSlew;
        private string _serializedTap3OnDelay;
        private int _tap3OnDelay;
        private string _serializedTap3OffDelay;
        private double _tap3OffDelay;
        private string _serializedTap3Torque;
        private string _serializedTap3Demand;
        private double _tap3Demand;
        private string _serializedTap3RotationOfDirection;
        private RotationDirection _tap3RotationDirection;
        private string _serializedTap4OnSlew;
        private SlewRate _tap4OnSlew;
        private string _serializedTap4OffSlew;
        private SlewRate _tap4OffSlew;
        private string _serializedTap4OnDelay;
        private int _tap4OnDelay;
        private string _serializedTap4OffDelay;
        private double _tap4OffDelay;
        private string _serializedTap4Torque;
        private string _serializedTap4Demand;
        private double _tap4Demand;
        private string _serializedTap4RotationOfDirection;
        private RotationDirection _tap4RotationDirection;
        private string _serializedTap5OnSlew;
        private SlewRate _tap5OnSlew;
        private string _serializedTap5OffSlew;
        private SlewRate _tap5OffSlew;
        private string _serializedTap5OnDelay;
        private int _tap5OnDelay;
        private string _serializedTap5OffDelay;
        private double _tap5OffDelay;
        private string _serializedTap5Torque;
        private string _serializedTap5Demand;
        private double _tap5Demand;
        private string _serializedTap5RotationOfDirection;
        private RotationDirection _tap5RotationDirection;
        private string _serializedVSpdMinDemand;
        private double _vspdMinDemand;
        private string _serializedVSpdMaxDemand;
        private double _vspdMaxDemand;

        /// <summary>
        /// Hides the base property behind the concrete X13 type. The as-cast gives null when the
        /// base holds any other memory type, and every setter below then skips its memory write.
        /// </summary>
        [XmlIgnore]
        public UserMemoryX13 UserMemory
        {
            get => base.UserMemory as UserMemoryX13;
            // Assigning only stores the object in the base property; values already held here are
            // not replayed into the new memory.
            set => base.UserMemory = value;
        }

        /// <summary>
        /// ====================
        /// || BASE PROPERTIES ||
        /// ====================
        /// </summary>

        [XmlElement(ElementName = "braking")]
        [DefaultValue("True")]
        [SecuredValue]
        public string BrakingEnabled
        {
            // With DefaultValue("True"), XmlSerializer leaves the braking element out when the
            // text is exactly "True". On load, a missing element leaves the initial "True" in
            // place.
            get => _brakingEnabled;
            set
            {
                _brakingEnabled = value;

                // bool.TryParse ignores case and surrounding white space, so "false" and " True "
                // both work. Text such as "1" or "yes" is stored and saved, but the memory braking
                // option stays as it was.
                if (!(UserMemory is null) && bool.TryParse(value, out bool isOn))
                {
                    UserMemory.BrakingOption(isOn);
                }
            }
        }

        [XmlElement(ElementName = "input")]
        [SecuredValue]
        public string SerializedInput
        {
            get => _serializedInput;
            set
            {
                _serializedInput = value;

                // Enum parsing ignores case here, so a lowercase spelling of a ControlVoltage
                // member name matches that member. Enum.TryParse also accepts numeric text, so "7"
                // succeeds even when no member has that value.
                if (Enum.TryParse(value, true, out ControlVoltage type))
                {
                    // Going through InputType rewrites _serializedInput to the enum's own name, so
                    // text read in any casing is saved back with the member's casing.
                    InputType = type;
                }
            }
        }
        [XmlIgnore]
        public ControlVoltage InputType
        {
            get => _inputType;
            set
            {
                _inputType = value;
                UserMemory?.SetControlVoltage(value);
                // Unlike most typed setters here, this one keeps the XML text in step, so a value
                // set in code is also what gets saved.
                _serializedInput = _inputType.ToString();
            }
        }

        /// <summary>
        /// On save, the element is omitted when the text is exactly Output_OFF. On load, a missing
        /// element leaves _serializedOutput unassigned rather than set to Output_OFF.
        /// </summary>
        [XmlElement(ElementName = "output")]
        [DefaultValue("Output_OFF")]
        [SecuredValue]
        public string SerializedOutput
        {
            get => _serializedOutput;
            set
            {
                _serializedOutput = value;

                // Only Output_ON and Output_OFF, in any casing, reach memory. Any other text is
                // stored and saved back, but the output state in memory stays as it was.
                if (!(UserMemory is null))
                {
                    if (string.Equals(_serializedOutput, "Output_ON", StringComparison.InvariantCultureIgnoreCase))
                    {
                        UserMemory.OutputState = OutputMode.OutputOn;
                    }
                    else if (string.Equals(_serializedOutput, "Output_OFF", StringComparison.InvariantCultureIgnoreCase))
                    {
                        UserMemory.OutputState = OutputMode.OutputOff;
                    }
                }
            }
        }

        /// <summary>
        /// The DefaultValue of "0" means the element is left out of the XML when the text is
        /// exactly "0".
        /// </summary>
        [XmlElement(ElementName = "maxOffDelay")]
        [DefaultValue("0")]
        [SecuredValue]
        public string SerializedMaxOffDelay
        {
            get => _serializedMaxOffDelay;
            set
            {
                _serializedMaxOffDelay = value;
                // Only the low eight bits are kept: "300" gives 300 & 0xFF = 44, and "-1" gives
                // 255. Text that is not an integer, such as "2.5", leaves MaxOffDelay alone.
                if (int.TryParse(value, out int val))
                {
                    // MaxOffDelay then overwrites the string with the masked number, so "300" is
                    // saved back as "44".
                    MaxOffDelay = (byte)(val & 0xFF);
                }
            }
        }
        [XmlIgnore]
        public byte MaxOffDelay
        {
            get => _maxOffOffDelay;
            set
            {
                _maxOffOffDelay = value;
                // Keeps the XML text equal to the byte, so a value set in code is the one saved.
                _serializedMaxOffDelay = value.ToString();
                if (!(UserMemory is null))
                {
                    UserMemory.MaxOffDelay = value;
                }
            }
        }

        /// <summary>
        /// ===============================
        /// || BASE TAP_1 CONTROL SERVICE ||
        /// ===============================
        /// </summary>

        [XmlElement(ElementName = "t1OnSlew")]
        [SecuredValue]
        public string SerializedTap1OnSlew
        {
            get => _serializedTap1OnSlew;
            set
            {
                _serializedTap1OnSlew = value;
                // Slew names are matched regardless of case. Text that names no SlewRate member is
                // still saved, but the earlier Tap1OnSlew and the memory keep their values.
                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    Tap1OnSlew = slewRate;
                }
            }
        }
        [XmlIgnore]
        public SlewRate Tap1OnSlew
        {
            get => _tap1OnSlew;
            set
            {
                _tap1OnSlew = value;
                // The string field is not refreshed here. Code that changes the rate must also set
                // SerializedTap1OnSlew for the change to appear in the saved XML.
                UserMemory?.SlewOn(MotorTap.Tap1, value);
            }
        }

        [XmlElement(ElementName = "t1OffSlew")]
        [SecuredValue]
        public string SerializedTap1OffSlew
        {
            get => _serializedTap1OffSlew;
            set
            {
                _serializedTap1OffSlew = value;
                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    Tap1OffSlew = slewRate;
                }
            }
        }
        [XmlIgnore]
        public SlewRate Tap1OffSlew
        {
            get => _tap1OffSlew;
            set
            {
                _tap1OffSlew = value;
                // Writes only tap 1's off slew; the on slew goes through SlewOn in the property
                // above.
                UserMemory?.SlewOff(MotorTap.Tap1, value);
            }
        }

        [XmlElement(ElementName = "t1OnDelay")]
        [SecuredValue]
        public string SerializedTap1OnDelay
        {
            get => _serializedTap1OnDelay;
            set
            {
                _serializedTap1OnDelay = value;
                // int.TryParse rejects decimals, so "1.5" keeps the old on delay, while the off
                // delay below accepts fractions.
                if (int.TryParse(value, out int delay))
                {
                    Tap1OnDelay = delay;
                }
            }
        }
        [XmlIgnore]
        public int Tap1OnDelay
        {
            get => _tap1OnDelay;
            // The on delay is held only in this object: neither setter calls user memory for it,
            // unlike the off delay.
            set => _tap1OnDelay = value;
        }

        [XmlElement(ElementName = "t1OffDelay")]
        [SecuredValue]
        public string SerializedTap1OffDelay
        {
            get => _serializedTap1OffDelay;
            set
            {
                _serializedTap1OffDelay = value;
                // The text is parsed as a double using the current culture's number format, so the
                // decimal separator it expects depends on the machine's settings.
                if (double.TryParse(value, out double delay))
                {
                    Tap1OffDelay = delay;
                }
            }
        }
        [XmlIgnore]
        public double Tap1OffDelay
        {
            get => _tap1OffDelay;
            set
            {
                _tap1OffDelay = value;
                // The cast to short drops the fraction toward zero. An off delay of 2.9 reaches
                // memory as 2 and -1.5 as -1, while Tap1OffDelay keeps the full 2.9.
                UserMemory?.OffDelay(MotorTap.Tap1, (short)value);
            }
        }

        [XmlElement(ElementName = "t1Demand")]
        [SecuredValue]
        public string SerializedTap1Demand
        {
            get => _serializedTap1Demand;
            set
            {
                _serializedTap1Demand = value;
                if (double.TryParse(value, out double demand))
                {
                    Tap1Demand = demand;
                }
            }
        }

        /// <summary>
        /// t1Torque is a second XML name for the same setting. It parses the same way and sets
        /// Tap1Demand, so when a file carries both elements, the one read last decides the demand.
        /// Each string still keeps and saves its own text.
        /// </summary>
        [XmlElement(ElementName = "t1Torque")]
        [SecuredValue]
        public string SerializedTap1Torque
        {
            get => _serializedTap1Torque;
            set
            {
                _serializedTap1Torque = value;
                if (double.TryParse(value, out double demand))
                {
                    Tap1Demand = demand;
                }
            }
        }
        [XmlIgnore]
        public double Tap1Demand
        {
            get => _tap1Demand;
            set
            {
                _tap1Demand = value;
                // Unlike the off delay, the demand reaches memory as a double, fraction included.
                UserMemory?.Demand(MotorTap.Tap1, value);
            }
        }

        [XmlElement(ElementName = "t1RotDir")]
        [SecuredValue]
        public string SerializedTap1RotationOfDirection
        {
            get => _serializedTap1RotationOfDirection;
            set
            {
                _serializedTap1RotationOfDirection = value;
                // Rotation names are parsed with ignoreCase false. The text must match a
                // RotationDirection member's casing exactly, unlike slew and input names.
                if (Enum.TryParse(value, false, out RotationDirection rotDir))
                {
                    Tap1RotationDirection = rotDir;
                }
            }
        }
        [XmlIgnore]
        public RotationDirection Tap1RotationDirection
        {
            get => _tap1RotationDirection;
            set
            {
                _tap1RotationDirection = value;
                // Writes only tap 1's rotation; each of taps 2 to 5 has its own property and
                // MotorTap value.
                UserMemory?.Rotation(MotorTap.Tap1, value);
            }
        }

        /// <summary>
        /// ===============================
        /// || BASE TAP_2 CONTROL SERVICE ||
        /// ===============================
        /// </summary>

        [XmlElement(ElementName = "t2OnSlew")]
        [SecuredValue]
        public string SerializedTap2OnSlew
        {
            get => _serializedTap2OnSlew;
            set
            {
                _serializedTap2OnSlew = value;
                // As for tap 1, a case-insensitive slew name is parsed; on failure the text is
                // saved while the rate and memory keep their earlier values.
                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    Tap2OnSlew = slewRate;
                }
            }
        }
        [XmlIgnore]
        public SlewRate Tap2OnSlew
        {
            get => _tap2OnSlew;
            set
            {
                _tap2OnSlew = value;
                // MotorTap.Tap2 selects where in the image the rate lands. Copying a block for
                // another tap needs this argument changed as well as the fields.
                UserMemory?.SlewOn(MotorTap.Tap2, value);
            }
        }

        [XmlElement(ElementName = "t2OffSlew")]
        [SecuredValue]
        public string SerializedTap2OffSlew
        {
            get => _serializedTap2OffSlew;
            set
            {
                _serializedTap2OffSlew = value;
                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    Tap2OffSlew = slewRate;
                }
            }
        }
        [XmlIgnore]
        public SlewRate Tap2OffSlew
        {
            get => _tap2OffSlew;
            set
            {
                _tap2OffSlew = value;
                UserMemory?.SlewOff(MotorTap.Tap2, value);
            }
        }

        [XmlElement(ElementName = "t2OnDelay")]
        [SecuredValue]
        public string SerializedTap2OnDelay
        {
            get => _serializedTap2OnDelay;
            set
            {
                _serializedTap2OnDelay = value;
                // "12" sets Tap2OnDelay to 12; "12.0" fails the integer parse and leaves the
                // earlier delay.
                if (int.TryParse(value, out int delay))
                {
                    Tap2OnDelay = delay;
                }
            }
        }
        [XmlIgnore]
        public int Tap2OnDelay
        {
            get => _tap2OnDelay;
            // Like tap 1, this on delay is never written to user memory.
            set => _tap2OnDelay = value;
        }

        [XmlElement(ElementName = "t2OffDelay")]
        [SecuredValue]
        public string SerializedTap2OffDelay
        {
            get => _serializedTap2OffDelay;
            set
            {
                _serializedTap2OffDelay = value;
                if (double.TryParse(value, out double delay))
                {
                    Tap2OffDelay = delay;
                }
            }
        }
        [XmlIgnore]
        public double Tap2OffDelay
        {
            get => _tap2OffDelay;
            set
            {
                _tap2OffDelay = value;
                // A fractional delay such as 0.5 truncates to 0 for memory, while the property
                // still returns 0.5.
                UserMemory?.OffDelay(MotorTap.Tap2, (short)value);
            }
        }

        /// <summary>
        /// Here the torque element is declared before the demand element, the reverse of tap 1.
        /// Both still write Tap2Demand, and the last one assigned wins.
        /// </summary>
        [XmlElement(ElementName = "t2Torque")]
        [SecuredValue]
        public string SerializedTap2Torque
        {
            get => _serializedTap2Torque;
            set
            {
                _serializedTap2Torque = value;
                if (double.TryParse(value, out double demand))
                {
                    Tap2Demand = demand;
                }
            }
        }

        [XmlElement(ElementName = "t2Demand")]
        [SecuredValue]
        public string SerializedTap2Demand
        {
            get => _serializedTap2Demand;
            set
            {
                _serializedTap2Demand = value;
                if (double.TryParse(value, out double demand))
                {
                    Tap2Demand = demand;
                }
            }
        }
        [XmlIgnore]
        public double Tap2Demand
        {
            get => _tap2Demand;
            set
            {
                _tap2Demand = value;
                // Setting Tap2Demand in code changes neither the t2Demand nor the t2Torque text,
                // so both saved strings can differ from the value in memory.
                UserMemory?.Demand(MotorTap.Tap2, value);
            }
        }

        [XmlElement(ElementName = "t2RotDir")]
        [SecuredValue]
        public string SerializedTap2RotationOfDirection
        {
            get => _serializedTap2RotationOfDirection;
            set
            {
                _serializedTap2RotationOfDirection = value;
                // A rotation string that fails the case-sensitive parse is still saved, and
                // Tap2RotationDirection keeps its earlier or default value.
                if (Enum.TryParse(value, false, out RotationDirection rotDir))
                {
                    Tap2RotationDirection = rotDir;
                }
            }
        }
        [XmlIgnore]
        public RotationDirection Tap2RotationDirection
        {
            get => _tap2RotationDirection;
            set
            {
                _tap2RotationDirection = value;
                UserMemory?.Rotation(MotorTap.Tap2, value);
            }
        }

        /// <summary>
        /// ===============================
        /// || BASE TAP_3 CONTROL SERVICE ||
        /// ===============================
        /// </summary>

        [XmlElement(ElementName = "t3OnSlew")]
        [SecuredValue]
        public string SerializedTap3OnSlew
        {
            get => _serializedTap3OnSlew;
            set
            {
                _serializedTap3OnSlew = value;
                // Numeric text also parses here: Enum.TryParse turns "3" into a SlewRate with that
                // underlying value, whether or not a member has it.
                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    Tap3OnSlew = slewRate;
                }
            }
        }
        [XmlIgnore]
        public SlewRate Tap3OnSlew
        {
            get => _tap3OnSlew;
            set
            {
                _tap3OnSlew = value;
                // Writes tap 3's on slew only when UserMemory is attached; otherwise the rate
                // lives only in _tap3OnSlew.
                UserMemory?.SlewOn(MotorTap.Tap3, value);
            }
        }

        [XmlElement(ElementName = "t3OffSlew")]
        [SecuredValue]
        public string SerializedTap3OffSlew
        {
            get => _serializedTap3OffSlew;
            set
            {
                _serializedTap3OffSlew = value;
                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    Tap3OffSlew = slewRate;
                }
            }
        }
        [XmlIgnore]
        public SlewRate Tap3OffSlew
        {
            get => _tap3OffSlew;
            set
            {
                _tap3OffSlew = value;
                // Each tap sends its off slew through SlewOff with its own MotorTap value, here
                // Tap3.
                UserMemory?.SlewOff(MotorTap.Tap3, value);
            }
        }

        [XmlElement(ElementName = "t3OnDelay")]
        [SecuredValue]
        public string SerializedTap3OnDelay
        {
            get => _serializedTap3OnDelay;
            set
            {
                _serializedTap3OnDelay = value;
                if (int.TryParse(value, out int delay))
                {
                    // A delay too large for int, such as "3000000000", fails to parse, and
                    // Tap3OnDelay keeps its earlier value.
                    Tap3OnDelay = delay;
                }
            }
        }
        [XmlIgnore]
        public int Tap3OnDelay
        {
            get => _tap3OnDelay;
            set => _tap3OnDelay = value;
        }

        [XmlElement(ElementName = "t3OffDelay")]
        [SecuredValue]
        public string SerializedTap3OffDelay
        {
            get => _serializedTap3OffDelay;
            set
            {
                _serializedTap3OffDelay = value;
                if (double.TryParse(value, out double delay))
                {
                    Tap3OffDelay = delay;
                }
            }
        }
        [XmlIgnore]
        public double Tap3OffDelay
        {
            get => _tap3OffDelay;
            set
            {
                _tap3OffDelay = value;
                // The off delay is stored as a double but sent as a short, so 7.99 reaches memory
                // as 7.
                UserMemory?.OffDelay(MotorTap.Tap3, (short)value);
            }
        }
        /// <summary>
        /// Same pairing as taps 1 and 2: t3Torque and t3Demand both set Tap3Demand, and the later
        /// assignment overwrites the earlier one in the field and in memory.
        /// </summary>
        [XmlElement(ElementName = "t3Torque")]
        [SecuredValue]
        public string SerializedTap3Torque
        {
            get => _serializedTap3Torque;
            set
            {
                _serializedTap3Torque = value;
                if (double.TryParse(value, out double demand))
                {
                    Tap3Demand = demand;
                }
            }
        }

        [XmlElement(ElementName = "t3Demand")]
        [SecuredValue]
        public string SerializedTap3Demand
        {
            get => _serializedTap3Demand;
            set
            {
                _serializedTap3Demand = value;
                if (double.TryParse(value, out double demand))
                {
                    Tap3Demand = demand;
                }
            }
        }
        [XmlIgnore]
        public double Tap3Demand
        {
            get => _tap3Demand;
            set
            {
                _tap3Demand = value;
                // The demand goes to memory unrounded; a demand of 62.5 is passed as 62.5.
                UserMemory?.Demand(MotorTap.Tap3, value);
            }
        }

        [XmlElement(ElementName = "t3RotDir")]
        [SecuredValue]
        public string SerializedTap3RotationOfDirection
        {
            get => _serializedTap3RotationOfDirection;
            set
            {
                _serializedTap3RotationOfDirection = value;
                // "Forward" and "forward" are treated differently here: only the member's exact
                // spelling parses, assuming such a member exists.
                if (Enum.TryParse(value, false, out RotationDirection rotDir))
                {
                    Tap3RotationDirection = rotDir;
                }
            }
        }
        [XmlIgnore]
        public RotationDirection Tap3RotationDirection
        {
            get => _tap3RotationDirection;
            set
            {
                _tap3RotationDirection = value;
                // Tap 3's rotation goes into memory through MotorTap.Tap3; the string field is not
                // updated from the enum.
                UserMemory?.Rotation(MotorTap.Tap3, value);
            }
        }

        /// <summary>
        /// ===============================
        /// || BASE TAP_4 CONTROL SERVICE ||
        /// ===============================
        /// </summary>

        [XmlElement(ElementName = "t4OnSlew")]
        [SecuredValue]
        public string SerializedTap4OnSlew
        {
            get => _serializedTap4OnSlew;
            set
            {
                _serializedTap4OnSlew = value;
                // Slew parsing for tap 4 matches the other taps; only the MotorTap argument
                // differs.
                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    Tap4OnSlew = slewRate;
                }
            }
        }
        [XmlIgnore]
        public SlewRate Tap4OnSlew
        {
            get => _tap4OnSlew;
            set
            {
                _tap4OnSlew = value;
                // Setting Tap4OnSlew before UserMemory is assigned stores the rate here, but
                // nothing later in this class copies it into memory.
                UserMemory?.SlewOn(MotorTap.Tap4, value);
            }
        }

        [XmlElement(ElementName = "t4OffSlew")]
        [SecuredValue]
        public string SerializedTap4OffSlew
        {
            get => _serializedTap4OffSlew;
            set
            {
                _serializedTap4OffSlew = value;
                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    Tap4OffSlew = slewRate;
                }
            }
        }
        [XmlIgnore]
        public SlewRate Tap4OffSlew
        {
            get => _tap4OffSlew;
            set
            {
                _tap4OffSlew = value;
                // Writes tap 4's off slew; the t4OffSlew text stays whatever was last read or set.
                UserMemory?.SlewOff(MotorTap.Tap4, value);
            }
        }

        [XmlElement(ElementName = "t4OnDelay")]
        [SecuredValue]
        public string SerializedTap4OnDelay
        {
            get => _serializedTap4OnDelay;
            set
            {
                _serializedTap4OnDelay = value;
                if (int.TryParse(value, out int delay))
                {
                    // Only whole numbers parse: "250" gives 250, while "250ms" is saved as text
                    // but ignored.
                    Tap4OnDelay = delay;
                }
            }
        }
        [XmlIgnore]
        public int Tap4OnDelay
        {
            get => _tap4OnDelay;
            // Tap 4's on delay stays in this object only; no memory call is made.
            set => _tap4OnDelay = value;
        }

        [XmlElement(ElementName = "t4OffDelay")]
        [SecuredValue]
        public string SerializedTap4OffDelay
        {
            get => _serializedTap4OffDelay;
            set
            {
                _serializedTap4OffDelay = value;
                if (double.TryParse(value, out double delay))
                {
                    Tap4OffDelay = delay;
                }
            }
        }
        [XmlIgnore]
        public double Tap4OffDelay
        {
            get => _tap4OffDelay;
            set
            {
                _tap4OffDelay = value;
                // Off delay 15.0 reaches memory as 15; only the whole part survives the short
                // cast.
                UserMemory?.OffDelay(MotorTap.Tap4, (short)value);
            }
        }
        /// <summary>
        /// t4Torque and t4Demand write the same Tap4Demand, so loading both leaves the value of
        /// whichever element was parsed later.
        /// </summary>
        [XmlElement(ElementName = "t4Torque")]
        [SecuredValue]
        public string SerializedTap4Torque
        {
            get => _serializedTap4Torque;
            set
            {
                _serializedTap4Torque = value;
                if (double.TryParse(value, out double demand))
                {
                    Tap4Demand = demand;
                }
            }
        }

        [XmlElement(ElementName = "t4Demand")]
        [SecuredValue]
        public string SerializedTap4Demand
        {
            get => _serializedTap4Demand;
            set
            {
                _serializedTap4Demand = value;
                if (double.TryParse(value, out double demand))
                {
                    Tap4Demand = demand;
                }
            }
        }
        [XmlIgnore]
        public double Tap4Demand
        {
            get => _tap4Demand;
            set
            {
                _tap4Demand = value;
                // Any double accepted by the parse, including a negative one such as -5, is passed
                // to memory unchanged.
                UserMemory?.Demand(MotorTap.Tap4, value);
            }
        }

        [XmlElement(ElementName = "t4RotDir")]
        [SecuredValue]
        public string SerializedTap4RotationOfDirection
        {
            get => _serializedTap4RotationOfDirection;
            set
            {
                _serializedTap4RotationOfDirection = value;
                // Case-sensitive rotation parse, as for taps 1 to 3; text that fails leaves the
                // memory rotation for tap 4 as it was.
                if (Enum.TryParse(value, false, out RotationDirection rotDir))
                {
                    Tap4RotationDirection = rotDir;
                }
            }
        }
        [XmlIgnore]
        public RotationDirection Tap4RotationDirection
        {
            get => _tap4RotationDirection;
            set
            {
                _tap4RotationDirection = value;
                // Writes tap 4's rotation through MotorTap.Tap4.
                UserMemory?.Rotation(MotorTap.Tap4, value);
            }
        }

        /// <summary>
        /// ===============================
        /// || BASE TAP_5 CONTROL SERVICE ||
        /// ===============================
        /// </summary>

        [XmlElement(ElementName = "t5OnSlew")]
        [SecuredValue]
        public string SerializedTap5OnSlew
        {
            get => _serializedTap5OnSlew;
            set
            {
                _serializedTap5OnSlew = value;
                // Tap 5 follows the same slew parsing; text that fails is saved but sets nothing.
                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    Tap5OnSlew = slewRate;
                }
            }
        }
        [XmlIgnore]
        public SlewRate Tap5OnSlew
        {
            get => _tap5OnSlew;
            set
            {
                _tap5OnSlew = value;
                // MotorTap.Tap5 routes this rate to the fifth tap's slot in memory.
                UserMemory?.SlewOn(MotorTap.Tap5, value);
            }
        }

        [XmlElement(ElementName = "t5OffSlew")]
        [SecuredValue]
        public string SerializedTap5OffSlew
        {
            get => _serializedTap5OffSlew;
            set
            {
                _serializedTap5OffSlew = value;
                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    Tap5OffSlew = slewRate;
                }
            }
        }
        [XmlIgnore]
        public SlewRate Tap5OffSlew
        {
            get => _tap5OffSlew;
            set
            {
                _tap5OffSlew = value;
                // Off slew for tap 5 only; the on slew has its own property and SlewOn call.
                UserMemory?.SlewOff(MotorTap.Tap5, value);
            }
        }

        [XmlElement(ElementName = "t5OnDelay")]
        [SecuredValue]
        public string SerializedTap5OnDelay
        {
            get => _serializedTap5OnDelay;
            set
            {
                _serializedTap5OnDelay = value;
                if (int.TryParse(value, out int delay))
                {
                    // Tap5OnDelay gets the parsed integer; "-3" parses and is kept as -3 because
                    // no range is checked here.
                    Tap5OnDelay = delay;
                }
            }
        }
        [XmlIgnore]
        public int Tap5OnDelay
        {
            get => _tap5OnDelay;
            // The on delay for tap 5, like the others, is never sent to memory.
            set => _tap5OnDelay = value;
        }

        [XmlElement(ElementName = "t5OffDelay")]
        [SecuredValue]
        public string SerializedTap5OffDelay
        {
            get => _serializedTap5OffDelay;
            set
            {
                _serializedTap5OffDelay = value;
                if (double.TryParse(value, out double delay))
                {
                    Tap5OffDelay = delay;
                }
            }
        }
        [XmlIgnore]
        public double Tap5OffDelay
        {
            get => _tap5OffDelay;
            set
            {
                _tap5OffDelay = value;
                // Truncating cast as for the other taps: 10.6 reaches memory as 10.
                UserMemory?.OffDelay(MotorTap.Tap5, (short)value);
            }
        }
        /// <summary>
        /// t5Torque and t5Demand are alternate sources for Tap5Demand; the two strings are kept
        /// apart but share one numeric value.
        /// </summary>
        [XmlElement(ElementName = "t5Torque")]
        [SecuredValue]
        public string SerializedTap5Torque
        {
            get => _serializedTap5Torque;
            set
            {
                _serializedTap5Torque = value;
                if (double.TryParse(value, out double demand))
                {
                    Tap5Demand = demand;
                }
            }
        }

        [XmlElement(ElementName = "t5Demand")]
        [SecuredValue]
        public string SerializedTap5Demand
        {
            get => _serializedTap5Demand;
            set
            {
                _serializedTap5Demand = value;
                if (double.TryParse(value, out double demand))
                {
                    Tap5Demand = demand;
                }
            }
        }
        [XmlIgnore]
        public double Tap5Demand
        {
            get => _tap5Demand;
            set
            {
                _tap5Demand = value;
                // Writes tap 5's demand as a double; the saved strings stay as read.
                UserMemory?.Demand(MotorTap.Tap5, value);
            }
        }

        [XmlElement(ElementName = "t5RotDir")]
        [SecuredValue]
        public string SerializedTap5RotationOfDirection
        {
            get => _serializedTap5RotationOfDirection;
            set
            {
                _serializedTap5RotationOfDirection = value;
                // An exact, case-sensitive RotationDirection name is needed; any other spelling is
                // saved as text but ignored.
                if (Enum.TryParse(value, false, out RotationDirection rotDir))
                {
                    Tap5RotationDirection = rotDir;
                }
            }
        }
        [XmlIgnore]
        public RotationDirection Tap5RotationDirection
        {
            get => _tap5RotationDirection;
            set
            {
                _tap5RotationDirection = value;
                // The last per-tap setting; the variable-speed limits below are not tied to a tap.
                UserMemory?.Rotation(MotorTap.Tap5, value);
            }
        }
        
        /// <summary>
        /// =======================================
        /// || BASE VARIABLE SPEED CONTROL (VSPD) ||
        /// =======================================
        /// </summary>
        
        [XmlElement(ElementName = "VSpdMinDemand")]
        [SecuredValue]
        public string SerializedVSpdMinDemand
        {
            get => _serializedVSpdMinDemand;
            set
            {
                _serializedVSpdMinDemand = value;
                // The minimum variable-speed demand parses as a double in the current culture;
                // failed text leaves the earlier value.
                if (double.TryParse(value, out double dem))
                {
                    VSpdMinDemand = dem;
                }
            }
        }
        [XmlIgnore]
        public double VSpdMinDemand
        {
            get => _vspdMinDemand;
            set
            {
                _vspdMinDemand = value;
                // The minimum goes to PWMDemandLevel.Demand1 as a short, so 20.8 is written as 20,
                // while VSpdMinDemand keeps 20.8.
                UserMemory?.PwmDemand(PWMDemandLevel.Demand1, (short)value);
            }
        }

        [XmlElement(ElementName = "VSpdMaxDemand")]
        [SecuredValue]
        public string SerializedVSpdMaxDemand
        {
            get => _serializedVSpdMaxDemand;
            set
            {
                _serializedVSpdMaxDemand = value;
                // Parsed like the minimum. Nothing here checks that the maximum is at least the
                // minimum, so a file can set them in either order.
                if (double.TryParse(value, out double dem))
                {
                    VSpdMaxDemand = dem;
                }
            }
        }
        [XmlIgnore]
        public double VSpdMaxDemand
        {
            get => _vspdMaxDemand;
            set
            {
                _vspdMaxDemand = value;
                // The maximum goes to PWMDemandLevel.Demand2, truncated the same way: 95.5 is
                // written as 95.
                UserMemory?.PwmDemand(PWMDemandLevel.Demand2, (short)value);
            }
        }
        
    }
}
