/*
 * Declares the motor program service contract on top of IMotorProgramService. It adds lookups of
 * an application's discrete speed count, a check on whether a program may move to a named
 * application, and filtering of a program list into an EnsiteConfigurationModel.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using System;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Utilities;

namespace DorsaTra.Motors.Ensite.Infrastructure.BusinessLogic.Interfaces
{
    public interface IEnsiteMotorProgramService : IMotorProgramService
    {
        /// <summary>
        /// Reads the speed from an application file path; a null result means the speed could not
        /// be determined.
        /// </summary>
        MaxDiscreteSpeeds? GetApplicationSpeed(string applicationFilePath);

        /// <summary>
        /// Gets the supported speed (or if the application came from endura) of the application
        /// </summary>
        /// <param name="application">The application</param>
        /// <returns>Null if not known. The max speed or emulation speed</returns>
        MaxDiscreteSpeeds? GetApplicationSpeed(MotorApplicationInformation application);

        /// <summary>
        /// Program can be moved if:
        /// Program can move if: LowSpeedLimit == false
        /// Or: If lowSpeedLimit == true
        /// applicationName has lowspeedlimit AND program has lowspeedlimit
        /// </summary>
        bool ProgramCanMoveValidation(MotorProgramInformation programInformation, string applicationName);

        /// <summary>
        /// The data-recovery delegate is optional and defaults to null, so implementations must
        /// work without it.
        /// </summary>
        EnsiteConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, EnsiteConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null);
    }
}
