using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors.Eon.Infrastructure.Models;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using System;

namespace DorsaTra.Motors.Eon.Infrastructure.BusinessLogic.Interfaces
{
    /// <summary>
    /// EON motor program service.
    /// </summary>
    public interface IEonMotorProgramService : IMotorProgramService
    {
        /// <summary>
        /// Filters the programs.
        /// </summary>
        /// <param name="args">The arguments.</param>
        /// <param name="configurationModelFilter">The configuration model filter.</param>
        /// <param name="getDataRecoveryInfo">The get data recovery information.</param>
        /// <returns></returns>
        EonConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, EonConfigurationModel configurationModelFilter,
            Func<DataRecoveryInfo> getDataRecoveryInfo = null);        
    }
}
