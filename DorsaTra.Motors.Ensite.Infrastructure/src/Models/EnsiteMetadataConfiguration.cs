/*
 * Lists the allowed choices for each Ensite setting, as read from a metadataConfiguration XML
 * document. Off and on delays are held as ControlledText items, and input types, braking, low
 * speed limit, frequencies and endura emulation are held as IdValueText items. The constructor
 * creates every collection empty, so a missing XML element leaves an empty list instead of null.
 * Because the setters are private, XmlSerializer fills the existing collections through their
 * getters. The two delay source properties turn the delay text into integers for callers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;

namespace DorsaTra.Motors.Ensite.Infrastructure.Models
{
    [Serializable]
    [XmlRoot("metadataConfiguration")]
    public class EnsiteMetadataConfiguration : MetadataConfiguration
    {
        /// <summary>
        /// These element names feed the XmlArray and XmlArrayItem attributes below, and must match
        /// the XML being read.
        /// </summary>
        private const string _inputTypesXmlTag = "inputTypes";
        private const string _inputTypeXmlTag = "inputType";

        private const string _brakingEnabledsXmlTag = "brakingEnableds";
        private const string _brakingEnabledXmlTag = "brakingEnabled";

        private const string _enduraEmulationsXmlTag = "enduraEmulations";

        private const string _lowSpeedLimitsXmlTag = "lowSpeedLimits";
        private const string _lowSpeedLimitXmlTag = "lowSpeedLimit";

        private const string FREQUENCIES_XML_TAG = "frequencies";
        private const string FREQUENCY_XML_TAG = "frequency";

        /// <summary>
        /// Every collection is created here, because the private setters allow no other code to
        /// assign them.
        /// </summary>
        public EnsiteMetadataConfiguration()
        {
            OffDelaysList = new ObservableCollection<ControlledText>();
            OnDelaysList = new ObservableCollection<ControlledText>();

            InputTypes = new ObservableCollection<IdValueText>();
            BrakingEnableds = new ObservableCollection<IdValueText>();
            LowSpeedLimits = new ObservableCollection<IdValueText>();
            Frequencies = new ObservableCollection<IdValueText>();
            EnduraEmulations = new ObservableCollection<IdValueText>();
        }

        #region Delays

        /// <summary>
        /// Each item's Text must hold an integer for OffDelaysSource, and the same holds for
        /// OnDelaysSource.
        /// </summary>
        [XmlArray("offDelaysList")]
        [XmlArrayItem("offDelaysListItem")]
        public ObservableCollection<ControlledText> OffDelaysList
        {
            get; private set;
        }

        [XmlArray("onDelaysList")]
        [XmlArrayItem("onDelaysListItem")]
        public ObservableCollection<ControlledText> OnDelaysList
        {
            get; private set;
        }

        #endregion

        #region Input Types

        [XmlArray(_inputTypesXmlTag)]
        [XmlArrayItem(_inputTypeXmlTag)]
        public ObservableCollection<IdValueText> InputTypes
        {
            get; private set;
        }

        #endregion

        #region BrakingEnabled

        [XmlArray(_brakingEnabledsXmlTag)]
        [XmlArrayItem(_brakingEnabledXmlTag)]
        public ObservableCollection<IdValueText> BrakingEnableds
        {
            get; private set;
        }

        #endregion

        #region Low Speed Limit

        [XmlArray(_lowSpeedLimitsXmlTag)]
        [XmlArrayItem(_lowSpeedLimitXmlTag)]
        public ObservableCollection<IdValueText> LowSpeedLimits
        {
            get; private set;
        }

        #endregion

        #region Frequency

        [XmlArray(FREQUENCIES_XML_TAG)]
        [XmlArrayItem(FREQUENCY_XML_TAG)]
        public ObservableCollection<IdValueText> Frequencies
        {
            get; private set;
        }

        #endregion

        #region Endura Emulation

        [XmlArray(_enduraEmulationsXmlTag)]
        [XmlArrayItem("enduraEmulation")]
        public ObservableCollection<IdValueText> EnduraEmulations
        {
            get; private set;
        }

        #endregion

        /// <summary>
        /// Builds a new list on every read, so changes to it do not reach OffDelaysList. Items with
        /// text 0, 30 and 60 give [0, 30, 60]. int.Parse throws when an item's text is not an
        /// integer. The ?? covers only a null collection.
        /// </summary>
        [XmlIgnore]
        public IList<int> OffDelaysSource => OffDelaysList?.ToList()
                                                    .Select(x => int.Parse(x.Text))
                                                    .ToList()
                                             ?? new List<int>();

        /// <summary>
        /// Works the same way as OffDelaysSource, over the on delay items.
        /// </summary>
        [XmlIgnore]
        public IList<int> OnDelaysSource => OnDelaysList?.ToList()
                                                    .Select(x => int.Parse(x.Text))
                                                    .ToList()
                                            ??  new List<int>();
    }
}
