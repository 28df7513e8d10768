/*
 * Extends the general motor program service with one operation that narrows the program list for
 * this motor type, using the update event arguments and a filter configuration.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors.Endura.Infrastructure.Helpers;
using DorsaTra.Motors.Endura.Infrastructure.Models;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using System;

namespace DorsaTra.Motors.Endura.Infrastructure.BusinessLogic.Interfaces
{
    public interface IEnduraMotorProgramService : IMotorProgramService
    {
        EnduraConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, EnduraConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null);
    }
}
