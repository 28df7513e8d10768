/*
 * Extends IMotorProgramService with a lookup of an application's speed layout, by file path or by
 * loaded application information, returning a nullable MaxDiscreteSpeeds so that no layout can be
 * reported. It also adds a check run before moving a program into a named application, and
 * filtering of an updated program list into a new EnsiteAir460ConfigurationModel.
 */
using System;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;

namespace DorsaTra.Motors.EnsiteAir460.Infrastructure.BusinessLogic.Interfaces
{
	/// <summary>
	/// FilterPrograms takes data-recovery information through an optional delegate that defaults to
	/// null, so implementations see null when callers omit it.
	/// </summary>
	public interface IEnsiteAir460MotorProgramService : IMotorProgramService
	{
		/// <summary>
		/// Gets the Max Discrete Speeds selected for this application has been loaded.
		/// </summary>
		/// <param name="applicationFilePath">The currently selected application file path.</param>
		MaxDiscreteSpeeds? GetApplicationSpeed(string applicationFilePath);

		/// <summary>
		/// Gets the Max Discrete Speeds selected for this application has been loaded.
		/// </summary>
		/// <param name="application">The currently selected application.</param>
		MaxDiscreteSpeeds? GetApplicationSpeed(MotorApplicationInformation application);

        /// <summary>
        /// Validate if the program can move to the selected application
        /// </summary>
        /// <param name="programInformation">The program information to be validated.</param>
        /// <param name="applicationName">The target application name.</param>
        /// <returns>
        ///   <c>true</c> if [can move program to the selected application]; otherwise, <c>false</c>.
        /// </returns>
        bool ProgramCanMoveValidation(MotorProgramInformation programInformation, string applicationName);

		/// <summary>
		/// Removes the unsupported programs.
		/// </summary>
		/// <param name="args">The UpdateProgramsListEventArgs arguments.</param>
		/// <param name="configurationModelFilter">EnsiteAir460 Configuration Model to take all the information.</param>
		/// <returns>
		/// The new filtered EnsiteAir460ConfigurationModel
		/// </returns>
		EnsiteAir460ConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, EnsiteAir460ConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null);
	}
}
