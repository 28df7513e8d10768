/*
 * Declares the service contract for this motor family on top of IMotorProgramService: reading a
 * speed count from an application, validating a program against a named application, and filtering
 * programs into a configuration model.
 */
#region Using Directives

using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using System;
using DorsaTra.Common;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;

#endregion

namespace DorsaTra.Motors.Outdoor460.Infrastructure.BusinessLogic.Interfaces
{
    public interface IOutdoor460MotorProgramService : IMotorProgramService
    {
        /// <summary>
        /// The return is nullable, so an application may yield no speed count.
        /// </summary>
        MaxDiscreteSpeeds? GetApplicationSpeed(string applicationFilePath);
        MaxDiscreteSpeeds? GetApplicationSpeed(MotorApplicationInformation application);

        bool ProgramCanMoveValidation(MotorProgramInformation programInformation, string applicationName);
        Outdoor460ConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, Outdoor460ConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null);
    }
}
