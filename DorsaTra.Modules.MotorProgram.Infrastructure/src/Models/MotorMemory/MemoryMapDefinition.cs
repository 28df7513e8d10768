/*
 * Concrete XML shape of a memory map definition: a dataroot root holding vEEdef items under
 * vEEdata and one vEEmetadata element, supplied by overriding the members the base class ignores.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory {
    [System.Serializable()]
    [XmlRoot("dataroot")]
    /// <summary>
    /// For reading the CPF
    /// </summary>
    public class MemoryMapDefinition : MemoryMapDefinitionBase<MemoryMapDefinitionEntry, MemoryMapMetaData> {
        // The DefinitionType of host-report (diagnostic) entries of a secondary map.
        public const string HostReport = "HostReport";

        [XmlArray("vEEdata")]
        [XmlArrayItem("vEEdef")]
        public override List<MemoryMapDefinitionEntry> Entries { get; set; }

        [XmlElement("vEEmetadata")]
        public override MemoryMapMetaData MetaData { get; set; }

        public MemoryMapDefinition() {
        }
    }
}
