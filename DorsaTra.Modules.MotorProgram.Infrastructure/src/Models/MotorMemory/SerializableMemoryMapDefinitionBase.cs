/*
 * Gives the memory map definition the XML shape that XmlSerializer maps: a dataroot root element,
 * entries as vEEdef items inside a vEEdata element, and metadata in a vEEmetadata element. Entry
 * and metadata types stay generic, so each map flavour reuses this layout with its own classes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    [Serializable]
    [XmlRoot("dataroot")]
    public class SerializableMemoryMapDefinitionBase<TMemoryMapDefinitionEntry, TMemoryMapMetaData> : MemoryMapDefinitionBase<TMemoryMapDefinitionEntry, TMemoryMapMetaData>
        where TMemoryMapDefinitionEntry : MemoryMapDefinitionEntryBase
        where TMemoryMapMetaData : MemoryMapMetaDataBase
    {
        /// <summary>
        /// Gets a reference to a collection of definitions to build the memory map
        /// </summary>
        [XmlArray("vEEdata")]
        [XmlArrayItem("vEEdef")]
        public override List<TMemoryMapDefinitionEntry> Entries { get; set; }

        /// <summary>
        /// Gets a reference to meta data about the memory map
        /// </summary>
        [XmlElement("vEEmetadata")]
        public override TMemoryMapMetaData MetaData { get; set; }
    }
}
