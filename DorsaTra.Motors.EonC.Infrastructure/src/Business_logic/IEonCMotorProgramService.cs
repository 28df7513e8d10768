/*
 * Declares the EonC program service (EonCMotorProgramService) as the EonC module and view
 * models resolve it: the general motor-program service plus a filter on its typed configuration model.
 */
using System;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors.EonC.Infrastructure.Models;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;

namespace DorsaTra.Motors.EonC.Infrastructure.Business_logic
{
    public interface IEonCMotorProgramService : IMotorProgramService
    {
        EonCConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, EonCConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null);
    }
}
