/*
 * Declares the program service for this motor family, adding a filter on its typed configuration
 * model to the general motor-program service.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors._142RR.Infrastructure.Models;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using System;
using DorsaTra.Common;

namespace DorsaTra.Motors._142RR.Infrastructure.Business_logic {

    public interface I142RRMotorProgramService : IMotorProgramService {
        /// <summary>
        /// The getDataRecoveryInfo callback is optional and defaults to null.
        /// </summary>
        MELVAVEL142RRConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, MELVAVEL142RRConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null);
    }
}
