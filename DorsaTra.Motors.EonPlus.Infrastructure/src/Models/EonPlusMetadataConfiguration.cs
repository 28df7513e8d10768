/*
 * Holds the option lists for one motor line, each a list of id/value/text items, read from or
 * written to XML under a metadataConfiguration root. It adds regulation modes, frequencies and
 * output modes to the shared MetadataConfiguration. The constants supply each list's XML element
 * names, and the constructor creates every list before any serializer or caller fills it.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;

namespace DorsaTra.Motors.EonPlus.Infrastructure.Models
{
  /// <summary>
  /// Model object that holds collection metadata.
  /// </summary>
  [Serializable]
  [XmlRoot("metadataConfiguration")]
  public class EonPlusMetadataConfiguration : MetadataConfiguration
  {
    #region Fields
    /// <summary>
    /// Regulation modes and output modes both name their items "mode", so only the parent element
    /// (regulationModes or outputmodes) tells them apart. XML names are case-sensitive, so these
    /// tags must match the file's spelling exactly.
    /// </summary>
    const string _regulationModesXmlTag = "regulationModes";
    const string _regulationModesItemXmlTag = "mode";

    const string FREQUENCIES_XML_TAG = "frequencies";
    const string FREQUENCY_XML_TAG = "frequency";

    const string _outputModesXmlTag = "outputmodes";
    const string _outputModesItemXmlTag = "mode";
    #endregion

    #region Constructor
    /// <summary>
    /// Default constructor
    /// </summary>
    public EonPlusMetadataConfiguration()
    {
      // The setters are private, so callers can fill these lists but never replace them, and
      // creating them here means no caller ever sees a null list.
      this.RegulationModes = new ObservableCollection<IdValueText>();
      this.Frequencies = new ObservableCollection<IdValueText>();
      this.OutputModes = new ObservableCollection<IdValueText>();
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets the collection of Regultion Modes for EON+
    /// </summary>
    [XmlArray(_regulationModesXmlTag)]
    [XmlArrayItem(_regulationModesItemXmlTag)]
    public ObservableCollection<IdValueText> RegulationModes { get; private set; }

    /// <summary>
    /// Gets the collection of Frequencies.
    /// </summary>
    [XmlArray(FREQUENCIES_XML_TAG)]
    [XmlArrayItem(FREQUENCY_XML_TAG)]
    public ObservableCollection<IdValueText> Frequencies { get; private set; }

    /// <summary>
    /// Gets the collection of Output Modes for EON+.
    /// </summary>
    [XmlArray(_outputModesXmlTag)]
    [XmlArrayItem(_outputModesItemXmlTag)]
    public ObservableCollection<IdValueText> OutputModes { get; private set; }
    #endregion
  }
}
