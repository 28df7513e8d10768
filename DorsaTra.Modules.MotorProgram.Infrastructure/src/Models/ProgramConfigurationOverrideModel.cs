/*
 * One attribute name and value pair. ProgramConfigurationModel passes each pair, in list order, to
 * UserMemory.Override when it pushes the program into motor memory.
 */
using System;
using System.Xml.Serialization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    [Serializable]
    [XmlRoot("override")]
    public class ProgramConfigurationOverrideModel : IProgramConfigurationOverrideModel
    {
        [XmlElement(ElementName = "attribName", IsNullable = false)]
        [SecuredValue]
        [NotSecuredHigherSchemas]
        public string AttributeName { get; set; }

        [XmlElement(ElementName = "attribValue", IsNullable = false)]
        [SecuredValue]
        [NotSecuredHigherSchemas]
        public string AttributeValue { get; set; }
    }
}
