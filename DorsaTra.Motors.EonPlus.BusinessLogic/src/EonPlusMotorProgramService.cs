/*
 * Specializes the generic motor program service for this motor type by fixing its motor type id,
 * secondary memory mapping file and memory sections, and by supplying the UserMemoryEonPlus and
 * SecondaryUserMemory5P0 objects the base class works with. Validation and post-write steps are
 * delegated to SecondaryMemoryHelper with the same two type arguments, so the primary and
 * secondary memory models must stay paired. Audit text is built by loading a program's saved
 * configuration from its application file, decoding it, and formatting name, horsepower, operating
 * mode and, for most modes, rotation. The PWM support interface is implemented explicitly and
 * forwards to base members.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.PWM;
using DorsaTra.Motors.EonPlus.Infrastructure.Interfaces;
using DorsaTra.Motors.EonPlus.Infrastructure.Models;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging.Interfaces;
using Encryption = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.Encryption;

namespace DorsaTra.Motors.EonPlus.BusinessLogic
{
    public class EonPlusMotorProgramService : MotorProgramService<UserMemoryEonPlus, SecondaryUserMemory5P0>, IEonPlusMotorProgramService, IMotorProgramService, IMotorPWMSupport
    {
        public EonPlusMotorProgramService(IApplicationSettingsServiceBase applicationSettingService, IApplicationRepository applicationRepository,
            IProgramRepository programRepository, ICommunicationService communicationService,
            ISharedVariablesService sharedVariablesService, IAppLogger logger, ISerialLogService serialLogService,
            ICommManager commManager, ILicenseProvider licenseProvider, IInteractivityService interactivityService, IIntegrityVerification integrityVerificationService, IProgrammingLog programmingLog)
            : base(applicationSettingService, applicationRepository, programRepository, communicationService, sharedVariablesService, logger, serialLogService, commManager, licenseProvider, interactivityService, integrityVerificationService, programmingLog)
        {
            // These assignments run only after the base constructor returns, so they are not yet
            // in place while it runs; the mapping path set here is also what
            // MotorSpecificActionsAfterWrite passes to the helper.
            MotorTypeId = 0x20;
            MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH = "vEE_sEE_Type1_Def.bin1";
            OverrideUserMemory = true;
            MemorySections = new[] { MemorySectionNumber.A100, MemorySectionNumber.A120, MemorySectionNumber.A140 };

        }

        #region Overrides of MotorProgramService<UserMemoryEonPlus,SecondaryUserMemory5P0>

        protected override SecondaryUserMemory CreateSecondaryUserMemory(SecondaryMemoryReadType readMode)
        {
            // readMode is not used: every read mode gets a new SecondaryUserMemory5P0 built with
            // its parameterless constructor.
            return new SecondaryUserMemory5P0();
        }

        protected override bool MotorSpecificActionsAfterWrite(UserMemory writtenUserMemory, UserMemory newUserMemory)
        {
            // The base post-write steps run first and their result is discarded; only the helper's
            // result decides the return value. The helper gets both memories cast with as, the
            // mapping file path, false and the Motor read type.
            base.MotorSpecificActionsAfterWrite(writtenUserMemory, newUserMemory);

            return SecondaryMemoryHelper<UserMemoryEonPlus, SecondaryUserMemory5P0>.
                MotorSpecificActionsAfterWrite(writtenUserMemory as UserMemoryEonPlus, newUserMemory as UserMemoryEonPlus, MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH, false, SecondaryMemoryReadType.Motor);
        }

        public override UserMemory CreateUserMemory(byte[] memoryData)
        {
            // Raw memory bytes are wrapped with the secondary read type always set to Motor.
            return new UserMemoryEonPlus(memoryData, SecondaryMemoryReadType.Motor);
        }

        protected override bool ReadMemorySpecificMotor(UserMemory motorUserMemory)
        {
            // Short-circuits: a motor that was never programmed skips the secondary read and
            // counts as success; otherwise the result is that of ReadSecondaryMemory.
            return (motorUserMemory.NeverProgrammed() || ReadSecondaryMemory(motorUserMemory));
        }

        protected override bool StoreCopyOfProductionValues(UserMemory userMemory)
        {
            // Passes true to UpdateSecondaryMemoryByUserMemory, whose result becomes this step's
            // success.
            return UpdateSecondaryMemoryByUserMemory(userMemory, true);
        }

        protected override bool ValidateMotorSecondary(UserMemory motorToValidate, UserMemory motorToValidateAgainst)
        {
            // Both arguments are cast with as, so a memory that is not a UserMemoryEonPlus reaches
            // the helper as null.
            return SecondaryMemoryHelper<UserMemoryEonPlus, SecondaryUserMemory5P0>.
                ValidateMotorSecondary(motorToValidate as UserMemoryEonPlus, motorToValidateAgainst as UserMemoryEonPlus);
        }

        public override bool ProgramIsValid(string applicationPathPath, string programName)
        {
            return true; 
        }

        public override bool ApplicationIsValid(string applicationPathPath)
        {
            return true; 
        }

        protected override string PopulateAuditOutput(string applicationName, string programName)
        {
            // The application file is the application name plus the .MELVAVEL_Application extension
            // under the configured application path.
            string motorProgramFileName = Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath,
            applicationName + ".MELVAVEL_Application");

            EonPlusConfigurationModel modelOut;
            string integrityCrc;
            modelOut = GetProgramData<EonPlusConfigurationModel>(motorProgramFileName, programName, out integrityCrc);

            // GetProgramData returns the named program's model together with its integrity CRC,
            // and Decode uses that CRC on the same model object before any of its fields are read.
            Encryption.Decode(modelOut, integrityCrc);

	        // Only DiscreteSpeeds and VariableSpeed get their own label; any other mode value is
	        // printed as No Run.
	        string opModeString;
	        if (modelOut.OpMode == OperatingMode.DiscreteSpeeds)
	        {
		        opModeString = "Discrete Speeds";
	        }
	        else if (modelOut.OpMode == OperatingMode.VariableSpeed)
	        {
		        opModeString = "Variable Speed";
	        }
	        else
	        {
		        opModeString = "No Run";
	        }

			// The name line joins the application name and the model name with a tilde, so
			// application Fan1 with model Low gives "Name: Fan1~Low"; horsepower is printed
			// through EnumUtils<HorsePower>.GetDescription.
			var output = new StringBuilder()
				.AppendLine("Name: " + applicationName + "~" + modelOut.Name)
                .AppendLine()
				.AppendLine(CommonResource.PopulateAuditOutput_Horse_Power + EnumUtils<HorsePower>.GetDescription(modelOut.HP))
                .AppendLine()
				.AppendLine(CommonResource.PopulateAuditOutput_Op_Mode + opModeString)
				.AppendLine();

	        // With OutputPowerAutomatic the text ends after the mode line, so no rotation
	        // direction is reported.
	        if (modelOut.OpMode == OperatingMode.OutputPowerAutomatic)
	        {
				return output.ToString();
            }

			// Rotation is written as the enum member's name from ToString, not as a description
			// text.
			output.AppendLine(CommonResource.PopulateAuditOutput_Rotation + modelOut.DirectionOfRotation.ToString())
				.AppendLine();

			return output.ToString();
		}

        #endregion
        #region IMotorPWMSupport Members
        /// <summary>
        /// Explicit interface members are reachable only through an IMotorPWMSupport reference;
        /// both accessors read and write the inherited PerformanceTestMatrix.
        /// </summary>
        List<PerformanceTestMatrixItem> IMotorPWMSupport.PerformanceTestMatrix
        {
            get { return PerformanceTestMatrix; }
            set { PerformanceTestMatrix = value; }
        }

        List<PerformanceTestTypes> IMotorPWMSupport.GetAvailableTest(RegulationMode regulationMode, OutputMode outputMode)
        {
            // Forwards both arguments unchanged to the base implementation.
            return base.GetAvailableTest(regulationMode, outputMode);
        }
        #endregion
    }
}
