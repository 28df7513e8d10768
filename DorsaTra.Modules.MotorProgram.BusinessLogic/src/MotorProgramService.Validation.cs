/*
 * Provides the motor-programming business logic. It lists the performance tests allowed for a
 * regulation and output mode, and it loads an application file and binds it to a registered motor
 * type. It also checks a new program against the motor before writing. Application files are read
 * through ApplicationRepository and matched by motor type id against
 * SharedVariablesService.RegisteredMotors. Voltage checks log through Logger, and memory
 * comparisons either walk the reference motor's memory map entry by entry or compare a raw byte
 * range of secondary memory. Several members are virtual, so derived services for specific memory
 * types can replace the default checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MELVAVEL.Shared.ApplicationSettings.Base;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.PWM;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Logging;

namespace DorsaTra.Modules.MotorProgram.BusinessLogic
{
	/// <summary>
	/// Represents a implementation of the the business logic for handling motor programming.
	/// </summary>
	/// <typeparam name="TUserMemory">Type of the user memory.</typeparam>
	/// <typeparam name="TSecondaryUserMemory">Type of the secondary user memory.</typeparam>
	public partial class MotorProgramService<TUserMemory, TSecondaryUserMemory> : IMotorProgramService
		where TUserMemory : UserMemory
		where TSecondaryUserMemory : SecondaryUserMemory
	{
		/// <summary>
		/// The toolbox revision limit.
		/// </summary>
		protected static readonly byte ToolboxRevisionLimit = 11;


		#region Methods
		/// <summary>
		/// Gets the type of the performance test.
		/// </summary>
		/// <param name="regulationMode">The regulation mode.</param>
		/// <param name="outputMode">The output mode.</param>
		/// <returns></returns>
		public List<PerformanceTestTypes> GetAvailableTest(RegulationMode regulationMode, OutputMode outputMode)
		{
			// The test matrix is built lazily on the first request and then reused by every later
			// call.
			if (PerformanceTestMatrix == null)
			{
				InitializeMatrix();
			}

			// Keeps only rows whose regulation mode and output mode both match, so an unsupported
			// combination yields an empty list rather than null.
			return
			PerformanceTestMatrix.Where(k => k.RegulationMode == regulationMode && k.OutputMode == outputMode).Select(
					item => item.TestType).
					ToList();
		}


		/// <summary>
		/// Deletes the file if it exists.
		/// </summary>
		/// <param name="filePath">The file path.</param>
		private static void DeleteFileIfExists(string filePath)
		{
			// Null or empty paths return quietly instead of reaching File.Exists.
			if (string.IsNullOrEmpty(filePath))
			{
				return;
			}

			// The delete runs only when the file is present, so a missing file is not treated as
			// an error.
			if (File.Exists(filePath)) File.Delete(filePath);
		}

		/// <summary>
		/// Gets the name of the application by path.
		/// </summary>
		/// <param name="filePath">The file path.</param>
		/// <returns></returns>
		private static string GetApplicationNameByPath(string filePath)
		{
			string fileName = Path.GetFileName(filePath);

			// A null path gives a null file name, and names of zero or one character are treated
			// as having no application name.
			if (fileName == null || fileName.Length <= 1)
			{
				return string.Empty;
			}

			// Only the last dot is cut, so "motor.v2.hex" becomes "motor.v2", and a name with no
			// dot is returned unchanged.
			int index = fileName.LastIndexOf(".", StringComparison.Ordinal);
			if (index >= 0)
			{
				// remove extension
				fileName = fileName.Remove(index);
			}

			return fileName;
		}

		/// <summary>
		/// Verifies the voltage.
		/// </summary>
		/// <param name="userMemoryMotor">The user memory as read directly from the motor.</param>
		/// <param name="newUserMemory">The new user memory as from an application.</param>
		/// <returns></returns>
		protected virtual bool VerifyVoltage(UserMemory userMemoryMotor, UserMemory newUserMemory)
		{
			var msg = string.Empty;
			var detailedMessage = string.Empty;
			
			// The check is skipped when the program accepts any voltage (compared
			// case-insensitively) or is for BuilderX. Otherwise the new program validates itself
			// against the motor's voltage, product type and ContRev value.
			if (newUserMemory.ProgramExpectedVoltage.ToLower() != "any" &&
				newUserMemory.MotorProductType != ProductTypes.BuilderX &&
				!newUserMemory.ValidateExpectedVoltage(
				userMemoryMotor.MotorVoltage, userMemoryMotor.MotorProductType, userMemoryMotor.ContRev()))
			{
				// Logged as an error naming both voltages; returning false tells the caller to
				// abort the write.
				msg = string.Format("Voltage mismatch detected. The program is '{0}'. The motor is configured as '{1}'. Operation aborted.", newUserMemory.MotorVoltage, userMemoryMotor.MotorVoltage);
				Logger.Log(LogTypes.Error, LogLevels.Required, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, msg);
				return false;
			}

			if (detailedMessage.Length <= 0) return true;

			if (InteractivityService.ConfirmationDialog(detailedMessage + Environment.NewLine + Environment.NewLine + Properties.Resources.Msg_ContinueWithWriteOperation, Properties.Resources.Msg_WriteToMotor))
			{
				return true;
			}
			msg = Properties.Resources.Msg_ErrorWriteAborted;
			Logger.Log(LogTypes.Warning, LogLevels.Required, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, msg);
			return false;
		}

		/// <summary>
		/// Reads the type of the motor application information without computing additional information such as motor application length and checksum.
		/// </summary>
		/// <param name="applicationFileInfo">The application file info.</param>
		/// <returns></returns>
		public MotorApplicationInformation ReadMotorTypeApplicationInformation(FileInfo applicationFileInfo)
		{
			// Returns whatever the repository reads, and LoadApplication treats a null result as a
			// failed load.
			return ApplicationRepository.ReadApplicationInformation(applicationFileInfo);
		}

		/// <summary>
		/// Loads the application and sets the motor type object.
		/// </summary>
		/// <param name="applicationFile">The application file.</param>
		/// <param name="application">The application.</param>
		/// <returns></returns>
		public bool LoadApplication(FileInfo applicationFile, out MotorApplicationInformation application)
		{

			// Set first so that every failure path leaves the out value null.
			application = null;

			// read the application without computing the checksum or application length.  This will be matched against the motor type id in the application file
			MotorApplicationInformation motorApplication = ReadMotorTypeApplicationInformation(applicationFile);
			// A file that cannot be read yields null, which ends the load.
			if (motorApplication == null)
				return false;

			// ensure the registered motors include the motor type
			int motorTypeId = motorApplication.MotorTypeId;
			// The application is rejected when no registered motor carries its type id.
			if (SharedVariablesService.RegisteredMotors.All(m => m.TypeIdentifier != motorTypeId))
				return false;

			// get the motor type from the registered motors
			MotorType motorType = SharedVariablesService.RegisteredMotors.SingleOrDefault(m => m.TypeIdentifier == motorTypeId);
			// SingleOrDefault expects at most one registered motor per type id; with duplicates it
			// throws instead of picking one.
			if (motorType == null)
				return false;

			// use the information in the motor application information along with the motor type
			motorApplication.MotorType = motorType;
			// The out value is set only after the motor type is attached, so callers never receive
			// an application without it.
			application = motorApplication;

			return true;
		}

		/// <summary>
		/// Determines whether the receiving motor and the reference motor are same.
		/// </summary>
		/// <param name="motorToValidate">The motor to validate.</param>
		/// <param name="motorToValidateAgainst">The motor to validate against.</param>
		/// <returns></returns>
		protected static bool ValidateMotor(UserMemory motorToValidate, UserMemory motorToValidateAgainst)
		{

			// The reference motor's map drives the comparison, so only parameters it defines are
			// checked, and each is read at its declared width.
			foreach (var memoryMapEntry in motorToValidateAgainst.Map.MemoryMapDefinitions.Entries)
			{
				switch (memoryMapEntry.ParameterType)
				{
					case MemoryDataType.Byte:
						if (motorToValidate.GetByteValueAt(memoryMapEntry.Parameter) !=
							motorToValidateAgainst.GetByteValueAt(memoryMapEntry.Parameter))
						{
							// The first differing value ends the whole check with false; later
							// entries are not examined.
							return false;
						}
						break;
					case MemoryDataType.Word:
						// make sure the user memory at the index has the same value as the reference motor
						if (motorToValidate.GetWordValueAt(memoryMapEntry.Parameter) !=
							motorToValidateAgainst.GetWordValueAt(memoryMapEntry.Parameter))
						{
							return false;
						}

						break;
						
					case MemoryDataType.LongWord:
						// make sure the user memory at the index has the same value as the reference motor
						if (motorToValidate.GetLongWordValueAt(memoryMapEntry.Parameter) !=
							motorToValidateAgainst.GetLongWordValueAt(memoryMapEntry.Parameter))
						{
							return false;
						}

						break;
					case MemoryDataType.Ascii:
						if (motorToValidate.GetAsciiValueAt(memoryMapEntry.Parameter) !=
							motorToValidateAgainst.GetAsciiValueAt(memoryMapEntry.Parameter))
						{
							return false;
						}
						break;
					case MemoryDataType.Reserved:
						// Reserved entries are never compared, and data types with no case here
						// are passed over the same way.
						continue;
				}
			}

			// Reached only when every mapped value matches, or when the map has no entries at all.
			return true;
		}

		/// <summary>
		/// The programmed-by bits of the interface the motor is programmed through, ORed by the
		/// EonC and MPT51 services into the eeProgBy byte: none for the serial box, 0x10 for an NFC reader.
		/// </summary>
		protected byte GetProgByInterfaceType()
		{
			return ApplicationSettingService.CommInterface.SelectedCommInterfaceType == MELVAVEL.Shared.ApplicationSettings.Base.Enums.CommInterfaceEnum.Serial ? (byte)0 : (byte)0x10;
		}

		/// <summary>
		/// Validates the motor secondary.
		/// </summary>
		/// <param name="motorToValidate">The motor to validate.</param>
		/// <param name="motorToValidateAgainst">The motor to validate against.</param>
		/// <returns></returns>
		protected virtual bool ValidateMotorSecondary(UserMemory motorToValidate, UserMemory motorToValidateAgainst)
		{
			// The default accepts every motor; derived services override this to add checks on
			// secondary memory.
			return true;
		}

		/// <summary>
		/// Validates the motor.
		/// </summary>
		/// <param name="motorToValidate">The motor to validate.</param>
		/// <param name="refMotor">The reference motor.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="length">The length.</param>
		/// <returns></returns>
		protected bool ValidateMotor(SecondaryUserMemory motorToValidate, SecondaryUserMemory refMotor, short offset = -1, short length = -1)
		{
			// A negative offset means the caller wants the reference motor's own range, so both
			// offset and length are taken from it, even if a length was passed.
			if (offset < 0)
			{
				// The start offset is assembled from two bytes with the high byte shifted left by
				// eight: high 1 and low 32 give 256 + 32 = 288.
				offset = (short)((Convert.ToInt16(refMotor.UserMemoryStartingOffsetHigh) << 8) + Convert.ToInt16(refMotor.UserMemoryStartingOffsetLow));
				length = refMotor.UserMemoryBytesToReadWrite;
			}
			else if (length < 0)
			{
				// With an explicit offset but no length, only the length falls back to the
				// reference value.
				length = refMotor.UserMemoryBytesToReadWrite;
			}

			// Each index is offset plus i cast to short, and the first byte that differs from the
			// reference returns false at once.
			for (short i = 0; i < length; i++)
			{
				// make sure the user memory at the index has the same value as the reference motor
				if (motorToValidate.ByteValueAt(((short)(offset + i))) != refMotor.ByteValueAt(((short)(offset + i))))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Initializes the configuration model.
		/// </summary>
		/// <param name="userMemory">The user memory.</param>
		/// <returns></returns>
		public virtual ProgramConfigurationModel InitializeConfigurationModel(UserMemory userMemory)
		{
			// The default builds no model and returns null; derived services override it for their
			// own memory layout.
			return null;
		}
		#endregion

	}//end class
}
