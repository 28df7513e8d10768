/*
 * Maps an Ensite program configuration onto a fresh UserMemoryEnsite of its speed layout (voltage,
 * braking, horsepower, operating mode, control input and low speed limit); any other
 * configuration type gives null. The Outdoor460 service maps its own model the same way.
 */
using System;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Helpers;
using DorsaTra.Motors.Ensite.Infrastructure.Models;

namespace DorsaTra.Motors.Ensite.BusinessLogic
{
    public class UserMemoryService : IUserMemoryService
    {
        public virtual UserMemory GetUserMemory(IProgramConfigurationModel model)
        {
            var configurationModel = model as EnsiteConfigurationModel;
            return configurationModel == null ? null : Fill(MemoryMapHelper.CreateUserMemory(null, configurationModel.MaxDiscreteSpeedsSupported),
                configurationModel, configurationModel.BrakingEnabled, configurationModel.InputType, configurationModel.LowSpeedLimit);
        }

        /// <summary>
        /// Sets the configuration's values on the fresh memory and returns it.
        /// </summary>
        protected static UserMemory Fill(UserMemory userMemory, ProgramConfigurationModel configurationModel, string brakingEnabled,
            ControlVoltage inputType, string lowSpeedLimit)
        {
            userMemory.ProgramExpectedVoltage = configurationModel.Voltage;
            userMemory.BrakingOption(string.Equals(brakingEnabled, "True", StringComparison.CurrentCultureIgnoreCase));
            userMemory.Horsepower = configurationModel.HP;
            userMemory.OpMode = configurationModel.OpMode;
            userMemory.SetControlVoltage(inputType);
            userMemory.LowSpeedLimitFlag(string.Equals(lowSpeedLimit, "True", StringComparison.CurrentCultureIgnoreCase));

            return userMemory;
        }
    }
}
