/*
 * Moves customer settings between a motor's primary user memory and its secondary memory, filters
 * stored programs into a request's list, gates tap counts by licence, and renders a text audit of
 * one stored program. Each copy routine loads the secondary-memory mapping file again, walks only
 * its customer entries, and picks a word, long-word, ASCII or byte accessor from each entry's
 * ParameterType. The audit first resolves the application file, then passes it through the
 * cross-programming converter. It loads and decodes the program and writes its header, rotation,
 * airflow and tap table according to operating and regulation mode. Any temporary directory the
 * converter created is removed afterwards. The torque lookup stores the resolved configuration
 * service in the shared _configurationManager field.
 */
using DorsaTra.Common;
using Encryption = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.Encryption;
using DorsaTra.Common.Helpers;
using DorsaTra.Motors.EnsiteBase.BusinessLogic;
using DorsaTra.Motors.MPT51.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.MPT51.Infrastructure.Helpers;
using MemoryMapHelper = DorsaTra.Motors.MPT51.Infrastructure.Helpers.MemoryMapHelper;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Utilities.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using CommonResource = DorsaTra.Common.CommonResource;

namespace DorsaTra.Motors.MPT51.BusinessLogic
{
    /// <summary>
    /// Business logic for the MPT 5.1 motor type.
    /// </summary>
    /// <seealso cref="MotorProgramService{UserMemory, SecondaryUserMemoryType4}" />
    public partial class MPT51MotorProgramService<TUserMemory, TSecondaryUserMemory> : EnsiteBaseMotorProgramService<UserMemoryMPT51, SecondaryUserMemoryMPT51>, IMPT51MotorProgramService
    {

        #region Private Methods

        /// <summary>
        /// Copies the select primary program data memory to secondary.
        /// </summary>
        /// <param name="motorDataSecondary">The motor data secondary.</param>
        /// <param name="programMemoryData">The program memory data.</param>
        private void CopySelectPrimaryProgramDataMemoryToSecondary(SecondaryUserMemory motorDataSecondary,
            UserMemory programMemoryData)
        {
            // The map is rebuilt and initialised from the mapping file on every call, so edits to
            // that file take effect at the next copy; only CustomerEntries are read, so entries
            // outside that list are never copied in either direction.
            var memorySecondaryMemoryMap = new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>, MemorySecondaryMemoryMapEntryBase>();
            memorySecondaryMemoryMap.Initialize(MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH);
            var entries = memorySecondaryMemoryMap.MemoryMapDefinitions.CustomerEntries;
            foreach (var item in entries)
            {
                // The parameter's offset is looked up, and the definition at that offset supplies
                // the GUI_Customer flag checked below.
                var index = programMemoryData.Map.OffsetOfParameter(item.MemoryParameter);
                // Only parameters flagged "Y" (case-insensitive, so "y" also passes) are copied;
                // for any other flag the secondary location keeps whatever it already held.
                if (programMemoryData.Map.ParameterAtOffset(index).GUI_Customer.Equals("Y", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The two-argument accessor overloads write into secondary memory at
                    // SecondaryMemoryParameter. Any ParameterType other than WORD, LONG_WORD or
                    // ASCII falls to the default branch and is copied as a single byte.
                    switch (item.ParameterType)
                    {
                        case MemoryDataType.WORD:
                            motorDataSecondary.WordValueAt(item.SecondaryMemoryParameter, programMemoryData.GetWordValueAt(item.MemoryParameter));
                            break;
                        case MemoryDataType.LONG_WORD:
                            motorDataSecondary.LongWordValueAt(item.SecondaryMemoryParameter, programMemoryData.GetLongWordValueAt(item.MemoryParameter));
                            break;
                        case MemoryDataType.ASCII:
                            motorDataSecondary.AsciiValueAt(item.SecondaryMemoryParameter, programMemoryData.GetAsciiValueAt(item.MemoryParameter));
                            break;
                        default:
                            motorDataSecondary.ByteValueAt(item.SecondaryMemoryParameter, programMemoryData.GetByteValueAt(item.MemoryParameter));
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Defaults the secondary program memory.
        /// </summary>
        /// <param name="motorDataSecondary">The motor data secondary.</param>
        private void DefaultSecondaryProgramMemory(SecondaryUserMemory motorDataSecondary)
        {
            var memorySecondaryMemoryMap = new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>, MemorySecondaryMemoryMapEntryBase>();
            memorySecondaryMemoryMap.Initialize(MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH);
            var entries = memorySecondaryMemoryMap.MemoryMapDefinitions.CustomerEntries;
            // Values are read from a freshly created user memory rather than from the motor, so
            // every customer entry in secondary memory receives that memory's values.
            var userMemory = MemoryMapHelper.CreateUserMemory();
            foreach (var item in entries)
            {
                // Unlike the selective copy, there is no GUI_Customer check here, so every
                // customer entry is overwritten, flagged or not.
                switch (item.ParameterType)
                {
                    case MemoryDataType.WORD:
                        motorDataSecondary.WordValueAt(item.SecondaryMemoryParameter, userMemory.GetWordValueAt(item.MemoryParameter));
                        break;
                    case MemoryDataType.LONG_WORD:
                        motorDataSecondary.LongWordValueAt(item.SecondaryMemoryParameter, userMemory.GetLongWordValueAt(item.MemoryParameter));
                        break;
                    case MemoryDataType.ASCII:
                        motorDataSecondary.AsciiValueAt(item.SecondaryMemoryParameter, userMemory.GetAsciiValueAt(item.MemoryParameter));
                        break;
                    default:
                        motorDataSecondary.ByteValueAt(item.SecondaryMemoryParameter, userMemory.GetByteValueAt(item.MemoryParameter));
                        break;
                }
            }
        }


        /// <summary>
        /// Copies the secondary program data memory to primary.
        /// </summary>
        /// <param name="programMemoryData">The eeprom data.</param>
        /// <param name="motorDataSecondary">The motor data secondary.</param>
        private void CopySecondaryProgramDataMemoryToPrimary(UserMemory programMemoryData, SecondaryUserMemory motorDataSecondary)
        {
            // The reverse direction uses the same mapping: each entry's SecondaryMemoryParameter
            // is the source and its MemoryParameter is the target in primary memory.
            var memorySecondaryMemoryMap = new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>, MemorySecondaryMemoryMapEntryBase>();
            memorySecondaryMemoryMap.Initialize(MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH);
            var entries = memorySecondaryMemoryMap.MemoryMapDefinitions.CustomerEntries;
            foreach (var item in entries)
            {
                // One-argument accessors read from secondary memory and the Update methods write
                // into primary memory; all customer entries are written, with types outside WORD,
                // LONG_WORD and ASCII handled as bytes.
                switch (item.ParameterType)
                {
                    case MemoryDataType.WORD:
                        programMemoryData.UpdateWordValueAt(item.MemoryParameter, motorDataSecondary.WordValueAt(item.SecondaryMemoryParameter));
                        break;
                    case MemoryDataType.LONG_WORD:
                        programMemoryData.UpdateLongWordValueAt(item.MemoryParameter, motorDataSecondary.LongWordValueAt(item.SecondaryMemoryParameter));
                        break;
                    case MemoryDataType.ASCII:
                        programMemoryData.UpdateAsciiValueAt(item.MemoryParameter, motorDataSecondary.AsciiValueAt(item.SecondaryMemoryParameter));
                        break;
                    default:
                        programMemoryData.UpdateByteValueAt(item.MemoryParameter, motorDataSecondary.ByteValueAt(item.SecondaryMemoryParameter));
                        break;
                }
            }
        }

        
        /// <summary>
        /// Copies the primary program data memory to secondary.
        /// </summary>
        /// <param name="motorDataSecondary">Motor Secondary Memory</param>
        /// <param name="programMemoryData">Motor Program memory</param>
        private void CopyPrimaryProgramDataMemoryToSecondary(SecondaryUserMemory motorDataSecondary, UserMemory programMemoryData)
        {
            var memorySecondaryMemoryMap =
                new MemorySecondaryMemoryMap<MemorySecondaryMemoryMapDefinitionBase<MemorySecondaryMemoryMapEntryBase>,
                    MemorySecondaryMemoryMapEntryBase>();
            memorySecondaryMemoryMap.Initialize(MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH);
            var entries = memorySecondaryMemoryMap.MemoryMapDefinitions.CustomerEntries;

            // All customer entries are copied whatever their GUI_Customer flag; the selective
            // variant above applies that filter instead.
            foreach (var item in entries)
            {
                switch (item.ParameterType)
                {
                    case MemoryDataType.WORD:
                        motorDataSecondary.WordValueAt(item.SecondaryMemoryParameter,
                            programMemoryData.GetWordValueAt(item.MemoryParameter));
                        break;
                    case MemoryDataType.LONG_WORD:
                        motorDataSecondary.LongWordValueAt(item.SecondaryMemoryParameter,
                            programMemoryData.GetLongWordValueAt(item.MemoryParameter));
                        break;
                    case MemoryDataType.ASCII:
                        motorDataSecondary.AsciiValueAt(item.SecondaryMemoryParameter,
                            programMemoryData.GetAsciiValueAt(item.MemoryParameter));
                        break;
                    default:
                        motorDataSecondary.ByteValueAt(item.SecondaryMemoryParameter,
                            programMemoryData.GetByteValueAt(item.MemoryParameter));
                        break;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds a filter from the request's application name, status and motor type plus the
        /// supported cross-programming types, then appends the base filter's results to
        /// args.MotorPrograms. The passed configuration model is returned unchanged, both on
        /// success and after an error.
        /// </summary>
        public MPT51ConfigurationModel FilterPrograms(UpdateProgramsListEventArgs args, MPT51ConfigurationModel configurationModelFilter, Func<DataRecoveryInfo> getDataRecoveryInfo = null)
        {
            try
            {
                // CrossProgrammingMotorTypes is null when CrossProgrammingTypesSupported is null,
                // because of the null-conditional call.
                var filterModel = new ProgramFilterModel() { ApplicationName = args.ApplicationName, ProgramStatus = args.ProgramStatus, MotorTypeId = args.MotorTypeId, CrossProgrammingMotorTypes = this.CrossProgrammingTypesSupported?.ToList() };
                var programs = base.FilterPrograms(filterModel);
                // A null or empty result makes the comparison false, so the list is left as it
                // was.
                if (programs?.Count > 0)
                    args.MotorPrograms.AddRange(programs);
            }
            catch (Exception ex)
            {
                // Errors are logged twice and not rethrown: once as a read-from-motor message and
                // once with the exception itself. The caller cannot tell a failure from an empty
                // result.
                Logger.Log(LogTypes.DataTransmission, LogLevels.Error, Resource.LOGGING_MODULE_NAME, CommonResource.Msg_ReadFromMotorError);
                Logger.Error(LogTypes.Error, Resource.LOGGING_MODULE_NAME, ex.Message, ex);
            }

            return configurationModelFilter;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Casts the filter model, which throws InvalidCastException for any other model type. A
        /// stored program passes when it has as many taps as the filter model but a different HP.
        /// For example, with the filter at 5 taps, a stored 5-tap program at another HP returns
        /// true; at the same HP it returns false.
        /// </summary>
        protected override bool IsProgramValidForExtraDataFilter(MotorProgramInformation program, ProgramConfigurationModel configurationModel)
        {
            MPT51ConfigurationModel filterModel =
                (MPT51ConfigurationModel)configurationModel;

            var directoryInfo = new DirectoryInfo(ApplicationSettingService.FilePaths.ApplicationPath);
            // Prefers the .MELVAVEL_Application file when it exists and otherwise falls back to the
            // .X13_Application name, without checking that the latter exists.
            var extension = File.Exists(Path.Combine(directoryInfo.FullName, $"{program.Application.Name}.MELVAVEL_Application")) ? $"{program.Application.Name}.MELVAVEL_Application" : $"{program.Application.Name}.X13_Application";
            var appFullFileName =
             Path.Combine(directoryInfo.FullName, extension);

            var model = this.GetProgramData<MPT51ConfigurationModel>(appFullFileName, program.Name);

            // Decoding runs before InitializeUserMemory, so the user memory is initialised on the
            // decoded model, whose Taps and HP are then compared.
            Encryption.Decode(model);
            model.InitializeUserMemory();

            return (filterModel.Taps.Count == model.Taps.Count && filterModel.HP != model.HP);
        }

        /// <summary>
        /// Only tap counts of 5 and 9 can be licensed, each checked against the MPT 5.1 product
        /// type. Any other count, such as 3, returns false without asking the licence provider.
        /// </summary>
        protected override bool IsValidatelicense(byte numOfTaps)
        {
            switch (numOfTaps)
            {
                case 5:
                    return LicenseProvider.IsFiveSpeedModeSupported(ProductTypes.MPT_5_1);
                case 9:
                    return LicenseProvider.IsNineSpeedModeSupported(ProductTypes.MPT_5_1);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Resolved from the service locator on every access rather than cached. Being virtual, it
        /// can be replaced in a derived class to supply a different converter.
        /// </summary>
        protected virtual ICrossProgrammingConverter CrossProgramingConverter
        {
            get
            {
                return Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<IMPT51CrossProgrammingConverter>();
            }
        }

        /// <summary>
        /// Returns an empty string when conversion fails. If loading or decoding throws, the
        /// exception propagates after the cleanup in the finally block.
        /// </summary>
        protected override string PopulateAuditOutput(string applicationName, string programName)
        {
            // The caller's name is kept because applicationName is reassigned below to a converter
            // result or file name, while the audit's Name line must show the name as given.
            var applicationNameOriginal = applicationName;

            // The same .MELVAVEL_Application then .X13_Application preference as the filter, combined
            // directly with ApplicationPath.
            var extension = File.Exists(Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath, $"{applicationName}.MELVAVEL_Application")) ? $"{applicationName}.MELVAVEL_Application" : $"{applicationName}.X13_Application";
            var appFullFieName =
                Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath, extension); 
            
            (CrossProgrammingConverterCode crossProgrammingReturnStatus, var crossProgrammingValue) = 
                CrossProgramingConverter.Convert(appFullFieName, programName);

            // Any status other than Success or NoConversion returns an empty string before the try
            // block, so no cleanup runs on that path.
            if (crossProgrammingReturnStatus != CrossProgrammingConverterCode.Success &&
                crossProgrammingReturnStatus != CrossProgrammingConverterCode.NoConversion)
                return string.Empty;

            bool crossProgrammingAppFound = false;

            // On Success the converter's value replaces applicationName and sets the flag that
            // allows the finally block to delete its directory; on NoConversion the file name
            // chosen above is used.
            if (crossProgrammingReturnStatus == CrossProgrammingConverterCode.Success)
            {
                applicationName = crossProgrammingValue;
                crossProgrammingAppFound = true;
            }
            else
            {
                applicationName = extension;
            }

            try
            {
                // When applicationName is a rooted path, Path.Combine returns it as is and
                // ApplicationPath is ignored; a bare file name is resolved under ApplicationPath.
                var data = this.GetProgramData<MPT51ConfigurationModel>(Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath, applicationName), programName);

                Encryption.Decode(data);

                string opModeStr;
                // Maps the operating mode to a display label; any mode not tested here falls
                // through to "No Run".
                if (data.OpMode == OperatingMode.DiscreteSpeeds)
                {
                    opModeStr = "Discrete Speeds";
                }
                else if (data.OpMode == OperatingMode.PWM)
                {
                    opModeStr = "PWM Variable Speed";
                }
                else if (data.OpMode == OperatingMode.Analogue)
                {
                    opModeStr = "0-10V Variable Speed";
                }
                else if (data.OpMode == OperatingMode.Torque)
                {
                    opModeStr = "Torque";
                }
                else
                {
                    opModeStr = "No Run";
                }

                // The header always holds the original application name joined to the program name
                // with "~", the HP description and the mode label, each followed by a blank line.
                var sbAudit = new StringBuilder().AppendLine($"Name: {applicationNameOriginal}~{data.Name}")
                    .AppendLine()
                    .AppendLine($"{CommonResource.PopulateAuditOutput_Horse_Power}{data.HP.GetDescription()}")
                    .AppendLine()
                    .AppendLine($"{CommonResource.PopulateAuditOutput_Op_Mode} {opModeStr}")
                    .AppendLine();

                // A NoRun program gets only the header; the rotation, airflow and tap sections are
                // skipped.
                if (data.OpMode == OperatingMode.NoRun)
                    return sbAudit.ToString();

                // A single rotation line is written only for PWM, Analogue and Torque modes, which
                // take one direction for the whole program rather than one per tap.
                if(data.OpMode == OperatingMode.PWM || data.OpMode == OperatingMode.Analogue || data.OpMode == OperatingMode.Torque)
                    sbAudit.AppendLine($"{CommonResource.PopulateAuditOutput_Rotation} {data.DirectionOfRotation}")
                    .AppendLine();

                // The maximum airflow line depends only on airflow regulation, so it appears for
                // every operating mode that reaches this point.
                if (data.RegMode == RegulationMode.Cfm)
                {
                    sbAudit.AppendLine(
                            $"{CommonResource.PopulateAuditOutput_MaxAirflow} {data.AirflowDemandMax}")
                        .AppendLine();
                }

                // The tap table is written only in discrete-speed mode. Its unit line and column
                // headings depend on regulation mode: RockwellMode uses RPM, Airflow uses the
                // configured airflow units, and every other mode uses the configured torque units.
                if (data.OpMode == OperatingMode.DiscreteSpeeds)
                {
                    if (data.RegMode == RegulationMode.RockwellMode)
                    {
                        sbAudit.AppendLine($"{CommonResource.PopulateAuditOutput_Demand_Unit} RPM")
                        .AppendLine()
                        .Append(CommonResource.PopulateAuditOutput_Taps)
                        .Append(CommonResource.PopulateAuditOutput_Separator_Med)
                        .Append(CommonResource.PopulateAuditOutput_Speed)
                        .Append(CommonResource.PopulateAuditOutput_Separator_Med)
                        .Append(CommonResource.PopulateAuditOutput_Rotation)
                        .Append(CommonResource.PopulateAuditOutput_Separator_Long);
                    }
                    else if (data.RegMode == RegulationMode.Cfm)
                    {
                        sbAudit.AppendLine($"{CommonResource.PopulateAuditOutput_Demand_Unit} {ApplicationSettingService.ValuesAndStatistics.AirFlowDemandUnits.GetDescription()}")
                        .AppendLine()
                        .Append(CommonResource.PopulateAuditOutput_Taps)
                        .Append(CommonResource.PopulateAuditOutput_Separator_Med)
                        .Append(CommonResource.PopulateAuditOutput_Airflow)
                        .Append(CommonResource.PopulateAuditOutput_Separator_Long)
                        .Append(CommonResource.PopulateAuditOutput_Percentage)
                        .Append(CommonResource.PopulateAuditOutput_Separator_Med)
                        .Append(CommonResource.PopulateAuditOutput_Separator_Med)
                        .Append(CommonResource.PopulateAuditOutput_Rotation)
                        .Append(CommonResource.PopulateAuditOutput_Separator_Long);
                    }
                    else
                    {
                        sbAudit.AppendLine($"{CommonResource.PopulateAuditOutput_Demand_Unit} {ApplicationSettingService.ValuesAndStatistics.TorqueDemandUnits.GetDescription()}")
                        .AppendLine()
                        .Append(CommonResource.PopulateAuditOutput_Taps)
                        .Append(CommonResource.PopulateAuditOutput_Separator_Med)
                        .Append(CommonResource.PopulateAuditOutput_Torque)
                        .Append(CommonResource.PopulateAuditOutput_Separator_Med)
                        .Append(CommonResource.PopulateAuditOutput_torquePercentage)
                        .Append(CommonResource.PopulateAuditOutput_Separator_Med)
                        .Append(CommonResource.PopulateAuditOutput_Separator_Long)
                        .Append(CommonResource.PopulateAuditOutput_Rotation)
                        .Append(CommonResource.PopulateAuditOutput_Separator_Long);
                    }

                    // Each row starts on a new line with a 1-based tap name. The demand is rounded
                    // to two decimals and then formatted as "00.0", so 7.456 becomes 7.46 and
                    // prints as "07.5". The percentage is rounded to one decimal, so 5.04 prints
                    // as "05.0%". Each row ends with a separator, and the table has no trailing
                    // newline.
                    for (short index = 0; index < data.Taps.Count; index++)
                    {
                        sbAudit.AppendLine()
                            .Append($"{Modules.MotorProgram.Resource.TapsNamePhrase}{index + 1}")
                            .Append(CommonResource.PopulateAuditOutput_Separator_Med)
                            .Append($"{Math.Round(CalculateTapDisplayValue(data.Taps[index].Demand, data.HP, data.RegMode, data.AirflowDemandMax), 2):00.0}")
                            .Append(CommonResource.PopulateAuditOutput_Separator_Med)
                            .Append($"{Math.Round(DemandUnitConverterHelper.DemandToPercentage(data.Taps[index].Demand), 1):00.0}%")
                            .Append(CommonResource.PopulateAuditOutput_Separator_Med)
                            .Append($"{data.Taps[index].RotationDirection}")
                            .Append(CommonResource.PopulateAuditOutput_Separator_Med);
                    }

                }

                return sbAudit.ToString();
            }
            finally
            {
                //Delete CrossProgramming directory if we created it
                try
                {
                    // Runs on both return and exception. It deletes recursively, and only when
                    // conversion succeeded and the converted file's directory name ends with
                    // "tmp_app". A deletion error is logged and swallowed, so the audit text is
                    // still returned.
                    if (crossProgrammingAppFound && Path.GetDirectoryName(applicationName).EndsWith("tmp_app"))
                        Directory.Delete(Path.GetDirectoryName(applicationName), true);
                }
                catch (Exception ex)
                {
                    Logger.Error(LogTypes.Error, Resource.LOGGING_MODULE_NAME, $"Exception encountered while trying to delete the cross programming directory. Ex msg: {ex.Message}", ex);
                }
            }
        }

        /// <summary>
        /// Resolves the configuration service registered under the MPT 5.1 product name and stores
        /// it in _configurationManager, replacing any earlier instance. It returns the Max of the
        /// horsepower entry whose Id equals the enum's integer value, or 0.0 when no entry matches
        /// or Max is null.
        /// </summary>
        private double GetMaxTorqueForHorsePower(HorsePower hp)
        {
            _configurationManager = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(ProductTypes.MPT_5_1.ToString());
            return ((MetadataConfiguration)_configurationManager.GetMetadataConfiguration()).Horsepowers.FirstOrDefault(h => h.Id == (int)hp)?.Max ?? 0.0;
        }

        #endregion
    }
}
