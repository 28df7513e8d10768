/*
 * Merges customer-visible settings from a motor's main memory image into its secondary memory
 * image and writes that image back. Reads come through the communication manager in one of three
 * read types (full memory, active user area, defaults area), and each type fixes the start offset
 * and length of the block. ReadMotorSecondaryMemoryAndUpdateByUserMemory builds the merged image
 * in place on the secondary object of the written memory, and MotorSpecificActionsAfterWrite then
 * copies it into an instance for the requested read type and writes it out. The area writers share
 * a userPrompted flag, so the cable-check dialog and its single retry are offered once across a
 * sequence of writes. ReadUserArea goes the other way and pulls the active user area back into a
 * caller's memory object.
 */
using DorsaTra.Modules.MotorProgram.BusinessLogic.Properties;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Resource = DorsaTra.Modules.MotorProgram.Resource;

namespace DorsaTra.Modules.MotorProgram.BusinessLogic
{
    /// <summary>
    /// Both type parameters are bound once per closed generic type, so every pairing of a main
    /// memory class with its secondary class gets its own set of static services. The secondary
    /// type must be the runtime type of the main memory's SecondaryUserMemory property, or the
    /// casts below throw InvalidCastException.
    /// </summary>
    public static class SecondaryMemoryHelper<TUserMemory, TSecondaryUserMemory>
        where TUserMemory : UserMemory
        where TSecondaryUserMemory : SecondaryUserMemory
    {
        #region Utility
        /// <summary>
        /// The service fields are resolved once in the static constructor and are then shared by
        /// every call for this type pairing.
        /// </summary>
        private static readonly IAppLogger _logger;
        private static readonly ICommManager _commManager;
        private static readonly IIntegrityVerification _integrityVerificationService;
        private static readonly IInteractivityService _interactivityService;
        private static readonly ILicenseProvider _licenseProvider;

        /// <summary>
        /// Runs once per closed generic type, on first use. ServiceLocator.Current must already be
        /// configured by then. If any GetInstance call throws, the type fails to initialise and
        /// every later access raises TypeInitializationException.
        /// </summary>
        static SecondaryMemoryHelper()
        {
            _logger = ServiceLocator.Current.GetInstance<IAppLogger>();
            _commManager = ServiceLocator.Current.GetInstance<ICommManager>();
            _integrityVerificationService = ServiceLocator.Current.GetInstance<IIntegrityVerification>();
            _interactivityService = ServiceLocator.Current.GetInstance<IInteractivityService>();
            _licenseProvider = ServiceLocator.Current.GetInstance<ILicenseProvider>();
        }

        private static TUserMemory IntializePrimary(SecondaryMemoryReadType readMode = SecondaryMemoryReadType.FullMemory, byte[] memoryBytes = null)
        {
            // TUserMemory needs a public constructor that takes a byte array and a read type, in
            // that order, or CreateInstance throws MissingMethodException. A null byte array is
            // passed through to that constructor unchanged.
            return (TUserMemory) Activator.CreateInstance(typeof(TUserMemory), memoryBytes, readMode);
        }

        private static TSecondaryUserMemory IntializSecondary(SecondaryMemoryReadType readMode = SecondaryMemoryReadType.FullMemory, byte[] memoryBytes = null)
        {
            // A new main memory object is built on every call, and only its secondary part is
            // kept. The offsets and length on the result therefore always reflect the requested
            // read type, never an earlier read.
            return (TSecondaryUserMemory) IntializePrimary(readMode, memoryBytes).SecondaryUserMemory;
        }

        private static TSecondaryUserMemory GetMotorSecondaryMemory(SecondaryMemoryReadType readMode = SecondaryMemoryReadType.FullMemory)
        {
            // Initialize the currentMotorSecondaryMemory to interop between the sEE vars for each application
            var currentMotorSecondaryMemory = IntializSecondary(readMode);

            // Read MELVAVEL_sEE_UserMemory_Block
            byte[] secondaryUserMemoryBytes;
            // The read type given to IntializSecondary decides which block is requested here: its
            // low and high start bytes and its byte count come from the freshly built instance.
            if (!_commManager.ReadSecondaryUserMemory(currentMotorSecondaryMemory.UserMemoryStartingOffsetLow, currentMotorSecondaryMemory.UserMemoryStartingOffsetHigh, currentMotorSecondaryMemory.UserMemoryBytesToReadWrite, out secondaryUserMemoryBytes))
            {
                _logger.Log(LogTypes.Information, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not read secondary memory data from the motor.", null, "");
                // The type parameter is constrained to a class, so default is null. Every caller
                // treats null as a failed read.
                return default;
            }

            // Update given memory with read buffer
            currentMotorSecondaryMemory.UpdateEE(secondaryUserMemoryBytes);

            // On success the returned instance holds the bytes just read from the motor, in the
            // layout of the requested read type.
            return currentMotorSecondaryMemory;
        }

        /// <summary>
        /// Returns the raw secondary bytes, or null when the read fails. The out flag reports
        /// whether the checksum over the leading user-area bytes failed. The flag is cleared first
        /// so that it has a defined value on the null returns.
        /// </summary>
        private static byte[] ReadSecondaryMemory(TSecondaryUserMemory currentMotorSecondaryMemory, bool overridesPresent, out bool sEEUserAreaInvalidChecksum)
        {
            var readSucceeded = false;
            // Starts empty and is replaced in either branch, so a non-null return always comes
            // from a successful read.
            var overridesSecondaryCopyBytes = new byte[0];
            var reason = string.Empty;
            sEEUserAreaInvalidChecksum = false;

            // Without overrides, the block is read in the active user area layout. With overrides,
            // it is read with the caller's own offsets and length instead.
            if (!overridesPresent)
            {
                /*
               * EEMap.EE2 (sEE_UserArea) is protected by checksum bits.
               * If the secondary is corrupted reading back from EEMap.EE1 (vEE_UserArea) should be 
               * beyond the potential corruption
               */

                var originalEEData = GetMotorSecondaryMemory(SecondaryMemoryReadType.ActiveUserArea);
                // A failed read reaches here as null from GetMotorSecondaryMemory, and the caller
                // receives null in turn.
                if (originalEEData == null)
                {
                    _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Failed to read data from memory in order to make the update.", null, "");
                    return null;
                }
                // The checksum covers only the first UserMemoryBytesToReadWrite bytes of SEE,
                // which is the length of the active user area block.
                sEEUserAreaInvalidChecksum = !_integrityVerificationService.IsChecksumValid(originalEEData.SEE.Take(originalEEData.UserMemoryBytesToReadWrite).ToArray());
                // The copy is trimmed to the block length, so the caller gets exactly the
                // user-area bytes and none of the rest of SEE.
                overridesSecondaryCopyBytes = new byte[originalEEData.UserMemoryBytesToReadWrite];
                Array.Copy(originalEEData.SEE, overridesSecondaryCopyBytes, overridesSecondaryCopyBytes.Length);
            }
            else
            {
                // This overload also returns firmware, a version and a failure reason. Here the
                // reason is only used in the log, and the firmware and version are dropped.
                readSucceeded = _commManager.ReadSecondaryUserMemory(currentMotorSecondaryMemory.UserMemoryStartingOffsetLow, currentMotorSecondaryMemory.UserMemoryStartingOffsetHigh, currentMotorSecondaryMemory.UserMemoryBytesToReadWrite, out overridesSecondaryCopyBytes, out var firmware, out var epVersion, ref reason);
                if (!readSucceeded)
                {
                    // We failed to read the data
                    _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Properties.Resources.Msg_ErrorWritingDataToMotor, null, "");
                    // Both entries are logged: the general write-error message, then the reason
                    // reported by the communication layer.
                    _logger.Log(LogTypes.Information, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, $"Error reading data from motor secondary memory, {reason}.", null, "");
                    return null;
                }

                // A throwaway active user area instance is built just to get that block's length.
                // The checksum then covers only that many leading bytes, even when the caller's
                // block is longer.
                var bytesWritten = IntializSecondary(SecondaryMemoryReadType.ActiveUserArea).UserMemoryBytesToReadWrite;
                sEEUserAreaInvalidChecksum = !_integrityVerificationService.IsChecksumValid(overridesSecondaryCopyBytes.Take(bytesWritten).ToArray());
            }

            return overridesSecondaryCopyBytes;
        }

        /// <summary>
        /// Reads the current secondary bytes, folds them into currentMotorSecondaryMemory, and adds
        /// the defaults area when there are no overrides. It then copies each customer-visible
        /// value from newUserMemory into the secondary image. The image is changed in place, and
        /// the caller writes it afterwards. It returns false only when a motor read fails.
        /// </summary>
        private static bool ReadMotorSecondaryMemoryAndUpdateByUserMemory(TSecondaryUserMemory currentMotorSecondaryMemory, TUserMemory newUserMemory, string memorySecondaryMemoryMappingFilePath, bool byPassCheckSumValidation = true)
        {
            /*
               * EE2 (sEE_UserArea) is protected by checksum bits.
               * If the secondary is corrupted reading back from EE1 (vEE_UserArea) should be 
               * beyond the potential corruption
               */

            var overridesPresent = newUserMemory.Map.MemoryMapDefinitions.Entries.Any(item => item.Override);
            // Stays null only if ReadSecondaryMemory failed, and that case returns false just
            // below.
            byte[] overridesSecondaryCopyBytes;
            var sEEUserAreaInvalidChecksum = false;

            // overridesPresent is true when any entry in the main map has its Override flag set.
            // That choice decides the read layout here and, further down, which map entries get
            // copied.
            overridesSecondaryCopyBytes = ReadSecondaryMemory(currentMotorSecondaryMemory, overridesPresent, out sEEUserAreaInvalidChecksum);
            if (overridesSecondaryCopyBytes == null)
            {
                // Nothing has been written to the image yet, so a failure here leaves
                // currentMotorSecondaryMemory as the caller passed it.
                _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not read data from the secondary memory. Please double-check your motor connection and try again.", null, "");
                return false;
            }

            // With the default bypass value of true, an invalid checksum is accepted and this
            // second read is skipped. When bypass is false, the block is read exactly once more,
            // and the flag from that read is not checked again.
            if (!byPassCheckSumValidation && sEEUserAreaInvalidChecksum)
            {
                _logger.Log(LogTypes.Information, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "sEE User Area checksum is invalid. Asking the FW to copy vEE to sEE User Area.", null, "");

                overridesSecondaryCopyBytes = ReadSecondaryMemory(currentMotorSecondaryMemory, overridesPresent, out sEEUserAreaInvalidChecksum);
                if (overridesSecondaryCopyBytes == null)
                {
                    _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not read data from the secondary memory. Please double-check your motor connection and try again.", null, "");
                    return false;
                }
            }

            // Update the given sEE customerEntries with the existing (udpated) customer variables & whatever `sEE_spares` we captured
            if (overridesPresent)
            {
                // With overrides, the buffer was read with this instance's own offsets and length,
                // so it is loaded as a whole.
                currentMotorSecondaryMemory.UpdateEE(overridesSecondaryCopyBytes);
            }
            else
            {
                var secondaryUserBlockParameters = IntializSecondary(SecondaryMemoryReadType.ActiveUserArea);
                // The start offset is rebuilt from its two bytes. For example, high 0x01 and low
                // 0x20 give 0x0100 + 0x20 = 0x0120 (288), which is where the user-area bytes are
                // placed inside SEE.
                var secondaryUserMemoryFrom = (ushort)(secondaryUserBlockParameters.UserMemoryStartingOffsetHigh << 8) + secondaryUserBlockParameters.UserMemoryStartingOffsetLow;
                currentMotorSecondaryMemory.UpdateEE(overridesSecondaryCopyBytes, secondaryUserMemoryFrom, secondaryUserBlockParameters.UserMemoryBytesToReadWrite);
            }

            // Read the map for interop
            var sEEUserMemMap = new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>, MemorySecondaryMemoryMapEntryBase>();
            // The secondary map is loaded from the given file path. It supplies the list of
            // entries that pairs each secondary parameter with a main memory parameter.
            sEEUserMemMap.Initialize(memorySecondaryMemoryMappingFilePath);

            // A map without definitions gives an empty list, so the copy loop below does nothing
            // and the method still returns true.
            var customerEntriesAndSparesInMap = sEEUserMemMap.MemoryMapDefinitions?.CustomerEntries ?? new List<MemorySecondaryMemoryMapEntryBase>();
            if (overridesPresent)
            {
                // With overrides, special entries are copied as well as customer entries, and
                // ToList makes the result a single list to iterate.
                customerEntriesAndSparesInMap = customerEntriesAndSparesInMap.Concat(sEEUserMemMap.MemoryMapDefinitions?.SpecialEntries ?? new List<MemorySecondaryMemoryMapEntryBase>()).ToList();
            }
            else
            {
                // !(overridesPresent) <=> !(M_USER_FLAG1) = User Area Writes
                // sEECustomerEntries here has sEE_Spares
                var sEEUserAreaBlockParameters = GetMotorSecondaryMemory(SecondaryMemoryReadType.DefaultsArea);
                // Re-read once if the first read failed
                if (sEEUserAreaBlockParameters == null)
                    sEEUserAreaBlockParameters = GetMotorSecondaryMemory(SecondaryMemoryReadType.DefaultsArea);

                // The defaults area is read twice at most, with no pause between attempts. After
                // the second failure, the image keeps the user-area bytes merged above.
                if (sEEUserAreaBlockParameters == null)
                {
                    _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not read the production area of the secondary memory.", null, "");
                    return false;
                }

                // Same high-byte/low-byte arithmetic as for the user area, so the defaults bytes
                // land at their own offset inside SEE.
                var secondaryUserMemoryFrom = (sEEUserAreaBlockParameters.UserMemoryStartingOffsetHigh << 8) + sEEUserAreaBlockParameters.UserMemoryStartingOffsetLow;
                // Placing the defaults area in the image means the full write that follows carries
                // the motor's current defaults back unchanged.
                currentMotorSecondaryMemory.UpdateEE(sEEUserAreaBlockParameters.SEE, secondaryUserMemoryFrom, sEEUserAreaBlockParameters.UserMemoryBytesToReadWrite);
            }


            // Reset the primary usermemory interop incase the user memory was updated
            IntializePrimary();

            // for each entry, update secondary memory
            foreach (var entry in customerEntriesAndSparesInMap)
            {
                // read map definitions for EE
                var eeMemoryVariable = entry.SecondaryMemoryParameter;
                var eeUserMemoryVariable = entry.MemoryParameter;
                // The mapped main parameter is resolved to its offset, and the parameter
                // definition at that offset is then read. That definition's GUI_Customer field
                // decides whether the value is copied.
                var eeUserMemoryOffset = newUserMemory.Map.OffsetOfParameter(eeUserMemoryVariable);
                // Only parameters whose GUI_Customer is "Y", in any letter case, are copied. Every
                // other mapped entry keeps the value already read from the motor.
                if (!newUserMemory.Map.ParameterAtOffset(eeUserMemoryOffset).GUI_Customer.Equals("Y", StringComparison.InvariantCultureIgnoreCase)) continue;

                // The width written is set by the secondary entry's declared type, and the value
                // is read from the main memory with the matching getter.
                switch (entry.ParameterType)
                {
                    case MemoryDataType.Word:
                        currentMotorSecondaryMemory.WordValueAt(eeMemoryVariable, newUserMemory.GetWordValueAt(eeUserMemoryVariable));
                        break;
                    case MemoryDataType.LongWord:
                        currentMotorSecondaryMemory.LongWordValueAt(eeMemoryVariable, newUserMemory.GetLongWordValueAt(eeUserMemoryVariable));
                        break;
                    case MemoryDataType.Ascii:
                        currentMotorSecondaryMemory.AsciiValueAt(eeMemoryVariable, newUserMemory.GetAsciiValueAt(eeUserMemoryVariable));
                        break;
                    case MemoryDataType.Byte:
                    case MemoryDataType.Raw:
                    default:
                        // Byte, Raw and any type not listed above are all copied as a single byte.
                        currentMotorSecondaryMemory.ByteValueAt(eeMemoryVariable, newUserMemory.GetByteValueAt(eeUserMemoryVariable));
                        break;
                }
            }

            // True means every read succeeded. It does not mean any entry was actually copied.
            return true;
        }

        /// <summary>
        /// Maps a secondary name to its main memory name by swapping the leading two characters for
        /// "_nv". For example, "eeSpeed" becomes "_nvSpeed".
        /// </summary>
        private static string GetPrimaryName(string secondaryParameter)
        {
            const string primaryKeyPrefix = "_nv";
            const string secondaryKeyPrefix = "ee";

            try
            {
                // The first two characters are dropped without checking what they are, so
                // "xxSpeed" also becomes "_nvSpeed". A null name, or one shorter than two
                // characters, throws, and the catch turns that into an empty string.
                return primaryKeyPrefix + secondaryParameter.Substring(secondaryKeyPrefix.Length, secondaryParameter.Length - secondaryKeyPrefix.Length);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The reverse of GetPrimaryName: the first three characters are replaced by "ee", so
        /// "_nvSpeed" becomes "eeSpeed".
        /// </summary>
        private static string GetSecondaryName(string primaryParameter)
        {
            const string primaryKeyPrefix = "_nv";
            const string secondaryKeyPrefix = "ee";

            try
            {
                // The prefix is not checked here either, and a null name or one shorter than three
                // characters gives an empty string through the catch.
                return secondaryKeyPrefix + primaryParameter.Substring(primaryKeyPrefix.Length, primaryParameter.Length - primaryKeyPrefix.Length);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Public entry point after the main memory has been written. The secondary object of
        /// writtenUserMemory is the working image, and it is changed in place. When
        /// readUpdateSecondary is false, that image is written exactly as it stands. readType
        /// selects the layout, and so the block range, that the write uses.
        /// </summary>
        public static bool MotorSpecificActionsAfterWrite(TUserMemory writtenUserMemory, TUserMemory newUserMemory, string memorySecondaryMemoryMappingFilePath, bool readUpdateSecondary = true, SecondaryMemoryReadType readType = SecondaryMemoryReadType.FullMemory)
        {
            // Get the written memory from the motor - since if it was an upgrade, the secondary memory of it has to be updated to reflect exact customer values
            var currentMotorSecondaryMemory = (TSecondaryUserMemory)writtenUserMemory.SecondaryUserMemory;
            // If the merge fails, nothing is written to the motor and false is returned.
            if (readUpdateSecondary)
                if (!ReadMotorSecondaryMemoryAndUpdateByUserMemory(currentMotorSecondaryMemory, newUserMemory, memorySecondaryMemoryMappingFilePath))
                    return false;

            // Allow the caller to pick representation of secondary memory they want to write by read type
            var newSecondaryMemory = IntializSecondary(readType);
            // Copying SEE into a fresh instance for readType makes the write use that read type's
            // start offset and length, not those of the written memory's own secondary object.
            newSecondaryMemory.UpdateEE(currentMotorSecondaryMemory.SEE);

            // Write secondary user memory to motor
            if (!WriteAndVerifySecondaryUserMemoryToMotor(newSecondaryMemory))
                return false;
            return true;
        }

        /// <summary>
        /// Recalculates the stored checksums, then writes the instance's whole block in one call.
        /// There is no retry; a failed write is logged and returns false.
        /// </summary>
        private static bool WriteAndVerifySecondaryUserMemoryToMotor(TSecondaryUserMemory secondaryUserMemory)
        {
            // calculate checksum
            secondaryUserMemory.RecalculateStoredChecksums();

            // write block of secondary memory
            var writeSecondaryUserMemorySuccess = _commManager.WriteSecondaryUserMemory(secondaryUserMemory.UserMemoryStartingOffsetLow, secondaryUserMemory.UserMemoryStartingOffsetHigh, secondaryUserMemory.UserMemoryBytesToReadWrite, secondaryUserMemory.SEE);
            // The checksums have already been recalculated in memory, so the caller's object holds
            // the new checksum bytes whether or not the write succeeded.
            if (!writeSecondaryUserMemorySuccess)
            {
                _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Properties.Resources.Msg_ErrorWritingDataToMotor, null, "");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes length bytes of SEE, starting at the named parameter's offset, to the same
        /// address on the motor. The first failure across calls that share userPrompted shows the
        /// cable-check dialog and allows one retry. Once the flag is set, a further failure shows
        /// the failure dialog and returns false without retrying.
        /// </summary>
        private static bool UpdateSecondaryMemorySection(SecondaryUserMemory secondaryUserMemory, string paramName, short length, string errorMsg, ref bool userPrompted)
        {
            var productionDefaultIndexOffset = secondaryUserMemory.EEMap.OffsetOfParameter(paramName);
            // The offset is split for the protocol. For example, 0x0234 gives a low byte of 0x34
            // and a high byte of 0x02.
            var indexOffsetLowByte = (byte)productionDefaultIndexOffset;
            var indexOffsetHighByte = (byte)((productionDefaultIndexOffset >> 8) & 0x00FF);
            var productDefaultParameterSizeBytes = length;
            // The slice starts at the same offset used as the write address, so the SEE index and
            // the motor address are in step.
            var productionDefaultValues = secondaryUserMemory.SEE.Skip(productionDefaultIndexOffset).Take(productDefaultParameterSizeBytes).ToArray();
            var writeProductionDefaultCompleted = _commManager.WriteSecondaryUserMemory(indexOffsetLowByte, indexOffsetHighByte, length, productionDefaultValues);
            if (!writeProductionDefaultCompleted)
            {
                _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, errorMsg, null, "");

                // userPrompted is passed by reference, so setting it here also stops the next
                // section writer from offering its own retry.
                if (!userPrompted) {
                    _interactivityService.ErrorDialog(Resource.Msg_CableCheckWrite, Resource.Title_MotorWriteFailure);
                    userPrompted = true;
                }
                else
                {
                    _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, errorMsg, null, "");
                    _interactivityService.ErrorDialog(Resource.Msg_ApplicationDataWriteFailure, Resource.Title_MotorWriteFailure);
                    return false;
                }

                // Try again once...
                writeProductionDefaultCompleted = _commManager.WriteSecondaryUserMemory(indexOffsetLowByte, indexOffsetHighByte, length, productionDefaultValues);
                // The retry happens only once. If it fails, the failure dialog is shown and false
                // is returned.
                if (!writeProductionDefaultCompleted)
                {
                    _interactivityService.ErrorDialog(Resource.Msg_ApplicationDataWriteFailure, Resource.Title_MotorWriteFailure);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the defaults area of the image, reads it back, and checks the checksum of the
        /// read-back bytes. Retries follow the shared userPrompted rule. A failed read-back or
        /// checksum gets one more read only if no prompt has yet been shown, and these read-back
        /// retries do not set the flag.
        /// </summary>
        private static bool UpdateSecondaryMemoryProductionArea(TSecondaryUserMemory secondaryUserMemory, ref bool userPrompted)
        {
            // production block
            var secondaryProductionBlock = IntializSecondary(SecondaryMemoryReadType.DefaultsArea);
            var secondaryProductionBlockLowByte = secondaryProductionBlock.UserMemoryStartingOffsetLow;
            var secondaryProductionBlockHighByte = secondaryProductionBlock.UserMemoryStartingOffsetHigh;
            var secondaryProductionBlockLength = secondaryProductionBlock.UserMemoryBytesToReadWrite;
            // The block offset is used as an index into SEE, so the slice that is sent starts at
            // the same address it is written to.
            var secondaryProductionBlockOffset = (secondaryProductionBlockHighByte << 8) + secondaryProductionBlockLowByte;
            var writeSecondaryProductionBlockSuccess = _commManager.WriteSecondaryUserMemory(secondaryProductionBlockLowByte, secondaryProductionBlockHighByte, secondaryProductionBlockLength, secondaryUserMemory.SEE.Skip(secondaryProductionBlockOffset).Take(secondaryProductionBlockLength).ToArray());
            // just write production area again if failed
            if (!writeSecondaryProductionBlockSuccess)
            {
                _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Failed to write production data to the motor.", null, "");
                // When the flag is already set, this path logs and returns false without showing a
                // dialog.
                if (!userPrompted)
                {
                    _interactivityService.ErrorDialog(Resource.Msg_CableCheckWrite, Resource.Title_MotorWriteFailure);
                    userPrompted = true;
                }
                else
                {
                    _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Failed to write the data to the motor.", null, "");
                    return false;
                }
                // The second write resends exactly the same slice. A second failure returns false
                // with no further log entry or dialog.
                writeSecondaryProductionBlockSuccess = _commManager.WriteSecondaryUserMemory(secondaryProductionBlockLowByte, secondaryProductionBlockHighByte, secondaryProductionBlockLength, secondaryUserMemory.SEE.Skip(secondaryProductionBlockOffset).Take(secondaryProductionBlockLength).ToArray());
                if (!writeSecondaryProductionBlockSuccess)
                    return false;
            }

            // verify production area read back
            var readBackSecondaryProductionBlock = GetMotorSecondaryMemory(SecondaryMemoryReadType.DefaultsArea);
            // The read-back uses the defaults area layout, so a null here means the motor did not
            // answer. It does not mean the data differs.
            if (readBackSecondaryProductionBlock == null)
            {
                _logger.Log(LogTypes.Information, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not read sEE production after write.", null, "");

                // Only before any prompt is shown does the user get a cable-check dialog followed
                // by one more read.
                if (!userPrompted)
                {
                    _interactivityService.ErrorDialog(Resource.Msg_CableCheckReadBack, Resource.Title_DataVerificationFailure);
                    readBackSecondaryProductionBlock = GetMotorSecondaryMemory(SecondaryMemoryReadType.DefaultsArea);
                    if (readBackSecondaryProductionBlock == null)
                    {
                        _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Failed to verify the data was written to the motor successfully.", null, "");
                        return false;
                    }
                }
                else
                {
                    _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Failed to verify the data was written to the motor successfully.", null, "");
                    return false;
                }
            }

            // The checksum covers the first UserMemoryBytesToReadWrite bytes of the read-back SEE,
            // which is the defaults area block just written.
            if (!_integrityVerificationService.IsChecksumValid(readBackSecondaryProductionBlock.SEE.Take(readBackSecondaryProductionBlock.UserMemoryBytesToReadWrite).ToArray()))
            {
                if (!userPrompted)
                {
                    _interactivityService.ErrorDialog(Resource.Msg_CableCheckVerify, Resource.Title_DataVerificationFailure);
                    readBackSecondaryProductionBlock = GetMotorSecondaryMemory(SecondaryMemoryReadType.DefaultsArea);
                    if (readBackSecondaryProductionBlock != null)
                    {
                        if (!_integrityVerificationService.IsChecksumValid(readBackSecondaryProductionBlock.SEE.Take(readBackSecondaryProductionBlock.UserMemoryBytesToReadWrite).ToArray()))
                        {
                            _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Failed to verify the data was written to the motor successfully.", null, "");
                            return false;
                        }
                    }
                    else
                    {
                        _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Failed to read secondary memory (production) after re-write due to failure.", null, "");
                        return false;
                    }
                }
                else
                {
                    _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Failed to verify the data was written to the motor successfully.", null, "");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the active user area of the image and reads it back. Unlike the production area,
        /// a write failure always shows the cable-check dialog and retries once, whatever the flag
        /// says. The checksum of the read-back block is tested only when validateCheckSum is true;
        /// otherwise a successful read-back is enough.
        /// </summary>
        private static bool UpdateSecondaryMemoryUserArea(TSecondaryUserMemory secondaryUserMemory, ref bool userPrompted, bool validateCheckSum = false)
        {
            // user block
            var secondaryUserBlock = IntializSecondary(SecondaryMemoryReadType.ActiveUserArea);
            var secondaryUserBlockLowByte = secondaryUserBlock.UserMemoryStartingOffsetLow;
            var secondaryUserBlockHighByte = secondaryUserBlock.UserMemoryStartingOffsetHigh;
            var secondaryUserBlockLength = secondaryUserBlock.UserMemoryBytesToReadWrite;
            // Same offset arithmetic as the other area writers: the value is both the SEE index of
            // the slice and its address on the motor.
            var secondaryUserBlockOffset = (secondaryUserBlockHighByte << 8) + secondaryUserBlockLowByte;
            var secondaryUserBlockValues = secondaryUserMemory.SEE.Skip(secondaryUserBlockOffset).Take(secondaryUserBlockLength).ToArray();
            var writeSecondaryUserBlockSuccess = _commManager.WriteSecondaryUserMemory(secondaryUserBlockLowByte, secondaryUserBlockHighByte, secondaryUserBlockLength, secondaryUserBlockValues);
            // just write user area again if failed
            if (!writeSecondaryUserBlockSuccess)
            {
                _logger.Log(LogTypes.Information, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Write of sEE User Area failed. Trying again", null, "");

                // This sets userPrompted, so any later read-back failure in this call fails at
                // once without another cable-check dialog.
                _interactivityService.ErrorDialog(Resource.Msg_CableCheckWrite, Resource.Title_MotorWriteFailure);
                userPrompted = true;

                writeSecondaryUserBlockSuccess = _commManager.WriteSecondaryUserMemory(secondaryUserBlockLowByte, secondaryUserBlockHighByte, secondaryUserBlockLength, secondaryUserMemory.SEE.Skip(secondaryUserBlockOffset).Take(secondaryUserBlockLength).ToArray());
                if (!writeSecondaryUserBlockSuccess)
                {
                    _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Failed to write the data to the motor.", null, "");
                    _interactivityService.ErrorDialog(Resource.Msg_ApplicationDataWriteFailure, Resource.Title_MotorWriteFailure);
                    return false;
                }
            }

            // verify user area read back
            var readBackUserBlock = GetMotorSecondaryMemory(SecondaryMemoryReadType.ActiveUserArea);
            // A null read-back gets one more read only when no prompt has been shown. Each final
            // failure here shows the data verification dialog.
            if (readBackUserBlock == null)
            {
                _logger.Log(LogTypes.Information, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not read sEE User Area memory after write.", null, "");

                if (!userPrompted)
                {
                    _interactivityService.ErrorDialog(Resource.Msg_CableCheckReadBack, Resource.Title_DataVerificationFailure);
                    readBackUserBlock = GetMotorSecondaryMemory(SecondaryMemoryReadType.ActiveUserArea);
                    if (readBackUserBlock == null)
                    {
                        _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Failed to verify the data was written to the motor successfully.", null, "");

                        _interactivityService.ErrorDialog(Resource.Msg_DataVerificationFailure, Resource.Title_DataVerificationFailure);
                        return false;
                    }
                }
                else
                {
                    _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Failed to verify the data was written to the motor successfully.", null, "");

                    _interactivityService.ErrorDialog(Resource.Msg_DataVerificationFailure, Resource.Title_DataVerificationFailure);
                    return false;
                }
            }

            // With validateCheckSum left at false, this whole block is skipped, and a read-back
            // that merely succeeded counts as verified.
            if (validateCheckSum && !_integrityVerificationService.IsChecksumValid(readBackUserBlock.SEE.Take(readBackUserBlock.UserMemoryBytesToReadWrite).ToArray()))
            {
                if (!userPrompted)
                {
                    _interactivityService.ErrorDialog(Resource.Msg_CableCheckVerify, Resource.Title_DataVerificationFailure);

                    readBackUserBlock = GetMotorSecondaryMemory(SecondaryMemoryReadType.ActiveUserArea);
                    if (readBackUserBlock != null)
                    {
                        if (!_integrityVerificationService.IsChecksumValid(readBackUserBlock.SEE.Take(readBackUserBlock.UserMemoryBytesToReadWrite).ToArray()))
                        {
                            _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Failed to verify the data was written to the motor successfully.", null, "");

                            _interactivityService.ErrorDialog(Resource.Msg_DataVerificationFailure, Resource.Title_DataVerificationFailure);
                            return false;
                        }
                    }
                    else
                    {
                        _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Failed to read secondary memory (User Area) after re-write due to failure.", null, "");
                        return false;
                    }
                }
                else
                {
                    _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Failed to verify the data was written to the motor successfully.", null, "");
                    _interactivityService.ErrorDialog(Resource.Msg_DataVerificationFailure, Resource.Title_DataVerificationFailure);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the active user area from the motor and, on success, places it into userMemory's
        /// secondary image at the user-area offset. On any false return, userMemory is not touched.
        /// </summary>
        public static bool ReadUserArea(TUserMemory userMemory, bool validateChecksum = false)
        {
            var memoryResult = GetMotorSecondaryMemory(SecondaryMemoryReadType.ActiveUserArea);
            
            //failed on first read
            if (memoryResult == null)
            {
                // A failed first read gets one retry after a 100 ms pause. If that also fails, the
                // method returns false.
                Thread.Sleep(100);
                memoryResult = GetMotorSecondaryMemory(SecondaryMemoryReadType.ActiveUserArea);

                if (memoryResult == null)
                {
                    _logger.Log(LogTypes.Error, LogLevels.Messages, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Failed to obtain the data from secondary memory after primary memory was recovered. The motor will fix the data from secondary memory next time power is applied. Please cycle motor power and try again.", null, "");
                    return false;
                }
            }

            // If the checksum is not valid, only suggest that the user updates as a last resort 
            // This is because we aren't detecting if the E2E packet wasn't received by the adapter to the motor
            // The motor could have written bytes - so even if the checksum doesn't validate
            // The below pieces of logic will at least update the secondary memory and potentially fix the problem
            if (validateChecksum)
            {
                // The checksum is checked only when validateChecksum is true. A bad checksum leads
                // to one more read without a pause.
                if (!_integrityVerificationService.IsChecksumValid(memoryResult.SEE.Take(memoryResult.UserMemoryBytesToReadWrite).ToArray()))
                {
                    // Re-read the memory from the secondary block, the fw should have updated the sEE read only
                    _logger.Log(LogTypes.Information, LogLevels.Messages, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "The sEE User Area is not valid post recovery. Asking FW to update the sEE User Area.", null, "");

                    // If this read succeeds with a valid checksum, the method goes on and copies
                    // the data in, after logging that some values may have been defaulted.
                    memoryResult = GetMotorSecondaryMemory(SecondaryMemoryReadType.ActiveUserArea);
                    if (memoryResult == null)
                    {
                        _logger.Log(LogTypes.Information, LogLevels.Messages, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not read the sEE after asking FW to update it.", null, "");
                        _logger.Log(LogTypes.Error, LogLevels.Messages, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not confirm data from secondary memory after primary memory was recovered. The motor will fix the data from secondary memory next time power is applied. Please cycle motor power and try again.", null, "");
                        return false;
                    }

                    // The data is still corrupt, suggest updating the memory
                    if (!_integrityVerificationService.IsChecksumValid(memoryResult.SEE.Take(memoryResult.UserMemoryBytesToReadWrite).ToArray()))
                    {
                        _logger.Log(LogTypes.Error, LogLevels.Messages, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Secondary memory data still invalid after asking FW to update it. The motor will fix the data from secondary memory next time power is applied. Please cycle motor power and try again.", null, "");
                        return false;
                    }

                    // This is logged at Error level, yet the method still goes on and returns
                    // true.
                    _logger.Log(LogTypes.Error, LogLevels.Messages, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "The recovery process _might_ have defaulted some of the application data last stored in the motor. Please make sure to send the application you plan on using to the motor.", null, "");
                }
            }

            var secondaryUserBlock = IntializSecondary(SecondaryMemoryReadType.ActiveUserArea);
            // For example, start bytes high 0x01 and low 0x20 give offset 288, where the read
            // block is placed inside userMemory's secondary SEE.
            var secondaryUserMemoryFrom = (ushort)(secondaryUserBlock.UserMemoryStartingOffsetHigh << 8) + secondaryUserBlock.UserMemoryStartingOffsetLow;

            // Only the active user area range of the caller's secondary image is replaced; bytes
            // outside it keep their earlier values.
            userMemory.SecondaryUserMemory.UpdateEE(memoryResult.SEE, secondaryUserMemoryFrom, secondaryUserBlock.UserMemoryBytesToReadWrite);

            return true;
        }

        /// <summary>
        /// Compares the user area of two memories' secondary images (the range the reference
        /// image reads and writes); false when either is missing or a byte differs.
        /// </summary>
        public static bool ValidateMotorSecondary(TUserMemory motorToValidate, TUserMemory motorToValidateAgainst)
        {
            var secondary = motorToValidate?.SecondaryUserMemory;
            var reference = motorToValidateAgainst?.SecondaryUserMemory;
            if (secondary == null || reference == null) return false;

            var offset = (reference.UserMemoryStartingOffsetHigh << 8) + reference.UserMemoryStartingOffsetLow;
            for (var i = 0; i < reference.UserMemoryBytesToReadWrite; i++)
            {
                if (secondary.ByteValueAt((short)(offset + i)) != reference.ByteValueAt((short)(offset + i)))
                    return false;
            }
            return true;
        }

        private static bool ReadSecondaryMemory(TSecondaryUserMemory secondaryUserMemory)
        {
            var reason = string.Empty;

            // Reads using the instance's own offsets and length. The reason and version are
            // dropped, and a failure logs only the general read-error message.
            var readSucceeded = _commManager.ReadSecondaryUserMemory(secondaryUserMemory.UserMemoryStartingOffsetLow, secondaryUserMemory.UserMemoryStartingOffsetHigh, secondaryUserMemory.UserMemoryBytesToReadWrite, out var overridesSecondaryCopyBytes, out var firmware, out var epVersion, ref reason);
            if (!readSucceeded)
            {
                _logger.Log(LogTypes.Error, LogLevels.Normal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Properties.Resources.Msg_ErrorReadingDataFromMotor, null, "");
                return false;
            }
            secondaryUserMemory.UpdateEE(overridesSecondaryCopyBytes);
            // The bytes and the firmware are stored only after a successful read, so on false the
            // instance is left unchanged.
            secondaryUserMemory.Firmware = firmware;

            return true;
        }
        #endregion
    }
}
