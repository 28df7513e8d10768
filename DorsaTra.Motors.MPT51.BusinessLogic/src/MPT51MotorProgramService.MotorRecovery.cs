/*
 * Specializes the shared motor program service for this motor family and talks to the motor over
 * either NFC or a serial adapter, chosen by IsSerialTypeInterface. LocateProgram reads a 16-byte
 * program ID from the secondary memory map and hands it to the base class to find the program.
 * UpdateSecondaryMemory reads the checksum-verified secondary area, triggers one vEE-to-sEE copy
 * if its checksum fails, and copies the good bytes into the caller's user memory. The recovery
 * methods load a .mot file named by serial number, rewrite vEE and verify the motor's checksums,
 * retrying once at each stage with operator prompts. IsMotorAuditAllowed falls back to reading
 * customer letters when the base check refuses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.Communication.Base;
using MELVAVEL.Shared.Communication.Nfc.Base;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EnsiteBase.BusinessLogic;
using DorsaTra.Motors.MPT51.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.MPT51.Infrastructure.Helpers;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.DevelopmentUnitDescriptor;
using DorsaTra.Utilities;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging;
using System.Runtime.InteropServices;

namespace DorsaTra.Motors.MPT51.BusinessLogic
{
  public partial class MPT51MotorProgramService<TUserMemory, TSecondaryUserMemory> : EnsiteBaseMotorProgramService<UserMemoryMPT51, SecondaryUserMemoryMPT51>,
                                                                                     IMPT51MotorProgramService,
                                                                                     IMotorPWMSupport
  {
    #region Locate Program - Overriden

    /// <summary>
    /// When a program ID is passed in, the base class result is returned directly. Otherwise the ID
    /// is read from the motor at the eeGUID_0 offset, stored back through the ref parameter, and
    /// then passed to the base class. Any read failure yields a failure tuple with empty strings
    /// and Guid.Empty, and leaves the ref ID unchanged.
    /// </summary>
    protected override (bool foundProgram, string applicationName, string programName, Guid programId) LocateProgram(List<string> applicationNames,
                                                                                                    ref Guid      programId)
    {
      // If the program Id is already identified, just pass it to the parent class for consolidation
      if (programId != Guid.Empty)
      {
        // No motor access happens on this path, so a caller that already knows the ID avoids the
        // read entirely.
        return base.LocateProgram(applicationNames, ref programId);
      }

      // Otherwise, retrieve the program Id
      var euGuidOffset = MemoryMapHelper.GetSecondaryMemoryMap().OffsetOfParameter("eeGUID_0");

      // A false flag selects the NFC path; the else branch reads the same bytes over the serial
      // adapter instead.
      if (!IsSerialTypeInterface)
      {
        var dataSectionsToRead = new List<NfcDataSectionEntry>();
        // One section of 16 bytes, the size of a Guid, is requested at the eeGUID_0 offset.
        // ReadTagData fills that Data array in place, which is why the list entry is read back
        // afterwards.
        dataSectionsToRead.AddRange(new[] { new NfcDataSectionEntry { Address = (uint)euGuidOffset, Data = new byte[16] }});

        // The tag must be unlocked before it can be read. If unlocking fails, the method returns
        // failure at once and does not try the other interface.
        var unlockControl = NfcCommManager.UnlockControl();
        if (unlockControl != NfcCommManagerCodes.NoErrors)
        {
          MPT51MotorProgramService<TUserMemory, TSecondaryUserMemory>.Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, CommonResource.ControlNotUnlockedForNfcRead);
          // Only this failure is logged; a failed tag read or serial read returns the same tuple
          // without a log entry.
          return (false, string.Empty, string.Empty, Guid.Empty);
        }

        var readDataResult = NfcCommManager.ReadTagData(dataSectionsToRead);
        // When the tag read fails, the code falls through to the common failure return at the end.
        if (readDataResult == NfcCommManagerCodes.NoErrors)
        {
          // Locate the program based on the Program ID
          programId = new Guid(dataSectionsToRead[0].Data.Take(16).ToArray());
          return base.LocateProgram(applicationNames, ref programId);
        }
      }
      else
      // Firefly interface
      {
        var euGuidResult = string.Empty;
        var uuid         = new byte[16];
        // The 16-bit offset is passed as two bytes, low byte first: an offset of 0x0123 goes in as
        // 0x23 then 0x01. Only the boolean result is used; the command, response packet and result
        // string outputs are discarded.
        if (CommManager.ReadSecondaryUserMemory((byte)(       euGuidOffset & 0xFF),
                                                (byte)((euGuidOffset >> 8) & 0xFF),
                                                16,
                                                out uuid,
                                                out var iCommFocusCommand,
                                                out var iCommFocusResponsePacket,
                                                ref euGuidResult))
        {
          // The Guid(byte[]) constructor takes exactly 16 bytes and reads its first three fields
          // little-endian, so both interfaces map the stored bytes to the ID in the same way.
          programId = new Guid(uuid.Take(16).ToArray());
          return base.LocateProgram(applicationNames, ref programId);
        }
      }

      // The Program ID could not be read, so return back that we didn't have success
      return (false, string.Empty, string.Empty, Guid.Empty);
    }

    #endregion

    #region Update Secondary Memory - Overridden

    /// <summary>
    /// Returns true only after the sEE bytes pass their checksum, possibly after one repair, and
    /// have been copied into userMemory.SecondaryUserMemory. A failed read or a second bad checksum
    /// returns false and leaves the user memory untouched.
    /// </summary>
    protected override bool UpdateSecondaryMemory(UserMemory userMemory)
    {
      // Read the secondary memory checksum verified user area (sEE) from the MC
      var payloadFromMC1 = ReadSecondaryMemoryUserArea();
      // A null result means the read from the motor failed, so there is nothing to check.
      if (payloadFromMC1 == null)
      {
        return false;
      }

      // Determine the payload length in sEE
      var secondaryMemoryPayload = new SecondaryUserMemoryMPT51(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.ChecksumVerified);
      // The length comes from a fresh checksum-verified secondary memory object built from the
      // same memory map, not from the payload. Only that many leading bytes of SEE are checksummed
      // and later copied.
      var secondaryMemoryLength  = secondaryMemoryPayload.UserMemoryBytesToReadWrite;

      // Verify whether or not the payload contents in sEE are valid. If not, attempt to recover once.
      if (!IntegrityVerificationService.IsChecksumValid(payloadFromMC1.SEE.Take(secondaryMemoryLength).ToArray()))
      {
        // Recovery - Copy vEE to sEE
        CommManager.CopyvEETosEENfc();

        // Read the secondary memory checksum verified user area (sEE) from the MC
        payloadFromMC1 = ReadSecondaryMemoryUserArea();
        // After the copy the area is read again, because the earlier payload still holds the bad
        // bytes. A failed re-read ends the attempt.
        if (payloadFromMC1 == null)
        {
          return false;
        }

        // Only one repair is tried. A second bad checksum logs the failure and returns false
        // without another copy.
        if (!IntegrityVerificationService.IsChecksumValid(payloadFromMC1.SEE.Take(secondaryMemoryLength).ToArray()))
        {
          Logger.Log(LogTypes.Error,
                     LogLevels.Error,
                     Resource.LOGGING_MODULE_NAME,
                     "The secondary memory is invalid and all attempts to recover have failed.");
          return false;
        }

        // This is logged at warning level because the data was repaired. Execution then continues
        // with the repaired payload.
        Logger.Log(LogTypes.Error,
                   LogLevels.Warning,
                   Resource.LOGGING_MODULE_NAME,
                   "The secondary memory was found to be invalid, but it was fixed. Please know that there might be some data loss from the previous application.");
      }

      // Fill in the payload data with what was just read from the MC
      var lowerOffset = secondaryMemoryPayload.UserMemoryStartingOffsetLow;
      // The start offset is rebuilt from its two bytes, with the high byte shifted left by eight:
      // high 0x01 and low 0x20 give 0x120, that is 288.
      var offset      = (secondaryMemoryPayload.UserMemoryStartingOffsetHigh << 8) + lowerOffset;
      // Copies secondaryMemoryLength bytes from the read payload into the user memory object,
      // starting at that offset.
      userMemory.SecondaryUserMemory.UpdateEE(payloadFromMC1.SEE, offset, secondaryMemoryLength);

      return true;
    }

    #endregion

    #region Motor Data Recovery

    /// <summary>
    /// Performs the recovery procedure through the NFC interface when there is no prior knowledge on what is the Program ID of the recovered motor
    /// </summary>
    /// <param name="recoveryCb">Recovery information callback</param>
    /// <param name="userMemory">User memory object to use for the recovery process</param>
    /// <param name="userCancelled">Output variable specifying if the operator cancelled the recovery operation</param>
    /// <param name="userHandled">Output variable specifying if the operator was notified by a message prompt of the failure</param>
    /// <param name="verificationRecoveryStatus">Output information about for recovery failure if checksum and file verification failed</param>
    /// <returns>Flag specifying if the recovery process succeeded or not</returns>
    protected override bool PerformMotorRecovery(Func<DataRecoveryInfo> recoveryCb,
                                                 UserMemory             userMemory,
                                                 out bool               userCancelled,
                                                 out bool               userHandled,
                                                 ref VerificationRecoveryStatus verificationRecoveryStatus)
    {
      // Every out value is set first so that each early return reports a defined state. The status
      // starts as RecoveryFailure, and the file checks below add flags to it with bitwise OR.
      userHandled  = false;
      userCancelled = false;
      verificationRecoveryStatus = VerificationRecoveryStatus.RecoveryFailure;

      Logger.Log(LogTypes.Error,
                 LogLevels.Info,
                 Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                 "The data in the motor is corrupt. Attempting recovery.");

      // Retrieves the motor recovery info from the operator and locates the recovery file
      var devInfo = MotorRecoveryGetRecoveryInfo(recoveryCb,
                                                 userMemory,
                                                 out var parsedVEEFromMotor);
      // A null device info is the only sign that the operator cancelled the info prompt.
      if (devInfo == null)
      {
        // The operator clicked cancel
        userCancelled = true;
        verificationRecoveryStatus = VerificationRecoveryStatus.RecoveryFailure;

        Logger.Log(LogTypes.Error, LogLevels.Warning, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "The recovery attempt was aborted by the user.");
        return false;
      }

      // Load the .mot file corresponding to the connected motor to override contents of the user memory object
      var fileName         = Path.Combine(ApplicationSettingService.FilePaths.RecoveryFilePath, $"{devInfo.SerialNumber}.mot");
      // The recovery file is the motor's serial number with a .mot extension, in the configured
      // recovery folder; for serial 12345 it is 12345.mot there.
      var recoveryFileInfo = new FileInfo(fileName);
      
      if (!recoveryFileInfo.Exists)
      {
        var errorMsg = "The recovery attempt was not successful. Could not locate a recovery file for motor with serial number '" + devInfo.SerialNumber + "'.";
        InteractivityService.ErrorDialog(errorMsg, CommonResource.Title_MotorRecoveryFailure);
        Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, errorMsg);

        // The operator has already seen an error dialog, so the caller is told not to show
        // another.
        userHandled                = true;
        // The OR keeps RecoveryFailure and adds FileNotUsable, so callers can tell a missing file
        // apart from other failures.
        verificationRecoveryStatus |= VerificationRecoveryStatus.FileNotUsable; // File does not exist

        return false;
      }

      // Load vEE from the recovery file
      userMemory.LoadFromMotorolaHexFile(fileName, out var recoveryFileIsEmpty);
      // The flag from LoadFromMotorolaHexFile marks a file that gave no data. Only after a
      // non-empty load is the motor metadata copied into vEE and the data written and verified.
      if (recoveryFileIsEmpty)
      {
        var errorMsg = "The recovery attempt was not successful. The recovery file for motor with serial number '" + devInfo.SerialNumber + "' is invalid.";
        InteractivityService.ErrorDialog(errorMsg, CommonResource.Title_MotorRecoveryFailure);
        Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, errorMsg);
        Logger.Log(LogTypes.Transaction,
                   LogLevels.Error,
                   Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                   "Motor recovery from existing file not possible. The recovery file is empty for motor with serial number '" + devInfo.SerialNumber + "'");

        verificationRecoveryStatus |= VerificationRecoveryStatus.FileEmpty; // File is empty
        return false;
      }

      // Assign Motor meta data info to the file before writing to the motor
      MotorRecoveryCopysEENFCTovEE(userMemory);

      // Write vEE to the motor
      if (!MotorRecoveryWriteDataToMotor(userMemory,
                                         out var cableCheckPromptDisplayed,
                                         out userHandled))
      {
        // This plain assignment resets the status to RecoveryFailure alone. userHandled comes from
        // the write helper, which sets it when it shows its final dialog. The cable-check flag it
        // returns is passed to verification so that prompt is not repeated.
        verificationRecoveryStatus = VerificationRecoveryStatus.RecoveryFailure; // Recovery failure
        return false;
      }

      // Verify checksum values in the MC
      return MotorRecoveryVerifyvEEWrite(userMemory,
                                         cableCheckPromptDisplayed,
                                         out userHandled);
    }

    /// <summary>
    /// Performs the motor data recovery procedure through the NFC interface
    /// </summary>
    /// <param name="recoveryCb">Recovery callback in case the needed file is not identified automatically</param>
    /// <param name="userMemory">User memory object where to store recovery data once retrieved</param>
    /// <param name="recoveryFilename">File name used to retrieve recovery data</param>
    /// <returns>Flag specifying if the operation was successful or not</returns>
    protected bool ObtainRecoveryData(Func<DataRecoveryInfo> recoveryCb,
                                      UserMemory             userMemory,
                                      out string             recoveryFilename)
    {
      // Runs the same cancel, missing-file and empty-file checks as PerformMotorRecovery. It stops
      // after loading the file into userMemory, leaves writing and verification to the caller, and
      // reports no status flags.
      recoveryFilename = string.Empty;
      Logger.Log(LogTypes.Error,
                 LogLevels.Info,
                 Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                 "The data in the motor is corrupt. Attempting recovery.");

      // Retrieves the motor recovery info from the operator and locates the recovery file
      var devInfo = MotorRecoveryGetRecoveryInfo(recoveryCb,
                                                 "nfc_",
                                                 userMemory);
      // The same "nfc_" prefix given to the info lookup is also prepended to the serial number
      // when the file path is built below.
      if (devInfo == null)
      {
        // The operator clicked cancel
        Logger.Log(LogTypes.Error, LogLevels.Warning, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "The recovery attempt was aborted by the user.");
        return false;
      }

      // Load the .mot file corresponding to the connected motor to override contents of the user memory object
      recoveryFilename = GetMotFilePath("nfc_" + devInfo.SerialNumber);
      if (!File.Exists(recoveryFilename))
      {
        var errorMsg = "The recovery attempt was not successful. Could not locate a recovery file for motor with serial number '" + devInfo.SerialNumber + "'.";
        InteractivityService.ErrorDialog(errorMsg, CommonResource.Title_MotorRecoveryFailure);
        Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, errorMsg);
        return false;
      }

      // Load vEE from the recovery file
      userMemory.LoadFromMotorolaHexFile(recoveryFilename, out var recoveryFileIsEmpty);
      if (recoveryFileIsEmpty)
      {
        var errorMsg = "The recovery attempt was not successful. The recovery file for motor with serial number '" + devInfo.SerialNumber + "' is invalid.";
        InteractivityService.ErrorDialog(errorMsg, CommonResource.Title_MotorRecoveryFailure);
        Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, errorMsg);
        Logger.Log(LogTypes.Transaction,
                   LogLevels.Error,
                   Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                   "Motor recovery from existing file not possible. The recovery file is empty for motor with serial number '" + devInfo.SerialNumber + "'");
        return false;
      }

      // On true, userMemory holds the file contents and recoveryFilename names the file they came
      // from.
      return true;
    }
    
    #endregion

    #region Motor recovery helper methods

    /// <summary>
    /// Writes vEE to the motor
    /// </summary>
    /// <param name="userMemory">User memory where to store data while performing the recovery operation</param>
    protected override bool MotorRecoveryWriteDataToMotor(UserMemory userMemory,
                                                          out bool             cableCheckPromptDisplayed,
                                                          out bool             userHandled)
    {
      // Checksums are recalculated before VEE is copied out for writing, so the bytes sent include
      // checksums computed from the loaded data. Doing this after the copy would send the previous
      // values.
      userMemory.RecalculateStoredChecksums();

      cableCheckPromptDisplayed = false;
      userHandled               = false;

      var unloadStr = string.Empty;
      // The write covers UserMemoryBytesToReadWrite bytes from the two-byte start offset, with the
      // length cast to short. The error code output is not inspected; only the boolean result
      // decides.
      if (CommManager.WriteMotorFlash(userMemory.VEE.ToArray(),
                                      userMemory.UserMemoryStartingOffsetLow,
                                      userMemory.UserMemoryStartingOffsetHigh,
                                      (short)userMemory.UserMemoryBytesToReadWrite(),
                                      ref unloadStr,
                                      out var writeUserMemoryErrorCode))
      {
        return true;
      }

      // Batch Download did not access vEE
      Logger.Log(LogTypes.Transaction,
                 LogLevels.Error,
                 Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                 "Could not write vEE to motor during recovery - 1st attempt.");

      // Do an OK dialog box to inform us that there is a cable problem
      InteractivityService.ErrorDialog(Resource.Msg_CableCheckRecovery, CommonResource.Title_MotorRecoveryFailure);
      // Recorded so that MotorRecoveryVerifyvEEWrite can skip its own cable-check dialog once the
      // operator has already seen one.
      cableCheckPromptDisplayed = true;

      // Try once more
      if (CommManager.WriteMotorFlash(userMemory.VEE.ToArray(),
                                      userMemory.UserMemoryStartingOffsetLow,
                                      userMemory.UserMemoryStartingOffsetHigh,
                                      (short)userMemory.UserMemoryBytesToReadWrite(),
                                      ref unloadStr,
                                      out writeUserMemoryErrorCode))
      {
        // The retry sends the same bytes with the same offset and length; nothing about the data
        // changes between attempts.
        return true;
      }

      // Unable to confirm write to motor
      Logger.Log(LogTypes.Transaction,
                 LogLevels.Error,
                 Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                 "Could not write vEE to motor during recovery - 2nd attempt. Aborting.");

      // Do an OK dialog box to confirm to the end customer that something went wrong
      InteractivityService.ErrorDialog(Resource.Msg_RecoveryFailed, CommonResource.Title_MotorRecoveryFailure);
      // Set only after the final failure dialog. A success on either attempt leaves it false, even
      // when the cable prompt was shown.
      userHandled = true;

      return false;
    }

    /// <summary>
    /// Verifies checksum in vEE
    /// </summary>
    /// <param name="userMemory">User memory where to store data while performing the recovery operation</param>
    protected override bool MotorRecoveryVerifyvEEWrite(UserMemory userMemory,
                                                        bool       cableCheckPromptDisplayed,
                                                        out bool   userHandled)
    {
      // If the first checksum request succeeds, the method returns true at once without rewriting.
      // Otherwise it writes once more and checks again.
      var unloadStr = string.Empty;
      userHandled = false;

      // Verify the data written to the motor and see if it is ok
      if (CommManager.RequestMotorMemoryChecksumVerification(MemorySections) == CommManagerCode.NoErrors)
      {
        Logger.Log(LogTypes.Error, LogLevels.Info, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Resource.Msg_MotorRecoverySuccessful);
        return true;
      }

      // Might do this twice so need to test for it so we don't see the same messages a second time
      if (!cableCheckPromptDisplayed)
      {
        // Checksum verification failure - batch download did not allow vEE access after flashing it
        Logger.Log(LogTypes.Transaction,
                   LogLevels.Error,
                   Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                   "Could not verify the integrity of vEE during recovery. Prompting user for cable check.");

        // Do an OK dialog box to inform us that there is a cable problem
        InteractivityService.ErrorDialog(Resource.Msg_CableCheckRecovery, CommonResource.Title_MotorWriteFailure);
      }

      // Try download procedure once more
      CommManager.WriteMotorFlash(userMemory.VEE.ToArray(),
                                  userMemory.UserMemoryStartingOffsetLow,
                                  userMemory.UserMemoryStartingOffsetHigh,
                                  (short)userMemory.UserMemoryBytesToReadWrite(),
                                  ref unloadStr,
                                  out var writeUserMemoryErrorCode);

      // The result of the repeated write is not checked, so this second checksum request alone
      // decides the outcome. Across both helpers, the data can be written up to three times.
      if (CommManager.RequestMotorMemoryChecksumVerification(MemorySections) == CommManagerCode.NoErrors)
      {
        Logger.Log(LogTypes.Error, LogLevels.Info, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Motor recovery successful.");
        return true;
      }

      // Generate dialog box to indicate memory has become corrupted
      InteractivityService.ErrorDialog(Resource.Msg_RecoveryDataVerificationFailure, CommonResource.Title_MotorRecoveryFailure);

      // Checksum verification failure - batch download did not allow vEE access after flashing it
      Logger.Log(LogTypes.Error,
                 LogLevels.Error,
                 Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                 "Could not recover the memory map data for the connected motor.");
      // Set after the final failure dialog so the caller does not report the failure again.
      userHandled = true;

      return false;
    }

    #endregion

    #region Motor Authentication

    /// <summary>
    /// Determines if it is possible to perform an audit motor operation over this motor
    /// </summary>
    /// <returns>Flag indicating if the audit is possible over the motor or not</returns>
    protected override OperationSuccess IsMotorAuditAllowed()
    {
      // The base check runs first. When it allows the audit, its result is returned unchanged,
      // including any additional info.
      var isBaseMotorProgramServiceAuditPossible = base.IsMotorAuditAllowed();
      if (isBaseMotorProgramServiceAuditPossible.Success)
      {
        // There is no need to perform the access check
        return isBaseMotorProgramServiceAuditPossible;
      }

      // If the previous method failed, perform the motor access check
      if (ReadCustomerLetters(out var customerLetters))
      {
        // Once the letters are read, MotorAccessAllowed alone decides. This result carries no
        // AdditionalInfo whether access is allowed or not.
        return new OperationSuccess { Success = MotorAccessAllowed(customerLetters) };
      }

      // Reached only when the letters could not be read on the active interface.
      return new OperationSuccess { Success = false, AdditionalInfo = CommonResource.Msg_CouldNotReadDataFromMotor };
    }

    /// <summary>
    /// Reads customer letters from the motor
    /// </summary>
    /// <param name="dataRead">Custom letters read from the motor via the NFC interface or the sEE user area</param>
    /// <returns>Flag indicating if the operation was successful or not</returns>
    private bool ReadCustomerLetters(out byte[] dataRead)
    {
      // The five-byte array sets how many bytes are requested on both interfaces. On the NFC path,
      // a failed read returns false with these 0xAA bytes still in place.
      dataRead = new byte[] { 0xAA, 0xAA, 0xAA, 0xAA, 0xAA };

      // Parameter ltrBase does not exist, need to sub Line1 for base, this means that line 2 and 3 cannot be verified by reading the secondary memory
      var lineOneOffset = MemoryMapHelper.GetSecondaryMemoryMap().OffsetOfParameter("eeLtr1");

      // On the NFC path, one section sized to dataRead is read from the eeLtr1 offset of the
      // secondary memory map.
      if (!IsSerialTypeInterface)
      {
        var dataSectionsToRead = new List<NfcDataSectionEntry>();
        dataSectionsToRead.AddRange(new[] { new NfcDataSectionEntry { Address = (uint)lineOneOffset, Data = new byte[dataRead.Length] }, });

        var unlockControl = NfcCommManager.UnlockControl();
        // When unlocking fails, the tag probe with argument 500 only selects which message is
        // logged: no tag answering, or a tag present but not unlocked. Both branches return false.
        if (unlockControl != NfcCommManagerCodes.NoErrors)
        {
          // Probe tag presence in order to verify whether or not we are communicating with a chip in the right state
          if (NfcCommManager.ProbeTagPresence(500) != NfcCommManagerCodes.NoErrors)
          {
            Logger.Error(LogTypes.Error, CommonResource.LOGGING_MOT_PROG_MODULE_NAME, CommonResource.Msg_CouldNotReadDataFromMotor);
            return false;
          }

          // Otherwise
          Logger.Error(LogTypes.Error, CommonResource.LOGGING_MOT_PROG_MODULE_NAME, CommonResource.ControlNotUnlockedForNfcRead);
          return false;
        }

        var result = NfcCommManager.ReadTagData(dataSectionsToRead);
        if (result == NfcCommManagerCodes.NoErrors)
        {
          // The tag data is copied into the prefilled buffer rather than replacing it, so dataRead
          // keeps its five-byte length.
          Array.Copy(dataSectionsToRead[0].Data, dataRead, dataRead.Length);
          return true;
        }
        // A failed tag read returns false without logging.
        return false;
      }

      // Firefly interface
      var lineOneOffsetMsb = (byte)(lineOneOffset & 0xFF);
      // lineOneOffsetMsb holds bits 0–7 and lineOneOffsetLsb bits 8–15 of the offset. They are
      // passed in that order, the same order LocateProgram uses.
      var lineOneOffsetLsb = (byte)((lineOneOffset >> 8) & 0xFF);

      ((ICommManagerBase)CommManager).OpenCommunication();
      // Communication is opened and EnsurePasstruAndTestModeActive is called before either read
      // attempt.
      CommManager.EnsurePasstruAndTestModeActive();
      
      // The first call replaces dataRead through its out parameter, so the retry uses a fixed
      // length of 5 rather than dataRead.Length; both requests ask for five bytes. The error is
      // logged and false returned only when both attempts fail.
      if (!CommManager.ReadSecondaryUserMemory(lineOneOffsetMsb, lineOneOffsetLsb, (short)dataRead.Length, out dataRead) &&
          !CommManager.ReadSecondaryUserMemory(lineOneOffsetMsb, lineOneOffsetLsb, 0x05, out dataRead))
      {
        Logger.Log(LogTypes.Transaction,
                   LogLevels.Error,
                   Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                   "Could not read customer letters from secondary memory.");
        return false;
      }

      // On success, dataRead holds the array returned by whichever read succeeded.
      return true;
    }

    #endregion
  }
}
