/*
 * The MPT51's choices for each setting, read from its own metadataConfiguration document
 * (MPT51MetadataConfiguration.bin1): the Ensite lists (delays, input types, braking, low speed
 * limit, endura emulation) plus the regulation and output modes of the airflow families.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Motors.Ensite.Infrastructure.Models;

namespace DorsaTra.Motors.MPT51.Infrastructure.Models
{
    [Serializable]
    [XmlRoot("metadataConfiguration")]
    public class MPT51MetadataConfiguration : EnsiteMetadataConfiguration
    {
        public MPT51MetadataConfiguration()
        {
            RegulationModes = new ObservableCollection<IdValueText>();
            OutputModes = new ObservableCollection<IdValueText>();
        }

        [XmlArray("regulationModes")]
        [XmlArrayItem("mode")]
        public ObservableCollection<IdValueText> RegulationModes { get; private set; }

        [XmlArray("outputmodes")]
        [XmlArrayItem("mode")]
        public ObservableCollection<IdValueText> OutputModes { get; private set; }
    }
}
