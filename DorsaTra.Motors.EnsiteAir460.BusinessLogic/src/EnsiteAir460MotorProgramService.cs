/*
 * EnsiteAir460 motor program service on top of the EnsiteAir460 base service: fixes the motor
 * type and the secondary memory mapping file, builds UserMemoryEnsiteAir460 images and
 * EnsiteAir460ConfigurationModels, and adds the application speed lookup (five or nine speeds, read
 * from the application's first program), the same-speed move rule, the program list filter and the
 * five-/nine-speed licence gates, on the rules MotorProgramService holds for these families.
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
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;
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
using MemoryMapHelper = DorsaTra.Motors.EnsiteAir460.Infrastructure.Helpers.MemoryMapHelper;

namespace DorsaTra.Motors.EnsiteAir460.BusinessLogic
{
    /// <summary>
    /// Generic over the two memory image types; the module registers it closed over
    /// UserMemoryEnsiteAir460 and SecondaryUserMemoryEnsiteAir460, and the overrides below still
    /// build UserMemoryEnsiteAir460 and EnsiteAir460ConfigurationModel directly, whatever the type
    /// arguments are.
    /// </summary>
    public class EnsiteAir460MotorProgramService<TUserMemory, TSecondaryUserMemory> : EnsiteAir460BaseMotorProgramService<TUserMemory, TSecondaryUserMemory>, IEnsiteAir460MotorProgramService
    {
        public EnsiteAir460MotorProgramService(IApplicationSettingsServiceBase applicationSettingService, IApplicationRepository applicationRepository,
            IProgramRepository programRepository, ICommunicationService communicationService, ISharedVariablesService sharedVariablesService,
            IAppLogger logger, ISerialLogService serialLogService, ICommManager commManager, ILicenseProvider licenseProvider,
            IInteractivityService interactivityService, IIntegrityVerification integrityVerificationService, IProgrammingLog programmingLog)
            : base(applicationSettingService, applicationRepository, programRepository, communicationService, sharedVariablesService, logger,
                serialLogService, commManager, licenseProvider, interactivityService, integrityVerificationService, programmingLog)
        {
            // These assignments run after the base constructor has returned, so anything the base
            // constructor itself does sees the values these members held before this point.
            MotorTypeId = (int)ProductTypes.EnsiteAir460;
            // The name joins the two definition files listed in Constants, vEE_MPT50_Def and
            // sEE_Type6_Def.
            MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH = "vEE_MPT50_sEE_Type6_Def.bin1";
            // The checksum sections the motor verifies before a read or write, as for the other MPT50-map motors.
            MemorySections = new[] { MemorySectionNumber.RAM_49, MemorySectionNumber.FLASH_50, MemorySectionNumber.EEPROM_51 };
        }

        public override ProgramConfigurationModel InitializeConfigurationModel(UserMemory userMemory)
        {
            // The as-cast gives null for any other UserMemory type, so the next line then throws
            // NullReferenceException when it reads MaxDiscreteSpeeds.
            var userMemoryEnsiteAir460 = userMemory as UserMemoryEnsiteAir460;
            // The configuration model takes its speed layout from the memory image itself, so a
            // five-speed image gives a five-speed model.
            return new EnsiteAir460ConfigurationModel(userMemoryEnsiteAir460, userMemoryEnsiteAir460.MaxDiscreteSpeeds);
        }

        public override UserMemory CreateUserMemory(byte[] memoryData)
        {
            // Wraps the raw bytes with the one-argument constructor, whereas
            // MemoryMapHelper.CreateUserMemory passes the nine-speed flag explicitly.
            return new UserMemoryEnsiteAir460(memoryData);
        }

        /// <summary>
        /// The lambda takes the speed field from each decoded EnsiteAir460ConfigurationModel. The
        /// label string is the same one FilterPrograms passes to AddFilteredPrograms.
        /// </summary>
        public MaxDiscreteSpeeds? GetApplicationSpeed(string applicationFilePath) =>
            ReadApplicationSpeed((EnsiteAir460ConfigurationModel program) => program.MaxDiscreteSpeedsSupported, applicationFilePath, "EnsiteAir460 Motor Program");

        /// <summary>
        /// A null application returns null without reading any file. Otherwise only the path is
        /// used.
        /// </summary>
        public MaxDiscreteSpeeds? GetApplicationSpeed(MotorApplicationInformation application) => application == null ? null : GetApplicationSpeed(application.FilePath);

        /// <summary>
        /// A program may move into an application of the same speed layout only.
        /// </summary>
        public bool ProgramCanMoveValidation(MotorProgramInformation programInformation, string applicationName) =>
            ProgramCanMoveToSameSpeed(GetApplicationSpeed, programInformation, applicationName, true);

        /// <summary>
        /// The program list is built as a side effect on args by AddFilteredPrograms. The filter
        /// model comes back exactly as it was passed in.
        /// </summary>
        public EnsiteAir460ConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, EnsiteAir460ConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null)
        {
            AddFilteredPrograms(args, "EnsiteAir460 Motor Program");
            return configurationModelFilter;
        }

        /// <summary>
        /// The byte is the speed count cast from MaxDiscreteSpeeds, so a nine-speed program asks
        /// IsSpeedLicensed(EnsiteAir460, 9) and a five-speed one asks for 5.
        /// </summary>
        protected override bool IsValidatelicense(byte numOfTaps) => IsSpeedLicensed(ProductTypes.EnsiteAir460, numOfTaps);

        /// <summary>
        /// Decodes the named program from the application file and gates it on the licence for its
        /// own speed layout, not on the application's.
        /// </summary>
        public override bool ProgramIsValid(string applicationPathPath, string programName) =>
            IsValidatelicense((byte)GetDecodedProgram<EnsiteAir460ConfigurationModel>(applicationPathPath, programName).MaxDiscreteSpeedsSupported);

        /// <summary>
        /// When no speed can be read, the pattern match fails and the application counts as valid
        /// with no licence check. For example, null gives !false, which is true, while NineSpeeds
        /// gives IsValidatelicense(9).
        /// </summary>
        public override bool ApplicationIsValid(string applicationPathPath) =>
            !(GetApplicationSpeed(applicationPathPath) is MaxDiscreteSpeeds maxDiscreteSpeeds) || IsValidatelicense((byte)maxDiscreteSpeeds);
    }
}
