/*
 * Guards and repairs motor memory around read and write operations, checks program/motor
 * compatibility, reads secondary memory and copies memory images. The central step is
 * DetectInvalidDataAndRecoverFromMOT: it verifies checksums, either on the motor or locally, and
 * on failure offers recovery. On success it can save the image as a Motorola hex file in the
 * recovery folder. The before-read and after-read wrappers call it with different flags and turn
 * its VerificationRecoveryStatus flags into popups and a pass/fail result. The popups and results
 * differ between factory-programmer and non-factory runs. CheckMpt, EnsureControlMode and
 * IsMotorReadAllowed decide whether a program may go to the connected motor.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Base;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog.Models;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Enums;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Data;
using System.Linq;
using System.IO;
using System.Xml.Linq;

namespace DorsaTra.Modules.MotorProgram.BusinessLogic
{
    /// <inheritdoc />
    public partial class MotorProgramService<TUserMemory, TSecondaryUserMemory> : IMotorProgramService
        where TUserMemory : UserMemory
        where TSecondaryUserMemory : SecondaryUserMemory
    {
        #region Recovery.
        /// <summary>
        /// Detects invalid data and recover after read.
        /// </summary>
        /// <param name="userMemoryMotor">The user memory motor.</param>
        /// <param name="getDataRecoveryInfo">Callback to obtain data recovery parameters from the user. </param>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="motfilespec">The filename of the MOT file that was written to the factory root's DataRecovery folder.</param>
        /// <returns>System.Boolean.</returns>
        private bool DetectInvalidDataAndRecoverAfterRead(UserMemory userMemoryMotor, Func<DataRecoveryInfo> getDataRecoveryInfo, ref string errorMessage, out string motfilespec)
        {
            // Runs the local-checksum variant of detection (validateMotorChecksums false,
            // verifyOnly left false), so a passing image is also saved as a recovery MOT file; the
            // result is true when the write may go ahead, false otherwise.
            var verificationRecoveryStatus = VerificationRecoveryStatus.None;
            var userAborted = false;

            motfilespec = string.Empty;

            // Both out values are overwritten by the call; the initial values above only satisfy
            // definite assignment.
            if (!DetectInvalidDataAndRecoverFromMOT(CommManager, userMemoryMotor, out motfilespec, false, string.Empty,
                    getDataRecoveryInfo, out userAborted, out verificationRecoveryStatus))
            {
                // On a failed check, non-factory runs may still continue after user confirmation,
                // while the factory-programmer branch below always ends in false.
                if (!SharedVariablesService.IsFactoryProgrammer)
                {
                    // userAborted is set when the iButton was not present or the user declined
                    // recovery; the user has already seen a dialog, so no second prompt is shown.
                    if (userAborted)
                    {
                        return false;
                    }

                    // errorMessage only chooses the dialog text: empty selects the
                    // unsuccessful-verification message, non-empty the continue-write message.
                    // Accepting falls through to return true, so the write proceeds despite the
                    // failed check.
                    if (InteractivityService.ConfirmationDialog(string.IsNullOrEmpty(errorMessage)? Properties.Resources.Msg_UnsuccessfulChecksumVerification : Properties.Resources.Msg_ChecksumContinueWrite, Properties.Resources.Msg_WriteToMotor_ChecksumError))
                    {
                        //Must call this before writing User Memory, in case PasSTRU was not active when the checksum verification/recovery was 
                        //exectued. This only apply to motors that use PasSTRU in general.
                        CommManager.EnsurePasstruActive(false);
                    }
                    else
                    {
                        Logger.Log(LogTypes.ApplicationGlobal, LogLevels.Warn, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                            Properties.Resources.Msg_ErrorWriteAborted, null);
                        return false;
                    }
                }
                else
                {
                    // Flags are tested with a mask because the status can carry several bits at
                    // once; a communication failure takes priority and suppresses the invalid-data
                    // popup.
                    if ((verificationRecoveryStatus & VerificationRecoveryStatus.CommFailure) == VerificationRecoveryStatus.CommFailure) {  // if we got an exception or if we did not get an exception but checksum verification is failing
                        DisplayPopupErrorMessage((int)ErrorMessageCodes.CommunicationsError_UnableToGetConnectedMotorToEnterTestMode, Resource.Msg_UnableToEstablishCommunicationsWithTheMotor);
                        return false;
                    }


                    // The invalid-data popup is shown only for a checksum failure not also marked
                    // unrecoverable; either way the factory path returns false on the next line.
                    if ((verificationRecoveryStatus & VerificationRecoveryStatus.ChecksumFailure) == VerificationRecoveryStatus.ChecksumFailure &&
                        (verificationRecoveryStatus & VerificationRecoveryStatus.UnrecoverableFailure) != VerificationRecoveryStatus.UnrecoverableFailure)  // if we got an exception or if we did not get an exception but checksum verification is failing
                    {
                        DisplayPopupErrorMessage(120, Resource.Msg_TheConnectedMotorContainsInvalidData);
                    }
                    // Factory-programmer runs never continue after a failed detection, even when
                    // no popup was shown.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Detects invalid data and recover before read.
        /// </summary>
        /// <param name="userMemoryMotor">The user memory motor.</param>
        /// <param name="getDataRecoveryInfo">Callback to obtain data recovery parameters from the user. </param>
        /// <param name="motfilespec">The filename of the MOT file that was written to the factory root's DataRecovery folder.</param>
        /// <returns>System.Boolean.</returns>
        private bool DetectInvalidDataAndRecoverBeforeRead(UserMemory userMemoryMotor, Func<DataRecoveryInfo> getDataRecoveryInfo, out string motfilespec)
        {
            // Verifies checksums on the motor itself (validateMotorChecksums true) in verify-only
            // mode, so no recovery file is written on success. If the detection leaves the
            // UnrecoverableFailure bit set, the in-memory image is written back to motor flash.
            motfilespec = string.Empty;
            Logger.Log(LogTypes.Info, LogLevels.Trace, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                "Detect invalid data, recover from MOT and write to motor", null, ApplicationType.ToString());

            var verificationRecoveryStatus = VerificationRecoveryStatus.None;
            bool userAborted = false;
            try
            {
                // Any exception raised here or inside the recovery it triggers is caught below,
                // which closes communication and returns false.
                if (!DetectInvalidDataAndRecoverFromMOT(CommManager, userMemoryMotor, out motfilespec, true, string.Empty, getDataRecoveryInfo, out userAborted,
                        out verificationRecoveryStatus, true))
                {
                    // Non-factory runs stop only when the user aborted or communication failed; any
                    // other failure falls through to the unrecoverable-failure check at the end.
                    if (!SharedVariablesService.IsFactoryProgrammer) 
                    {
                        if (userAborted || (verificationRecoveryStatus & VerificationRecoveryStatus.CommFailure) == VerificationRecoveryStatus.CommFailure)
                        {
                            return false;
                        }
                    }
                    else 
                    {
                        // Communication failure is checked first so that only one popup is shown
                        // for that case.
                        if ((verificationRecoveryStatus & VerificationRecoveryStatus.CommFailure) == VerificationRecoveryStatus.CommFailure)   // if we got an exception or if we did not get an exception but checksum verification is failing
                        {
                            DisplayPopupErrorMessage((int)ErrorMessageCodes.CommunicationsError_UnableToGetConnectedMotorToEnterTestMode, Resource.Msg_UnableToEstablishCommunicationsWithTheMotor);
                            return false;
                        }

                        if ((verificationRecoveryStatus & VerificationRecoveryStatus.ChecksumFailure) == VerificationRecoveryStatus.ChecksumFailure &&
                            (verificationRecoveryStatus & VerificationRecoveryStatus.UnrecoverableFailure) != VerificationRecoveryStatus.UnrecoverableFailure)   // if we got an exception or if we did not get an exception but checksum verification is failing
                        {
                            DisplayPopupErrorMessage(120, Resource.Msg_TheConnectedMotorContainsInvalidData);
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Communication is closed before logging, so after this failure path a caller must
                // reopen it before talking to the motor again.
                CommManager.CloseCommunication();

                Logger.Error(LogTypes.ApplicationGlobal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, string.Format(Properties.Resources.Msg_ErrorWritingData, ex.Message),
                    ex);      

                CreateLog(ErrorCategoryEnum.ApplicationError, string.Empty, string.Empty, Properties.Resources.Msg_ErrorWritingData + "-" + ex.Message);
                return false;
            }

            // Reached only when detection passed, or when a failure was not handled above, for
            // example a non-factory run without user abort. The write-back happens only when the
            // status carries the UnrecoverableFailure bit.
            if ((verificationRecoveryStatus & VerificationRecoveryStatus.UnrecoverableFailure) != VerificationRecoveryStatus.None)
            {
                CommManager.EnsurePasstruActive(true);

                // EnsurePasstruActive(true) must come first because the flash write goes through
                // the same CommManager session; if the write fails, the popup is skipped when the
                // user had aborted, and the method returns false.
                if (!WriteUserMemoryToMotorFlash(userMemoryMotor))
                {
                    if (!userAborted)
                    {
                        DisplayPopupErrorMessage(120, Resource.Msg_TheConnectedMotorContainsInvalidData);
                    }

                    return false;
                }
            }

            return true;
        }
        #endregion

        #region BLA-K Box Services

        /// <summary>
        /// Motors the specific actions after write.
        /// </summary>
        /// <param name="writtenUserMemory">The written user memory.</param>
        /// <param name="newUserMemory">The latest user memory.</param>
        /// <returns><c>true</c> if elevator specific actions after write was successful, <c>false</c> otherwise.</returns>
        protected virtual bool MotorSpecificActionsAfterWrite(UserMemory writtenUserMemory, UserMemory newUserMemory)
        {
            // Storing the production-values copy is best effort: a failure is only logged, and the
            // method still reports success so the surrounding write is not treated as failed.
            if (!StoreCopyOfProductionValues(writtenUserMemory))
            {
                Logger.Log(LogTypes.ApplicationGlobal, LogLevels.ExceptionHandled, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Resource.Msg_FailedAttemptAtWritingSecondaryMemoryToMotor);
            }

            return true;
        }

        /// <summary>
        /// Tries to read the user memory from the BLa-K connector
        /// </summary>
        /// <param name="secondaryUserMemory">The secondary data array.</param>
        /// <returns>
        ///   <c>true</c> if user memory was read successfully, <c>false</c> otherwise
        /// </returns>
        protected virtual bool ReadSecondaryMemory(SecondaryUserMemory secondaryUserMemory)
        {
            string approxTimeRemaining = string.Empty;
            byte[] newSecondaryEE;
            string newFirmwareVersion;
            short newDistributorStatus;

            // Reads the byte range given by the low/high starting offsets and the byte count held
            // by secondaryUserMemory; on failure the object is left unchanged and only a warning
            // is logged.
            if (!CommManager.ReadSecondaryUserMemory(
                    secondaryUserMemory.UserMemoryStartingOffsetLow,
                    secondaryUserMemory.UserMemoryStartingOffsetHigh,
                    secondaryUserMemory.UserMemoryBytesToReadWrite,
                    out newSecondaryEE,
                    out newFirmwareVersion,
                    out newDistributorStatus,
                    ref approxTimeRemaining
                    ))
            {
                Logger.Log(LogTypes.Info, LogLevels.Warn, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    Properties.Resources.Msg_ErrorReadingDataFromMotor);

                return false;
            }

            // Only the EE bytes and the firmware string are applied to the caller's object; the
            // other values returned by the read are not stored anywhere.
            secondaryUserMemory.UpdateEE(newSecondaryEE);
            secondaryUserMemory.Firmware = newFirmwareVersion;
            return true;
        }

        /// <summary>
        /// Gets all the data from the correct BLAK box source (NFC or Module)
        /// </summary>
        /// <param name="secondaryUserMemory">Contains only the secondary VEE information. </param>
        /// <returns>True if the data was retrieved successfully. </returns>
        protected virtual bool ReadBlaKBox(SecondaryUserMemory secondaryUserMemory)
        {
            // Only the Module interface type reads through ReadSecondaryMemory; every other
            // selected interface type is routed to ReadBlaKBoxNfc.
            if (ApplicationSettingService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.Module)
            {
                return ReadSecondaryMemory(secondaryUserMemory);
            }
            else
            {
                return ReadBlaKBoxNfc(secondaryUserMemory);
            }
        }

        /// <summary>
        /// Reads the BLA-K box data over NFC.
        /// </summary>
        /// <param name="secondaryUserMemory">CONTAINS ONLY THE SECONDARY VEE INFORMATION</param>
        /// <returns>true or false based on the read status</returns>
        protected virtual bool ReadBlaKBoxNfc(SecondaryUserMemory secondaryUserMemory)
        {
            return true;
        }

        /// <summary>
        /// Gets the  user memory from the NFC connector
        /// </summary>
        /// <param name="secondaryUserMemory">The secondary data array.</param>
        /// <returns>
        ///   <c>true</c> if user memory was read successfully, <c>false</c> otherwise
        /// </returns>
        protected virtual bool ReadSecondaryMemoryNfc(SecondaryUserMemory secondaryUserMemory)
        {
            string approxTimeRemaining = string.Empty;
            byte[] newSecondaryEE;
            string newFirmwareVersion;
            short newDistributorStatus;

            // Uses the same CommManager read call, offsets and update steps as
            // ReadSecondaryMemory, so both methods leave secondaryUserMemory in the same state on
            // success or failure.
            if (!CommManager.ReadSecondaryUserMemory(
                    secondaryUserMemory.UserMemoryStartingOffsetLow,
                    secondaryUserMemory.UserMemoryStartingOffsetHigh,
                    secondaryUserMemory.UserMemoryBytesToReadWrite,
                    out newSecondaryEE,
                    out newFirmwareVersion,
                    out newDistributorStatus,
                    ref approxTimeRemaining
                    ))
            {
                Logger.Log(LogTypes.Info, LogLevels.Warn, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    Properties.Resources.Msg_ErrorReadingDataFromMotor);

                return false;
            }

            secondaryUserMemory.UpdateEE(newSecondaryEE);
            secondaryUserMemory.Firmware = newFirmwareVersion;
            return true;
        }
        #endregion

        #region Motor Program Service
        /// <summary>
        /// Evaluates the Motor Program Toolbox based on the program and previous MPT.
        /// </summary>
        /// <param name="programMpt">The program mpt.</param>
        /// <param name="motorMpt">The motor mpt.</param>
        /// <returns></returns>
        public bool CheckMpt(int programMpt, ref int? motorMpt, bool bolDisplayMessages = true)
        {
            // lastMpt keeps -1 to mean no lookup entry matched; blnCheckStatus stays false unless
            // a branch below accepts the pair or the user confirms.
            var lastMpt = -1;
            var blnCheckStatus = false;

            // The lookup file is loaded from the application base directory on every call; a
            // missing file or malformed XML throws out of this method.
            var xDoc = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Internal_MPT_Lookup.xml"));

            // Each child element of the root is a mapping whose first child holds a program MPT
            // and whose last child holds the MPT it accepts. A non-numeric first value makes
            // Convert.ToInt32 throw while the query is enumerated.
            var publicMpt = from xmlResult in xDoc.Elements()
                            where Convert.ToInt32(xmlResult.Elements().First().Value) == programMpt
                            select xmlResult;

            // Only the first matching entry is used. For example, an entry whose first child is 26
            // and last child is 20 gives lastMpt 20 when programMpt is 26.
            foreach (var xmlResult in publicMpt)
            {
                lastMpt = Convert.ToInt32(xmlResult.Elements().Last().Value);
                break;
            }

            // Special check for the Toolbox 7A - External Use relaese of 1.15.
            if (motorMpt != null && motorMpt == 7 && programMpt == 26)
            {
                return true;
            }

            // Without a matching entry, the motor must carry exactly the program's own MPT to pass
            // the next check.
            if (lastMpt == -1)
            {
                lastMpt = programMpt;
            }

            // A null motorMpt never equals an int here. On a match the ref value is rewritten to
            // programMpt, so the caller sees the motor as carrying the program's MPT; with the
            // example above, motorMpt 20 becomes 26.
            if (motorMpt == lastMpt)
            {
                motorMpt = programMpt;
                blnCheckStatus = true;
            }
            else if (motorMpt != null && IsMotorReadAllowed(programMpt, motorMpt.Value, true))
            {
                blnCheckStatus = true;
            }
            else if (motorMpt == -1)
            {
                // When the motor has not been programmed yet
                if (LicenseProvider.IsInternalUse && bolDisplayMessages)
                {
                    // The value -1 marks a motor that has not been programmed; only internal-use
                    // licences with messages enabled get a chance to continue, and declining
                    // leaves the result false.
                    if (InteractivityService.ConfirmationDialog(Properties.Resources.Msg_ContinueWriteWithoutMPT,
                            Properties.Resources.Msg_WriteToMotor))
                    {
                        blnCheckStatus = true;
                    }
                }
                else
                {
                    // External licences, or calls with bolDisplayMessages false, reject an
                    // unprogrammed motor without any dialog.
                    return false;
                }
            }
            else
            {
                // When the motor does not have a valid MPT
                if (LicenseProvider.IsInternalUse && bolDisplayMessages)
                {
                    // Reached for any other mismatch, including a null motorMpt that was not
                    // caught above; only internal-use licences with messages enabled can override
                    // it by confirming.
                    if (InteractivityService.ConfirmationDialog(Properties.Resources.Msg_ContinueWriteWithDifferentMPT,
                            Properties.Resources.Msg_WriteToMotor))
                    {
                        blnCheckStatus = true;
                    }
                }
                else
                {
                    return false;
                }
            }

            // True only when the MPTs matched, the motor's MPT is readable, or an internal user
            // confirmed.
            return blnCheckStatus;
        }

        /// <summary>
        /// Detects invalid data and recovers from the specified mot file.
        /// </summary>
        /// <param name="commManager">The comm manager.</param>
        /// <param name="userMemoryMotor">The user memory motor.</param>
        /// <param name="motFileSpec">The mot file specifier.</param>
        /// <param name="validateMotorChecksums">if set to <c>true</c> [validate motor checksums].</param>
        /// <param name="dataRecoveryPath">The data recovery path.</param>
        /// <param name="getDataRecoveryInfo">The get data recovery information.</param>
        /// <param name="userAborted">if set to <c>true</c> [user aborted].</param>
        /// <param name="verifyOnly">if set to <c>true</c> [verify only].</param>
        /// <returns></returns>
        /// <exception cref="MotorCommunicationException"></exception>
        public virtual bool DetectInvalidDataAndRecoverFromMOT(ICommManager commManager, UserMemory userMemoryMotor, out string motFileSpec, bool validateMotorChecksums, string dataRecoveryPath,
            Func<DataRecoveryInfo> getDataRecoveryInfo, out bool userAborted, out VerificationRecoveryStatus verificationRecoveryStatus, bool verifyOnly = false)
        {
            
            // commResult starts as completed and checksumComparisonPassed as true, so whichever
            // check is skipped cannot fail the combined test below.
            motFileSpec = string.Empty;
            var checksumComparisonPassed = true;
            userAborted = false;
            var commResult = CommManagerCode.FsCommunicationCompleted;
            try
            {
                // With validateMotorChecksums true the motor computes its checksums over
                // MemorySections; otherwise the checksums stored in the in-memory image are
                // checked locally.
                if (validateMotorChecksums)
                {
                    commResult = commManager.RequestExpressMotorMemoryChecksumVerification(MemorySections);
                }
                else
                {
                    checksumComparisonPassed = userMemoryMotor.Checksums_OK();
                }
            }
            catch (DorsaTra.Shared.Communication.SerialBox.Exceptions.MotorCommunicationException ex)
            {
                // Only the SerialBox MotorCommunicationException is caught here; other exception
                // types from either check propagate to the caller.
                verificationRecoveryStatus = VerificationRecoveryStatus.CommFailure | VerificationRecoveryStatus.ChecksumFailure;

                Logger.Log(LogTypes.Info, LogLevels.ExceptionHandled, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Exception encountered when calling RequestMotorMemoryChecksumVerification.", ex, ApplicationType.ToString());

                CreateLog(ErrorCategoryEnum.ApplicationError, string.Empty, string.Empty, "Exception encountered while communicating with the motor.");
                return false;
            }
           
            // Fails when the motor request did not complete or the local checksum comparison
            // failed; the status is set to ChecksumFailure before any dialog, and later steps may
            // overwrite it.
            if (!(commResult == CommManagerCode.FsCommunicationCompleted && checksumComparisonPassed))
            {
                verificationRecoveryStatus = VerificationRecoveryStatus.ChecksumFailure;

                // A missing iButton is reported as inability to verify, not as invalid data;
                // userAborted is set so callers skip their own prompts.
                if (commResult == CommManagerCode.FsCommunicationIbuttonWasNotPresent)
                {
                    string message = "Could not verify whether the memory in the connected motor is valid." + Environment.NewLine + Environment.NewLine +
                        "If you suspect a connectivity issue, please double-check the connections before trying again.";

                    InteractivityService.ErrorDialog(message, "Motor Memory not Verified");

                    CreateLog(ErrorCategoryEnum.ApplicationError, string.Empty, string.Empty, message);
                    userAborted = true;
                    return false;
                }
                else if (InteractivityService.ConfirmationDialog(Properties.Resources.Msg_MotorRecoveryInvalidData, Properties.Resources.Msg_WriteToMotor))
                {
                    // The status passes by ref so PerformMotorRecovery can change it; if recovery
                    // succeeds, control reaches the end of the method, which resets the status to
                    // None and returns true. The production-data flag it returns is not used here.
                    if (!PerformMotorRecovery(getDataRecoveryInfo, userMemoryMotor, out userAborted, out bool didNotRecoverProductionDataCopy, ref verificationRecoveryStatus))
                    {
                        return false;
                    }
    
                }
                else
                {
                    Logger.Log(LogTypes.ApplicationGlobal, LogLevels.Warn, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        Resource.Msg_CorruptedMotorDataRecoveryCancelledByUserWriteDidNotOCCur, null, ApplicationType.ToString());
                    // Declining recovery counts as a user abort, which the non-factory callers
                    // treat as a silent stop.
                    userAborted = true;
                    return false;
                }
            }
            else
            {
                // Verify-only calls stop once the checks pass, so no recovery file is created.
                if (verifyOnly)
                {
                    verificationRecoveryStatus = VerificationRecoveryStatus.None;
                    return true;
                }

                // The recovery folder is created on demand; this step lies outside the try below,
                // so a failure to create the folder propagates instead of showing the warning
                // dialog.
                if (!Directory.Exists(ApplicationSettingService.FilePaths.RecoveryFilePath))
                {
                    Directory.CreateDirectory(ApplicationSettingService.FilePaths.RecoveryFilePath);
                }

                try
                {
                    // The file name comes from the motor's base-36 serial number, so a later save
                    // for the same serial uses the same name passed to GetMotFilePath.
                    var sBase36 = userMemoryMotor.SerialNumberAsBase36;
                    motFileSpec = GetMotFilePath(sBase36);
                    userMemoryMotor.SaveToMotorolaHexFile(motFileSpec);
                }
                catch (Exception ex)
                {
                    Logger.Log(LogTypes.Info, LogLevels.ExceptionHandled, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Recovery file exception.", ex, ApplicationType.ToString());
                    Logger.Log(LogTypes.ApplicationGlobal, LogLevels.Warn , Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        Resource.Msg_CouldNotSaveRecoveryFile, null, ApplicationType.ToString());

                    CreateLog(ErrorCategoryEnum.ApplicationError, string.Empty, string.Empty, Properties.Resources.Msg_UnableToSaveRecoveryFile);

                    //folder...access issue likely
                    if (InteractivityService.WarningDialog(Properties.Resources.Msg_UnableToSaveRecoveryFile,
                        Properties.Resources.Msg_WriteToMotor, true))
                    {
                        //Continue anyway?
                        verificationRecoveryStatus = VerificationRecoveryStatus.RecoveryFileNotSaved;
                        return true;
                    }
                    else
                    {
                        // Cancelling at the warning throws instead of returning false, so callers
                        // receive an exception carrying the save failure as its inner exception;
                        // motFileSpec may already hold the path that could not be written.
                        verificationRecoveryStatus = VerificationRecoveryStatus.RecoveryFileNotSaved;
                        throw new MotorCommunicationException("User cancelled operation", ex);
                    }
                }
                
            }

            // Reached after checks passed and the file was saved, or after a successful recovery;
            // either way the status is reset to None.
            verificationRecoveryStatus = VerificationRecoveryStatus.None;
            return true;
        }

        /// <summary>
        /// Method to create a MOT file, used to restore the motor in case of a failed write to
        /// motor attempt.
        /// </summary>
        /// <param name="userMemory">The user memory.</param>
        /// <param name="filenamePrefix">Optional prefix for the filename generated</param>
        /// <returns>True or false.</returns>
        protected bool CreateRecoveryFile(UserMemory userMemory, string filenamePrefix, out string filename)
        {
            // Returns true when the MOT file was written, or when saving failed and the user chose
            // to continue at the warning, so true does not prove the file exists.
            filename = string.Empty;
            try
            {
                // Unlike the recovery path above, folder creation sits inside the try, so its
                // failures also lead to the warning dialog.
                if (!Directory.Exists(ApplicationSettingService.FilePaths.RecoveryFilePath))
                {
                    Directory.CreateDirectory(ApplicationSettingService.FilePaths.RecoveryFilePath);
                }
                // A non-empty prefix is prepended to the base-36 serial; for example, prefix
                // "Pre_" with serial "ABC" passes "Pre_ABC" to GetMotFilePath, while a null or
                // empty prefix passes "ABC".
                filename = GetMotFilePath(!string.IsNullOrEmpty(filenamePrefix) ? filenamePrefix + userMemory.SerialNumberAsBase36 : userMemory.SerialNumberAsBase36);
                userMemory.SaveToMotorolaHexFile(filename);
                return true;
            }
            catch (Exception ex)
            {
                // filename in the log may be empty when the failure happened before the path was
                // built.
                Logger.Log(LogTypes.Info, LogLevels.ExceptionHandled, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Recovery file exception.", ex, ApplicationType.ToString());
                Logger.Log(LogTypes.ApplicationGlobal, LogLevels.Warn, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    $"{Resource.Msg_CouldNotSaveRecoveryFile} Full filename: {filename}", null, ApplicationType.ToString());

                //folder...access issue likely
                return InteractivityService.WarningDialog(Properties.Resources.Msg_UnableToSaveRecoveryFile,
                    Properties.Resources.Msg_WriteToMotor, true);
            }
        }

        /// <summary>
        /// Ensures control mode is set to variable speednd acknowledge memory protection if required.
        /// </summary>
        /// <returns></returns>
        /// <param name="strErrMsg">error message if fail update control value.</param>
        protected virtual bool EnsureControlMode(ref UserMemory programData, ref UserMemory motorData, ref string strErrMsg)
        {
            // Each operating mode of the program requires one or more capabilities of the motor;
            // the first missing one sets strErrMsg and returns false, and modes not listed impose
            // no requirement.
            switch (programData.OpMode)
            {
                case OperatingMode.AutomaticSwitchingLowQPwmMode:
                case OperatingMode.PwmModeOnly:
                case OperatingMode.SelfTestOnly:
                    if (!motorData.PwmModeAllowed)
                    {
                        strErrMsg = Properties.Resources.strYourCurrentApplicationProgramRequiresOperatingInVariableSpeed + Environment.NewLine +
                                    Properties.Resources.strWriteMotorOperationHasBeenAborted;
                        return false;
                    }

                    break;
                case OperatingMode.AutomaticSwitchingSerialInputMode:
                    if (!motorData.SerialInputModeAllowed)
                    {
                        strErrMsg = Properties.Resources.strYourCurrentApplicationProgramRequiresOperatingInSerialInput + Environment.NewLine +
                                    Properties.Resources.strWriteMotorOperationHasBeenAborted;
                        return false;
                    }

                    break;
                case OperatingMode.AutomaticSwitchingIndependentMode:
                case OperatingMode.IndependentModeOnly:
                    if (!motorData.DiscreteModeAllowed)
                    {
                        strErrMsg = Properties.Resources.strYourCurrentApplicationProgramRequiresOperatingInDiscreteInput + Environment.NewLine +
                                    Properties.Resources.strWriteMotorOperationHasBeenAborted;
                        return false;
                    }

                    break;
                // This combined mode needs both discrete and PWM support; discrete is checked
                // first, so a motor lacking both gets the discrete-input message.
                case OperatingMode.AutomaticSwitchingLowPwmIndependentMode:
                    if (!motorData.DiscreteModeAllowed)
                    {
                        strErrMsg = Properties.Resources.strYourCurrentApplicationProgramRequiresOperatingInDiscreteInput + Environment.NewLine +
                                    Properties.Resources.strWriteMotorOperationHasBeenAborted;
                        return false;
                    }

                    if (!motorData.PwmModeAllowed)
                    {
                        strErrMsg = Properties.Resources.strYourCurrentApplicationProgramRequiresOperatingInVariableSpeed + Environment.NewLine +
                                    Properties.Resources.strWriteMotorOperationHasBeenAborted;
                        return false;
                    }

                    break;
                // This mode needs both PWM and serial input; PWM is checked first, so only one
                // message is reported even when both are missing.
                case OperatingMode.AutomaticSwitchingIndepSerialInputMode:
                    if (!motorData.PwmModeAllowed)
                    {
                        strErrMsg = Properties.Resources.strYourCurrentApplicationProgramRequiresOperatingInVariableSpeed + Environment.NewLine +
                                    Properties.Resources.strWriteMotorOperationHasBeenAborted;
                        return false;
                    }

                    if (!motorData.SerialInputModeAllowed)
                    {
                        strErrMsg = Properties.Resources.strYourCurrentApplicationProgramRequiresOperatingInSerialInput + Environment.NewLine +
                                    Properties.Resources.strWriteMotorOperationHasBeenAborted;
                        return false;
                    }

                    break;
            }

            // The regulation mode is checked only after the operating mode passes; other
            // regulation modes impose no requirement.
            switch (programData.RegMode)
            {
                case RegulationMode.ConstantCfm:
                    if (!motorData.ConstantCfmModeAllowed)
                    {
                        strErrMsg = Properties.Resources.strYourCurrentApplicationProgramRequiresOperatingInConstantCFM + Environment.NewLine +
                                    Properties.Resources.strWriteMotorOperationHasBeenAborted;
                        return false;
                    }

                    break;
                case RegulationMode.ConstantSpeed:
                    if (!motorData.ConstantSpeedModeAllowed)
                    {
                        strErrMsg = Properties.Resources.strYourCurrentApplicationProgramRequiresOperatingInConstantSpeed + Environment.NewLine +
                                    Properties.Resources.strWriteMotorOperationHasBeenAborted;
                        return false;
                    }

                    break;
            }

            // strErrMsg is left unchanged on success, and neither ref memory argument is
            // reassigned.
            return true;
        }

        /// <summary>
        /// Motors the read is allowed.
        /// </summary>
        /// <param name="mpt">The program's Motor Programmer's Toolbox version.</param>
        /// <param name="appmpt"></param>
        /// <param name="exitTestMode">if set to <c>true</c> [exit test mode].</param>
        /// <returns></returns>
        public bool IsMotorReadAllowed(int mpt, int appmpt, bool exitTestMode)
        {
            // Allow Reads when Motor has an appmpt I know how to read
            return appmpt == 238;
        }

        /// <summary>
        /// Clones the user memory.
        /// </summary>
        /// <param name="userMemory">The user memory to clone.</param>
        /// <returns></returns>
        protected virtual UserMemory CloneUserMemory(UserMemory userMemory)
        {
            // ToArray hands CreateUserMemory a new array, so changes to the clone's VEE bytes do
            // not reach the source memory.
            var cloneUserMemory = CreateUserMemory(userMemory.VEE.ToArray());

            // Make sure to copy the loaded program data. This normally only happens on a write motor operation.
            cloneUserMemory.ProgramExpectedVoltage = userMemory.ProgramExpectedVoltage;

            // Override flags live in the memory map, which the byte copy does not carry, so the
            // names of parameters overridden in the source are collected here.
            var overriddenParameterNames = userMemory.Map.MemoryMapDefinitions.Entries.Where(item => item.Override)
                .Select(item => item.Parameter).ToArray();

            // Every clone entry whose parameter name appears in the list gets Override set to
            // true, including duplicates of the same name. Flags are only set, never cleared: if
            // the source overrides parameters A and C, the clone's A and C entries are flagged and
            // the rest keep their defaults.
            cloneUserMemory.Map.MemoryMapDefinitions.Entries
                .Where(item => overriddenParameterNames.Contains(item.Parameter))
                .ToList()
                .ForEach(item => item.Override = true);

            // The clone carries the source's bytes, its expected voltage and its override flags;
            // everything else comes from CreateUserMemory's defaults.
            return cloneUserMemory;
        }
        #endregion
    }
}
