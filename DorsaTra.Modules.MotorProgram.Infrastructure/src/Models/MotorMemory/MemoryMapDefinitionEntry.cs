/*
 * A memory map entry with three extra default-value strings, filled by XmlSerializer from child
 * elements of the same names.
 */
using System;

using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;


namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory {
    [System.Serializable()]
    public class MemoryMapDefinitionEntry : MemoryMapDefinitionEntryBase {
        public string Parameter_Default_1_3 { get; set; }
        public string Parameter_Default_1_2 { get; set; }
        public string Parameter_Default_3_4 { get; set; }

        public MemoryMapDefinitionEntry() {
        }
    }
}
