/*
 * Describes, for XML serialization, the lists of allowed settings for this motor family: each
 * option list is an XmlArray of IdValueText or ControlledText items under the tag names held in
 * the private constants. The constructor creates every collection up front, so a new or
 * deserialized instance never exposes a null list. The XmlIgnore Source properties turn the
 * ControlledText lists into typed values by parsing each item's Text, building a new list on every
 * read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;


namespace DorsaTra.Motors.Outdoor460.Infrastructure.Models
{
    /// <summary>
    /// Serialized with root element metadataConfiguration; public members inherited from
    /// MetadataConfiguration are read from the same element.
    /// </summary>
    [Serializable]
    [XmlRoot("metadataConfiguration")]
    public class Outdoor460MetadataConfiguration : MetadataConfiguration
    {
        private const string _brakingEnabledsXmlTag = "brakingEnableds";
        private const string _brakingEnabledXmlTag = "brakingEnabled";
        private const string _enduraEmulationsXmlTag = "enduraEmulations";
        private const string FREQUENCIES_XML_TAG = "frequencies";
        private const string FREQUENCY_XML_TAG = "frequency";
        private const string _inputTypesXmlTag = "inputTypes";
        private const string _inputTypeXmlTag = "inputType";
        private const string _lowSpeedLimitsXmlTag = "lowSpeedLimits";
        private const string _lowSpeedLimitXmlTag = "lowSpeedLimit";
        private const string _regulationModesXmlTag = "regulationModes";
        private const string _regulationModeXmlTag = "mode";
        /// <summary>
        /// Item tag "mode" is also used by RegulationModes; the two do not clash because each list
        /// sits under its own array element, outputmodes or regulationModes.
        /// </summary>
        private const string _outputModesXmlTag = "outputmodes";
        private const string _outputModesItemXmlTag = "mode";
        private const string _motorOffAtZeroDCXmlTag = "MotorOffAtZeroDCs";
        private const string _motorOffAtZeroDCItemXmlTag = "MotorOffAtZeroDC";

        /// <summary>
        /// The setters are private, so XmlSerializer cannot replace these collections; it adds
        /// array items to the instances made here, which is why every list must exist before
        /// deserialization starts.
        /// </summary>
        public Outdoor460MetadataConfiguration()
        {
            BrakingEnableds = new ObservableCollection<IdValueText>();
            EnduraEmulations = new ObservableCollection<IdValueText>();
            Frequencies = new ObservableCollection<IdValueText>();
            InputTypes = new ObservableCollection<IdValueText>();
            LowSpeedLimits = new ObservableCollection<IdValueText>();
            OffDelaysList = new ObservableCollection<ControlledText>();
            OnDelaysList = new ObservableCollection<ControlledText>();
            OnSlewRatesList = new ObservableCollection<ControlledText>();
            OffSlewRatesList = new ObservableCollection<ControlledText>();
            RotationDirectionsList = new ObservableCollection<ControlledText>();
            RegulationModes = new ObservableCollection<IdValueText>();
            OutputModes = new ObservableCollection<IdValueText>();
            MotorOffAtZeroDC = new ObservableCollection<IdValueText>();
        }

        /// <summary>
        /// The four ControlledText lists that follow carry numbers as text and feed the Source
        /// properties further down.
        /// </summary>
        [XmlArray("offDelaysList")]
        [XmlArrayItem("offDelaysListItem")]
        public ObservableCollection<ControlledText> OffDelaysList { get; private set; }

        [XmlArray("onDelaysList")]
        [XmlArrayItem("onDelaysListItem")]
        public ObservableCollection<ControlledText> OnDelaysList { get; private set; }

        [XmlArray("onSlewRatesList")]
        [XmlArrayItem("onSlewRatesListItem")]
        public ObservableCollection<ControlledText> OnSlewRatesList { get; private set; }

        [XmlArray("offSlewRatesList")]
        [XmlArrayItem("offSlewRatesListItem")]
        public ObservableCollection<ControlledText> OffSlewRatesList { get; private set; }


        [XmlArray(_inputTypesXmlTag)]
        [XmlArrayItem(_inputTypeXmlTag)]
        public ObservableCollection<IdValueText> InputTypes { get; private set; }

        [XmlArray(_brakingEnabledsXmlTag)]
        [XmlArrayItem(_brakingEnabledXmlTag)]
        public ObservableCollection<IdValueText> BrakingEnableds { get; private set; }

        [XmlArray(_lowSpeedLimitsXmlTag)]
        [XmlArrayItem(_lowSpeedLimitXmlTag)]
        public ObservableCollection<IdValueText> LowSpeedLimits { get; private set; }

        [XmlArray(FREQUENCIES_XML_TAG)]
        [XmlArrayItem(FREQUENCY_XML_TAG)]
        public ObservableCollection<IdValueText> Frequencies { get; private set; }

        [XmlArray(_enduraEmulationsXmlTag)]
        [XmlArrayItem("enduraEmulation")]
        public ObservableCollection<IdValueText> EnduraEmulations { get; private set; }
        
        [XmlArray(_regulationModesXmlTag)]
        [XmlArrayItem(_regulationModeXmlTag)]
        public ObservableCollection<IdValueText> RegulationModes { get; private set; }

        [XmlArray(_outputModesXmlTag)]
        [XmlArrayItem(_outputModesItemXmlTag)]
        public ObservableCollection<IdValueText> OutputModes { get; private set; }

        [XmlArray(_motorOffAtZeroDCXmlTag)]
        [XmlArrayItem(_motorOffAtZeroDCItemXmlTag)]
        public ObservableCollection<IdValueText> MotorOffAtZeroDC { get; private set; }

        /// <summary>
        /// Parses each item's Text with Int32.Parse under the current culture, so a null or
        /// non-numeric Text throws and no partial list is returned; for example Texts "0" and "30"
        /// give [0, 30]. A null list yields an empty list, and each read builds a new list, so
        /// changes to the result do not reach OffDelaysList.
        /// </summary>
        [XmlIgnore]
        public IList<int> OffDelaysSource => OffDelaysList == null ? new List<int>() : OffDelaysList.ToList().Select(x => Int32.Parse(x.Text)).ToList();

        /// <summary>
        /// Same parsing and empty-list rules as OffDelaysSource, applied to OnDelaysList; the two
        /// slew rate properties below follow the same pattern.
        /// </summary>
        [XmlIgnore]
        public IList<int> OnDelaysSource => OnDelaysList == null ? new List<int>() : OnDelaysList.ToList().Select(x => Int32.Parse(x.Text)).ToList();

        [XmlIgnore]
        public IList<int> OnSlewRatesSource => OnSlewRatesList == null ? new List<int>() : OnSlewRatesList.ToList().Select(x => Int32.Parse(x.Text)).ToList();

        [XmlIgnore]
        public IList<int> OffSlewRatesSource => OffSlewRatesList == null ? new List<int>() : OffSlewRatesList.ToList().Select(x => Int32.Parse(x.Text)).ToList();

        /// <summary>
        /// Parses each Text to int and casts it to RotationDirection, so Text "1" becomes the enum
        /// value whose underlying number is 1; parse failures throw as in the other Source
        /// properties.
        /// </summary>
        [XmlIgnore]
        public IList<RotationDirection> RotationsDirectionsSource =>
            RotationDirectionsList == null ? new List<RotationDirection>() : RotationDirectionsList.ToList().Select(x => (RotationDirection) int.Parse(x.Text)).ToList();
    }
}
