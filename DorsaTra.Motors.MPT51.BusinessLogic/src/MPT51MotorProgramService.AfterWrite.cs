/*
 * Programs the MPT51 motor electronics around its secondary (backup) memory. It defines the
 * address windows of that memory which are moved over NFC, and copies the mapped special entries
 * between primary user memory and secondary memory in either direction.
 * MotorSpecificActionsAfterWrite drives the post-write path: it may call
 * CommManager.CopyvEETosEENfc, rereads the secondary memory, runs the base step, then stamps
 * version, GUID, customer code and programmer. It then hands a fresh secondary image to
 * WriteAndVerifySecondaryUserMemoryToMotor, which checksums it and updates four areas in a fixed
 * order, stopping at the first failure.
 */
#region

using MELVAVEL.Shared.Communication.Nfc.Base;
using DorsaTra.Motors.EnsiteBase.BusinessLogic;
using DorsaTra.Motors.MPT51.Infrastructure;
using DorsaTra.Motors.MPT51.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.MPT51.Infrastructure.Helpers;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging;
using Microsoft.Practices.ServiceLocation;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog.Models;
using DorsaTra.Modules.MotorProgram;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Shared.Interactivity;
using DorsaTra.Shared.Licensing;

#endregion

namespace DorsaTra.Motors.MPT51.BusinessLogic
{
    /// <summary>
    /// Generic version of MPT51 <see cref="MotorProgramService{MperModUserMemory,TUserMemory}"/>
    /// based on the <see cref="EnsiteBaseMotorProgramService"/>.
    /// </summary>
    public partial class MPT51MotorProgramService<TUserMemory, TSecondaryUserMemory> :
        EnsiteBaseMotorProgramService<UserMemoryMPT51, SecondaryUserMemoryMPT51>, IMPT51MotorProgramService
    {
        #region Implementation of EnsiteSpecificFunctions<SecondaryUserMemoryMPT51>

        /// <summary>
        /// Builds the secondary-memory windows handled over NFC: three consecutive 32-byte blocks
        /// from the offset of eeSpd0, one 32-byte block at eeIzRec1 and one 16-byte block at
        /// eeFreq_cmp0. Offsets come from the EE map, so the windows follow the map rather than
        /// fixed addresses. Example: with eeSpd0 at offset 0x40, the speed blocks start at 0x40,
        /// 0x60 and 0x80, covering 96 bytes.
        /// </summary>
        List<NfcDataSectionEntry> SetupNfcSections(SecondaryUserMemory secondaryMemory)
        {
            var entries = new List<NfcDataSectionEntry>();
            var mem = secondaryMemory;
            entries.AddRange(new NfcDataSectionEntry[]
            {
                new NfcDataSectionEntry
                {
                    // Each Data buffer starts zero-filled and is sized to match its window.
                    Address = (uint)mem.EEMap.OffsetOfParameter("eeSpd0"),
                    Data = new byte[32]
                },
                new NfcDataSectionEntry
                {
                    Address = (uint) (mem.EEMap.OffsetOfParameter("eeSpd0"))+32,
                    Data = new byte[32]
                },
                new NfcDataSectionEntry
                {
                    Address = (uint) (mem.EEMap.OffsetOfParameter("eeSpd0"))+64,
                    Data = new byte[32]
                },
                new NfcDataSectionEntry
                {
                    Address = (uint)mem.EEMap.OffsetOfParameter("eeIzRec1"),
                    Data = new byte[32]
                },
                new NfcDataSectionEntry
                {
                    Address = (uint)mem.EEMap.OffsetOfParameter("eeFreq_cmp0"),
                    Data = new byte[16]
                },
                }
            );
            return entries;
        }

        /// <summary>
        /// Returns a separate 4-byte window at the eeSerNum offset, which is not part of the list
        /// from SetupNfcSections.
        /// </summary>
        NfcDataSectionEntry SetupNfcSerialNumberSection(SecondaryUserMemory secondaryMemory)
        {
            return new NfcDataSectionEntry
            {
                Address = (uint)secondaryMemory.EEMap.OffsetOfParameter("eeSerNum"),
                Data = new byte[4]
            };
        }

        /// <summary>
        /// Copies each special entry from the source's secondary memory into destinationMemory at
        /// the entry's primary offset. The mapping file is loaded again on every call. The primary
        /// offset is looked up in sourceMemory's map, so source and destination are expected to
        /// share one layout.
        /// </summary>
        void CopySpecialEntryFromSecondaryToPrimary(UserMemory destinationMemory, UserMemory sourceMemory)
        {
            var mMap = new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>, MemorySecondaryMemoryMapEntryBase>();
            mMap.Initialize(MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH);
            var secMem = sourceMemory.SecondaryUserMemory;
            foreach (var entry in mMap.MemoryMapDefinitions.SpecialEntries)
            {
                var parOffset = sourceMemory.Map.OffsetOfParameter(entry.MemoryParameter);
                switch (entry.ParameterType)
                {
                        // Byte shares its branch with default, so any type not listed is copied as
                        // a single byte; AsciiString entries are skipped and left unchanged.
                        case MemoryDataType.Byte:
                        default:
                            destinationMemory.UpdateByteValueAt(parOffset, secMem.ByteValueAt(entry.SecondaryMemoryParameter));
                            break;
                        case MemoryDataType.Word:
                            destinationMemory.UpdateWordValueAt(parOffset, secMem.WordValueAt(entry.SecondaryMemoryParameter));
                            break;
                        case MemoryDataType.LongWord:
                            destinationMemory.UpdateLongWordValueAt(parOffset, secMem.LongWordValueAt(entry.SecondaryMemoryParameter));
                            break;
                        case MemoryDataType.AsciiString:
                            break;
                }
            }
        }

        /// <summary>
        /// Reverse of CopySpecialEntryFromSecondaryToPrimary: reads each special entry at its
        /// primary offset in sourceMemory and stores it under the named secondary parameter. The
        /// two-argument ByteValueAt, WordValueAt and LongWordValueAt calls act as setters on the
        /// secondary memory.
        /// </summary>
        void CopySpecialEntryFromPrimaryToSecondary(SecondaryUserMemory destinationMemory, UserMemory sourceMemory)
        {
            var mMap = new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>, MemorySecondaryMemoryMapEntryBase>();
            mMap.Initialize(MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH);
            foreach (var entry in mMap.MemoryMapDefinitions.SpecialEntries)
            {
                var parOffset = sourceMemory.Map.OffsetOfParameter(entry.MemoryParameter);
                switch (entry.ParameterType)
                {
                        // Same type handling as the other direction: unlisted types take the byte
                        // path and strings are skipped.
                        case MemoryDataType.Byte:
                        default:
                            destinationMemory.ByteValueAt(entry.SecondaryMemoryParameter, sourceMemory.GetByteValueAt(parOffset));
                            break;
                        case MemoryDataType.Word:
                            destinationMemory.WordValueAt(entry.SecondaryMemoryParameter, sourceMemory.GetWordValueAt(parOffset));
                            break;
                        case MemoryDataType.LongWord:
                            destinationMemory.LongWordValueAt(entry.SecondaryMemoryParameter, sourceMemory.GetLongWordValueAt(parOffset));
                            break;
                        case MemoryDataType.AsciiString:
                            break;
                }
            }
        }

        /// <summary>
        /// Stores a copy of all the relevant data in the user memory.
        /// </summary>
        protected override bool StoreCopyOfProductionValues(UserMemory userMemory)
        {
            // Refreshes the secondary memory from the user memory first, passing true through. It
            // then overwrites the four version fields with the TB_ver_* values held in the primary
            // memory, so this copy carries the version recorded there. Always returns true.
            UpdateSecondaryMemoryByUserMemory(userMemory, true);
            userMemory.SecondaryUserMemory.DorsaTraVersionMajor = userMemory.GetByteValueAt("TB_ver_major");
            userMemory.SecondaryUserMemory.DorsaTraVersionMinor = userMemory.GetByteValueAt("TB_ver_minor");
            userMemory.SecondaryUserMemory.DorsaTraVersionBuild = (ushort)userMemory.GetWordValueAt("TB_ver_build");
            userMemory.SecondaryUserMemory.DorsaTraVersionRevision = (ushort)userMemory.GetWordValueAt("TB_ver_rev");
            return true;
        }

        /// <summary>
        /// Runs after the primary memory has been written and returns false at the first failing
        /// step, leaving the later steps undone.
        /// </summary>
        protected override bool MotorSpecificActionsAfterWrite(UserMemory writtenUserMemory, UserMemory newUserMemory)
        {
            var prodMem = writtenUserMemory.SecondaryUserMemory;

            //First check if Speed0 contains a value. Else copy to all 3 points
            if (!prodMem.SpeedMap.HasSpeedSet())
            {
                //this is a not supported secondary memory type. This is an old MotorMemory.
                prodMem.SpeedMap[0][SpeedMap.MapIndex.Speed] = prodMem.SeeMap[0][SpeedMap.MapIndex.Speed];
                // Each of the three speed points takes Speed and AccelDelay from the same index in
                // SeeMap.
                prodMem.SpeedMap[0][SpeedMap.MapIndex.AccelDelay] = prodMem.SeeMap[0][SpeedMap.MapIndex.AccelDelay];
                prodMem.SpeedMap[1][SpeedMap.MapIndex.Speed] = prodMem.SeeMap[1][SpeedMap.MapIndex.Speed];
                prodMem.SpeedMap[1][SpeedMap.MapIndex.AccelDelay] = prodMem.SeeMap[1][SpeedMap.MapIndex.AccelDelay];
                prodMem.SpeedMap[2][SpeedMap.MapIndex.Speed] = prodMem.SeeMap[2][SpeedMap.MapIndex.Speed];
                prodMem.SpeedMap[2][SpeedMap.MapIndex.AccelDelay] = prodMem.SeeMap[2][SpeedMap.MapIndex.AccelDelay];
            }

            // A single overridden entry in newUserMemory's map is enough to trigger
            // CommManager.CopyvEETosEENfc. If that call fails, a warning is logged and the method
            // returns false before anything is read back.
            var somethingHasBeenOverridden =
                newUserMemory.Map.MemoryMapDefinitions.Entries.Any(item => item.Override);
            if (somethingHasBeenOverridden) //Some EE content has been updated and it means also speeds. Copy content to EEPROM
            {
                if (!CommManager.CopyvEETosEENfc())
                {
                    Logger.Log(LogTypes.DownloadToMotor, LogLevels.Warning, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                                 "CopyvEETosEENfc not successful.", null, "");
                    return false;
                }
            }

            // Captured before the reread and base step below, so the value from the written memory
            // is what later ends up in LastProgrammedBy.
            var lastProgrammedBy = writtenUserMemory.SecondaryUserMemory.ByteValueAt("eeProgBy");

            Logger.Log(LogTypes.DownloadToMotor, LogLevels.Warning, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                                 "Read NFC+production section from secondary.", null, "");
            // Rereads the motor's secondary memory into prodMem and merges newUserMemory into it,
            // passing the override flag on.
            if (!ReadMotorSecondaryMemoryAndUpdateByUserMemory(prodMem, newUserMemory,
                                         somethingHasBeenOverridden))
                return false;

            if (!base.MotorSpecificActionsAfterWrite(writtenUserMemory, newUserMemory))
                return false;

            var assemblyVersion = DorsaTra.Common.Helpers.AssemblyHelper.AssemblyName.Version;
            prodMem.DorsaTraVersionMajor = Convert.ToByte(assemblyVersion.Major);
            prodMem.DorsaTraVersionMinor = Convert.ToByte(assemblyVersion.Minor);
            prodMem.DorsaTraVersionRevision = (ushort)assemblyVersion.Revision;
            prodMem.DorsaTraVersionBuild = (ushort)assemblyVersion.Build;
            // The identity fields exist only on SecondaryUserMemoryMPT51. For any other secondary
            // type no GUID, customer code or programmer is set and nothing is written, yet the
            // method still returns true.
            if (prodMem is SecondaryUserMemoryMPT51)
            {
                ((SecondaryUserMemoryMPT51)prodMem).Guid = newUserMemory.GUID_EE;
                (prodMem as SecondaryUserMemoryMPT51).CustomerLetters = LicenseProvider.CustomerID;
                (prodMem as SecondaryUserMemoryMPT51).LastProgrammedBy = lastProgrammedBy;
                // A fresh SecondaryUserMemoryMPT51 on the helper's secondary map is loaded with
                // prodMem's SEE content, then written and verified; a failure there returns false.
                var runMfrMem = new SecondaryUserMemoryMPT51(MemoryMapHelper.GetSecondaryMemoryMap());
                runMfrMem.UpdateEE(prodMem.SEE);
                if (!WriteAndVerifySecondaryUserMemoryToMotor(runMfrMem)) return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when any of the Z, Start2 or Start3 demands in objEe converts, through
        /// objmEe's SpeedInRpm, to more than 1200 rpm; exactly 1200 passes. The ref parameters are
        /// never reassigned.
        /// </summary>
        public static bool SpeedTooHigh(ref UserMemory objmEe, ref UserMemory objEe)
        {
            return (objmEe.SpeedInRpm((int)objEe.Demand(MotorTap.T0)) > (1200)
                    || objmEe.SpeedInRpm((int)objEe.Demand(MotorTap.T2)) > (1200)
                    || objmEe.SpeedInRpm((int)objEe.Demand(MotorTap.T3)) > (1200));
        }

        protected virtual bool WriteAndVerifySecondaryUserMemoryToMotor(SecondaryUserMemory secondaryUserMemory)
        {
            // The checksums are set on this same object before any area is sent, because every
            // update below writes from it.
            secondaryUserMemory.RecalculateStoredChecksums();
            secondaryUserMemory.StoredChecksum0 = Convert.ToUInt16(secondaryUserMemory.CalculatedChecksum0());

            // One cancel flag is shared by reference across the four updates. They run in the
            // order NFC area, production area, toolbox version, GUID, and the first one returning
            // false ends the sequence.
            var communicationCanceled = false;
            Logger.Log(LogTypes.DownloadToMotor, LogLevels.Warning, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                                 "Update+verify NFC section in secondary.", null, "");
            if (!UpdateSecondaryMemoryNfcArea(secondaryUserMemory, ref communicationCanceled))
                return false;

            Logger.Log(LogTypes.DownloadToMotor, LogLevels.Warning, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                                 "Update+verify production area in secondary.", null, "");
            if (!UpdateSecondaryMemoryProductionArea(secondaryUserMemory, ref communicationCanceled))
                return false;

            Logger.Log(LogTypes.DownloadToMotor, LogLevels.Warning, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                                 "Update TB/FP version in secondary.", null, "");
            if (!UpdateSecondaryMemoryToolboxVersion(secondaryUserMemory, ref communicationCanceled))
                return false;

            Logger.Log(LogTypes.DownloadToMotor, LogLevels.Warning, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                                 "Update GUID in secondary.", null, "");
            // The GUID update's result becomes the method's result.
            return UpdateSecondaryMemoryGuid(secondaryUserMemory, ref communicationCanceled);
        }

        #endregion
    }
}
