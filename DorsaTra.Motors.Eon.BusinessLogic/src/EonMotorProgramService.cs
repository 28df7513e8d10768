/*
 * Provides the Eon version of the motor-program service: it sets the memory layout the base class
 * works with, and overrides its cable test, factory-programmed marking, Eon setting checks, audit
 * text and program lookup. FilterPrograms appends matching stored programs to the caller's event
 * args. PopulateAuditOutput reads and decodes one stored program and formats a short summary.
 * LocateProgram and IsMotorAuditAllowed first try the base behaviour and fall back to reading from
 * the motor or to a fresh memory map. Most work is handed to MotorProgramService, so the
 * constructor settings must be in place before any base method runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Eon.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Eon.Infrastructure.Helpers;
using DorsaTra.Motors.Eon.Infrastructure.Models;
using DorsaTra.Motors.Eon.Infrastructure.Models.MotorMemory;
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
using M = DorsaTra.Motors.Eon.Infrastructure.Models.MotorMemory;
using Encryption = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.Encryption;
using MemoryMapHelper = DorsaTra.Motors.Eon.Infrastructure.Helpers.MemoryMapHelper;

namespace DorsaTra.Motors.Eon.BusinessLogic
{
    public class EonMotorProgramService<TUserMemory, TSecondaryUserMemory> : MotorProgramService<UserMemoryEon, SecondaryUserMemoryEon>, IEonMotorProgramService
    {
        public EonMotorProgramService(IApplicationSettingsServiceBase applicationSettingService,
            IApplicationRepository applicationRepository, IProgramRepository programRepository,
            ICommunicationService communicationService, ISharedVariablesService sharedVariablesService,
            IAppLogger logger, ISerialLogService serialLogService, ICommManager commManager, ILicenseProvider licenseProvider, IInteractivityService interactivityService, IIntegrityVerification integrityVerificationService, IProgrammingLog programmingLog)
            : base(applicationSettingService, applicationRepository, programRepository, communicationService, sharedVariablesService, logger, serialLogService, commManager, licenseProvider, interactivityService, integrityVerificationService, programmingLog)
        {
            // These base settings are fixed here so that every later base call reads Eon's type
            // id, its secondary mapping file name and its three memory sections.
            MotorTypeId = 0;
            MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH = "vEE_sEE_Type1_Def.bin1";
            MemorySections = new MemorySectionNumber[] { MemorySectionNumber.Section1, MemorySectionNumber.Section2, MemorySectionNumber.Section3 };
            OverrideUserMemory = true;
        }


        /// <summary>
        /// Results go into args.MotorPrograms; configurationModelFilter is returned as it came in,
        /// and getDataRecoveryInfo is never called.
        /// </summary>
        public EonConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, EonConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null)
        {
            try
            {
                // Cross-programming types are copied into a new list, and stay null when the base
                // supplies none.
                ProgramFilterModel programFilterModel = new ProgramFilterModel
                {
                    ApplicationName = args.ApplicationName,
                    MotorTypeId = args.MotorTypeId,
                    ProgramStatus = args.ProgramStatus,
                    CrossProgrammingMotorTypes = CrossProgrammingTypesSupported?.ToList()
                };

                List<MotorProgramInformation> information = FilterPrograms(programFilterModel);
                // A null or empty result leaves args.MotorPrograms as it was.
                if (information?.Count > 0)
                {
                    args.MotorPrograms.AddRange(information);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged twice, as a trace line and as an exception entry, and is
                // not rethrown, so the caller still gets the filter model back.
                Logger.Log(LogTypes.Trace, LogLevels.Error, CommonResource.LOGGING_MOT_PROG_MODULE_NAME, "Could not read data from the motor memory.");
                Logger.Error(LogTypes.ExceptionTracing, CommonResource.LOGGING_MOT_PROG_MODULE_NAME, ex.Message, ex);
            }

            return configurationModelFilter;
        }

        public override UserMemory CreateUserMemory(byte[] memoryData)
        {
            return MemoryMapHelper.CreateUserMemory(memoryData);
        }

        public override bool RunCableTest(out string message)
        {
            message = string.Empty;

            byte testResult1;

            // Only the positive-direction express test is run, and message is always left empty.
            CommManagerCode result = CommManager.RunCableTestPositiveDirectionExpress(out testResult1);
            if (result != CommManagerCode.Success)
            {
                return false;
            }

            // Passes when bit 0x40 of the result is set: 0x41 gives true, while 0x3F gives false.
            return (testResult1 & 0x40) == 0x40;          
        }

        public override bool RunExpressCableTest(out string message)
        {
            // The express test and the normal cable test are the same check for this motor.
            return RunCableTest(out message);            
        }
        protected override void MarkMotorAsProgrammedByFP(UserMemory motorUserMemory)
        {
            // The word is written before DeterminePassMarks runs, so that call works on the
            // updated memory.
            motorUserMemory.UpdateWordValueAt("_NPCustInitial", 0xFFFE);
            motorUserMemory.DeterminePassMarks();
        }

        protected override bool ValidateAfterReadFromMotorSpecificMotor(UserMemory motorUserMemory, UserMemory configurationUserMemory)
        {
            // The operating-mode and output-mode limits apply only when the motor does not allow
            // store on demand; otherwise every configuration passes.
            if (motorUserMemory.AllowStoreOnDemand == false)
            {
                if (configurationUserMemory.OpMode == OperatingMode.VariableSpeedOutputDisable)
                {
                    // The popup is shown and false is returned at the first rejected setting, so
                    // the output-mode check is not reached.
                    DisplayPopupErrorMessage(390, "This motor does not allow the use of selected Operating Mode.", string.Empty);
                    return false;
                }

                if (configurationUserMemory.OutputState == OutputMode.ManualAdjustment)
                {
                    DisplayPopupErrorMessage(440, "This motor does not allow the use of selected Output Mode.", string.Empty);
                    return false;
                }
            }

            return true;
        }

        protected override string PopulateAuditOutput(string applicationName, string programName)
        {
            // The program table file is named after the application with the ".MELVAVEL_Application"
            // extension, inside the application folder.
            string tableFile = Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath, applicationName + ".MELVAVEL_Application");
            var programData = GetProgramData<EonConfigurationModel>(tableFile, programName, out var hashKey);
            // Decoding uses the hash key returned by the read and happens before any field is
            // formatted.
            Encryption.Decode(programData, hashKey);

            string operatingMode = "";
            switch (programData.OpMode)
            {
                case OperatingMode.SwitchClosed:
                    operatingMode = "Discrete Speeds";
                    break;
                case OperatingMode.VariableSpeedOutputDisable:
                    operatingMode = "Variable Speed w/o Enable";
                    break;
                case OperatingMode.VariableSpeedEnable:
                    operatingMode = "Variable Speed w/ Enable";
                    break;
                case OperatingMode.VariableAutoSwitch:
                    operatingMode = "Autoswitch";
                    break;
                // Any mode not listed, including Diagnostic, is labelled "No Run".
                case OperatingMode.NoRun:
                default:
                    operatingMode = "No Run";
                    break;
            }

            StringBuilder operation = new StringBuilder()
              .AppendLine($"Name: {applicationName}~{programData.Name}")
              .AppendLine()
              .AppendLine($"{CommonResource.PopulateAuditOutput_Horse_Power}{EnumUtils<HorsePower>.GetDescription(programData.HP)}")
              .AppendLine()
              .AppendLine($"{CommonResource.PopulateAuditOutput_Op_Mode}{operatingMode}")
              .AppendLine();

            // A Diagnostic program ends after the operating-mode line, so its summary shows "No
            // Run" and has no rotation line.
            if(programData.OpMode == OperatingMode.Diagnostic)
            {
                return operation.ToString();
            }

            operation.AppendLine($"{CommonResource.PopulateAuditOutput_Rotation}{programData.DirectionOfRotation.ToString()}")
            .AppendLine();


            return operation.ToString();
        }

        protected override OperationSuccess IsMotorAuditAllowed()
        {
            // A passing base check is returned at once; only on failure is the check repeated
            // against a fresh default memory map, and the result of that second check is returned.
            OperationSuccess success = base.IsMotorAuditAllowed();
            if (success.Success)
            {
                return success;
            }

            return base.IsMotorAuditAllowed(MemoryMapHelper.CreateUserMemory());
        }

        protected override (bool, string, string, Guid) LocateProgram(List<string> applicationNames, ref Guid programId)
        {
            // An id supplied by the caller is used as given, with no read from the motor.
            if (programId != Guid.Empty)
            {
                return base.LocateProgram(applicationNames, ref programId);
            }

            // The id read from the motor is written back through the ref parameter, so the caller
            // sees it as well.
            programId = ReadProgramIdentifier();
            if (programId == Guid.Empty)
            {
                // An empty id gives a failed result with empty names, and the base lookup is not
                // called.
                return (false, string.Empty, string.Empty, Guid.Empty);
            }

            return base.LocateProgram(applicationNames, ref programId);
        }

        public override bool ProgramIsValid(string applicationPathPath, string programName)
        {
            return false;
        }

        public override bool ApplicationIsValid(string applicationPathPath)
        {
            return false;
        }
    }
}
