/*
 * Extends the general motor program service with operations for this motor: reading which speed
 * limit an application targets, checking whether a program may move, and filtering programs into a
 * configuration model.
 */
using System;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Common;
using DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.Models;

namespace DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.BusinessLogic.Interfaces
{
    public interface IECM142RII460MotorProgramService : IMotorProgramService
    {
        /// <summary>
        /// Null signals that no speed limit could be determined, so callers must handle it.
        /// </summary>
        MaxDiscreteSpeeds? GetApplicationSpeed(string applicationFilePath);

        MaxDiscreteSpeeds? GetApplicationSpeed(MotorApplicationInformation application);

        bool ProgramCanMoveValidation(MotorProgramInformation programInformation, string applicationName);

        /// <summary>
        /// The data-recovery callback is optional and defaults to null.
        /// </summary>
        MELVAVEL142RII460ConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, MELVAVEL142RII460ConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null);
    }
}
