/*
 * Reads and overrides motor user memory, decides whether a motor may be reprogrammed, copies
 * production and toolbox version data into secondary memory, writes user memory to the motor with
 * retries and verification, routes coded error dialogs, and derives PWM speed-curve data. Memory
 * moves between UserMemory objects and the motor through CommManager.
 * SharedVariablesService.IsFactoryProgrammer gates the factory-only steps. Errors go through the
 * PopupErrorMessage delegate; the ErrorMessageCodes overload points it at ProgrammingErrorMessage,
 * so later failures show a coded dialog and record the code. Several virtual hooks return true or
 * do nothing here, so derived classes can change that behaviour.
 */
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog.Models;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure;
using DorsaTra.Modules.MotorProgram.Infrastructure.Enums;
using DorsaTra.Modules.MotorProgram.Infrastructure.Events;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.PWM;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog;
using DorsaTra.Shared.Interactivity;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Utilities.Logging.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;

namespace DorsaTra.Modules.MotorProgram.BusinessLogic
{
    public partial class MotorProgramService<TUserMemory, TSecondaryUserMemory> : IMotorProgramService
    where TUserMemory : UserMemory
        where TSecondaryUserMemory : SecondaryUserMemory
    {
        #region Read Motor
        /// <summary>
        /// Copies into the current memory only the entries that the new memory's map marks as
        /// Override, and leaves every other value as read from the motor. Each entry is read and
        /// written with the accessor that matches its declared data type.
        /// </summary>
        protected virtual void UpdateUserMemoryWithOverrides(UserMemory currentMotorUserMemory, UserMemory newMotorUserMemory)
        {
            // ToArray takes a snapshot of the override entries before any value is updated in the
            // current memory.
            foreach (var entryOverride in newMotorUserMemory.Map.MemoryMapDefinitions.Entries.Where(item => item.Override).ToArray())
            {
                var parameter = entryOverride.Parameter;

                switch (entryOverride.ParameterType)
                {
                    case MemoryDataType.Word:
                        currentMotorUserMemory.UpdateWordValueAt(parameter, newMotorUserMemory.GetWordValueAt(parameter));
                        break;
                    case MemoryDataType.LongWord:
                        currentMotorUserMemory.UpdateLongWordValueAt(parameter, newMotorUserMemory.GetLongWordValueAt(parameter));
                        break;
                    case MemoryDataType.Ascii:
                        currentMotorUserMemory.UpdateAsciiValueAt(parameter ,newMotorUserMemory.GetAsciiValueAt(parameter));
                        break;
                    // Any type other than Word, LongWord or Ascii is copied as a single byte, so a
                    // new type would be copied as one byte unless it gets its own case.
                    default:
                        currentMotorUserMemory.UpdateByteValueAt(parameter, newMotorUserMemory.GetByteValueAt(parameter));
                        break;
                }
            }
        }

        /// <summary>
        /// Hook after a read; here it accepts every motor, and a derived class can reject a read by
        /// returning false.
        /// </summary>
        protected virtual bool ValidateAfterReadFromMotorSpecificMotor(UserMemory motorUserMemory, UserMemory configurationUserMemory)
        {
            return true;
        }

        /// <summary>
        /// On a factory-programmer run this clears one bit in the in-memory _nvPassmarksNew byte,
        /// and otherwise leaves memory untouched. It returns true on both paths.
        /// </summary>
        protected virtual bool MarkFactoryProgrammerInitialRead(UserMemory motorUserMemory
            , UserMemory userMemory
            , Action<ProgrammingMotorProgressUpdatedArgs> updateProgrammingProgress
            , string errorMessage)
        {
            if( !SharedVariablesService.IsFactoryProgrammer)
           {
                return true;
            }

            // Mark in memory
            motorUserMemory.UpdateByteValueAt("_nvPassmarksNew"
                , (byte)(motorUserMemory.GetByteValueAt("_nvPassmarksNew") & 0xDF));

            return true;
        }

        #endregion

        #region Read Secondary Memory
        /// <summary>
        /// Hands the attached secondary memory to the overload that reads it. When no secondary
        /// memory is attached, it logs a read error to the console and returns false.
        /// </summary>
        protected virtual bool ReadSecondaryMemory(UserMemory userMemory)
        {
            if(userMemory.SecondaryUserMemory is not null)
            {
                return ReadSecondaryMemory(userMemory.SecondaryUserMemory);
            }

            Logger.Log(Utilities.Logging.LogTypes.Console, Utilities.Logging.LogLevels.Debug, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Properties.Resources.Msg_ErrorReadingDataFromMotor);
            return false;
        }

        #endregion

        #region Read Motor Specific
        /// <summary>
        /// Motor-specific read hook; it has nothing extra to read and reports success.
        /// </summary>
        protected virtual bool ReadMemorySpecificMotor(UserMemory motorUserMemory)
        {
            return true;
        }
        #endregion


        /// <summary>
        /// The checks run in a fixed order. An explicit true allows reprogramming. A
        /// never-programmed motor is then allowed even when allowReprogram is false. Only after
        /// that does an explicit false refuse without asking. A null value falls through to a
        /// confirmation dialog, whose answer is the result.
        /// </summary>
        protected bool ValidateAllowReprogram(bool? allowReprogram, UserMemory userMemory)
        {
            // Already set to reprogram by Maintenance
            if(allowReprogram.HasValue && allowReprogram.Value)
            {
                return true;
            }

            // Always allow reprogram for unprogrammed 
            if (userMemory.NeverProgrammed())
            {
                // Test motor
                return true;
            }

            // Factory data does not allow reprogram, exit without asking user on this motor
            if (allowReprogram.HasValue && allowReprogram.Value == false)
            {
                return false;
            }

            return InteractivityService.ConfirmationDialog(Resource.Msg_MotorPreviouslyProgrammed, Resource.Msg_AllowReprogram);
        }

        /// <summary>
        /// Loads the secondary memory map file on every call and returns the secondary parameter
        /// name paired with the given primary parameter among its special entries.
        /// </summary>
        protected string GetSecondaryName(string primaryParameter)
        {
            try
            {
                var map = new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>, MemorySecondaryMemoryMapEntryBase>();
                map.Initialize(MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH);

                return map.MemoryMapDefinitions.SpecialEntries.Find(attr => attr.MemoryParameter == primaryParameter).SecondaryMemoryParameter;
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Fills secondary memory from user memory, then pushes two regions to the motor: 13 bytes
        /// from eeProgBy, then 6 bytes from eeTB_ver_major. Each write gets one retry. The version
        /// region is sent only if the production region succeeded, and the method returns the
        /// result of the last write attempted.
        /// </summary>
        protected virtual bool StoreCopyOfProductionValues(UserMemory userMemory)
        {
            // Copy the values to secondary
            UpdateSecondaryMemoryByUserMemory(userMemory, isForSepecialEntries: true);

            // Ensure ver numbers are correct
            userMemory.SecondaryUserMemory.DorsaTraVersionMajor = userMemory.GetByteValueAt("TB_ver_major");
            // The version fields are set before the writes because the writes send bytes taken
            // from SEE. Two byte fields plus two ushort fields make up the 6 bytes written at
            // eeTB_ver_major.
            userMemory.SecondaryUserMemory.DorsaTraVersionMinor = userMemory.GetByteValueAt("TB_ver_minor");
            userMemory.SecondaryUserMemory.DorsaTraVersionBuild = (ushort)userMemory.GetWordValueAt("TB_ver_build");
            userMemory.SecondaryUserMemory.DorsaTraVersionRevision = (ushort)userMemory.GetWordValueAt("TB_ver_rev");

            // Prod data
            var offset = userMemory.SecondaryMemoryMap.OffsetOfParameter("eeProgBy");
            // The 16-bit offset is split into the two address bytes the write call expects, e.g.
            // offset 300 (0x012C) gives lowByte 0x2C and highByte 0x01.
            var lowByte = (byte)(offset & 0xFF);
            var highByte = (byte)((offset >> 8) & 0xFF);

            // Sends the 13 SEE bytes that start at the eeProgBy offset, so the buffer and the
            // target address start at the same place.
            var success = CommManager.WriteSecondaryUserMemory(lowByte, highByte, 13, userMemory.SecondaryUserMemory.SEE.Skip(offset).Take(13).ToArray());
            if (!success)
            {
                // A single immediate retry with identical data; a second failure is logged to file
                // and also stops the version write below.
                success = CommManager.WriteSecondaryUserMemory(lowByte, highByte, 13, userMemory.SecondaryUserMemory.SEE.Skip(offset).Take(13).ToArray());
                if (!success)
                {
                    Logger.Error(Utilities.Logging.LogTypes.File, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not store the copy of prod data to secondary memory.");
                }
            }

            // Toolbox version
            if (success)
            {
                // The offset and address bytes are recomputed for the version region and reuse the
                // same variables.
                offset = userMemory.SecondaryMemoryMap.OffsetOfParameter("eeTB_ver_major");
                lowByte = (byte)(offset & 0xFF);
                highByte = (byte)((offset >> 8) & 0xFF);

                success = CommManager.WriteSecondaryUserMemory(lowByte, highByte, 6, userMemory.SecondaryUserMemory.SEE.Skip(offset).Take(6).ToArray());
                if (!success)
                {
                    success = CommManager.WriteSecondaryUserMemory(lowByte, highByte, 6, userMemory.SecondaryUserMemory.SEE.Skip(offset).Take(6).ToArray());
                    if (!success)
                    {
                        Logger.Error(Utilities.Logging.LogTypes.File, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not store the copy of prod data to secondary memory.");
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Motor-group hook with no default behaviour.
        /// </summary>
        protected virtual void DetermineMotorGroup(UserMemory userMemoryMotor, UserMemory userMemoryMotorToValidate)
        {
        }

        #region ErrorMessages
        /// <summary>
        /// Logs a dialog entry, force-closes communication, then raises PopupErrorMessage if one is
        /// set. Failures while logging or closing are swallowed, so the popup is still raised. When
        /// no delegate is set, nothing is shown.
        /// </summary>
        public void DisplayPopupErrorMessage(ErrorMessageCodes errorCode, string motorSerialNumber, string logMessage)
        {
            try
            {
                CreateLog(ErrorCategoryEnum.Dialog, motorSerialNumber," ", Resource.Msg_cnctFailed);
                CommManager?.CloseCommunication();  // Assume communication is in a non-working state so force communication closed when popping the message.
            }
            catch(Exception)
            {
                // ignore  if we are in a bad state with communication.
            }

            PopupErrorMessage?.Invoke((int)errorCode, motorSerialNumber, logMessage);
        }

        /// <summary>
        /// Used only by the factory programmer; elsewhere it returns without logging or showing
        /// anything.
        /// </summary>
        public void DisplayPopupErrorMessage(ErrorMessageCodes errorCode)
        {
            if (!SharedVariablesService.IsFactoryProgrammer)
            {
                return;
            }

            // Points the popup delegate at ProgrammingErrorMessage, so this and every later error
            // dialog in the service records the error code and shows the coded message.
            PopupErrorMessage = ProgrammingErrorMessage;

            DisplayPopupErrorMessage(errorCode, string.Empty, string.Empty);
        }

        /// <summary>
        /// Same log-close-popup order as the public overload, but keyed by a plain int code. When
        /// no popup delegate is set, the message goes to the console error log instead, so the
        /// error is still recorded.
        /// </summary>
        protected void DisplayPopupErrorMessage(int errorCode, string? logMessage, string extraInformation = null)
        {
            CreateLog(ErrorCategoryEnum.Dialog, string.Empty, string.Empty, logMessage);

            try
            {
                CommManager?.CloseCommunication();  // Assume communication is in a non-working state so force communication closed when popping the message.
            }
            catch(Exception)
            {
                // ignore  if we are in a bad state with communication.
            }
            if (PopupErrorMessage is not null)
            {
                PopupErrorMessage(errorCode, logMessage!, extraInformation);
            }
            else
            {
                Logger.Error(Utilities.Logging.LogTypes.Console, CommonResource.MotorProgramModuleName, logMessage, "");
            }
        }

        /// <summary>
        /// The error code is stored before the suppression check, so a run with popups suppressed
        /// still reports which error occurred.
        /// </summary>
        protected void ProgrammingErrorMessage(int errorCode, string? logMessage = null, string? extraInformation = null)
        {
            SharedVariablesService.ErrorCode = errorCode;

            if (SharedVariablesService.SuppressPopups)
            {
                return;
            }

            // The helper is given the application settings before the message for this code is
            // looked up.
            ErrorMessageHelper.AppSettings(ApplicationSettingService);
            var message = ErrorMessageHelper.GetErrorMessage(errorCode);

            // The title ends with the numeric code, e.g. code 140 gives "<title>   (Error Code:
            // 140)", and the entry's Icon value is cast to the dialog's message type.
            InteractivityService.MessageDialog(message.MessageContent, $"{message.ManualModeTitle}   (Error Code: {errorCode})",
                                               extraInformation, (MessageType)message.Icon);

            // Log if necessary
            if (String.IsNullOrEmpty(logMessage))
            {
                return;
            }

            Logger.Log(Utilities.Logging.LogTypes.Console, Utilities.Logging.LogLevels.Debug, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, logMessage);
        }
        #endregion


        #region Programming Write
        /// <summary>
        /// Returns the value of the single override with this attribute name, or null when there is
        /// none. SingleOrDefault throws if two overrides share the name.
        /// </summary>
        protected virtual string GetOverrideValueByAttributeName(ProgramConfigurationModel configurationModel, string attributeName)
        {
            return configurationModel.Overrides.SingleOrDefault(attr=> attr.AttributeName == attributeName)?.AttributeValue;
        }

        /// <summary>
        /// For factory-programmer runs only, writes one information entry to the file log. The
        /// entry starts with motor type details and lists each overridden parameter with its value
        /// on the motor and its new value, or a no-overrides line when none are marked.
        /// </summary>
        protected virtual void LogFactoryProgrammingMessage(UserMemory motorUserMemory, UserMemory newUserMemory)
        {
            if(!SharedVariablesService.IsFactoryProgrammer)
            {
                return;
            }

            var logMessage = new StringBuilder();

            logMessage.AppendLine(GetMotorSpecificInformation(motorUserMemory));

            // Determine if we have any overrides to show
            var updatedEntries = newUserMemory.Map.MemoryMapDefinitions.Entries.Where(e => e.Override).ToArray();

            if (updatedEntries.Length == 0)
            {
                logMessage.AppendLine(Resource.LOG_NO_OVERRIDES);
                Logger.Log(Utilities.Logging.LogTypes.File, Utilities.Logging.LogLevels.Information, Resource.LOGGING_FACTORYPROGRAMMER_MODULE_NAME, logMessage.ToString());
                return;
            }

            // Write out all the changes we have
            logMessage.AppendLine(Resource.LOG_OVERRIDES_HEADER);
            foreach (var updatedEntry in updatedEntries)
            {
                // Both the old and the new value are read at the entry's decimal offset, so each
                // row compares the same memory location before and after the change.
                logMessage.AppendLine(String.Format(Resource.LOG_OVERRIDES_ROW, updatedEntry.Parameter, motorUserMemory.GetValueAt(updatedEntry.Offset_Dec), newUserMemory.GetValueAt(updatedEntry.Offset_Dec)));
            }
            Logger.Log(Utilities.Logging.LogTypes.File, Utilities.Logging.LogLevels.Information, Resource.LOGGING_FACTORYPROGRAMMER_MODULE_NAME, logMessage.ToString());
        }

        /// <summary>
        /// Fills the motor information template with the description texts of the product type and
        /// horsepower enums.
        /// </summary>
        protected virtual string GetMotorSpecificInformation(UserMemory motorUserMemory)
        {
            return String.Format(Resource.MOTOR_INFORMATION, EnumUtils<ProductTypes>.GetDescription(motorUserMemory.MotorProductType),
                                                             EnumUtils<HorsePower>.GetDescription(motorUserMemory.Horsepower));
        }


        /// <summary>
        /// Writes user memory to the motor and then verifies it by reading back, up to tryCount
        /// times. Every attempt after the first re-checks the serial box and passthrough mode and
        /// then waits 500 ms. Dialogs and the final failure are triggered only when the attempt
        /// index reaches 2 (the third try). With the default single try, a failure falls out of the
        /// loop and is only written to the file log.
        /// </summary>
        private bool WriteToConnectedMotor( UserMemory userMemory, UserMemory motorUserMemoryToValidate,int tryCount = 1)
        {
            // ensure we clear any earlier error statuses
            CommManager.ClearErrors();

            // The response and error code are kept across attempts, so the final dialog reports
            // the outcome of the last write.
            string commResponse = null;
            WriteUserMemoryErrorCode commErrorCode = default;

            for (var atttempt = 0; atttempt < tryCount; atttempt++)
            {
                if (atttempt > 0)
                {
                    // second try, maybe we lost communications with the board, check it before attempting again
                    if (!CommManager.IsSerialBoxConnected())
                    {
                        // A missing serial box ends all retries at once with MSG_140.
                        DisplayPopupErrorMessage(ErrorMessageCodes.MSG_140, null, null);
                        return false;
                    }

                    // check if we entered passthru mode last time. If not try again because we may succeed this time, even if the cable wasn't keyed earlier
                    if (!CommManager.EnsurePasstruActive(false))
                    {
                        DisplayPopupErrorMessage(ErrorMessageCodes.MSG_150, Resource.Msg_FailedAttemptToEnterPIPassthroughMode, null);
                        return false;
                    }
                    // Gives the link 500 ms to settle after passthrough is confirmed and before
                    // the next write.
                    Thread.Sleep(500);
                }

                // Store the checksums which were just determined since all changes are complete
                userMemory.RecalculateStoredChecksums();

                // Sends the whole VEE buffer, starting at the user memory offset split into low
                // and high bytes, with the byte count for a user memory transfer. The call fills
                // commResponse and commErrorCode when it fails.
                if (CommManager.WriteExpressMotorFlash(userMemory.VEE.ToArray()
                    , userMemory.UserMemoryStartingOffsetLow
                    , userMemory.UserMemoryStartingOffsetHigh
                    , (short)userMemory.UserMemoryBytesToReadWrite(),
                    ref commResponse,
                    out commErrorCode))
                {
                    Logger.Debug(Utilities.Logging.LogTypes.File, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Motor specific actions after write");

                    // Already has read of data with attempts so no longer verify with attempts
                    if (VerifyReadFromMotorAfterWrite(userMemory, motorUserMemoryToValidate))
                    {
                        return true;    // Good, read success!
                    }

                    // Validation failed, keep trying
                    if (atttempt == 2)
                    {
                        // A write that succeeded but fails verification on the third attempt ends
                        // with error 200 before the error-code switch is reached.
                        DisplayPopupErrorMessage((int)ErrorMessageCodes.UnableToValidateDataWritten, Resource.Msg_FailedAttemptAtValidatingDataWrittenToMotor, null);
                        return false;
                    }
                }

                // Check if we have exhausted our tries
                if(atttempt != 2)
                {
                    continue;   // try again
                }

                // we are done so display and return as a failure
                switch (commErrorCode)
                {
                    case WriteUserMemoryErrorCode.EXPRESS_FLASH_PROTECT_FEATURE:
                        DisplayPopupErrorMessage(100, null, commResponse);
                        break;
                    case WriteUserMemoryErrorCode.EXPRESS_FLASH_LOCK_MODE:
                        DisplayPopupErrorMessage(70, null, commResponse);
                        break;
                    case WriteUserMemoryErrorCode.EXPRESS_FLASH_GENERAL:
                    default:
                        DisplayPopupErrorMessage((int)ErrorMessageCodes.UnableToWriteDataToMotor, null, commResponse);
                        break;
                }
                return false;   // exhausted the tries or failed
            }

            // Error writing to the motor
            var logMessage = string.Format(Properties.Resources.Msg_ErrorWritingFlashMemory, commResponse);
            Logger.Log(Utilities.Logging.LogTypes.File, Utilities.Logging.LogLevels.Debug, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, logMessage);
            return false;
        }
        #endregion


        /// <summary>
        /// Extra-data filter hook; every program passes by default.
        /// </summary>
        protected virtual bool IsProgramValidForExtraDataFilter(MotorProgramInformation program, ProgramConfigurationModel configurationModel)
        {
            return true;
        }

        /// <summary>
        /// Reads the motor and returns its regulation and output modes plus a straight speed line
        /// through (turn-off percent, low speed) and (100 percent, high speed). When the read fails
        /// it returns false with null modes and a zero slope and intercept.
        /// </summary>
        public bool GetPWMRequiredData(out RegulationMode? regulationMode, out OutputMode? outputMode, out double slope, out double intercept)
        {
            regulationMode = null;
            outputMode = null;
            slope = 0;
            intercept = 0;

            var memory = CreateUserMemory();
            CommManager.OpenCommunication();

            if (!ReadFromMotor(memory, out var motorReadCode))
            {
                return false;
            }

            outputMode = memory.OutputState;
            regulationMode = memory.RegMode;

            var pwmMax = memory.PwmDemand(PWMDemandLevel.Max);
            var highSpeed = Math.Round((double)memory.SpeedInRpm(pwmMax),0);
            var pwmMin = memory.PwmDemand(PWMDemandLevel.Min);
            var lowSpeed = Math.Round((double)memory.SpeedInRpm(pwmMin), 0);
            // The raw 0–255 turn-off point is scaled to a percentage with one decimal, e.g. 51
            // gives 20.0.
            var pwmTurnOff = Math.Round(memory.PwmTurnOffPoint / 255d * 100d, 1);
            
            // Example: highSpeed 1200, lowSpeed 400, turn-off 20.0 gives slope 800 / 80 = 10 rpm
            // per percent and intercept 400 - 10 × 20 = 200, so 100 percent maps back to 1200. A
            // turn-off of 100 divides by zero in double arithmetic and yields infinity or NaN
            // rather than an exception.
            slope = (highSpeed - lowSpeed) / (100 - pwmTurnOff);
            intercept = lowSpeed - slope * pwmTurnOff;

            CommManager.CloseCommunication();

            return true;
        }

        public List<PerformanceTestMatrixItem> PerformanceTestMatrix { get; set; }
        /// <summary>
        /// Replaces any existing list with a fixed set of 15 regulation/output/test-type
        /// combinations. BroadBand uses only Fixed tests. PWM adds Multiple tests for Tach and FOD,
        /// and Fixed regulation adds Stepped tests for Tach and FOD, each alongside a Fixed test.
        /// </summary>
        public virtual void InitializeMatrix()
        {
            PerformanceTestMatrix = new List<PerformanceTestMatrixItem>()
            {
                new PerformanceTestMatrixItem()
                {
                    RegulationMode = RegulationMode.BroadBand,
                    OutputMode = OutputMode.HighDutyCycle,
                    TestType = PerformanceTestTypes.Fixed
                },
                new PerformanceTestMatrixItem()
                {
                    RegulationMode = RegulationMode.BroadBand,
                    OutputMode = OutputMode.Tach,
                    TestType = PerformanceTestTypes.Fixed
                },
                new PerformanceTestMatrixItem()
                {
                    RegulationMode = RegulationMode.BroadBand,
                    OutputMode = OutputMode.FOD,
                    TestType = PerformanceTestTypes.Fixed
                },
                new PerformanceTestMatrixItem()
                {
                    RegulationMode = RegulationMode.BroadBand,
                    OutputMode = OutputMode.RealPower,
                    TestType = PerformanceTestTypes.Fixed
                },
                new PerformanceTestMatrixItem()
                {
                    RegulationMode = RegulationMode.PWM,
                    OutputMode = OutputMode.HighDutyCycle,
                    TestType = PerformanceTestTypes.Fixed
                },
                new PerformanceTestMatrixItem()
                {
                    RegulationMode = RegulationMode.PWM,
                    OutputMode = OutputMode.Tach,
                    TestType = PerformanceTestTypes.Multiple
                },
                new PerformanceTestMatrixItem()
                {
                    RegulationMode = RegulationMode.PWM,
                    OutputMode = OutputMode.Tach,
                    TestType = PerformanceTestTypes.Fixed
                },
                new PerformanceTestMatrixItem()
                {
                    RegulationMode = RegulationMode.PWM,
                    OutputMode = OutputMode.FOD,
                    TestType = PerformanceTestTypes.Multiple
                },
                new PerformanceTestMatrixItem()
                {
                    RegulationMode = RegulationMode.PWM,
                    OutputMode = OutputMode.FOD,
                    TestType = PerformanceTestTypes.Fixed
                },
                new PerformanceTestMatrixItem()
                {
                    RegulationMode = RegulationMode.PWM,
                    OutputMode = OutputMode.RealPower,
                    TestType = PerformanceTestTypes.Fixed
                },
                new PerformanceTestMatrixItem()
                {
                    RegulationMode = RegulationMode.Fixed,
                    OutputMode = OutputMode.HighDutyCycle,
                    TestType = PerformanceTestTypes.Fixed
                },
                new PerformanceTestMatrixItem()
                {
                    RegulationMode = RegulationMode.Fixed,
                    OutputMode = OutputMode.Tach,
                    TestType = PerformanceTestTypes.Stepped
                },
                new PerformanceTestMatrixItem()
                {
                    RegulationMode = RegulationMode.Fixed,
                    OutputMode = OutputMode.Tach,
                    TestType = PerformanceTestTypes.Fixed
                },
                new PerformanceTestMatrixItem()
                {
                    RegulationMode = RegulationMode.Fixed,
                    OutputMode = OutputMode.FOD,
                    TestType = PerformanceTestTypes.Stepped
                },
                new PerformanceTestMatrixItem()
                {
                    RegulationMode = RegulationMode.Fixed,
                    OutputMode = OutputMode.FOD,
                    TestType = PerformanceTestTypes.Fixed
                }
            };
        }
    }
}
