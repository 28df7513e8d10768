/*
 * One row of a memory map definition. XmlSerializer maps each public property to a child element
 * of the same name, with ID and Parameter given explicitly. The two computed properties are marked
 * XmlIgnore, so they are derived on read and never serialized.
 */
using System;
using System.Xml.Serialization;

using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models.MotorMemory;


namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory {
    [System.Serializable()]
    public class MemoryMapDefinitionEntryBase : IMemoryMapDefinitionEntry {
        private const string PARAMETER_YES_VALUE = "Y";

        [XmlElement("ID")]
        public Int32 Id { get; set; }

        [XmlElement("Parameter")]
        public string Parameter { get; set; }

        public string Parameter_Size { get; set; }

        public string Parameter_Default { get; set; }

        public string Parameter_Default_Hex { get; set; }
        public Int16 Offset_Dec { get; set; }

        public string Offset_Hex { get; set; }

        public string GUI_Customer { get; set; }

        [XmlIgnore()]
        public bool GUICustomer {
            get {
                // Compared after ToUpper, so "y" and "Y" both count as yes. Returns false
                // when GUI_Customer is null, for example when the element
                // was absent.
                return GUI_Customer != null && GUI_Customer.ToUpper() == PARAMETER_YES_VALUE;
            }
        }

        public bool Override { get; set; }

        public string Parameter_Description { get; set; }

        public string GUI_Lab { get; set; }

        public long Internal_Min_Value { get; set; }

        public long Internal_Max_Value { get; set; }

        public decimal External_Min_Value { get; set; }

        public decimal External_Max_Value { get; set; }

        public string Units { get; set; }

        /// <summary>
        /// Gets the type of the parameter.
        /// </summary>
        /// <value>
        /// The type of the parameter.
        /// </value>
        [XmlIgnore()]
        public MemoryDataType ParameterType {
            get {
                // Recomputed from Parameter_Size on each read; nothing is cached.
                return MotorMemoryHelper.ParameterSizeToMemoryDataType(Parameter_Size);
            }
        }

    }
}
