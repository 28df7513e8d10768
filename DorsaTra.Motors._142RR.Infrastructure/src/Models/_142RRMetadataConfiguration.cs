/*
 * Holds the option lists for a 142RR motor, which XmlSerializer fills from a metadataConfiguration
 * XML document, and turns the numeric ones into typed lists for selection. Attributes bind the raw
 * IdValueText and ControlledText lists to XML elements. The XmlIgnore source properties then parse
 * each entry's Text into an int or a RotationDirection every time they are read. The constructor
 * must run first so each collection exists before deserialization adds items to it.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace DorsaTra.Motors._142RR.Infrastructure.Models
{
    /// <summary>
    /// The 142RR implementation of the MetadataConfiguration.
    /// </summary>
    [Serializable]
    [XmlRootAttribute("metadataConfiguration")]
    public class _142RRMetadataConfiguration : MetadataConfiguration
    {
        #region Xml Tags

        private const string _regulationModesXmlTag = "regulationModes";
        /// <summary>
        /// Regulation modes and output modes both use "mode" as the item tag; this works because
        /// each array sits under its own parent element.
        /// </summary>
        private const string _regulationModesItemXmlTag = "mode";

        private const string _outputModesXmlTag = "outputmodes";
        private const string _outputModesItemXmlTag = "mode";

        private const string _brakingEnabledsXmlTag = "brakingEnableds";
        private const string _brakingEnabledXmlTag = "brakingEnabled";

        #endregion

        #region Constructor

        /// <summary>
        /// The default constructor for interfacing to the internal configuration metadata for 142RR motors.
        /// </summary>
        public _142RRMetadataConfiguration()
            : base()
        {
            // Every collection is created here because the setters are private. XmlSerializer
            // cannot assign a new collection through them, so it adds parsed items to these
            // instances. When an element is absent from the XML, its list stays empty rather than
            // null.
            RegulationModes = new ObservableCollection<IdValueText>();
            OutputModes = new ObservableCollection<IdValueText>();
            OffDelaysList = new ObservableCollection<ControlledText>();
            OnDelaysList = new ObservableCollection<ControlledText>();
            BrakingOptions = new ObservableCollection<IdValueText>();
            OnSlewRatesList = new ObservableCollection<ControlledText>();
            OffSlewRatesList = new ObservableCollection<ControlledText>();
            RotationDirectionsList = new ObservableCollection<ControlledText>();
        }

        #endregion

        #region Serialized Source Lists

        /// <summary>
        /// Serialized form of the RegulationModes.  Ex. Speed
        /// </summary>
        [XmlArray(_regulationModesXmlTag)]
        [XmlArrayItem(_regulationModesItemXmlTag)]
        public ObservableCollection<IdValueText> RegulationModes { get; private set; }

        /// <summary>
        /// Serialized form of the OutputModes.  Ex. 50 Percent
        /// </summary>
        [XmlArray(_outputModesXmlTag)]
        [XmlArrayItem(_outputModesItemXmlTag)]
        public ObservableCollection<IdValueText> OutputModes { get; private set; }

        /// <summary>
        /// Serialized form of the OffDelay ports.  Ex. 200
        /// </summary>
        [XmlArray("offDelaysList")]
        [XmlArrayItem("offDelaysListItem")]
        public ObservableCollection<ControlledText> OffDelaysList { get; private set; }

        /// <summary>
        /// Serialized form of the OnDelay ports.  Ex. 200
        /// </summary>
        [XmlArray("onDelaysList")]
        [XmlArrayItem("onDelaysListItem")]
        public ObservableCollection<ControlledText> OnDelaysList { get; private set; }

        /// <summary>
        /// Serialized form of the OnSlewRates ports.
        /// </summary>
        [XmlArray("onSlewsList")]
        [XmlArrayItem("onSlewsListItem")]
        public ObservableCollection<ControlledText> OnSlewRatesList { get; private set; }

        /// <summary>
        /// Serialized form of the OffSlewRates ports.
        /// </summary>
        [XmlArray("offSlewsList")]
        [XmlArrayItem("offSlewsListItem")]
        public ObservableCollection<ControlledText> OffSlewRatesList { get; private set; }

        /// <summary>
        /// Serialized form of the BrakingOptions ports.
        /// </summary>
        [XmlArray(_brakingEnabledsXmlTag)]
        [XmlArrayItem(_brakingEnabledXmlTag)]
        public ObservableCollection<IdValueText> BrakingOptions { get; private set; }

        #endregion

        #region Source Lists

        /// <summary>
        /// The list of Off Delays (as ints) that the user can choose from.
        /// </summary>
        [XmlIgnore]
        public IList<int> OffDelaysSource
        {
            // Builds a fresh list on every read, so editing the returned list never changes
            // OffDelaysList; entries with Text "200" and "500" give [200, 500] in XML order.
            get
            {
                // A null collection yields an empty list instead of throwing.
                if (OffDelaysList == null)
                    return new List<int>();

                // int.Parse throws FormatException on text that isn't a whole number and
                // OverflowException outside Int32's range, so one bad metadata entry makes the
                // whole getter fail.
                return OffDelaysList.ToList().Select(x => { return int.Parse(x.Text); }).ToList();
            }
        }

        /// <summary>
        /// The list of On Delays (as ints) that the user can choose from.
        /// </summary>
        [XmlIgnore]
        public IList<int> OnDelaysSource
        {
            // Same conversion as OffDelaysSource, applied to OnDelaysList.
            get
            {
                if (OnDelaysList == null)
                    return new List<int>();

                return OnDelaysList.ToList().Select(x => { return int.Parse(x.Text); }).ToList();
            }
        }

        /// <summary>
        /// The list of On Slew Rates (as ints) that the user can choose from.
        /// </summary>
        [XmlIgnore]
        public IList<int> OnSlewRatesSource
        {
            // Same conversion as OffDelaysSource, applied to OnSlewRatesList.
            get
            {
                if (OnSlewRatesList == null)
                    return new List<int>();

                return OnSlewRatesList.ToList().Select(x => { return int.Parse(x.Text); }).ToList();
            }
        }

        /// <summary>
        /// The list of Off Slew Rates (as ints) that the user can choose from.
        /// </summary>
        [XmlIgnore]
        public IList<int> OffSlewRatesSource
        {
            // Same conversion as OffDelaysSource, applied to OffSlewRatesList.
            get
            {
                if (OffSlewRatesList == null)
                    return new List<int>();

                return OffSlewRatesList.ToList().Select(x => { return int.Parse(x.Text); }).ToList();
            }
        }

        /// <summary>
        /// The list of RotationDirections that the user can choose from.
        /// </summary>
        [XmlIgnore]
        public IList<RotationDirection> RotationsDirectionsSource
        {
            get
            {
                if (RotationDirectionsList == null)
                    return new List<RotationDirection>();

                // Each Text is parsed as an int and cast to RotationDirection. The cast does not
                // check the value, so a number with no named member still passes through, while
                // non-numeric text throws as in the other getters.
                return RotationDirectionsList.ToList().Select(x => { return (RotationDirection)int.Parse(x.Text); }).ToList();
            }
        }

        #endregion
    }
}
