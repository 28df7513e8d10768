/*
 * Serves one motor model by plugging its memory layout, cable-test pass rules, audit text and
 * program lookup into the shared program-service base. The constructor sets the inherited model
 * id, the secondary memory mapping path, the memory sections and the override flag, and the
 * overrides below rely on those values. Program listing builds a filter from event arguments,
 * calls the base filter and appends any matches into the caller's argument list. The audit text
 * comes from a stored program file that is decoded in place before its fields are read. Program
 * lookup on a connected motor falls back to reading the identifier from the motor when the caller
 * passes none.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors._142R.Infrastructure;
using DorsaTra.Motors._142R.Infrastructure.Business_Logic;
using DorsaTra.Motors._142R.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Interactivity;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Encryption = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.Encryption;

namespace DorsaTra.Motors._142R.BusinessLogic
{
    public class MELVAVEL142RMotorProgramService : MotorProgramService<UserMemory142R, SecondaryUserMemory142R>, I142RMotorProgramService
    {
        public MELVAVEL142RMotorProgramService(
            IApplicationSettingsServiceBase applicationSettingService,
            IApplicationRepository applicationRepository,
            IProgramRepository programRepository,
            ICommunicationService communicationService,
            ISharedVariablesService sharedVariablesService,
            IAppLogger logger,
            ISerialLogService serialLogService,
            ICommManager commManager,
            ILicenseProvider licenseProvider,
            IInteractivityService interactivityService,
            IIntegrityVerification integrityVerificationService, 
            IProgrammingLog programmingLog) : base(applicationSettingService, 
                                                    applicationRepository, 
                                                    programRepository, 
                                                    communicationService, 
                                                    sharedVariablesService, 
                                                    logger, 
                                                    serialLogService, 
                                                    commManager, 
                                                    licenseProvider, 
                                                    interactivityService,
                                                    integrityVerificationService,
                                                    programmingLog)
        {
            // Set the inherited model settings for this motor: its product type id, the name of
            // the secondary memory mapping file and the three user memory sections, listed in this
            // order.
            MotorTypeId = (int)Common.ProductTypes.MELVAVEL_ENCLOSED_MOTOR_142R;
            MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH = "vEE_sEE_Type0_Def.bin1";
            MemorySections = new MemorySectionNumber[]
                                {
                                    MemorySectionNumber.User_Memory_Section,
                                    MemorySectionNumber.Secondary_User_Memory_Section,
                                    MemorySectionNumber.Third_User_Memory_Section,
                                };
            OverrideUserMemory = true;
        }

        /// <summary>
        /// Results go back through args.MotorPrograms, not through the return value;
        /// configurationModelFilter is returned exactly as it was passed in.
        /// </summary>
        public MELVAVEL142RConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, MELVAVEL142RConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null)
        {
            try
            {
                var programFilter = new ProgramFilterModel 
                                        {   
                                            ApplicationName = args.ApplicationName,
                                            MotorTypeId = args.MotorTypeId,
                                            ProgramStatus = args.ProgramStatus
                                        };
                // Calls the inherited overload that takes a ProgramFilterModel, so this does not
                // recurse into itself.
                var motorPrograms = FilterPrograms(programFilter);

                // A null result gives a null Count, and null > 0 is false, so both null and an
                // empty list leave args.MotorPrograms untouched.
                if(motorPrograms?.Count > 0)
                {
                    args.MotorPrograms.AddRange(motorPrograms);
                }

            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the caller can't tell a failure from an
                // empty result: args.MotorPrograms may simply stay unchanged.
                Logger.Log(LogTypes.Fatal, LogLevels.Error, CommonResource.LOGGING_MOT_PROG_MODULE_NAME,
                    "Could not read data from the motor memory.");
                Logger.Error(LogTypes.Exception, CommonResource.LOGGING_MOT_PROG_MODULE_NAME, ex.Message, ex);
            }

            return configurationModelFilter;
        }

        /// <summary>
        /// Wraps the raw memory bytes in this model's user memory layout.
        /// </summary>
        public override UserMemory CreateUserMemory(byte[] memoryData) => new UserMemory142R(memoryData);

        /// <summary>
        /// message is always left empty here; the result is false when the link fails or when
        /// either status byte misses a bit of the mask.
        /// </summary>
        public override bool RunCableTest(out string message)
        {
            message = string.Empty;

            if (CommManager.RunCableTestBothDirections(out byte wireStatus, out byte controllerPinStatus) != CommManagerCode.OK)
            {
                return false;
            }

            // Both bits of mask 192 must be set in each byte: for example 0xC3 passes, while 0x80
            // fails because only one of the two bits is set.
            return (wireStatus & 192) == 192 &&
                   (controllerPinStatus & 192) == 192;
        }

        /// <summary>
        /// Unlike RunCableTest, a link failure puts the result code's name in message; a bad status
        /// byte returns false with message still empty.
        /// </summary>
        public override bool RunExpressCableTest(out string message)
        {
            message = string.Empty;

            var resultCode = CommManager.RunExpressCableTestBothDirections(out byte wireStatus, out byte controllerPinStatus);

            if (resultCode != CommManagerCode.OK)
            {
                message = resultCode.ToString();
                return false;
            }

            return (wireStatus & 192) == 192 &&
                   (controllerPinStatus & 192) == 192;
        }

        /// <summary>
        /// Builds the audit text with a Name line, then HP and operating mode lines, each followed
        /// by a blank line; a rotation line is added only when the mode isn't Null.
        /// </summary>
        protected override string PopulateAuditOutput(string applicationName, string programName)
        {
            var applicationPath = Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath, $"{applicationName}.MELVAVEL_Application");
            var programConfiguration = GetProgramData<MELVAVEL142RConfigurationModel>(applicationPath, programName, out string fileExtensionVersion);

            // Decodes the loaded configuration in place using the version returned by
            // GetProgramData; the mode, HP and rotation fields read below depend on this step.
            Encryption.Decode(programConfiguration, fileExtensionVersion);

            string motorOpMode;

            // Any mode other than the two speed modes, Null included, is shown as "No Run".
            if (programConfiguration.OpMode == OperatingMode.Discrete_Speeds)
            {
                motorOpMode = "Discrete Speeds";
            }
            else if (programConfiguration.OpMode == OperatingMode.Variable_Speed)
            {
                motorOpMode = "Variable Speed";
            }
            else
            {
                motorOpMode = "No Run";
            }

            var outputFile = new StringBuilder();
            // The name joins the application and program names with a tilde, e.g. "Name:
            // Fans~Blower".
            outputFile.AppendLine($"Name: {applicationName}~{programConfiguration.Name}");
            outputFile.AppendLine();
            outputFile.AppendLine($"{CommonResource.PopulateAuditOutput_Horse_Power}{EnumUtils<HorsePower>.GetDescription(programConfiguration.HP)}");
            outputFile.AppendLine();
            outputFile.AppendLine($"{CommonResource.PopulateAuditOutput_Op_Mode}{motorOpMode}");
            outputFile.AppendLine();

            // For a Null mode the text stops after the op-mode line, with no rotation line.
            if (programConfiguration.OpMode == OperatingMode.Null)
            {
                return outputFile.ToString();
            }

            outputFile.AppendLine($"{CommonResource.PopulateAuditOutput_Rotation}{programConfiguration.DirectionOfRotation.ToString()}");
            outputFile.AppendLine();

            return outputFile.ToString();
        }

        /// <summary>
        /// Tries the inherited check first; if it fails, the check is run again against a fresh
        /// empty UserMemory142R, and the second result is returned whether or not it succeeds.
        /// </summary>
        protected override OperationSuccess IsMotorAuditAllowed()
        {
            var result = base.IsMotorAuditAllowed();

            if (result.Success)
            {
                return result;
            }

            return base.IsMotorAuditAllowed(new UserMemory142R());
        }

        /// <summary>
        /// When the caller passes an id, the base lookup runs directly; otherwise the id is read
        /// from the motor and written back through the ref parameter before the lookup.
        /// </summary>
        protected override (bool, string, string, Guid) LocateProgram(List<string> applicationNames, ref Guid programId)
        {
            if (programId != Guid.Empty)
            {
                return base.LocateProgram(applicationNames, ref programId);
            }

            programId = ReadProgramIdentifier();

            // If the motor gives back no identifier, the method fails at once with empty names,
            // and the base lookup is skipped.
            if (programId == Guid.Empty)
            {
                return (false, string.Empty, string.Empty, Guid.Empty);
            }

            return base.LocateProgram(applicationNames, ref programId);
        }

        /// <summary>
        /// Both validity checks return false for every input and never look at their arguments.
        /// </summary>
        public override bool ProgramIsValid(string applicationPathPath, string programName) => false;

        public override bool ApplicationIsValid(string applicationPathPath) => false;
    }
}
