/*
 * Holds the descriptive fields every motor program shares and maps them to XML: identifiers, name,
 * notes, labels, part numbers, publication status, edit stamp and overrides. Paired fields are
 * kept in step. Setting PublicationStatus or PublicationStatusString updates the other through the
 * enum's descriptions, and setting LastEdited rewrites the serialized timestamp. Initialize gives
 * every field a non-null starting value and clears Initialized, and InitializeUserMemory sets it;
 * derived models consult it before writing to motor memory.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Common.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Utilities.LegacyLabelConverter;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    [Serializable]
    [XmlRoot("motorProgram")]
    public abstract class ProgramConfigurationModelBase : ModelBindableBase, IProgramConfigurationModel
    {
        #region Fields

        /// <summary>
        /// False from Initialize until InitializeUserMemory or a derived setter sets it; derived
        /// setters skip memory writes while it is false.
        /// </summary>
        protected bool Initialized;

        [XmlIgnore] private string _publicationStatusString;
        [XmlIgnore] private MotorProgramPublicationStatus _publicationStatus;

        private DateTime _lastEdited;

        private string _factoryLabel;

        protected UserMemory _userMemory;
        [XmlIgnore] private ILegacyLabelConverter _legacyLabelConverter;

        #endregion

        #region Methods

        /// <summary>
        /// Id and Guid each come from a separate Guid.NewGuid call. Every string starts empty
        /// rather than null, which is what Validate checks. Setting FactoryLabel to empty skips the
        /// label converter, so this method never touches the service locator.
        /// </summary>
        public virtual void Initialize()
        {
            Initialized = false;
            Id = Guid.NewGuid().ToString();
            Name = string.Empty;
            Guid = System.Guid.NewGuid();
            Notes = string.Empty;

            DistributorLabel = string.Empty;
            EditedBy = string.Empty;
            FactoryLabel = string.Empty;

            PartNumber = string.Empty;
            RegalPartNumber = string.Empty;

            PublicationStatus = MotorProgramPublicationStatus.Unpublished;

            LastEdited = DateTime.Now;

            Overrides = new List<ProgramConfigurationOverrideModel>();
        }

        public virtual void InitializeUserMemory()
        {
            Initialized = true;
        }

        /// <summary>
        /// Passes only when every string property is non-null; Initialize satisfies this, so a
        /// failure means a null was assigned afterwards.
        /// </summary>
        public virtual bool Validate()
        {
            var validId = this.Id != null ? true : false;
            var validName = this.Name != null ? true : false;
            var validNotes = this.Notes != null ? true : false;
            var validDistributorLabel = this.DistributorLabel != null ? true : false;
            var validEditedBy = this.EditedBy != null ? true : false;
            var validFactoryLabel = this.FactoryLabel != null ? true : false;
            var validPartNumber = this.PartNumber != null ? true : false;
            var validRegalPartNumber = this.RegalPartNumber != null ? true : false;
            var validLastEdited = this.LastEdited != null ? true : false;

            return validId && validName && validNotes && validDistributorLabel && validEditedBy &&
                      validFactoryLabel && validPartNumber && validRegalPartNumber && validLastEdited;
        }

        #endregion

        #region Properties

        [XmlAttribute("ui_id")]
        public string Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlElement("guid", IsNullable = false)]
        public Guid Guid { get; set; }

        [XmlElement("publicationStatus", IsNullable = false)]
        public string PublicationStatusString
        {
            get { return _publicationStatusString; }
            set
            {
                _publicationStatusString = value;
                // FromDescription maps the XML text back to the enum through its description; the
                // raw string is kept either way.
                _publicationStatus = EnumUtils<MotorProgramPublicationStatus>.FromDescription(value);
            }
        }

        [XmlIgnore]
        public MotorProgramPublicationStatus PublicationStatus
        {
            get { return _publicationStatus; }
            set
            {
                _publicationStatus = value;
                _publicationStatusString = EnumUtils<MotorProgramPublicationStatus>.GetDescription(value);
            }
        }

        [XmlIgnore]
        public DateTime LastEdited
        {
            get { return _lastEdited; }
            set
            {
                _lastEdited = value;
                // Example: a time of 2:05:09 PM gives the short date in the current culture, a
                // space, then 14:05:09. SerializedLastEdited is never parsed back, so reading XML
                // leaves LastEdited at the value Initialize gave it.
                SerializedLastEdited = _lastEdited.ToShortDateString() + " " + _lastEdited.ToString("HH:mm:ss");
            }
        }

        [XmlElement("editedBy", IsNullable = true)]
        public string EditedBy { get; set; }

        [XmlElement("lastEdited")]
        public string SerializedLastEdited { get; set; }

        [XmlElement("notes", IsNullable = true)]
        public string Notes { get; set; }

        [XmlElement("labelDesign", IsNullable = true)]
        [SecuredValue]
        [NotSecuredHigherSchemas]
        public string FactoryLabel
        {
            get { return _factoryLabel; }
            set
            {
                _factoryLabel = value;
                // A null value is stored as is. Text containing
                // DefaultLabelDesign is replaced by whatever the legacy label converter returns
                // for it, and the converter is resolved on this first use.
                if (value != null && value.Contains("DefaultLabelDesign"))
                {
                    _factoryLabel = this.LabelConverter.GetLabel(value);
                }
            }
        }

        [XmlElement("labelDistDesign", IsNullable = true)]
        [SecuredValue]
        [NotSecuredHigherSchemas]
        public string DistributorLabel { get; set; }

        [XmlElement("oemprtnbr", IsNullable = true)]
        public string PartNumber { get; set; }

        [XmlElement("rpnbr", IsNullable = true)]
        public string RegalPartNumber { get; set; }

        [XmlArray("overrides"), XmlArrayItem("override")]
        [SecuredValue]
        [NotSecuredHigherSchemas]
        public List<ProgramConfigurationOverrideModel> Overrides { get; set; }

        [XmlIgnore]
        [NotSecuredValue]
        public UserMemory UserMemory
        {
            get { return _userMemory; }
            set { _userMemory = value; }
        }

        /// <summary>
        /// Copies this model's Guid into the memory image and sets GuidAutoUpdateAllowed; it does
        /// nothing when no UserMemory is assigned.
        /// </summary>
        public void ResetUserMemoryGuid()
        {
            if (UserMemory!= null)
            {
                UserMemory.GUID_EE = this.Guid;
                UserMemory.GuidAutoUpdateAllowed = true;
            }
        }

        [XmlIgnore]
        protected ILegacyLabelConverter LabelConverter
        {
            // Resolved from the service locator once per instance, then reused.
            get { return _legacyLabelConverter ?? (_legacyLabelConverter = ServiceLocator.Current.GetInstance<ILegacyLabelConverter>()); }
        }


        #endregion
    }
}
