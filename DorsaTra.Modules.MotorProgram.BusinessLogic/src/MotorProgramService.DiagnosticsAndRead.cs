/*
 * Talks to a motor through CommManager and turns the motor's secondary memory into diagnostic
 * report models. Every entry point builds a fresh secondary memory for a SecondaryMemoryReadType
 * (CreateBlaKBoxMemory, the family's own memory type) and then works on it. Reading,
 * factory reset and CSV import all lead into ProcessSecondaryMemory, which builds one model from
 * raw values and from report groups that are kept only when they hold data. Methods that use the
 * serial link close it in a finally block on every path. Failures are logged and reported as null
 * or false instead of thrown, so callers must check the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Enums;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.MotorProgram.BusinessLogic
{
    public partial class MotorProgramService<TUserMemory, TSecondaryUserMemory> : IMotorProgramService
        where TUserMemory : UserMemory
        where TSecondaryUserMemory : SecondaryUserMemory
    {
        #region IMotorProgramService Inteface

        /// <summary>
        /// Lists every plain map entry with its current value, giving a raw view of the memory.
        /// Metadata and CRC entries are dropped first, then any entry whose Parameter offset falls
        /// inside checksum section 0 widened by two at the end. With a section of 10 to 20, offsets
        /// 10 through 22 are excluded, while 9 and 23 are kept.
        /// </summary>
        public virtual ObservableCollection<MotorMemoryDiagnosticRawEntity> GetDiagnosticRawData(SecondaryUserMemory secondaryUserMemory)
        {
            var modelList = new List<MotorMemoryDiagnosticRawEntity>();
            var firstNonDiagOffset = secondaryUserMemory.EEMap.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt;
            var lastNonDiagOffset = secondaryUserMemory.EEMap.MemoryMapDefinitions.MetaData.ChksumSection0EndInt + 2;
            // ToList materialises the metadata/CRC filter, while the offset filter stays lazy and
            // runs once, when the loop below enumerates it.
            var mapEntriesToDisplayUnencodedValues = secondaryUserMemory
                .EEMap
                .MemoryMapDefinitions
                .Entries
                .Where(entry => entry.IsMetaData == false
                                && entry.IsCrcData == false)
                .ToList()
                .Where(entry => (entry.Offset_Dec >= firstNonDiagOffset && entry.Offset_Dec <= lastNonDiagOffset) == false);

            foreach (var memoryMapDefinitionEntryBase in mapEntriesToDisplayUnencodedValues)
            {
                object unencodedValueObject = null;
                // The entry's declared type picks which accessor reads the value at its offset; a
                // type not listed here leaves the value null.
                switch (memoryMapDefinitionEntryBase.ParameterType)
                {
                    case MemoryDataType.Byte:
                        unencodedValueObject = secondaryUserMemory.ByteValueAt(memoryMapDefinitionEntryBase.Parameter);
                        break;
                    case MemoryDataType.Short:
                        unencodedValueObject = secondaryUserMemory.WordValueAt(memoryMapDefinitionEntryBase.Parameter);
                        break;
                    case MemoryDataType.Long:
                        unencodedValueObject = secondaryUserMemory.LongWordValueAt(memoryMapDefinitionEntryBase.Parameter);
                        break;
                    case MemoryDataType.Ascii:
                        unencodedValueObject = secondaryUserMemory.AsciiValueAt(memoryMapDefinitionEntryBase.Parameter);
                        break;
                    case MemoryDataType.Bit:
                        unencodedValueObject = secondaryUserMemory.BitValueAt(memoryMapDefinitionEntryBase.Parameter);
                        break;
                }

                // Entries with no readable value, whether from an unhandled type or a null result,
                // are left out of the list rather than shown empty.
                if (unencodedValueObject != null)
                {
                    modelList.Add(new MotorMemoryDiagnosticRawEntity(memoryMapDefinitionEntryBase.Parameter,
                        unencodedValueObject, memoryMapDefinitionEntryBase.Parameter_Description));
                }
            }

            return new ObservableCollection<MotorMemoryDiagnosticRawEntity>(modelList);
        }

        /// <summary>
        /// Reads the motor's current secondary memory, clears its diagnostics, writes it back and
        /// returns the report built from the cleared copy held in memory. The motor is not read
        /// again after the write. Null means the read or the write failed, or some step threw.
        /// </summary>
        public virtual MotorMemoryDiagnosticModelCollection BlaKBoxMotorFactoryReset(bool internalUser)
        {
            try
            {
                // ReadSecondaryMemory fills this fresh New-type object from the motor; if that
                // read fails, null is returned before anything is written.
                var secondaryMemoryReadingAtNew = CreateBlaKBoxMemory(SecondaryMemoryReadType.New);

                //Read current SEE
                if (!ReadSecondaryMemory(secondaryMemoryReadingAtNew))
                    return null;

                secondaryMemoryReadingAtNew.ResetDiagnostics(internalUser);
                // Checksums are recalculated after the reset and before the write, so the image
                // sent to the motor carries checksums that match the cleared data.
                secondaryMemoryReadingAtNew.RecalculateStoredChecksums();

                // The whole SEE buffer is written to the memory's low/high offsets with its byte
                // count; a failed write returns null and skips processing.
                if (!CommManager.WriteSecondaryUserMemory(secondaryMemoryReadingAtNew.UserMemoryStartingOffsetLow,
                    secondaryMemoryReadingAtNew.UserMemoryStartingOffsetHigh,
                    secondaryMemoryReadingAtNew.UserMemoryBytesToReadWrite,
                    secondaryMemoryReadingAtNew.SEE.ToArray()))
                    return null;

                return ProcessSecondaryMemory(secondaryMemoryReadingAtNew);
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.Trace, Resource.LOGGING_MODULE_NAME_BLAKBOX, ex.Message, ex, "");
                return null;
            }
            finally
            {
                // Also runs after the early null returns and after an exception, so the link is
                // closed however the reset ends.
                CommManager.CloseCommunication();
            }
        }

        /// <summary>
        /// Rebuilds one diagnostic model per CSV row and gathers them into a single collection. A
        /// row whose processing returns null is logged and skipped. An exception on any row, such
        /// as a value Convert.ToByte rejects, returns null and drops the rows already imported.
        /// With no rows, or none that process, the result is null.
        /// </summary>
        public virtual MotorMemoryDiagnosticModelCollection ImportBlaKBoxMotorDiagnostic(List<BlaKBoxImportFromCSVRowEntity> rows)
        {
            MotorMemoryDiagnosticModelCollection blakboxData = null;

            try
            {
                foreach (var row in rows)
                {
                    // RawBytes holds decimal byte values separated by '|'; a trailing separator
                    // yields an empty last element.
                    var bytes = row.RawBytes.Split('|');
                    
                    int bytesToReadCount;
                    // bytesToReadCount is the index of the last value, not a count, because the
                    // loop below runs up to it inclusively. "1|2|3|" splits into four parts with
                    // an empty last one, giving 2. "1|2|3" splits into three, also giving 2. Both
                    // load indexes 0 to 2.
                    if (string.IsNullOrEmpty(bytes[bytes.Length - 1]))
                    {
                        bytesToReadCount = Convert.ToInt32(bytes.Length - 2);
                    }
                    else
                    {
                        bytesToReadCount = Convert.ToInt16(bytes.Length - 1);
                    }

                    var secondaryMemoryForImport = CreateBlaKBoxMemory(SecondaryMemoryReadType.New);

                    if (secondaryMemoryForImport != null)
                    {
                        // The row's firmware is set on the memory before the bytes are loaded and
                        // later becomes the model's FirmwareVersion.
                        secondaryMemoryForImport.Firmware = row.Firmware;

                        for (short index = 0; index <= bytesToReadCount; index++)
                        {
                            // Each parsed value is written at its own index, so value N of the row
                            // lands at offset N of the secondary memory.
                            secondaryMemoryForImport.ByteValueAt(index, Convert.ToByte(bytes[index]));
                        }

                        var bkm = ProcessSecondaryMemory(secondaryMemoryForImport);
                        if (bkm != null)
                        {
                            // The collection and its Models list are created only on the first
                            // successful row, which is why a run with no successes returns null.
                            if(blakboxData == null)
                            {
                                blakboxData = new MotorMemoryDiagnosticModelCollection();
                            }

                            if(blakboxData.Models == null)
                            {
                                blakboxData.Models = new ObservableCollection<MotorMemoryDiagnosticModel>();
                            }

                            // ProcessSecondaryMemory always wraps exactly one model, so taking the
                            // first adds this row's model.
                            blakboxData.Models.Add(bkm.Models.FirstOrDefault());
                        }
                        else
                        {
                            Logger.Log(LogTypes.File, LogLevels.Error, Resource.LOGGING_MODULE_NAME_BLAKBOX, $"BlaKBox failed to import motor data, Firmware: {row.Firmware}, SerialNumber: {row.SerialNumber}, MotorGroup: {row.MotorGroup}", null, "");
                        }
                    }                   
                }
            }
            catch (Exception e)
            {
                // Any exception ends the whole import here, discarding models already built from
                // earlier rows.
                Logger.Error(LogTypes.File, Resource.LOGGING_MODULE_NAME_BLAKBOX, Resource.Msg_BlakBoxImportFromCSVFailed, e, "");
                return null;
            }

            return blakboxData;
        }

        public virtual MotorMemoryDiagnosticModelCollection ProcessBlaKBoxCSVData()
        {
            return null;
        }

        /// <summary>
        ///     Returns Diagnostic data from a Blakbox motor.
        /// </summary>
        /// <returns>The diagnostic data</returns>
        public virtual MotorMemoryDiagnosticModelCollection ReadBlaKBoxMotorDiagnostic()
        {
            MotorMemoryDiagnosticModelCollection blakboxData = null;

            try
            {
                // Unlike the factory reset, which uses the New read type with ReadSecondaryMemory,
                // this path builds the memory with the Old read type and fills it through
                // ReadBlaKBox.
                var memoryReadType = SecondaryMemoryReadType.Old;
                //Read current SEE
                var currentSecondaryMemory = CreateBlaKBoxMemory(memoryReadType);

                if (!ReadBlaKBox(currentSecondaryMemory))
                    return null;

                blakboxData = ProcessSecondaryMemory(currentSecondaryMemory);
            }
            catch (Exception e)
            {
                Logger.Error(LogTypes.Trace, Resource.LOGGING_MODULE_NAME_BLAKBOX, e.Message, e, "");
                return null;
            }
            finally
            {
                // Closes the link on success, on the early null return and after an exception.
                CommManager.CloseCommunication();
            }

            return blakboxData;
        }
        #endregion

        #region Protected Functions
        /// <summary>
        /// The secondary memory a BlaKBox read, reset or import works on, covering the given read type: a
        /// memory type built with its image and read type (EON+) gives its own; for the other families the
        /// family's secondary memory (CreateUserMemory) is built again on its map with the read type. The
        /// family's type need not be TSecondaryUserMemory (EonC's type 6 memory under the Ensite base's type 4).
        /// </summary>
        private SecondaryUserMemory CreateBlaKBoxMemory(SecondaryMemoryReadType readType)
        {
            if (typeof(TUserMemory).GetConstructor(new[] { typeof(byte[]), typeof(SecondaryMemoryReadType) }) != null)
                return ((TUserMemory)Activator.CreateInstance(typeof(TUserMemory), null, readType)).SecondaryUserMemory;
            var familyMemory = CreateUserMemory(null).SecondaryUserMemory;
            return (SecondaryUserMemory)Activator.CreateInstance(familyMemory.GetType(), familyMemory.EEMap, readType);
        }

        /// <summary>
        /// Adds a group to the collection only when at least one row holds a non-empty value array
        /// and the group has at least one column. A null group, as returned by a failing builder,
        /// is dropped without logging. A group that fails the check is logged by name.
        /// </summary>
        protected void AddGroupIfValid(MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> diagnosticGroup,
            MotorMemoryDiagnosticGridDataCollection<IMotorMemoryDiagnosticDataType> diagnosticInfo)
        {
            if (diagnosticGroup == null)
                return;

            if (diagnosticGroup.Rows.Any(row => row.Data.Value.Length != 0)
                && diagnosticGroup.ColumnNames.Count > 0)
            {
                diagnosticInfo.Groups.Add(diagnosticGroup);
            }
            else
            {
                Logger.Error(LogTypes.File, Resource.LOGGING_MODULE_NAME_BLAKBOX, $"Group '{diagnosticGroup.GroupName}' not added to the BlaKBox data.");
            }
        }

        /// <summary>
        /// Builds the charts collection from three groups, added to Groups in a fixed order: last
        /// data points, summary totals, then additional totals decoded with ULFaultDecoderBase. Any
        /// builder may return null or an empty group. AddGroupIfValid leaves those out, so the
        /// collection can end up with fewer than three groups or none.
        /// </summary>
        protected virtual MotorMemoryDiagnosticGridDataCollection<IMotorMemoryDiagnosticDataType> GetDiagnosticInfo(SecondaryUserMemory secondaryUserMemory)
        {
            var diagnosticInfo =
                        new MotorMemoryDiagnosticGridDataCollection<IMotorMemoryDiagnosticDataType>()
                        {
                            CollectionName = "Diagnostic Info / Charts"
                        };

            // Last Data Point
            AddGroupIfValid(GetLastDataPointGroup(secondaryUserMemory), diagnosticInfo);

            // Summary Totals
            AddGroupIfValid(GetTotalsDataGroup(secondaryUserMemory), diagnosticInfo);

            // Additional summary data
            AddGroupIfValid(this.GetAdditionalTotalsGroupGeneral<ULFaultDecoderBase>(secondaryUserMemory), diagnosticInfo);

            return diagnosticInfo;
        }

        /// <summary>
        /// Builds a one-column group with one row per definition the memory supplies, each row's
        /// text coming from calling that definition's Value. If any definition throws, the whole
        /// group is discarded and null is returned, which AddGroupIfValid ignores.
        /// </summary>
        protected virtual MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetLastDataPointGroup(SecondaryUserMemory secondaryUserMemory)
        {
            try
            {
                var lastDataPointGroup = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>
                {
                    GroupName = "Last Data Points",
                    GroupPrefix = "LD-",
                    ExportDelegate = ExportingParamtersWithOneValue,
                    HeaderName = "Parameter",
                    ColumnNames = new List<string> { "Value" }
                };

                foreach (var paramerter in secondaryUserMemory.GetLastDataPointDiagnosticDefinition())
                {
                    // AddGroupRow receives the memory along with the group and the new row; every
                    // row is marked for export and uses the single-cell layout under its header.
                    AddGroupRow(
                        secondaryUserMemory,
                        lastDataPointGroup,
                        new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                        {
                            PresentationType = DataPresentationType.SingleCellWithSingleRowHeader,
                            ParameterNames = paramerter.ParamterNames,
                            Header = paramerter.Header,
                            Data = new MotorMemoryTypeText(paramerter.Value()),
                            IncludeInExport = true
                        });
                }
                return lastDataPointGroup;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Processes the SEE data into a diagnostic model.
        /// </summary>
        /// <returns></returns>
        public virtual MotorMemoryDiagnosticModelCollection ProcessSecondaryMemory(SecondaryUserMemory secondaryUserMemory)
        {
            try
            {
                // When the first character returned by Group2 is "0", LookupGroup is called on the
                // memory before any model fields are read.
                if (secondaryUserMemory.Group2("").Substring(0, 1) == "0")
                {
                    secondaryUserMemory.LookupGroup("", 0, 0, 1);
                }

                // Group is set to the literal "n/a". HorsePower is the name HorsePowerNames
                // returns for the stored value, and RawData is the filtered list from
                // GetDiagnosticRawData.
                var diagnosticModel = new MotorMemoryDiagnosticModel()
                {
                    SerialNumberBase36 = secondaryUserMemory.SerialNumberAsBase36,
                    Group = "n/a",
                    FirmwareVersion = secondaryUserMemory.Firmware,
                    HorsePower = new Infrastructure.Models.MotorMemory.HorsePowerNames().Lookup(secondaryUserMemory.HorsePower),
                    RawData = GetDiagnosticRawData(secondaryUserMemory)
                };
 
                // Only the groups that passed AddGroupIfValid end up in DiagnosticsInfo.
                var diagnosticInfo = GetDiagnosticInfo(secondaryUserMemory);
                diagnosticModel.DiagnosticsInfo = diagnosticInfo.Groups;
                diagnosticModel.BlakBoxType = secondaryUserMemory.BlakBoxType;
                diagnosticModel.RawBytes = secondaryUserMemory.RawBytes();

                // The result always holds exactly one model, which the CSV import relies on when
                // it takes the first entry.
                return new MotorMemoryDiagnosticModelCollection
                {
                    Models = new ObservableCollection<MotorMemoryDiagnosticModel>
                    {
                        diagnosticModel
                    }
                };
            }
            catch (Exception ex)
            {
                // Any failure while reading values or building groups yields null. The reset
                // passes that on, and the import logs it and skips the row.
                Logger.Error(LogTypes.Trace, Resource.LOGGING_MODULE_NAME_BLAKBOX, ex.Message, ex, "");
                return null;
            }
        }

        /// <summary>
        /// Reads into a new TUserMemory with recovery mode allowed and test mode off. Returns the
        /// memory only when the read succeeds, otherwise null; readCode carries the outcome either
        /// way.
        /// </summary>
        public UserMemory ReadFromMotor(out MotorReadCode readCode, Func<DataRecoveryInfo> recoveryCb = null)
        {
            var userMemory = (TUserMemory)CreateUserMemory(null);
            return ReadFromMotor(userMemory, out readCode, enterRecoveryMode: true, recoveryCb: recoveryCb) ? userMemory : null;
        }

        /// <summary>
        /// Runs the full read sequence: permission check, opening the link, checksum validation
        /// with optional recovery, product type detection, memory map request, motor-specific
        /// validation, bulk read, access and tool version checks, then motor-specific follow-up.
        /// Each failed step logs and returns false. Most failure paths leave readCode at Success,
        /// so the returned bool says whether the read worked. Only recovery handling, a product
        /// type mismatch, the access check and test-mode handling set another code.
        /// </summary>
        public virtual bool ReadFromMotor(UserMemory userMemory, out MotorReadCode readCode, bool testModeActive = false, bool enterRecoveryMode = true, Func<DataRecoveryInfo> recoveryCb = null, ProductTypes? motorProductType = null)
        {
            readCode = MotorReadCode.Success;

            try
            {
                SerialLogService.Log(SerialLogType.Transmit, Properties.Resources.SerialLog_ReadFromMotor);

                string errorMessage;
                if (!CommManager.IsOperationAllowed(out errorMessage))
                    return false;

                // In test mode the link is not opened here, but the finally block still closes it.
                if (!testModeActive)
                    CommManager.OpenCommunication();

                // Set only by HandleRecoveryModeWhileRead; when true, the bulk read below is
                // skipped. Only an invalid-checksum result from ValidateBeforeRead leads into that
                // handling, and any other code lets the read continue.
                var recoveryModeUsed = false;

                // Make sure the EE memory is valid before trying to use it
                if (ValidateBeforeRead(CommManager, MemorySections, testModeActive) == CommManagerCode.MotorMemoryInvalidChecksums)
                {
                    // With recovery allowed, HandleRecoveryModeWhileRead decides whether to
                    // continue and may set readCode. Otherwise the user is asked to confirm
                    // continuing despite the checksum failure.
                    Logger.Log(LogTypes.File, LogLevels.Error, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Resource.Msg_MotorDataCorrupted);

                    // In case the EE is corrupted, trying to connect to a motor in recovery mode
                    var canContinue = enterRecoveryMode
                        ? HandleRecoveryModeWhileRead(userMemory, out recoveryModeUsed, out readCode, out bool isTestRecoveryHandled, recoveryCb)
                        : InteractivityService.ConfirmationDialog(Resource.Msg_AuditChecksumFailure, Resource.BadChecksumWarning);

                    // The user can cancel recovery mode
                    if (!canContinue)
                    {
                        return false;
                    }
                }

                
                // If the user didn't specifically tell us what type of motor we're connected to, then take the first guess
                if(motorProductType == null)
                    motorProductType = CommManager.GetMotorProductType(true);

                // Only when the memory has no product type yet is the motor queried again. That
                // result replaces any value passed in and is stored on the memory; a memory that
                // already has a type keeps it.
                if (userMemory.MotorProductType == ProductTypes.None)
                {
                    motorProductType = CommManager.GetMotorProductType(true);

                    if (userMemory.MotorProductType != ProductTypes.None)
                    {
                        // If it's not what the user was expecting, report an error
                        if (motorProductType != userMemory.MotorProductType)
                        {
                            // A mismatch sets IncorrectMotorConnected, and the log message tells
                            // an undetermined type apart from an unsupported one.
                            readCode = MotorReadCode.IncorrectMotorConnected;
                            if (motorProductType == ProductTypes.Undetermined)
                            {
                                Logger.Log(LogTypes.File, LogLevels.Error, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, CommonResource.Msg_MptCouldNotBeRead);
                            }
                            else
                            {
                                Logger.Log(LogTypes.File, LogLevels.Error, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, CommonResource.Msg_ReadAbortedMotorNotSupported);
                            }
                            return false;
                        }
                    }
                    userMemory.MotorProductType = motorProductType.Value;
                }

                // Ask the motor to tell us what memory map it stores
                int memoryMapType = 1;
                // Both defaults are passed by reference and stay in place if RequestMemoryMapType
                // leaves them unchanged.
                byte emsId = byte.MaxValue;
                CommManager.RequestMemoryMapType(ref memoryMapType, ref emsId);
                // The map type is stored on the memory before the motor-specific validation and
                // the bulk read run.
                userMemory.MemoryMapType = memoryMapType;

                if (!ValidateMotorSpecificBeforeRead(userMemory))
                {
                    Logger.Log(LogTypes.File, LogLevels.Error, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Resource.Msg_SecondaryMemoryNotValidRestoreFailed);
                    return false;
                }

                // Load all the motor memory with one call ("UpdateVEE")
                if (!recoveryModeUsed)
                {
                    userMemory.GuidAutoUpdateAllowed = false;
                    byte[] dataResult;
                    short numBytesRead;
                    // Requests a fixed 640-byte block from the memory's low/high starting offsets
                    // and hands UpdateVEE the count actually read.
                    if (CommManager.ReadUserMemory(out dataResult, out numBytesRead, userMemory.UserMemoryStartingOffsetLow, userMemory.UserMemoryStartingOffsetHigh, 640))
                    {
                        userMemory.UpdateVEE(dataResult, numBytesRead);
                    }
                    else
                    {
                        Logger.Log(LogTypes.File, LogLevels.Error, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, Properties.Resources.Msg_ErrorReadingFromMotor);
                        return false;
                    }
                }

                // Check to make sure this is the type of tool we are expecting
                if (!MotorReadAccessAllowed(userMemory))
                {
                    // A read that the access check rejects is reported as CommFailed.
                    readCode = MotorReadCode.CommFailed;
                    Logger.Log(LogTypes.File, LogLevels.Error, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, CommonResource.Msg_ReadAbortedReadNotAllowed);
                    return false;
                }

                // See if the tool with the latest released EE version read and if so act on it
                byte minProgToolVersionForMotor;
                // On failure the out value is the minimum tool version the motor requires, and it
                // is written into the log message.
                if (!VerifyToolVersion(userMemory, out minProgToolVersionForMotor))
                {
                    Logger.Log(LogTypes.File, LogLevels.Error, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, string.Format(CommonResource.Msg_ErrorNewerProgrammingToolRequired, minProgToolVersionForMotor));
                    return false;
                }

                // The motor-specific step decides the final result and may report that test mode
                // was handled. That replaces Success in readCode whether the step returns true or
                // false.
                var success = this.MotorSpecificActionsAfterRead(userMemory, out bool isTestModeHandled);

                if (isTestModeHandled)
                {
                    readCode = MotorReadCode.TestModeHandled;
                }
                return success;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and fall through to the false return below. The finally
                // block closes the link on every path, including early returns.
                Logger.Log(LogTypes.Trace, LogLevels.Error, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, ex.Message, ex);
            }
            finally
            {
                CommManager.CloseCommunication();
            }

            return false;
        }

        /// <summary>
        /// When using Nfc to read using the Nfc gateway we need to reference an Nfc Comm Manager
        /// </summary>
        /// <param name="userMemory">Updated to hold memory from the motor</param>
        /// <returns>Always true</returns>
        public virtual bool ReadFromMotorNfc(UserMemory userMemory, out MotorReadCode readCode, bool enterRecoveryMode = true, Func<DataRecoveryInfo> recoveryCB = null)
        {
            // The memory passed in is not touched and no link is opened; readCode is set only
            // because out parameters must be assigned before returning.
            readCode = MotorReadCode.Success;
           // Keeping empty implementation for backwards capability
           return true;
        }
        #endregion
    }
}
