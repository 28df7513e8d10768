/*
 * Translates a configuration into a newly created user memory block: it checks the configuration
 * type, creates the block through MemoryMapHelper using the configuration's maximum discrete speed
 * count, then copies settings into it before returning it.
 */
namespace DorsaTra.Motors.MPT51.BusinessLogic
{
    using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
    using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
    using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
    using DorsaTra.Motors.MPT51.Infrastructure.Helpers;
    using DorsaTra.Motors.MPT51.Infrastructure.Models;

    /// <summary>
    ///     The MPT User Memory service.
    /// </summary>
    /// <seealso cref="DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IUserMemoryService" />
    public class UserMemoryService : IUserMemoryService
    {
        /// <summary>
        ///     Gets the user memory.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public UserMemory GetUserMemory(IProgramConfigurationModel model)
        {
            // The as-cast gives null instead of throwing for any other configuration type.
            var mptModel = model as MPT51ConfigurationModel;

            if (mptModel == null)
            {
                // Callers must handle a null result.
                return null;
            }

            // The explicit cast throws InvalidCastException if the helper returns some other
            // memory type.
            var userMemory = (UserMemory)MemoryMapHelper.CreateUserMemory(null, mptModel.MaxDiscreteSpeedsSupported);

            userMemory.ProgramExpectedVoltage = mptModel.Voltage;
            // Matching ignores case, so "TRUE" enables braking, while null or any other text
            // disables it.
            userMemory.BrakingOption(string.Equals(mptModel.BrakingEnabled, "True", System.StringComparison.CurrentCultureIgnoreCase));
            userMemory.Horsepower = mptModel.HP == HorsePower.Three ? HorsePower.Three : mptModel.HP;
            userMemory.OpMode = mptModel.OpMode == OperatingMode.Multispeed ? OperatingMode.Multispeed : mptModel.OpMode;
            userMemory.SetControlVoltage(mptModel.InputType);
            // Cleared on every call, whatever the configuration holds.
            userMemory.LowSpeedLimitFlag(false);

            return userMemory;
        }
    }
}
