/*
 * Specializes the shared motor-program service for one motor type by fixing its type id, secondary
 * memory mapping file and memory sections at construction, and overriding the hooks the base class
 * calls during listing, cable testing, writing, auditing and program lookup. Program listing
 * builds a filter from the incoming event args and appends the matches to the args' own list.
 * Writes are vetoed when a program's user memory carries the low-speed flag but the license lacks
 * that feature. Audits reload the stored program from its application file, decode it, and render
 * name, horsepower, mode, rotation and, for discrete speeds, five tap rows in the configured
 * torque units.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Endura.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Endura.Infrastructure.Helpers;
using DorsaTra.Motors.Endura.Infrastructure.Models;
using DorsaTra.Motors.Endura.Infrastructure.Models.MotorMemory;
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
using Encryption = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.Encryption;
using MemoryMapHelper = DorsaTra.Motors.Endura.Infrastructure.Helpers.MemoryMapHelper;

namespace DorsaTra.Motors.Endura.BusinessLogic
{
    /// <summary>
    /// The base class is closed over this motor's primary and secondary user memory types, so its
    /// generic read and write paths use these layouts.
    /// </summary>
    public class EnduraMotorProgramService : MotorProgramService<UserMemoryEndura, SecondaryUserMemoryEndura>, IEnduraMotorProgramService
    {
        /// <summary>
        /// All services go straight to the base class; the body only sets base-class state that
        /// later base-class calls read.
        /// </summary>
        public EnduraMotorProgramService(IApplicationSettingsServiceBase applicationSettingService, IApplicationRepository applicationRepository, IProgramRepository programRepository, ICommunicationService communicationService, ISharedVariablesService sharedVariablesService, IAppLogger logger, ISerialLogService serialLogService, ICommManager commManager, ILicenseProvider licenseProvider, IInteractivityService interactivityService, IIntegrityVerification integrityVerificationService, IProgrammingLog programmingLog)
            : base(applicationSettingService, applicationRepository, programRepository, communicationService, sharedVariablesService, logger, serialLogService, commManager, licenseProvider, interactivityService, integrityVerificationService, programmingLog)
        {
            MotorTypeId = 22;
            MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH = "vEE_sEE_Type2_Def.bin1";
            // Three sections are listed here, so base-class memory operations that walk this array
            // cover sections 0 to 2.
            MemorySections = new MemorySectionNumber[] { MemorySectionNumber.Section0, MemorySectionNumber.Section1, MemorySectionNumber.Section2 };
            OverrideUserMemory = true;
        }

        /// <summary>
        /// Always returns configurationModelFilter as passed in; results come back only by being
        /// appended to args.MotorPrograms.
        /// </summary>
        public EnduraConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, EnduraConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null)
        {
            // Any exception is logged and swallowed, so the caller still gets the filter back and
            // args holds whatever was added before the failure.
            try
            {
                var filterModel = new ProgramFilterModel
                {
                    ApplicationName = args.ApplicationName,
                    MotorTypeId = args.MotorTypeId,
                    ProgramStatus = args.ProgramStatus,
                    CrossProgrammingMotorTypes = CrossProgrammingTypesSupported?.ToList(),
                };
                var programs = FilterPrograms(filterModel);

                // A null result makes this comparison false, so null and empty lists both leave
                // args.MotorPrograms untouched.
                if (programs?.Count > 0)
                {
                    args.MotorPrograms.AddRange(programs);
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogTypes.ApplicationLog, LogLevels.Normal, CommonResource.LOGGING_MOT_PROG_MODULE_NAME, "Could not read data from the motor memory.");
                Logger.Error(LogTypes.Log, CommonResource.LOGGING_MOT_PROG_MODULE_NAME, e.Message, e);
            }

            return configurationModelFilter;
        }

        public override UserMemory CreateUserMemory(byte[] memoryData)
        {
            // The raw bytes go to the motor-specific memory map helper, so base-class code that
            // creates user memory gets this motor's layout.
            return MemoryMapHelper.CreateUserMemory(memoryData);
        }

        public override bool RunCableTest(out string message)
        {
            // On every failure path the message stays empty; only the return value reports the
            // outcome.
            message = string.Empty;

            byte txData = 0, rxData = 0;
            // The comm manager fills txData and rxData through out, and they are checked only when
            // the call itself succeeds.
            CommManagerCode error = CommManager.RunCableTestBothDirections(out txData, out rxData);
            if (error == CommManagerCode.Success)
            {
                // The transmit byte must have its top four bits set and the receive byte its top
                // three; for example tx 0xF3 and rx 0xE7 pass, while rx 0xC0 fails.
                return ((txData & 0xF0) == 0xF0 &&
                        (rxData & 0xE0) == 0xE0);
            }

            return false;
        }

        public override bool RunExpressCableTest(out string message)
        {
            message = string.Empty;
            byte txData = 0, rxData = 0;
            var code = CommManager.RunExpressCableTestBothDirections(out txData, out rxData);
            if (code != CommManagerCode.Success)
            {
                // Unlike the standard test, a failed call reports the comm manager code's name in
                // the message.
                message = code.ToString();
                return false;
            }

            // The receive check is stricter than in the standard test: the top nibble must be
            // exactly 0xE. For example, rx 0xF0 passes the standard test, since 0xF0 & 0xE0 is
            // 0xE0, but fails here, since 0xF0 & 0xF0 is 0xF0.
            return ((txData & 0xF0) == 0xF0 &&
                (rxData & 0xF0) == 0xE0);
        }

        /// <summary>
        /// The low-speed flag on the program being written, not on the motor's current memory,
        /// decides this check.
        /// </summary>
        protected override bool ValidateBeforeWriteMotorMotorSpecific(Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory userMemory, Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory userMemoryMotor, ProgramConfigurationModel programConfigurationModel)
        {
            // The write is blocked only when the flag is set and the license lacks lower-speed
            // support for this product. The user sees a popup and the application log gets an
            // entry.
            if (userMemory.LowSpeedLimitFlag() && !LicenseProvider.IsLowerSpeedSupported(ProductTypes.Endura))
            {
                DisplayPopupErrorMessage(450, "Unknown parameter detected.", null);
                Logger.Log(LogTypes.ApplicationLog, LogLevels.Normal, "Motor Communication", CommonResource.ParamNotRecognizedInAppFile);
                return false;
            }

            return true;
        }

        protected override OperationSuccess IsMotorAuditAllowed()
        {
            // When the base check on the motor fails, it is repeated against a user memory from
            // the helper's parameterless overload, and that second result is returned either way.
            var audit = base.IsMotorAuditAllowed();
            return audit.Success ? audit : base.IsMotorAuditAllowed(MemoryMapHelper.CreateUserMemory());
        }

        protected override string PopulateAuditOutput(string applicationName, string programName)
        {
            // The MELVAVEL_Application file wins when it exists. Otherwise the X13 name is used without
            // checking that this file exists.
            var fileName = File.Exists(Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath, $"{applicationName}.MELVAVEL_Application"))
                ? $"{applicationName}.MELVAVEL_Application" : $"{applicationName}.X13_Application";
            var appPath = Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath, fileName);
            string appName = null;
            // GetProgramData fills appName through out, and Decode needs it, so the load must come
            // first.
            var config =
                GetProgramData<EnduraConfigurationModel>(appPath, programName, out appName);
            Encryption.Decode(config, appName);
            // Any mode other than discrete or variable speed, FaultClear included, is labelled "No
            // Run".
            var mode = config.OpMode == OperatingMode.DiscreteSpeeds ? "Discrete Speeds" : config.OpMode == OperatingMode.VariableSpeed ? "Variable Speed" : "No Run";

            var auditOutput = new StringBuilder()
                .AppendLine($"Name: {applicationName}~{config.Name}").AppendLine()
                .AppendLine($"{CommonResource.PopulateAuditOutput_Horse_Power}{EnumUtils<HorsePower>.GetDescription(config.HP)}").AppendLine()
                .AppendLine($"{CommonResource.PopulateAuditOutput_Op_Mode}{mode}").AppendLine();

            // FaultClear programs stop after name, horsepower and mode, so no rotation or tap data
            // is printed.
            if(config.OpMode == OperatingMode.FaultClear)
            {
                return auditOutput.ToString();
            }

            auditOutput.AppendLine($"{CommonResource.PopulateAuditOutput_Rotation}{config.DirectionOfRotation}").AppendLine();
            // Variable-speed programs end after the rotation line. Only discrete speeds print the
            // tap table.
            if (config.OpMode == OperatingMode.DiscreteSpeeds)
            {
                // The unit heading reflects the current application setting, not anything stored
                // in the program, so the same program can audit differently on different setups.
                auditOutput.AppendLine($"{CommonResource.PopulateAuditOutput_Demand_Unit}{EnumUtils<TorqueDemandUnits>.GetDescription(ApplicationSettingService.ValuesAndStatistics.TorqueDemandUnits)}").AppendLine()
                           .Append($"{CommonResource.PopulateAuditOutput_Taps}{CommonResource.PopulateAuditOutput_Separator}{CommonResource.PopulateAuditOutput_Torque}{CommonResource.PopulateAuditOutput_Separator}{CommonResource.PopulateAuditOutput_torquePercentage}{CommonResource.PopulateAuditOutput_Separator}");

                // Each row shows the display value rounded to two places and then formatted to
                // one, so 7.456 becomes 7.46 and then "07.5". The percentage column is rounded to
                // one place.
                auditOutput.AppendLine().Append($"{Resource.TapsNamePhrase}1{CommonResource.PopulateAuditOutput_Separator}")
                            .Append($"{Math.Round(CalculateTapDisplayValue(config.Tap1Demand, config.HP), 2).ToString("00.0")}{CommonResource.PopulateAuditOutput_Separator}{CommonResource.PopulateAuditOutput_Separator}{Math.Round(DemandUnitShortRangeConverterHelper.DemandToPercentage(config.Tap1Demand), 1).ToString("00.0")}{"%"}{CommonResource.PopulateAuditOutput_Separator}");

                auditOutput.AppendLine().Append($"{Resource.TapsNamePhrase}2{CommonResource.PopulateAuditOutput_Separator}")
                            .Append($"{Math.Round(CalculateTapDisplayValue(config.Tap2Demand, config.HP), 2).ToString("00.0")}{CommonResource.PopulateAuditOutput_Separator}{CommonResource.PopulateAuditOutput_Separator}{Math.Round(DemandUnitShortRangeConverterHelper.DemandToPercentage(config.Tap2Demand), 1).ToString("00.0")}{"%"}{CommonResource.PopulateAuditOutput_Separator}");

                auditOutput.AppendLine().Append($"{Resource.TapsNamePhrase}3{CommonResource.PopulateAuditOutput_Separator}")
                            .Append($"{Math.Round(CalculateTapDisplayValue(config.Tap3Demand, config.HP), 2).ToString("00.0")}{CommonResource.PopulateAuditOutput_Separator}{CommonResource.PopulateAuditOutput_Separator}{Math.Round(DemandUnitShortRangeConverterHelper.DemandToPercentage(config.Tap3Demand), 1).ToString("00.0")}{"%"}{CommonResource.PopulateAuditOutput_Separator}");

                auditOutput.AppendLine().Append($"{Resource.TapsNamePhrase}4{CommonResource.PopulateAuditOutput_Separator}")
                            .Append($"{Math.Round(CalculateTapDisplayValue(config.Tap4Demand, config.HP), 2).ToString("00.0")}{CommonResource.PopulateAuditOutput_Separator}{CommonResource.PopulateAuditOutput_Separator}{Math.Round(DemandUnitShortRangeConverterHelper.DemandToPercentage(config.Tap4Demand), 1).ToString("00.0")}{"%"}{CommonResource.PopulateAuditOutput_Separator}");

                auditOutput.AppendLine().Append($"{Resource.TapsNamePhrase}5{CommonResource.PopulateAuditOutput_Separator}")
                            .Append($"{Math.Round(CalculateTapDisplayValue(config.Tap5Demand, config.HP), 2).ToString("00.0")}{CommonResource.PopulateAuditOutput_Separator}{CommonResource.PopulateAuditOutput_Separator}{Math.Round(DemandUnitShortRangeConverterHelper.DemandToPercentage(config.Tap5Demand), 1).ToString("00.0")}{"%"}{CommonResource.PopulateAuditOutput_Separator}");
            }

            return auditOutput.ToString();
        }

        /// <summary>
        /// The program is looked up by id. A caller-supplied id is used as is; otherwise
        /// ReadProgramIdentifier fills programId, so the caller sees the id that was read back
        /// through ref.
        /// </summary>
        protected override (bool, string, string, Guid) LocateProgram(List<string> applicationNames, ref Guid programId)
        {
            if (programId != Guid.Empty)
            {
                return base.LocateProgram(applicationNames, ref programId);
            }

            programId = ReadProgramIdentifier();
            // An empty id ends the search with a not-found tuple and no base lookup.
            if (programId == Guid.Empty)
            {
                return (programFound: false, applicationPath: string.Empty, programName: string.Empty, programId: Guid.Empty);
            }

            return base.LocateProgram(applicationNames, ref programId);
        }

        /// <summary>
        /// The HP-based scale matters only to the ounce-inch and newton conversions; percentage
        /// ignores it. An unrecognized unit setting returns the raw demand unchanged.
        /// </summary>
        private double CalculateTapDisplayValue(double demandValue, HorsePower hp)
        {
            var rpm = GetMaxTourqeForHorsePower(hp);
            switch (ApplicationSettingService.ValuesAndStatistics.TorqueDemandUnits)
            {
                case TorqueDemandUnits.Percentage:
                    return DemandUnitShortRangeConverterHelper.DemandToPercentage(demandValue);
                case TorqueDemandUnits.OzIn:
                    return DemandUnitShortRangeConverterHelper.DemandToOz(demandValue, rpm);
                case TorqueDemandUnits.Newton:
                    return DemandUnitShortRangeConverterHelper.DemandToNewton(demandValue, rpm);
            }
            return demandValue;
        }

        /// <summary>
        /// The fixed per-horsepower value feeds the unit conversions in CalculateTapDisplayValue.
        /// Horsepower values not listed here give 0.
        /// </summary>
        private double GetMaxTourqeForHorsePower(HorsePower hp)
        {
            switch (hp)
            {
                case HorsePower.Hp5: return 80;
                case HorsePower.Hp7: return 60;
                case HorsePower.Hp10: return 40;
                case HorsePower.Hp15: return 27;
                case HorsePower.Hp9: return 17;
                case HorsePower.Hp12: return 25.5;
                case HorsePower.Hp18: return 38;
                case HorsePower.Hp25: return 51;
                default: return 0;
            }
        }

        /// <summary>
        /// Always reports the program as invalid, whatever the arguments.
        /// </summary>
        public override bool ProgramIsValid(string applicationPathPath, string programName) => false;

        /// <summary>
        /// Always reports the application as invalid, whatever the path.
        /// </summary>
        public override bool ApplicationIsValid(string applicationPathPath) => false;
    }
}
