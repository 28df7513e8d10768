/*
 * Generic base for memory map definitions read with XmlSerializer. It takes the root's generated
 * attribute and declares Entries and MetaData as ignored virtual members, so each subclass
 * overrides them with its own element names. T1 and T2 restrict entries and metadata to the shared
 * base types.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;


namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    [System.Serializable()]
    [XmlRoot("dataroot")]
    public class MemoryMapDefinitionBase<T1, T2>
        where T1 : MemoryMapDefinitionEntryBase
        where T2 : MemoryMapMetaDataBase
    {

        /// <summary>
        /// Gets or sets the generated.
        /// </summary>
        /// <value>
        /// The generated.
        /// </value>
        [XmlAttribute("generated")]
        public string Generated { get; set; }


        /// <summary>
        /// Gets or sets the entries.
        /// </summary>
        /// <value>
        /// The entries.
        /// </value>
        [XmlIgnore()]
        public virtual List<T1> Entries { get; set; }


        /// <summary>
        /// Gets or sets the meta data.
        /// </summary>
        /// <value>
        /// The meta data.
        /// </value>
        [XmlIgnore()]
        public virtual T2 MetaData { get; set; }
    }
}
