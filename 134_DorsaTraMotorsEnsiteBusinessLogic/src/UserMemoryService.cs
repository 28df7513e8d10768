/*
 * Maps an Ensite program configuration onto a fresh UserMemoryEnsite of its speed layout (voltage,
 * braking, horsepower, operating mode, control input and low speed limit); any other
 * configuration type gives null.
 */
using System;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Helpers;
using DorsaTra.Motors.Ensite.Infrastructure.Models;

namespace DorsaTra.Motors.Ensite.BusinessLogic
{
    public class UserMemoryService : IUserMemoryService
    {
        public UserMemory GetUserMemory(IProgramConfigurationModel model)
        {
            var configurationModel = model as EnsiteConfigurationModel;
            if (configurationModel == null) return null;

            var userMemory = MemoryMapHelper.CreateUserMemory(null, configurationModel.MaxDiscreteSpeedsSupported);

            userMemory.ProgramExpectedVoltage = configurationModel.Voltage;
            userMemory.BrakingOption(string.Equals(configurationModel.BrakingEnabled, "True", StringComparison.CurrentCultureIgnoreCase));
            userMemory.Horsepower = configurationModel.HP;
            userMemory.OpMode = configurationModel.OpMode;
            userMemory.SetControlVoltage(configurationModel.InputType);
            userMemory.LowSpeedLimitFlag(string.Equals(configurationModel.LowSpeedLimit, "True", StringComparison.CurrentCultureIgnoreCase));

            return userMemory;
        }
    }
}
