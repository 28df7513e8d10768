/*
 * Programs and reads one motor type over NFC, moving five sEE blocks through the motor's tag, or
 * over a serial box, writing sEE areas and checksum-checking each read-back. An NFC write reads
 * the motor, rebuilds primary memory from sEE or a recovery file, runs product, fault,
 * discrete-speed, braking and customer checks, patches in program data, writes, verifies by
 * read-back and then writes the program GUID. Serial writes and reads go through the base class;
 * the overrides here hold this motor's own steps. Every copy helper reloads the mapping file named
 * in MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH, and serial write stages share one userPrompted
 * flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Nfc.Base;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.BusinessLogic.Properties;
using DorsaTra.Modules.MotorProgram.Infrastructure.Enums;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EnsiteBase.BusinessLogic;
using DorsaTra.Motors.EonC.Infrastructure.Business_logic;
using DorsaTra.Motors.EonC.Infrastructure.Helpers;
using DorsaTra.Motors.EonC.Infrastructure.Models;
using DorsaTra.Motors.EonC.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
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
using LogLevels = DorsaTra.Utilities.Logging.LogLevels;
using MemoryMapHelper = DorsaTra.Motors.EonC.Infrastructure.Helpers.MemoryMapHelper;
using Encryption = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.Encryption;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;

namespace DorsaTra.Motors.EonC.BusinessLogic
{
    /// <summary>
    /// Binds the Ensite base service to UserMemoryEonC and SecondaryUserMemoryEonC. Instance state
    /// is only the injected services plus what the constructor sets on inherited members, and each
    /// operation builds its own memory objects and maps, so calls share nothing beyond those
    /// members and the comm managers.
    /// </summary>
    public class EonCMotorProgramService : EnsiteBaseMotorProgramService<UserMemoryEonC, SecondaryUserMemoryEonC>,
        IEonCMotorProgramService
    {
        /// <summary>
        /// Passes every dependency to the base unchanged, then sets the motor-specific inherited
        /// values; nothing here talks to a motor.
        /// </summary>
        public EonCMotorProgramService(IApplicationSettingsServiceBase applicationSettingService, IApplicationRepository applicationRepository, IProgramRepository programRepository,
            ICommunicationService communicationService, ISharedVariablesService sharedVariablesService, IAppLogger logger, ISerialLogService serialLogService, ICommManager commManager,
            ILicenseProvider licenseProvider, IInteractivityService interactivityService, IIntegrityVerification integrityVerificationService, IProgrammingLog programmingLog) :
            base(applicationSettingService, applicationRepository, programRepository, communicationService, sharedVariablesService, logger, serialLogService, commManager, licenseProvider,
                interactivityService,
                integrityVerificationService, programmingLog)
        {
            MotorTypeId = 40;
            // Every map-driven helper in this class calls Initialize with this path on a fresh map
            // object, and the override check and patch in WriteToMotorNfc take it too, so the
            // entries in this file decide which customer, special and override parameters cross
            // between primary and secondary memory.
            MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH = "vEE_MPT40_sEE_Type6_Def.bin1";
            // Three sections, in this order: the primary EE and then the two secondary sections;
            // the array length must match the three initializers.
            MemorySections = new MemorySectionNumber[3]
            {
                MemorySectionNumber.EE,
                MemorySectionNumber.EESecondary,
                MemorySectionNumber.EESecondary3
            };
            OverrideUserMemory = false;
        }

        /// <summary>
        /// Appends the programs matching the event's application name, motor type and status, plus
        /// any cross-programming motor types, to args.MotorPrograms and marks the event handled.
        /// The configuration model is returned as given; it is neither read nor changed here.
        /// </summary>
        public EonCConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args,
            EonCConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null)
        {
            try
            {
                var filter = new ProgramFilterModel
                {
                    ApplicationName = args.ApplicationName,
                    MotorTypeId = args.MotorTypeId,
                    ProgramStatus = args.ProgramStatus
                };
                // ToList copies the supported types into a new list, and the null-conditional
                // leaves the filter's list null when no cross-programming types are defined.
                filter.CrossProgrammingMotorTypes = CrossProgrammingTypesSupported?.ToList();

                var programs = base.FilterPrograms(filter);
                // The lifted comparison is false both for a null result and for an empty list, so
                // AddRange runs only when at least one program matched.
                if (programs?.Count > 0)
                {
                    args.MotorPrograms.AddRange(programs);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged to file and debug and then swallowed, so the caller still
                // gets the model back and args is still marked handled, with whatever programs
                // were added before the exception.
                Logger.Log(LogTypes.File, LogLevels.Level1, CommonResource.LOGGING_MOT_PROG_MODULE_NAME,
                    "Could not read data from the motor memory.", null, string.Empty);
                Logger.Error(LogTypes.Debug, CommonResource.LOGGING_MOT_PROG_MODULE_NAME, ex.Message, ex, string.Empty);
            }

            args.Handled = true;
            return configurationModelFilter;
        }

        /// <summary>
        /// Serial-path step run with the memory just written and the new program. It optionally
        /// asks the firmware to copy vEE into the sEE NFC area, merges the motor's current NFC and
        /// production sEE into the written secondary, runs the base steps, stamps tool version,
        /// GUID, customer letters and last-programmed-by, then writes and verifies the result in
        /// four stages. The first failing step returns false and later steps do not run.
        /// </summary>
        protected override bool MotorSpecificActionsAfterWrite(DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory writtenUserMemory, DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory newUserMemory)
        {
            // Direct cast: a written memory whose secondary is not SecondaryUserMemoryEonC throws
            // InvalidCastException here instead of returning false. This is the same object that
            // is merged and stamped below, so those changes land in writtenUserMemory's secondary
            // in place.
            SecondaryUserMemoryEonC motorDataSecondary =
                (SecondaryUserMemoryEonC) writtenUserMemory.SecondaryUserMemory;

            // True when at least one entry in the new program's map is flagged Override; only then
            // does the firmware copy run, and a failed copy stops the step before any secondary
            // read.
            var isSomeOverrideParameterExistInSecondaryMemoryMapping =
                newUserMemory.Map.MemoryMapDefinitions.Entries.Any(item => item.Override);

            if (isSomeOverrideParameterExistInSecondaryMemoryMapping)
            {
                bool copyvEETosEENfcSucceeded = CommManager.CopyvEETosEENfc();

                if (!copyvEETosEENfcSucceeded)
                {
                    Logger.Log(LogTypes.Debug, LogLevels.Level3, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "CopyvEETosEENfc not successful.", null, string.Empty);
                    return false;
                }
            }

            // Read before the merge below rewrites SEE, so LastProgrammedBy receives the eeProgBy
            // byte the written memory held on entry rather than the value read from the motor.
            var oldProgByValue = writtenUserMemory.SecondaryUserMemory.ByteValueAt("eeProgBy");

            Logger.Log(LogTypes.Debug, LogLevels.Level3, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                "Read NFC+production section from secondary.", null, string.Empty);
            var readSecondaryMemorySucceeded =
                ReadMotorSecondaryMemoryAndUpdateByUserMemory(motorDataSecondary, newUserMemory,
                    isSomeOverrideParameterExistInSecondaryMemoryMapping);
            if (!readSecondaryMemorySucceeded) return false;

            // The base steps run after the merge and before the stamps, so the version, GUID,
            // customer and last-programmed-by values below are written after anything the base
            // sets in those fields; the base's return value does not stop the method.
            base.MotorSpecificActionsAfterWrite(writtenUserMemory, newUserMemory);

            // Version comes from the entry assembly. Major and minor go through Convert.ToByte,
            // which throws OverflowException above 255; build and revision use an unchecked ushort
            // cast, so an undefined component (-1) is stored as 65535 and 70000 would wrap to
            // 4464.
            Version version = DorsaTra.Common.Helpers.AssemblyHelper.AssemblyName.Version;

            motorDataSecondary.DorsaTraVersionMajor = Convert.ToByte(version.Major);

            motorDataSecondary.DorsaTraVersionMinor = Convert.ToByte(version.Minor);

            motorDataSecondary.DorsaTraVersionRevision = (ushort) version.Revision;

            motorDataSecondary.DorsaTraVersionBuild = (ushort) version.Build;

            motorDataSecondary.Guid = newUserMemory.GUID_EE;

            motorDataSecondary.CustomerLetters = LicenseProvider.CustomerID;

            motorDataSecondary.LastProgrammedBy = oldProgByValue;

            // A fresh NFC-mode secondary is loaded from the merged SEE image and handed to the
            // staged writer, which slices its NFC, production, version and GUID ranges out of that
            // image by offset.
            var secondarySectionNfc = new SecondaryUserMemoryEonC(
                MemoryMapHelper.GetSecondaryMemoryMap(),
                MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NFC);
            secondarySectionNfc.UpdateEE(motorDataSecondary.SEE);

            // Its result is the method's result; since the four stages write one after another, a
            // false here can come after earlier stages already reached the motor.
            var readPassFail = WriteAndVerifySecondaryUserMemoryToMotor(
                secondarySectionNfc);
            if (!readPassFail) return false;

            return true;
        }

        /// <summary>
        /// NFC write. The method probes for a tag, reads five sEE blocks into a memory built from
        /// the program's vEE, rebuilds primary memory from them or from a recovery file, validates,
        /// patches program data and stamps into sEE, recomputes checksums, writes the blocks, reads
        /// them back for a byte compare and last writes the program GUID. Every failure alerts the
        /// user, shows a coded popup where one applies and returns false; the finally block always
        /// releases the reader.
        /// </summary>
        public override bool WriteToMotorNfc(
            UserMemory programMemoryData, Func<DataRecoveryInfo> getDataRecoveryInfo,
            Func<UserMemory, UserMemory> updateDisplay, ProgramConfigurationModel programConfigModel,
            CancellationTokenSource cancellationTokenSource,
            Action CriticalOperationStart,
            out Func<Tuple<bool, string>> SerialNumberReader,
            out MotorWriteCode writeCode, out string motorSerialNumber, out Guid memoryGuid,
            out UserMemory motorUserMemoryBackup,
            bool? allowReprogram = true,
            bool displayWarningHorsepowerVerification = true)
        {
            // Preset so that each early return reports a failed write with an empty serial number,
            // an empty GUID, no backup and no serial-number reader.
            SerialNumberReader = null;
            writeCode = MotorWriteCode.Failed;
            motorSerialNumber = string.Empty;
            memoryGuid = Guid.Empty;
            motorUserMemoryBackup = null;

            // Product type the program expects, taken from its _nvMPT byte; it is compared later
            // with the eeMPT byte read from the motor.
            var motorProductType = (ProductTypes)programMemoryData.GetByteValueAt("_nvMPT");

            var isSomeOverrideParameterExistInSecondaryMemoryMapping =
                programMemoryData.Map.MemoryMapDefinitions.Entries
                    .Where(item => item.Override).ToArray().Any();

            // When the program has override entries, each must exist in the secondary mapping
            // file; otherwise the write is refused with code 430 before the reader is probed, so
            // neither the serial-number reader nor the critical-operation callback is set or
            // called.
            if (isSomeOverrideParameterExistInSecondaryMemoryMapping &&
                !SecondaryUserMemory.AreAllOverridesInSecondaryMemory(programMemoryData,
                    MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH))
            {
                Logger.Error(LogTypes.File, CommonResource.MotorProgramModuleName,
                    "One or more overrides in the program file cannot be supported.", "");

                NfcCommManager.AlertUser();
                DisplayPopupErrorMessage(ErrorMessageCodes.Err_Msg_Code_430_One_Or_More_Overrides_In_The_Program_File_Cannot_Be_Supported, string.Empty, null);
                return false;
            }

            // Declared before the try so the finally block can see them; the recovery path stays
            // unset unless a file is created or located, and File.Exists reports false for it in
            // that case.
            string recoveryFilePath = string.Empty;
            bool writeOperationSucceeded = false;
            try
            {
                // The program's secondary memory, used only for its EEMap offsets when building
                // the serial-number and block sections; it is reassigned later to the motor's
                // secondary.
                var secondaryMemory = programMemoryData.SecondaryUserMemory as SecondaryUserMemoryEonC;
                // Handed back to the caller even when the write later fails, so the serial number
                // can be read again afterward. Each call reads the four eeSerNum bytes from the
                // tag and returns (true, base-36 text), or (false, empty) on any read error.
                SerialNumberReader = () =>
                {
                    var output = new Tuple<bool, string>(false, string.Empty);
                    NfcDataSectionEntry data = SetupNfcSerialNumberSection(secondaryMemory);

                    // Data[0] is the least significant byte: {0x10,0x00,0x00,0x00} gives 16 and
                    // {0x00,0x01,0x00,0x00} gives 256. Casting each byte to long before shifting
                    // keeps a Data[3] with its top bit set from producing a negative value.
                    if (NfcCommManager.ReadTagData(new List<NfcDataSectionEntry> { data }) ==
                        NfcCommManagerCodes.NO_ERROR_DETECTED)
                    {
                        // Make sure serial number is in correct order
                        long serialNumberFormattedToDecimal = ((long)data.Data[3] << 24) +
                                                              ((long)data.Data[2] << 16) +
                                                              ((long)data.Data[1] << 8) +
                                                              (data.Data[0]);
                        // Make sure serial number decimal value is in base 36
                        return new Tuple<bool, string>(true, DorsaTra.Common.Utilities.DecToBase36(serialNumberFormattedToDecimal));
                    }

                    return output;
                };

                // The factory programmer uses the configured detect timeout in seconds; other
                // builds wait 8 seconds. Multiplied by 1000 below, 8 becomes 8000 ms.
                var timeoutToDetectNFCAntennaPresence = SharedVariablesService.IsFactoryProgrammer
                    ? ApplicationSettingService.MiscellaneousSettings.NfcMotorDetectTimeout
                    : 8;

                var tagPresenceTimeoutMilis = timeoutToDetectNFCAntennaPresence * 1000;

                var probeTagPresenceResult = NfcCommManager.ProbeTagPresence(tagPresenceTimeoutMilis,
                    cancellationTokenSource);

                // Cancellation is checked before the probe result, so a cancelled probe returns
                // false quietly, with no error popup and no user alert.
                if (cancellationTokenSource?.Token.IsCancellationRequested == true)
                {
                    return false;
                }

                if (probeTagPresenceResult != NfcCommManagerCodes.NO_ERROR_DETECTED)
                {
                    HandleNfcTagPresenceError(probeTagPresenceResult);
                    return false;
                }

                //Once this point is reached, we can consider the operation has started
                if (CriticalOperationStart != null)
                {
                    // Runs only after a tag answered; every return above this point leaves the
                    // caller's critical-operation state untouched.
                    CriticalOperationStart();
                }

                // Paired with CleanupAfterProgramming in the finally block, which runs on every
                // return from here on.
                NfcCommManager.PrepareForProgramming();

                // Index order matters: the scatter and gather copies below use sections[0] to
                // sections[4] directly, so the five blocks built by SetupNfcSections must keep
                // this count and order.
                var sections = SetupNfcSections(secondaryMemory);

                var readTagResult = NfcCommManager.ReadTagData(sections);
                if (readTagResult != NfcCommManagerCodes.NO_ERROR_DETECTED)
                {
                    HandleNfcReadError(readTagResult);

                    return false;
                }

                NfcCommManager.InformUserStartOp();

                //Create a motor memory object to compare it to the program memory.
                var motorUserMemory = CreateUserMemory(programMemoryData.VEE.ToArray());

                // The backup is the same object as motorUserMemory, not a copy, so the caller's
                // backup also reflects the recalculated checksums, recovery data and patches
                // applied below.
                motorUserMemoryBackup = motorUserMemory;

                //Pull in all motor data
                Array.Copy(sections[0].Data, 0, motorUserMemory.SecondaryUserMemory.SEE, sections[0].Address,
                    sections[0].Data.Length);
                // Each block's bytes go into SEE at the block's own address, rebuilding the
                // motor's sEE image inside a memory whose primary came from the program's vEE.
                Array.Copy(sections[1].Data, 0, motorUserMemory.SecondaryUserMemory.SEE, sections[1].Address,
                    sections[1].Data.Length);
                Array.Copy(sections[2].Data, 0, motorUserMemory.SecondaryUserMemory.SEE, sections[2].Address,
                    sections[2].Data.Length);
                Array.Copy(sections[3].Data, 0, motorUserMemory.SecondaryUserMemory.SEE, sections[3].Address,
                    sections[3].Data.Length);
                Array.Copy(sections[4].Data, 0, motorUserMemory.SecondaryUserMemory.SEE, sections[4].Address,
                    sections[4].Data.Length);

                // Taken after all five blocks are copied; the serial number is reported to the
                // caller even when validation below fails.
                motorSerialNumber = motorUserMemory.SecondaryUserMemory.SerialNumberAsBase36;

                // Both arguments are the same object: special entries and then customer entries
                // move from this memory's own sEE into its primary, so primary reflects what the
                // motor holds before it is validated.
                CopySpecialEntryFromSecondaryToPrimary(motorUserMemory, motorUserMemory);

                CopySecondaryProgramDataMemoryToPrimary(motorUserMemory, motorUserMemory.SecondaryUserMemory);

                //Make sure the checksums are valid for the motor's existing settings - if not, we'll need to ask the user how to proceed

                if (motorUserMemory.SecondaryUserMemory.Checksum0_OK())
                {
                    //make sure the motor product type and the program type match - if they don't then we can't continue
                    var locatedMotorProductType = (ProductTypes)motorUserMemory.SecondaryUserMemory.ByteValueAt("eeMPT");
                    // Product type is compared only when checksum0 is valid; a motor with an
                    // invalid checksum takes the recovery branch instead and its eeMPT is not
                    // compared. A mismatch returns before any recovery file is written.
                    if (locatedMotorProductType != motorProductType)
                    {
                        DorsaTra.Modules.MotorProgram.BusinessLogic.MotorProgramService<DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory, SecondaryUserMemoryType4>.Logger.Error(LogTypes.File, DorsaTra.Common.CommonResource.MotorProgramModuleName,
                            string.Format("Unexpected motor product type detected. Expected {0}, found {1}", motorProductType,
                                (ProductTypes)motorUserMemory.SecondaryUserMemory.ByteValueAt("eeMPT")),"");

                        NfcCommManager.AlertUser();
                        DisplayPopupErrorMessage(ErrorMessageCodes.Err_Msg_Code_240_Unexpected_Motor_Product_Type_Detected, string.Empty, null);
                        return false;
                    }

                    //recalculate the motor checksums, but don't overwrite the motor (yet).  We'll write the motor
                    //once the tool has verified the write will be safe.
                    motorUserMemory.RecalculateStoredChecksums();
                    // The existing motor image, with checksums recalculated in memory only, is
                    // saved before anything is written. The prefix is the one ObtainRecoveryData
                    // uses when building its lookup name, and the finally block deletes this file
                    // only after a fully successful write.
                    if (!CreateRecoveryFile(motorUserMemory, "nfc_", out recoveryFilePath))
                    {
                        NfcCommManager.AlertUser();
                        return false;
                    }
                }
                else
                {
                    // Corrupt motor: the recovery file loads into primary memory, then special and
                    // customer entries are pushed back into sEE so both memories agree before
                    // validation. Stored checksums are not recalculated on this branch.
                    if (!ObtainRecoveryData(getDataRecoveryInfo,
                        motorUserMemory, out recoveryFilePath))
                    {
                        NfcCommManager.AlertUser();
                        return false;
                    }

                    CopySpecialEntryFromPrimaryToSecondary(motorUserMemory.SecondaryUserMemory, motorUserMemory);
                    CopyPrimaryProgramDataMemoryToSecondary(motorUserMemory.SecondaryUserMemory, motorUserMemory);
                }

                //check to make sure that the motor faults will allow safe programming
                if (!ValidateMotorMemory(motorUserMemory, programMemoryData, programMemoryData, allowReprogram, ref writeCode, displayWarningHorsepowerVerification, updateDisplay))
                {
                    NfcCommManager.AlertUser();
                    return false;
                }

                // DiscreteApplicationTypeAllowed refuses only programs in DiscreteSpeeds mode on
                // motors whose FeatureSet bit 0x02 is set; it reads configModel.OpMode, so the
                // cast must yield an EonCConfigurationModel.
                if (!DiscreteApplicationTypeAllowed(motorUserMemory, programConfigModel as EonCConfigurationModel))
                {
                    NfcCommManager.AlertUser();
                    DisplayPopupErrorMessage(ErrorMessageCodes.EonC_DiscreteMotorNotAllowed, string.Empty, null);
                    return false;
                }

                // Refused when the program enables braking and the motor's sEE reports the braking
                // feature as unsupported.
                if (programMemoryData.IsBrakingOn && !motorUserMemory.SecondaryUserMemory.IsBrakingFeatureSupported)
                {
                    DorsaTra.Modules.MotorProgram.BusinessLogic.MotorProgramService<DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory, SecondaryUserMemoryType4>.Logger.Log(LogTypes.File,LogLevels.Level1, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Braking cannot be enabled because the motor does not support it.", null, string.Empty);
                    NfcCommManager.AlertUser();
                    DisplayPopupErrorMessage(ErrorMessageCodes.EonC_MotorDoesNotSupportBraking, string.Empty, null);
                    return false;
                }

                // The customer restriction applies only to non-internal licenses and only when
                // FeatureSet3 bit 0x02 is set: 0x03 & 0x02 = 0x02 leads to the letter check, while
                // 0x01 & 0x02 = 0 skips it.
                if (!LicenseProvider.IsInternalUse &&
                    ((motorUserMemory.SecondaryUserMemory.FeatureSet3 & 0x02) == 0x02) &&
                    !CustomerLettersOK(motorUserMemory.SecondaryUserMemory as SecondaryUserMemoryEonC))
                {
                    DorsaTra.Modules.MotorProgram.BusinessLogic.MotorProgramService<DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory, SecondaryUserMemoryType4>.Logger.Log(LogTypes.File, LogLevels.Level1, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "MELVAVEL program is for a different customer than the motor being programmed.", null, string.Empty);
                    // Motor has a specific customer code - need to keep those people out
                    DisplayPopupErrorMessage(ErrorMessageCodes.MELVAVEL_PROGRAM_IS_FOR_A_DIFFERENT_CUSTOMER_THAN_THE_MOTOR_BEING_PROGRAMMED, string.Empty, null);
                    return false;
                }

                // Only customer entries whose program-map parameter has GUI_Customer Y are taken
                // from the program; other sEE values stay as read from the motor. Overrides are
                // patched in afterwards, so where both touch the same bytes the override's value
                // is the one kept.
                CopySelectPrimaryProgramDataMemoryToSecondary(motorUserMemory.SecondaryUserMemory, programMemoryData);
                SecondaryUserMemory.PatchOverridesIntoSecondary(motorUserMemory.SecondaryUserMemory, programMemoryData,
                    MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH);

                // From here secondaryMemory refers to the motor's sEE, so the stamps below land in
                // the image that is written; before this it referred to the program's secondary.
                secondaryMemory = motorUserMemory.SecondaryUserMemory as SecondaryUserMemoryEonC;
                // Same conversion rules as in MotorSpecificActionsAfterWrite: major and minor must
                // fit in a byte, build and revision are cast unchecked to ushort.
                Version version = DorsaTra.Common.Helpers.AssemblyHelper.AssemblyName.Version;
                secondaryMemory.DorsaTraVersionMajor = Convert.ToByte(version.Major);
                secondaryMemory.DorsaTraVersionMinor = Convert.ToByte(version.Minor);
                secondaryMemory.DorsaTraVersionRevision = (ushort)version.Revision;
                secondaryMemory.DorsaTraVersionBuild = (ushort)version.Build;

                // Embed user memory GUID to secondary memory
                secondaryMemory.Guid = programMemoryData.GUID_EE;
                secondaryMemory.CustomerLetters = LicenseProvider.CustomerID;

                // Base value 4 for the factory programmer and 3 otherwise, combined by bitwise OR
                // with the bits GetProgByInterfaceType returns; any returned bits that overlap 3
                // or 4 leave the value unchanged.
                byte programmedBy = SharedVariablesService.IsFactoryProgrammer
                    ? (byte)4
                    : (byte)3;
                programmedBy |= GetProgByInterfaceType();

                secondaryMemory.ByteValueAt("eeProgBy", programmedBy);

                // Checksum0 is recomputed after eeProgBy and the stamps are in place. The factory
                // step that follows masks eePassmarksNew with 0xDF, so 0x3F becomes 0x1F and 0x20
                // becomes 0x00 while other bits stay; checksum2 over the NFC section is recomputed
                // only after that edit.
                motorUserMemory.SecondaryUserMemory.RecalculateChecksum0();

                //For factory, mark the part as no longer factory new
                if (SharedVariablesService.IsFactoryProgrammer)
                    motorUserMemory.SecondaryUserMemory.ByteValueAt("eePassmarksNew",
                        (byte)(motorUserMemory.SecondaryUserMemory.ByteValueAt("eePassmarksNew") & 0xDF)); //Clears bit FactoryState (0x20)

                //Update checksum over the NFC section of secondary memory
                (motorUserMemory.SecondaryUserMemory as SecondaryUserMemoryEonC).RecalculateChecksum2();

                //at this point, secondaryMemory has been updated with checksums recalculated based on user-programmable parameters
                var newSecondaryData = motorUserMemory.SecondaryUserMemory.SEE;

                //Pull in all motor data into sections
                Array.Copy(newSecondaryData, sections[0].Address, sections[0].Data, 0, sections[0].Data.Length);
                // The gather reverses the earlier scatter: each block's buffer is refilled from
                // its own address in the patched SEE, so WriteTagData sends exactly the five
                // blocks that were read. Apart from the GUID written afterwards, sEE bytes outside
                // those blocks are not written over NFC.
                Array.Copy(newSecondaryData, sections[1].Address, sections[1].Data, 0, sections[1].Data.Length);
                Array.Copy(newSecondaryData, sections[2].Address, sections[2].Data, 0, sections[2].Data.Length);
                Array.Copy(newSecondaryData, sections[3].Address, sections[3].Data, 0, sections[3].Data.Length);
                Array.Copy(newSecondaryData, sections[4].Address, sections[4].Data, 0, sections[4].Data.Length);
                readTagResult = NfcCommManager.WriteTagData(sections);
                if (readTagResult != NfcCommManagerCodes.NO_ERROR_DETECTED)
                {
                    HandleNfcWriteError(readTagResult);
                    return false;
                }

                //Verify the sections sent to the tag
                var readBackSections = SetupNfcSections(secondaryMemory);
                // Fresh zero-filled buffers from a second SetupNfcSections call are read, so the
                // compare checks the tag's contents rather than the buffers that were just sent.
                readTagResult = NfcCommManager.ReadTagData(readBackSections);
                if (readTagResult != NfcCommManagerCodes.NO_ERROR_DETECTED)
                {
                    Logger.Error(LogTypes.File, CommonResource.MotorProgramModuleName,
                        "Could not read back data from the motor to verify the data written. Please retry the reprogramming.", "");

                    HandleNfcReadError(readTagResult);
                    return false;
                }

                // Byte-wise compare of each block with its read-back; the first mismatch returns
                // code 200 before the GUID is written, and the recovery file is kept.
                for (var i = 0; i < sections.Count; i++)
                {
                    if (!sections[i].Data.SequenceEqual(readBackSections[i].Data))
                    {
                        Logger.Error(LogTypes.File, CommonResource.MotorProgramModuleName,
                            "Could not verify the data written to the motor.", "");
                        NfcCommManager.AlertUser();
                        DisplayPopupErrorMessage(ErrorMessageCodes.Err_Msg_Code_200_Could_Not_Verify_The_Data_Written_To_The_Motor, string.Empty, null);
                        return false;
                    }
                }

                // The 16-byte GUID block at eeGUID_0 is written separately and only after the
                // block compare passed; the value is the program GUID stamped into the motor's sEE
                // above.
                var programUniqueIdentifierSection = new List<NfcDataSectionEntry>
                {
                    new NfcDataSectionEntry
                    {
                        Address = (uint)secondaryMemory.EEMap.OffsetOfParameter("eeGUID_0"),
                        Data = new byte[16]
                    }
                };
                // Guid.ToByteArray gives the .NET mixed-endian layout; LocateProgram rebuilds the
                // GUID from the same 16 bytes with new Guid(byte[]), which reverses it exactly.
                Array.Copy(secondaryMemory.GUID_EE.ToByteArray(), programUniqueIdentifierSection[0].Data,
                    programUniqueIdentifierSection[0].Data.Length);

                readTagResult = NfcCommManager.WriteTagData(programUniqueIdentifierSection);

                if (readTagResult != NfcCommManagerCodes.NO_ERROR_DETECTED)
                {
                    Logger.Error(LogTypes.File, CommonResource.MotorProgramModuleName,
                        "Could not write the program unique identifier.", "");
                    HandleNfcWriteError(readTagResult);
                    return false;
                }
                // Set only when every step including the GUID write succeeded; the finally block
                // deletes the recovery file only when this is true, so any failure leaves the file
                // in place for a later recovery.
                writeOperationSucceeded = true;
                memoryGuid = secondaryMemory.GUID_EE;
                //At this point, the motor is probably okay.  However, a power cycle will cause these values to change - we don't want that!
                //The FW will compare the secondary to the primary, see that the data doesn't match, and then overwrite the few bytes we just
                //changed.  While it would be best to shut off power to the motor here, since the user may opt to read back the motor
                //memory, we should leave them in the loop.
                NfcCommManager.InformUser();
                return true;
            }
            finally
            {
                // Cleanup and closing run on every exit once the try began, including early
                // returns and exceptions. Anything they or the file deletion throw is swallowed,
                // so it never replaces the method's return value or an exception already in
                // flight.
                try
                {
                    NfcCommManager.CleanupAfterProgramming();
                    NfcCommManager.CloseCommunication();
                    if (writeOperationSucceeded && File.Exists(recoveryFilePath))
                    {
                        File.Delete(recoveryFilePath);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Reads from the motor.
        /// </summary>
        public override bool ReadFromMotorNfc(UserMemory userMemory,
            out MotorReadCode readCode, bool enterRecoveryMode = true,
            Func<DataRecoveryInfo> recoveryCB = null)
        {
            // Reads the five NFC blocks into userMemory's sEE, rebuilds primary from them, repairs
            // a corrupt motor from a recovery file if the user agrees, then checks tool version
            // and customer letters and runs the after-read step. readCode is preset to Failed and
            // changes only when that step succeeds.
            readCode = MotorReadCode.Failed;
            if (IsSerialTypeInterface)
                // This function creates a wrong secondary user memory and as a result is not allowed for SB programmer.
                throw new NotImplementedException("ReadFromMotorNfc does not make sense for a new SB interface");
            // Control must be unlocked before the tag read; a failed unlock returns false with
            // only a log entry and no popup.
            var unlockControlResult = NfcCommManager.UnlockControl();
            if (unlockControlResult != NfcCommManagerCodes.NO_ERROR_DETECTED)
            {
                DorsaTra.Modules.MotorProgram.BusinessLogic.MotorProgramService<DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory, SecondaryUserMemoryType4>.Logger.Log(LogTypes.File,LogLevels.Level1, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Could not unlock control for the NFC read.", null, string.Empty);
                return false;
            }

            // Block addresses come from a fresh EE-mode secondary map rather than from userMemory,
            // so they do not depend on what the caller's memory holds.
            var sections = SetupNfcSections(GetSecondaryMemory(MemoryConstants.MEMORY_SECONDARY_READ_TYPE_EE));

            var readTagResult = NfcCommManager.ReadTagData(sections);
            if (readTagResult != NfcCommManagerCodes.NO_ERROR_DETECTED)
            {
                HandleNfcReadError(readTagResult);
                return false;
            }

            // Primary memory is refreshed from a default UserMemoryEonC's vEE before the tag data
            // is laid into sEE.
            userMemory.UpdateVEE(new UserMemoryEonC().VEE.ToArray(), 0, 0);
            Array.Copy(sections[0].Data, 0, userMemory.SecondaryUserMemory.SEE, sections[0].Address,
                sections[0].Data.Length); //Pull in all motor data
            Array.Copy(sections[1].Data, 0, userMemory.SecondaryUserMemory.SEE, sections[1].Address,
                sections[1].Data.Length); //Pull in all motor data
            Array.Copy(sections[2].Data, 0, userMemory.SecondaryUserMemory.SEE, sections[2].Address,
                sections[2].Data.Length); //Pull in all motor data
            Array.Copy(sections[3].Data, 0, userMemory.SecondaryUserMemory.SEE, sections[3].Address,
                sections[3].Data.Length); //Pull in all motor data
            Array.Copy(sections[4].Data, 0, userMemory.SecondaryUserMemory.SEE, sections[4].Address,
                sections[4].Data.Length); //Pull in all motor data

            // Same rebuild as the write path: special entries, then customer entries, move from
            // sEE into this memory's primary.
            CopySpecialEntryFromSecondaryToPrimary(userMemory, userMemory);

            CopySecondaryProgramDataMemoryToPrimary(userMemory, userMemory.SecondaryUserMemory);

            // A valid checksum0 skips recovery entirely. Otherwise the read needs at least one
            // .mot file in the recovery folder, a user confirmation and a loadable recovery file,
            // and the repaired image is written back to the tag before the read continues.
            if (!userMemory.SecondaryUserMemory.Checksum0_OK())
            {
                // Verify path:
                if (Directory.GetFiles(ApplicationSettingService.FilePaths.RecoveryFilePath, "*.mot").Length == 0)
                {
                    // With no .mot file at all there is nothing to recover from, so the read fails
                    // without asking the user. Directory.GetFiles throws
                    // DirectoryNotFoundException if the configured folder does not exist.
                    Logger.Error(LogTypes.File, CommonResource.MotorProgramModuleName,
                        "The motor we are attempting to read is corrupted and cannot be read from.", "");
                    return false;
                }

                string messageNotReadAbleMotorRecovering =
                    "The motor we are attempting to read is corrupted and cannot be read from.  Recovery may be possible." +
                    Environment.NewLine + Environment.NewLine +
                    "Click [Yes] to proceed with recovery or [No] to abort the operation." +
                    Environment.NewLine;

                if (!InteractivityService.ConfirmationDialog(messageNotReadAbleMotorRecovering,
                    "Proceed with Motor Recovery?"))
                {
                    Logger.Info(LogTypes.File, CommonResource.MotorProgramModuleName,
                        "The motor we are attempting to read is corrupted and the user did not proceed with recovery.",
                        "");
                    return false;
                }

                string recoveryFilename;
                // The recovery callback chooses the serial number; the file name it leads to is
                // not used further in this method.
                if (!ObtainRecoveryData(recoveryCB, userMemory,
                    out recoveryFilename))
                {
                    return false;
                }

                CopySpecialEntryFromPrimaryToSecondary(userMemory.SecondaryUserMemory, userMemory);
                CopyPrimaryProgramDataMemoryToSecondary(userMemory.SecondaryUserMemory, userMemory);
                // After the repair, sEE is made to agree with the recovered primary and all stored
                // checksums are recalculated before the five blocks are gathered and written back.
                userMemory.SecondaryUserMemory.RecalculateStoredChecksums();
                //at this point, secondaryMemory has been updated with checksums recalculated based on user-programmable parameters
                var newSecondaryData = userMemory.SecondaryUserMemory.SEE;
                //Pull in all motor data into sections
                Array.Copy(newSecondaryData, sections[0].Address, sections[0].Data, 0,
                    sections[0].Data.Length); //Pull in all motor data
                Array.Copy(newSecondaryData, sections[1].Address, sections[1].Data, 0,
                    sections[1].Data.Length); //Pull in all motor data
                Array.Copy(newSecondaryData, sections[2].Address, sections[2].Data, 0,
                    sections[2].Data.Length); //Pull in all motor data
                Array.Copy(newSecondaryData, sections[3].Address, sections[3].Data, 0,
                    sections[3].Data.Length); //Pull in all motor data
                Array.Copy(newSecondaryData, sections[4].Address, sections[4].Data, 0,
                    sections[4].Data.Length); //Pull in all motor data
                readTagResult = NfcCommManager.WriteTagData(sections);
                if (readTagResult != NfcCommManagerCodes.NO_ERROR_DETECTED)
                {
                    HandleNfcWriteError(readTagResult);
                    return false;
                }
            }

            byte minVerSupported;
            // A minVerSupported of 0 means the limit could not be read and gets its own message;
            // any other value is the minimum tool version and is placed into the newer-tool
            // message.
            if (!VerifyToolVersion(userMemory, out minVerSupported))
            {
                if (minVerSupported == 0)
                {
                    var msg =
                        "Could not read the tool rev limit data from the motor.  Motor read aborted.";
                    DorsaTra.Modules.MotorProgram.BusinessLogic.MotorProgramService<DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory, SecondaryUserMemoryType4>.Logger.Log(LogTypes.File, LogLevels.Level1, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        msg, null, string.Empty);
                    InteractivityService.ErrorDialog(msg, "Motor Read Aborted");
                    return false;
                }

                string msg2 = string.Format(CommonResource.Msg_ErrorNewerProgrammingToolRequired, minVerSupported);
                DorsaTra.Modules.MotorProgram.BusinessLogic.MotorProgramService<DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory, SecondaryUserMemoryType4>.Logger.Log(LogTypes.File,LogLevels.Level1, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    msg2, null, string.Empty);
                InteractivityService.ErrorDialog(msg2, "Motor Read Aborted");
                return false;
            }

            // Reads are blocked for non-internal licenses whenever the customer letters do not
            // match, regardless of FeatureSet3; writes check the letters only when FeatureSet3 bit
            // 0x02 is set.
            if (!LicenseProvider.IsInternalUse &&
                !CustomerLettersOK(userMemory.SecondaryUserMemory as SecondaryUserMemoryEonC))
            {
                var msg =
                    "You are not authorized to read the content of this program.";
                DorsaTra.Modules.MotorProgram.BusinessLogic.MotorProgramService<DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory, SecondaryUserMemoryType4>.Logger.Log(LogTypes.File,LogLevels.Level1, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    msg, null, string.Empty);
                InteractivityService.ErrorDialog(msg, "Motor Read Not Allowed");
                return false;
            }
            bool forceSerialDetect;
            // The returned value is the after-read result; readCode becomes Success only when the
            // step succeeds, and otherwise stays Failed.
            var success = MotorSpecificActionsAfterRead(userMemory, out forceSerialDetect);
            if (success) readCode = MotorReadCode.Success;
            return success;
        }

        /// <summary>
        /// Maps a failed tag write to a popup: NO_TAG_DETECTED gives code 480, every other code
        /// gives code 80. Both paths log to file and alert the user first; the caller returns false
        /// afterwards.
        /// </summary>
        private void HandleNfcWriteError(NfcCommManagerCodes code)
        {
            if (code == NfcCommManagerCodes.NO_TAG_DETECTED)
            {
                Logger.Error(LogTypes.File, CommonResource.MotorProgramModuleName,
                    "Could not detect a connected NFC device.", "");

                NfcCommManager.AlertUser();
                DisplayPopupErrorMessage(ErrorMessageCodes.Err_Msg_Code_480_No_Nfc_Device_Detected, string.Empty, null);
                return;
            }

            Logger.Error(LogTypes.File, CommonResource.MotorProgramModuleName,
                "Could not write data to the motor.  Ensure that the motor's NFC antenna is in the proximity of the NFC reader.", "");

            NfcCommManager.AlertUser();
            DisplayPopupErrorMessage(ErrorMessageCodes.Err_Msg_Code_80_Could_No_Write_Data_To_Motor, string.Empty, null);
        }

        /// <summary>
        /// Builds a new, unread secondary-memory object for the given read mode on each call; no
        /// motor communication happens here.
        /// </summary>
        private SecondaryUserMemoryEonC GetSecondaryMemory(
            SecondaryMemoryReadType readMode = MemoryConstants.MEMORY_SECONDARY_READ_TYPE_EE)
        {
            return new SecondaryUserMemoryEonC(MemoryMapHelper.GetSecondaryMemoryMap(), readMode);
        }

        /// <summary>
        /// Checks to see if this motor is allowed to run discrete commands
        /// </summary>
        private bool DiscreteApplicationTypeAllowed(UserMemory userMemoryMotor,
            EonCConfigurationModel configModel)
        {
            // Any mode other than DiscreteSpeeds is allowed without looking at the motor.
            if (configModel.OpMode != OperatingMode.DiscreteSpeeds) return true;
            // FeatureSet bit 0x02 clear allows discrete speeds: 0x05 & 0x02 = 0 passes, while 0x07
            // & 0x02 = 0x02 is refused and logged.
            if ((userMemoryMotor.SecondaryUserMemory.FeatureSet & 0x02) == 0x00) return true;
            Logger.Log(LogTypes.File,LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                "The connected motor does not support discrete speeds. Please connect a motor which supports discrete speeds or use a different application type before trying again.", null, string.Empty);
            return false;
        }

        #region EnsiteBase overrides

        /// <summary>
        /// Override copy primary data to secondary so that we only copy overrides
        /// </summary>
        private void CopyPrimaryProgramDataMemoryToSecondary(SecondaryUserMemory motorDataSecondary,
            UserMemory programMemoryData)
        {
            // Loads a fresh map from the mapping file on every call. Unlike
            // CopySelectPrimaryProgramDataMemoryToSecondary it copies every customer entry, with
            // no GUI_Customer filter.
            var tempSecondaryUserMemoryMap =
                new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>
                    , MemorySecondaryMemoryMapEntryBase>();
            tempSecondaryUserMemoryMap.Initialize(MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH);

            foreach (var row in tempSecondaryUserMemoryMap.MemoryMapDefinitions.CustomerEntries)
            {
                // Word, LongWord and Ascii entries copy with their own width; every other type is
                // copied as a single byte.
                switch (row.ParameterType)
                {
                    case MemoryDataType.Word:
                        motorDataSecondary.WordValueAt(row.SecondaryMemoryParameter,
                            programMemoryData.GetWordValueAt(row.MemoryParameter));
                        continue;
                    case MemoryDataType.LongWord:
                        motorDataSecondary.LongWordValueAt(row.SecondaryMemoryParameter,
                            programMemoryData.GetLongWordValueAt(row.MemoryParameter));
                        continue;
                    case MemoryDataType.Ascii:
                        motorDataSecondary.AsciiValueAt(row.SecondaryMemoryParameter,
                            programMemoryData.GetAsciiValueAt(row.MemoryParameter));
                        continue;
                    default:
                        motorDataSecondary.ByteValueAt(row.SecondaryMemoryParameter,
                            programMemoryData.GetByteValueAt(row.MemoryParameter));
                        continue;
                }
            }
        }

        /// <summary>
        /// Copies special memory entries need for field programming
        /// </summary>
        private void CopySpecialEntryFromPrimaryToSecondary(SecondaryUserMemory destinationMemory,
            UserMemory sourceMemory)
        {
            // Moves the map's special entries from a primary memory into a secondary; primary
            // offsets are resolved through sourceMemory's map, while secondary locations are named
            // by parameter.
            var map = new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>, MemorySecondaryMemoryMapEntryBase>();
            map.Initialize(MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH);

            foreach (var definition in map.MemoryMapDefinitions.SpecialEntries)
            {
                var primaryOffset = sourceMemory.Map.OffsetOfParameter(definition.MemoryParameter);

                switch (definition.ParameterType)
                {
                    case MemoryDataType.Word:
                        {
                            destinationMemory.WordValueAt(definition.SecondaryMemoryParameter,
                                sourceMemory.GetWordValueAt(primaryOffset));
                            break;
                        }

                    case MemoryDataType.LongWord:
                        {
                            destinationMemory.LongWordValueAt(definition.SecondaryMemoryParameter,
                                sourceMemory.GetLongWordValueAt(primaryOffset));
                            break;
                        }

                    // Ascii special entries are skipped here and in the reverse copy, so they do
                    // not move between memories in either direction.
                    case MemoryDataType.Ascii:
                        {
                            break;
                        }

                    default:
                        {
                            destinationMemory.ByteValueAt(definition.SecondaryMemoryParameter,
                                sourceMemory.GetByteValueAt(primaryOffset));
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Used when the motor's checksum is invalid. Asks the callback for recovery info, builds
        /// the file name from the nfc_ prefix and the chosen serial number, and loads that hex
        /// recovery file into userMemory's primary. Returns false on a user abort, an absent file
        /// or an invalid file, showing an error dialog for the last two.
        /// </summary>
        protected bool ObtainRecoveryData(Func<DataRecoveryInfo> recoveryCb, UserMemory userMemory, out string recoveryFilename)
        {
            // Set first so callers have a value on every return; once the path is built below it
            // stays set even when the method then returns false.
            recoveryFilename = string.Empty;
            Logger.Log(LogTypes.File, LogLevels.Level3, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "The data in the motor is corrupt. Attempting recovery.", null, string.Empty);

            // A null result means the user aborted; this is logged at a lower level and shows no
            // dialog.
            var recoveryInfo = MotorRecoveryGetRecoveryInfo(recoveryCb, "nfc_", userMemory);
            if (recoveryInfo == null)
            {
                Logger.Log(LogTypes.File,LogLevels.Level2, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "The recovery attempt was aborted by the user.", null, string.Empty);
                return false;
            }

            // Get the path...
            recoveryFilename = GetMotFilePath("nfc_" + recoveryInfo.SerialNumber);
            // Only the exact nfc_ name is tried; no other prefix or fallback file is looked up.
            if (!File.Exists(recoveryFilename))
            {
                string error = "The recovery attempt was not successful. Could not locate a recovery file for motor with serial number '" + recoveryInfo.SerialNumber + "'.";
                InteractivityService.ErrorDialog(error, CommonResource.Title_MotorRecoveryFailure);
                Logger.Log(LogTypes.File,LogLevels.Level1, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    error, null, string.Empty);
                return false;
            }

            bool invalid;
            userMemory.LoadFromMotorolaHexFile(recoveryFilename, out invalid);
            if (invalid)
            {
                string error = "The recovery attempt was not successful. The recovery file for motor with serial number '" + recoveryInfo.SerialNumber + "' is invalid.";
                InteractivityService.ErrorDialog(error, CommonResource.Title_MotorRecoveryFailure);
                Logger.Log(LogTypes.File,LogLevels.Level1, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    error, null, string.Empty);
                Logger.Log(LogTypes.Debug, LogLevels.Level1, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Motor recovery from existing file not possible. The recovery file is empty for motor with serial number '" + recoveryInfo.SerialNumber + "'", null, string.Empty);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Override copy secondary to primary so that we only copy overrides
        /// </summary>
        private void CopySecondaryProgramDataMemoryToPrimary(UserMemory programMemoryData,
            SecondaryUserMemory motorDataSecondary)
        {
            // Mirror of CopyPrimaryProgramDataMemoryToSecondary: every customer entry is read from
            // sEE by its secondary name and written into primary by its primary name, with the
            // same width rules and no GUI_Customer filter.
            var tempSecondaryUserMemoryMap =
                new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>, MemorySecondaryMemoryMapEntryBase>();
            tempSecondaryUserMemoryMap.Initialize(MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH);

            foreach (var definition in tempSecondaryUserMemoryMap.MemoryMapDefinitions.CustomerEntries)
            {
                switch (definition.ParameterType)
                {
                    case MemoryDataType.Word:
                        programMemoryData.UpdateWordValueAt(definition.MemoryParameter,
                            motorDataSecondary.WordValueAt(definition.SecondaryMemoryParameter));
                        continue;
                    case MemoryDataType.LongWord:
                        programMemoryData.UpdateLongWordValueAt(definition.MemoryParameter,
                            motorDataSecondary.LongWordValueAt(definition.SecondaryMemoryParameter));
                        continue;
                    case MemoryDataType.Ascii:
                        programMemoryData.UpdateAsciiValueAt(definition.MemoryParameter,
                            motorDataSecondary.AsciiValueAt(definition.SecondaryMemoryParameter));
                        continue;
                    default:
                        programMemoryData.UpdateByteValueAt(definition.MemoryParameter,
                            motorDataSecondary.ByteValueAt(definition.SecondaryMemoryParameter));
                        continue;
                }
            }
        }

        /// <summary>
        /// Copies special memory entries need for field programming
        /// </summary>
        private void CopySpecialEntryFromSecondaryToPrimary(UserMemory destinationMemory, UserMemory sourceMemory)
        {
            // Reverse of the special-entry copy above. Offsets come from sourceMemory's map, so
            // destination and source must share a layout; every caller here passes the same object
            // for both.
            var map = new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>, MemorySecondaryMemoryMapEntryBase>();
            map.Initialize(MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH);

            var secondaryMemory = sourceMemory.SecondaryUserMemory;

            foreach (var definition in map.MemoryMapDefinitions.SpecialEntries)
            {
                var primaryOffset = sourceMemory.Map.OffsetOfParameter(definition.MemoryParameter);

                switch (definition.ParameterType)
                {
                    case MemoryDataType.Word:
                        {
                            destinationMemory.UpdateWordValueAt(primaryOffset,
                                secondaryMemory.WordValueAt(definition.SecondaryMemoryParameter));
                            break;
                        }

                    case MemoryDataType.LongWord:
                        {
                            destinationMemory.UpdateLongWordValueAt(primaryOffset,
                                secondaryMemory.LongWordValueAt(definition.SecondaryMemoryParameter));
                            break;
                        }

                    case MemoryDataType.Ascii:
                        {
                            break;
                        }

                    default:
                        {
                            destinationMemory.UpdateByteValueAt(primaryOffset,
                                secondaryMemory.ByteValueAt(definition.SecondaryMemoryParameter));
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Same mapping as HandleNfcWriteError for an absent tag (code 480); any other read failure
        /// shows code 50.
        /// </summary>
        private void HandleNfcReadError(NfcCommManagerCodes code)
        {
            if (code == NfcCommManagerCodes.NO_TAG_DETECTED)
            {
                Logger.Error(LogTypes.File, CommonResource.MotorProgramModuleName,
                    "Could not detect a connected NFC device.", "");

                NfcCommManager.AlertUser();
                DisplayPopupErrorMessage(ErrorMessageCodes.Err_Msg_Code_480_No_Nfc_Device_Detected, string.Empty, null);
                return;
            }

            Logger.Error(LogTypes.File, CommonResource.MotorProgramModuleName,
                "Could not read data from the motor.  Ensure that the motor's NFC antenna is in the proximity of the NFC reader.", "");

            NfcCommManager.AlertUser();
            DisplayPopupErrorMessage(ErrorMessageCodes.Err_Msg_Code_50_Could_Not_Read_Data_From_Motor, string.Empty, null);
        }

        /// <summary>
        /// Builds five zero-filled blocks: three consecutive 32-byte blocks starting at eeSpd0, 32
        /// bytes at eeIzRec1 and 16 bytes at eeFreq_cmp0. With eeSpd0 at offset 0x40, the first
        /// three start at 0x40, 0x60 and 0x80 and cover 96 bytes. Each call returns new buffers,
        /// which lets one set be written while another receives the read-back.
        /// </summary>
        private List<NfcDataSectionEntry> SetupNfcSections(
            SecondaryUserMemory secondaryMemory)
        {
            var sections = new List<NfcDataSectionEntry>();

            sections.AddRange(new[]
            {
                new NfcDataSectionEntry
                {
                    Address = (uint) secondaryMemory.EEMap.OffsetOfParameter("eeSpd0"),
                    Data = new byte[32]
                },

                new NfcDataSectionEntry
                {
                    Address = (uint) (secondaryMemory.EEMap.OffsetOfParameter("eeSpd0") + 32),
                    Data = new byte[32]
                },

                new NfcDataSectionEntry
                {
                    Address = (uint) (secondaryMemory.EEMap.OffsetOfParameter("eeSpd0") + 64),
                    Data = new byte[32]
                },

                new NfcDataSectionEntry
                {
                    Address = (uint) secondaryMemory.EEMap.OffsetOfParameter("eeIzRec1"),
                    Data = new byte[32]
                },

                new NfcDataSectionEntry
                {
                    Address = (uint) secondaryMemory.EEMap.OffsetOfParameter("eeFreq_cmp0"),
                    Data = new byte[16]
                }
            });

            return sections;
        }

        /// <summary>
        /// Reports a failed presence probe with the same messages and codes as a failed read: 480
        /// for no tag, 50 otherwise.
        /// </summary>
        private void HandleNfcTagPresenceError(NfcCommManagerCodes code)
        {
            if (code == NfcCommManagerCodes.NO_TAG_DETECTED)
            {
                Logger.Error(LogTypes.File, CommonResource.MotorProgramModuleName,
                    "Could not detect a connected NFC device.", "");

                NfcCommManager.AlertUser();
                DisplayPopupErrorMessage(ErrorMessageCodes.Err_Msg_Code_480_No_Nfc_Device_Detected, string.Empty, null);
                return;
            }

            Logger.Error(LogTypes.File, CommonResource.MotorProgramModuleName,
                "Could not read data from the motor.  Ensure that the motor's NFC antenna is in the proximity of the NFC reader.", "");

            NfcCommManager.AlertUser();
            DisplayPopupErrorMessage(ErrorMessageCodes.Err_Msg_Code_50_Could_Not_Read_Data_From_Motor, string.Empty, null);
        }

        /// <summary>
        /// Four zero-filled bytes at eeSerNum; the serial-number reader fills them and assembles
        /// them least significant byte first.
        /// </summary>
        private NfcDataSectionEntry SetupNfcSerialNumberSection(SecondaryUserMemory secondaryMemory)
        {
            var data = new NfcDataSectionEntry
            {
                Address = (uint)secondaryMemory.EEMap.OffsetOfParameter("eeSerNum"),
                Data = new byte[4]
            };
            return data;
        }

        /// <summary>
        /// Serial-path stage 2: writes the production area of the given sEE image, reads it back
        /// and checks its checksum. The first failure in a run shows a cable dialog and retries
        /// once; when an earlier stage already prompted, a failure returns false straight away.
        /// </summary>
        private bool UpdateSecondaryMemoryProductionArea(SecondaryUserMemory secondaryUserMemory, ref bool userPrompted)
        {
            //Production data
            //
            //  This data section contains the secondary memory data related to production.
            var secondaryMemoryProduction = new SecondaryUserMemoryEonC(MemoryMapHelper.GetSecondaryMemoryMap(),
                MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NVRAM);
            var offsetLow = secondaryMemoryProduction.UserMemoryStartingOffsetLow;
            var offsetHigh = secondaryMemoryProduction.UserMemoryStartingOffsetHigh;
            // Length is the production area's byte count plus 22, the same extra the read-back
            // below passes: with 40 bytes the write covers 62. The Int16 cast gives the length
            // type WriteSecondaryUserMemory takes.
            var length = (Int16)(secondaryMemoryProduction.UserMemoryBytesToReadWrite + 22);

            // Selects the chunk of data identified by EE_PRODUCTION in the memory map
            int address = (offsetHigh << 8) + offsetLow;
            // The address is the high byte shifted left 8 plus the low byte: high 0x01 and low
            // 0x20 give 0x120, which is 288. Skip and Take return fewer bytes, without throwing,
            // if SEE ends before address plus length.
            byte[] dataSeeMotor = secondaryUserMemory.SEE.Skip(address).Take(length).ToArray();
            if (!CommManager.WriteSecondaryUserMemory(offsetLow, offsetHigh, length, dataSeeMotor))
            {
                Logger.Log(LogTypes.File, LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Failed to write production data to the motor.", null, string.Empty);
                // Only the write failure sets userPrompted; the read-back and checksum failures
                // below retry once while it is still false but do not set it.
                if (!userPrompted)
                {
                    InteractivityService.ErrorDialog(CommonResource.Msg_CableCheckWrite, CommonResource.Title_MotorWriteFailure);
                    userPrompted = true;
                }
                else
                {
                    Logger.Log(LogTypes.File, LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Failed to write the data to the motor.",
                        null, string.Empty);
                    return false;
                }

                if (!CommManager.WriteSecondaryUserMemory(offsetLow, offsetHigh, length, dataSeeMotor))
                {
                    return false;
                }
            }

            // Read back after writing the data - don't want to make any storage assumptions
            var secondaryUserMemoryProduction =
                GetMotorSecondaryMemory<SecondaryUserMemoryEonC>(22, MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NVRAM);
            // A null read-back means the data could not be read; with no earlier prompt the user
            // is asked to check the cable and one more read is tried.
            if (secondaryUserMemoryProduction == null)
            {
                Logger.Log(LogTypes.Debug, LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Could not read sEE production after write.", null, string.Empty);
                if (!userPrompted)
                {
                    InteractivityService.ErrorDialog(CommonResource.Msg_CableCheckReadBack, CommonResource.Title_DataVerificationFailure);
                    secondaryUserMemoryProduction =
                        GetMotorSecondaryMemory<SecondaryUserMemoryEonC>(22,
                            MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NVRAM);
                    if (secondaryUserMemoryProduction == null)
                    {
                        Logger.Log(LogTypes.File, LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                            "Failed to verify the data was written to the motor successfully.", null, string.Empty);
                        return false;
                    }
                }
                else
                {
                    Logger.Log(LogTypes.File, LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Failed to verify the data was written to the motor successfully.", null, string.Empty);
                    return false;
                }
            }

            // The checksum covers only the first UserMemoryBytesToReadWrite bytes of the
            // read-back, not the extra 22.
            if (
                !IntegrityVerificationService.IsChecksumValid(secondaryUserMemoryProduction.SEE.Take(secondaryUserMemoryProduction.UserMemoryBytesToReadWrite)
                    .ToArray()))
            {
                if (!userPrompted)
                {
                    InteractivityService.ErrorDialog(CommonResource.Msg_CableCheckVerify, CommonResource.Title_DataVerificationFailure);
                    // Read back after writing the data - don't want to make any storage assumptions
                    secondaryUserMemoryProduction =
                        GetMotorSecondaryMemory<SecondaryUserMemoryEonC>(
                            MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NVRAM);
                    if (secondaryUserMemoryProduction != null)
                    {
                        if (
                            !IntegrityVerificationService.IsChecksumValid(
                                secondaryUserMemoryProduction.SEE.Take(
                                        secondaryUserMemoryProduction.UserMemoryBytesToReadWrite)
                                    .ToArray()))
                        {
                            Logger.Log(LogTypes.File, LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                                "Failed to verify the data was written to the motor successfully.", null, string.Empty);
                            return false;
                        }
                    }
                    else
                    {
                        Logger.Log(LogTypes.File, LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                            "Failed to read secondary memory (production) after re-write due to failure.", null, string.Empty);
                        return false;
                    }
                }
                else
                {
                    Logger.Log(LogTypes.File, LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Failed to verify the data was written to the motor successfully.", null, string.Empty);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Serial-path write of a complete sEE image in four ordered stages: NFC area, production
        /// area, tool-version fields, GUID. Each stage runs only if the previous one returned true,
        /// and the first false ends the method with false, leaving later areas unwritten.
        /// </summary>
        protected virtual bool WriteAndVerifySecondaryUserMemoryToMotor(SecondaryUserMemory secondaryUserMemory)
        {
            // Recalculate all checksums
            secondaryUserMemory.RecalculateStoredChecksums();
            // Stored checksum0 is set from the calculated value after the general recalculation;
            // Convert.ToUInt16 throws OverflowException if the calculated value is negative or
            // above 65535.
            secondaryUserMemory.StoredChecksum0 = Convert.ToUInt16(secondaryUserMemory.CalculatedChecksum0());

            // One flag for all four stages: after any stage has shown its cable dialog, later
            // stages fail on their first error instead of prompting and retrying again.
            bool userPrompted = false;

            //1 - Write NFC
            Logger.Log(LogTypes.Debug, LogLevels.Level3, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                "Update+verify NFC section in secondary.", null, string.Empty);
            if (UpdateSecondaryMemoryNfcArea(secondaryUserMemory, ref userPrompted))
            {
                //2  - write production 
                Logger.Log(LogTypes.Debug, LogLevels.Level3, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Update+verify production area in secondary.", null, string.Empty);
                if (UpdateSecondaryMemoryProductionArea(secondaryUserMemory, ref userPrompted))
                {
                    //3 - write tool version fields
                    Logger.Log(LogTypes.Debug, LogLevels.Level3, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Update TB/FP version in secondary.", null, string.Empty);
                    if (UpdateSecondaryMemoryToolboxVersion(secondaryUserMemory, ref userPrompted))
                    {
                        //4 - write GUID 

                        Logger.Log(LogTypes.Debug, LogLevels.Level3, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                            "Update GUID in secondary.", null, string.Empty);
                        return UpdateSecondaryMemoryGuid(secondaryUserMemory, ref userPrompted);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes length bytes of the sEE image starting at the named parameter's offset, with no
        /// read-back. On the first failure in a run it prompts and retries once; if already
        /// prompted, or if the retry fails, it shows the write-failure dialog and returns false.
        /// </summary>
        private bool UpdateSecondaryMemorySection(SecondaryUserMemory secondaryUserMemory, string paramName,
            short length, string errorMsg, ref bool userPrompted)
        {
            var offset = (short)secondaryUserMemory.EEMap.OffsetOfParameter(paramName);
            var data = secondaryUserMemory.SEE.Skip(offset).Take(length).ToArray();
            // The offset is split into a low and a high byte: 0x01A4 gives low 0xA4 and high 0x01.
            if (!CommManager.WriteSecondaryUserMemory((byte)offset, (byte)((offset >> 8) & 0xff), length, data))
            {
                Logger.Log(LogTypes.File, LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, errorMsg, null, string.Empty);
                if (!userPrompted)
                {
                    InteractivityService.ErrorDialog(CommonResource.Msg_CableCheckWrite, CommonResource.Title_MotorWriteFailure);
                    userPrompted = true;
                }
                else
                {
                    Logger.Log(LogTypes.File, LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, errorMsg, null, string.Empty);
                    InteractivityService.ErrorDialog(CommonResource.Msg_ApplicationDataWriteFailure, CommonResource.Title_MotorWriteFailure);
                    return false;
                }

                if (!CommManager.WriteSecondaryUserMemory((byte)offset, (byte)((offset >> 8) & 0xff), length, data))
                {
                    InteractivityService.ErrorDialog(CommonResource.Msg_ApplicationDataWriteFailure, CommonResource.Title_MotorWriteFailure);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Stage 4: writes the 16-byte GUID at eeGUID_0, the same bytes the NFC path writes and
        /// LocateProgram reads.
        /// </summary>
        private bool UpdateSecondaryMemoryGuid(SecondaryUserMemory secondaryUserMemory, ref bool userPrompted)
        {
            return UpdateSecondaryMemorySection(secondaryUserMemory, "eeGUID_0", 16,
                "Failed to write guid to the motor.", ref userPrompted);
        }

        /// <summary>
        /// Stage 3: writes 6 bytes from eeTB_ver_major, the total width of the byte, byte, ushort
        /// and ushort version stamps set earlier (1 + 1 + 2 + 2).
        /// </summary>
        private bool UpdateSecondaryMemoryToolboxVersion(SecondaryUserMemory secondaryUserMemory, ref bool userPrompted)
        {
            return UpdateSecondaryMemorySection(secondaryUserMemory, "eeTB_ver_major",
                6,
                "Failed to write tool version to motor.", ref userPrompted);
        }

        /// <summary>
        /// Stage 1: writes the NFC area of the sEE image, reads it back and checks its checksum.
        /// Being the first stage, a write failure always shows the cable dialog, sets userPrompted
        /// and retries once, so any later verification failure in this or a following stage returns
        /// false without another prompt.
        /// </summary>
        private bool UpdateSecondaryMemoryNfcArea(SecondaryUserMemory secondaryUserMemory, ref bool userPrompted)
        {
            //NFC Data
            //
            //  This data section contains sEE_NFC
            var secondaryMemory = new SecondaryUserMemoryEonC(MemoryMapHelper.GetSecondaryMemoryMap(),
                MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NFC);
            var offsetLow = secondaryMemory.UserMemoryStartingOffsetLow;
            var offsetHigh = secondaryMemory.UserMemoryStartingOffsetHigh;
            // No extra bytes here, unlike the production area's plus 22.
            var length = secondaryMemory.UserMemoryBytesToReadWrite;

            int address = (offsetHigh << 8) + offsetLow;
            byte[] dataSeeMotor = secondaryUserMemory.SEE.Skip(address).Take(length).ToArray();
            if (!CommManager.WriteSecondaryUserMemory(offsetLow, offsetHigh, length, dataSeeMotor))
            {
                Logger.Log(LogTypes.Debug, LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Write of sEE NFC failed. Trying again", null, string.Empty);
                // User might have just programmed the motor for the FIRST TIME, and therefore did not know the cable wasn't 
                // plugged into the motor.  This is the most likely cause of a write error.
                InteractivityService.ErrorDialog(CommonResource.Msg_CableCheckWrite, CommonResource.Title_MotorWriteFailure);
                userPrompted = true;

                if (!CommManager.WriteSecondaryUserMemory(offsetLow, offsetHigh, length, dataSeeMotor))
                {
                    Logger.Log(LogTypes.File, LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Failed to write the data to the motor.",
                        null, string.Empty);
                    InteractivityService.ErrorDialog(CommonResource.Msg_ApplicationDataWriteFailure, CommonResource.Title_MotorWriteFailure);
                    return false;
                }
            }

            // Read back the sEE after writing to the motor - don't want to make too many assumptions about internal storage layout
            var secondaryUserMemoryNfc =
                GetMotorSecondaryMemory<SecondaryUserMemoryEonC>(
                    MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NFC);
            // A failed read-back gets one more read only when no write retry happened; otherwise
            // the stage ends with the verification-failure dialog.
            if (secondaryUserMemoryNfc == null)
            {
                Logger.Log(LogTypes.Debug, LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Could not read sEE NFC after write.", null, string.Empty);
                // Something unexpected happened - maybe the user disconnected the cable _after_ the write, but before we could read the data.
                if (!userPrompted)
                {
                    InteractivityService.ErrorDialog(CommonResource.Msg_CableCheckReadBack, CommonResource.Title_DataVerificationFailure);
                    secondaryUserMemoryNfc =
                        GetMotorSecondaryMemory<SecondaryUserMemoryEonC>(
                            MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NFC);
                    if (secondaryUserMemoryNfc == null)
                    {
                        Logger.Log(LogTypes.File, LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                            "Failed to verify the data was written to the motor successfully.", null, string.Empty);
                        InteractivityService.ErrorDialog(CommonResource.Msg_DataVerificationFailure, CommonResource.Title_DataVerificationFailure);
                        return false;
                    }
                }
                else
                {
                    Logger.Log(LogTypes.File, LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Failed to verify the data was written to the motor successfully.", null, string.Empty);
                    InteractivityService.ErrorDialog(CommonResource.Msg_DataVerificationFailure, CommonResource.Title_DataVerificationFailure);
                    return false;
                }
            }

            // Perform a checksum validation - if this fails, the user will be prompted
            // to re-write the motor.  It would probably be easier for them to just 
            // cycle programs or re-enter the screen.
            if (
                !IntegrityVerificationService.IsChecksumValid(secondaryUserMemoryNfc.SEE.Take(secondaryUserMemoryNfc.UserMemoryBytesToReadWrite)
                    .ToArray()))
            {
                if (!userPrompted)
                {
                    InteractivityService.ErrorDialog(CommonResource.Msg_CableCheckVerify, CommonResource.Title_DataVerificationFailure);
                    // Read back after writing the data - don't want to make any storage assumptions
                    secondaryUserMemoryNfc =
                        GetMotorSecondaryMemory<SecondaryUserMemoryEonC>(
                            MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NFC);
                    if (secondaryUserMemoryNfc != null)
                    {
                        if (
                            !IntegrityVerificationService.IsChecksumValid(
                                secondaryUserMemoryNfc.SEE.Take(
                                        secondaryUserMemoryNfc.UserMemoryBytesToReadWrite)
                                    .ToArray()))
                        {
                            Logger.Log(LogTypes.File, LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                                "Failed to verify the data was written to the motor successfully.", null, string.Empty);
                            InteractivityService.ErrorDialog(CommonResource.Msg_DataVerificationFailure, CommonResource.Title_DataVerificationFailure);
                            return false;
                        }
                    }
                    else
                    {
                        Logger.Log(LogTypes.File, LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                            "Failed to read secondary memory (NFC) after re-write due to failure.", null, string.Empty);
                        return false;
                    }
                }
                else
                {
                    Logger.Log(LogTypes.File, LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Failed to verify the data was written to the motor successfully.", null, string.Empty);
                    InteractivityService.ErrorDialog(CommonResource.Msg_DataVerificationFailure, CommonResource.Title_DataVerificationFailure);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the secondary memory from the motor
        /// </summary>
        /// <param name="currentMotorSecondaryMemory"></param>
        /// <param name="overridesPresent">whther we're reading overrides</param>
        /// <param name="sEENFCInvalidChecksum"></param>
        private byte[] ReadSecondaryMemory(SecondaryUserMemory currentMotorSecondaryMemory, bool overridesPresent,
            out bool sEENFCInvalidChecksum)
        {
            // Returns the bytes of the NFC area, or null on a read failure, and reports through
            // the out flag whether their checksum is invalid. Without overrides it reads the
            // NFC-mode secondary and copies its first UserMemoryBytesToReadWrite bytes; with
            // overrides it reads the caller's range through CommManager and checks only the
            // NFC-length prefix.
            byte[] seeSectionDataBytes = null;
            var errorMessage = string.Empty;
            sEENFCInvalidChecksum = false;

            if (!overridesPresent)
            {
                var secondaryMemoryNfc = GetMotorSecondaryMemory<SecondaryUserMemoryEonC>(
                    MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NFC);
                if (secondaryMemoryNfc == null)
                {
                    Logger.Log(LogTypes.File, LogLevels.Level1, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Failed to read data from memory in order to make the update.", null, string.Empty);
                    return null;
                }

                // The checksum is checked over exactly the bytes that are returned.
                sEENFCInvalidChecksum =
                    !IntegrityVerificationService.IsChecksumValid(secondaryMemoryNfc.SEE.Take(
                        secondaryMemoryNfc.UserMemoryBytesToReadWrite).ToArray());

                seeSectionDataBytes = new byte[secondaryMemoryNfc.UserMemoryBytesToReadWrite];
                Array.Copy(secondaryMemoryNfc.SEE, seeSectionDataBytes, seeSectionDataBytes.Length);
            }
            else
            {
                string readResponse = null;
                short length = 0;

                bool readSuccessful = CommManager.ReadSecondaryUserMemory(currentMotorSecondaryMemory.UserMemoryStartingOffsetLow,
                    currentMotorSecondaryMemory.UserMemoryStartingOffsetHigh,
                    currentMotorSecondaryMemory.UserMemoryBytesToReadWrite, out seeSectionDataBytes, out readResponse,
                    out length, ref errorMessage);
                
                if (!readSuccessful)
                {
                    DorsaTra.Modules.MotorProgram.BusinessLogic.MotorProgramService<DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory, SecondaryUserMemoryType4>.Logger.Log(LogTypes.File,LogLevels.Level1, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.Msg_ErrorWritingDataToMotor, null, string.Empty);
                    DorsaTra.Modules.MotorProgram.BusinessLogic.MotorProgramService<DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory, SecondaryUserMemoryType4>.Logger.Log(LogTypes.Debug,LogLevels.Level1, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Error reading data from motor secondary memory, " + errorMessage + ".", null, string.Empty);
                    return null;
                }

                // The prefix length comes from a fresh NFC-mode secondary, so the check covers the
                // NFC area even when the range read is longer.
                sEENFCInvalidChecksum = !IntegrityVerificationService.IsChecksumValid(seeSectionDataBytes.Take(
                    new SecondaryUserMemoryEonC(MemoryMapHelper.GetSecondaryMemoryMap(),
                        MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NFC)
                        .UserMemoryBytesToReadWrite).ToArray());
            }

            return seeSectionDataBytes;
        }

        #region MotorProgram logic

        /// <summary>
        /// Merges the motor's current sEE into currentMotorSecondaryMemory: the NFC area, after at
        /// most one firmware rebuild if its checksum is invalid, then the production area plus 22
        /// bytes, and finally overlays the new program's GUI_Customer entries. Returns false if
        /// either area cannot be read; the caller writes the result back afterwards.
        /// </summary>
        protected bool ReadMotorSecondaryMemoryAndUpdateByUserMemory(SecondaryUserMemory currentMotorSecondaryMemory,
            UserMemory newUserMemory, bool hasOverrides)
        {
            byte[] seeSectionDataBytes;
            bool sEENFCInvalidChecksum;
            seeSectionDataBytes = ReadSecondaryMemory(currentMotorSecondaryMemory, false, out sEENFCInvalidChecksum);
            if (seeSectionDataBytes == null)
            {
                Logger.Log(LogTypes.File,LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Could not read data from the secondary memory. Please double-check your motor connection and try again.", null, string.Empty);
                return false;
            }

            // One rebuild attempt: the firmware is asked to copy vEE into the sEE NFC area and the
            // area is read again.
            if (sEENFCInvalidChecksum)
            {
                Logger.Log(LogTypes.Debug,LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "sEE NFC checksum is invalid. Asking the FW to copy vEE to sEE NFC.", null, string.Empty);

                CommManager.CopyvEETosEENfc();

                seeSectionDataBytes = ReadSecondaryMemory(currentMotorSecondaryMemory, false, out sEENFCInvalidChecksum);
                if (seeSectionDataBytes == null)
                {
                    Logger.Log(LogTypes.File,LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Could not read data from the secondary memory. Please double-check your motor connection and try again.", null, string.Empty);
                    return false;
                }
            }

            var map =
                new MemorySecondaryMemoryMap
                    <MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>,
                        MemorySecondaryMemoryMapEntryBase>();
            map.Initialize(MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH);

            SecondaryUserMemoryEonC secondaryMemory =
                new SecondaryUserMemoryEonC(MemoryMapHelper.GetSecondaryMemoryMap(),
                    MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NFC);
            // NFC bytes are placed at the NFC area's address, high byte times 256 plus low byte,
            // for UserMemoryBytesToReadWrite bytes.
            int address = (secondaryMemory.UserMemoryStartingOffsetHigh << 8) +
                          secondaryMemory.UserMemoryStartingOffsetLow;
            currentMotorSecondaryMemory.UpdateEE(seeSectionDataBytes, address,
                secondaryMemory.UserMemoryBytesToReadWrite);

            //only read production data as we can't overwrite any overrides located in production data. 
            var secondaryUserMemoryProduction = GetMotorSecondaryMemory<SecondaryUserMemoryEonC>(22,
                MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NVRAM);
            // The production read is tried first with the 22 extra bytes and, if that fails, once
            // more without them; only if both fail does the method return false.
            if (secondaryUserMemoryProduction == null)
                secondaryUserMemoryProduction = GetMotorSecondaryMemory<SecondaryUserMemoryEonC>(
                    MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NVRAM);

            if (secondaryUserMemoryProduction == null)
            {
                Logger.Log(LogTypes.File,LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Could not read the production area of the secondary memory.", null, string.Empty);
                return false;
            }

            int address2 = (secondaryUserMemoryProduction.UserMemoryStartingOffsetHigh << 8) +
                           secondaryUserMemoryProduction.UserMemoryStartingOffsetLow;
            // Copies the production area and the 22 bytes after it, matching the length the
            // production stage writes back.
            currentMotorSecondaryMemory.UpdateEE(secondaryUserMemoryProduction.SEE, address2,
                secondaryUserMemoryProduction.UserMemoryBytesToReadWrite + 22);

            //Copy the new program's data to the motor's memory (disregard motor overrides)
            CopySelectPrimaryProgramDataMemoryToSecondary(currentMotorSecondaryMemory, newUserMemory);
            return true;
        }

        /// <summary>
        /// Factory used where the base needs a secondary object; always the EonC type built from
        /// the shared secondary map.
        /// </summary>
        protected override SecondaryUserMemory CreateSecondaryUserMemory(SecondaryMemoryReadType readMode)
        {
            return new SecondaryUserMemoryEonC(MemoryMapHelper.GetSecondaryMemoryMap(), readMode);
        }

        /// <summary>
        /// Copies customer entries from the program into sEE, but only those whose program-map
        /// parameter has GUI_Customer equal to Y, compared without regard to case; other entries
        /// keep the motor's values. Entries are written by secondary parameter name and read by
        /// primary parameter name.
        /// </summary>
        private void CopySelectPrimaryProgramDataMemoryToSecondary(SecondaryUserMemory motorDataSecondary,
            UserMemory programMemoryData)
        {
            var tempSecondaryUserMemoryMap =
                new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>
                    , MemorySecondaryMemoryMapEntryBase>();
            tempSecondaryUserMemoryMap.Initialize(MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH);

            foreach (var row in tempSecondaryUserMemoryMap.MemoryMapDefinitions.CustomerEntries)
            {
                var primaryMemoryOffset = programMemoryData.Map.OffsetOfParameter(row.MemoryParameter);
                if (!programMemoryData.Map.ParameterAtOffset(primaryMemoryOffset)
                    .GUI_Customer.Equals("Y", StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }

                // The Word, LongWord and Ascii cases continue to the next entry after writing; any
                // other type leaves the switch and is written as one byte below.
                switch (row.ParameterType)
                {
                    case MemoryDataType.Word:
                        motorDataSecondary.WordValueAt(row.SecondaryMemoryParameter,
                            programMemoryData.GetWordValueAt(row.MemoryParameter));
                        continue;
                    case MemoryDataType.LongWord:
                        motorDataSecondary.LongWordValueAt(row.SecondaryMemoryParameter,
                            programMemoryData.GetLongWordValueAt(row.MemoryParameter));
                        continue;
                    case MemoryDataType.Ascii:
                        motorDataSecondary.AsciiValueAt(row.SecondaryMemoryParameter,
                            programMemoryData.GetAsciiValueAt(row.MemoryParameter));
                        continue;
                }

                motorDataSecondary.ByteValueAt(row.SecondaryMemoryParameter,
                    programMemoryData.GetByteValueAt(row.MemoryParameter));
            }
        }

        /// <summary>
        /// Wraps the raw bytes in this motor's user-memory type; the NFC write uses it to build the
        /// motor image from the program's vEE.
        /// </summary>
        public override UserMemory CreateUserMemory(byte[] memoryData)
        {
            return new UserMemoryEonC(memoryData);
        }

        /// <summary>
        /// Runs the cable test in both directions.
        /// </summary>
        /// <returns>true if the pc's reported by the motor are all 11</returns>
        public override bool RunCableTest(out string message)
        {
            message = string.Empty;
            byte pc1Status, pc2Status;
            // A transport failure returns false with an empty message. On success both status
            // bytes must have their top two bits set: 0xC3 & 0xC0 = 0xC0 passes, while 0x80 & 0xC0
            // = 0x80 fails.
            if (CommManager.RunCableTestBothDirections(out pc1Status, out pc2Status) != CommManagerCode.SUCCESS)
            {
                return false;
            }

            //We need to check that both motor sides are reporting 11.
            return (pc1Status & 0xc0) == 0xc0 && (pc2Status & 0xc0) == 0xc0;
        }

        public override bool RunExpressCableTest(out string message)
        {
            message = string.Empty;
            byte pc1status, pc2status;
            var res = CommManager.RunExpressCableTestBothDirections(out pc1status,
                out pc2status);
            if (res != CommManagerCode.SUCCESS)
            {
                // Unlike RunCableTest, a transport failure reports its result code name in
                // message; a status failure still leaves message empty.
                message = res.ToString();
                return false;
            }

            return (pc1status & 0xc0) == 0xc0 && (pc2status & 0xc0) == 0xc0;
        }

        /// <summary>
        /// Loads the program from the application file, decodes it and formats name, horsepower,
        /// operating mode and, except for D_Start, rotation as lines separated by blank lines.
        /// </summary>
        protected override string PopulateAuditOutput(string applicationName, string programName)
        {
            var applicationFile = Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath,
                applicationName + ".MELVAVEL_Application");
            var result =
                GetProgramData<EonCConfigurationModel>(applicationFile, programName, out var errorMessage);
            Encryption.Decode(result, errorMessage);

            string opMode;
            // DiscreteSpeeds, VariableSpeed and DSI get their own labels; every other mode,
            // D_Start included, is shown as No Run.
            if (result.OpMode == OperatingMode.DiscreteSpeeds)
            {
                opMode = "Discrete Speeds";
            }
            else if (result.OpMode == OperatingMode.VariableSpeed)
            {
                opMode = "Variable Speed";
            }
            else if (result.OpMode == OperatingMode.DSI)
            {
                opMode = "Digital Serial Interface";
            }
            else
            {
                opMode = "No Run";
            }

            // The first line reads Name: followed by the application name, a tilde and the
            // program's stored name, for example Name: Fans~Blower.
            var message = new StringBuilder()
                .AppendLine("Name: " + applicationName + "~" + result.Name)
                .AppendLine()
                .AppendLine(DorsaTra.Common.CommonResource.PopulateAuditOutput_Horse_Power +
                            EnumUtils<HorsePower>.GetDescription(result.HP))
                .AppendLine()
                .AppendLine(DorsaTra.Common.CommonResource.PopulateAuditOutput_Op_Mode + opMode)
                .AppendLine();

            // D_Start returns before the rotation line is added.
            if (result.OpMode == OperatingMode.D_Start)
            {
                return message.ToString();
            }

            message.AppendLine(DorsaTra.Common.CommonResource.PopulateAuditOutput_Rotation +
                               result.DirectionOfRotation)
                .AppendLine();
            return message.ToString();
        }

        /// <summary>
        /// Base approval is returned as is; otherwise access depends on the customer letters read
        /// from the motor, and a read failure denies access with the could-not-read message.
        /// </summary>
        protected override OperationSuccess IsMotorAuditAllowed()
        {
            OperationSuccess result = base.IsMotorAuditAllowed();
            if (result.Success)
            {
                return result;
            }

            if (ReadCustomerLetters(out var dataRead))
            {
                return new OperationSuccess { Success = MotorAccessAllowed(dataRead) };
            }

            return new OperationSuccess
            { Success = false, AdditionalInfo = CommonResource.Msg_CouldNotReadDataFromMotor };
        }

        /// <summary>
        /// Reads five bytes starting at eeLtr1, over NFC or the serial box. dataRead starts as five
        /// 0xAA bytes and its length sets the NFC read size; on an NFC read failure the method
        /// returns false with those bytes still in place.
        /// </summary>
        private bool ReadCustomerLetters(out byte[] dataRead)
        {
            dataRead = new byte[] { 0xAA, 0xAA, 0xAA, 0xAA, 0xAA };
            var secondaryMemoryMap = MemoryMapHelper.GetSecondaryMemoryMap();
            var address = secondaryMemoryMap.OffsetOfParameter("eeLtr1"); // The first of the 3 letter parameters

            if (!IsSerialTypeInterface)
            {
                var sections = new List<NfcDataSectionEntry>();
                sections.AddRange(new[]
                {
                    new NfcDataSectionEntry
                    {
                        Address = (uint)address,
                        Data = new byte[dataRead.Length]
                    }
                });

                var unlockControlResult = NfcCommManager.UnlockControl();
                if (unlockControlResult != NfcCommManagerCodes.NO_ERROR_DETECTED)
                {
                    // A failed unlock is followed by a 500 ms presence probe only to choose the
                    // log message: no tag logs could-not-read, a present tag logs
                    // control-not-unlocked. Both return false.
                    if (NfcCommManager.ProbeTagPresence(500 /* don't wait long */) !=
                        NfcCommManagerCodes.NO_ERROR_DETECTED)
                    {
                        Logger.Error(LogTypes.File, CommonResource.LOGGING_MOT_PROG_MODULE_NAME,
                            CommonResource.Msg_CouldNotReadDataFromMotor, String.Empty);
                        return false;
                    }

                    Logger.Error(LogTypes.File, CommonResource.LOGGING_MOT_PROG_MODULE_NAME,
                        CommonResource.ControlNotUnlockedForNfcRead, String.Empty);
                    return false;
                }

                var readTagResult = NfcCommManager.ReadTagData(sections);

                if (readTagResult == NfcCommManagerCodes.NO_ERROR_DETECTED)
                {
                    Array.Copy(sections[0].Data, dataRead, dataRead.Length);
                    return true;
                }

                return false;
            }

            // Else handle the SB interface
            byte addressLo = (byte)(address & 0xFF);
            // Address split for the serial box: 0x0123 gives low 0x23 and high 0x01.
            byte addressHi = (byte)(address >> 8);

            // The serial path opens communication and ensures passthrough and test mode before the
            // read.
            CommManager.OpenCommunication();
            CommManager.EnsurePasstruAndTestModeActive();
            // This overload replaces dataRead with the bytes read; a failed read is tried once
            // more before the method gives up.
            if (!CommManager.ReadSecondaryUserMemory(addressLo, addressHi, (short)dataRead.Length, out dataRead))
            {
                if (!CommManager.ReadSecondaryUserMemory(addressLo, addressHi, // Same first param as it's the address
                    (short)5, out dataRead))
                {
                    Logger.Log(LogTypes.Debug, LogLevels.Level1, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Could not read customer letters from secondary memory.", null, string.Empty);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Finds the program stored in the motor. A known programId goes straight to the base;
        /// otherwise the 16-byte GUID at eeGUID_0 is read over NFC or the serial box, assigned to
        /// the ref programId so the caller sees it, and then looked up. Any read or unlock failure
        /// returns (false, empty, empty, Guid.Empty) and leaves programId unchanged.
        /// </summary>
        protected override (bool foundProgram, string applicationName, string programName, Guid programId) LocateProgram(
            List<string> applicationNames, ref Guid programId)
        {
            // If we have an ID already, we're good
            if (programId != Guid.Empty)
            {
                return base.LocateProgram(applicationNames, ref programId);
            }

            var map = MemoryMapHelper.GetSecondaryMemoryMap();
            int address = map.OffsetOfParameter("eeGUID_0");

            if (!IsSerialTypeInterface)
            {
                var sections = new List<NfcDataSectionEntry>();
                sections.AddRange(new[]
                {
                    new NfcDataSectionEntry
                    {
                        Address = (uint)address,
                        Data = new byte[16]
                    }
                });

                var unlockControlResult = NfcCommManager.UnlockControl();
                if (unlockControlResult != NfcCommManagerCodes.NO_ERROR_DETECTED)
                {
                    Logger.Log(LogTypes.File,LogLevels.Level1, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        CommonResource.ControlNotUnlockedForNfcRead, null, string.Empty);
                    return (false, string.Empty, string.Empty, Guid.Empty);
                }

                var readTagResult = NfcCommManager.ReadTagData(sections);
                if (readTagResult == NfcCommManagerCodes.NO_ERROR_DETECTED)
                {
                    // new Guid(byte[]) reverses the ToByteArray layout used when the GUID was
                    // written, so the same program id comes back.
                    programId = new Guid(sections[0].Data.Take(16).ToArray());
                    return base.LocateProgram(applicationNames, ref programId);
                }
            }
            else
            {
                // Low and high address bytes for a 16-byte read; 0x0210 gives low 0x10 and high
                // 0x02.
                var offsetLow = (byte)(address & 0xFF);
                var offsetHigh = (byte)((address >> 8) & 0xFF);
                var size = (short)16;

                byte[] dataSee = null;
                string readResponse = null;
                short readLength = 0;
                string errorMessage = string.Empty;
                if (CommManager.ReadSecondaryUserMemory(offsetLow, offsetHigh, size, out dataSee, out readResponse,
                    out readLength, ref errorMessage))
                {
                    programId = new Guid(dataSee.Take(16).ToArray());
                    return base.LocateProgram(applicationNames, ref programId);
                }
            }

            return (false, string.Empty, string.Empty, Guid.Empty);
        }

        /// <summary>
        /// Reads the whole NVRAM section, over the serial box or over NFC depending on the
        /// interface in use, and turns it into the black-box report. A failed read or any exception
        /// returns null; the CommManager connection is closed in every case.
        /// </summary>
        public override MotorMemoryDiagnosticModelCollection ReadBlaKBoxMotorDiagnostic()
        {
            MotorMemoryDiagnosticModelCollection report;
            try
            {
                var secondaryMemory = new SecondaryUserMemoryEonC(MemoryMapHelper.GetSecondaryMemoryMap(), MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NVRAM_ENTIRE_SECTION);
                if (IsSerialTypeInterface)
                {
                    if (!ReadSecondaryMemory(secondaryMemory))
                    {
                        return null;
                    }
                }
                else if (!ReadBlaKBoxNfc(secondaryMemory)) return null;

                report = ProcessSecondaryMemory(secondaryMemory);
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.Debug, "BlaKBox", ex.Message, ex, string.Empty);
                return null;
            }
            finally
            {
                CommManager.CloseCommunication();
            }

            return report;
        }

        #endregion

        /// <summary>
        /// Serial-path pre-write checks for this motor. It first turns off GUID auto-update on the
        /// program memory, which WriteToMotor's finally block turns back on, then refuses braking
        /// on motors without the feature and applies the same customer-letter rule as the NFC
        /// write.
        /// </summary>
        protected override bool ValidateBeforeWriteMotorMotorSpecific(UserMemory userMemory,
            UserMemory userMemoryMotor, ProgramConfigurationModel programConfigurationModel)
        {
            (userMemory as UserMemoryEonC).GuidAutoUpdateAllowed = false;
            if (!userMemoryMotor.SecondaryUserMemory.IsBrakingFeatureSupported && userMemory.IsBrakingOn)
            {
                Logger.Log(LogTypes.File,LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Braking cannot be enabled because the motor does not support it. Please connect a motor which support breaking or set braking to 'NO' before trying again.", null, string.Empty);
                DisplayPopupErrorMessage(ErrorMessageCodes.EonC_MotorDoesNotSupportBraking, string.Empty, null);
                return false;
            }

            if (!LicenseProvider.IsInternalUse && ((userMemoryMotor.SecondaryUserMemory.FeatureSet3 & 0x02) == 0x02) &&
                !CustomerLettersOK(userMemoryMotor.SecondaryUserMemory as SecondaryUserMemoryEonC))
            {
                // Motor has a specific customer code - need to keep those people out
                Logger.Log(LogTypes.File,LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "MELVAVEL program is for a different customer than the motor being programmed.", null, string.Empty);
                DisplayPopupErrorMessage(ErrorMessageCodes.MELVAVEL_PROGRAM_IS_FOR_A_DIFFERENT_CUSTOMER_THAN_THE_MOTOR_BEING_PROGRAMMED, string.Empty, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A motor's letters pass when all three eeLtr bytes are 0x00 or all are 0xFF, when
        /// CustomerLetters equals LAB, or when it equals the license's customer id, the string
        /// checks ignoring case. Mixed bytes such as 0x00, 0x00, 0xFF fall through to the string
        /// comparisons.
        /// </summary>
        private bool CustomerLettersOK(SecondaryUserMemoryEonC mem)
        {
            var bytes = new byte[]
            {
                mem.ByteValueAt("eeLtr1"),
                mem.ByteValueAt("eeLtr2"),
                mem.ByteValueAt("eeLtr3")
            };
            if (bytes[0] == 0x00 && bytes[1] == 0x00 && bytes[2] == 0x00) return true;
            if (bytes[0] == 0xFF && bytes[1] == 0xFF && bytes[2] == 0xFF) return true;
            if (string.Equals(mem.CustomerLetters, "LAB", StringComparison.InvariantCultureIgnoreCase)) return true;
            return string.Equals(mem.CustomerLetters, LicenseProvider.CustomerID, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Reads the whole NVRAM section over the serial box, sets every byte from eeTBD_fault634
        /// up to but not including eeNFCpass_00 to 0xFF, resets diagnostics for the given user
        /// kind, recalculates checksums, writes the section back and reports on the modified image.
        /// Any failure or exception returns null, and the connection is always closed.
        /// </summary>
        public override MotorMemoryDiagnosticModelCollection BlaKBoxMotorFactoryReset(bool internalUser)
        {
            MotorMemoryDiagnosticModelCollection report;
            try
            {
                var secondaryMemory = new SecondaryUserMemoryEonC(MemoryMapHelper.GetSecondaryMemoryMap(), MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NVRAM_ENTIRE_SECTION);
                if (!ReadSecondaryMemory(secondaryMemory))
                {
                    return null;
                }

                //For factory reset sEE_FAULTS_WARNINGS to FF
                for (int i = secondaryMemory.EEMap.OffsetOfParameter("eeTBD_fault634");
                    i < secondaryMemory.EEMap.OffsetOfParameter("eeNFCpass_00");
                    i++)
                {
                    // With the range 0x200 to 0x210, sixteen bytes, 0x200 through 0x20F, become
                    // 0xFF; if the end offset is not greater than the start, nothing is filled.
                    secondaryMemory.SEE[i] = 0xFF;
                }

                secondaryMemory.ResetDiagnostics(internalUser);

                secondaryMemory.RecalculateStoredChecksums();
                // The whole section is written in one call; the report below is built from the
                // image that was written, not from a read-back.
                if (!CommManager.WriteSecondaryUserMemory((byte)secondaryMemory.UserMemoryStartingOffsetLow,
                    (byte)secondaryMemory.UserMemoryStartingOffsetHigh,
                    (short)secondaryMemory.UserMemoryBytesToReadWrite,
                    secondaryMemory.SEE
                    .ToArray()))
                {
                    return null;
                }

                report = ProcessSecondaryMemory(secondaryMemory);
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.Debug, "BlaKBox", ex.Message, ex, string.Empty);
                return null;
            }
            finally
            {
                CommManager.CloseCommunication();
            }

            return report;
        }

        /// <summary>
        /// Runs the base serial write and, on every exit including exceptions, resets InvertComm
        /// and re-enables GUID auto-update on the program memory, undoing the change made in
        /// ValidateBeforeWriteMotorMotorSpecific. Exceptions pass through unchanged.
        /// </summary>
        public override bool WriteToMotor(
            UserMemory programMemoryData, Func<DataRecoveryInfo> getDataRecoveryInfo,
            Func<UserMemory, UserMemory> updateDisplay, ProgramConfigurationModel programConfigModel,
            out string errorMessage, out MotorWriteCode writeCode, out string motorSerialNumber,
            out Guid memoryGuid, out UserMemory motorUserMemoryBackup, bool? allowReprogram = true,
            bool displayWarningHorsepowerVerification = true)
        {
            try
            {
                return base.WriteToMotor(programMemoryData, getDataRecoveryInfo, updateDisplay,
                                programConfigModel, out errorMessage, out writeCode, out motorSerialNumber,
                                out memoryGuid, out motorUserMemoryBackup, allowReprogram,
                                displayWarningHorsepowerVerification);
            }
            catch
            {
                throw;
            }
            finally
            {
                SharedVariablesService.InvertComm = false;
                programMemoryData.GuidAutoUpdateAllowed = true;
            }
        }

        /// <summary>
        /// Runs the base serial read and always resets InvertComm afterwards, even when the read
        /// throws.
        /// </summary>
        public override bool ReadFromMotor(UserMemory userMemory, out MotorReadCode readCode,
            bool testModeActive = false, bool enterRecoveryMode = true, Func<DataRecoveryInfo> recoveryCb = null, ProductTypes? motorProductType = null)
        {
            try
            {
                return base.ReadFromMotor(userMemory, out readCode, testModeActive, enterRecoveryMode, recoveryCb, motorProductType);
            }
            catch
            {
                throw;
            }
            finally
            {
                SharedVariablesService.InvertComm = false;
            }
        }

        /// <summary>
        /// Performs some motor-specific verification after we've managed to read secondary memory properly.
        /// </summary>
        protected override bool ValidateMotorSpecificBeforeRead(UserMemory userMemory)
        {
            // Try obtaining sEE
            var motorSecondaryData = GetMotorSecondaryMemory<SecondaryUserMemoryEonC>(
                MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NFC);
            // One retry after 100 ms when the NFC sEE cannot be read; a second failure ends the
            // read with advice to cycle power.
            if (motorSecondaryData == null)
            {
                // A turn around time for reading from Flash is less than 10 ms as specified by the Firmware
                // and the recovery of the data happens automatically as soon as de driver is on power-up 
                Thread.Sleep(100);
                motorSecondaryData = GetMotorSecondaryMemory<SecondaryUserMemoryEonC>(
                    MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NFC);
                if (motorSecondaryData == null)
                {
                    Logger.Log(LogTypes.File,LogLevels.Level2, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Failed to obtain the data from secondary memory after primary memory was recovered. The motor will fix the data from secondary memory next time power is applied. Please cycle motor power and try again.", null, string.Empty);
                    return false;
                }
            }

            // An invalid checksum triggers one firmware copy from vEE into the sEE NFC area, then
            // one more read and check. If that passes, a warning that application data may have
            // been defaulted is logged and the read continues.
            if (!IntegrityVerificationService.IsChecksumValid(motorSecondaryData.SEE
                .Take(motorSecondaryData.UserMemoryBytesToReadWrite).ToArray()))
            {
                Logger.Log(LogTypes.Debug,LogLevels.Level2, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "The sEE NFC is not valid post recovery. Asking FW to update the sEE NFC.", null, string.Empty);
                CommManager.CopyvEETosEENfc();

                motorSecondaryData = GetMotorSecondaryMemory<SecondaryUserMemoryEonC>(
                    MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NFC);
                if (motorSecondaryData == null)
                {
                    Logger.Log(LogTypes.Debug,LogLevels.Level2, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Could not read the sEE after asking FW to update it.", null, string.Empty);
                    Logger.Log(LogTypes.File,LogLevels.Level2, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Could not confirm data from secondary memory after primary memory was recovered. The motor will fix the data from secondary memory next time power is applied. Please cycle motor power and try again.", null, string.Empty);
                    return false;
                }

                if (!IntegrityVerificationService.IsChecksumValid(motorSecondaryData.SEE.Take(
                    motorSecondaryData.UserMemoryBytesToReadWrite).ToArray()))
                {
                    Logger.Log(LogTypes.File,LogLevels.Level2, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Secondary memory data still invalid after asking FW to update it. The motor will fix the data from secondary memory next time power is applied. Please cycle motor power and try again.", null, string.Empty);
                    return false;
                }

                Logger.Log(LogTypes.File,LogLevels.Level2, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "The recovery process _might_ have defaulted some of the application data last stored in " +
                    "the motor. Please make sure to send the application you plan on using to the motor.", null, string.Empty);
            }

            //use NFC section
            var secondaryMem = new SecondaryUserMemoryEonC(MemoryMapHelper.GetSecondaryMemoryMap(),
                MemoryConstants.MEMORY_SECONDARY_READ_TYPE_NFC);
            // The NFC bytes go into userMemory's sEE at the NFC area's address, high byte times
            // 256 plus low byte.
            int address = (secondaryMem.UserMemoryStartingOffsetHigh << 8) + secondaryMem.UserMemoryStartingOffsetLow;
            userMemory.SecondaryUserMemory.UpdateEE(motorSecondaryData.SEE, address,
                secondaryMem.UserMemoryBytesToReadWrite);
            return true;
        }

        /// <summary>
        /// Finishes a serial read: fills primary from sEE through the mapping file, requires EonC
        /// memory and refuses a variable-speed program whose product type the license does not
        /// allow. handledByUser is always false here.
        /// </summary>
        protected override bool MotorSpecificActionsAfterRead(UserMemory userMemory, out bool handledByUser)
        {
            handledByUser = false;
            if (!UpdateUserMemoryBySecondaryMemory(userMemory, MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH))
            {
                return false;
            }

            var melvavelMemory = userMemory as UserMemoryEonC;
            if (melvavelMemory == null)
            {
                Logger.Log(LogTypes.Debug, LogLevels.Level1, DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Must be EonC user memory", null, string.Empty);
                return false;
            }

            //check variable speed
            if (melvavelMemory.OpMode == OperatingMode.VariableSpeed && !LicenseProvider.IsVariableSpeedSupported(melvavelMemory.MotorProductType))        //variable speed not supported
            {
                Logger.Log(LogTypes.File,LogLevels.Level1, Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, CommonResource.Msg_LicenseVariableSpeedNotSupported, null, string.Empty);
                return false;
            }
            return true;
        }

        #endregion Ensite Base or Motor Program overrides

        /// <summary>
        /// Verify just the application, not the program...
        /// </summary>
        public override bool ProgramIsValid(string applicationPathPath, string programName)
        {
            // All EonC programs are always valid, so return true for EonC
            return true;
        }

        /// <summary>
        /// Always true; the path is not examined.
        /// </summary>
        public override bool ApplicationIsValid(string applicationPathPath)
        {
            return true;
        }
    }
}
