/*
 * Serializes one motor program as XML under a motorProgram root and keeps its settings in step
 * with the attached user memory. Setting the low-speed flag or either speed demand writes the
 * parsed value straight into that memory through the property setter. This includes the XML reader
 * filling the string elements, so a value set while no memory is attached is only stored, not
 * written. The constructor either builds a fresh default memory and gives it this model's Guid, or
 * adopts a given memory and takes its Guid.
 */
using System;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Motors.EnduraBase.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EnduraPro.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EnduraPro.Infrastructure.Helpers;

namespace DorsaTra.Motors.EnduraPro.Infrastructure.Models {
    [Serializable]
    [XmlRoot("motorProgram")]
    public class EnduraProConfigurationModel : EnduraConfigurationModelBase {
        #region Data members

        private string _serializedVSpdMinDemand;
        private double _vspdMinDemand;
        private string _serializedVSpdMaxDemand;
        private double _vspdMaxDemand;

        /// <summary>
        /// Defaults to the Base64 of the UTF-8 text of true or false, chosen by the license check.
        /// The field is set directly rather than through the property, so this default is never
        /// pushed into user memory.
        /// </summary>
        private string _lowSpeedLimit = (ProgramConfigurationModel.LicenseProvider.IsInternalUse || ProgramConfigurationModel.LicenseProvider.IsLowerSpeedSupported(ProductTypes.EndruaPro)) ? Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(true.ToString())) : Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(false.ToString()));

        #endregion

        #region CTORs

        public EnduraProConfigurationModel() : this(null) {
        }

        public EnduraProConfigurationModel(UserMemoryEnduraPro userMemory) {
            this.Initialize();

            if (userMemory == null) {
                this.UserMemory = Helpers.MemoryMapHelper.CreateUserMemory();
                this.UserMemory.GUID_EE = this.Guid;
            }
            else {
                this.UserMemory = userMemory;
                this.Guid = this.UserMemory.GUID_EE;
            }
        }

        #endregion

        [SecuredValueAttribute]
        [XmlElement(ElementName = "lsFlag")]
        public string LowSpeedLimit {
            get => _lowSpeedLimit;
            set {
                this._lowSpeedLimit = value;

                // Only text that parses as a boolean reaches the memory; any other text is kept as
                // the string alone.
                if (this.UserMemory != null && Boolean.TryParse(value, out var lsFlag))
                    this.UserMemory.LowSpeedLimitFlag(lsFlag);
            }
        }

        [XmlIgnore]
        public UserMemoryEnduraPro UserMemory {
            // Yields null when the base holds memory of another type, which makes the null checks
            // in the setters skip the write.
            get => base.UserMemory as UserMemoryEnduraPro;
            set => base.UserMemory = value;
        }
        #region VSpd

        [SecuredValueAttribute]
        [XmlElement(ElementName = "VSpdMinDemand")]
        public string SerializedVSpdMinDemand {
            get { return this._serializedVSpdMinDemand; }
            set {
                this._serializedVSpdMinDemand = value;
                // The parse uses the current culture; on failure the string is still kept while
                // VSpdMinDemand keeps its previous number.
                if (Double.TryParse(value, out double result)) {
                    this.VSpdMinDemand = result;
                }
            }
        }

        [XmlIgnore]
        public double VSpdMinDemand {
            get { return this._vspdMinDemand; }
            set {
                this._vspdMinDemand = value;
                // The cast to short drops the fraction, so a demand of 12.7 is written to memory
                // as 12.
                this.UserMemory?.PwmDemand(PWMDemandLevel.MinDemand, (short)value);
            }
        }

        [SecuredValueAttribute]
        [XmlElement(ElementName = "VSpdMaxDemand")]
        public string SerializedVSpdMaxDemand {
            get { return this._serializedVSpdMaxDemand; }
            set {
                this._serializedVSpdMaxDemand = value;
                // Same rule as the minimum: an unparsable string is stored but the numeric demand
                // and the memory are left unchanged.
                if (Double.TryParse(value, out double result)) {
                    this.VSpdMaxDemand = result;
                }
            }
        }

        [XmlIgnore]
        public double VSpdMaxDemand {
            get { return this._vspdMaxDemand; }
            set {
                this._vspdMaxDemand = value;
                this.UserMemory?.PwmDemand(PWMDemandLevel.MaxDemand, (short)value);
            }
        }
        #endregion
    }
}
