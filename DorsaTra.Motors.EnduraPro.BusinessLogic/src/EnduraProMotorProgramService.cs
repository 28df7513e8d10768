/*
 * Specialises the shared motor-program service for the EnduraPro motor type, whose type id and
 * memory sections are fixed in the constructor. The base class drives the programming flow and
 * calls the overrides here at set points: building user memory from raw bytes, the motor-specific
 * check before writing, whether production values are copied, how the program id is found and how
 * the audit text is built. Program filtering returns its results through the caller's event args.
 * The cable tests read one byte from each direction and accept it by bit masks. Audit output reads
 * a program from an application file on disk and converts each tap's demand into the torque unit
 * chosen in settings, using a per-horsepower maximum torque table.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.BusinessLogic.Properties;
using DorsaTra.Modules.MotorProgram.Infrastructure;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EnduraBase.Infrastructure;
using DorsaTra.Motors.EnduraPro.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.EnduraPro.Infrastructure.Helpers;
using DorsaTra.Motors.EnduraPro.Infrastructure.Models;
using DorsaTra.Motors.EnduraPro.Infrastructure.Models.MotorMemory;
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
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Encryption = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.Encryption;
using MemoryMapHelper = DorsaTra.Motors.EnduraPro.Infrastructure.Helpers.MemoryMapHelper;

namespace DorsaTra.Motors.EnduraPro.BusinessLogic
{
	/// <summary>
	/// Closes the generic base over the EnduraPro user and secondary memory types, so base methods
	/// work on those layouts; only the hooks below change the shared behaviour.
	/// </summary>
	public class EnduraProMotorProgramService : MotorProgramService<UserMemoryEnduraPro, SecondaryUserMemoryEnduraPro>, IEnduraProMotorProgramService
	{
		public EnduraProMotorProgramService(IApplicationSettingsServiceBase applicationSettingService, IApplicationRepository applicationRepository,
			IProgramRepository programRepository, ICommunicationService communicationService, ISharedVariablesService sharedVariablesService,
			IAppLogger logger, ISerialLogService serialLogService, ICommManager commManager, ILicenseProvider licenseProvider,
			IInteractivityService interactivityService, IIntegrityVerification integrityVerificationService, IProgrammingLog programmingLog)
			: base(applicationSettingService, applicationRepository,
				programRepository, communicationService, sharedVariablesService, logger, serialLogService, commManager, licenseProvider,
				interactivityService, integrityVerificationService, programmingLog)
		{
			// These values are kept on the base instance and apply to every later call on this
			// service.
			this.MotorTypeId = 26;
			this.MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH = "vEE_sEE_Type2_Def.bin1";
			// Override only user memory as toolbox will program all the sections.
			this.MemorySections = new[] { MemorySectionNumber.UserMemory, MemorySectionNumber.Eeprom1, MemorySectionNumber.Eeprom2 };
			this.OverrideUserMemory = true;
		}

		/// <summary>
		/// Results are returned through args.MotorPrograms, which is appended to rather than
		/// replaced, so programs already in the list stay. The configurationModelFilter argument is
		/// handed back unchanged on every path, including after an error.
		/// </summary>
		public EnduraProConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, EnduraProConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null)
		{
			try
			{
				var programFilterModel = new ProgramFilterModel
				{
					ApplicationName = args.ApplicationName,
					MotorTypeId = args.MotorTypeId,
					ProgramStatus = args.ProgramStatus,
					CrossProgrammingMotorTypes = CrossProgrammingTypesSupported?.ToList()
				};

				// A null or empty result leaves args untouched.
				var filteredPrograms = base.FilterPrograms(programFilterModel);
				if (filteredPrograms?.Count > 0)
				{
					args.MotorPrograms.AddRange(filteredPrograms);
				}
			}
			catch (Exception ex)
			{
				// Any failure is swallowed. The external log gets only a generic line with no
				// exception, while the message and exception go to the internal log, so callers
				// see a normal return with possibly no programs added.
				Logger.Log(LogTypes.External,
					LogLevels.Important,
					CommonResource.LOGGING_MOT_PROG_MODULE_NAME,
					"Could not read data from the motor memory.",
					exception: null,
					applicationName: "");

				Logger.Error(LogTypes.Internal,
					CommonResource.LOGGING_MOT_PROG_MODULE_NAME,
					ex.Message,
					ex,
					applicationName: "");
			}

			return configurationModelFilter;
		}

		/// <summary>
		/// Builds the EnduraPro layout with no defaults applied; compare the overload below.
		/// </summary>
		public override UserMemory CreateUserMemory(byte[] memoryData)
		{
			return MemoryMapHelper.CreateUserMemory(memoryData);
		}

		/// <summary>
		/// Builds user memory from the motor's bytes. Only when mptToBeProgrammed is 0 or 7 does it
		/// overwrite a fixed set of bytes with defaults from the X13 user memory map; any other
		/// value returns the parsed memory untouched.
		/// </summary>
		public override UserMemory CreateUserMemory(byte[] memoryData, int mptToBeProgrammed)
		{
			var userMemoryEnduraPro = MemoryMapHelper.CreateUserMemory(memoryData);
			// With null data the defaults step, which indexes memoryData, is skipped and the
			// helper's result is returned as is.
			if (memoryData == null)
			{
				return userMemoryEnduraPro;
			}

			if (mptToBeProgrammed == 0 || mptToBeProgrammed == 7)
			{
				var mmdX13 = X13MemoryMapHelper.GetUserMemoryMap();

				// Each default is looked up by parameter name and parsed as a byte, so a default
				// string that is not a number from 0 to 255 makes byte.Parse throw.
				byte defaultRampRate = byte.Parse(mmdX13.MemoryMapDefinitions.Entries
					.FirstOrDefault(x => string.Equals(x.Parameter, "_nvMaxRise")).Parameter_Default);
				userMemoryEnduraPro.UpdateByteValueAt("_nvMaxRise", defaultRampRate);

				byte defaultDisAlgSlowDwn = byte.Parse(mmdX13.MemoryMapDefinitions.Entries
					.FirstOrDefault(x => string.Equals(x.Parameter, "_nvMflg0")).Parameter_Default);

				// Keeps the top three bits of the motor's current _nvMflg0 byte and ORs in the
				// default. For example, default 0x05 with motor byte 0xA3 gives 0x05 | 0xA0 =
				// 0xA5. The offset comes from the X13 map, so it indexes the raw data by that
				// layout.
				userMemoryEnduraPro.UpdateByteValueAt("_nvMflg0", (byte)((defaultDisAlgSlowDwn) | (memoryData[(int)mmdX13.OffsetOfParameter("_nvMflg0")] & 0xE0)));

				userMemoryEnduraPro.UpdateByteValueAt("_nvStrMin", byte.Parse(mmdX13.MemoryMapDefinitions.Entries
					.FirstOrDefault(x => string.Equals(x.Parameter, "_nvStrMin")).Parameter_Default));
				userMemoryEnduraPro.UpdateByteValueAt("_nvStrCnt", byte.Parse(mmdX13.MemoryMapDefinitions.Entries
					.FirstOrDefault(x => string.Equals(x.Parameter, "_nvStrCnt")).Parameter_Default));
				// From here on, several writes use a target name that differs from the X13 source
				// name, so each target receives the default listed under the source name.
				userMemoryEnduraPro.UpdateByteValueAt("_nvDrRtry", byte.Parse(mmdX13.MemoryMapDefinitions.Entries
					.FirstOrDefault(x => string.Equals(x.Parameter, "_nvCwait")).Parameter_Default));
				userMemoryEnduraPro.UpdateByteValueAt("_nvBBevnt_dis1", byte.Parse(mmdX13.MemoryMapDefinitions.Entries
					.FirstOrDefault(x => string.Equals(x.Parameter, "_nvMaxAcc")).Parameter_Default));

				userMemoryEnduraPro.UpdateByteValueAt("_nvDrRnTm", byte.Parse(mmdX13.MemoryMapDefinitions.Entries
					.FirstOrDefault(x => string.Equals(x.Parameter, "_nvStadv")).Parameter_Default));

				userMemoryEnduraPro.UpdateByteValueAt("_nvDrDmd", byte.Parse(mmdX13.MemoryMapDefinitions.Entries
					.FirstOrDefault(x => string.Equals(x.Parameter, "_nvPwrMax")).Parameter_Default));
				userMemoryEnduraPro.UpdateByteValueAt("_nvFCtime", byte.Parse(mmdX13.MemoryMapDefinitions.Entries
					.FirstOrDefault(x => string.Equals(x.Parameter, "_nvFCtime")).Parameter_Default));
				userMemoryEnduraPro.UpdateByteValueAt("_nvTecmate", byte.Parse(mmdX13.MemoryMapDefinitions.Entries
					.FirstOrDefault(x => string.Equals(x.Parameter, "_nvTecmate")).Parameter_Default));
				userMemoryEnduraPro.UpdateByteValueAt("_nvBBflg1", byte.Parse(mmdX13.MemoryMapDefinitions.Entries
					.FirstOrDefault(x => string.Equals(x.Parameter, "_nvBBflg1")).Parameter_Default));

				userMemoryEnduraPro.UpdateByteValueAt("_nvDelMax", byte.Parse(mmdX13.MemoryMapDefinitions.Entries
					.FirstOrDefault(x => string.Equals(x.Parameter, "_nvDelMax")).Parameter_Default));

				userMemoryEnduraPro.UpdateByteValueAt("_nvCutSRoffSpd", byte.Parse(mmdX13.MemoryMapDefinitions.Entries
					.FirstOrDefault(x => string.Equals(x.Parameter, "_nvCutSRoffSpd")).Parameter_Default));

				// Runs after all writes so the stored checksums cover the changed bytes; an update
				// placed below this line would leave a checksum that no longer matches.
				userMemoryEnduraPro.RecalculateStoredChecksums();
			}

			return userMemoryEnduraPro;
		}

		/// <summary>
		/// Passes only if the comm call returns Ok and both bytes carry the expected high bits;
		/// message stays empty on every path, including failure.
		/// </summary>
		public override bool RunCableTest(out string message)
		{
			message = string.Empty;
			byte valueLeft;
			byte valueRight;

			var returnCode = CommManager.RunCableTestBothDirections(out valueLeft, out valueRight);
			if (returnCode != CommManagerCode.Ok)
			{
				return false;
			}

			// Left needs all of its top four bits set, right only its top three. Left 0xF3 and
			// right 0xE5 pass, while right 0xC5 fails because 0xC5 & 0xE0 is 0xC0.
			return (valueLeft & 0xF0) == 0xF0 && (valueRight & 0xE0) == 0xE0;
		}

		/// <summary>
		/// Unlike RunCableTest, a non-Ok return code is passed back as its name in message.
		/// </summary>
		public override bool RunExpressCableTest(out string message)
		{
			message = string.Empty;
			CommManagerCode returnCode;
			byte valueLeft;
			byte valueRight;
			returnCode = CommManager.RunExpressCableTestBothDirections(out valueLeft, out valueRight);
			if (returnCode != CommManagerCode.Ok)
			{
				message = returnCode.ToString();
				return false;
			}
			// Right is masked with 0xF0 and must equal 0xE0, so bit 4 must be clear. Right 0xE5
			// passes but 0xF5 fails here, although 0xF5 passes the full cable test above.
			return (valueLeft & 0xF0) == 0xF0 && (valueRight & 0xF0) == 0xE0;
		}

		protected override bool ValidateBeforeWriteMotorMotorSpecific(UserMemory userMemory, UserMemory userMemoryMotor, ProgramConfigurationModel programConfigurationModel)
		{
			// Rejects the memory when its low-speed flag is set but the licence does not allow
			// lower speed for EnduraPro. The user sees popup 450, the external log records it, and
			// false reports the check as failed.
			if (userMemory.LowSpeedLimitFlag() && !LicenseProvider.IsLowerSpeedSupported(ProductTypes.EnduraPro))
			{
				DisplayPopupErrorMessage(450, "Unknown parameter detected.", null);
				Logger.Log(LogTypes.External,
					LogLevels.Important,
					Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
					CommonResource.ParamNotRecognizedInAppFile,
					null,
					applicationName: "");
				return false;
			}
			return true;
		}

		protected override bool StoreCopyOfProductionValues(UserMemory userMemory)
		{
			// Only slave-voltage motors get the base behaviour; every other voltage returns true
			// at once, so nothing is copied for them.
			if (userMemory.MotorVoltage != MotorVoltageType.Slave)
			{
				return true;
			}
			return base.StoreCopyOfProductionValues(userMemory);
		}

		protected override OperationSuccess IsMotorAuditAllowed()
		{
			// A passing base check is returned as is. Only when it fails is a newly created
			// EnduraPro user memory handed to the IsMotorAuditAllowed overload, whose result
			// becomes the answer.
			var performSecurityCheck = base.IsMotorAuditAllowed();
			if (performSecurityCheck.Success)
			{
				return performSecurityCheck;
			}

			var motorMemory = MemoryMapHelper.CreateUserMemory();

			return IsMotorAuditAllowed(motorMemory);
		}

		/// <summary>
		/// Builds a plain-text summary: name, horsepower and operating mode always, rotation unless
		/// the mode is Off, and a five-row tap table only for discrete speeds.
		/// </summary>
		protected override string PopulateAuditOutput(string applicationName, string programName)
		{
			// Prefers the .MELVAVEL_Application file when it exists in the application folder;
			// otherwise it uses the .X13_Application name without checking that this file exists.
			var applicationPathWithFileName = applicationName + ".MELVAVEL_Application";
			if (!File.Exists(Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath, applicationName + ".MELVAVEL_Application")))
			{
				applicationPathWithFileName = applicationName + ".X13_Application";
			}
			var applicationPath = Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath, applicationPathWithFileName);

			var programConfiguration = GetProgramData<EnduraProConfigurationModel>(applicationPath, programName, out var dateTimeGenerated);
			// Program fields are decoded with the generation time before any of them is read
			// below.
			Encryption.Decode(programConfiguration, dateTimeGenerated);

			// Any mode other than DiscreteSpeed or Regulation, Off included, is shown as No Run.
			var opMode = programConfiguration.OpMode == OperatingMode.DiscreteSpeed ? "Discrete Speeds" : programConfiguration.OpMode == OperatingMode.Regulation ? "Variable Speed" : "No Run";

			var sb = new StringBuilder()
				.AppendLine("Name: " + applicationName + "~" + programConfiguration.Name)
				.AppendLine()
				.AppendLine(CommonResource.PopulateAuditOutput_Horse_Power + EnumUtils<HorsePower>.GetDescription(programConfiguration.HP))
				.AppendLine()
				.AppendLine(CommonResource.PopulateAuditOutput_Op_Mode + opMode)
				.AppendLine();

			// Off programs end the summary after the mode line, so no rotation or taps are listed.
			if (programConfiguration.OpMode == OperatingMode.Off)
			{
				return sb.ToString();
			}

			sb.AppendLine(CommonResource.PopulateAuditOutput_Rotation + programConfiguration.DirectionOfRotation.ToString())
				.AppendLine();

			if (programConfiguration.OpMode == OperatingMode.DiscreteSpeed)
			{
				// The first value column follows the unit set in application settings, while the
				// second is always a percentage.
				sb.AppendLine(CommonResource.PopulateAuditOutput_Demand_Unit + EnumUtils<TorqueDemandUnits>.GetDescription(ApplicationSettingService.ValuesAndStatistics.TorqueDemandUnits))
					.AppendLine()
					.Append(CommonResource.PopulateAuditOutput_Taps)
					.Append(CommonResource.PopulateAuditOutput_Separator)
					.Append(CommonResource.PopulateAuditOutput_Torque)
					.Append(CommonResource.PopulateAuditOutput_Separator)
					.Append(CommonResource.PopulateAuditOutput_torquePercentage)
					.Append(CommonResource.PopulateAuditOutput_Separator);

				// Each row shows the tap value rounded to two places, then formatted with one
				// decimal and at least two integer digits, so 7.26 prints as 07.3. The percentage
				// is rounded to one place, so 45.67 prints as 45.7%.
				sb.AppendLine()
					.Append(Resource.TapsNamePhrase + 1 + CommonResource.PopulateAuditOutput_Separator)
					.Append(Math.Round(CalculateTapDisplayValue(programConfiguration.Tap1Demand, programConfiguration.HP), 2).ToString("00.0"))
					.Append(CommonResource.PopulateAuditOutput_Separator + CommonResource.PopulateAuditOutput_Separator)
					.Append(Math.Round(DemandUnitShortRangeConverterHelper.DemandToPercentage(programConfiguration.Tap1Demand), 1).ToString("00.0") + "%")
					.Append(CommonResource.PopulateAuditOutput_Separator);
				sb.AppendLine()
					.Append(Resource.TapsNamePhrase + 2 + CommonResource.PopulateAuditOutput_Separator)
					.Append(Math.Round(CalculateTapDisplayValue(programConfiguration.Tap2Demand, programConfiguration.HP), 2).ToString("00.0"))
					.Append(CommonResource.PopulateAuditOutput_Separator + CommonResource.PopulateAuditOutput_Separator)
					.Append(Math.Round(DemandUnitShortRangeConverterHelper.DemandToPercentage(programConfiguration.Tap2Demand), 1).ToString("00.0") + "%")
					.Append(CommonResource.PopulateAuditOutput_Separator);
				sb.AppendLine()
					.Append(Resource.TapsNamePhrase + 3 + CommonResource.PopulateAuditOutput_Separator)
					.Append(Math.Round(CalculateTapDisplayValue(programConfiguration.Tap3Demand, programConfiguration.HP), 2).ToString("00.0"))
					.Append(CommonResource.PopulateAuditOutput_Separator + CommonResource.PopulateAuditOutput_Separator)
					.Append(Math.Round(DemandUnitShortRangeConverterHelper.DemandToPercentage(programConfiguration.Tap3Demand), 1).ToString("00.0") + "%")
					.Append(CommonResource.PopulateAuditOutput_Separator);
				sb.AppendLine()
					.Append(Resource.TapsNamePhrase + 4 + CommonResource.PopulateAuditOutput_Separator)
					.Append(Math.Round(CalculateTapDisplayValue(programConfiguration.Tap4Demand, programConfiguration.HP), 2).ToString("00.0"))
					.Append(CommonResource.PopulateAuditOutput_Separator + CommonResource.PopulateAuditOutput_Separator)
					.Append(Math.Round(DemandUnitShortRangeConverterHelper.DemandToPercentage(programConfiguration.Tap4Demand), 1).ToString("00.0") + "%")
					.Append(CommonResource.PopulateAuditOutput_Separator);
				sb.AppendLine()
					.Append(Resource.TapsNamePhrase + 5 + CommonResource.PopulateAuditOutput_Separator)
					.Append(Math.Round(CalculateTapDisplayValue(programConfiguration.Tap5Demand, programConfiguration.HP), 2).ToString("00.0"))
					.Append(CommonResource.PopulateAuditOutput_Separator + CommonResource.PopulateAuditOutput_Separator)
					.Append(Math.Round(DemandUnitShortRangeConverterHelper.DemandToPercentage(programConfiguration.Tap5Demand), 1).ToString("00.0") + "%")
					.Append(CommonResource.PopulateAuditOutput_Separator);
			}

			return sb.ToString();
		}

		/// <summary>
		/// programId is passed by ref, so a value read from the motor here is also visible to the
		/// caller.
		/// </summary>
		protected override (bool, string, string, Guid) LocateProgram(List<string> applicationNames, ref Guid programId)
		{
			// If we have a program id we are programming for cross programming
			if (programId != Guid.Empty)
			{
				return base.LocateProgram(applicationNames, ref programId);
			}

			// An empty id means the program must be identified from the motor itself.
			programId = ReadProgramIdentifier();
			// We could not read it, so we don't continue with the programming request.
			if (programId == Guid.Empty)
			{
				return (false, string.Empty, string.Empty, Guid.Empty);
			}

			return base.LocateProgram(applicationNames, ref programId);
		}

		/// <summary>
		/// Converts one tap's demand into the unit chosen in settings. Percentage ignores
		/// horsepower, ounce-inch and newton use the horsepower's maximum torque, and any other
		/// unit returns the raw demand.
		/// </summary>
		private double CalculateTapDisplayValue(double demandValue, HorsePower hp)
		{
			double maxTorque = GetMaxTourqeForHorsePower(hp);
			switch (ApplicationSettingService.ValuesAndStatistics.TorqueDemandUnits)
			{
				case TorqueDemandUnits.Percentage:
					return DemandUnitShortRangeConverterHelper.DemandToPercentage(demandValue);

				case TorqueDemandUnits.Ozin:
					return DemandUnitShortRangeConverterHelper.DemandToOz(demandValue, maxTorque);

				case TorqueDemandUnits.Newton:
					return DemandUnitShortRangeConverterHelper.DemandToNewton(demandValue, maxTorque);

				default:
					return demandValue;
			}
		}

		/// <summary>
		/// Gives the maximum torque per horsepower rating, which is passed to the ounce-inch and
		/// newton converters; a rating not in the table yields 0.
		/// </summary>
		private double GetMaxTourqeForHorsePower(HorsePower hp)
		{
			switch (hp)
			{
				case HorsePower.hp6:
					return 80;
				case HorsePower.hp5:
					return 60;
				case HorsePower.hp4:
					return 40;
				case HorsePower.hp3:
					return 27;
				case HorsePower.hp1_7:
					return 17;
				case HorsePower.hp2_5:
					return 25.5;
				case HorsePower.hp3_8:
					return 38;
				case HorsePower.hp5_1:
					return 51;
				default:
					return 0;
			}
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
