/*
 * Holds the EonC option lists read from the metadataConfiguration XML (EonCMetadataConfiguration.bin1):
 * regulation modes, output modes, braking options and the off-delay list, on top of the shared
 * MetadataConfiguration lists. The constructor creates every list before the serializer fills it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;

namespace DorsaTra.Motors.EonC.Infrastructure.Models
{
    [Serializable]
    [XmlRoot("metadataConfiguration")]
    public class EonCMetadataConfiguration : MetadataConfiguration
    {
        public EonCMetadataConfiguration()
        {
            RegulationModes = new ObservableCollection<IdValueText>();
            OutputModes = new ObservableCollection<IdValueText>();
            BrakingOptions = new ObservableCollection<IdValueText>();
            OffDelaysList = new ObservableCollection<ControlledText>();
        }

        [XmlArray("regulationModes")]
        [XmlArrayItem("mode")]
        public ObservableCollection<IdValueText> RegulationModes { get; private set; }

        [XmlArray("outputmodes")]
        [XmlArrayItem("mode")]
        public ObservableCollection<IdValueText> OutputModes { get; private set; }

        [XmlArray("brakingEnableds")]
        [XmlArrayItem("brakingEnabled")]
        public ObservableCollection<IdValueText> BrakingOptions { get; private set; }

        [XmlArray("offDelaysList")]
        [XmlArrayItem("offDelaysListItem")]
        public ObservableCollection<ControlledText> OffDelaysList { get; private set; }

        [XmlIgnore]
        public IList<int> OffDelaysSource => OffDelaysList?.Select(x => int.Parse(x.Text)).ToList() ?? new List<int>();
    }
}
