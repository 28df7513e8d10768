/*
 * Audits a connected motor against the licensed customer and the installed application files,
 * recovers motors whose memory is corrupt, and copies values between a motor's primary user memory
 * and its secondary memory using entries from a mapping file. Auditing checks the license first,
 * then matches the motor's program identifier against the program configurations in each
 * application file. Recovery is a chain of calls: HandleRecoveryModeWhileRead asks the user,
 * PerformMotorRecovery finds and loads a salvage file, MotorRecoveryWriteDataToMotor writes it,
 * and MotorRecoveryVerifyvEEWrite confirms it with a checksum request. Each step reports through
 * out flags that tell the caller whether a dialog has already been shown.
 */
namespace DorsaTra.Modules.MotorProgram.BusinessLogic
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Common;

    using Infrastructure.Interfaces.BusinessLogic;
    using Infrastructure.Models;
    using Infrastructure.Models.MotorMemory;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using DorsaTra.Shared.Communication.SerialBox;
    using DorsaTra.Shared.Communication.SerialBox.Interfaces;
    using DorsaTra.Shared.Interactivity.Interfaces;
    using DorsaTra.Shared.Licensing.Interfaces;
    using DorsaTra.Utilities.Logging;
    using DorsaTra.Utilities.Logging.Interfaces;

    public partial class MotorProgramService<TUserMemory, TSecondaryUserMemory> : IMotorProgramService
        where TUserMemory : UserMemory
        where TSecondaryUserMemory : SecondaryUserMemory
    {
        /// <summary>
        /// Starts with the pessimistic outcome and only improves it. Declining the first dialog
        /// gives WrongAppOrOTION. A failed recovery keeps ErrorReadingFlash unless one of the flags
        /// below is set. On success readCode is left unchanged, so motorRecovered and the return
        /// value carry the result.
        /// </summary>
        private bool HandleRecoveryModeWhileRead(UserMemory userMemory, out bool motorRecovered, out MotorReadCode readCode, out bool handledByUser, Func<DataRecoveryInfo> recoveryCb=null)
        {
            motorRecovered = false;
            handledByUser = false;
            // This is the code the caller gets when recovery fails without setting either flag,
            // for example when the salvage file cannot be parsed.
            readCode = MotorReadCode.ErrorReadingFlash;

            // Returns false straight away when the user declines recovery, with readCode set to
            // WrongAppOrOTION at the end of the method.
            if (InteractivityService.ConfirmationDialog(Properties.Resources.Msg_MotorRecoveryInvalidData, CommonResource.Title_MotorReadFailure))
            {
                var recoveryAttempted = false;
                var verificationRecoveryStatus = VerificationRecoveryStatus.Unknown; 
                // The callee's userCancelled flag arrives here as recoveryAttempted. It is true
                // when the salvage prompt was cancelled or a retry was declined. handledByUser is
                // true when a recovery dialog has already reported the failure.
                if (!PerformMotorRecovery(recoveryCb, userMemory, out recoveryAttempted, out handledByUser, ref verificationRecoveryStatus))
                {
                    if (recoveryAttempted)
                    {
                        // Recovery was attempted, but the motor could still not be recovered.
                        readCode = MotorReadCode.WrongAppOrOTION;
                        Logger.Log(LogTypes.Messages, LogLevels.Fatal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Resource.Msg_MotorDataCorruptedRecoveryAborted);
                    }
                    else if (handledByUser)
                    {
                        // This is one of the paths that we cannot tell the exact cause, so we'll just have to assume its wrong app.
                        readCode = MotorReadCode.WrongAppOrOTION;
                    }
                    // In every failure path motorRecovered stays false from its initial
                    // assignment.
                    return false;
                }

                // We have succesfully recovered the data.
                motorRecovered = true;
                // The recovered data now sits in userMemory, because PerformMotorRecovery loaded
                // the salvage file into that same instance before writing it.
                return true;
            }
            
            // Reached only when the user declined the recovery confirmation.
            readCode = MotorReadCode.WrongAppOrOTION;
            return false;
        }

        /// <summary>
        /// Results are appended to auditData rather than returned. A true result means auditData
        /// holds a message to show. False is returned only when LocateProgram reports foundProgram
        /// as false. programId is passed by ref through to LocateProgram.
        /// </summary>
        public virtual bool GetAuditData(List<string> applicationNames, ref Guid programId, List<string> auditData)
        {
             // The base check allows only internal-use licenses or the LAB customer ID. Any other
             // license stops the audit here with a message instead of program details.
             var auditIsAllowedResult = IsMotorAuditAllowed();
             if (!auditIsAllowedResult.Success)
             {
                 // The base IsMotorAuditAllowed always supplies "Customer license" as
                 // AdditionalInfo on refusal. The generic different-customer message is therefore
                 // reached only when an override returns no info.
                 if(string.IsNullOrEmpty(auditIsAllowedResult.AdditionalInfo))
                     auditData.Add(Properties.Resources.Msg_ProgrammedForDifferentCustomer);
                 else
                     auditData.Add(auditIsAllowedResult.AdditionalInfo);

                 // A refused audit still returns true, because auditData now holds the
                 // explanation.
                 return true;
             }

            // Returns empty application and program names when no configuration's Guid equals
            // programId.
            var applicationInfo = LocateProgram(applicationNames, ref programId);
            if (!applicationInfo.foundProgram)
            {
                Logger.Log(LogTypes.Messages, LogLevels.Major, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "A communication error was encountered while auditing the motor.");
                return false;
            }

            // When no application matched, an identifier of all zeros or all Fs (either letter
            // case) is reported as an unprogrammed motor. Any other unmatched identifier falls
            // through to the no-application message at the end.
            if (!applicationInfo.applicationName.Any()) //the motor is not programmed need to check the easiest situation ID=0000...0000 or ID=FFFF...FFFF
            {
                if (programId.ToString().Equals("FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF", StringComparison.InvariantCultureIgnoreCase) ||
                    programId.ToString().Equals("00000000-0000-0000-0000-000000000000", StringComparison.InvariantCultureIgnoreCase))
                {
                    string reas = "The connected motor has a blank motor identifier.  The motor is not programmed.";
                    
                    Logger.Log(LogTypes.Messages, LogLevels.Minor, "Motor Audit", reas);
                    
                    auditData.Add(reas);


                    return true;
                }
            }

            // If the application was located, use its information
            if (applicationInfo.applicationName.Length > 0)
            {
                // Reached only when a configuration matched. The base PopulateAuditOutput returns
                // an empty string, so auditData gets no lines unless a subclass overrides it.
                var keys = PopulateAuditOutput(applicationInfo.applicationName, applicationInfo.programName);

                // The report is split on Environment.NewLine, and RemoveEmptyEntries drops blank
                // lines. For example, "A\r\n\r\nB" adds two entries, "A" and "B".
                auditData.AddRange(keys.Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries));
                return true;
            }

            // Reached when the identifier was neither blank nor found in any application file.
            Logger.Log(LogTypes.Messages, LogLevels.Minor, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Resource.Msg_AuditMotorNoApplicationFound);
            auditData.Add(Resource.Msg_AuditMotorNoApplicationFound);
            return true;
        }

        /// <summary>
        /// Refreshes the 16 GUID bytes held in the given SecondaryUserMemory from the motor's
        /// secondary memory. It returns false when the read reports failure or any exception is
        /// thrown, and it logs the exception case.
        /// </summary>
        public bool UpdateGuidInSecondaryUserMemory(SecondaryUserMemory secondaryUserMemory)
        {
            try
            {
                // The map offset of eeGUID_0 is both the read address and the first index written
                // back into secondaryUserMemory.
                var guidIndex = secondaryUserMemory.EEMap.OffsetOfParameter("eeGUID_0");

                CommManager.OpenCommunication();
                CommManager.EnsurePasstruAndTestModeActive();

                // The offset is cast to byte, so only its low eight bits select the read address.
                // The 0x0 argument is passed alongside it.
                if (CommManager.ReadSecondaryUserMemory((byte)guidIndex, 0x0, 16, out var data))
                {
                    for (int i = 0; i < data.Count(); i++)
                    {
                        // Copies each byte returned, so the number written follows data's length.
                        // Byte i goes to index guidIndex + i, for example guidIndex 0x20 fills
                        // 0x20 through 0x2F for 16 bytes.
                        secondaryUserMemory.ByteValueAt((short)(guidIndex + i), data[i]);
                    }
                    return true;
                }
                return false;
            }
            catch
            {
                // The exception itself is discarded; only a fixed message is logged.
                Logger.Log(LogTypes.Exceptions, LogLevels.Major, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Resource.Msg_ReadFromMotorError);
                return false;
            }
            finally
            {
                // Runs on every path, including the early returns and the catch, so the connection
                // opened above is always closed.
                CommManager.CloseCommunication();
            }
        }

        /// <summary>
        /// The parameterless overload looks only at the local license, not at the motor. It allows
        /// the audit for internal-use licenses or a customer ID equal to LAB in any letter case.
        /// </summary>
        protected virtual OperationSuccess IsMotorAuditAllowed()
         {
             if (LicenseProvider.IsInternalUse || string.Equals(LicenseProvider.CustomerID, "LAB", StringComparison.InvariantCultureIgnoreCase))
             {
                 return new OperationSuccess() { Success = true };
             }

             // GetAuditData shows this AdditionalInfo text to the user as the refusal reason.
             return new OperationSuccess() { Success = false, AdditionalInfo = "Customer license" };
         }

        /// <summary>
        /// Checks the customer letters stored in the motor's user memory against this programmer's
        /// license. Communication is opened and test mode ensured before the read.
        /// </summary>
        protected virtual OperationSuccess IsMotorAuditAllowed(UserMemory mem)
        {
            // The absolute address is the user-memory start offset (high byte shifted up 8, plus
            // the low byte) plus the map offset of _nvLtr1. For example, high 0x01, low 0x20 and
            // parameter offset 0x10 give 0x0130.
            var customerLettersOffset = (short)((mem.UserMemoryStartingOffsetHigh << 8) +
                                            mem.UserMemoryStartingOffsetLow +
                                            mem.Map.OffsetOfParameter("_nvLtr1"));

            // The 16-bit address is split for ReadUserMemory. With 0x0130, the offset byte is 0x30
            // (low 8 bits) and the page is 0x01 (bits 8 to 15).
            var cmosOffset = (byte)(customerLettersOffset & 0xFF);

            var cmosPage = (byte)(customerLettersOffset >> 8);

            CommManager.OpenCommunication();
            CommManager.EnsurePasstruAndTestModeActive();

            // Read the 5 bytes of CMOS memory starting at the customer letters location, and check the access.
            if(!CommManager.ReadUserMemory(out var data, out var bytesRead, cmosOffset, cmosPage, 5))
                //if the 1st read fails, try it again.
                if (!CommManager.ReadUserMemory(out data, out bytesRead, cmosOffset, cmosPage, 5))
                {
                Logger.Log(LogTypes.Exceptions, LogLevels.Major, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    "Could not read customer letters from secondary memory.");
                // After two failed reads the result is a failure carrying the could-not-read
                // message, so GetAuditData would show that text.
                return new OperationSuccess() { Success = false, AdditionalInfo = CommonResource.Msg_CouldNotReadDataFromMotor };
            }

             // A successful read gives Success only when the letters match this license;
             // AdditionalInfo is left unset.
             return new OperationSuccess() {Success = MotorAccessAllowed(data)};
        }

        /// <summary>
        /// Decides whether this programmer may access a motor from the first five customer-letter
        /// bytes. Blank letters, LAB, this license's customer ID or one of its related IDs allow
        /// access. Any other value refuses it.
        /// </summary>
        protected bool MotorAccessAllowed(byte[] letters)
        {
            // Take the first 5 bytes from the data, to limit the check to 5 bytes.
            letters = letters.Take(5).ToArray();

            // Check for the special values that mean the customer letters are blank.
            if (Array.TrueForAll(letters, x => x == 0) || Array.TrueForAll(letters, x => x == 0xFF))
                return true;

            // First, read in the "literal" customer name.  This is the customer id.
            // The data may not be a fully null-terminated string.  It could be "CMLF", where C M and L are valid characters,
            // and F is an invalid, non-ascii character.
            var customerLiteral = Encoding.ASCII.GetString(letters).Trim();
            // Trim removes only whitespace, so embedded NULs survive it. The string is cut at the
            // first NUL: bytes 'A','B','C',0,0 give "ABC".
            if (customerLiteral.Contains('\0'))
                customerLiteral = customerLiteral.Substring(0, customerLiteral.IndexOf('\0'));

            // If the programmer is not licensed, access is not permitted.
            if (customerLiteral.Equals("LAB", StringComparison.OrdinalIgnoreCase) || customerLiteral == LicenseProvider.CustomerID)
                return true;

            // Unlike the LAB test, the comparisons with CustomerID and with the related IDs are
            // case-sensitive.
            if (LicenseProvider.RelatedCustomerIDs.Contains(customerLiteral))
                return true;

            return false;
        }

        /// <summary>
        /// Copies values from primary user memory into userMemory.SecondaryUserMemory using the
        /// mapping file at MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH. The default uses
        /// SpecialEntries; passing false uses CustomerEntries. It always returns true.
        /// </summary>
        protected virtual bool UpdateSecondaryMemoryByUserMemory(UserMemory userMemory, bool isForSepecialEntries = true)
        {
            var mapMemory = new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>, MemorySecondaryMemoryMapEntryBase>();
            // The map file is loaded again on every call, so edits to it take effect on the next
            // call.
            mapMemory.Initialize(MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH);
            var entries = mapMemory.MemoryMapDefinitions?.SpecialEntries;

            if (!isForSepecialEntries)
                entries = mapMemory.MemoryMapDefinitions?.CustomerEntries;

            // A missing definitions block or entry list means there is nothing to copy, and that
            // counts as success.
            if (entries == null)
                return true;
            foreach (var entry in entries)
            {
                CopyFromPrimaryToSecondary(userMemory, entry);
            }
            return true;
        }

        /// <summary>
        /// Searches the named applications in list order and returns the first program
        /// configuration whose Guid equals programId. programId itself is never changed, despite
        /// being passed by ref.
        /// </summary>
        protected virtual (bool foundProgram, string applicationName, string programName, Guid programId) LocateProgram(List<string> applicationNames, ref Guid programId)
        {
            var foundProgram = true;                            //default to this, even if we couldn't find it

            foreach (var applicationName in applicationNames)
            {
                // The .MELVAVEL_Application file is tried first; the .X13_Application file is used only
                // when the first does not exist.
                var appPath = Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath, applicationName + ".MELVAVEL_Application");

                //if we couldn't find the file, check for a .X13_Application and if it does not exist either, skip this application
                if (!System.IO.File.Exists(appPath))
                {
                    appPath = Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath, applicationName + ".X13_Application");
                    if (!System.IO.File.Exists(appPath))
                    {
                        // An application with neither file is skipped silently, so a list with no
                        // files on disk returns empty names.
                        continue;
                    }
                }

                // Get Application file from store
                var applicationDataModel = GetApplicationData<ApplicationDataModel>(appPath);
                // The copy is needed because a ref parameter cannot be captured inside the lambda
                // below.
                var guid = programId;

                // Get configuration from Application file
                var config = applicationDataModel.ProgramConfigurations.FirstOrDefault(p => p.Guid == guid);

                // If we found the config...
                if (config != null)
                {
                    // The first matching application wins; later names in the list are not
                    // examined.
                    return (true, applicationName, config.Name, programId);
                }
            }
            // No match gives empty names while foundProgram is still true. GetAuditData then goes
            // on to its blank-identifier check.
            return (foundProgram, string.Empty, string.Empty, programId);
        }

        /// <summary>
        /// Reads the 16-byte program identifier from user memory at the absolute address of GUID_0.
        /// It returns Guid.Empty when the read reports failure.
        /// </summary>
        protected virtual Guid ReadProgramIdentifier()
        {
            // This instance is created only to get the start offsets and the map used for the
            // address calculation; no motor data is loaded into it.
            var dummyMem = CreateUserMemory(null);

            // Calculate the Motor ID offset for now.
            var guidOffset = (short)((dummyMem.UserMemoryStartingOffsetHigh << 8) +
                                            dummyMem.UserMemoryStartingOffsetLow +
                                            dummyMem.Map.OffsetOfParameter("GUID_0"));

            // Same address split as the customer-letter read: the low byte is the offset and bits
            // 8 to 15 are the page.
            if (CommManager.ReadUserMemory(out byte[] data, out short bytesRead, (byte) (guidOffset & 0xFF),
                (byte) ((guidOffset >> 8) & 0xFF), 16))
            {
                // Take(16) passes the Guid constructor the exact 16 bytes it requires when the
                // buffer is longer.
                return new Guid(data.Take(16).ToArray());
            }

            Logger.Error(LogTypes.Messages, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not obtain the program identifier from the motor.");
            // Guid.Empty is all zeros, which GetAuditData treats as a blank, unprogrammed
            // identifier.
            return Guid.Empty;
        }

        /// <summary>
        /// Copies one mapped value from primary to secondary memory, with the entry's ParameterType
        /// choosing the access width.
        /// </summary>
        private void CopyFromPrimaryToSecondary(UserMemory userMemory, MemorySecondaryMemoryMapEntryBase mappingEntity)
        {
            var memoryParameter = mappingEntity.MemoryParameter;
            var secondMemoryParameter = mappingEntity.SecondaryMemoryParameter;
            // Word, LongWord and Ascii values move through their typed accessors, so each is
            // copied whole rather than byte by byte.
            switch (mappingEntity.ParameterType)
            {
                case MemoryDataType.Word:
                    userMemory.SecondaryUserMemory.WordValueAt(secondMemoryParameter, userMemory.GetWordValueAt(memoryParameter));
                    break;
                case MemoryDataType.LongWord:
                    userMemory.SecondaryUserMemory.LongWordValueAt(secondMemoryParameter, userMemory.GetLongWordValueAt(memoryParameter));
                    break;
                case MemoryDataType.Ascii:
                    userMemory.SecondaryUserMemory.AsciiValueAt(secondMemoryParameter, userMemory.GetAsciiValueAt(memoryParameter));
                    break;
                // Byte, Binary and any type not listed are copied as a single byte.
                case MemoryDataType.Byte:
                case MemoryDataType.Binary:
                default:
                    var value = userMemory.GetByteValueAt(memoryParameter);
                    userMemory.SecondaryUserMemory.ByteValueAt(secondMemoryParameter, value);
                       
                    break;
            }
        }

        /// <summary>
        /// Mirrors CopyFromPrimaryToSecondary in the opposite direction, writing secondary values
        /// back into primary memory through the Update accessors. It uses only CustomerEntries from
        /// the caller-supplied map file and always returns true.
        /// </summary>
        protected virtual bool UpdateUserMemoryBySecondaryMemory(UserMemory userMemory, string memorySecondaryMemoryMappingFilePath)
        {
            var mapMemory = new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>, MemorySecondaryMemoryMapEntryBase>();
            mapMemory.Initialize(memorySecondaryMemoryMappingFilePath);
            
            var entries = mapMemory.MemoryMapDefinitions?.CustomerEntries;
            if (entries == null)
                return true;
            foreach (var entry in entries)
            {
                // The type dispatch matches the one in CopyFromPrimaryToSecondary, so an entry
                // moves with the same width in either direction.
                switch (entry.ParameterType)
                {
                    case MemoryDataType.Word:
                        userMemory.UpdateWordValueAt(entry.MemoryParameter, userMemory.SecondaryUserMemory.WordValueAt(entry.SecondaryMemoryParameter));
                        break;
                    case MemoryDataType.LongWord:
                        userMemory.UpdateLongWordValueAt(entry.MemoryParameter, userMemory.SecondaryUserMemory.LongWordValueAt(entry.SecondaryMemoryParameter));
                        break;
                    case MemoryDataType.Ascii:
                        userMemory.UpdateAsciiValueAt(entry.MemoryParameter, userMemory.SecondaryUserMemory.AsciiValueAt(entry.SecondaryMemoryParameter));
                        break;
                    case MemoryDataType.Byte:
                    case MemoryDataType.Binary:
                    default:
                        // Unlisted types fall back to a single byte, as in the forward copy.
                        userMemory.UpdateByteValueAt(entry.MemoryParameter, userMemory.SecondaryUserMemory.ByteValueAt(entry.SecondaryMemoryParameter));
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// The base implementation accepts every tap count.
        /// </summary>
        protected virtual bool IsValidatelicense(byte numOfTaps) => true;

        /// <summary>
        /// Do custom payload work
        /// </summary>
        /// <param name="applicationName"></param>
        /// <param name="programName"></param>
        /// <returns>The report to display to the user</returns>
        protected virtual string PopulateAuditOutput(string applicationName, string programName) => string.Empty;

        /// <summary>
        /// Attempts to recover the connected motor with the data the user provides to the recovery dialog.
        /// </summary>
        /// <param name="recoveryCb">Callback to invoke to obtain the data for recovery</param>
        /// <param name="userMemory">The motors vEE array.</param>
        /// <param name="userCancelled">Returns true if the recovery is cancelled or the motor still cannot be recovered and the programmer gives up.</param>
        /// <param name="userHandled">Return true if the motor was not recovered, but the programmer has handled the error with a dialog and should not present one.</param>
        /// <param name="verificationRecoveryStatus">Returns the verification recovery status after you apply the recovery</param>
        /// <returns>True if the motor has been recovered.</returns>
        protected virtual bool PerformMotorRecovery(Func<DataRecoveryInfo> recoveryCb, UserMemory userMemory, out bool userCancelled, out bool userHandled, ref VerificationRecoveryStatus verificationRecoveryStatus)
        {
            userHandled = false;
            userCancelled = false;

            Logger.Log(LogTypes.Messages, LogLevels.Minor, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Resource.Msg_MotorDataCorruptAttemptingRecovery);
            
            DataRecoveryInfo recInfo;
            // Repeats only when the salvage file is missing and the user agrees to try again.
            // Every other path returns from inside the loop.
            do{
                
                recInfo = MotorRecoveryGetRecoveryInfo(recoveryCb, string.Empty, userMemory);
                // A null result from the salvage prompt means cancel. The status is overwritten
                // here, unlike the |= updates below, which add flags.
                if (recInfo == null)
                {
                    // The user cancelled out of prompting for recovery info.
                    userCancelled = true;
                    verificationRecoveryStatus = VerificationRecoveryStatus.UserHasNotInitiatedRecovery;
                    Logger.Log(LogTypes.Messages, LogLevels.Fatal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Resource.Msg_MotorRecoveryAbortedByUser);
                    return false;
                }
                
                // The file name comes from the returned serial number with no prefix. That is
                // either the motor's own serial or the one the user entered through the callback.
                var motFile = GetMotFilePath(recInfo.SerialNumber);
                var fileInfo = new FileInfo(motFile);
                // The FileInfo is checked again because the serial the user entered may not have a
                // salvage file.
                if (!fileInfo.Exists)
                {
                    //there is no data for that model recovery
                    if (!InteractivityService.ConfirmationDialog(Resource.Msg_SalvageDataForMotorNotFoundTryAgain, Resource.Msg_MotorError))
                    {
                        userCancelled = true;
                        verificationRecoveryStatus |= VerificationRecoveryStatus.RecoveryDataFileNotFound;
                        return false;
                    }
                    // Clearing recInfo is what makes the while condition loop back to the prompt.
                    recInfo = null;
                }
                else
                {
                    // Read the settings into the supplied user memory instance.
                    userMemory.LoadFromMotorolaHexFile(motFile, out var hexFileException);
                    // A parse failure shows its own error dialog, yet userHandled stays false
                    // here.
                    if (hexFileException)
                    {
                        InteractivityService.ErrorDialog(Resource.Msg_ConnectedMotorContainsInvalidDataReadOfSalvageFileFailed, Resource.Msg_WriteToMotor);
                        Logger.Log(LogTypes.Messages, LogLevels.Major, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Resource.Msg_ConnectedMotorContainsInvalidDataReadOfSalvageFileFailed);
                        verificationRecoveryStatus |= VerificationRecoveryStatus.RecoveryDataReadFailed;
                        return false;
                    }

                    // Update the vEE array in the vEE array with the recovery data.
                    verificationRecoveryStatus |= VerificationRecoveryStatus.RecoveryDataFileReadCorrectly;


                    bool cableCheckPromptDisplayed;
                    // On write failure the status is overwritten, and userHandled reports whether
                    // the write method already showed the final failure dialog.
                    if (!MotorRecoveryWriteDataToMotor(userMemory, out cableCheckPromptDisplayed, out userHandled))
                    {
                        verificationRecoveryStatus = VerificationRecoveryStatus.UserHasNotInitiatedRecovery;
                        return false;
                    }
                    // cableCheckPromptDisplayed is passed on so the verify step does not show the
                    // cable prompt a second time.
                    return MotorRecoveryVerifyvEEWrite(userMemory, cableCheckPromptDisplayed, out userHandled);
                  
                }
            } while (recInfo == null);
            
            // Only reachable if the loop ends with recInfo set, which no path inside the loop
            // allows.
            return false;
        }

        /// <summary>
        /// Writes the restored data to the motor from the supplied memory array.  If this fails, a prompt is presented to the programmer prompting them 
        /// to verify the integrity of the communication cable, and to power-cycle the motor if necessary.
        /// Since power cycling the motor appears to enable the original data to "write-ability", we still need to write the data out one more time.
        /// </summary>
        /// <param name="userMemory">A memory array that contains the restored data.</param>
        /// <param name="cableCheckPromptDisplayed">True, if the programmer was prompted to check the communication cable, and the UI has been updated 
        /// so that the cable check prompt will not display on somewhere in the future.</param>
        /// <param name="userHandled"></param>
        /// <returns></returns>
        protected virtual bool MotorRecoveryWriteDataToMotor(UserMemory userMemory, out bool cableCheckPromptDisplayed, out bool userHandled)
        {
            // Update the checksums in the restored vEE array before writing it to the motor.
            userMemory.RecalculateStoredChecksums();

            cableCheckPromptDisplayed = false;
            userHandled = false;
            var ret = string.Empty;
            WriteUserMemoryErrorCode code;
            // The whole restored image is written from the start offsets for
            // UserMemoryBytesToReadWrite bytes. Its checksums were recalculated above, so they
            // match the salvage data.
            if (!CommManager.WriteMotorFlash(
                userMemory.VEE.ToArray(),
                userMemory.UserMemoryStartingOffsetLow,
                userMemory.UserMemoryStartingOffsetHigh,
                (short)userMemory.UserMemoryBytesToReadWrite(), ref ret, out code))
            {
                Logger.Log(LogTypes.Exceptions, LogLevels.Major, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not write vEE to motor during recovery - 1st attempt.");
                
                InteractivityService.ErrorDialog(Resource.Msg_CableCheckRecovery, Resource.Title_MotorRecoveryFailure);

                // Recorded so the verify step skips its own cable prompt after this dialog.
                cableCheckPromptDisplayed = true;

                // (Try again)
                if (!CommManager.WriteMotorFlash(
                    userMemory.VEE.ToArray(), 
                    userMemory.UserMemoryStartingOffsetLow, 
                    userMemory.UserMemoryStartingOffsetHigh, 
                    (short)userMemory.UserMemoryBytesToReadWrite(), ref ret, out code))
                {
                    Logger.Log(LogTypes.Exceptions, LogLevels.Major, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not write vEE to motor during recovery - 2nd attempt. Aborting.");
                    InteractivityService.ErrorDialog(Resource.Msg_RecoveryFailed, Resource.Title_MotorRecoveryFailure);
                    // Both attempts failed and a final dialog was shown, so the caller should not
                    // show another.
                    userHandled = true;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the data to the motor, and the user has changed the message to be more clear, the vEE array can only be written to
        /// the motor once, and immediately after the first write to the 90107082, the prompt that indicates the communication cable is
        /// bad appears.  This only occurrs if this is the first write to the motor after it was plugged in.  After persisting through the data recovery
        /// procedure again, everything works fine the second time
        /// This isn't proven, but this appears to occur because the CPU clock switches to full speed after the first access, which
        /// fixes a timing related issue.  First attempts it once again, and if that fails, it prompts the user to check the communication
        /// cable.  Once this occurs, this method prompts the user to check the communication cable, and then attempts to write the data to the
        /// motor a second time (the first attempt's failure is not logged - OK?).
        /// </summary>
        /// <param name="userMemory">The motors vEE array.</param>
        /// <param name="cableCheckPromptDisplayed">True, if the programmer was prompted to check the communication cable, and the UI has been updated so that 
        /// the cable check prompt will not display on somewhere in the future.</param>
        /// <param name="userHandled">True, if the programmer was prompted to recover the data.</param>
        /// <returns></returns>
        protected virtual bool MotorRecoveryVerifyvEEWrite(UserMemory userMemory, bool cableCheckPromptDisplayed, out bool userHandled)
        {
            var ret = string.Empty;
            userHandled = false;
            // NOTE, this always reports a good checksum the second time, regardless of the validity of the data in the vEE array bein written

            if (CommManagerCode.MotorInternalMemoryChecksumVerificationSuccess == CommManager.RequestMotorMemoryChecksumVerification(MemorySections))
            {
                Logger.Log(LogTypes.Messages, LogLevels.Minor, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Resource.Msg_MotorRecoverySuccessful);
                return true;
            }

            // If the cable check has not been presented yet, present it.
            if (!cableCheckPromptDisplayed)
            {
                // The cable prompt is shown only when the write step did not already show it.
                Logger.Log(LogTypes.Exceptions, LogLevels.Major, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, "Could not verify the integrity of vEE during recovery. Prompting user for cable check.");
                InteractivityService.ErrorDialog(Resource.Msg_CableCheckRecovery, Resource.Title_MotorWriteFailure);
            }

            WriteUserMemoryErrorCode code;
            // The result of this rewrite is ignored; the checksum request below alone decides
            // success.
            CommManager.WriteMotorFlash(
                userMemory.VEE.ToArray(), 
                userMemory.UserMemoryStartingOffsetLow, 
                userMemory.UserMemoryStartingOffsetHigh, 
                (short)userMemory.UserMemoryBytesToReadWrite(), 
                ref ret, out code);

            // Success on this second verification still returns true, with userHandled false.
            if (CommManagerCode.MotorInternalMemoryChecksumVerificationSuccess == CommManager.RequestMotorMemoryChecksumVerification(MemorySections))
            {
                Logger.Log(LogTypes.Messages, LogLevels.Minor, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Resource.Msg_MotorRecoverySuccessful);
                return true;
            }

            InteractivityService.ErrorDialog(Resource.Msg_RecoveryDataVerificationFailure, Resource.Title_MotorRecoveryFailure);
            Logger.Log(LogTypes.Messages, LogLevels.Major, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Resource.Msg_CouldNotRecoverMemoryMapData);
            // The failure dialog has been shown, so callers should not show another.
            userHandled = true;
            return false;
        }

        /// <summary>
        /// Prompts the user for the salvage information they need to recover their connected motor.
        /// </summary>
        /// <param name="recoveryCb">The callback that will present a dialog to the user to retrieve the salvage information</param>
        /// <param name="filenamePrefix"></param>
        /// <param name="userMemory">userMemory</param>
        /// <returns>The Recovery data containing the salvage information, or null if they cancel.</returns>
        protected virtual DataRecoveryInfo MotorRecoveryGetRecoveryInfo(Func<DataRecoveryInfo> recoveryCb, string filenamePrefix, UserMemory userMemory)
        {

            DataRecoveryInfo recInfo;
            // The serial number in base 36 is the salvage file's name, with filenamePrefix in
            // front when one is given. PerformMotorRecovery passes an empty prefix.
            var motorSN  = userMemory.SerialNumberAsBase36;
            var motFile =
                GetMotFilePath(!string.IsNullOrEmpty(filenamePrefix) ? filenamePrefix + motorSN : motorSN);

            var fileInfo = new FileInfo(motFile);
            // A serial equal to long.MaxValue in base 36 is treated as unusable, so the user is
            // asked even when a matching file exists.
            var isMaxSN = motorSN.Equals(userMemory.HextoBase36(long.MaxValue),
                StringComparison.InvariantCultureIgnoreCase);
            
            // Both operands are plain bools, so the non-short-circuit | gives the same result as
            // ||.
            if (!fileInfo.Exists | isMaxSN)
            {
                // The missing-file error is logged only for a real serial; a max serial goes
                // straight to the prompt.
                if(isMaxSN == false)
                Logger.Log(LogTypes.Exceptions, LogLevels.Fatal, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,  "Could not find a recovery file for SN (encoded) " + motorSN
                                                                                                   + " (raw) " + userMemory.SerialNumber.ToString("X2") + " at "
                                                                                                   + ApplicationSettingService.FilePaths.RecoveryFilePath);
                // The recovery file does not exist, or has a max serial number.  
                // Ask the user for the recovery information through the callback.
                recInfo = recoveryCb.Invoke();
            }
            else
            {

                // The file exists, so the motor's own serial is returned and PerformMotorRecovery
                // resolves the same file from it. recoveryCb is invoked only on the other branch,
                // so it must not be null when no file is found or the serial is the maximum.
                recInfo = new DataRecoveryInfo() { SerialNumber = motorSN };
            }

            return recInfo;
        }


        /// <summary>
        /// Reads the motor checksums and validates flash, eeprom, and cmos.
        /// </summary>
        /// <param name="commManager">Handle to commManager</param>
        /// <param name="memorySections">The array of memory sections that we should attempt to verify the integrity of.</param>
        /// <param name="testModeActive"></param>
        /// <returns></returns>
        protected virtual CommManagerCode ValidateBeforeRead(ICommManager commManager, MemorySectionNumber[] memorySections, bool testModeActive = false) => commManager.RequestMotorMemoryChecksumVerification(memorySections, testModeActive);

        /// <summary>
        /// Subclasses of MotorProgramService may override this method if they need to perform more actions after a succesful read of a motors userrmemory
        /// </summary>
        /// <param name="userMemory"></param>
        /// <param name="handledByUser"></param>
        /// <returns></returns>
        protected virtual bool MotorSpecificActionsAfterRead(UserMemory userMemory, out bool handledByUser)
        {
            // Default is to do nothing.
            handledByUser = false;
            // The base implementation does nothing else and reports success with handledByUser
            // false.
            return true;
        }

        /// <summary>
        /// Subclasses of MotorProgramService may override this method to provide additional validation of what has been read in from the motor
        /// before we return it to the calling application.
        /// </summary>
        /// <param name="userMemory"></param>
        /// <returns></returns>
        protected virtual bool ValidateMotorSpecificBeforeRead(UserMemory userMemory)
        {
            // The base implementation accepts any memory contents.
            return true;
        }
    }
    
}
