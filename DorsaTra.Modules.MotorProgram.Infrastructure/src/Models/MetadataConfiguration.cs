/*
 * Receives the option lists read from the metadata XML: configuration modes, modes, voltages,
 * horsepower ranges, rotation directions and emails. The setters are not public, so XmlSerializer
 * fills each list through its getter by adding items. For that reason the constructor must create
 * every collection before deserialization starts. The collections are observable, so later
 * additions raise change notifications.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    /// <summary>
    /// Meta-data configuration defines parameters loaded at runtime from xml meta-data
    /// in regards to Ensite
    /// </summary>
    [System.Serializable]
    [XmlRoot(Constants.META_DATA_CONFIGURATION_XML_TAG)]
    public class MetadataConfiguration : IMetadataConfiguration
    {
        /// <summary>
        /// Tag names for the delay, slew-rate and slew lists. They are protected and therefore
        /// visible to derived configurations; only the rotation-direction pair is used in this
        /// class.
        /// </summary>
        protected const string OffDelaysListXmlTag = "offDelaysList";

        protected const string OffDelaysListItemXmlTag = "offDelaysListItem";

        protected const string OnDelaysListXmlTag = "onDelaysList";

        protected const string OnDelaysListItemXmlTag = "onDelaysListItem";

        protected const string OnSlewRatesListXmlTag = "onSlewRatesList";

        protected const string OnSlewRatesListItemXmlTag = "onSlewRatesListItem";

        protected const string OffSlewRatesListXmlTag = "offSlewRatesList";

        protected const string OffSlewRatesListItemXmlTag = "offSlewRatesListItem";

        protected const string RotationDirectionsListXmlTag = "rotationDirectionsList";

        protected const string RotationDirectionsListItemXmlTag = "rotationDirectionsListItem";

        protected const string OffSlewsListXmlTag = "offSlewsList";

        protected const string OffSlewsListItemXmlTag = "offSlewsListItem";

        protected const string OnSlewsListXmlTag = "onSlewsList";

        protected const string OnSlewsListItemXmlTag = "onSlewsListItem";

        /// <summary>
        /// Private tag names for the lists below. MODE_XML_TAG names the items of both ConfigModes
        /// and Modes, which differ only in their wrapper elements, configModes and modes.
        /// </summary>
        private const string CONFIG_MODES_XML_TAG = "configModes";

        private const string MODES_XML_TAG = "modes";

        private const string MODE_XML_TAG = "mode";

        private const string VOLTAGES_XML_TAG = "voltages";

        private const string VOLTAGE_XML_TAG = "voltage";

        private const string HORSEPOWERS_XML_TAG = "horsepowers";

        private const string HORSEPOWER_XML_TAG = "horsepower";

        private const string DIRECTION_OF_ROTATIONS_XML_TAG = "directionOfRotations";

        private const string DIRECTION_OF_ROTATION_XML_TAG = "directionOfRotation";

        private const string EMAILS_XML_TAG = "emails";

        private const string EMAIL_XML_TAG = "email";

        public MetadataConfiguration()
        {
            ConfigModes = new ObservableCollection<IdValueText>();
            Modes = new ObservableCollection<IdValueText>();
            Voltages = new ObservableCollection<IdValueText>();
            // Horsepower entries are HorsepowerRange items, so each one also carries min and max
            // attributes.
            Horsepowers = new ObservableCollection<HorsepowerRange>();
            DirectionOfRotations = new ObservableCollection<IdValueText>();
            Emails = new ObservableCollection<IdValueText>();
            // Holds ControlledText items and is separate from DirectionOfRotations. Each list is
            // filled only from its own tag.
            RotationDirectionsList = new ObservableCollection<ControlledText>();
        }

        /// <summary>
        /// Gets or sets config modes
        /// </summary>
        [XmlArray(CONFIG_MODES_XML_TAG), XmlArrayItem(MODE_XML_TAG)]
        public ObservableCollection<IdValueText> ConfigModes { get; private set; }

        /// <summary>
        /// Gets or sets modes
        /// </summary>
        [XmlArray(MODES_XML_TAG), XmlArrayItem(MODE_XML_TAG)]
        public ObservableCollection<IdValueText> Modes { get; private set; }

        /// <summary>
        /// Gets or sets voltages
        /// </summary>
        [XmlArray(VOLTAGES_XML_TAG), XmlArrayItem(VOLTAGE_XML_TAG)]
        public ObservableCollection<IdValueText> Voltages { get; private set; }

        /// <summary>
        /// Gets or sets horsepowers
        /// </summary>
        [XmlArray(HORSEPOWERS_XML_TAG), XmlArrayItem(HORSEPOWER_XML_TAG)]
        public ObservableCollection<HorsepowerRange> Horsepowers { get; private set; }

        /// <summary>
        /// Gets or sets direction of rotation
        /// </summary>
        [XmlArray(DIRECTION_OF_ROTATIONS_XML_TAG), XmlArrayItem(DIRECTION_OF_ROTATION_XML_TAG)]
        public ObservableCollection<IdValueText> DirectionOfRotations { get; private set; }

        /// <summary>
        /// Gets or sets emails
        /// </summary>
        [XmlArray(EMAILS_XML_TAG), XmlArrayItem(EMAIL_XML_TAG)]
        public ObservableCollection<IdValueText> Emails { get; private set; }

        /// <summary>
        /// The setter is protected, so a derived class can replace the list. The XML reader still
        /// fills the instance created in the constructor.
        /// </summary>
        [XmlArray(RotationDirectionsListXmlTag), XmlArrayItem(RotationDirectionsListItemXmlTag)]
        public ObservableCollection<ControlledText> RotationDirectionsList { get; protected set; }
    }
}
