/*
 * Builds the XML-serializable application record from a user memory, a motor type or a motor
 * application description. Each constructor sets the product type, starts an empty program list
 * and sets the string fields to empty strings, so a new record writes empty elements instead of
 * nil ones.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    [System.Serializable]
    [XmlRoot(Constants.APPLICATION_ROOT_ELEMENT)]
    public class ApplicationDataModel : ApplicationDataModelBase
    {
        /// <summary>
        /// XmlSerializer needs this constructor. It leaves every string and the program list null
        /// until deserialization fills them.
        /// </summary>
        public ApplicationDataModel()
        {
        }
        public ApplicationDataModel(UserMemory userMemory)
        {
            MotorProductType = (int)userMemory.MotorProductType;
            ProgramConfigurations = new List<ProgramConfigurationModel>();
            Customer = string.Empty;
            Filter = string.Empty;
            Notes = string.Empty;
            RMP = string.Empty;
            SchemaVersion = string.Empty;
            Version = string.Empty;
        }
        public ApplicationDataModel(MotorType motor)
        {
            MotorProductType = motor.TypeIdentifier;
            ProgramConfigurations = new List<ProgramConfigurationModel>();
            Customer = string.Empty;
            Filter = string.Empty;
            Notes = string.Empty;
            RMP = string.Empty;
            SchemaVersion = string.Empty;
            Version = string.Empty;
        }
        /// <summary>
        /// Only this overload copies Notes and Name. Name is not written to XML, so it exists only
        /// in memory.
        /// </summary>
        public ApplicationDataModel(MotorApplicationInformation motorApplication)
        {
            MotorProductType = motorApplication.MotorType.TypeIdentifier;
            ProgramConfigurations = new List<ProgramConfigurationModel>();
            Customer = string.Empty;
            Filter = string.Empty;
            Notes = motorApplication.Notes;
            RMP = string.Empty;
            SchemaVersion = string.Empty;
            Version = string.Empty;
            Name = motorApplication.Name;

        }
    }
}
