/*
 * Runs motor-type-51 work on top of the shared Ensite base service: it reads, resets and imports
 * diagnostic memory, tests cables, and gates program and application work by speed count.
 * Diagnostic methods build a new secondary memory object each call, fill it from the motor or from
 * CSV text, and pass it to the base class's ProcessSecondaryMemory. Methods that talk to the motor
 * close communication when they finish. Program methods read speed counts from files in the
 * configured application folder. They call the base implementation only when the counts agree;
 * otherwise they log an error and return false.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using Encryption = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.Encryption;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteBase.BusinessLogic;
using DorsaTra.Motors.MPT51.Infrastructure.Helpers;
using MemoryMapHelper = DorsaTra.Motors.MPT51.Infrastructure.Helpers.MemoryMapHelper;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces;
using DorsaTra.Motors.MPT51.Infrastructure.BusinessLogic.Interfaces;

namespace DorsaTra.Motors.MPT51.BusinessLogic
{
    /// <summary>
    /// The diagnostic methods never let an exception escape. They log it and return null, so
    /// callers must check for null before using the result.
    /// </summary>
    public partial class MPT51MotorProgramService<TUserMemory, TSecondaryUserMemory> : EnsiteBaseMotorProgramService<UserMemoryMPT51, SecondaryUserMemoryMPT51>, IMPT51MotorProgramService
    {
        private IConfigurationBusinessLogic _configurationManager;

        /// <summary>
        /// Sets the values the base class reads for this motor: the motor type id, the file name of
        /// the secondary memory mapping, and the three memory sections it works with.
        /// </summary>
        public MPT51MotorProgramService(IApplicationSettingsServiceBase applicationSettingService, IApplicationRepository applicationRepository, IProgramRepository programRepository, ICommunicationService communicationService, ISharedVariablesService sharedVariablesService, IAppLogger logger, ISerialLogService serialLogService, ICommManager commManager, ILicenseProvider licenseProvider, IInteractivityService interactivityService, IIntegrityVerification integrityVerificationService, IConfigurationBusinessLogic configurationManager, IProgrammingLog programmingLog)
          : base(applicationSettingService, applicationRepository, programRepository, communicationService, sharedVariablesService, logger, serialLogService, commManager, licenseProvider, interactivityService, integrityVerificationService, programmingLog)
        {
            this.MotorTypeId = (short)51;
            MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH = "vEE_MPT51_sEE_Type6_Def.bin1";
            MemorySections = new MemorySectionNumber[] { MemorySectionNumber.MemorySection0, MemorySectionNumber.MemorySection1, MemorySectionNumber.MemorySection2 };
            _configurationManager = configurationManager;
        }

        public override ProgramConfigurationModel InitializeConfigurationModel(UserMemory userMemory)
        {
            // Callers must pass a UserMemoryMPT51. Any other type makes the cast yield null, and
            // reading MaxDiscreteSpeeds then throws.
            var memory = userMemory as UserMemoryMPT51;

            var discreteSpeeds = memory.MaxDiscreteSpeeds;

            return new MPT51ConfigurationModel(memory, discreteSpeeds);
        }

        /// <summary>
        /// Returns true on every path. Its only effect is to clear bit 0x20 of _nvPassmarksNew in
        /// motorUserMemory, and it does so only in factory programmer mode when that bit is set.
        /// </summary>
        protected override bool MarkFactoryProgrammerInitialRead(DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory motorUserMemory, DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory userMemory, Action<DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer.ProgrammingMotorProgressUpdatedArgs> updateProgrammingProgress, string errorMessage)
        {
            if (!SharedVariablesService.IsFactoryProgrammer)
            {
                return true;
            }

            // When the bit is already clear, the write is skipped. For example, a stored 0x25 has
            // the bit set and is rewritten as 0x05, while a stored 0x05 is left alone.
            if ((motorUserMemory.GetByteValueAt("_nvPassmarksNew") & 0x20) == 0)
            {
                return true;
            }

            // Bit Mask off "waiting for factory reset" flag now that full read has been completed
            motorUserMemory.UpdateByteValueAt(
                "_nvPassmarksNew",
                (byte)(motorUserMemory.GetByteValueAt("_nvPassmarksNew") & ~(0x20)));

            return true;
        }

        /// <summary>
        /// Reads diagnostic memory over the serial link or over NFC, depending on the interface
        /// type. A failed read or any exception returns null.
        /// </summary>
        public override MotorMemoryDiagnosticModelCollection ReadBlaKBoxMotorDiagnostic()
        {
            try
            {
                var _secondaryMemory = new SecondaryUserMemoryMPT51(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.Firmware3);
                // Both read paths fill the same object, so the processing on the last step does
                // not depend on how the bytes arrived.
                if (IsSerialTypeInterface)
                {
                    if (!ReadSecondaryMemory(_secondaryMemory))
                    {
                        return null;
                    }
                }
                else
                {
                    if (!ReadBlaKBoxNfc(_secondaryMemory))
                    {
                        return null;
                    }
                }

                return ProcessSecondaryMemory(_secondaryMemory);
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.FileOnly, Resource.LOGGING_MODULE_NAME_BLAKBOX, ex.Message, ex);

                return null;
            }
            finally
            {
                // Runs on every exit, including the early null returns and the exception path, so
                // the link is closed after each attempt.
                this.CommManager.CloseCommunication();
            }
        }

        /// <summary>
        /// Reads secondary memory, clears the diagnostic area, writes it back and returns the
        /// processed result of the buffer as written. The motor is not read again afterwards.
        /// </summary>
        public override MotorMemoryDiagnosticModelCollection BlaKBoxMotorFactoryReset(bool internalUser)
        {
            try
            {
                var _secondaryMemory = new SecondaryUserMemoryMPT51(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.Firmware3);

                // Unlike the read method, this one always uses ReadSecondaryMemory and has no NFC
                // branch.
                if (!ReadSecondaryMemory(_secondaryMemory))
                {
                    return null;//Unable to read secondary memory, exit
                }

                // The range is half-open: it starts at the offset of eeTBD_fault634 and stops
                // before the offset of eeNFCpass_00. For example, offsets 100 and 110 would set
                // bytes 100 to 109 to 0xff.
                for (var i=_secondaryMemory.EEMap.OffsetOfParameter("eeTBD_fault634"); i < _secondaryMemory.EEMap.OffsetOfParameter("eeNFCpass_00"); i++)
                    _secondaryMemory.SEE[i] = 0xff;

                // Which fields are cleared depends on internalUser, so internal and external
                // resets can leave different data behind.
                _secondaryMemory.ResetDiagnostics(internalUser);

                // This must follow every byte change above. If it ran earlier, the stored
                // checksums would not match the bytes sent to the motor.
                _secondaryMemory.RecalculateStoredChecksums();
                // The write uses the memory object's own start offsets and length, so exactly the
                // region that was read is written back.
                if (!CommManager.WriteSecondaryUserMemory(_secondaryMemory.UserMemoryStartingOffsetLow, _secondaryMemory.UserMemoryStartingOffsetHigh, _secondaryMemory.UserMemoryBytesToReadWrite, _secondaryMemory.SEE.ToArray()))
                    return null; //Unable to write secondary memory, exit

                return ProcessSecondaryMemory(_secondaryMemory);
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.FileOnly, Resource.LOGGING_MODULE_NAME_BLAKBOX, ex.Message, ex);

                return null;
            }
            finally
            {
                this.CommManager.CloseCommunication();
            }
        }

        /// <summary>
        /// Returns true only when three things hold: the test code is Success, every upper-nibble
        /// bit of byte0 is set, and bits 5 and 6 of byte1 are set. For example, byte0 0xF3 passes
        /// (0xF3 &amp; 0xF0 = 0xF0) but 0xE0 fails, and byte1 0x7F passes but 0x40 fails.
        /// </summary>
        public override bool RunCableTest(out string message)
        {
            var cableTestResult = CommManager.RunCableTestBothDirections(out var byte0, out var byte1);
            // The message carries only the result code. A false return can therefore still say
            // Success when the byte checks fail.
            message = cableTestResult.ToString();
            return cableTestResult == CommManagerCode.Success && ((byte0 & 0xf0) == 0xf0) && ((byte1 & 0x60) == 0x60);
        }

        /// <summary>
        /// Uses the express test but applies the same code check and bit checks as RunCableTest.
        /// </summary>
        public override bool RunExpressCableTest(out string message)
        {
            var cableTestResult = CommManager.RunExpressCableTestBothDirections(out var byte0, out var byte1);
            message = cableTestResult.ToString();
            return cableTestResult == CommManagerCode.Success && ((byte0 & 0xf0) == 0xf0) && ((byte1 & 0x60) == 0x60);
        }

        /// <summary>
        /// Compares the speed count of the program's current application with that of the
        /// destination application. The program file itself is not opened.
        /// </summary>
        public bool ProgramCanMoveValidation(DorsaTra.Common.MotorProgramInformation programInformation, string applicationName)
        {
            if (CanSaveProgramToApplication(programInformation.Application.Name, applicationName))
            {
                return true;
            }

            Logger.Log(DorsaTra.Utilities.Logging.LogTypes.FileAndStatus, LogLevels.Error, Resource.LOGGING_MODULE_NAME, Resource.Msb_ApplicationAndProgramDifferentSpeeds, null);
            return false;
        }
        #region Protected Methods

        #region Secondary Memory Methods

        /// <summary>
        /// The base class calls this override so that generic reads get the layout for this motor.
        /// </summary>
        protected override SecondaryUserMemory CreateSecondaryUserMemory(SecondaryMemoryReadType readMode)
        {
            return new SecondaryUserMemoryMPT51(MemoryMapHelper.GetSecondaryMemoryMap(), readMode);
        }

        /// <summary>
        /// Always returns a new object built from the current memory map, so each caller gets its
        /// own buffer.
        /// </summary>
        private SecondaryUserMemoryMPT51 GetSecondaryMemory(SecondaryMemoryReadType readMode = SecondaryMemoryReadType.Firmware3)
        {
            return new SecondaryUserMemoryMPT51(MemoryMapHelper.GetSecondaryMemoryMap(), readMode);
        }

        #endregion

        #region Secondary Memory Processors

        /// <summary>
        /// Turns every byte-typed host report definition outside checksum section 0 into a raw
        /// entry holding its parameter name, current value and description.
        /// </summary>
        private ObservableCollection<MotorMemoryDiagnosticRawEntity> GetDiagnosticRawData(SecondaryUserMemoryMPT51 secondaryUserMemory)
        {
            var data = new List<MotorMemoryDiagnosticRawEntity>();

            var firstNonDiagOffset = secondaryUserMemory.EEMap.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt;
            // The +2 makes the excluded range end two bytes past the end of the section.
            var lastNonDiagOffset = secondaryUserMemory.EEMap.MemoryMapDefinitions.MetaData.ChksumSection0EndInt + 2;

            // An entry is kept if it has no offset, starts at or after lastNonDiagOffset, or ends
            // before firstNonDiagOffset. For example, with begin 10 and end 40, bytes 10 to 41 are
            // excluded. A 2-byte entry at 42 is kept, one at 41 is dropped, one at 8 ends at 9 and
            // is kept, and one at 9 ends at 10 and is dropped.
            var diagnosticDefinitions =
                secondaryUserMemory.EEMap.MemoryMapDefinitions.Entries.Where(i => i.DefinitionType == MemoryMapDefinition.HostReport)
                                      .ToList()
                                      .Where(i => i.Type == MemoryDataType.Byte &&
                                                      (i.Parameter_ByteOffsetInt == null ||
                                                       lastNonDiagOffset <= i.Parameter_ByteOffsetInt ||
                                                       (i.Parameter_ByteOffsetInt + i.Parameter_GetSizeInBytes() - 1) < firstNonDiagOffset));

            foreach (var defn in diagnosticDefinitions)
            {
                object value = null;

                switch (defn.ParameterType)
                {
                    case MemoryDataType.Byte:
                        value = secondaryUserMemory.ByteValueAt(defn.Parameter);
                        break;

                    case MemoryDataType.Word:
                        value = secondaryUserMemory.WordValueAt(defn.Parameter);
                        break;

                    case MemoryDataType.LongWord:
                        value = secondaryUserMemory.LongWordValueAt(defn.Parameter);
                        break;

                    case MemoryDataType.AsciiString:
                        value = secondaryUserMemory.AsciiValueAt(defn.Parameter);
                        break;

                    case MemoryDataType.Bit:
                        value = secondaryUserMemory.BitValueAt(defn.Parameter);
                        break;
                }

                // A parameter type that no case handles leaves the value null, and that definition
                // is skipped.
                if (value != null)
                {
                    data.Add(new MotorMemoryDiagnosticRawEntity(defn.Parameter, value, defn.Parameter_Description));
                }
            }

            return new ObservableCollection<MotorMemoryDiagnosticRawEntity>(data);
        }

        #endregion

        #region CSV Import Data Methods

        /// <summary>
        /// Rebuilds one memory image per CSV row and collects the first model from each processed
        /// row. The result is null when rows is empty, when no row could be processed, or when any
        /// row throws.
        /// </summary>
        public override MotorMemoryDiagnosticModelCollection ImportBlaKBoxMotorDiagnostic(List<BlaKBoxImportFromCSVRowEntity> rows)
        {
            MotorMemoryDiagnosticModelCollection collection = null;

            try
            {
                foreach (BlaKBoxImportFromCSVRowEntity row in rows)
                {
                    // RawBytes holds decimal byte values separated by '|'. A trailing separator
                    // leaves an empty last element.
                    string[] rawValues = row.RawBytes.Split('|');
                    int memorySize;

                    // memorySize is the last index to copy. For example, "1|2|3|" splits into 4
                    // parts with an empty last part, giving 2; "1|2|3" splits into 3 parts, also
                    // giving 2.
                    if (string.IsNullOrEmpty(rawValues[rawValues.Length - 1]))
                    {
                        memorySize = Convert.ToInt32(rawValues.Length - 2);
                    }
                    else
                    {
                        memorySize = Convert.ToInt16(rawValues.Length - 1);
                    }

                    var secondaryMemory = GetSecondaryMemory(SecondaryMemoryReadType.Firmware3);

                    if (secondaryMemory != null)
                    {
                        secondaryMemory.Firmware = row.Firmware;

                        // The bound is inclusive, so memorySize + 1 bytes are copied, starting at
                        // offset 0.
                        for (short i = 0; i <= memorySize; i++)
                        {
                            // Text that is not a number from 0 to 255 makes Convert.ToByte throw.
                            // The catch below then discards the rows already imported.
                            secondaryMemory.ByteValueAt(i, Convert.ToByte(rawValues[i]));
                        }

                        // The firmware is set before processing, so each row is decoded under its
                        // own firmware value.
                        var singleCollection = ProcessSecondaryMemory(secondaryMemory);

                        if (singleCollection != null)
                        {
                            if (collection == null)
                            {
                                collection = new MotorMemoryDiagnosticModelCollection();
                            }

                            if (collection.Models == null)
                            {
                                collection.Models = new ObservableCollection<MotorMemoryDiagnosticModel>();
                            }

                            // Only the first model of each row's result is added.
                            collection.Models.Add(singleCollection.Models.FirstOrDefault());
                        }
                        else
                        {
                            // A row that cannot be processed is logged with its identifying fields
                            // and skipped. The remaining rows are still imported.
                            Logger.Log(LogTypes.FileOnly,
                                                LogLevels.Error,
                                                Resource.LOGGING_MODULE_NAME_BLAKBOX,
                                                "BlaKBox failed to import motor data, Firmware: " + row.Firmware + ", SerialNumber: " + row.SerialNumber + ", MotorGroup: " + row.MotorGroup,
                                                null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This error goes to the status display as well as the file, unlike the per-row
                // errors.
                Logger.Error(LogTypes.FileAndStatus,
                                    Resource.LOGGING_MODULE_NAME_BLAKBOX,
                                    Resource.Msg_BlakBoxImportFromCSVFailed,
                                    ex);

                return null;
            }

            return collection;
        }

        #endregion

        #endregion

        #region Program Methods
        /// <summary>
        /// Returns true only when the license allows the program's speed count. Speed values other
        /// than Five or Nine are rejected.
        /// </summary>
        public override bool ProgramIsValid(string applicationPathPath, string programName)
        {
            var program = GetProgramData<MPT51ConfigurationModel>(applicationPathPath, programName);

            // The program is decoded in place before its speed count is read.
            Encryption.Decode(program);

            switch (program.MaxDiscreteSpeedsSupported)
            {
                case MaxDiscreteSpeeds.Five:
                    return LicenseProvider.IsFiveSpeedModeSupported(ProductTypes.MPT51);
                case MaxDiscreteSpeeds.Nine:
                    return LicenseProvider.IsNineSpeedModeSupported(ProductTypes.MPT51);
                default:
                    return false;
            }
        }

        /// <summary>
        /// An application with no readable speed count is invalid. Every value other than Five is
        /// checked against the nine-speed license.
        /// </summary>
        public override bool ApplicationIsValid(string applicationPathPath)
        {
            var discreteSpeed = GetApplicationSpeed(applicationPathPath);

            if (!discreteSpeed.HasValue)
                return false;

            var discrete5Speed = discreteSpeed.Value == MaxDiscreteSpeeds.Five;

            if (discrete5Speed && !LicenseProvider.IsFiveSpeedModeSupported(ProductTypes.MPT51))
                return false;

            if (!discrete5Speed && !LicenseProvider.IsNineSpeedModeSupported(ProductTypes.MPT51))
                return false;

            return true;
        }

        /// <summary>
        /// The program must be an MPT51ConfigurationModel whenever the application has a known
        /// speed count. Otherwise the cast gives null and the speed check throws.
        /// </summary>
        public override bool AddProgramData(ProgramConfigurationModel programData, string applicationName)
        {
            if (CanSaveProgramToApplication(programData as MPT51ConfigurationModel, applicationName))
            {
                return base.AddProgramData(programData, applicationName);
            }
            else
            {
                Logger.Log(DorsaTra.Utilities.Logging.LogTypes.FileAndStatus, LogLevels.Error, Resource.LOGGING_MODULE_NAME, Resource.Msb_ApplicationAndProgramDifferentSpeeds, null);
                return false;
            }
        }

        /// <summary>
        /// Applies the same speed guard as AddProgramData before the base save.
        /// </summary>
        public override bool SaveProgramData(ProgramConfigurationModel programData, string applicationName)
        {
            if (CanSaveProgramToApplication(programData as MPT51ConfigurationModel, applicationName))
            {
                return base.SaveProgramData(programData, applicationName);
            }
            else
            {
                Logger.Log(DorsaTra.Utilities.Logging.LogTypes.FileAndStatus, LogLevels.Error, Resource.LOGGING_MODULE_NAME, Resource.Msb_ApplicationAndProgramDifferentSpeeds, null);
                return false;
            }
        }

        /// <summary>
        /// The copied item must be a MotorProgramInformation. Its static type selects the overload
        /// that loads the program from its source application file.
        /// </summary>
        public override bool PasteCopiedProgram(MotorApplicationInformation pastedApplication)
        {
            var copiedProgram = SharedVariablesService.CopiedWorkItem.CopiedItem as MotorProgramInformation;

            if (CanSaveProgramToApplication(copiedProgram, pastedApplication.Name))
            {
                return base.PasteCopiedProgram(pastedApplication);
            }
            else
            {
                Logger.Log(DorsaTra.Utilities.Logging.LogTypes.FileAndStatus, LogLevels.Error, Resource.LOGGING_MODULE_NAME, Resource.Msb_ApplicationAndProgramDifferentSpeeds, null);
                return false;
            }
        }

        /// <summary>
        /// Application files sit in the configured application folder, named after the application
        /// with the ".MELVAVEL_Application" extension.
        /// </summary>
        private bool CanSaveProgramToApplication(MPT51ConfigurationModel program, string applicationName)
        {
            var dirInfo = new DirectoryInfo(ApplicationSettingService.FilePaths.ApplicationPath);
            var applicationPath = Path.Combine(dirInfo.FullName, applicationName + ".MELVAVEL_Application");

            var discreteSpeed = GetApplicationSpeed(applicationPath);

            // An application with no recorded speed count accepts any program. A mismatch is
            // rejected only when the count is known.
            if (discreteSpeed.HasValue && discreteSpeed != program.MaxDiscreteSpeedsSupported)
                return false;

            return true;
        }

        /// <summary>
        /// Loads the copied program from the file of its original application and compares it with
        /// the target application's speed count.
        /// </summary>
        private bool CanSaveProgramToApplication(MotorProgramInformation programInfo, string applicationName)
        {
            var dirInfo = new DirectoryInfo(ApplicationSettingService.FilePaths.ApplicationPath);
            var applicationPath = Path.Combine(dirInfo.FullName, applicationName + ".MELVAVEL_Application");

            var coppiedApplicationPath = Path.Combine(dirInfo.FullName, programInfo.Application.Name + ".MELVAVEL_Application");

            var copiedProgram = GetProgramData<EnsiteConfigurationModel>(coppiedApplicationPath, programInfo.Name);
            
            // Decoding must come before MaxDiscreteSpeedsSupported is read, just as in
            // ProgramIsValid.
            Encryption.Decode(copiedProgram);

            var discreteSpeed = GetApplicationSpeed(applicationPath);

            if (discreteSpeed.HasValue && discreteSpeed != copiedProgram.MaxDiscreteSpeedsSupported)
                return false;

            return true;
        }

        /// <summary>
        /// Compares two applications' speed counts without opening any program file.
        /// </summary>
        private bool CanSaveProgramToApplication(string parentApplicationName, string destinationApplicationName)
        {
            var dirInfo = new DirectoryInfo(ApplicationSettingService.FilePaths.ApplicationPath);
            var parentApplicationPath = Path.Combine(dirInfo.FullName, parentApplicationName + ".MELVAVEL_Application");

            var destinationApplicationPath = Path.Combine(dirInfo.FullName, destinationApplicationName + ".MELVAVEL_Application");

            var parentApplicationDiscreteSpeed = GetApplicationSpeed(parentApplicationPath);
            var destinationApplicationDiscreteSpeed = GetApplicationSpeed(destinationApplicationPath);
           
            // A move is blocked only when both counts are known and differ. If either application
            // has no count, the move is allowed.
            if (parentApplicationDiscreteSpeed.HasValue && destinationApplicationDiscreteSpeed.HasValue &&
                parentApplicationDiscreteSpeed != destinationApplicationDiscreteSpeed)
                return false;

            return true;
        }

        #endregion
    }
}
