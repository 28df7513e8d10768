/*
 * The MPT51's choices for each setting, read from its own metadataConfiguration document
 * (MPT51MetadataConfiguration.bin1): the lists of the airflow families, as
 * Outdoor460MetadataConfiguration holds them (the Ensite lists of delays, input types, braking,
 * low speed limit and endura emulation, plus regulation and output modes, slew rates and
 * motor-off-at-0%-duty choices).
 */
using System;
using System.Xml.Serialization;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;

namespace DorsaTra.Motors.MPT51.Infrastructure.Models
{
    [Serializable]
    [XmlRoot("metadataConfiguration")]
    public class MPT51MetadataConfiguration : Outdoor460MetadataConfiguration
    {
    }
}
