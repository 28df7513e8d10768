/*
 * Maps one program configuration onto a fresh UserMemory, accepting only the EnsiteAir460
 * configuration type; the memory is sized by the model's maximum discrete speeds, then filled
 * field by field and returned.
 */
using System;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Helpers;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;

namespace DorsaTra.Motors.EnsiteAir460.BusinessLogic
{
    public class UserMemoryService : IUserMemoryService
    {
        public UserMemory GetUserMemory(IProgramConfigurationModel model)
        {
            var configurationModel = model as EnsiteAir460ConfigurationModel;
            // Null or any other configuration type returns null rather than throwing, so callers
            // must check the result.
            if (configurationModel == null) return null;

            // The explicit cast throws InvalidCastException if the helper returns another memory
            // type.
            var userMemory = (UserMemory)MemoryMapHelper.CreateUserMemory(null, configurationModel.MaxDiscreteSpeedsSupported);

            userMemory.ProgramExpectedVoltage = configurationModel.Voltage;
            // Braking is on only for the text "True" in any letter case; null, empty or other text
            // turns it off.
            userMemory.BrakingOption(string.Equals(configurationModel.BrakingEnabled, "True", StringComparison.CurrentCultureIgnoreCase));
            userMemory.Horsepower = configurationModel.HP == HorsePower.Three ?
                HorsePower.Three : configurationModel.HP;
            userMemory.OpMode = configurationModel.OpMode == OperatingMode.ConstantTorque ?
                OperatingMode.ConstantTorque : configurationModel.OpMode;
            userMemory.SetControlVoltage(configurationModel.InputType);
            // Same text test as braking: anything but "True" clears the low-speed limit flag.
            userMemory.LowSpeedLimitFlag(string.Equals(configurationModel.LowSpeedLimit, "True", StringComparison.CurrentCultureIgnoreCase));

            return userMemory;
        }
    }
}
