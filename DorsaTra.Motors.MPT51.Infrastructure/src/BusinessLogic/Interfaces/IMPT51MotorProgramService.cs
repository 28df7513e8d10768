using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using System;


namespace DorsaTra.Motors.MPT51.Infrastructure.BusinessLogic.Interfaces
{
    /// <summary>
    /// Interface to forward the interactions that allow to manage the MotorProgram Module.
    /// </summary>
    public interface IMPT51MotorProgramService : IMotorProgramService
    {
        /// <summary>
        /// Gets the speed of an application.
        /// </summary>
        /// <param name="applicationFilePath">The file path of the application.</param>
        /// <returns></returns>
        MaxDiscreteSpeeds? GetApplicationSpeed(string applicationFilePath);

        /// <summary>
        /// Gets the speed of an application.
        /// </summary>
        /// <param name="application">The Application information.</param>
        /// <returns></returns>
        MaxDiscreteSpeeds? GetApplicationSpeed(MotorApplicationInformation application);

        /// <summary>
        /// Validates if a Program can be moved to the target application.
        /// </summary>
        /// <param name="programInformation">The program information.</param>
        /// <param name="applicationName">The name of the application to move to.</param>
        /// <returns></returns>
        bool ProgramCanMoveValidation(MotorProgramInformation programInformation, string applicationName);

        /// <summary>
        /// Uses the information of the update list message to filter the programs of a configuration model.
        /// </summary>
        /// <param name="args">The args indicating which programs we want.</param>
        /// <param name="configurationModelFilter">The configuration model that will be filtered.</param>
        /// <param name="getDataRecoveryInfo">function to generate DataRecoveryInfo.</param>
        /// <returns></returns>
        MPT51ConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, MPT51ConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null);
    }
}
