/*
 * Ensite motor program service on top of the Ensite base service: fixes the motor type and the
 * secondary memory mapping file, builds UserMemoryEnsite images and EnsiteConfigurationModels, and
 * adds the Ensite family's application speed lookup (five or nine speeds, read from the
 * application's first program), the same-speed move rule, the program list filter and the licence
 * gates for five- and nine-speed programs and applications, on the rules MotorProgramService holds
 * for these families. EnsiteAir and EnduraProII derive from it and replace the motor type, the
 * speed licences and the cross-programming converter.
 */
using System;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Nfc.Base;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using DorsaTra.Common;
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
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;
using MemoryMapHelper = DorsaTra.Motors.Ensite.Infrastructure.Helpers.MemoryMapHelper;

namespace DorsaTra.Motors.Ensite.BusinessLogic
{
    public class EnsiteMotorProgramService<TUserMemory, TSecondaryUserMemory> : EnsiteBaseMotorProgramService<TUserMemory, TSecondaryUserMemory>, IEnsiteMotorProgramService
    {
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
        }

        public override ProgramConfigurationModel InitializeConfigurationModel(UserMemory userMemory)
        {
            var userMemoryEnsite = userMemory as UserMemoryEnsite;
            return new EnsiteConfigurationModel(userMemoryEnsite, MemoryMapHelper.GetMaxSupportedSpeedsByMotorSupportedAdditionalSpeed(userMemoryEnsite.SupportingAdditionalSpeeds));
        }

        public override UserMemory CreateUserMemory(byte[] memoryData)
        {
            return MemoryMapHelper.CreateUserMemory(memoryData);
        }

        public MaxDiscreteSpeeds? GetApplicationSpeed(string applicationFilePath) =>
            ReadApplicationSpeed((EnsiteConfigurationModel program) => program.MaxDiscreteSpeedsSupported, applicationFilePath, "Ensite Motor Program");

        public MaxDiscreteSpeeds? GetApplicationSpeed(MotorApplicationInformation application) => application == null ? null : GetApplicationSpeed(application.FilePath);

        /// <summary>
        /// A program may move into an application of the same speed layout only.
        /// </summary>
        public bool ProgramCanMoveValidation(MotorProgramInformation programInformation, string applicationName) =>
            ProgramCanMoveToSameSpeed(GetApplicationSpeed, programInformation, applicationName, true);

        public EnsiteConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, EnsiteConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null)
        {
            AddFilteredPrograms(args, "Ensite Motor Program", "Could not read data from the motor memory");
            return configurationModelFilter;
        }

        protected override bool IsValidatelicense(byte numOfTaps) => IsSpeedLicensed((ProductTypes)MotorTypeId, numOfTaps);

        public override bool ProgramIsValid(string applicationPathPath, string programName) =>
            IsValidatelicense((byte)GetDecodedProgram<EnsiteConfigurationModel>(applicationPathPath, programName).MaxDiscreteSpeedsSupported);

        // An application without programs has no speed yet: it is not refused.
        public override bool ApplicationIsValid(string applicationPathPath) =>
            !(GetApplicationSpeed(applicationPathPath) is MaxDiscreteSpeeds maxDiscreteSpeeds) || IsValidatelicense((byte)maxDiscreteSpeeds);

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
