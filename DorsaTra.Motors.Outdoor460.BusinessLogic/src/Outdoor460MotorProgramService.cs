/*
 * Outdoor460 motor program service on the 460-volt Ensite base service (vEE_MPT50 / sEE_Type6
 * memories): fixes the motor type and the secondary memory mapping file, builds
 * UserMemoryOutdoor460 images and Outdoor460ConfigurationModels, and adds the family's application
 * speed lookup (five or nine speeds, read from the application's first program), the same-speed
 * move rule, the program list filter and the licence gates for five- and nine-speed programs and
 * applications, on the rules MotorProgramService holds for these families. MELVAVEL142RII460
 * derives from it and replaces the motor type, the memory sections and the model type.
 */
using System;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Interfaces;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteBase.BusinessLogic;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;
using DorsaTra.Motors.Outdoor460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using MemoryMapHelper = DorsaTra.Motors.Outdoor460.Infrastructure.Helpers.MemoryMapHelper;

namespace DorsaTra.Motors.Outdoor460.BusinessLogic
{
    public class Outdoor460MotorProgramService<TUserMemory, TSecondaryUserMemory> : EnsiteAir460BaseMotorProgramService<TUserMemory, TSecondaryUserMemory>, IOutdoor460MotorProgramService
    {
        public Outdoor460MotorProgramService(IApplicationSettingsServiceBase applicationSettingService, IApplicationRepository applicationRepository,
            IProgramRepository programRepository, ICommunicationService communicationService, ISharedVariablesService sharedVariablesService,
            IAppLogger logger, ISerialLogService serialLogService, ICommManager commManager, ILicenseProvider licenseProvider,
            IInteractivityService interactivityService, IIntegrityVerification integrityVerificationService, IConfigurationBusinessLogic configurationManager,
            IProgrammingLog programmingLog)
            : base(applicationSettingService, applicationRepository, programRepository, communicationService, sharedVariablesService, logger,
                serialLogService, commManager, licenseProvider, interactivityService, integrityVerificationService, programmingLog)
        {
            MotorProductType = ProductTypes.Outdoor;
            MotorTypeId = (int)MotorProductType;
            MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH = "vEE_MPT50_sEE_Type6_Def.bin1";
            // The motor's checksummed memory sections, in the order RAM, FLASH, EEPROM (as MELVAVEL142RII460 names them).
            MemorySections = new[] { MemorySectionNumber.RAM_49, MemorySectionNumber.FLASH_50, MemorySectionNumber.EEPROM_51 };
        }

        public override ProgramConfigurationModel InitializeConfigurationModel(UserMemory userMemory)
        {
            var userMemoryOutdoor460 = userMemory as UserMemoryOutdoor460;
            return new Outdoor460ConfigurationModel(userMemoryOutdoor460, userMemoryOutdoor460.MaxDiscreteSpeeds);
        }

        public override UserMemory CreateUserMemory(byte[] memoryData)
        {
            return MemoryMapHelper.CreateUserMemory(memoryData);
        }

        public MaxDiscreteSpeeds? GetApplicationSpeed(string applicationFilePath) =>
            ReadApplicationSpeed((Outdoor460ConfigurationModel program) => program.MaxDiscreteSpeedsSupported, applicationFilePath, Resource.LOGGING_MODULE_NAME);

        public MaxDiscreteSpeeds? GetApplicationSpeed(MotorApplicationInformation application) => application == null ? null : GetApplicationSpeed(application.FilePath);

        /// <summary>
        /// A program may move into an application of the same speed layout only.
        /// </summary>
        public bool ProgramCanMoveValidation(MotorProgramInformation programInformation, string applicationName) =>
            ProgramCanMoveToSameSpeed(GetApplicationSpeed, programInformation, applicationName, false);

        public Outdoor460ConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, Outdoor460ConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null)
        {
            AddFilteredPrograms(args, Resource.LOGGING_MODULE_NAME);
            return configurationModelFilter;
        }

        protected override bool IsValidatelicense(byte numOfTaps) => IsSpeedLicensed(MotorProductType, numOfTaps);

        public override bool ProgramIsValid(string applicationPathPath, string programName) =>
            IsValidatelicense((byte)GetDecodedProgram<Outdoor460ConfigurationModel>(applicationPathPath, programName).MaxDiscreteSpeedsSupported);

        // An application without programs has no speed yet: it is not refused.
        public override bool ApplicationIsValid(string applicationPathPath) =>
            !(GetApplicationSpeed(applicationPathPath) is MaxDiscreteSpeeds maxDiscreteSpeeds) || IsValidatelicense((byte)maxDiscreteSpeeds);

        /// <summary>
        /// Converts program files of the other motor types this family accepts.
        /// </summary>
        protected virtual ICrossProgrammingConverter CrossProgramingConverter => ServiceLocator.Current.GetInstance<IOutdoor460CrossProgrammingConverter>();
    }
}
