/*
 * Maps an Outdoor460 program configuration onto a fresh UserMemoryOutdoor460 of its speed layout
 * (voltage, braking, horsepower, operating mode, control input and low speed limit); any other
 * configuration type gives null.
 */
using System;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Outdoor460.Infrastructure.Helpers;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;

namespace DorsaTra.Motors.Outdoor460.BusinessLogic
{
    public class UserMemoryService : IUserMemoryService
    {
        public UserMemory GetUserMemory(IProgramConfigurationModel model)
        {
            var configurationModel = model as Outdoor460ConfigurationModel;
            if (configurationModel == null) return null;

            var userMemory = MemoryMapHelper.CreateUserMemory(configurationModel.MaxDiscreteSpeedsSupported);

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
