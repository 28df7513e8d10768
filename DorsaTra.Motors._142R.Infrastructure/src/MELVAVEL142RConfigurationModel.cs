/*
 * Maps one motor program's XML elements onto a UserMemory142R memory image. XmlSerializer builds
 * the model through the parameterless constructor, which creates a fresh image carrying the
 * model's Guid, and then assigns each element's text to a string property. Every setter first
 * keeps the raw text in a backing field, so the same text is written back on save. It then parses
 * the text, and only when parsing succeeds and a UserMemory142R is attached does it write the
 * typed value into the image at once. The model and the image therefore stay in step as properties
 * are assigned, with no separate conversion pass.
 */
using DorsaTra.Common;

using System;
using System.Xml.Serialization;
using DorsaTra.Motors._142R.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;

namespace DorsaTra.Motors._142R.Infrastructure
{
    /// <summary>
    /// Serialized under a motorProgram root element. The ElementName values below define the
    /// element names this class reads and writes, so renaming one changes which element is read
    /// into that property.
    /// </summary>
    [Serializable]
    [XmlRoot("motorProgram")]
    public class MELVAVEL142RConfigurationModel : ProgramConfigurationModel
    {
        #region Constructors
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor, and this one routes through the
        /// null branch below. Every deserialized model therefore starts with its own memory image,
        /// and the setters the serializer calls always have an image to write into.
        /// </summary>
        public MELVAVEL142RConfigurationModel() : this(null) { }

        public MELVAVEL142RConfigurationModel(UserMemory142R modelUserMemory)
        {
            // Initialize runs before either branch. In the null branch the image receives whatever
            // Guid the base holds after this call, and in the other branch that Guid is then
            // replaced.
            Initialize();
            
            if (modelUserMemory == null)
            {
                
                // With no image supplied, a new one is stamped with this model's Guid so that
                // model and image carry the same identifier. The early return skips the two
                // assignments below, which would otherwise read GUID_EE from the null argument.
                UserMemory = new UserMemory142R(null) { GUID_EE = this.Guid };

                return;
            }

            // An existing image is attached as it is, and the model adopts its GUID_EE, the
            // reverse of the null branch. None of the backing strings are filled from the image,
            // so every getter returns null until its property is assigned. Assigning a property
            // afterwards overwrites the matching setting in this supplied image.
            ModelUserMemory = modelUserMemory;
            this.Guid = modelUserMemory.GUID_EE;
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Defers entirely to the base conversion. This class's own settings reach the image
        /// through the property setters when each value is assigned, not through this method.
        /// </summary>
        protected override void ConfigurationModelToUserMemory()
        {
            base.ConfigurationModelToUserMemory();
        }
        #endregion Methods

        #region Public Properties
        /// <summary>
        /// Typed view of the base UserMemory. Because the getter uses as, it yields null when the
        /// base holds a memory object of any other type, and every setter below then only stores
        /// its text. The setter writes straight through to the base, so both names always refer to
        /// the same object.
        /// </summary>
        [XmlIgnore]
        private UserMemory142R ModelUserMemory
        {
            get => UserMemory as UserMemory142R;
            set => UserMemory = value;
        }

        /// <summary>
        /// bool.TryParse accepts true or false in any letter case, with surrounding white space.
        /// Any other text, such as 1 or yes, is still kept in the field but leaves the braking
        /// option in memory unchanged.
        /// </summary>
        [SecuredValueAttribute]
        [XmlElement(ElementName = "braking")]
        public string BrakingEnabled
        {
            get => _brakingEnabled;
            set
            {
                _brakingEnabled = value;

                if (ModelUserMemory != null && bool.TryParse(value, out var isEnabled))
                {
                    ModelUserMemory.BrakingOption(isEnabled);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "speedRange")]
        public string SpeedRange
        {
            get => _speedRange;
            set
            {
                _speedRange = value;

                // This two-argument Enum.TryParse overload is case sensitive, so the text must
                // spell a SpeedRange member name exactly. Enum.TryParse also accepts a numeric
                // string or a comma-separated list of names.
                if (ModelUserMemory != null && Enum.TryParse(value, out SpeedRange speedRange))
                {
                    ModelUserMemory.SetSpeedRange(speedRange);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "inputVoltage")]
        public string SerializedInputVoltage
        {
            get => _serializedInputVoltage;
            set
            {
                _serializedInputVoltage = value;

                // Matched to ControlVoltageLevel ignoring case, then assigned directly to
                // ProgramExpectedInputVoltage. This setting is assigned as a property, whereas the
                // control voltage below is set through a method call.
                if (ModelUserMemory != null && Enum.TryParse(value, true, out ControlVoltageLevel controlVoltageLevel))
                {
                    ModelUserMemory.ProgramExpectedInputVoltage = controlVoltageLevel;
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "input")]
        public string SerializedInput
        {
            get => _serializedInput;
            set
            {
                _serializedInput = value;

                // Parsed ignoring case before any null check. The null-conditional call means that
                // without a UserMemory142R the text is still stored and nothing else happens, the
                // same outcome as the explicit checks in the other setters.
                if (Enum.TryParse(value, true, out ControlVoltage controlVoltage))
                {
                    ModelUserMemory?.SetControlVoltage(controlVoltage);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "output")]
        public string SerializedOutput
        {
            get => _serializedOutput;
            set
            {
                _serializedOutput = value;

                if (ModelUserMemory != null)
                {
                    // Only the spellings Output_ON, Output_OFF and Output_Tach, in any letter
                    // case, change OutputState. The text is compared directly instead of going
                    // through Enum.TryParse, so numeric strings do not select a mode here. Any
                    // other text leaves the previous output state in memory.
                    if (string.Equals(_serializedOutput, "Output_ON", StringComparison.InvariantCultureIgnoreCase))
                    {
                        ModelUserMemory.OutputState = OutputMode.Output_ON;
                    }
                    else if (string.Equals(_serializedOutput, "Output_OFF", StringComparison.InvariantCultureIgnoreCase))
                    {
                        ModelUserMemory.OutputState = OutputMode.Output_OFF;
                    }
                    else if (string.Equals(_serializedOutput, "Output_Tach", StringComparison.InvariantCultureIgnoreCase))
                    {
                        ModelUserMemory.OutputState = OutputMode.Output_Tach;
                    }
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "maxOffDelay")]
        public string SerializedMaxOffDelay
        {
            get => _serializedMaxOffDelay;
            set
            {
                _serializedMaxOffDelay = value;

                // The text is parsed as an int and then cast to byte. Values from 0 to 255 are
                // written unchanged. In the default unchecked context a larger value keeps only
                // its low eight bits, so 256 is written as 0 and 300 as 44.
                if (ModelUserMemory != null && int.TryParse(value, out var offDelay))
                {
                    ModelUserMemory.MaxOffDelay = (byte)offDelay;
                }
            }
        }

        /// <summary>
        /// Taps 0 through 8 each have four elements: on slew, off slew, demand and rotation
        /// direction. The setters in each group differ only in element name, backing field and the
        /// MotorTap argument. A copied setter must have all three changed together, or it will
        /// overwrite another tap's setting. Slew text is matched to SlewRate ignoring case.
        /// </summary>
        [SecuredValueAttribute]
        [XmlElement(ElementName = "t0OnSlew")]
        public string SerializedTap0OnSlew
        {
            get => _serializedTap0OnSlew;
            set
            {
                _serializedTap0OnSlew = value;

                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    ModelUserMemory?.SlewOn(MotorTap.Tap0, slewRate);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t0OffSlew")]
        public string SerializedTap0OffSlew
        {
            get => _serializedTap0OffSlew;
            set
            {
                _serializedTap0OffSlew = value;

                // Same parsing as the on slew, but routed to SlewOff for Tap0, so on and off rates
                // are kept as separate settings per tap.
                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    ModelUserMemory?.SlewOff(MotorTap.Tap0, slewRate);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t0Demand")]
        public string SerializedTap0Demand
        {
            get => _serializedTap0Demand;
            set
            {
                _serializedTap0Demand = value;

                // double.TryParse without a culture argument uses the current culture's number
                // format. Whether a file's decimal separator parses therefore depends on the
                // regional settings of the machine reading it. The parsed double is passed to
                // Demand as it is.
                if (double.TryParse(value, out double demand))
                {
                    ModelUserMemory?.Demand(MotorTap.Tap0, demand);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t0RotDir")]
        public string SerializedTap0RotationOfDirection
        {
            get => _serializedTap0RotationOfDirection;
            set
            {
                _serializedTap0RotationOfDirection = value;

                // Unlike the slew setters, rotation is parsed with ignoreCase false. The text must
                // spell a RotationDirection member with its exact capitalization, or the direction
                // in memory stays as it was.
                if (Enum.TryParse(value, false, out RotationDirection rotationDirection))
                {
                    ModelUserMemory?.Rotation(MotorTap.Tap0, rotationDirection);
                }
            }
        }

        /// <summary>
        /// Tap1 group: the same four settings as Tap0, read from t1 elements and passed to memory
        /// with MotorTap.Tap1.
        /// </summary>
        [SecuredValueAttribute]
        [XmlElement(ElementName = "t1OnSlew")]
        public string SerializedTap1OnSlew
        {
            get => _serializedTap1OnSlew;
            set
            {
                _serializedTap1OnSlew = value;

                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    ModelUserMemory?.SlewOn(MotorTap.Tap1, slewRate);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t1OffSlew")]
        public string SerializedTap1OffSlew
        {
            get => _serializedTap1OffSlew;
            set
            {
                _serializedTap1OffSlew = value;

                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    ModelUserMemory?.SlewOff(MotorTap.Tap1, slewRate);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t1Demand")]
        public string SerializedTap1Demand
        {
            get => _serializedTap1Demand;
            set
            {
                _serializedTap1Demand = value;

                if (double.TryParse(value, out double demand))
                {
                    ModelUserMemory?.Demand(MotorTap.Tap1, demand);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t1RotDir")]
        public string SerializedTap1RotationOfDirection
        {
            get => _serializedTap1RotationOfDirection;
            set
            {
                _serializedTap1RotationOfDirection = value;

                if (Enum.TryParse(value, false, out RotationDirection rotationDirection))
                {
                    ModelUserMemory?.Rotation(MotorTap.Tap1, rotationDirection);
                }
            }
        }

        /// <summary>
        /// Tap2 group, read from t2 elements and written with MotorTap.Tap2.
        /// </summary>
        [SecuredValueAttribute]
        [XmlElement(ElementName = "t2OnSlew")]
        public string SerializedTap2OnSlew
        {
            get => _serializedTap2OnSlew;
            set
            {
                _serializedTap2OnSlew = value;

                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    ModelUserMemory?.SlewOn(MotorTap.Tap2, slewRate);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t2OffSlew")]
        public string SerializedTap2OffSlew
        {
            get => _serializedTap2OffSlew;
            set
            {
                _serializedTap2OffSlew = value;

                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    ModelUserMemory?.SlewOff(MotorTap.Tap2, slewRate);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t2Demand")]
        public string SerializedTap2Demand
        {
            get => _serializedTap2Demand;
            set
            {
                _serializedTap2Demand = value;

                if (double.TryParse(value, out double demand))
                {
                    ModelUserMemory?.Demand(MotorTap.Tap2, demand);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t2RotDir")]
        public string SerializedTap2RotationOfDirection
        {
            get => _serializedTap2RotationOfDirection;
            set
            {
                _serializedTap2RotationOfDirection = value;

                if (Enum.TryParse(value, false, out RotationDirection rotationDirection))
                {
                    ModelUserMemory?.Rotation(MotorTap.Tap2, rotationDirection);
                }
            }
        }

        /// <summary>
        /// Tap3 group, read from t3 elements and written with MotorTap.Tap3.
        /// </summary>
        [SecuredValueAttribute]
        [XmlElement(ElementName = "t3OnSlew")]
        public string SerializedTap3OnSlew
        {
            get => _serializedTap3OnSlew;
            set
            {
                _serializedTap3OnSlew = value;

                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    ModelUserMemory?.SlewOn(MotorTap.Tap3, slewRate);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t3OffSlew")]
        public string SerializedTap3OffSlew
        {
            get => _serializedTap3OffSlew;
            set
            {
                _serializedTap3OffSlew = value;

                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    ModelUserMemory?.SlewOff(MotorTap.Tap3, slewRate);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t3Demand")]
        public string SerializedTap3Demand
        {
            get => _serializedTap3Demand;
            set
            {
                _serializedTap3Demand = value;

                if (double.TryParse(value, out double demand))
                {
                    ModelUserMemory?.Demand(MotorTap.Tap3, demand);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t3RotDir")]
        public string SerializedTap3RotationOfDirection
        {
            get => _serializedTap3RotationOfDirection;
            set
            {
                _serializedTap3RotationOfDirection = value;

                if (Enum.TryParse(value, false, out RotationDirection rotationDirection))
                {
                    ModelUserMemory?.Rotation(MotorTap.Tap3, rotationDirection);
                }
            }
        }

        /// <summary>
        /// Tap4 group, read from t4 elements and written with MotorTap.Tap4.
        /// </summary>
        [SecuredValueAttribute]
        [XmlElement(ElementName = "t4OnSlew")]
        public string SerializedTap4OnSlew
        {
            get => _serializedTap4OnSlew;
            set
            {
                _serializedTap4OnSlew = value;

                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    ModelUserMemory?.SlewOn(MotorTap.Tap4, slewRate);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t4OffSlew")]
        public string SerializedTap4OffSlew
        {
            get => _serializedTap4OffSlew;
            set
            {
                _serializedTap4OffSlew = value;

                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    ModelUserMemory?.SlewOff(MotorTap.Tap4, slewRate);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t4Demand")]
        public string SerializedTap4Demand
        {
            get => _serializedTap4Demand;
            set
            {
                _serializedTap4Demand = value;

                if (double.TryParse(value, out double demand))
                {
                    ModelUserMemory?.Demand(MotorTap.Tap4, demand);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t4RotDir")]
        public string SerializedTap4RotationOfDirection
        {
            get => _serializedTap4RotationOfDirection;
            set
            {
                _serializedTap4RotationOfDirection = value;

                if (Enum.TryParse(value, false, out RotationDirection rotationDirection))
                {
                    ModelUserMemory?.Rotation(MotorTap.Tap4, rotationDirection);
                }
            }
        }

        /// <summary>
        /// Tap5 group, read from t5 elements and written with MotorTap.Tap5.
        /// </summary>
        [SecuredValueAttribute]
        [XmlElement(ElementName = "t5OnSlew")]
        public string SerializedTap5OnSlew
        {
            get => _serializedTap5OnSlew;
            set
            {
                _serializedTap5OnSlew = value;

                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    ModelUserMemory?.SlewOn(MotorTap.Tap5, slewRate);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t5OffSlew")]
        public string SerializedTap5OffSlew
        {
            get => _serializedTap5OffSlew;
            set
            {
                _serializedTap5OffSlew = value;

                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    ModelUserMemory?.SlewOff(MotorTap.Tap5, slewRate);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t5Demand")]
        public string SerializedTap5Demand
        {
            get => _serializedTap5Demand;
            set
            {
                _serializedTap5Demand = value;

                if (double.TryParse(value, out double demand))
                {
                    ModelUserMemory?.Demand(MotorTap.Tap5, demand);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t5RotDir")]
        public string SerializedTap5RotationOfDirection
        {
            get => _serializedTap5RotationOfDirection;
            set
            {
                _serializedTap5RotationOfDirection = value;

                if (Enum.TryParse(value, false, out RotationDirection rotationDirection))
                {
                    ModelUserMemory?.Rotation(MotorTap.Tap5, rotationDirection);
                }
            }
        }

        /// <summary>
        /// Tap6 group, read from t6 elements and written with MotorTap.Tap6.
        /// </summary>
        [SecuredValueAttribute]
        [XmlElement(ElementName = "t6OnSlew")]
        public string SerializedTap6OnSlew
        {
            get => _serializedTap6OnSlew;
            set
            {
                _serializedTap6OnSlew = value;

                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    ModelUserMemory?.SlewOn(MotorTap.Tap6, slewRate);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t6OffSlew")]
        public string SerializedTap6OffSlew
        {
            get => _serializedTap6OffSlew;
            set
            {
                _serializedTap6OffSlew = value;

                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    ModelUserMemory?.SlewOff(MotorTap.Tap6, slewRate);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t6Demand")]
        public string SerializedTap6Demand
        {
            get => _serializedTap6Demand;
            set
            {
                _serializedTap6Demand = value;

                if (double.TryParse(value, out double demand))
                {
                    ModelUserMemory?.Demand(MotorTap.Tap6, demand);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t6RotDir")]
        public string SerializedTap6RotationOfDirection
        {
            get => _serializedTap6RotationOfDirection;
            set
            {
                _serializedTap6RotationOfDirection = value;

                if (Enum.TryParse(value, false, out RotationDirection rotationDirection))
                {
                    ModelUserMemory?.Rotation(MotorTap.Tap6, rotationDirection);
                }
            }
        }

        /// <summary>
        /// Tap7 group, read from t7 elements and written with MotorTap.Tap7.
        /// </summary>
        [SecuredValueAttribute]
        [XmlElement(ElementName = "t7OnSlew")]
        public string SerializedTap7OnSlew
        {
            get => _serializedTap7OnSlew;
            set
            {
                _serializedTap7OnSlew = value;

                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    ModelUserMemory?.SlewOn(MotorTap.Tap7, slewRate);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t7OffSlew")]
        public string SerializedTap7OffSlew
        {
            get => _serializedTap7OffSlew;
            set
            {
                _serializedTap7OffSlew = value;

                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    ModelUserMemory?.SlewOff(MotorTap.Tap7, slewRate);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t7Demand")]
        public string SerializedTap7Demand
        {
            get => _serializedTap7Demand;
            set
            {
                _serializedTap7Demand = value;

                if (double.TryParse(value, out double demand))
                {
                    ModelUserMemory?.Demand(MotorTap.Tap7, demand);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t7RotDir")]
        public string SerializedTap7RotationOfDirection
        {
            get => _serializedTap7RotationOfDirection;
            set
            {
                _serializedTap7RotationOfDirection = value;

                if (Enum.TryParse(value, false, out RotationDirection rotationDirection))
                {
                    ModelUserMemory?.Rotation(MotorTap.Tap7, rotationDirection);
                }
            }
        }

        /// <summary>
        /// Tap8 is the last group; t0 through t8 give nine taps in all. Demand here uses the same
        /// culture-dependent double parsing as the other taps.
        /// </summary>
        [SecuredValueAttribute]
        [XmlElement(ElementName = "t8OnSlew")]
        public string SerializedTap8OnSlew
        {
            get => _serializedTap8OnSlew;
            set
            {
                _serializedTap8OnSlew = value;

                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    ModelUserMemory?.SlewOn(MotorTap.Tap8, slewRate);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t8OffSlew")]
        public string SerializedTap8OffSlew
        {
            get => _serializedTap8OffSlew;
            set
            {
                _serializedTap8OffSlew = value;

                if (Enum.TryParse(value, true, out SlewRate slewRate))
                {
                    ModelUserMemory?.SlewOff(MotorTap.Tap8, slewRate);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t8Demand")]
        public string SerializedTap8Demand
        {
            get => _serializedTap8Demand;
            set
            {
                _serializedTap8Demand = value;

                if (double.TryParse(value, out double demand))
                {
                    ModelUserMemory?.Demand(MotorTap.Tap8, demand);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "t8RotDir")]
        public string SerializedTap8RotationOfDirection
        {
            get => _serializedTap8RotationOfDirection;
            set
            {
                _serializedTap8RotationOfDirection = value;

                if (Enum.TryParse(value, false, out RotationDirection rotationDirection))
                {
                    ModelUserMemory?.Rotation(MotorTap.Tap8, rotationDirection);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "VSpdMinDemand")]
        public string SerializedVSpdMinDemand
        {
            get => _serializedVSpdMinDemand;
            set
            {
                _serializedVSpdMinDemand = value;

                // short.TryParse accepts whole numbers from -32768 to 32767. Text outside that
                // range, or text with a fraction, fails, and the minimum PWM demand in memory is
                // left unchanged. Each of the two demand setters writes its own level without
                // reading the other.
                if (short.TryParse(value, out var pwmDemand))
                {
                    ModelUserMemory?.PwmDemand(PWMDemandLevel.MinVSPDDemand, pwmDemand);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "VSpdMaxDemand")]
        public string SerializedVSpdMaxDemand
        {
            get => _serializedVSpdMaxDemand;
            set
            {
                _serializedVSpdMaxDemand = value;

                // Same parsing as the minimum, written to the MaxVSPDDemand level.
                if (short.TryParse(value, out var pwmDemand))
                {
                    ModelUserMemory?.PwmDemand(PWMDemandLevel.MaxVSPDDemand, pwmDemand);
                }
            }
        }

        /// <summary>
        /// Choice identifier that XmlChoiceIdentifier below names for the VspdOn member. XmlIgnore
        /// keeps this field from being written as an element of its own.
        /// </summary>
        [XmlIgnore]
        public VspdOnItemChoiceType VspdOnEnumType;

        [SecuredValueAttribute]
        [XmlChoiceIdentifier(nameof(VspdOnEnumType))]
        [XmlElement(ElementName = "VSpdOn")]
        public string VspdOn
        {
            get => _vspdOn;
            set
            {
                _vspdOn = value;

                // Parsed as a short and written to PwmTurnOnPoint. Here the null check comes after
                // the parse, the reverse of most setters, with the same effect: without a
                // UserMemory142R only the text is kept.
                if (short.TryParse(value, out short pwmDemand) && ModelUserMemory != null)
                {
                    ModelUserMemory.PwmTurnOnPoint = pwmDemand;
                }
            }
        }

        /// <summary>
        /// Choice identifier for VspdOff, handled the same way as VspdOnEnumType.
        /// </summary>
        [XmlIgnore]
        public VspdOffItemChoiceType VspdOffEnumType;

        [SecuredValueAttribute]
        [XmlChoiceIdentifier(nameof(VspdOffEnumType))]
        [XmlElement(ElementName = "VSpdOff")]
        public string VspdOff
        {
            get => _vspdOff;
            set
            {
                _vspdOff = value;

                // Mirrors VspdOn, writing the parsed short to PwmTurnOffPoint.
                if (short.TryParse(value, out short pwmDemand) && ModelUserMemory != null)
                {
                    ModelUserMemory.PwmTurnOffPoint = pwmDemand;
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "PWMSignalRange")]
        public string SerializedPwmSignalRange
        {
            get => _serializedPwmSignalRange;
            set
            {
                _serializedPwmSignalRange = value;

                // Two separate checks instead of else-if. The text cannot equal both words, so at
                // most one frequency range is written. The static string.Equals lets a null value
                // simply match neither, and any other text leaves the range unchanged.
                if (string.Equals(value, "low", StringComparison.InvariantCultureIgnoreCase))
                {
                    ModelUserMemory?.PWMFrequencyRange(PWMFrequencyRange.Low);
                }

                if (string.Equals(value, "high", StringComparison.InvariantCultureIgnoreCase))
                {
                    ModelUserMemory?.PWMFrequencyRange(PWMFrequencyRange.High);
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "MotorOffAtDC")]
        public string SerializedMotorOffAtDC
        {
            get => _serializedMotorOffAtDC;
            set
            {
                _serializedMotorOffAtDC = value;

                // Parsed with the same bool rules as braking and written to MotorOffAtZeroDC. Text
                // other than true or false leaves the flag unchanged.
                if (ModelUserMemory != null && bool.TryParse(value, out var originalValue))
                {
                    ModelUserMemory.MotorOffAtZeroDC = originalValue;
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "FeedbackCoeffP")]
        public string SerializedFeedbackCoeffP
        {
            get => _serializedFeedbackCoeffP;
            set
            {
                _serializedFeedbackCoeffP = value;

                // Each of the three feedback gains takes a 16-bit signed whole number. Text such
                // as 1.5 or 40000 fails short.TryParse, and that gain in memory is not written.
                if (ModelUserMemory != null && short.TryParse(value, out var feedbackCoeff))
                {
                    ModelUserMemory.FeedbackCoeffP = feedbackCoeff;
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "FeedbackCoeffI")]
        public string SerializedFeedbackCoeffI
        {
            get => _serializedFeedbackCoeffI;
            set
            {
                _serializedFeedbackCoeffI = value;

                // Same rule as the proportional gain, written to FeedbackCoeffI.
                if (ModelUserMemory != null && short.TryParse(value, out var feedbackCoeff))
                {
                    ModelUserMemory.FeedbackCoeffI = feedbackCoeff;
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "FeedbackCoeffD")]
        public string SerializedFeedbackCoeffD
        {
            get => _serializedFeedbackCoeffD;
            set
            {
                _serializedFeedbackCoeffD = value;

                // Same rule again, written to FeedbackCoeffD.
                if (ModelUserMemory != null && short.TryParse(value, out var feedbackCoeff))
                {
                    ModelUserMemory.FeedbackCoeffD = feedbackCoeff;
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "RescueMode")]
        public string SerializedRescueMode
        {
            get => _serializedRescueMode;
            set
            {
                _serializedRescueMode = value;

                // Enables or disables rescue mode using the same bool parsing as the other flags.
                if (ModelUserMemory != null && bool.TryParse(value, out var rescueModeEnabled))
                {
                    ModelUserMemory.RescueMode = rescueModeEnabled;
                }
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "RescueModeDemand")]
        public string SerializedRescueModeSpeed
        {
            get => _serializedRescueModeSpeed;
            set
            {
                _serializedRescueModeSpeed = value;

                // Read from the RescueModeDemand element but written to RescueModeSpeed, parsed as
                // a short, so values outside -32768 to 32767 are not written.
                if (ModelUserMemory != null &&
                    short.TryParse(value, out var rescueModeSpeed))
                {
                    ModelUserMemory.RescueModeSpeed = rescueModeSpeed;
                }
            }
        }
        #endregion Public Properties

        #region enums
        /// <summary>
        /// IncludeInSchema false keeps this choice enum out of any generated XML schema. Its
        /// members are two capitalizations of the VspdOn element name.
        /// </summary>
        [XmlType(IncludeInSchema = false)]
        public enum VspdOnItemChoiceType
        {
            VSpdOn, VspdOn
        }

        /// <summary>
        /// Same arrangement for the VspdOff element, with its two capitalizations.
        /// </summary>
        [XmlType(IncludeInSchema = false)]
        public enum VspdOffItemChoiceType
        {
            VSpdOff, VspdOff
        }
        #endregion enums

        #region Public Private Fields
        /// <summary>
        /// Raw element text for each property. The getters return it, and it is written back on
        /// save whether or not it parsed, so unparsable text survives a load and save unchanged.
        /// Each field is null until its setter runs.
        /// </summary>
        private string _brakingEnabled;
        private string _speedRange;
        private string _serializedInputVoltage;
        private string _serializedInput;
        private string _serializedOutput;
        private string _serializedMaxOffDelay;
        private string _serializedTap0OnSlew;
        private string _serializedTap0OffSlew;
        private string _serializedTap0Demand;
        private string _serializedTap0RotationOfDirection;
        private string _serializedTap1OnSlew;
        private string _serializedTap1OffSlew;
        private string _serializedTap1Demand;
        private string _serializedTap1RotationOfDirection;
        private string _serializedTap2OnSlew;
        private string _serializedTap2OffSlew;
        private string _serializedTap2Demand;
        private string _serializedTap2RotationOfDirection;
        private string _serializedTap3OnSlew;
        private string _serializedTap3OffSlew;
        private string _serializedTap3Demand;
        private string _serializedTap3RotationOfDirection;
        private string _serializedTap4OnSlew;
        private string _serializedTap4OffSlew;
        private string _serializedTap4Demand;
        private string _serializedTap4RotationOfDirection;
        private string _serializedTap5OnSlew;
        private string _serializedTap5OffSlew;
        private string _serializedTap5Demand;
        private string _serializedTap5RotationOfDirection;
        private string _serializedTap6OnSlew;
        private string _serializedTap6OffSlew;
        private string _serializedTap6Demand;
        private string _serializedTap6RotationOfDirection;
        private string _serializedTap7OnSlew;
        private string _serializedTap7OffSlew;
        private string _serializedTap7Demand;
        private string _serializedTap7RotationOfDirection;
        private string _serializedTap8OnSlew;
        private string _serializedTap8OffSlew;
        private string _serializedTap8Demand;
        private string _serializedTap8RotationOfDirection;
        private string _serializedVSpdMinDemand;
        private string _serializedVSpdMaxDemand;
        private string _vspdOn;
        private string _vspdOff;
        private string _serializedPwmSignalRange;
        private string _serializedMotorOffAtDC;
        private string _serializedFeedbackCoeffP;
        private string _serializedFeedbackCoeffI;
        private string _serializedFeedbackCoeffD;
        private string _serializedRescueMode;
        private string _serializedRescueModeSpeed;
        #endregion Public Private Fields
    }
}
