/*
 * The MPT51's choices for each setting, read from its own metadataConfiguration document
 * (MPT51MetadataConfiguration.bin1): the Ensite lists (delays, input types, braking, low speed
 * limit, endura emulation) plus the regulation and output modes, slew rates and motor-off-at-0%-duty
 * choices of the airflow families (as Outdoor460MetadataConfiguration lists them).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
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
            OnSlewRatesList = new ObservableCollection<ControlledText>();
            OffSlewRatesList = new ObservableCollection<ControlledText>();
            MotorOffAtZeroDC = new ObservableCollection<IdValueText>();
        }

        [XmlArray("regulationModes")]
        [XmlArrayItem("mode")]
        public ObservableCollection<IdValueText> RegulationModes { get; private set; }

        [XmlArray("outputmodes")]
        [XmlArrayItem("mode")]
        public ObservableCollection<IdValueText> OutputModes { get; private set; }

        [XmlArray("onSlewRatesList")]
        [XmlArrayItem("onSlewRatesListItem")]
        public ObservableCollection<ControlledText> OnSlewRatesList { get; private set; }

        [XmlArray("offSlewRatesList")]
        [XmlArrayItem("offSlewRatesListItem")]
        public ObservableCollection<ControlledText> OffSlewRatesList { get; private set; }

        [XmlArray("MotorOffAtZeroDCs")]
        [XmlArrayItem("MotorOffAtZeroDC")]
        public ObservableCollection<IdValueText> MotorOffAtZeroDC { get; private set; }

        [XmlIgnore]
        public IList<int> OnSlewRatesSource => OnSlewRatesList.Select(x => int.Parse(x.Text)).ToList();

        [XmlIgnore]
        public IList<int> OffSlewRatesSource => OffSlewRatesList.Select(x => int.Parse(x.Text)).ToList();

        [XmlIgnore]
        public IList<RotationDirection> RotationsDirectionsSource => RotationDirectionsList.Select(x => (RotationDirection)int.Parse(x.Text)).ToList();
    }
}
