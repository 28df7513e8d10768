/*
 * Keeps a motor program's voltage, horsepower, control mode, rotation and operating mode in two
 * forms: typed properties, and the strings written to XML. It copies these values into and out of
 * the motor's UserMemory. The string setters parse case-insensitively and hand valid values to the
 * typed setters. The typed setters always store their field, but write UserMemory and refresh the
 * serialized string only once Initialized is true. Assigning UserMemory pulls its values into the
 * model and then sets Initialized, while InitializeUserMemory pushes the model's values, overrides
 * and GUID into the memory image.
 */
using System;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Licensing.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    [Serializable]
    [XmlRoot("motorProgram")]
    public class ProgramConfigurationModel : ProgramConfigurationModelBase
    {
        protected string _serializedRegMode;
        protected RegulationMode _regMode;

        protected string _voltage;

        protected string _serializedRotationDirection;
        protected RotationDirection _directionOfRotation;

        protected string _serializedHorsePower;
        protected HorsePower _horsePower;

        protected string _serializedMode;
        protected OperatingMode _opMode;

        private static ILicenseProvider _licenseProvider;

        public ProgramConfigurationModel()
        {
            Initialize();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so Initialize has already reset the fields and
        /// drawn a new Guid. A non-null memory then replaces those values and the Guid with the
        /// ones read from it; a null one leaves a fresh, uninitialized model.
        /// </summary>
        public ProgramConfigurationModel(UserMemory userMemory)
            : this()
        {
            if (userMemory != null)
            {
                this.UserMemory = userMemory;
                this.Guid = userMemory.GUID_EE;
            }
        }

        #region Methods

        /// <summary>
        /// Writes the fields straight into UserMemory rather than through the setters, so it works
        /// whatever Initialized is, but it needs UserMemory and Overrides to be non-null. Overrides
        /// are applied in list order after the basic settings, so a later entry for the same
        /// attribute lands last, and the GUID is written at the end.
        /// </summary>
        protected virtual void ConfigurationModelToUserMemory()
        {
            UserMemory.ProgramExpectedVoltage = this.Voltage;
            UserMemory.Horsepower = this.HP;
            UserMemory.RegMode = this.RegMode;
            UserMemory.OpMode = this.OpMode;

            foreach (var @override in Overrides)
            {
                UserMemory.Override(@override.AttributeName, @override.AttributeValue, true);
            }

            UserMemory.GUID_EE = this.Guid;
        }

        /// <summary>
        /// On a first assignment this runs before Initialized is set, so the setters it calls only
        /// store their fields. On a later assignment, with Initialized already true, they also
        /// write the same values back to memory and refresh the serialized strings.
        /// </summary>
        protected virtual void UserMemoryToConfigurationModel()
        {
            this.Voltage = UserMemory.ProgramExpectedVoltage;
            this.HP = UserMemory.Horsepower;
            this.OpMode = UserMemory.OpMode;
            this.RegMode = UserMemory.RegMode;
            // Stored in the field only: the DirectionOfRotation setter would write it back to
            // memory. The family models write the direction into memory themselves.
            this._directionOfRotation = UserMemory.RotationDirection;
            this.Guid = UserMemory.GUID_EE;
        }

        public override bool Validate()
        {
            return base.Validate() && this.Voltage != null;
        }

        public override void Initialize()
        {
            base.Initialize();
            Voltage = string.Empty;
        }

        /// <summary>
        /// The base call sets Initialized first, so after this call the typed setters write through
        /// to UserMemory.
        /// </summary>
        public override void InitializeUserMemory()
        {
            base.InitializeUserMemory();
            ConfigurationModelToUserMemory();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Declared with new: assigning through a ProgramConfigurationModelBase reference stores
        /// the memory without pulling its values or setting Initialized.
        /// </summary>
        [XmlIgnore]
        public virtual new UserMemory UserMemory
        {
            get { return _userMemory; }
            set
            {
                base.UserMemory = value;
                UserMemoryToConfigurationModel();
                Initialized = true;
                _serializedRegMode = _regMode.ToString();
                _serializedHorsePower = _horsePower.ToString();
                _serializedMode = _opMode.ToString();
                _serializedRotationDirection = _directionOfRotation.ToString();
            }
        }


        [XmlElement(ElementName = "controlMode", IsNullable = false)]
        [SecuredValue]
        public virtual string SerializedRegMode
        {
            get { return _serializedRegMode; }
            set
            {
                _serializedRegMode = value;
                RegulationMode regulationMode;
                // Enum.TryParse ignores case and also accepts numeric strings. A parsed value goes
                // to RegMode, whose setter stops before touching memory until Initialized is true.
                var tryparse = Enum.TryParse(value, true, out regulationMode);
                if (!tryparse) return;
                RegMode = regulationMode;
            }
        }

        [XmlIgnore]
        public virtual RegulationMode RegMode
        {
            get { return _regMode; }
            set
            {
                // Example: before initialization, setting RegMode changes only _regMode, and
                // SerializedRegMode keeps the string it already held.
                _regMode = value;
                if (!Initialized) return;
                UserMemory.RegMode = value;
                _serializedRegMode = _regMode.ToString();
            }
        }

        [XmlElement(ElementName = "pgmvolts")]
        public virtual string Voltage
        {
            get { return _voltage; }
            set
            {
                _voltage = value;
                if (!Initialized) return;
                // A null or empty voltage is kept in the model but never copied into memory.
                if (UserMemory != null && !string.IsNullOrEmpty(value))
                {
                    UserMemory.ProgramExpectedVoltage = value;
                }
            }
        }
        [XmlElement(ElementName = "VSpdRotDir", IsNullable = false)]
        [SecuredValue]
        public virtual string SerializedRotationDirection
        {
            get { return _serializedRotationDirection; }
            set
            {
                _serializedRotationDirection = value;
                if(string.IsNullOrEmpty(_serializedRotationDirection))
                {
                    return;
                }

                RotationDirection dir;
                var tryParse = Enum.TryParse(value, true, out dir);

                if(!tryParse) return;

                // The parsed direction is kept even without memory; it reaches UserMemory only
                // once Initialized is true.
                _directionOfRotation = dir;
                if(!Initialized) return;

                UserMemory.RotationDirection = _directionOfRotation;
            }
        }
        [XmlIgnore]
        public virtual RotationDirection DirectionOfRotation
        {
            get { return _directionOfRotation; }
            set
            {
                // This setter has no Initialized check; without a UserMemory the direction is kept
                // in the model only.
                _directionOfRotation = value;
                _serializedRotationDirection = _directionOfRotation.ToString();
                if (UserMemory != null)
                    UserMemory.RotationDirection = _directionOfRotation;
            }
        }
        [XmlElement(ElementName = "horsepower")]
        public virtual string SerializedHorsePower
        {
            get { return _serializedHorsePower; }
            set
            {
                _serializedHorsePower = value;

                if(string.IsNullOrEmpty(_serializedHorsePower))
                {
                    return;
                }

                HorsePower hp;
                // Like SerializedRegMode, a parsed value goes to HP even with no UserMemory; the
                // HP setter stops before touching memory until Initialized is true.
                var tryparse = Enum.TryParse(value, true, out hp);
                if(tryparse)
                {
                    HP = hp;
                }
            }
        }
        [XmlIgnore]
        public virtual HorsePower HP
        {
            get { return _horsePower; }
            set                                                 
            {
                _horsePower = value;
                if(!Initialized) return;
                UserMemory.Horsepower = value;
                _serializedHorsePower = _horsePower.ToString();
            }
        }
        [XmlElement(ElementName = "operatingMode", IsNullable = false)]
        [SecuredValue]
        public virtual string SerializedMode
        {
            get { return _serializedMode; }
            set
            {
                _serializedMode = value;
                if(string.IsNullOrEmpty(_serializedMode))
                {
                    return;
                }

                OperatingMode opMode;
                var tryParse = Enum.TryParse(value, true, out opMode);
                // A parsed mode is stored in the field only and is not written to memory here.
                if(tryParse)
                {
                    _opMode = opMode;
                }
                else
                {
                    // Fallback for text the enum does not parse: PWM_3P0, in any case, becomes PWM
                    // and goes into memory whenever a UserMemory is set, whatever Initialized is.
                    // Any other unparsed string leaves the mode unchanged.
                    if(string.Equals(value, "PWM_3P0", StringComparison.InvariantCultureIgnoreCase))
                    {
                        _opMode = OperatingMode.PWM;
                        if(UserMemory != null)
                        {
                            UserMemory.OpMode = _opMode;
                        }
                    }
                }
            }
        }
        [XmlIgnore]
        public virtual OperatingMode OpMode
        {
            get { return _opMode; }
            set
            {
                _opMode = value;
                if (!Initialized) return;
                UserMemory.OpMode = value;
                _serializedMode = _opMode.ToString();
            }
        }

        /// <summary>
        /// Resolved from the service locator on first access, then cached in a static field shared
        /// by all instances, so ServiceLocator.Current must be set before that first use.
        /// </summary>
        protected static ILicenseProvider LicenseProvider =>
            _licenseProvider ?? (_licenseProvider = ServiceLocator.Current.GetInstance<ILicenseProvider>());

        #endregion
    }
}
