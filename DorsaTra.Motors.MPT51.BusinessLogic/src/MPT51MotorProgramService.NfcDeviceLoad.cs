/*
 * Reads and repairs the MPT51 secondary memory, and builds the data that goes onto an NFC
 * programming device. ReadMotorSecondaryMemoryAndUpdateByUserMemory reads the secondary memory. If
 * that data came from backup, it asks the firmware for one repair and reads again. It then merges
 * the user region, the production area and selected primary values into the caller's object.
 * LoadDataToNfcDevice fills the sEE image, collects the customer-editable bytes into address
 * segments and builds the verification list. It then sends verifications, checksummed areas and
 * configuration in that order, each step only after the previous one returns Success. A wait
 * notification stays up for the device calls and is always hidden at the end.
 */
#region using
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using MELVAVEL.Shared.Communication.Nfc.Base;
using DorsaTra.Shared.Licensing;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.MPT51.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.MPT51.Infrastructure.Helpers;
using MemoryMapHelper = DorsaTra.Motors.MPT51.Infrastructure.Helpers.MemoryMapHelper;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Motors.EnsiteBase.BusinessLogic;
using DorsaTra.Shared.Interactivity;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging;
#endregion

namespace DorsaTra.Motors.MPT51.BusinessLogic
{
    /// <summary>
    /// Service that implements the IMotorProgram service and adds MPT51 behavior
    /// </summary>
    public partial class MPT51MotorProgramService<TUserMemory, TSecondaryUserMemory> : EnsiteBaseMotorProgramService<UserMemoryMPT51, SecondaryUserMemoryMPT51>, IMPT51MotorProgramService
    {
        /// <summary>
        /// Create a public user memory entry based on the memory
        /// </summary>
        /// <param name="memoryData"></param>
        /// <returns></returns>
        public override UserMemory CreateUserMemory(byte[] memoryData)
        {
            // Delegates entirely to MemoryMapHelper, so the map used to interpret memoryData is
            // chosen there.
            return MemoryMapHelper.CreateUserMemory(memoryData);
        }

        /// <summary>
        /// Try to read the data from the secondary memory and synchronize
        /// to the current motor secondary memory.
        /// If fails, an error will be reported
        /// </summary>
        /// <param name="currentMotorSecondaryMemory"></param>
        /// <param name="newUserMemory"></param>
        /// <param name="hasOverrides"></param>
        /// <returns></returns>
        protected bool ReadMotorSecondaryMemoryAndUpdateByUserMemory(SecondaryUserMemory currentMotorSecondaryMemory, UserMemory newUserMemory, bool hasOverrides)
        {
            // Set by ReadSecondaryMemory to show whether the returned bytes came from the vEE
            // backup rather than the sEE itself.
            bool bWasFromBackup;

            //Secondary memory - request and sync
            var secondaryMemoryData = ReadSecondaryMemory(currentMotorSecondaryMemory, false, out bWasFromBackup);

            // A null result is the only failure signal from the read; returning false lets the
            // caller stop before anything in currentMotorSecondaryMemory is changed.
            if (secondaryMemoryData == null)
            {
                Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not read data from the secondary memory. Please double-check your motor connection and try again.");
                return false;
            }

            // Only one repair attempt is made: after CopyvEETosEENfc the read is repeated, but the
            // backup flag from the second read is not examined again.
            if (bWasFromBackup)
            {
                // If the data came from the vEE backup, log it and ask the FW to copy vEE to sEE NFC
                Logger.Log(LogTypes.Informative, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "sEE NFC checksum is invalid. Asking the FW to copy vEE to sEE NFC.");

                CommManager.CopyvEETosEENfc();

                secondaryMemoryData = ReadSecondaryMemory(currentMotorSecondaryMemory, false, out bWasFromBackup);

                if (secondaryMemoryData == null)
                {
                    Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not read data from the secondary memory. Please double-check your motor connection and try again.");
                    return false;
                }
            }

            new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>, MemorySecondaryMemoryMapEntryBase>().Initialize(MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH);

            // This instance is used only for the offset and byte count of the user region; the
            // data merged comes from secondaryMemoryData.
            var tempCurrentMotorSecondaryMemory = new SecondaryUserMemoryMPT51(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.SecondaryMemoryMPT6);

            //Update the secondary memory (SEE data)
            var eeRegion = (tempCurrentMotorSecondaryMemory.UserMemoryStartingOffsetHigh << 8) + tempCurrentMotorSecondaryMemory.UserMemoryStartingOffsetLow;
            // The region start is built from two bytes, high byte shifted by 8: for example high
            // 0x01 and low 0x20 give 0x120, which is 288.
            currentMotorSecondaryMemory.UpdateEE(secondaryMemoryData, eeRegion, tempCurrentMotorSecondaryMemory.UserMemoryBytesToReadWrite);

            //Update the production area
            var prodAreaMemory = GetMotorSecondaryMemory<SecondaryUserMemoryMPT51>(22, SecondaryMemoryReadType.SecondaryMemoryMPT6_v22) ??
                                 GetMotorSecondaryMemory<SecondaryUserMemoryMPT51>(SecondaryMemoryReadType.SecondaryMemoryMPT6_v22);
            // The production area is first requested with the value 22 and, if that returns null,
            // without it; only when both return null does the method fail.
            if (prodAreaMemory == null)
            {
                Logger.Log(LogTypes.Error, LogLevels.Error, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not read the production area of the secondary memory.");
                return false;
            }
            var prodEERegion = (prodAreaMemory.UserMemoryStartingOffsetHigh << 8) + prodAreaMemory.UserMemoryStartingOffsetLow;
            // The production copy length is the map's byte count plus 22, the same 22 passed to
            // the first production read.
            currentMotorSecondaryMemory.UpdateEE(prodAreaMemory.SEE, prodEERegion, prodAreaMemory.UserMemoryBytesToReadWrite + 22);

            //Copy the selected data from the user memory
            CopySelectPrimaryProgramDataMemoryToSecondary(currentMotorSecondaryMemory, newUserMemory);

            // True means all three merges ran: the user region, then the production area, then the
            // selected primary values.
            return true;
        }

        /// <summary>
        /// Returns the verification setup code unchanged when that step fails. It returns
        /// NfcSegmentationFailed when the checksum-area setup or the configuration write fails, and
        /// Success only after all three device calls succeed.
        /// </summary>
        public override NfcCommManagerCodes LoadDataToNfcDevice(UserMemory userMemory, ProgramConfigurationModel programConfigModel)
        {
            // The as cast gives null when the secondary memory is not a SecondaryUserMemoryMPT51.
            var secondaryMemory = userMemory.SecondaryUserMemory as SecondaryUserMemoryMPT51;

            // populate the sEE memory to defaults
            DefaultSecondaryProgramMemory(secondaryMemory);

            // populate the sEE memory with the vEE values
            CopySelectPrimaryProgramDataMemoryToSecondary(secondaryMemory, userMemory);

            // overwrite any values that need to be updated with programming parameters
            secondaryMemory.CustomerLetters = LicenseProvider.CustomerID;
            // The low bits are fixed at 9 and the interface type bits are ORed in; if
            // GetProgByInterfaceType returned 0x10 the stored byte would be 0x19.
            var progByByte = (byte)(9 |
                                     GetProgByInterfaceType());
            secondaryMemory.LastProgrammedBy = progByByte;
            // Copies the primary _nvMPT byte into the secondary eeMPT field.
            secondaryMemory.ByteValueAt("eeMPT", userMemory.GetByteValueAt("_nvMPT"));

            var v = DorsaTra.Common.Helpers.AssemblyHelper.AssemblyName.Version;
            secondaryMemory.DorsaTraVersionMajor = Convert.ToByte(v.Major);
            secondaryMemory.DorsaTraVersionMinor = Convert.ToByte(v.Minor);
            secondaryMemory.DorsaTraVersionRevision = (ushort)v.Revision;
            secondaryMemory.DorsaTraVersionBuild = (ushort)v.Build;

            // recalculate the checksum
            secondaryMemory.RecalculateChecksum0();

            // build the configurable section
            var mapSecondaryMemoryMap = new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>, MemorySecondaryMemoryMapEntryBase>();
            mapSecondaryMemoryMap.Initialize(MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH);
            // entry holds the run of contiguous editable bytes being collected; nfcSegments
            // receives each finished run.
            var nfcSegments = new List<NfcDataSectionEntry>();
            NfcDataSectionEntry entry = null;

            // loop through the eeOffsets
            // look that parameter up in the eeMap to find the world params
            // match that world parameter to the configurable section offset
            // update that offset

            var startAddress = secondaryMemory.EEMap.OffsetOfParameter("eeSpd0");
            // The scan stops one byte before eeChecksum0, so the checksum byte itself is never put
            // into a customer segment.
            var maxAddress = secondaryMemory.EEMap.OffsetOfParameter("eeChecksum0") - 1;

            // Each sEE offset from eeSpd0 up to that limit is resolved to its parameter name and
            // checked against the customer map.
            for (short address = startAddress; address <= maxAddress; address++)
            {
                var secondaryMemParam = secondaryMemory.EEMap.GetParameterForOffset(address);
                // The match is case-insensitive, and the first customer entry whose secondary
                // parameter name matches is used.
                var mapEntry = mapSecondaryMemoryMap.MemoryMapDefinitions.CustomerEntries.FirstOrDefault(x =>
                    x.SecondaryMemoryParameter.Equals(secondaryMemParam, StringComparison.InvariantCultureIgnoreCase));

                // Offsets with no customer map entry are skipped and leave the current run open.
                if (mapEntry != null)
                {
                    // secondary param was found; now look up the primary parameter
                    var primMemParamOffset = userMemory.Map.OffsetOfParameter(mapEntry.MemoryParameter);
                    // now see if it's editable by the user
                    if (userMemory.Map.ParameterAtOffset(primMemParamOffset).GUICustomer)
                    {
                        // A run starts at the first editable offset found while no run is open,
                        // and that offset becomes the segment address.
                        if (entry == null)
                        {
                            entry = new NfcDataSectionEntry
                            {
                                Address = (uint)address,
                                Data = new byte[] { }
                            };
                        }
                        // Data is rebuilt as a new array for every appended byte.
                        var bytes = entry.Data.ToList();
                        // The byte is read at this offset in the sEE image.
                        bytes.Add(secondaryMemory.SEE[address]);
                        entry.Data = bytes.ToArray();
                    }
                    else if (entry != null)
                    {
                        // A mapped parameter that the customer may not edit closes the open run,
                        // so the next editable byte starts a new segment.
                        nfcSegments.Add(entry);
                        entry = null;
                    }
                }
            }

            // Flushes a run that was still open when the scan reached the end of the range.
            if (entry != null)
            {
                nfcSegments.Add(entry);
            }

            // add the prog by
            nfcSegments.Add(new NfcDataSectionEntry()
            {
                Address = (uint)secondaryMemory.EEMap.OffsetOfParameter("eeProgBy"),
                Data = new byte[] { progByByte }
            });

            // add the toolbox version
            var toolboxVersionAddress = secondaryMemory.EEMap.OffsetOfParameter("eeTB_ver_major");
            // Six consecutive sEE bytes starting at eeTB_ver_major are copied; each post-increment
            // moves the read one byte forward.
            nfcSegments.Add(new NfcDataSectionEntry()
            {
                Address = (uint)toolboxVersionAddress,
                Data = new[] { secondaryMemory.SEE[toolboxVersionAddress++], secondaryMemory.SEE[toolboxVersionAddress++], secondaryMemory.SEE[toolboxVersionAddress++], secondaryMemory.SEE[toolboxVersionAddress++], secondaryMemory.SEE[toolboxVersionAddress++], secondaryMemory.SEE[toolboxVersionAddress++] }
            });

            // add the GUID
            var guidAddress = secondaryMemory.EEMap.OffsetOfParameter("eeGUID_0");
            // The segment holds exactly 16 bytes, and Guid.ToByteArray also returns 16, so the
            // whole GUID is copied.
            var guidEntry = new NfcDataSectionEntry()
            {
                Address = (uint)guidAddress,
                Data = new byte[16]
            };

            Array.Copy(programConfigModel.Guid.ToByteArray(), guidEntry.Data, guidEntry.Data.Length);
            nfcSegments.Add(guidEntry);

            // add the data verifications
            var configModel = programConfigModel as MPT51ConfigurationModel;
            // verCount is passed to each setup as its index and rises only when a verification is
            // returned. If the MPT check returns null, the first feature-set check gets index 0.
            var nfcVerifications = new List<AldazaVerification>();
            byte verCount = 0;

            AldazaVerification verification;

            verification = NfcSetupMptVerification(secondaryMemory, configModel, verCount);
            if (verification != null)
            {
                nfcVerifications.Add(verification);
                verCount++;
            }

            verification = NfcSetupFeatureSetVerificationPart1(secondaryMemory, configModel, verCount);
            if (verification != null)
            {
                nfcVerifications.Add(verification);
                verCount++;
            }

            verification = NfcSetupFeatureSetVerificationPart2(secondaryMemory, configModel, verCount);
            if (verification != null)
            {
                nfcVerifications.Add(verification);
                verCount++;
            }

            verification = NfcSetupHorsepowerVerification(secondaryMemory, configModel, verCount);
            if (verification != null)
            {
                nfcVerifications.Add(verification);
                verCount++;
            }

            verification = NfcSetupVoltageVerification(secondaryMemory, configModel, verCount);
            if (verification != null)
            {
                nfcVerifications.Add(verification);
                verCount++;
            }

            verification = NfcSetupToolRevLimitVerification(secondaryMemory, configModel, verCount);
            if (verification != null)
            {
                nfcVerifications.Add(verification);
                verCount++;
            }

            verification = NfcSetupEnduraEmulationVerification(secondaryMemory, configModel, verCount);
            if (verification != null)
            {
                nfcVerifications.Add(verification);
                verCount++;
            }

            // The customer-letter checks arrive as a collection and are all added; the counter is
            // not advanced after them.
            nfcVerifications.AddRange(NfcSetupCustomerLettersVerification(secondaryMemory, configModel, verCount));

            // -1 marks that no notification was shown, so the finally block knows whether to hide
            // one.
            var notificationId = -1;
            try
            {
                // The wait message differs only by whether the COM port is auto-detected.
                notificationId = NfcCommManager.IsComPortAutoDetect()
                    ? InteractivityService.ShowNotification("Detecting Aldaza and loading file... Please wait...")
                    : InteractivityService.ShowNotification("Loading file to Aldaza... Please wait...");

                // When this is not Success, the code skips checksum and configuration setup and
                // returns the code from the final return statement.
                var result = NfcCommManager.SetupDeviceVerifications(nfcVerifications);
                if (result == NfcCommManagerCodes.Success)
                {
                    // The limit now points at eeChecksum0 itself, so Length counts the bytes
                    // before the checksum. A start of 0x10 and a checksum at 0x40 give a length of
                    // 0x30.
                    maxAddress = (short)secondaryMemory.EEMap.OffsetOfParameter("eeChecksum0");
                    Logger.Error(LogTypes.Informative, Resource.LOGGING_MODULE_NAME, "Setting up checksummed areas...");

                    var areas = new List<NfcChecksumArea>();

                    // vEE symmetric area
                    areas.Add(new NfcChecksumArea
                    {
                        Index = 0,
                        StartAddress = (ushort)startAddress,
                        Length = maxAddress - startAddress,
                    });

                    // Slot 2's area
                    startAddress = (short)secondaryMemory.EEMap.OffsetOfParameter("eeIzRec1");
                    // The second area runs from eeIzRec1 up to, but not including, eeChecksum2,
                    // with the length worked out the same way.
                    maxAddress = (short)secondaryMemory.EEMap.OffsetOfParameter("eeChecksum2");
                    areas.Add(new NfcChecksumArea
                    {
                        Index = 1,
                        StartAddress = (ushort)startAddress,
                        Length = maxAddress - startAddress,
                    });

                    // Checksummed areas are sent only after the verifications were accepted.
                    result = NfcCommManager.SetupChecksummedArea(areas);
                    if (result == NfcCommManagerCodes.Success)
                    {
                        // Sends the collected segments; eePassmarksNew's offset and the values 32
                        // and 0 are passed through to the NFC manager as they stand.
                        result = NfcCommManager.WriteConfiguration(
                                 nfcSegments,
                                 (int)secondaryMemory.EEMap.OffsetOfParameter("eePassmarksNew"),
                                 32,
                                 0);

                        if (result == NfcCommManagerCodes.Success)
                        {
                            // The user is informed only after a successful write, and result, now
                            // Success, is returned below.
                            NfcCommManager.InformUser();
                        }
                        else
                        {
                            // Any write failure code is replaced by NfcSegmentationFailed.
                            return NfcCommManagerCodes.NfcSegmentationFailed;
                        }
                    }
                    else
                    {
                        // A checksum-area failure is reported with the same code as a write
                        // failure.
                        return NfcCommManagerCodes.NfcSegmentationFailed;
                    }
                }

                return result;
            }
            finally
            {
                // Runs on every exit, including exceptions, so a shown notification is always
                // hidden.
                if (notificationId != -1)
                {
                    InteractivityService.HideNotification(notificationId);
                }
            }
        }
    }
}
