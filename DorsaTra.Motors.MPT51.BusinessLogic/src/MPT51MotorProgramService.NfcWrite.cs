/*
 * Programs an MPT51 motor over NFC. WriteToMotorNfc first refuses any program whose override
 * entries the secondary memory mapping cannot hold. It then probes for the tag, reads five tag
 * sections into a fresh user memory image, and either backs that image up to a recovery file or,
 * when its checksum fails, rebuilds it from recovery data. The image is checked against the
 * program for product type, horsepower, application type, braking, licence, Endura torque and
 * customer letters. Only then is the program merged in, stamped and checksummed, and the sections
 * are written, read back, compared and followed by a separate GUID write. Three private handlers
 * turn NFC result codes into logged, user-visible errors, and the finally block always releases
 * the reader.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using MELVAVEL.Shared.Communication.Nfc.Base;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Enums;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteBase;
using DorsaTra.Motors.EnsiteBase.BusinessLogic;
using DorsaTra.Motors.MPT51.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.MPT51.Infrastructure.Enums;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Utilities.Logging;

#endregion

namespace DorsaTra.Motors.MPT51.BusinessLogic
{
    /// <summary>
    /// Service for reading and writing MPT51 motors.
    /// </summary>
    /// <typeparam name="TUserMemory">The type of the user memory.</typeparam>
    /// <typeparam name="TSecondaryUserMemory">The type of the secondary user memory for Ensite motors.  Secondary user memory plays the role of application data in non-Ensite motors.</typeparam>
    public partial class MPT51MotorProgramService<TUserMemory, TSecondaryUserMemory> :
        EnsiteBaseMotorProgramService<UserMemoryMPT51, SecondaryUserMemoryMPT51>, IMPT51MotorProgramService
    {
        /// <summary>
        /// Writes the specified program data to the MPT51 motor over NFC.
        /// This methods also reads the relevant parts of the motor's user memory until it succeeds
        /// in reading it or until the user elects to abort the operation (by closing the program
        /// selection window, or after the NFC operation is cancelled by the user). 
        /// </summary>
        /// <param name="programMemoryData">User memory object that represents the program.</param>
        /// <param name="getDataRecoveryInfo">Function called to get data recovery information if the motor's memory cannot be read.</param>
        /// <param name="updateDisplay">A function to be called to update the program display area.</param>
        /// <param name="programConfigModel">The module configuration data.</param>
        /// <param name="cancellationTokenSource">The Cancellation Token Source that indicates if a cancellation request for this method was executed.</param>
        /// <param name="CriticalOperationStart">Function to be called to inform the user interface that the programming of the motor (critical operation) is starting.</param>
        /// <param name="SerialNumberReader">A function that reads the motor's serial number from the NFC tag.  This allows the caller to read the
        /// motor's serial number without having to perform the entire programming operation.</param>
        /// <param name="writeCode">Returns a <see cref="MotorWriteCode"/> indicating the outcome of the operation.</param>
        /// <param name="motorSerialNumber">Returns the serial number of the motor being programmed.</param>
        /// <param name="memoryGuid">The memory GUID.</param>
        /// <param name="motorUserMemoryBackup">A <see cref="MotorProgram.Infrastructure.Models.MotorMemory.UserMemory" /> object that contains the memory of the motor before the programming operation.
        /// This can be used to retrieve internal motor data that is not available outside the motor memory.</param>
        /// <param name="allowReprogram">Flag indicating reprogramming of the same motor is allowed.</param>
        /// <param name="displayWarningHorsepowerVerification">if set to <c>true</c> [display warning horsepower verification].</param>
        /// <returns>
        /// <c>true</c> if the motor was successfully programmed, <c>false</c> otherwise.
        /// </returns>
        /// <inheritdoc/>
        public override bool WriteToMotorNfc(UserMemory programMemoryData,
            Func<DataRecoveryInfo> getDataRecoveryInfo,
            Func<UserMemory, UserMemory> updateDisplay,
            ProgramConfigurationModel programConfigModel,
            CancellationTokenSource cancellationTokenSource,
            Action CriticalOperationStart,
            out Func<Tuple<bool, string>> SerialNumberReader,
            out MotorWriteCode writeCode,
            out string motorSerialNumber,
            out Guid memoryGuid,
            out UserMemory motorUserMemoryBackup,
            bool? allowReprogram = true,
            bool displayWarningHorsepowerVerification = true)
        {
            // Every out parameter gets a failure value first, so each early return below reports
            // Failed, an empty serial number and Guid.Empty unless a later step has already
            // replaced them.
            SerialNumberReader = null;
            writeCode = MotorWriteCode.Failed;
            motorSerialNumber = string.Empty;
            memoryGuid = Guid.Empty;
            motorUserMemoryBackup = null;

            // The product type the program targets is read from the program's own memory. It is
            // compared later with the type stored on the motor, but only when the motor's checksum
            // is valid.
            var motorType = (ProductTypes)programMemoryData.GetByteValueAt("_nvMPT");

            //let's check each individual overrides that has Override to being true are either supported in primary memory 
            //or in our cgp 2.1 memory. Until later if we want support new overrides.
            if (programMemoryData.Map.MemoryMapDefinitions.Entries
                    .Where(item => item.Override)
                    .ToArray()
                    .Any() &&
                !SecondaryUserMemory.AreAllOverridesInSecondaryMemory(programMemoryData,
                    MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH))
            {
                // Reached when at least one map entry is flagged Override and not every such entry
                // fits the secondary memory mapping file. This check runs before the tag is
                // probed, so such a program is refused without any NFC traffic.
                Logger.Error(LogTypes.Debug, Resource.LOGGING_MODULE_NAME,
                    "One or more overrides in the program file cannot be supported.");
                NfcCommManager.AlertUser();

                DisplayPopupErrorMessage(ErrorMessageCodes.E430_PARAM_OVERRIDE_NOT_SUPPORTED);
                return false;
            }


            // The path and flag live outside the try so the finally block can see them. The flag
            // becomes true only after a fully successful run, and that is what lets the backup
            // file be deleted.
            string recoveryFileFullPath = string.Empty;
            bool recoveryFileSaved = false;
            try
            {
                // the bulk of the data is placed in the secondary user memory
                var secondaryMemory = programMemoryData.SecondaryUserMemory as SecondaryUserMemoryMPT51;

                // The reader is handed back even on failure paths after this point, so the caller
                // can read just the serial number. The lambda captures the local secondaryMemory
                // variable, so a call made after that variable is reassigned further down works
                // with the motor image rather than the program's memory.
                SerialNumberReader = () =>
                {
                    Tuple<bool, string> result = new Tuple<bool, string>(false, string.Empty);

                    NfcDataSectionEntry nfcDataSection = SetupNfcSerialNumberSection(secondaryMemory);

                    var readCode = NfcCommManager.ReadTagData(new List<NfcDataSectionEntry>() { nfcDataSection });

                    if (readCode == NfcCommManagerCodes.Success)
                    {
                        // The first four bytes are combined little-endian: bytes 0x01, 0x02, 0x00,
                        // 0x00 give 0x0201, which is 513, before conversion to base 36. Casting
                        // each byte to long before shifting keeps a top byte of 0x80 or more from
                        // making the value negative.
                        long valDec = ((long)nfcDataSection.Data[3] << 24)
                                    + ((long)nfcDataSection.Data[2] << 16)
                                    + ((long)nfcDataSection.Data[1] << 8)
                                    + nfcDataSection.Data[0];

                        return new Tuple<bool,string>(true, DorsaTra.Common.Utilities.DecToBase36(valDec));
                    }

                    // On any read code other than Success the pair is (false, empty string).
                    return result;
                };

                // Factory programmers use the configured timeout in seconds; everyone else gets a
                // fixed 8 seconds, which is 8000 ms.
                int detectTimeoutMs = (SharedVariablesService.IsFactoryProgrammer ? ApplicationSettingService.MiscellaneousSettings.NfcMotorDetectTimeout : 8) * 1000;
                NfcCommManagerCodes probeResult = NfcCommManager.ProbeTagPresence(detectTimeoutMs, cancellationTokenSource);

                // check if cancellation requested
                if ((cancellationTokenSource != null) &&
                    (cancellationTokenSource.Token.IsCancellationRequested))
                {
                    // Cancellation is tested before the probe result, so a cancelled wait returns
                    // false silently, without an error popup.
                    return false;
                }

                if (probeResult != NfcCommManagerCodes.Success)
                {
                    HandleNfcTagPresenceError(probeResult);
                    return false;
                }

                // the presence of the tag was verified, safe to say that a critical operation is going to be performed by the program at this point
                if (CriticalOperationStart != null)
                {
                    // The UI learns of the critical operation only once a tag is known to be
                    // present; nothing has been read or written yet.
                    CriticalOperationStart();
                }

                // call the function to prepare the NFC device for the start of the operation and to inform the user that
                // the program hopes to finish writing the data within a timeout period
                NfcCommManager.PrepareForProgramming();

                // This same section list is reused for the write phase. The fixed indices 0 to 4
                // used below assume it holds at least five entries in a stable order.
                List<NfcDataSectionEntry> nfcSections = SetupNfcSections(secondaryMemory);

                NfcCommManagerCodes readResult = NfcCommManager.ReadTagData(nfcSections);

                if (readResult != NfcCommManagerCodes.Success)
                {
                    // A failed first read stops the run before any backup exists and before
                    // anything has been written to the tag.
                    HandleNfcReadError(readResult);
                    return false;
                }

                NfcCommManager.InformUserStartOp();

                // even in recovery situation, we use the data at hand to construct the memory that will be used in the validation steps
                // this will create blank regions.  Some of those regions have program dependencies, hence we create this temporary one
                // dedicated to program verification
                var motorUserMemory = CreateUserMemory(programMemoryData.VEE.ToArray());

                // cache the option to let the caller of this method obtain the motor backup data even if the programming operation fails
                // from this point on, there may be cases where this method fails but the caller is still interested in the cached motor
                // memory content
                motorUserMemoryBackup = motorUserMemory;

                // initialize the rest of that temporary user memory memory object
                Array.Copy(nfcSections[0].Data, 0, motorUserMemory.SecondaryUserMemory.SEE, nfcSections[0].Address,
                    nfcSections[0].Data.Length);
                // Each section's bytes land at that section's own tag address inside SEE. The
                // image is filled only where the tag was read, and the gaps keep whatever
                // CreateUserMemory put there.
                Array.Copy(nfcSections[1].Data, 0, motorUserMemory.SecondaryUserMemory.SEE, nfcSections[1].Address,
                    nfcSections[1].Data.Length);
                Array.Copy(nfcSections[2].Data, 0, motorUserMemory.SecondaryUserMemory.SEE, nfcSections[2].Address,
                    nfcSections[2].Data.Length);
                Array.Copy(nfcSections[3].Data, 0, motorUserMemory.SecondaryUserMemory.SEE, nfcSections[3].Address,
                    nfcSections[3].Data.Length);
                Array.Copy(nfcSections[4].Data, 0, motorUserMemory.SecondaryUserMemory.SEE, nfcSections[4].Address,
                    nfcSections[4].Data.Length);

                // The serial number comes from the freshly read memory, so the caller gets it even
                // if a later validation fails.
                motorSerialNumber = motorUserMemory.SecondaryUserMemory.SerialNumberAsBase36;

                // Both arguments are the same image, so the special entry is copied from its
                // secondary part to its primary part before validation reads it.
                CopySpecialEntryFromSecondaryToPrimary(motorUserMemory, motorUserMemory);

                // this data is needed for program validation in terms of mapping program overrides
                // and database codes
                CopySecondaryProgramDataMemoryToPrimary(motorUserMemory, motorUserMemory.SecondaryUserMemory);

                // primary memory should be invalid at this point, hence the previous computation
                // if secondary memory PC is valid, proceed with regular flow
                if (motorUserMemory.SecondaryUserMemory.Checksum0_OK())
                {
                    // A valid checksum means the read data is used as is. The motor's eeMPT byte
                    // must then equal the program's _nvMPT value, or nothing is written.
                    if (motorUserMemory.SecondaryUserMemory.ByteValueAt("eeMPT") != (byte) motorType)
                    {
                        Logger.Error(LogTypes.Debug, Resource.LOGGING_MODULE_NAME,
                            $"Unexpected motor product type detected. Expected {motorType}, found {(ProductTypes) motorUserMemory.SecondaryUserMemory.ByteValueAt("eeMPT")}");

                        NfcCommManager.AlertUser();
                        // A product type mismatch is reported with the horsepower incompatibility
                        // code E240.
                        DisplayPopupErrorMessage(ErrorMessageCodes.E240_REPROGRAMMING_HORSEPOWER_INCOMPATIBILITY);
                        return false;
                    }
                    // the data obtained is not needed further, but it will serve
                    // for filling the recovery file if data is found to be corrupted
                    motorUserMemory.RecalculateStoredChecksums();

                    // Stored checksums are recalculated so the backup written to the recovery file
                    // matches its content. If the file cannot be created, the run stops before any
                    // write.
                    if (!CreateRecoveryFile(motorUserMemory, "nfc_", out recoveryFileFullPath))
                    {
                        NfcCommManager.AlertUser();
                        return false;
                    }
                }
                else
                {
                    // data restoration steps
                    if (!ObtainRecoveryData(getDataRecoveryInfo, motorUserMemory, out recoveryFileFullPath))
                    {
                        // With a bad checksum the read data is not used as is. getDataRecoveryInfo
                        // and the image go to ObtainRecoveryData, which also supplies the recovery
                        // file path, and a failure there aborts before anything is written.
                        NfcCommManager.AlertUser();
                        return false;
                    }

                    // copy recovery information into the special area of memory in the static secondary memory
                    // the need for this step can be explained by the fact that the recovery data is obtained from
                    // a typical user memory object, and this needs to be merged in the secondary memory structure later
                    CopySpecialEntryFromPrimaryToSecondary(motorUserMemory.SecondaryUserMemory, motorUserMemory);

                    // copy program options memory
                    CopyPrimaryProgramDataMemoryToSecondary(motorUserMemory.SecondaryUserMemory, motorUserMemory);
                }

                // The program memory is passed as both program arguments. writeCode goes by ref so
                // this check can set a more specific outcome than Failed.
                if (!ValidateMotorMemory(motorUserMemory, programMemoryData, programMemoryData, allowReprogram,
                    ref writeCode, displayWarningHorsepowerVerification, updateDisplay))
                {
                    NfcCommManager.AlertUser();
                    return false;
                }

                // The as cast yields null when programConfigModel is not an
                // MPT51ConfigurationModel, so that case is left to DiscreteApplicationTypeAllowed.
                if (!DiscreteApplicationTypeAllowed(motorUserMemory,programConfigModel as MPT51ConfigurationModel))
                {
                    NfcCommManager.AlertUser();
                    // in this case the horsepower just doesn't match, provide error code to clarify the situation
                    DisplayPopupErrorMessage(ErrorMessageCodes.E410_REPROGRAMMING_MODULE_INCOMPATIBILITY);
                    return false;
                }

                // if program says braking is possible and the motor is capable of that, then braking should be turned off
                var motorMemory = motorUserMemory.SecondaryUserMemory as SecondaryUserMemoryMPT51;
                // Fails only when the program turns braking on and the motor reports no braking
                // support; a program without braking passes whatever the motor supports.
                if (programMemoryData.IsBrakingOn && !motorUserMemory.SecondaryUserMemory.IsBrakingFeatureSupported)
                {
                    Logger.Log(LogTypes.Debug, LogLevels.Informational, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Braking cannot be enabled because the motor does not support it.");
                    NfcCommManager.AlertUser();
                    DisplayPopupErrorMessage(ErrorMessageCodes.E280_MOTOR_SBPD_FEATURE_NOT_SUPPORTED);
                    return false;
                }

                // let's check if the license allows low speed, fail the programming operation if that's not the case
                if (programMemoryData.LowSpeedLimitFlag() && !LicenseProvider.IsLowerSpeedSupported(motorType))
                {
                    // Reached when the program sets the low speed limit flag and the licence does
                    // not allow lower speed for this product type; the popup shown is the module
                    // incompatibility E410.
                    Logger.Log(LogTypes.Debug, LogLevels.Informational,
                        Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        CommonResource.ParamNotRecognizedInAppFile);

                    NfcCommManager.AlertUser();

                    DisplayPopupErrorMessage(ErrorMessageCodes.E410_REPROGRAMMING_MODULE_INCOMPATIBILITY);
                    return false;
                }

                // let's check if the feature set prevents Endura mode from having effect in the motor
                if (((UserMemoryMPT51)programMemoryData).EnduraTorqueEmulation && (motorUserMemory.SecondaryUserMemory.FeatureSet3 & (byte)FeatureSetBit3.EnduraDisabled) == 0)
                {
                    // Reached when the program enables Endura torque emulation and bit 0x04 of the
                    // motor's FeatureSet3 is clear. The cast in the condition throws
                    // InvalidCastException if programMemoryData is not a UserMemoryMPT51.
                    Logger.Log(LogTypes.Debug, LogLevels.Informational,
                        Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Feature set settings do not allow changing of Endura torque emulation on this motor.");

                    DisplayPopupErrorMessage(ErrorMessageCodes.E281_MOTOR_ENDURA_EMULATION_NOT_SUPPORTED);
                    return false;
                }

                //check the CustomerLetters , should be either eeLtr1 eeLtr2 eeLtr3 = 0 or 255 or CC==eeLtr1-3 (if cgp 2.1)
                if (!LicenseProvider.IsInternalUse && ((motorUserMemory.SecondaryUserMemory.FeatureSet3 & 0x02) == 0x02 && !CustomerLettersOK(motorUserMemory.SecondaryUserMemory as SecondaryUserMemoryMPT51)))
                {
                    // The customer check is skipped under an internal-use licence and applies only
                    // when bit 0x02 of FeatureSet3 is set; the motor's letters must then pass
                    // CustomerLettersOK.
                    Logger.Log(LogTypes.Debug, LogLevels.Informational,
                        Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "MELVAVEL program is for a different customer than the motor being programmed.");
                    
                    DisplayPopupErrorMessage(ErrorMessageCodes.E300_AUTHORIZED_USER_FEATURE_MISMATCH);
                    return false;
                }

                // From here on the motor image is modified: selected program data are copied into
                // its secondary memory, then the program's overrides are patched over it.
                CopySelectPrimaryProgramDataMemoryToSecondary(motorUserMemory.SecondaryUserMemory, programMemoryData);

                // once validation steps are passed, proceed with updating the secondary memory
                SecondaryUserMemory.PatchOverridesIntoSecondary(motorUserMemory.SecondaryUserMemory, programMemoryData, MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH);

                // secondaryMemory now refers to the motor image, so the stamps below and the
                // verification sections built later use the data that will actually be written.
                secondaryMemory = motorUserMemory.SecondaryUserMemory as SecondaryUserMemoryMPT51;

                // update the MELVAVEL version, should be called after parameters have been copied from primary to static secondary
                // since one of the relevant static secondary parameters is stored in static secondary
                Version ourAssemblyVersionInfo = DorsaTra.Common.Helpers.AssemblyHelper.AssemblyName.Version;
                // The entry assembly's version is stamped into the motor; Convert.ToByte throws
                // OverflowException for a major or minor part above 255.
                secondaryMemory.DorsaTraVersionMajor = Convert.ToByte(ourAssemblyVersionInfo.Major);
                secondaryMemory.DorsaTraVersionMinor = Convert.ToByte(ourAssemblyVersionInfo.Minor);
                secondaryMemory.DorsaTraVersionRevision = (ushort) ourAssemblyVersionInfo.Revision;
                secondaryMemory.DorsaTraVersionBuild = (ushort) ourAssemblyVersionInfo.Build;

                // update the guid
                secondaryMemory.Guid = programMemoryData.GUID_EE;

                // update the cusomer letters
                secondaryMemory.CustomerLetters = LicenseProvider.CustomerID;
                
                // The base value is 4 for factory programmers and 3 otherwise, then ORed with the
                // bits from GetProgByInterfaceType; for example, 3 combined with 0x10 gives 0x13.
                var progByVal = SharedVariablesService.IsFactoryProgrammer ? (byte)4 : (byte)3;
                progByVal |= GetProgByInterfaceType();
                secondaryMemory.ByteValueAt("eeProgBy", progByVal);
                // update the checksum to ensure the program ByBy value above is actually written to the motor
                motorUserMemory.SecondaryUserMemory.RecalculateChecksum0();

                // disable the "PC not written" and the "Programming Required" flags, they are not needed anymore
                if (SharedVariablesService.IsFactoryProgrammer)
                {
                    // Only factory programmers clear bit 0x20 of eePassmarksNew. The mask 0xDF
                    // keeps every other bit, so 0xFF becomes 0xDF and 0x25 becomes 0x05.
                    motorUserMemory.SecondaryUserMemory.ByteValueAt("eePassmarksNew",
                        (byte) (motorUserMemory.SecondaryUserMemory.ByteValueAt("eePassmarksNew") & 0xDF));
                }

                // Checksum 2 is recalculated after the passmark change, so the stored checksum
                // covers the final bytes before they are copied out.
                motorMemory.RecalculateChecksum2();
                
                // write phase
                // destination data segments need to be updated individually since NFC memory is indeed segmented
                Array.Copy(motorUserMemory.SecondaryUserMemory.SEE, nfcSections[0].Address, nfcSections[0].Data, 0, nfcSections[0].Data.Length);
                // This reverses the read-time copy: each section's buffer is refilled from SEE at
                // its own address, so only these five address ranges reach the tag.
                Array.Copy(motorUserMemory.SecondaryUserMemory.SEE, nfcSections[1].Address, nfcSections[1].Data, 0, nfcSections[1].Data.Length);
                Array.Copy(motorUserMemory.SecondaryUserMemory.SEE, nfcSections[2].Address, nfcSections[2].Data, 0, nfcSections[2].Data.Length);
                Array.Copy(motorUserMemory.SecondaryUserMemory.SEE, nfcSections[3].Address, nfcSections[3].Data, 0, nfcSections[3].Data.Length);
                Array.Copy(motorUserMemory.SecondaryUserMemory.SEE, nfcSections[4].Address, nfcSections[4].Data, 0, nfcSections[4].Data.Length);

                // write the new data
                NfcCommManagerCodes writeResult = NfcCommManager.WriteTagData(nfcSections);
                if (writeResult != NfcCommManagerCodes.Success)
                {
                    // A failed write may leave part of the new data on the tag. The recovery file
                    // is kept because the success flag is still false.
                    HandleNfcWriteError(writeResult);
                    return false;
                }

                // verification of the data

                // obtain the data from the motor to be verified
                List<NfcDataSectionEntry> nfcSectionsForVerification = SetupNfcSections(secondaryMemory);

                // A fresh section list is read, so the comparison is against what the tag now
                // holds, not against the buffers just sent.
                readResult = NfcCommManager.ReadTagData(nfcSectionsForVerification);

                if (readResult != NfcCommManagerCodes.Success)
                {
                    Logger.Error(LogTypes.Debug, Resource.LOGGING_MODULE_NAME, "Could not read back data from the motor to verify the data written. Please retry the reprogramming.");
                    HandleNfcReadError(readResult);
                    return false;
                }

                // verify each section
                for (int i = 0; i < nfcSections.Count; i++)
                {
                    // Sections are compared pairwise by index and byte by byte, which relies on
                    // SetupNfcSections returning the same sections in the same order both times.
                    // The first mismatch fails the run with E200.
                    if (!nfcSections[i].Data.SequenceEqual(nfcSectionsForVerification[i].Data))
                    {
                        Logger.Error(LogTypes.Debug, Resource.LOGGING_MODULE_NAME, "Could not verify the data written to the motor.");
                        NfcCommManager.AlertUser();
                        DisplayPopupErrorMessage(ErrorMessageCodes.E200_VERIFICATION_ERROR);
                        return false;
                    }
                }

                // write user identifier
                List<NfcDataSectionEntry> nfcProgramIdentifierEntry = new List<NfcDataSectionEntry>();
                // The 16-byte program GUID is written on its own at the eeGUID_0 offset, and only
                // after the main data has been verified.
                nfcProgramIdentifierEntry.Add(new NfcDataSectionEntry()
                {
                    Address = (uint)secondaryMemory.EEMap.OffsetOfParameter("eeGUID_0"),
                    Data = new byte[16]
                });

                // Guid.ToByteArray always yields 16 bytes, matching the buffer, with the first
                // three fields in little-endian order.
                Array.Copy(secondaryMemory.GUID_EE.ToByteArray(), nfcProgramIdentifierEntry[0].Data, nfcProgramIdentifierEntry[0].Data.Length);
                writeResult = NfcCommManager.WriteTagData(nfcProgramIdentifierEntry);

                if (writeResult != NfcCommManagerCodes.Success)
                {
                    Logger.Error(LogTypes.Debug, Resource.LOGGING_MODULE_NAME, "Could not write the program unique identifier.");
                    HandleNfcWriteError(writeResult);
                    return false;
                }

                // reprogramming has passed all checks
                recoveryFileSaved = true; // trick to force removal of now useless recovery file stored in TEMP folder
                memoryGuid = secondaryMemory.GUID_EE;
                // Success feedback is given only after the identifier write, which is the last
                // step that can fail.
                NfcCommManager.InformUser();

                return true;
            }
            finally
            {
                try
                {
                    // Runs on every exit, including when the try body throws; such an exception
                    // still propagates after this block, and the reader is always cleaned up and
                    // closed.
                    NfcCommManager.CleanupAfterProgramming();
                    NfcCommManager.CloseCommunication();

                    // The recovery file is deleted only after full success, so any failure keeps
                    // it for later recovery. Errors in this block are swallowed, so they cannot
                    // replace the method's result or exception.
                    if (recoveryFileSaved && File.Exists(recoveryFileFullPath))
                        File.Delete(recoveryFileFullPath);
                }
                catch (Exception)
                {
                }
            } // end finally

        }

        /// <summary>
        /// Returns true when the three letter bytes are all 0 or all 0xFF. It also returns true
        /// when the CustomerLetters text equals LAB or the licence's CustomerID, ignoring case. For
        /// example, bytes 0, 0, 0xFF are neither all 0 nor all 0xFF, so the text comparisons
        /// decide.
        /// </summary>
        private bool CustomerLettersOK(SecondaryUserMemoryMPT51 mem)
        {
            byte[] lettersOk = { mem.ByteValueAt("eeLtr1"), 
                                 mem.ByteValueAt("eeLtr2"), 
                                 mem.ByteValueAt("eeLtr3") };

            if (lettersOk[0] != 0 || lettersOk[1] != 0 || lettersOk[2] != 0) // default blank
                if(lettersOk[0] != 0xFF || lettersOk[1] != 0xFF || lettersOk[2] != 0xFF) // default FF
                    if (!string.Equals(mem.CustomerLetters, "LAB", StringComparison.InvariantCultureIgnoreCase))  // lab code set to "LAB"
                        if (!string.Equals(mem.CustomerLetters, LicenseProvider.CustomerID, StringComparison.InvariantCultureIgnoreCase))
                            return false;

            return true;
        }

        /// <summary>
        /// Handles the NFC write error.
        /// Converts a <see cref="NfcCommManagerCodes"/> into something easier to understand by the user.
        /// </summary>
        /// <param name="code">The initial error code.</param>
        private void HandleNfcWriteError(NfcCommManagerCodes code)
        {
            // Only TagNotPresent maps to E480; every other write failure code is reported as E080.
            if (code == NfcCommManagerCodes.TagNotPresent)
            {
                Logger.Error(LogTypes.Debug, Resource.LOGGING_MODULE_NAME, "Could not detect a connected NFC device.");

                NfcCommManager.AlertUser();
                DisplayPopupErrorMessage(ErrorMessageCodes.E480_NFC_TAG_NOT_FOUND);
            }
            else
            {
                Logger.Error(LogTypes.Debug, Resource.LOGGING_MODULE_NAME, "Could not write data to the motor.  Ensure that the motor's NFC antenna is in the proximity of the NFC reader.");

                NfcCommManager.AlertUser();
                DisplayPopupErrorMessage(ErrorMessageCodes.E080_MOTOR_NFC_WRITE_FAILED);
            }
        }

        /// <summary>
        /// Handles the NFC read error.
        /// Converts a <see cref="NfcCommManagerCodes"/> into something easier to understand by the user.
        /// </summary>
        /// <param name="code">The initial error code.</param>
        private void HandleNfcReadError(NfcCommManagerCodes code)
        {
            // Only TagNotPresent maps to E480; every other read failure code is reported as E050.
            if (code == NfcCommManagerCodes.TagNotPresent)
            {
                Logger.Error(LogTypes.Debug, Resource.LOGGING_MODULE_NAME, "Could not detect a connected NFC device.");

                NfcCommManager.AlertUser();
                DisplayPopupErrorMessage(ErrorMessageCodes.E480_NFC_TAG_NOT_FOUND);
            }
            else
            {
                Logger.Error(LogTypes.Debug, Resource.LOGGING_MODULE_NAME, "Could not read data from the motor.  Ensure that the motor's NFC antenna is in the proximity of the NFC reader.");

                NfcCommManager.AlertUser();
                DisplayPopupErrorMessage(ErrorMessageCodes.E050_MOTOR_NFC_READ_FAILED);
            }
        }

        /// <summary>
        /// Handles the NFC tag presence error.
        /// Converts a <see cref="NfcCommManagerCodes"/> into something easier to understand by the user.
        /// </summary>
        /// <param name="code">The initial error code.</param>
        private void HandleNfcTagPresenceError(NfcCommManagerCodes code)
        {
            // Same mapping as the read handler: a missing tag gives E480, and any other probe
            // result is reported as the read failure E050.
            if (code == NfcCommManagerCodes.TagNotPresent)
            {
                Logger.Error(LogTypes.Debug, Resource.LOGGING_MODULE_NAME, "Could not detect a connected NFC device.");

                NfcCommManager.AlertUser();
                DisplayPopupErrorMessage(ErrorMessageCodes.E480_NFC_TAG_NOT_FOUND);
            }
            else
            {
                Logger.Error(LogTypes.Debug, Resource.LOGGING_MODULE_NAME, "Could not read data from the motor.  Ensure that the motor's NFC antenna is in the proximity of the NFC reader.");

                NfcCommManager.AlertUser();
                DisplayPopupErrorMessage(ErrorMessageCodes.E050_MOTOR_NFC_READ_FAILED);
            }
        }
    }
}
