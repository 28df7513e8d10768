/*
 * Generic root for a dataroot file holding two lists of map entries, one under customerParameters
 * and one under specialParameters, each item a mapDef element; T1 picks which entry class the
 * items deserialize into.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    [Serializable]
    [XmlRoot("dataroot")]
    public class MemorySecondaryMemoryMapDefinitionBase<T1> where T1 : MemorySecondaryMemoryMapEntryBase
    {
        [XmlArray("customerParameters"), XmlArrayItem("mapDef")]
        public List<T1> CustomerEntries { get; set; }

        [XmlArray("specialParameters"), XmlArrayItem("mapDef")]
        public List<T1> SpecialEntries { get; set; }
    }
}
