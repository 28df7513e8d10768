/*
 * Returns program metadata either as the raw IMetadataConfiguration or already converted into a
 * ProgramConfigurationModel.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic
{
    public interface IConfigurationBusinessLogic
    {
        IMetadataConfiguration GetMetadataConfiguration();
        ProgramConfigurationModel GetMetaDataAsConfigurationModel();
    }
}
