/*
 * Maps an Outdoor460 program configuration onto a fresh UserMemoryOutdoor460 of its speed layout,
 * as the Ensite service does for its model; any other configuration type gives null.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Outdoor460.Infrastructure.Helpers;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;

namespace DorsaTra.Motors.Outdoor460.BusinessLogic
{
    public class UserMemoryService : Ensite.BusinessLogic.UserMemoryService
    {
        public override UserMemory GetUserMemory(IProgramConfigurationModel model)
        {
            var configurationModel = model as Outdoor460ConfigurationModel;
            return configurationModel == null ? null : Fill(MemoryMapHelper.CreateUserMemory(configurationModel.MaxDiscreteSpeedsSupported),
                configurationModel, configurationModel.BrakingEnabled, configurationModel.InputType, configurationModel.LowSpeedLimit);
        }
    }
}
