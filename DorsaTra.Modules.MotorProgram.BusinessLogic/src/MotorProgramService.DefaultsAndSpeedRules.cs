/*
 * The default IMotorProgramService members and virtual hooks: the base
 * CreateUserMemory the motor families override, connected-motor detection, the cable tests, the
 * paste target of PasteProgramToApplicationEvent, the program/application validity checks that
 * families narrow by licence, and ProgramAMotor, which programs a motor in one call from a program
 * stored in an application file (the factory-programmer path). Last, the rules the families with
 * five- and nine-speed programs (Ensite, EnsiteAir460, Outdoor460) share: an application's speed
 * layout read from its first program, the same-layout move rule, the program list filter and the
 * speed licence gate.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Enums;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Utilities.Logging;
using ProgrammingMotorProgressUpdatedArgs = DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer.ProgrammingMotorProgressUpdatedArgs;
using UpdateProgramsListEventArgs = DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer.UpdateProgramsListEventArgs;

namespace DorsaTra.Modules.MotorProgram.BusinessLogic
{
    public partial class MotorProgramService<TUserMemory, TSecondaryUserMemory> : IMotorProgramService
        where TUserMemory : UserMemory
        where TSecondaryUserMemory : SecondaryUserMemory
    {
        /// <summary>
        /// Builds the motor's own memory type around the image (null gives an empty image, as the
        /// memory types' constructors do). Motor families override this with their map helper.
        /// </summary>
        public virtual UserMemory CreateUserMemory(byte[] memoryData = null)
        {
            return (TUserMemory)Activator.CreateInstance(typeof(TUserMemory), memoryData);
        }

        /// <summary>
        /// Asks the motor identity service (serial box or NFC tag footer) for the connected motor
        /// type. False when nothing answered or no motor could be read; -1 means an unknown motor.
        /// </summary>
        public virtual bool DetermineConnectedMotorType(out int motorType)
        {
            var args = new DetermineConnectedMotorTypeEventArgs();
            CommunicationService.PublishEvent<DetermineConnectedMotorTypeEvent, DetermineConnectedMotorTypeEventArgs>(args);
            motorType = args.MotorType;
            return motorType != int.MaxValue;
        }

        /// <summary>
        /// Product-agnostic cable test; families with their own cable check override it. The
        /// message is empty on a pass and names the comm code otherwise.
        /// </summary>
        public virtual bool RunCableTest(out string message)
        {
            var result = CommManager.RunProductAgnosticCableTest();
            message = result == CommManagerCode.Success ? string.Empty : result.ToString();
            return result == CommManagerCode.Success;
        }

        /// <summary>
        /// Without a family-specific express test the express test is the normal cable test.
        /// </summary>
        public virtual bool RunExpressCableTest(out string message)
        {
            return RunCableTest(out message);
        }

        /// <summary>
        /// Pastes the program held in the shared copied item into the destination application.
        /// </summary>
        public virtual bool ProgramPastedToApplication(MotorApplicationInformation distinationApplication)
        {
            return PasteCopiedProgram(distinationApplication);
        }

        /// <summary>
        /// Every stored program is valid unless a motor family limits it (for instance by the
        /// licensed speed count).
        /// </summary>
        public virtual bool ProgramIsValid(string applicationPathPath, string programName)
        {
            return true;
        }

        /// <summary>
        /// Every stored application is valid unless a motor family limits it.
        /// </summary>
        public virtual bool ApplicationIsValid(string applicationPathPath)
        {
            return true;
        }

        /// <summary>
        /// Loads the named program from the application file as a T, validates it and builds its
        /// user memory, then writes it to the connected motor through the serial box or the NFC
        /// reader, as the selected interface says. Progress goes to updateProgrammingProgress.
        /// </summary>
        public virtual bool ProgramAMotor<T>(string fullAppFilePath, string programName, Boolean? allowReprogram,
            Func<DataRecoveryInfo> getDataRecoveryInfo, Func<UserMemory, UserMemory> updateDisplay,
            Action<ProgrammingMotorProgressUpdatedArgs> updateProgrammingProgress, CancellationTokenSource cancellationTokenSource,
            Action criticalOperationStart, out Func<Tuple<Boolean, String>> SerialNumberReader, out String motorSerialNumber,
            out Guid motorGuid) where T : ProgramConfigurationModel
        {
            SerialNumberReader = null;
            motorSerialNumber = string.Empty;
            motorGuid = Guid.Empty;
            NotifyProgress = updateProgrammingProgress;

            ApplicationDataModel applicationData;
            T programData;
            try
            {
                GetProgramWithApplicationData(fullAppFilePath, programName, out applicationData, out programData);
                if (!programData.Validate())
                {
                    Logger.Log(LogTypes.Trace, LogLevels.Error, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                        string.Format(Properties.Resources.Msg_UnableToGetProgramData, programName));
                    return false;
                }
                programData.InitializeUserMemory();
            }
            catch (MotorProgramException ex)
            {
                Logger.Error(LogTypes.Trace, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION, ex.Message, ex);
                return false;
            }

            MotorWriteCode writeCode;
            UserMemory motorUserMemoryBackup;
            if (IsSerialTypeInterface)
            {
                string errorMessage;
                return WriteToMotor(programData.UserMemory, getDataRecoveryInfo, updateDisplay, programData, out errorMessage,
                    out writeCode, out motorSerialNumber, out motorGuid, out motorUserMemoryBackup, allowReprogram);
            }

            return WriteToMotorNfc(programData.UserMemory, getDataRecoveryInfo, updateDisplay, programData, cancellationTokenSource,
                criticalOperationStart, out SerialNumberReader, out writeCode, out motorSerialNumber, out motorGuid,
                out motorUserMemoryBackup, allowReprogram);
        }
        /// <summary>
        /// Hands a progress message to the caller's progress callback, when one is set.
        /// </summary>
        protected void CallProgressNotification(ProgrammingMotorProgressUpdatedArgs args)
        {
            NotifyProgress?.Invoke(args);
        }

        /// <summary>
        /// Same as CreateUserMemory(byte[]); motor types whose map depends on the product type
        /// being programmed override this.
        /// </summary>
        public virtual UserMemory CreateUserMemory(byte[] memoryData, int mptToBeProgrammed)
        {
            return CreateUserMemory(memoryData);
        }

        /// <summary>
        /// CloneUserMemory for a given product type: the clone is built for that type, then takes
        /// the source's expected voltage and override flags as the one-argument version does.
        /// </summary>
        protected virtual UserMemory CloneUserMemory(UserMemory userMemory, int mptToBeProgrammed)
        {
            var cloneUserMemory = CreateUserMemory(userMemory.VEE.ToArray(), mptToBeProgrammed);
            cloneUserMemory.ProgramExpectedVoltage = userMemory.ProgramExpectedVoltage;
            var overriddenParameterNames = userMemory.Map.MemoryMapDefinitions.Entries.Where(item => item.Override)
                .Select(item => item.Parameter).ToArray();
            cloneUserMemory.Map.MemoryMapDefinitions.Entries
                .Where(item => overriddenParameterNames.Contains(item.Parameter))
                .ToList()
                .ForEach(item => item.Override = true);
            return cloneUserMemory;
        }

        /// <summary>
        /// Recovery (salvage) files are named by serial number in the recovery folder.
        /// </summary>
        protected virtual string GetMotFilePath(string serialNumber)
        {
            return Path.Combine(ApplicationSettingService.FilePaths.RecoveryFilePath, serialNumber + ".mot");
        }

        /// <summary>
        /// Reads the customer letters stored in the motor memory and lets MotorAccessAllowed decide;
        /// an internal-use licence reads every motor.
        /// </summary>
        protected virtual bool MotorReadAccessAllowed(UserMemory userMemory)
        {
            if (LicenseProvider.IsInternalUse)
            {
                return true;
            }

            var letters = Enumerable.Range(1, 5)
                .Select(x => "_nvLtr" + x)
                .TakeWhile(name => userMemory.Map.OffsetOfParameter(name) != -1)
                .Select(name => userMemory.GetByteValueAt(name))
                .ToArray();

            return MotorAccessAllowed(letters);
        }

        /// <summary>
        /// The motor stores the lowest tool revision that may program it (_nvToolRevLim); 255, or
        /// no such entry in the map, sets no limit. False when the limit is above this tool's.
        /// </summary>
        protected virtual bool VerifyToolVersion(UserMemory currentMotorUserMemory, out byte toolLimit)
        {
            toolLimit = currentMotorUserMemory.Map.OffsetOfParameter("_nvToolRevLim") == -1
                ? byte.MaxValue
                : currentMotorUserMemory.GetByteValueAt("_nvToolRevLim");

            if (toolLimit != byte.MaxValue && toolLimit > ToolboxRevisionLimit)
            {
                Logger.Log(LogTypes.File, LogLevels.Debug, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    string.Format(CommonResource.Msg_ErrorNewerProgrammingToolRequired, toolLimit), null, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The program must be for the motor's horsepower. abortByUser is never set here: a
        /// mismatch is reported by the caller.
        /// </summary>
        protected virtual bool VerifyHorsePower(UserMemory currentMotorUserMemory, ref UserMemory newMotorUserMemory,
            Func<UserMemory, UserMemory> updateDisplay, out bool abortByUser, bool displayWarning = false)
        {
            abortByUser = false;
            return currentMotorUserMemory.Horsepower == newMotorUserMemory.Horsepower;
        }

        /// <summary>
        /// The motor's product type byte must be this service's motor type or one it may be cross
        /// programmed from.
        /// </summary>
        protected virtual bool CheckMotorProductType(UserMemory userMemory)
        {
            int motorProductType = userMemory.GetByteValueAt("_nvMPT");
            return motorProductType == MotorTypeId
                   || (CrossProgrammingTypesSupported != null && CrossProgrammingTypesSupported.Contains(motorProductType));
        }

        /// <summary>
        /// The serial box must answer and take the motor into pass-through and test mode.
        /// </summary>
        protected virtual bool EnsureIfThereIsConnectedDevice()
        {
            if (!CommManager.IsSerialBoxConnected())
            {
                DisplayPopupErrorMessage(ErrorMessageCodes.MSG_140, null, null);
                return false;
            }

            if (!CommManager.EnsurePasstruAndTestModeActive())
            {
                DisplayPopupErrorMessage((int)ErrorMessageCodes.CommunicationsError_UnableToGetConnectedMotorToEnterTestMode,
                    Resource.Msg_UnableToEstablishCommunicationsWithTheMotor);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Program parameters (the map's customer entries) go from the program's memory into the
        /// motor's; the motor keeps its own calibration and production data.
        /// </summary>
        protected virtual void UpdateDefaultParameters(UserMemory targetUserMemory, UserMemory sourceUserMemory)
        {
            foreach (var entry in sourceUserMemory.Map.MemoryMapDefinitions.Entries
                         .Where(item => item.GUI_Customer != null && item.GUICustomer).ToArray())
            {
                var parameter = entry.Parameter;
                switch (entry.ParameterType)
                {
                    case MemoryDataType.Word:
                        targetUserMemory.UpdateWordValueAt(parameter, sourceUserMemory.GetWordValueAt(parameter));
                        break;
                    case MemoryDataType.LongWord:
                        targetUserMemory.UpdateLongWordValueAt(parameter, sourceUserMemory.GetLongWordValueAt(parameter));
                        break;
                    case MemoryDataType.Ascii:
                        targetUserMemory.UpdateAsciiValueAt(parameter, sourceUserMemory.GetAsciiValueAt(parameter));
                        break;
                    default:
                        targetUserMemory.UpdateByteValueAt(parameter, sourceUserMemory.GetByteValueAt(parameter));
                        break;
                }
            }
        }

        /// <summary>
        /// Stamps the licence's customer letters and this tool's version into the memory image
        /// (the TB_ver_* entries, where the map has them).
        /// </summary>
        protected virtual void UpdateUserMemoryByCustomerLettersAndVersion(UserMemory targetUserMemory, string customerId, Version assemblyVersion)
        {
            if (targetUserMemory.Map.OffsetOfParameter("_nvLtr1") != -1)
            {
                targetUserMemory.CustomerLetters = customerId ?? string.Empty;
            }

            if (assemblyVersion == null || targetUserMemory.Map.OffsetOfParameter("TB_ver_major") == -1)
            {
                return;
            }

            targetUserMemory.UpdateByteValueAt("TB_ver_major", (byte)assemblyVersion.Major);
            targetUserMemory.UpdateByteValueAt("TB_ver_minor", (byte)assemblyVersion.Minor);
            targetUserMemory.UpdateWordValueAt("TB_ver_build", (ushort)Math.Max(0, assemblyVersion.Build));
            targetUserMemory.UpdateWordValueAt("TB_ver_rev", (ushort)Math.Max(0, assemblyVersion.Revision));
        }

        /// <summary>
        /// Writes a (recovered) memory image back to the motor, with the usual read-back check.
        /// </summary>
        protected virtual bool WriteUserMemoryToMotorFlash(UserMemory userMemory)
        {
            return WriteToConnectedMotor(userMemory, userMemory);
        }

        /// <summary>
        /// Reads the user memory range back from the motor and compares it byte for byte with what
        /// was written; the working copy passed beside it is left as it is.
        /// </summary>
        protected virtual bool VerifyReadFromMotorAfterWrite(UserMemory userMemory, UserMemory motorUserMemoryToValidate)
        {
            byte[] data;
            short bytesRead;
            if (!CommManager.ReadUserMemory(out data, out bytesRead, userMemory.UserMemoryStartingOffsetLow,
                    userMemory.UserMemoryStartingOffsetHigh, (short)userMemory.UserMemoryBytesToReadWrite()))
            {
                Logger.Log(LogTypes.File, LogLevels.Error, Properties.Resources.LOGGING_MODULE_NAME_MOTOR_COMMUNICATION,
                    Properties.Resources.Msg_ErrorReadingFromMotorDuringWrite);
                return false;
            }

            return data.Take(bytesRead).SequenceEqual(userMemory.VEE.Take(bytesRead));
        }

        /// <summary>
        /// An application's speed layout: speedOf the application's first program (read as the
        /// family's model and decoded). Null when the application has no program or cannot be read
        /// (logged under moduleName).
        /// </summary>
        protected TSpeed? ReadApplicationSpeed<TModel, TSpeed>(Func<TModel, TSpeed> speedOf, string applicationFilePath, string moduleName)
            where TSpeed : struct
        {
            try
            {
                var firstProgram = GetApplicationData<ApplicationDataModel>(applicationFilePath)?.ProgramConfigurations?.FirstOrDefault();
                return firstProgram == null ? (TSpeed?)null : speedOf(GetDecodedProgram<TModel>(applicationFilePath, firstProgram.Name));
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.File, moduleName, ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// The named program of the application file as the family's model, decoded.
        /// </summary>
        protected TModel GetDecodedProgram<TModel>(string applicationFilePath, string programName)
        {
            var program = GetProgramData<TModel>(applicationFilePath, programName);
            Infrastructure.Helpers.Encryption.Decode(program);
            return program;
        }

        /// <summary>
        /// A program may move into an application of the same speed layout only, or into one whose
        /// layout is unknown. The target is the application's .MELVAVEL_Application file or, where
        /// that is missing and the family reads them, its .X13_Application file.
        /// </summary>
        protected bool ProgramCanMoveToSameSpeed<TSpeed>(Func<string, TSpeed?> applicationSpeed, MotorProgramInformation programInformation,
            string applicationName, bool readsX13) where TSpeed : struct
        {
            var target = Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath, applicationName + ".MELVAVEL_Application");
            if (readsX13 && !File.Exists(target))
            {
                target = Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath, applicationName + ".X13_Application");
            }

            var targetSpeed = applicationSpeed(target);
            return targetSpeed == null
                   || programInformation.Application != null && Nullable.Equals(applicationSpeed(programInformation.Application.FilePath), targetSpeed);
        }

        /// <summary>
        /// Adds the programs of the event's application, motor type and status (and of the
        /// cross-programming types) to args.MotorPrograms. A failure is logged under moduleName,
        /// after debugMessage where one is given.
        /// </summary>
        protected void AddFilteredPrograms(UpdateProgramsListEventArgs args, string moduleName, string debugMessage = null)
        {
            try
            {
                var filteredPrograms = FilterPrograms(new ProgramFilterModel
                {
                    ApplicationName = args.ApplicationName,
                    MotorTypeId = args.MotorTypeId,
                    ProgramStatus = args.ProgramStatus,
                    CrossProgrammingMotorTypes = CrossProgrammingTypesSupported?.ToList(),
                });
                if (filteredPrograms?.Count > 0)
                {
                    args.MotorPrograms.AddRange(filteredPrograms);
                }
            }
            catch (Exception ex)
            {
                if (debugMessage != null)
                {
                    Logger.Log(LogTypes.Application, LogLevels.Debug, moduleName, debugMessage);
                }

                Logger.Error(LogTypes.File, moduleName, ex.Message, ex);
            }
        }

        /// <summary>
        /// The speed licence gate: five and nine taps need the product type's five- or nine-speed
        /// licence; any other count is refused.
        /// </summary>
        protected bool IsSpeedLicensed(ProductTypes productType, byte numOfTaps)
        {
            return numOfTaps == 5 ? LicenseProvider.IsFiveSpeedModeSupported(productType)
                : numOfTaps == 9 && LicenseProvider.IsNineSpeedModeSupported(productType);
        }
    }
}
