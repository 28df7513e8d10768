/*
 * Ensite motor program service on top of the Ensite base service: fixes the motor type and the
 * secondary memory mapping file, builds UserMemoryEnsite images and EnsiteConfigurationModels, and
 * adds the Ensite family's application speed lookup (five or nine speeds, read from the
 * application's first program), the low-speed-limit move rule, the program list filter and the
 * licence gates for five- and nine-speed programs and applications. EnsiteAir and EnduraProII
 * derive from it and replace the motor type, the speed licences and the cross-programming
 * converter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Nfc.Base;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using Encryption = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.Encryption;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Interfaces;
using DorsaTra.Motors.Ensite.Infrastructure.BusinessLogic.Interfaces;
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
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;
using MemoryMapHelper = DorsaTra.Motors.Ensite.Infrastructure.Helpers.MemoryMapHelper;

namespace DorsaTra.Motors.Ensite.BusinessLogic
{
    public class EnsiteMotorProgramService<TUserMemory, TSecondaryUserMemory> : EnsiteBaseMotorProgramService<TUserMemory, TSecondaryUserMemory>, IEnsiteMotorProgramService
    {
        /// <summary>
        /// The family's configuration logic (metadata trimmed by the licence).
        /// </summary>
        protected IConfigurationBusinessLogic ConfigurationManager { get; }

        public EnsiteMotorProgramService(IApplicationSettingsServiceBase applicationSettingService, IApplicationRepository applicationRepository,
            IProgramRepository programRepository, ICommunicationService communicationService, ISharedVariablesService sharedVariablesService,
            IAppLogger logger, ISerialLogService serialLogService, ICommManager commManager, ILicenseProvider licenseProvider,
            IInteractivityService interactivityService, IIntegrityVerification integrityVerificationService, IConfigurationBusinessLogic configurationManager,
            IProgrammingLog programmingLog)
            : base(applicationSettingService, applicationRepository, programRepository, communicationService, sharedVariablesService, logger,
                serialLogService, commManager, licenseProvider, interactivityService, integrityVerificationService, programmingLog)
        {
            MotorTypeId = (int)ProductTypes.Ensite;
            MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH = "vEE_MPT34_sEE_Type4_Ensite_Def.bin1";
            // The checksum sections the motor verifies before a read or write (EnduraProII names the same three).
            MemorySections = new[] { MemorySectionNumber.Section0, MemorySectionNumber.Section1, MemorySectionNumber.Section2 };
            ConfigurationManager = configurationManager;
        }

        /// <summary>
        /// The product type whose five- and nine-speed licences apply to this family.
        /// </summary>
        protected ProductTypes LicensedProductType => (ProductTypes)MotorTypeId;

        public override ProgramConfigurationModel InitializeConfigurationModel(UserMemory userMemory)
        {
            var userMemoryEnsite = userMemory as UserMemoryEnsite;
            return new EnsiteConfigurationModel(userMemoryEnsite, MemoryMapHelper.GetMaxSupportedSpeedsByMotorSupportedAdditionalSpeed(userMemoryEnsite.SupportingAdditionalSpeeds));
        }

        public override UserMemory CreateUserMemory(byte[] memoryData)
        {
            return MemoryMapHelper.CreateUserMemory(memoryData);
        }

        public MaxDiscreteSpeeds? GetApplicationSpeed(string applicationFilePath)
        {
            try
            {
                var application = GetApplicationData<ApplicationDataModel>(applicationFilePath);
                var firstProgram = application?.ProgramConfigurations?.FirstOrDefault();
                if (firstProgram == null)
                {
                    return null;
                }

                var program = GetProgramData<EnsiteConfigurationModel>(applicationFilePath, firstProgram.Name);
                Encryption.Decode(program);
                return program.MaxDiscreteSpeedsSupported;
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.File, "Ensite Motor Program", ex.Message, ex);
                return null;
            }
        }

        public MaxDiscreteSpeeds? GetApplicationSpeed(MotorApplicationInformation application)
        {
            return application == null ? null : GetApplicationSpeed(application.FilePath);
        }

        /// <summary>
        /// A program may move into an application of the same speed layout only.
        /// </summary>
        public bool ProgramCanMoveValidation(MotorProgramInformation programInformation, string applicationName)
        {
            var target = System.IO.Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath, applicationName + ".MELVAVEL_Application");
            if (!System.IO.File.Exists(target))
            {
                target = System.IO.Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath, applicationName + ".X13_Application");
            }

            var targetSpeed = GetApplicationSpeed(target);
            if (targetSpeed == null)
            {
                return true;
            }

            return GetApplicationSpeed(programInformation.Application) == targetSpeed;
        }

        public EnsiteConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, EnsiteConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null)
        {
            try
            {
                var filter = new ProgramFilterModel
                {
                    ApplicationName = args.ApplicationName,
                    MotorTypeId = args.MotorTypeId,
                    ProgramStatus = args.ProgramStatus,
                    CrossProgrammingMotorTypes = CrossProgrammingTypesSupported?.ToList(),
                };
                List<MotorProgramInformation> filteredPrograms = FilterPrograms(filter);
                if (filteredPrograms?.Count > 0)
                {
                    args.MotorPrograms.AddRange(filteredPrograms);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogTypes.Application, LogLevels.Debug, "Ensite Motor Program", "Could not read data from the motor memory");
                Logger.Error(LogTypes.File, "Ensite Motor Program", ex.Message, ex);
            }

            return configurationModelFilter;
        }

        protected override bool IsValidatelicense(byte numOfTaps)
        {
            switch (numOfTaps)
            {
                case 5:
                    return LicenseProvider.IsFiveSpeedModeSupported(LicensedProductType);
                case 9:
                    return LicenseProvider.IsNineSpeedModeSupported(LicensedProductType);
                default:
                    return false;
            }
        }

        public override bool ProgramIsValid(string applicationPathPath, string programName)
        {
            var motorProgram = GetProgramData<EnsiteConfigurationModel>(applicationPathPath, programName);
            Encryption.Decode(motorProgram);
            return IsValidatelicense((byte)motorProgram.MaxDiscreteSpeedsSupported);
        }

        public override bool ApplicationIsValid(string applicationPathPath)
        {
            var maxDiscreteSpeeds = GetApplicationSpeed(applicationPathPath);
            // An application without programs has no speed yet: it is not refused.
            return maxDiscreteSpeeds == null || IsValidatelicense((byte)maxDiscreteSpeeds.Value);
        }

        /// <summary>
        /// The NFC verification of the product type byte (eeMPT) in the secondary memory; the
        /// family members supply their own product type value.
        /// </summary>
        protected virtual AldazaVerification NfcSetupMptVerification(SecondaryUserMemoryEnsite secondaryMemory, EnsiteConfigurationModel model, byte index)
        {
            return new AldazaVerification()
            {
                Index = index,
                Comparison = new byte[2] { 0x10, 0x00 },
                Dependency = index,
                Value0 = (byte)ProductTypes.Ensite,
                Op = 0x07,
                Mask = 0xFF,
                Address = (ushort)secondaryMemory.EEMap.OffsetOfParameter("eeMPT"),
            };
        }

        /// <summary>
        /// Converts program files of the other motor types this family accepts.
        /// </summary>
        protected virtual ICrossProgrammingConverter CrossProgramingConverter => ServiceLocator.Current.GetInstance<IEnsiteCrossProgrammingConverter>();
    }
}
