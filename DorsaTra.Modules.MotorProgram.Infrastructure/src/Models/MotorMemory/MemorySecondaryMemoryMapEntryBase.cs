/*
 * One mapDef row that pairs a main-memory parameter with a secondary-memory parameter and a size
 * string.
 */
using System;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using System.Xml.Serialization;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    [Serializable]
    [XmlRoot("mapDef")]
    public class MemorySecondaryMemoryMapEntryBase
    {
        [XmlElement("vEE_Parameter")]
        public string MemoryParameter { get; set; }

        [XmlElement("sEE_Parameter")]
        public string SecondaryMemoryParameter { get; set; }

        [XmlElement("Parameter_Size")]
        public string ParameterSize { get; set; }

        /// <summary>
        /// Computed from ParameterSize through MotorMemoryHelper on every read, and kept out of
        /// serialization by XmlIgnore.
        /// </summary>
        [XmlIgnore]
        public MemoryDataType ParameterType => MotorMemoryHelper.ParameterSizeToMemoryDataType(ParameterSize);
    }
}
