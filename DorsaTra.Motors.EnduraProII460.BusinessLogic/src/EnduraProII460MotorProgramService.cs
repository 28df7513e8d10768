/*
 * The EnduraProII460 program service: the EnsiteAir460 service (same memory maps and rules) under
 * the EnduraProII460 product type, building EnduraProII460 memory images and configurations.
 */
using System;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EnsiteAir460.BusinessLogic;
using DorsaTra.Motors.EnduraProII460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.EnduraProII460.Infrastructure.Helpers;
using DorsaTra.Motors.EnduraProII460.Infrastructure.Models;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;

namespace DorsaTra.Motors.EnduraProII460.BusinessLogic
{
    /// <summary>
    /// The memory type parameters pass straight through to the EnsiteAir460 service. This class
    /// only changes the product type, the images and configurations it builds, and the return type
    /// of the filter.
    /// </summary>
    public class EnduraProII460MotorProgramService<TUserMemory, TSecondaryUserMemory> : EnsiteAir460MotorProgramService<TUserMemory, TSecondaryUserMemory>, IEnduraProII460MotorProgramService
    {
        public EnduraProII460MotorProgramService(IApplicationSettingsServiceBase applicationSettingService, IApplicationRepository applicationRepository,
            IProgramRepository programRepository, ICommunicationService communicationService, ISharedVariablesService sharedVariablesService,
            IAppLogger logger, ISerialLogService serialLogService, ICommManager commManager, ILicenseProvider licenseProvider,
            IInteractivityService interactivityService, IIntegrityVerification integrityVerificationService, IProgrammingLog programmingLog)
            : base(applicationSettingService, applicationRepository, programRepository, communicationService, sharedVariablesService, logger,
                serialLogService, commManager, licenseProvider, interactivityService, integrityVerificationService, programmingLog)
        {
            // This is set after the base constructor, so it replaces the base's motor type for
            // every later use, such as licence checks keyed on MotorTypeId.
            MotorTypeId = (int)ProductTypes.EnduraProII460;
        }

        public override ProgramConfigurationModel InitializeConfigurationModel(UserMemory userMemory)
        {
            // The as cast gives null for an image of any other type, and the next line then throws
            // on MaxDiscreteSpeeds.
            var userMemoryEnduraProII460 = userMemory as UserMemoryEnduraProII460;
            // The speed count comes from the image itself, so a nine-speed image yields a
            // nine-speed configuration.
            return new EnduraProII460ConfigurationModel(userMemoryEnduraProII460, userMemoryEnduraProII460.MaxDiscreteSpeeds);
        }

        public override UserMemory CreateUserMemory(byte[] memoryData)
        {
            // The one-argument helper builds the image without additional speeds.
            return MemoryMapHelper.CreateUserMemory(memoryData);
        }

        /// <summary>
        /// Meets the interface's typed filter by running the base filter and casting its result
        /// back.
        /// </summary>
        public EnduraProII460ConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, EnduraProII460ConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null)
        {
            // If the base returns a model that is not EnduraProII460, this cast throws
            // InvalidCastException.
            return (EnduraProII460ConfigurationModel)base.FilterPrograms(args, configurationModelFilter, getDataRecoveryInfo);
        }
    }
}
