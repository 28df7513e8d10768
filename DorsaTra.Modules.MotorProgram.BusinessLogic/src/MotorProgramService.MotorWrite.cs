/*
 * Reads a connected motor's memory, checks it against a program, and writes the program's values
 * back to the motor. WriteToMotor drives the whole cycle. It resolves the motor type, opens the
 * connection outside factory mode, and reads and recovers memory through ReadMemory. It then
 * checks product type, horsepower, voltage and motor-specific rules, makes a recovery file and an
 * in-memory backup, and validates again through ValidateMotorMemory. Last, it rewrites the memory
 * with UpdateUserMemoryBeforeWrite and WriteToConnectedMotor. Virtual hooks let derived motor
 * types add steps, and CreateLog writes to the programming log only in factory mode.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.Communication.Base;
using MELVAVEL.Shared.Communication.Nfc.Base;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog.Models;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic.Properties;
using DorsaTra.Modules.MotorProgram.Infrastructure.Enums;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Enums;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Interactivity;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Utilities.Logging.Interfaces;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using LogLevels = DorsaTra.Utilities.Logging.LogLevels;
using LogTypes = DorsaTra.Utilities.Logging.LogTypes;

namespace DorsaTra.Modules.MotorProgram.BusinessLogic
{
    public partial class MotorProgramService<TUserMemory, TSecondaryUserMemory> : IMotorProgramService
        where TUserMemory : UserMemory
        where TSecondaryUserMemory : SecondaryUserMemory
    {
        #region Public Members

        /// <summary>
        /// Builds the secondary memory object through CreateSecondaryUserMemory, so a derived type
        /// must override that hook to supply one. The object gives the start offsets and byte count
        /// for the device read, and the bytes read are loaded into it. It returns null when the
        /// read fails. The final cast throws if the created object is not a T.
        /// </summary>
        protected T GetMotorSecondaryMemory<T>(SecondaryMemoryReadType readMode = SecondaryMemoryReadType.MotorMemory)
            where T : SecondaryUserMemory
        {
            var userMemory = CreateSecondaryUserMemory(readMode);
            byte[] vEE;
            if (!CommManager.ReadSecondaryUserMemory(userMemory.UserMemoryStartingOffsetLow, userMemory.UserMemoryStartingOffsetHigh, userMemory.UserMemoryBytesToReadWrite, out vEE))
            {
                Logger.Log(LogTypes.ERROR, LogLevels.LEVEL_1, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not read secondary memory data from the motor.");
                return null;
            }

            userMemory.UpdateEE(vEE);

            return (T)userMemory;
        }

        /// <summary>
        /// Same as the overload above, but asks for additionalBytes more than the object's own
        /// size, cast to short; for example a size of 100 with additionalBytes 4 reads 104 bytes.
        /// </summary>
        protected T GetMotorSecondaryMemory<T>(int additionalBytes, SecondaryMemoryReadType readMode = SecondaryMemoryReadType.MotorMemory)
         where T : SecondaryUserMemory
        {
            var userMemory = CreateSecondaryUserMemory(readMode);
            byte[] vEE;
            if (!CommManager.ReadSecondaryUserMemory(userMemory.UserMemoryStartingOffsetLow, userMemory.UserMemoryStartingOffsetHigh, (short)(userMemory.UserMemoryBytesToReadWrite + additionalBytes), out vEE))
            {
                Logger.Log(LogTypes.ERROR, LogLevels.LEVEL_1, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not read secondary memory data from the motor.");
                return null;
            }

            userMemory.UpdateEE(vEE);

            return (T)userMemory;
        }

        /// <summary>
        /// Base hook returns null; the GetMotorSecondaryMemory methods depend on an override to
        /// supply the object they fill.
        /// </summary>
        protected virtual SecondaryUserMemory CreateSecondaryUserMemory(SecondaryMemoryReadType readMode)
        {
            return null;
        }

        /// <summary>
        /// Base hook reports success without changing anything.
        /// </summary>
        protected virtual bool UpdateSecondaryMemory(UserMemory userMemory)
        {
            return true;
        }

        /// <summary>
        /// ANDing with 223 clears only the bit with value 32 and keeps the other seven; for example
        /// 0xFF becomes 0xDF. The byte is then stored back under the same name.
        /// </summary>
        protected virtual void MarkMotorAsProgrammedByFP(UserMemory motorUserMemory)
        {
            /***** Update the NV_PASSMARKS byte *****/

            var nvPassmarksByte = (byte)(motorUserMemory.GetByteValueAt("_nvPassmarksNew") & 223);

            motorUserMemory.UpdateByteValueAt("_nvPassmarksNew", nvPassmarksByte);
        }

        /// <summary>
        /// The order matters. Defaults and customer and version data go in first. The 16 GUID bytes
        /// are then copied from the source, so the source's values win over whatever the earlier
        /// steps wrote to GUID_0..GUID_15. Overrides come after that, then the factory passmark.
        /// Checksums are recalculated last so they cover every change. The method always returns
        /// true unless one of the calls throws.
        /// </summary>
        protected virtual bool UpdateUserMemoryBeforeWrite(UserMemory targetUserMemory, UserMemory sourceUserMemory, Version assemblyVersion)
        {
            CallProgressNotification(new ProgrammingMotorProgressUpdatedArgs { IsCriticalMessage = true, Message = Resource.Msg_CriticalOperationInProgress, SubMessage = Resource.Msg_ModifyingInMemoryMotorVariableValues });

            // Turned off before any byte in the target changes.
            targetUserMemory.GuidAutoUpdateAllowed = false;

            UpdateDefaultParameters(targetUserMemory, sourceUserMemory);

            UpdateUserMemoryByCustomerLettersAndVersion(targetUserMemory, LicenseProvider.CustomerID, assemblyVersion);

            /***** Update values that are always overridden from the source memory *****/

            // copy all the GUID bytes from source to target **
            for (int i = 0; i <= 15; i++)
            {
                targetUserMemory.UpdateByteValueAt("GUID_" + i, sourceUserMemory.GetByteValueAt("GUID_" + i));
            }

            UpdateUserMemoryWithOverrides(targetUserMemory, sourceUserMemory);

            if (SharedVariablesService.IsFactoryProgrammer)
            {
                MarkMotorAsProgrammedByFP(targetUserMemory);
            }

            targetUserMemory.RecalculateStoredChecksums();

            return true;
        }

        protected virtual bool ValidateBeforeWriteMotorMotorSpecific(UserMemory userMemory, UserMemory userMemoryMotor, ProgramConfigurationModel programConfigurationModel)
        {
            return true;
        }

        /// <summary>
        /// Base implementation sets every out value to an empty or failure state and returns false;
        /// a derived type must override it to program over NFC.
        /// </summary>
        public virtual bool WriteToMotorNfc(UserMemory programMemoryData, Func<DataRecoveryInfo> getDataRecoveryInfo, Func<UserMemory, UserMemory> updateDisplay, ProgramConfigurationModel programConfigModel, CancellationTokenSource cancellationTokenSource, Action CriticalOperationStart, out Func<Tuple<bool, string>> SerialNumberReader, out MotorWriteCode writeCode, out string motorSerialNumber, out Guid memoryGuid, out UserMemory motorUserMemoryBackup, bool? allowReprogram = true, bool displayWarningHorsepowerVerification = true)
        {
            SerialNumberReader = null;
            writeCode = MotorWriteCode.Failure;
            motorSerialNumber = string.Empty;
            memoryGuid = Guid.Empty;
            motorUserMemoryBackup = null;
            return false;
        }

        /// <summary>
        /// Returns the serial number saved by the most recent WriteToMotor run that got past
        /// creating the recovery file; before that it is whatever the field was first set to.
        /// </summary>
        public string GetMotorSerialNumber()
        {
            return readFromMotorSerialNo;
        }

        /// <summary>
        /// Every exit runs the finally block, which closes communication on a background task whose
        /// exceptions are swallowed. Most failures return false with writeCode left as Failure, but
        /// VerifyHPAndVoltage can change it to UpdateToMtpFailure first. Exceptions are logged and
        /// fall through to the final Failure return. Only the full success path sets
        /// UpdateSuccessful and deletes the recovery file, so after a failure the file stays on
        /// disk.
        /// </summary>
        public virtual bool WriteToMotor(UserMemory programMemoryData, Func<DataRecoveryInfo> getDataRecoveryInfo,
            Func<UserMemory, UserMemory> updateDisplay, ProgramConfigurationModel programConfigModel,
            out string errorMessage, out MotorWriteCode writeCode, out string motorSerialNumber, out Guid memoryGuid,
            out UserMemory motorUserMemoryBackup, bool? allowReprogram = true, bool displayWarningHorsepowerVerification = true)
        {
            memoryGuid = Guid.Empty;
            motorSerialNumber = string.Empty;
            motorUserMemoryBackup = null;
            var recoveryFile = string.Empty;
            errorMessage = string.Empty;

            writeCode = MotorWriteCode.Failure;

            try
            {
                Logger.Log(LogTypes.ERROR, LogLevels.LEVEL_4, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Initialize writing to motor.");

                // Outside factory mode the motor type comes from the comm manager's out value. Its
                // return value is ignored.
                if (!SharedVariablesService.IsFactoryProgrammer)
                {
                    Logger.Log(LogTypes.ERROR, LogLevels.LEVEL_4, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Determine type of connected motor.", null, ApplicationType.ToString());

                    Int32 newMotorTypeId;

                    CommManager.IsConnectedMotorChanged(out newMotorTypeId);

                    MotorTypeId = newMotorTypeId;
                }
                else
                {
                    // In factory mode MotorTypeId is taken from the shared connected motor, and it
                    // keeps its previous value when no motor is set.
                    if(SharedVariablesService.ConnectedMotor!=null)
                    MotorTypeId = SharedVariablesService.ConnectedMotor.MotorTypeIdentifier;
                }


                SerialLogService.Log(SerialLogType.Command, Properties.Resources.SerialLog_WriteToMotor);

                // check communication port and comm. manager's status, ensure if there is a connected motor/control
                if (!SharedVariablesService.IsFactoryProgrammer && !OpenConnection(out errorMessage))
                {
                    Logger.Log(LogTypes.WARNING, LogLevels.LEVEL_2, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not confirm that there is a connected device.");
                    CreateLog(ErrorCategoryEnum.ErrorMessage, motorSerialNumber, string.Empty, "Could not confirm that there is a connected device.");
                    return false;
                }

                // Starts as an empty memory object; the pre-read recovery and ReadMemory fill it
                // from the device.
                var motorUserMemoryData = CreateUserMemory();

                // before reading memory, detect invalid and recover unrecoverable data
                if (!DetectInvalidDataAndRecoverBeforeRead(motorUserMemoryData, getDataRecoveryInfo, out recoveryFile))
                {
                    return false;
                }

                // The serial number here comes from the object after the pre-read recovery step.
                // The log result is ignored, as it is for every CreateLog call in this method.
                CreateLog(ErrorCategoryEnum.Info, motorUserMemoryData.SerialNumberAsBase36, string.Empty, "Start of programming cycle for this motor");

                if (!ReadMemory(motorUserMemoryData, getDataRecoveryInfo, ref errorMessage, out recoveryFile))
                {
                    return false;
                }

                if (!ValidateBeforeWriteMotor(motorUserMemoryData, out errorMessage))
                {
                    return false;
                }

                // The working copy is cloned from the program but takes the motor's own _nvMPT
                // byte. The program's GUID is then copied onto it explicitly.
                var motorWorkingMEE = CloneUserMemory(programMemoryData, motorUserMemoryData.GetByteValueAt("_nvMPT"));

                motorWorkingMEE.GUID_EE = programMemoryData.GUID_EE;

                // Horsepower and voltage are checked here against the freshly read memory and
                // checked again inside ValidateMotorMemory. programMemoryData is passed by ref, so
                // a horsepower update can replace it for the rest of the method.
                if (!VerifyHPAndVoltage(motorUserMemoryData, ref programMemoryData, motorWorkingMEE, updateDisplay, displayWarningHorsepowerVerification, ref writeCode))
                {
                    return false;
                }

                if (!ValidateBeforeWriteMotorMotorSpecific(programMemoryData, motorUserMemoryData, programConfigModel))
                {
                    return false;
                }

                // The recovery file is made from the motor's memory as read, before any program
                // value is applied; recoveryFile now names this file, and this is the file deleted
                // on success.
                if (!CreateRecoveryFile(motorUserMemoryData, string.Empty, out recoveryFile))
                {
                    return false;
                }

                motorUserMemoryData.GuidAutoUpdateAllowed = false;
                motorUserMemoryData.MemoryMapType = programMemoryData.MemoryMapType;
                motorUserMemoryData.RecalculateStoredChecksums();

                // save the motor's serial number
                motorSerialNumber = motorUserMemoryData.SerialNumberAsBase36;
                readFromMotorSerialNo = motorSerialNumber;

                // The backup is built from a copy of the raw bytes taken after the checksum
                // recalculation above, so it holds the motor's memory with the program's map type.
                motorUserMemoryBackup = CreateUserMemory(motorUserMemoryData.VEE.ToArray());
                motorUserMemoryBackup.MemoryMapType = motorUserMemoryData.MemoryMapType;

                // Saved so it can be put back into the rebuilt object below.
                var currentFeatureSetData = motorUserMemoryData.GetByteValueAt("_nvFeatureSet");

                // we only want to retain the previous EEPROM data
                motorUserMemoryData = CreateUserMemory(motorUserMemoryData.VEE.ToArray());
                motorUserMemoryData.MemoryMapType = motorUserMemoryBackup.MemoryMapType;
                motorUserMemoryData.UpdateByteValueAt("_nvFeatureSet", currentFeatureSetData);
                motorUserMemoryData.RecalculateStoredChecksums();

                // In factory mode this marks the initial read; its result can stop the write
                // before validation starts.
                if (!MarkFactoryProgrammerInitialRead(motorUserMemoryData, motorWorkingMEE, CallProgressNotification, errorMessage))
                {
                    return false;
                }

                // Runs after the backup and recovery file exist, so a validation failure still
                // leaves both in place.
                if (!ValidateMotorMemory(motorUserMemoryData, motorWorkingMEE, programMemoryData, allowReprogram, ref writeCode, displayWarningHorsepowerVerification, updateDisplay))
                {
                    return false;
                }

                CallProgressNotification(new ProgrammingMotorProgressUpdatedArgs { IsCriticalMessage = true, SubMessage = Resource.Msg_WritingToConnectedMotor });

                // Collects the map entries flagged as overrides in the working copy's memory map.
                var overridesExist = motorWorkingMEE.Map.MemoryMapDefinitions.Entries.Where(item => { return item.Override; }).ToArray();

                // The motor is written only when the override flag is set, the map has override
                // entries, or the product type is MELVAVEL_142RNew (42, which has other names too).
                // Otherwise no bytes are written, yet the method still goes on to report success.
                if (OverrideUserMemory || overridesExist.Any() || programMemoryData.MotorProductType == ProductTypes.MELVAVEL_142RNew)
                {
                    // The entry assembly's version is passed down and stamped into memory with the
                    // customer ID.
                    var version = DorsaTra.Common.Helpers.AssemblyHelper.AssemblyName.Version;

                    if (!UpdateUserMemoryBeforeWrite(motorUserMemoryData, motorWorkingMEE, version))
                    {
                        return false;
                    }

                    Logger.Debug(LogTypes.ERROR, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Enter Erase/Write Flash Mode");

                    // update the user memory data with production or FT data
                    if (!WriteToConnectedMotor(motorUserMemoryData, motorWorkingMEE, 1))
                    {
                        DisplayPopupErrorMessage(ErrorMessageCodes.WriteToMotorFailed, Resource.Msg_FailedAttemptAtWritingToMotor, null);
                        return false;
                    }
                }

                // The GUID returned is the working copy's, which came from the program at the
                // clone step.
                memoryGuid = motorWorkingMEE.GUID_EE;

                // Set to 4 in factory mode and 3 otherwise, only when the motor has secondary
                // memory.
                if (motorUserMemoryData.SecondaryUserMemory != null)
                    motorUserMemoryData.SecondaryUserMemory.LastProgrammedBy = SharedVariablesService.IsFactoryProgrammer ? (byte)4 : (byte)3;

                if (!MotorSpecificActionsAfterWrite(motorUserMemoryData, motorWorkingMEE))
                {
                    return false;
                }

                motorUserMemoryData.GuidAutoUpdateAllowed = motorUserMemoryData.GuidAutoUpdateAllowed;
                errorMessage = string.Empty;
                writeCode = MotorWriteCode.UpdateSuccessful;

                Logger.Debug(LogTypes.ERROR, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Write to motor success");

                DeleteFileIfExists(recoveryFile);

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.WARNING, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Properties.Resources.Msg_WriteToMotorError, ex);
            }
            finally
            {
                // close the comm. port at the end
                #pragma warning disable 4014
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        CommManager.CloseCommunication();
                    }catch{}
                });
                #pragma warning restore 4014
            }

            writeCode = MotorWriteCode.Failure;
            return false;
        }

        /// <summary>
        /// Outside factory mode it writes nothing and reports true. In factory mode it timestamps
        /// an entry with the local time and returns the log's write result.
        /// </summary>
        protected virtual bool CreateLog(ErrorCategoryEnum category, string sn, string progName, string msg = "")
        {
            if (!SharedVariablesService.IsFactoryProgrammer)
                return true;

            ProgrammingLogEntry log = new ProgrammingLogEntry()
            {
                LogDate = DateTime.Now,
                ErrorCategory = category,
                SerialNumber = sn,
                MotorProgramName = progName,
                Message = msg
            };
            return ProgrammingLog.Write(log);
        }

        /// <summary>
        /// The checks run in a fixed order: reprogram permission (factory only), tool version,
        /// horsepower and voltage, control mode, tap count, then the motor-specific hook. The first
        /// failure returns false. Each failure shows a popup except the tap check and whatever the
        /// hook does.
        /// </summary>
        protected virtual bool ValidateMotorMemory(UserMemory motorData, UserMemory objWorkingMEE, UserMemory programData, bool? allowReprogram, ref MotorWriteCode writeCode, bool displayWarningHoursePowerVerification, Func<UserMemory, UserMemory> updateDisplay)
        {
            Logger.Debug(LogTypes.ERROR, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Validate current motor memory before write");

            CallProgressNotification(new ProgrammingMotorProgressUpdatedArgs { IsCriticalMessage = true, Message = Resource.Msg_CriticalOperationInProgress, SubMessage = Resource.Msg_EnsuringConnectedMotorWasNotRecentlyProgrammed });

            if (SharedVariablesService.IsFactoryProgrammer)
            {
                // Taken before the reprogram check so its duration can be measured below.
                var startTime = DateTime.Now;

                // verify if the PT allows programming previously programmed motors and motor was not already programmed by FP
                if (!ValidateAllowReprogram(allowReprogram, motorData))
                {
                    DisplayPopupErrorMessage((int)ErrorMessageCodes.MotorAlreadyProgrammedByPt, Resource.Msg_ProgrammingAbortedMotorPreviouslyProgrammed, null);
                    return false;
                }

                // If the reprogram check took longer than 23 seconds, the comm manager is asked to
                // make sure pass-through and test mode are active again.
                if (DateTime.Now > startTime.AddSeconds(23))
                {
                    CommManager.EnsurePasstruAndTestModeActive();
                }
            }

            CallProgressNotification(new ProgrammingMotorProgressUpdatedArgs { IsCriticalMessage = true, Message = Resource.Msg_CriticalOperationInProgress, SubMessage = Resource.Msg_ValidatingProgramMatchesConnectedMotor });

            byte versionOutputByte;

            if (!VerifyToolVersion(motorData, out versionOutputByte))
            {
                // An output byte of 0 is treated as a failed read of the tool rev limit. Any other
                // value is shown in the message telling the user a newer tool is needed.
                if (versionOutputByte == 0)
                {
                    Logger.Log(LogTypes.WARNING, LogLevels.LEVEL_1,
                               Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                               "Could not read the tool rev limit data from the motor.  Motor write aborted.");
                    DisplayPopupErrorMessage(ErrorMessageCodes.ReadMotorFailed, string.Empty, null);
                }
                else
                {
                    Logger.Log(LogTypes.WARNING, LogLevels.LEVEL_1,
                               Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                               string.Format(CommonResource.Msg_ErrorNewerProgrammingToolRequired, versionOutputByte));
                    DisplayPopupErrorMessage((int)ErrorMessageCodes.ProgToolAndToolRevCompatibilityProblem,
                                             Resource.Msg_ProgrammingAbortedToolRevLimitExceeded,
                                             string.Format(CommonResource.Msg_ErrorNewerProgrammingToolRequired,
                                                           versionOutputByte));
                }

                return false;
            }

            if (!VerifyHPAndVoltage(motorData, ref programData, objWorkingMEE, updateDisplay, displayWarningHoursePowerVerification, ref writeCode))
            {
                return false;
            }

            var failureReason = string.Empty;

            // ensure a remote control is not connected to port or a remote control is connected and the control mode switches are set to local
            if (!EnsureControlMode(ref programData, ref motorData, ref failureReason))
            {
                Logger.Log(LogTypes.WARNING, LogLevels.LEVEL_1, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                Resource.Msg_ErrorCannotRunInControlMode);
                DisplayPopupErrorMessage((int)ErrorMessageCodes.ControlModeNotUsable, failureReason, failureReason);
                return false;
            }

            /**** verify number of taps ****/
            if (programData.Taps() > motorData.NumTapsAllowed(programData.ProgramExpectedInputVoltage))
            {
                Logger.Log(LogTypes.WARNING, LogLevels.LEVEL_1,
                           Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                           Resource.Msg_ErrorNotSupporttedEnoughTaps);
                return false;
            }

            if (!ValidateAfterReadFromMotorSpecificMotor(motorData, programData))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// When VerifyHorsePower fails and asks for the update screen, writeCode becomes
        /// UpdateToMtpFailure and no popup is shown. Otherwise a horsepower-mismatch popup is
        /// shown. The voltage check compares the motor's memory with the working copy, not with
        /// programData.
        /// </summary>
        private bool VerifyHPAndVoltage(UserMemory motorData, ref UserMemory programData, UserMemory objWorkingMEE, Func<UserMemory, UserMemory> updateDisplay, bool displayWarningHoursePowerVerification, ref MotorWriteCode writeCode)
        {
            /**** validate horsepower ****/
            bool openUpdateScreen;
            // programData is passed on by ref, so a replacement made during horsepower
            // verification reaches the caller.
            if (!VerifyHorsePower(motorData, ref programData, updateDisplay, out openUpdateScreen, displayWarningHoursePowerVerification))
            {
                if (!openUpdateScreen)
                {
                    Logger.Log(LogTypes.ERROR, LogLevels.LEVEL_1,
                               Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                               Resource.Msg_ProgrammingAbortedDueToHPMismatch);
                    DisplayPopupErrorMessage((int)ErrorMessageCodes.ProgrammedHPMismatchesMotorHp, Resource.Msg_ProgrammingAbortedDueToHPMismatch, null);
                }
                else
                {
                    writeCode = MotorWriteCode.UpdateToMtpFailure;
                }

                return false;
            }

            /**** validate the voltage ****/
            if (!VerifyVoltage(motorData, objWorkingMEE))
            {
                DisplayPopupErrorMessage((int)ErrorMessageCodes.VoltageMismatch, "Programming aborted due to voltage mismatch.", null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// errorMessage is set only by IsOperationAllowed, so when the device check fails it keeps
        /// whatever that call returned.
        /// </summary>
        private bool OpenConnection(out string errorMessage)
        {
            if (!CommManager.IsOperationAllowed(out errorMessage))
            {
                Logger.Log(LogTypes.WARNING, LogLevels.LEVEL_1, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, errorMessage);
                return false;
            }

            // ensure if we are connected/have a device connected
            if (!EnsureIfThereIsConnectedDevice())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the range given by the memory object's offsets and size. The device returns the
        /// start address, and the data is loaded at that address. After-read recovery and the
        /// motor-specific read run next. Only the last failure is also written to the programming
        /// log. recoveryFile is set by the recovery step.
        /// </summary>
        private bool ReadMemory(UserMemory motorMemoryData, Func<DataRecoveryInfo> getDataRecoveryInfo, ref string errorMessage, out string recoveryFile)
        {
            recoveryFile = string.Empty;

            CallProgressNotification(new ProgrammingMotorProgressUpdatedArgs { IsCriticalMessage = true, Message = Resource.Msg_CriticalOperationInProgress, SubMessage = Resource.Msg_ReadingFromConnectedMotor });

            Logger.Debug(LogTypes.ERROR, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Read data from motor and detect invalid data");

            byte[] data;
            short startAddress;

            if (!CommManager.ReadUserMemory(out data, out startAddress, motorMemoryData.UserMemoryStartingOffsetLow, motorMemoryData.UserMemoryStartingOffsetHigh, (short)motorMemoryData.UserMemoryBytesToReadWrite()))
            {
                Logger.Log(LogTypes.WARNING, LogLevels.LEVEL_1, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Properties.Resources.Msg_ErrorReadingFromMotorDuringWrite);
                DisplayPopupErrorMessage((int)ErrorMessageCodes.ReadMotorFailed, Resource.Msg_UnableToReadDataFromMotor, null);
                return false;
            }

            motorMemoryData.UpdateVEE(data, startAddress);

            if (!DetectInvalidDataAndRecoverAfterRead(motorMemoryData, getDataRecoveryInfo, ref errorMessage, out recoveryFile))
            {
                return false;
            }

            if (!ReadMemorySpecificMotor(motorMemoryData))
            {
                CreateLog(ErrorCategoryEnum.ErrorMessage, string.Empty, string.Empty, Resource.Msg_UnableToReadDataFromMotor);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The only check here is the product type; on mismatch errorMessage gets the
        /// different-motor-type text and no popup is shown.
        /// </summary>
        protected virtual bool ValidateBeforeWriteMotor(UserMemory userMemory, out string errorMessage)
        {
            errorMessage = string.Empty;

            Logger.Debug(LogTypes.ERROR, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Validate before write");

            if (!CheckMotorProductType(userMemory))
            {
                errorMessage = Resource.Msg_DifferentMotorType;
                return false;
            }

            return true;
        }

        #endregion
    }
}
