/*
 * Concrete metadata type that adds nothing to its base; its root element is named vEEmetadata when
 * serialized on its own.
 */
using System;

using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;


namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory {
    [System.Serializable()]
    [System.Xml.Serialization.XmlRootAttribute("vEEmetadata")]
    public class MemoryMapMetaData : MemoryMapMetaDataBase {

        public MemoryMapMetaData() {
        }
    }
}
