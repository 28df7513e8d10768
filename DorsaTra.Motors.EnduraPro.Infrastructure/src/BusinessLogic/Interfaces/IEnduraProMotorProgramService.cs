/*
 * Adds a filter to the general motor program service. It takes a program-list update, a
 * configuration model used as the filter, and an optional supplier of recovery information.
 */
using System;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors.EnduraPro.Infrastructure.Models;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;

namespace DorsaTra.Motors.EnduraPro.Infrastructure.BusinessLogic.Interfaces {
    public interface IEnduraProMotorProgramService : IMotorProgramService {
        EnduraProConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, EnduraProConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null);
    }
}
