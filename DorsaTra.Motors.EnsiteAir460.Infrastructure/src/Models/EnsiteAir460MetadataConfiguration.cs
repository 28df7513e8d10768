/*
 * The EnsiteAir460's choices for each setting, read from its own metadataConfiguration document;
 * the lists are those of the Ensite metadata (delays, input types, braking, low speed limit,
 * frequencies, endura emulation) on top of the common ones.
 */
using System;
using System.Xml.Serialization;
using DorsaTra.Motors.Ensite.Infrastructure.Models;

namespace DorsaTra.Motors.EnsiteAir460.Infrastructure.Models
{
    [Serializable]
    [XmlRoot("metadataConfiguration")]
    public class EnsiteAir460MetadataConfiguration : EnsiteMetadataConfiguration
    {
    }
}
