/*
 * The EnduraProII460 program service contract: the EnsiteAir460 service calls, with the program
 * list filter over the EnduraProII460 configuration.
 */
using System;
using DorsaTra.Common;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.EnduraProII460.Infrastructure.Models;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;

namespace DorsaTra.Motors.EnduraProII460.Infrastructure.BusinessLogic.Interfaces
{
    public interface IEnduraProII460MotorProgramService : IEnsiteAir460MotorProgramService
    {
        EnduraProII460ConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, EnduraProII460ConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null);
    }
}
