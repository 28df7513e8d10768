/*
 * Declares the 142R program service contract, adding a program filter to the inherited
 * IMotorProgramService members.
 */
using System;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Common;

namespace DorsaTra.Motors._142R.Infrastructure.Business_Logic
{
    public interface I142RMotorProgramService : IMotorProgramService
    {
        /// <summary>
        /// getDataRecoveryInfo defaults to null, so implementations must handle its absence.
        /// </summary>
        MELVAVEL142RConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args,
            MELVAVEL142RConfigurationModel configurationModelFilter,
            Func<DataRecoveryInfo> getDataRecoveryInfo = null);
    }
}
