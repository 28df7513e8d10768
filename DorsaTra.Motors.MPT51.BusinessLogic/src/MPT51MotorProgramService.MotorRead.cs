/*
 * Reads MPT51 motor memory over NFC or the serial interface, decides whether the tool may read it,
 * and loads the supported speed count from application data. The main NFC read unlocks control,
 * reads five tag sections into the secondary memory image and mirrors them into primary memory. If
 * the secondary checksum fails, it restores data from a saved .mot file, recalculates the
 * checksums and writes the sections back to the tag. It then checks the tool version limit and the
 * customer letters before the motor-specific post-read actions. The private helpers retry
 * secondary memory reads and fill diagnostic rows from profile and fault tuples, leaving out
 * skipped indexes.
 */
namespace DorsaTra.Motors.MPT51.BusinessLogic
{
    using MELVAVEL.Shared.ApplicationSettings.Base;
    using MELVAVEL.Shared.Communication.Nfc.Base;
    using DorsaTra.Common;
    using DorsaTra.Modules.MotorProgram.BusinessLogic;
    using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
    using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
    using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
    using DorsaTra.Motors.Ensite.Infrastructure.Models;
    using DorsaTra.Motors.EnsiteBase.BusinessLogic;
    using DorsaTra.Motors.MPT51.Infrastructure.BusinessLogic.Interfaces;
    using DorsaTra.Motors.MPT51.Infrastructure.Helpers;
    using MemoryMapHelper = DorsaTra.Motors.MPT51.Infrastructure.Helpers.MemoryMapHelper;
    using Encryption = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.Encryption;
    using DorsaTra.Motors.MPT51.Infrastructure.Models;
    using DorsaTra.Shared.Interactivity;
    using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
    using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;
    using DorsaTra.Utilities.Logging;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Class for handling MPT51 motor programming/communication
    /// </summary>
    /// <typeparam name="TUserMemory">user memory type</typeparam>
    /// <typeparam name="TSecondaryUserMemory">secondary user memory type</typeparam>
    public partial class MPT51MotorProgramService<TUserMemory, TSecondaryUserMemory> :
        EnsiteBaseMotorProgramService<UserMemoryMPT51, SecondaryUserMemoryMPT51>, IMPT51MotorProgramService
    {
        /// <summary>
        /// Returns true if a read action can be performed on the motor.
        /// </summary>
        /// <param name="userMemory">Motor info.</param>
        /// <returns>True if a read action can be performed, false otherwise.</returns>
        protected override bool MotorReadAccessAllowed(UserMemory userMemory)
        {
            // check if user has access
            if (LicenseProvider.IsInternalUse)
            {
                // An internal-use license grants access without reading anything from the motor.
                return true;
            }

            // check if program is locked
            var customerLettersOffset = MemoryMapHelper.GetSecondaryMemoryMap().OffsetOfParameter("eeLtr1");
            // The 16-bit offset of eeLtr1 is split into the two address bytes the read call takes;
            // an offset of 0x0123 gives low byte 0x23 and high byte 0x01, and bits above 16 are
            // dropped.
            var customerLettersLowByte = (byte)(customerLettersOffset & byte.MaxValue);
            var customerLettersHighByte = (byte)(customerLettersOffset >> 8);
            var customerLetters = new byte[5];
            // Passthrough and test mode must be active before the secondary memory read below can
            // reach the motor.
            CommManager.EnsurePasstruAndTestModeActive();
            // The five customer-letter bytes are read once and retried once with the same address
            // and length; only two failures in a row deny access.
            if (!CommManager.ReadSecondaryUserMemory(customerLettersLowByte, customerLettersHighByte,
                (short)customerLetters.Length, out customerLetters))
            {
                // try one more time
                if (!CommManager.ReadSecondaryUserMemory(customerLettersLowByte, customerLettersHighByte,
                    5, out customerLetters))
                {
                    // This failure is logged at debug level only; the caller just sees access
                    // denied.
                    Logger.Log(LogTypes.Error, LogLevels.Debug, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        "Could not read customer letters from secondary memory.", null, string.Empty);
                    return false;
                }
            }

            // Once the letters are read, the yes or no decision is left to MotorAccessAllowed.
            return this.MotorAccessAllowed(customerLetters);
        }

        /// <summary>
        /// Gets the maximum number of discrete speeds supported by the application.
        /// </summary>
        /// <param name="applicationFilePath">Application file path.</param>
        /// <returns>The maximum number of discrete speeds supported, or null if the application has no program.</returns>
        public MaxDiscreteSpeeds? GetApplicationSpeed(string applicationFilePath)
        {
            // The application data is decoded in place before its program list is inspected, so
            // the configuration names below are readable.
            var application = this.GetApplicationData<ApplicationDataModel>(applicationFilePath);
            Encryption.Decode(application);

            // get program
            EnsiteConfigurationModel programConfig;
            // Only the first program configuration is used; an application with no configurations
            // yields null instead of a speed count.
            if (application.ProgramConfigurations == null || application.ProgramConfigurations.Count == 0)
            {
                programConfig = null;
            }
            else
            {
                string iv;
                // The program data comes back with its own iv, which must be passed to Decode so
                // that the configuration decrypts with the matching vector.
                programConfig = this.GetProgramData<EnsiteConfigurationModel>(applicationFilePath, application.ProgramConfigurations[0].Name, out iv);

                // decode
                Encryption.Decode(programConfig, iv);
            }

            if (programConfig == null)
            {
                return null;
            }

            // The value comes straight from the decoded configuration; this overload never falls
            // back to a default count.
            return programConfig.MaxDiscreteSpeedsSupported;
        }

        /// <summary>
        /// Checks if the tool can talk to the motor, reads the motor data, verifies the CRC checksums, updates
        /// the checksums if they are corrupted and loads the data from the motor.
        /// </summary>
        /// <param name="userMemory">The user memory</param>
        /// <param name="readCode">Gets the returned code of the read operation.</param>
        /// <param name="enterRecoveryMode">Optional; true if the recovery mode event handler has been defined</param>
        /// <param name="recoveryCB">Delegate.</param>
        /// <returns>True if the read was successful and false otherwise.</returns>
        public override bool ReadFromMotorNfc(UserMemory userMemory, out MotorReadCode readCode, bool enterRecoveryMode = true, Func<DataRecoveryInfo> recoveryCB = null)
        {
            // Every early false return below leaves readCode at ReadFailed; only a cancel in the
            // motor-specific actions changes it.
            readCode = MotorReadCode.ReadFailed;

            // check for correct interface
            if (this.IsSerialTypeInterface)
            {
                // The NFC path applies only to non-serial interfaces, so a serial-type interface
                // throws instead of returning false.
                throw new NotImplementedException("ReadFromMotorNfc does not make sense for a new SB interface");
            }
 
            // get data
            // read -> unlock control
            var retCode = NfcCommManager.UnlockControl();
            // Control must be unlocked before the tag can be read; without it the read is
            // abandoned with a BlakBox log entry.
            if (retCode != NfcCommManagerCodes.Success)
            {
                Logger.Log(LogTypes.BlakBox, LogLevels.Debug, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    CommonResource.ControlNotUnlockedForNfcRead, null, string.Empty);
                return false;
            }

            // read secondary memory
            var nfcSections = SetupNfcSections(GetSecondaryMemory(SecondaryMemoryReadType.UserReadWrite));
            retCode = NfcCommManager.ReadTagData(nfcSections);
            if (retCode != NfcCommManagerCodes.Success)
            {
                // A failed tag read is reported through HandleNfcReadError and nothing in
                // userMemory is updated.
                HandleNfcReadError(retCode);
                return false;
            }

            userMemory.UpdateVEE(new UserMemoryEnsite().VEE.ToArray(), 0, 0);

            // save secondary memory data
            Array.Copy(nfcSections[0].Data, 0, userMemory.SecondaryUserMemory.SEE, nfcSections[0].Address,
                nfcSections[0].Data.Length);
            // Each section's bytes land in the SEE image at that section's own address, so the
            // image matches the tag layout byte for byte.
            Array.Copy(nfcSections[1].Data, 0, userMemory.SecondaryUserMemory.SEE, nfcSections[1].Address,
                nfcSections[1].Data.Length);
            Array.Copy(nfcSections[2].Data, 0, userMemory.SecondaryUserMemory.SEE, nfcSections[2].Address,
                nfcSections[2].Data.Length);
            Array.Copy(nfcSections[3].Data, 0, userMemory.SecondaryUserMemory.SEE, nfcSections[3].Address,
                nfcSections[3].Data.Length);
            Array.Copy(nfcSections[4].Data, 0, userMemory.SecondaryUserMemory.SEE, nfcSections[4].Address,
                nfcSections[4].Data.Length);

            // save data for check to know if we can or cannot copy with checksum
            CopySpecialEntryFromSecondaryToPrimary(userMemory, userMemory);
            // Secondary data is mirrored into primary memory before the checksum test, so primary
            // holds what was read even when recovery takes over afterwards.
            CopySecondaryProgramDataMemoryToPrimary(userMemory, userMemory.SecondaryUserMemory);

            // check if we have to recover data
            if (!userMemory.SecondaryUserMemory.Checksum0_OK())
            {
                // check if there is any file available for recovery
                if (Directory.GetFiles(ApplicationSettingService.FilePaths.RecoveryFilePath, "*.mot").Length == 0)
                {
                    // log in BlakBox
                    Logger.Error(LogTypes.BlakBox, Resource.LOGGING_MODULE_NAME,
                        "The motor we are attempting to read is corrupted and cannot be read from.", string.Empty);
                    // With no recovery file the read fails, and only a BlakBox log entry records
                    // it.
                    return false;
                }

                // show confirmation dialog
                if (!InteractivityService.ConfirmationDialog(
                        "The motor we are attempting to read is corrupted and " + "cannot be read from.  Recovery may be possible." +
                        Environment.NewLine + Environment.NewLine + "Click [Yes] to proceed with recovery or [No] to " + "abort the operation." +
                        Environment.NewLine,
                        "Proceed with Motor Recovery?"))
                {
                    // log
                    Logger.Info(
                        LogTypes.BlakBox, Resource.LOGGING_MODULE_NAME, "The motor we are attempting to read is corrupted " +
                                                                                "and the user did not proceed with recovery.", string.Empty);
                    // Declining recovery ends the read without writing anything to the motor.
                    return false;
                }

                // perform recovery
                string motFilePath;

                // ObtainRecoveryData fills the primary memory from a recovery file; if it fails,
                // the tag stays as it was.
                if (!ObtainRecoveryData(
                    recoveryCB,
                    userMemory,
                    out motFilePath))
                {
                    return false;
                }

                // copy data to secondary user memory
                CopySpecialEntryFromPrimaryToSecondary(userMemory.SecondaryUserMemory, userMemory);
                // Recovered primary data is copied back into secondary memory, special entries
                // first, so the checksum step below covers the restored contents.
                CopyPrimaryProgramDataMemoryToSecondary(userMemory.SecondaryUserMemory, userMemory);

                // recalculate checksums
                userMemory.SecondaryUserMemory.RecalculateStoredChecksums();

                // setup nfc sections with recovered data
                Array.Copy(userMemory.SecondaryUserMemory.SEE, nfcSections[0].Address, nfcSections[0].Data, 0,
                    nfcSections[0].Data.Length);
                // The recovered SEE bytes are copied back into the same five sections at the same
                // addresses that were read, so the write below restores exactly the areas that
                // were read.
                Array.Copy(userMemory.SecondaryUserMemory.SEE, nfcSections[1].Address, nfcSections[1].Data, 0,
                    nfcSections[1].Data.Length);
                Array.Copy(userMemory.SecondaryUserMemory.SEE, nfcSections[2].Address, nfcSections[2].Data, 0,
                    nfcSections[2].Data.Length);
                Array.Copy(userMemory.SecondaryUserMemory.SEE, nfcSections[3].Address, nfcSections[3].Data, 0,
                    nfcSections[3].Data.Length);
                Array.Copy(userMemory.SecondaryUserMemory.SEE, nfcSections[4].Address, nfcSections[4].Data, 0,
                    nfcSections[4].Data.Length);

                // write data to motor
                retCode = NfcCommManager.WriteTagData(nfcSections);

                if (retCode != NfcCommManagerCodes.Success)
                {
                    // A failed write is reported through HandleNfcWriteError, and the read fails
                    // even though memory now holds recovered data.
                    HandleNfcWriteError(retCode);
                    return false;
                }
            }

            // verify motor was programmed by the current version of tool
            // check that the tool version can handle the data
            byte toolLimit;
            // VerifyToolVersion leaves toolLimit at 0 when it fails to read the limit; any other
            // value with a false result means the motor requires a newer tool.
            if (!this.VerifyToolVersion(userMemory, out toolLimit))
            {
                if (toolLimit == 0)
                {
                    // error
                    var msg = "Could not read the tool rev limit data from the motor.  Motor read aborted.";

                    // blakbox log
                    Logger.Log(LogTypes.BlakBox, LogLevels.Debug, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, msg, null, string.Empty);

                    // dialog box
                    InteractivityService.ErrorDialog(msg, "Motor Read Aborted");
                    // An unreadable limit aborts with its own message, distinct from the
                    // newer-tool message below.
                    return false;
                }

                // newer programming tool required
                var errorMessage = string.Format(CommonResource.Msg_ErrorNewerProgrammingToolRequired,
                    toolLimit);

                // blakbox
                Logger.Log(LogTypes.BlakBox, LogLevels.Debug, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, errorMessage, null, string.Empty);

                // notify user with a dialog
                InteractivityService.ErrorDialog(errorMessage, "Motor Read Aborted");
                // The required tool revision read from the motor is put into the error text shown
                // to the user.
                return false;
            }

            // check if we have authorization
            if (!LicenseProvider.IsInternalUse && !this.CustomerLettersOK(userMemory.SecondaryUserMemory as SecondaryUserMemoryMPT51))
            {
                // error
                var msg = "You are not authorized to read the content of this program.";

                // blakbox log
                Logger.Log(LogTypes.BlakBox, LogLevels.Debug, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, msg, null, string.Empty);

                // dialog box
                InteractivityService.ErrorDialog(msg, "Motor Read Not Allowed");
                // An unauthorized read is logged and shown, and the motor-specific actions never
                // run.
                return false;
            }

            // perform motor specific actions
            bool userCanceled;
            // The final result comes from the motor-specific actions; the earlier steps only
            // decide whether they run.
            var result = this.MotorSpecificActionsAfterRead(userMemory, out userCanceled);

            if (userCanceled)
            {
                // A cancel is reported through readCode, while the boolean result still comes from
                // MotorSpecificActionsAfterRead.
                readCode = MotorReadCode.Canceled;
            }

            // read complete
            return result;
        }

        /// <summary>
        /// Gets the maximum number of discrete speeds supported by the application.
        /// </summary>
        /// <param name="application">Application information.</param>
        /// <returns>The maximum number of discrete speeds supported, or null if it cannot be determined.</returns>
        public MaxDiscreteSpeeds? GetApplicationSpeed(MotorApplicationInformation application)
        {
            // When application XML is present it is the only source used; program data is used
            // only when there is no XML.
            if (application.ApplicationXml != null)
            {
                XmlNodeList maxSpeedsNodes = application.ApplicationXml.GetElementsByTagName("maxSTATSpds");
                // A missing maxSTATSpds element yields null, not a default speed count.
                if (maxSpeedsNodes == null || maxSpeedsNodes.Count == 0)
                {
                    return null;
                }

                int maxSpeeds;
                // Text that is not a plain integer is treated as base64 and replaced with its
                // UTF-8 decoding in the XML node itself, so later reads of the same document see
                // the decoded value.
                if (!int.TryParse(maxSpeedsNodes[0].InnerText, out maxSpeeds))
                {
                    // value is base64 encoded
                    maxSpeedsNodes[0].InnerText = Encoding.UTF8.GetString(Convert.FromBase64String(maxSpeedsNodes[0].InnerText));
                }

                // Only a value of exactly 5 maps to FiveSpeeds; any other number, such as 7 or 9,
                // maps to NineSpeeds, and text that still does not parse throws a FormatException.
                return int.Parse(maxSpeedsNodes[0].InnerText) == 5 ? MaxDiscreteSpeeds.FiveSpeeds : MaxDiscreteSpeeds.NineSpeeds;
            }

            EnsiteConfigurationModel programConfig;

            // With no XML and no programs the speed count cannot be determined, so null is
            // returned.
            if (application.Programs == null || application.Programs.Count == 0)
            {
                return null;
            }
            else
            {
                // Only the first program is read, and it is decoded without an explicit iv, unlike
                // the file-path overload.
                programConfig = this.GetProgramData<EnsiteConfigurationModel>(application.FilePath, application.Programs[0].Name);

                // decode
                Encryption.Decode(programConfig);
            }

            if (programConfig == null)
            {
                return null;
            }

            return programConfig.MaxDiscreteSpeedsSupported;
        }
        #region Protected methods

        /// <summary>
        /// Reads the nfc memory. Implementations of this method do not check for errors. Instead
        /// the method only gets data from motor and checks for errors on its own.
        /// You can and should change the values in the memory objects since you don't
        /// know when you will have a chance to do that otherwise.
        /// Note that the CRC check and recovery is not performed by this method
        /// </summary>
        /// <param name="secondaryUserMemory">The secondary user memory.</param>
        /// <returns>True if read was successful and false otherwise</returns>
        protected override bool ReadBlaKBoxNfc(SecondaryUserMemory secondaryUserMemory)
        {
            // section list
            var nfcSections = new List<NfcDataSectionEntry>();

            // data section
            for (var section = 0; section < 5; section++)
            {
                // The first five sections cover 32-byte blocks at addresses 0, 32, 64, 96 and 128,
                // so the first 160 bytes of secondary memory.
                nfcSections.Add(new NfcDataSectionEntry { Address = (uint) (section * 32), Data = new byte[32] });
            }

            // primary memory data
            var primaryMemoryDataOffest = secondaryUserMemory.EEMap.OffsetOfParameter("eeGUID_0");
            // Thirteen consecutive 32-byte sections start at the eeGUID_0 offset, covering 416
            // bytes of primary memory data held in the secondary map.
            for (var section = 0; section < 13; section++)
            {
                nfcSections.Add(new NfcDataSectionEntry { Address = (uint) (section * 32 + primaryMemoryDataOffest), Data = new byte[32] });
            }

            // /reuse/use data
            var reuseDataOffset = secondaryUserMemory.EEMap.OffsetOfParameter("eeUser_48");
            // Two 32-byte sections from the eeUser_48 offset add 64 bytes of reuse data, giving 20
            // sections and 640 bytes read in all.
            for (var section = 0; section < 2; section++)
            {
                nfcSections.Add(new NfcDataSectionEntry { Address = (uint)(section * 32 + reuseDataOffset), Data = new byte[32] });
            }

            // send unlock command
            var retCode = NfcCommManager.UnlockControl();
            if (retCode != NfcCommManagerCodes.Success)
            {
                Logger.Log(LogTypes.BlakBox, LogLevels.Debug, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    CommonResource.ControlNotUnlockedForNfcRead, null, string.Empty);
                // Unlock failure is logged, while a tag read failure below returns false without a
                // log entry.
                return false;
            }

            // read data from tag
            retCode = NfcCommManager.ReadTagData(nfcSections);

            // check for errors
            if (retCode != NfcCommManagerCodes.Success)
            {
                // No section is stored unless the whole tag read succeeds, so secondaryUserMemory
                // is never left partly updated.
                return false;
            }

            // save data
            foreach (var nfcSection in nfcSections)
            {
                // Each section is written into the EE image at its own address, so the three
                // address ranges fill their places in the map without shifting.
                secondaryUserMemory.UpdateEE(nfcSection.Data, (int) nfcSection.Address, nfcSection.Data.Length);
            }

            return true;
        }

        /// <summary>
        /// It checks if the tool rev is currently supported by the motor
        /// </summary>
        /// <param name="currentMotorUserMemory">The current motor memory</param>
        /// <param name="toolLimit">The limit of the tool</param>
        /// <returns>True if the tool rev is supported and false otherwise</returns>
        protected override bool VerifyToolVersion(UserMemory currentMotorUserMemory, out byte toolLimit)
        {
            // toolLimit starts at 0 so that a failed serial read reports 0 to callers such as
            // ReadFromMotorNfc.
            toolLimit = 0;
            // A serial interface reads the limit live from the motor, while NFC takes it from
            // memory that was already read.
            if (IsSerialTypeInterface)
            {
                var toolRevLimitOffset = MemoryMapHelper.GetSecondaryMemoryMap().OffsetOfParameter("eeToolRevLim");
                // The eeToolRevLim offset is split into low and high address bytes in the same way
                // as the customer letter offset.
                var offsetLow = (byte)(toolRevLimitOffset & byte.MaxValue);
                var offsetHigh = (byte)(toolRevLimitOffset >> 8);
                byte[] temp;

                // The short-circuiting && makes the second read a single retry that runs only when
                // the first read fails.
                if (!CommManager.ReadSecondaryUserMemory(offsetLow, offsetHigh, 1, out temp) &&
                    !CommManager.ReadSecondaryUserMemory(offsetLow, offsetHigh, 1, out temp))
                {
                    Logger.Log(LogTypes.BlakBox, LogLevels.Debug, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                                            "Could not read the ENR∙G∙RITER™ version from motor memory to determine whether the current ENR∙G∙RITER™ can handle the motor data.",
                                            null, string.Empty);

                    return false;
                }

                toolLimit = temp[0];
            }
            else
            {
                // On NFC the limit comes from the _nvToolRevLim entry of the memory read earlier,
                // with no motor access here.
                toolLimit = currentMotorUserMemory.GetByteValueAt("_nvToolRevLim");
            }

            // A limit of 255 always passes; any other limit above ToolboxRevisionLimit fails, so a
            // stored 4 against a tool limit of 3 returns false.
            if (toolLimit != byte.MaxValue && toolLimit > ToolboxRevisionLimit)
            {
                Logger.Log(LogTypes.BlakBox, LogLevels.Debug, Resource.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    string.Format(CommonResource.Msg_ErrorNewerProgrammingToolRequired, toolLimit), null, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the mot file path.
        /// </summary>
        /// <param name="serialNumber">The secondary programming serial number.</param>
        /// <returns>The .mot file path.</returns>
        protected override string GetMotFilePath(string serialNumber)
        {
            // Recovery files live in the recovery folder and are named by serial number, so serial
            // "A1" resolves to A1.mot in that folder.
            return Path.Combine(ApplicationSettingService.FilePaths.RecoveryFilePath, serialNumber + ".mot");
        }

        #endregion

        #region Private methods

        private SecondaryUserMemoryMPT51 ReadSecondaryMemoryUserArea()
        {
            // The user area of secondary memory is requested once and retried once if the first
            // attempt returns null.
            var secondaryUserMemory =
                this.GetMotorSecondaryMemory<SecondaryUserMemoryMPT51>(SecondaryMemoryReadType.UserArea);
            if (secondaryUserMemory == null)
            {
                // try again
                secondaryUserMemory =
                    this.GetMotorSecondaryMemory<SecondaryUserMemoryMPT51>(SecondaryMemoryReadType.UserArea);

                if (secondaryUserMemory == null)
                {
                    // not valid
                    Logger.Log(LogTypes.BlakBox, LogLevels.Debug, Resource.LOGGING_MODULE_NAME,
                        "Could not read the secondary memory to check its validity.", null, string.Empty);
                    // Null tells the caller that neither attempt produced a memory image; the
                    // failure is logged to BlakBox.
                    return null;
                }
            }

            return secondaryUserMemory;
        }

        private void AddCalculatedRow(IList<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> rowsCollection, ICollection<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> sourceData, string rowGroup, string rowHeader, DataPresentationType presentationType)
        {
            // One result slot is made per element of row 0, all starting at 0.0, so a zero divisor
            // leaves 0 in that slot.
            var working = Enumerable.Repeat(0.0, ((object[])rowsCollection[0].Data.Value).Length).ToArray();
            for (var i = 0; i < ((object[])rowsCollection[0].Data.Value).Length; i++)
            {
                // Row 0 is divided by row 1 element by element and rounded to two places; rows
                // [10, 7] and [4, 0] give [2.5, 0].
                if (Convert.ToUInt32(rowsCollection[1].Data[i]) != 0)
                {
                    working[i] = Math.Round(Convert.ToDouble(rowsCollection[0].Data[i]) / (uint)rowsCollection[1].Data[i], 2);
                }
            }

            // The computed row goes into sourceData, not rowsCollection, so the two input rows
            // stay unchanged.
            sourceData.Add(
                new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                {
                    PresentationType = presentationType,
                    Header = rowHeader,
                    RowGroup = rowGroup,
                    Data = new MotorMemoryTypeDouble(working)
                });
        }
        
        private void LoadProfileGroupData(SecondaryUserMemoryMPT51 secondaryUserMemory, MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group, IReadOnlyList<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> rowsCollection, IReadOnlyList<Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>> profileData, IReadOnlyList<int> skipedIndexes)
        {
            // The three lists build the row values from a tuple's first, second and third pair;
            // only the pair values are used, never their keys.
            var motorSpeedsList = new List<double>();
            var usedMotorSpeedsList = new List<double>();
            var proratedMotorSpeedsList = new List<double>();

            for (var i = 0; i < profileData.Count; i++)
            {
                // Skipped indexes are left out entirely, so with four entries and index 1 skipped
                // each list holds entries 0, 2 and 3.
                if (skipedIndexes.Contains(i))
                {
                    continue;
                }

                motorSpeedsList.Add((double)profileData[i].Item1.Value);
                usedMotorSpeedsList.Add((double)profileData[i].Item2.Value);
                proratedMotorSpeedsList.Add((double)profileData[i].Item3.Value);
            }

            // A row receives its values only when AddGroupRow returns true for it; otherwise its
            // Data is left as it was.
            if (this.AddGroupRow(secondaryUserMemory, group, rowsCollection[0]))
            {
                rowsCollection[0].Data = new MotorMemoryTypeDouble(motorSpeedsList.ToArray());
            }

            if (this.AddGroupRow(secondaryUserMemory, group, rowsCollection[1]))
            {
                rowsCollection[1].Data = new MotorMemoryTypeDouble(usedMotorSpeedsList.ToArray());
            }

            if (this.AddGroupRow(secondaryUserMemory, group, rowsCollection[2]))
            {
                rowsCollection[2].Data = new MotorMemoryTypeDouble(proratedMotorSpeedsList.ToArray());
            }
        }

        private void LoadULFaultsGroupData(SecondaryUserMemoryMPT51 secondaryUserMemory, MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group, IReadOnlyList<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> rowsCollection, IReadOnlyList<Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>>> ulFaultsData, IReadOnlyList<int> skipedIndexes)
        {
            // The fault group keeps the values as unsigned integers, unlike the profile group,
            // which converts them to doubles.
            var currentLvolTimesList = new List<uint>();
            var currentLvolFaultsList = new List<uint>();

            for (var i = 0; i < ulFaultsData.Count; i++)
            {
                // Skipped indexes are dropped from both lists together, so times and faults stay
                // paired by position.
                if (skipedIndexes.Contains(i))
                {
                    continue;
                }

                currentLvolTimesList.Add(ulFaultsData[i].Item1.Value);
                currentLvolFaultsList.Add(ulFaultsData[i].Item2.Value);
            }

            // Rows 0 and 1 take the times and the fault counts respectively, each only when
            // AddGroupRow returns true for that row.
            if (this.AddGroupRow(secondaryUserMemory, group, rowsCollection[0]))
            {
                rowsCollection[0].Data = new MotorMemoryTypeNumericUnsignedNonReal(currentLvolTimesList.ToArray());
            }

            if (this.AddGroupRow(secondaryUserMemory, group, rowsCollection[1]))
            {
                rowsCollection[1].Data = new MotorMemoryTypeNumericUnsignedNonReal(currentLvolFaultsList.ToArray());
            }
        }
        #endregion
    }
}
