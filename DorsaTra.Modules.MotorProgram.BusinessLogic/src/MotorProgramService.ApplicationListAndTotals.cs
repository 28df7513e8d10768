/*
 * Lists the stored application files in the configured application folder and gathers their
 * programs for the current license, then builds diagnostic grid groups from secondary user memory.
 * Files are read through ApplicationRepository, and unless the license is for internal use, a file
 * is kept only when its customer matches the license. FilterPrograms also filters by registered
 * motor types, the selected communication interface, the requested motor type and program status,
 * and it hands a named single application to FilterProgramsInApplication. The totals and
 * additional information groups each hold one text value per row, and they share
 * ExportingParamtersWithOneValue as their export delegate, which flattens the rows into
 * header/value pairs.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Text.RegularExpressions;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;
using DorsaTra.Utilities.Logging;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;

#endregion //Using Directives

namespace DorsaTra.Modules.MotorProgram.BusinessLogic
{
    /// <summary>
    /// Partial class to provide as much program support as possible to the concrete data programming implementations.
    /// </summary>
    /// <typeparam name="TUserMemory">The motor's user memory type.</typeparam>
    /// <typeparam name="TSecondaryUserMemory">The motor's seconday user memory type.</typeparam>
    public partial class MotorProgramService<TUserMemory, TSecondaryUserMemory> : IMotorProgramService
        where TUserMemory : UserMemory
        where TSecondaryUserMemory : SecondaryUserMemory
    {
        /// <summary>
        /// Builds the absolute path of a ".MELVAVEL_Application" file in the application folder;
        /// DirectoryInfo.FullName resolves a relative folder setting against the current directory.
        /// A missing file throws SaveProgramException, so callers only ever receive paths that
        /// existed at the time of the check.
        /// </summary>
        private string GetApplicationFilePath(string applicationName)
        {
            var filePath = Path.Combine(new DirectoryInfo(ApplicationSettingService.FilePaths.ApplicationPath).FullName,
                applicationName + ".MELVAVEL_Application");
            var fileInfo = new FileInfo(filePath);
            if (!fileInfo.Exists)
            {
                throw new SaveProgramException("Application File " + filePath + " NotFound");
            }

            return filePath;
        }

        /// <summary>
        /// Picks the next free copy number. Example: copiedName " Pump ", alias "Copy", existNames
        /// {"Pump Copy1", "Pump Copy3"} gives copyList {1, 3}, max 3, result "Pump Copy4". With no
        /// matches the result is "Pump Copy1". Gaps such as the missing 2 are not reused.
        /// </summary>
        private string GetNewCopyName(List<string> existNames, string copiedName, string alias)
        {
            string copiedNameTrimmed = copiedName.Trim();
            string copiedAliasTrimmed = alias;
            // Both parts are escaped so that characters such as "(" or "." in a name match
            // literally. The anchors make the whole name match, with exactly one whitespace
            // character before the alias, so "Pump Copy1a" or "Pump  Copy2" are ignored. The alias
            // is used untrimmed.
            string tmpPattern = @"^" + Regex.Escape(copiedNameTrimmed) + @"\s" + Regex.Escape(copiedAliasTrimmed) + @"(?<copyNumber>\d+)$";

            // A digit run too large for int makes int.Parse throw OverflowException out of this
            // method.
            List<int> copyList =
                existNames.Select(name => Regex.Match(name, tmpPattern))
                    .Where(regex => regex.Success)
                    .Select(regex => int.Parse(regex.Groups["copyNumber"].Value))
                    .ToList();

            // The alias is joined with a single space, which is the form the pattern above
            // recognises, so a later call will count the name produced here.
            string newName = copiedName.Trim() + " " + copiedAliasTrimmed;

            if (copyList.Count == 0)
            {
                newName += "1";
            }
            else
            {
                newName += (copyList.Max() + 1);
            }
            return newName;
        }

        /// <summary>
        /// Returns distinct file names, without extension, for the ".MELVAVEL_Application" and
        /// ".X13_Application" files in the top folder only, with no subdirectory option here. A
        /// missing folder gives an empty list. Files whose data reads as null are skipped, and
        /// files that throw are logged and skipped, so one bad file never aborts the listing.
        /// </summary>
        public List<string> GetAllApplicationNames()
        {
            var applicationNames = new List<string>();

            var applicationPath = ApplicationSettingService.FilePaths.ApplicationPath;
            if (!Directory.Exists(applicationPath))
            {
                return applicationNames;
            }

            var melvavelFiles = Directory.GetFiles(applicationPath, "*.MELVAVEL_Application");
            var extractedMelvavelFiles = Directory.GetFiles(applicationPath, "*.X13_Application");
            var completeApplicationsFiles = melvavelFiles.Concat(extractedMelvavelFiles);

            foreach (var applicationFile in completeApplicationsFiles)
            {
                try
                {
                    var applicationFilePath = applicationFile;
                    MotorApplicationInformation applicationInfo =
                        ApplicationRepository.GetApplicationData<MotorApplicationInformation>(applicationFilePath);
                    if (applicationInfo == null)
                    {
                        continue;
                    }

                    // Internal-use licenses see every readable file; all other licenses go through
                    // the customer match below.
                    if (!LicenseProvider.IsInternalUse)
                    {
                        // A missing SchemaVer counts as 0, so no decoding is tried. A non-numeric
                        // SchemaVer makes int.Parse throw, and the catch below then logs the file
                        // as corrupted and skips it.
                        var schemaVersion = 0;
                        if (!string.IsNullOrEmpty(applicationInfo.SchemaVer))
                            schemaVersion = int.Parse(applicationInfo.SchemaVer);
                        // As part of the openness implementation, the customer name has to be dencrypted if the schema version corresponds to
                        // an encrypted application
                        var applicationCustomerName = applicationInfo.Customer;
                        // Base64 decoding is tried only for schema versions 7 through 29 and only
                        // when the value is valid Base64. Otherwise the stored text is compared as
                        // is. The license name and the alternative names are compared ignoring
                        // case, while RelatedCustomerIDs uses the collection's default Contains
                        // without that comparer.
                        if (schemaVersion >= 7 && schemaVersion < 30 && applicationCustomerName.IsBase64String()) //For New encripted MelvaVel application
                            applicationCustomerName = Encoding.UTF8.GetString(Convert.FromBase64String(applicationCustomerName));
                        // If customer does not equal the products associated customer name then continue to the next application file.
                        if (!applicationCustomerName.Equals(LicenseProvider.CustomerName, StringComparison.InvariantCultureIgnoreCase)
                            && !LicenseProvider.RelatedCustomerIDs.Contains(applicationCustomerName)
                            && !LicenseProvider.AlternativeCustomerNames.Contains(applicationCustomerName, StringComparer.InvariantCultureIgnoreCase))
                        {
                            continue;
                        }
                    }
                    // If we pass the previous statement then the motor's customer is equal to the license's customer; add file
                    var applicationName = Path.GetFileNameWithoutExtension(applicationFile);
                    // A name present as both an ".MELVAVEL_Application" and an ".X13_Application" file
                    // is listed once; the MELVAVEL files were concatenated first, so they are checked
                    // first.
                    if (!applicationNames.Contains(applicationName))
                    {
                        applicationNames.Add(applicationName);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged twice: once as a corrupted-file entry wrapping a
                    // CorruptedFileException, and once with the original message, so the root
                    // cause is not lost.
                    Logger.Error(LogTypes.CommandLine, "Application List",
                        string.Format(DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.CorruptedApplicationFile, applicationFile), new CorruptedFileException(string.Format(DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.CorruptedApplicationFile, applicationFile)));
                    Logger.Error(LogTypes.CommandLine, "Application List", "Exception msg:" + ex.Message);
                }
            }

            return applicationNames;
        }

        /// <summary>
        /// Works in two modes. With ApplicationName set, only that application is examined, and its
        /// null result is passed on as null. Otherwise every application file is scanned, and the
        /// programs whose Status equals the filter's are collected, each linked back to its
        /// application. The result is null when no application files exist at all, an empty list
        /// when no motors are registered, and otherwise a list that may be empty.
        /// </summary>
        public List<MotorProgramInformation> FilterPrograms(ProgramFilterModel filter)
        {
            var applicationPath = ApplicationSettingService.FilePaths.ApplicationPath;

            List<MotorProgramInformation> motorPrograms = null;
            // This check comes before the single-application branch, so even a named lookup fails
            // with OpenProgramException when the folder is missing.
            if (!Directory.Exists(applicationPath))
            {
                throw new OpenProgramException(Properties.Resources.Msg_ApplicationFileNotFound, new FileNotFoundException());
            }

            if (!string.IsNullOrEmpty(filter.ApplicationName))
            {
                ObservableCollection<MotorProgramInformation> programs = FilterProgramsInApplication(filter);
                if (programs == null)
                {
                    return null;
                }
                return programs.ToList();
            }

            // Without registered motors every file would fail the motor-type check below, so an
            // empty list is returned before any file is read.
            if (SharedVariablesService.RegisteredMotors == null ||
                SharedVariablesService.RegisteredMotors.Any() == false)
            {
                return new List<MotorProgramInformation>();
            }

            // IncludeSubdirectories switches both searches to AllDirectories; the
            // single-application branch above and GetAllApplicationNames do not use this setting.
            var melvavelFiles = Directory.GetFiles(applicationPath, "*.MELVAVEL_Application", (ApplicationSettingService.FilePaths.IncludeSubdirectories)
            ? SearchOption.AllDirectories: SearchOption.TopDirectoryOnly);
            var extractedMelvavelFiles = Directory.GetFiles(applicationPath, "*.X13_Application",  (ApplicationSettingService.FilePaths.IncludeSubdirectories)
            ? SearchOption.AllDirectories: SearchOption.TopDirectoryOnly);
            var completeApplicationsFiles = melvavelFiles.Concat(extractedMelvavelFiles);

            foreach (var applicationFile in completeApplicationsFiles)
            {
                try
                {
                    // The list is created lazily on the first file, so a folder without matching
                    // files returns null rather than an empty list.
                    if (motorPrograms == null)
                    {
                        motorPrograms = new List<MotorProgramInformation>();
                    }

                    var applicationFilePath = applicationFile;
                    MotorApplicationInformation application =
                        ApplicationRepository.GetApplicationData<MotorApplicationInformation>(applicationFilePath);
                    if (application == null)
                    {
                        continue;
                    }

                    if (!LicenseProvider.IsInternalUse)
                    {
                        var schemaVersion = 0;
                        if (!string.IsNullOrEmpty(application.SchemaVer))
                            schemaVersion = int.Parse(application.SchemaVer);
                        // As part of the openness implementation, the customer name has to be dencrypted if the schema version corresponds to
                        // an encrypted application
                        var applicationCustomerName = application.Customer;
                        if (schemaVersion >= 7 && schemaVersion < 30 && applicationCustomerName.IsBase64String()) //For New encripted MelvaVel application
                            applicationCustomerName = Encoding.UTF8.GetString(Convert.FromBase64String(applicationCustomerName));
                        // If customer does not equal the products associated customer name then continue to the next application file.
                        if (!applicationCustomerName.Equals(LicenseProvider.CustomerName, StringComparison.InvariantCultureIgnoreCase)
                            && !LicenseProvider.RelatedCustomerIDs.Contains(applicationCustomerName)
                            && !LicenseProvider.AlternativeCustomerNames.Contains(applicationCustomerName, StringComparer.InvariantCultureIgnoreCase))
                        {
                            continue;
                        }
                    }
                    // If we pass the previous statement then the motor's customer is equal to the license's customer; add file

                    application.FilePath = applicationFilePath;

                    // A file passes when some registered motor's TypeIdentifier equals its
                    // MotorTypeId, or when some motor lists that type in CrossTypesSupported.
                    // Example: the application type is 5 and the only registered motor has type 3
                    // with CrossTypesSupported {5}; the first Any is false, the second is true, so
                    // the file is kept.
                    if (SharedVariablesService.RegisteredMotors?.Any(motor => motor.TypeIdentifier == application.MotorTypeId) == false &&
                        !SharedVariablesService.RegisteredMotors.Any(x => x.CrossTypesSupported.Contains(application.MotorTypeId)))
                    {
                        continue;
                    }

                    // Any interface other than Serial keeps only applications whose MotorTypeId,
                    // cast to ProductTypes, is in NfcSupportedApplicationMPTs.
                    if (ApplicationSettingService.CommInterface.SelectedCommInterfaceType != CommInterfaceEnum.Serial
                        && !NfcSupportedApplicationMPTs.Contains((ProductTypes)application.MotorTypeId))
                    {
                        //If the application MPT is not supported by NFC then skip it.
                        continue;
                    }

                    // True means skip. A file is kept when the filter type is AnyMotor or
                    // negative, equals the application type, or is in CrossProgrammingMotorTypes.
                    // For an SI34 filter, B34 files are also kept when Is115VSupported(SI34) is
                    // true, and SI48 files when IsAppAndProgramFunctionsSupported(SI48) is true.
                    // Example: filter SI34, application B34, 115V supported; the final clause is
                    // false, so the file is kept.
                    bool filterCrossProgramming = filter.MotorTypeId != (int)ProductTypes.AnyMotor
                                                  && filter.MotorTypeId >= 0 && filter.MotorTypeId != application.MotorTypeId
                                                  && filter.CrossProgrammingMotorTypes?.Contains(application.MotorTypeId) != true
                                                  && (filter.MotorTypeId != (int)ProductTypes.SI34 ||
                                                      (application.MotorTypeId != (int)ProductTypes.B34 ||
                                                       LicenseProvider.Is115VSupported(ProductTypes.SI34) == false)
                                                      && (application.MotorTypeId != (int)ProductTypes.SI48 ||
                                                          LicenseProvider.IsAppAndProgramFunctionsSupported(ProductTypes.SI48) == false));
                    if (filterCrossProgramming)
                    {
                        continue;
                    }

                    // The name read from the file is replaced with what GetApplicationNameByPath
                    // returns for the file's full path, so returned programs carry that name
                    // through their Application reference.
                    application.Name = GetApplicationNameByPath(Path.Combine(applicationPath, applicationFile));

                    var programList = application.Programs;

                    if (programList?.Count > 0)
                    {
                        // The sorted copy is a new collection, so the order of
                        // application.Programs itself is left untouched, and the programs are
                        // added in name order within each file.
                        programList = new ObservableCollection<MotorProgramInformation>(application.Programs.OrderBy(x => x.Name).ToList());
                    }

                    foreach (var program in programList)
                    {
                        // Status must be exactly equal to the filter's. Setting Application gives
                        // each returned program its parent, which now carries FilePath and the
                        // replaced Name.
                        if (program.Status == filter.ProgramStatus)
                        {
                            program.Application = application;
                            motorPrograms.Add(program);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logging and continuing keeps programs already collected from earlier files,
                    // and lets later files still be scanned.
                    Logger.Error(LogTypes.CommandLine, "Application List",
                        string.Format(DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.CorruptedApplicationFile, applicationFile), new CorruptedFileException(string.Format(DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.CorruptedApplicationFile, applicationFile)));
                    Logger.Error(LogTypes.CommandLine, "Application List", "Exception msg:" + ex.Message);
                }
            }

            return motorPrograms;
        }

        /// <summary>
        /// Reads a single named application. ApplicationName is combined with the folder as given,
        /// with no extension added. Returns null when the data reads as null, when no registered
        /// motor has exactly that type, or when no program matches the status, because the list is
        /// created lazily. License, interface and cross-type checks are not applied here. An
        /// exception is logged under the application log, and whatever was collected before it is
        /// returned.
        /// </summary>
        private ObservableCollection<MotorProgramInformation> FilterProgramsInApplication(ProgramFilterModel filter)
        {
            ObservableCollection<MotorProgramInformation> programList = null;
            var applicationPath = ApplicationSettingService.FilePaths.ApplicationPath;

            try
            {
                MotorApplicationInformation application =
                    ApplicationRepository.GetApplicationData<MotorApplicationInformation>(Path.Combine(applicationPath, filter.ApplicationName));
                if (application == null)
                {
                    return null;
                }

                // When RegisteredMotors is null, ?. yields null, and null == false is false, so
                // the application is not rejected; only a non-null list without a matching
                // TypeIdentifier returns null.
                if (SharedVariablesService.RegisteredMotors?.Any(motor => motor.TypeIdentifier == application.MotorTypeId) == false)
                {
                    return null;
                }

                // The name is set before the loop, so every matching program references an
                // application that already carries the derived name.
                application.Name = GetApplicationNameByPath(Path.Combine(applicationPath, filter.ApplicationName));
                foreach (var program in application.Programs)
                {
                    if (program.Status == filter.ProgramStatus)
                    {
                        if (programList == null)
                        {
                            programList = new ObservableCollection<MotorProgramInformation>();
                        }

                        program.Application = application;
                        programList.Add(program);
                    }
                }
            }
            catch
            {
                Logger.Error(LogTypes.Application, "Application List",
                    string.Format(DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.CorruptedApplicationFile, filter.ApplicationName), new CorruptedFileException(string.Format(DorsaTra.Modules.MotorProgram.BusinessLogic.Properties.Resources.CorruptedApplicationFile, filter.ApplicationName)));
            }

            return programList;
        }

        /// <summary>
        /// Serves as the ExportDelegate of the groups below. It turns each row marked
        /// IncludeInExport into a header/value pair, taking the first element of the row's object[]
        /// value, or an empty string when the array is empty or that element is null. Headers must
        /// be unique within the group, because Dictionary.Add throws ArgumentException on a
        /// duplicate key.
        /// </summary>
        protected Dictionary<string, object> ExportingParamtersWithOneValue(IList<string> columnNames,
            ObservableCollection<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> rows)
        {
            var data = new Dictionary<string, object>();

            foreach (var row in rows.Where(item => item.IncludeInExport))
            {
                object value = null;
                if (row.Data.Value.Length > 0)
                {
                    value = row.Data.Value[0];
                }

                // Newlines become "|" so that each exported value stays on one line. Example: the
                // UL fault text "F1" + NewLine + "F2" is exported as "F1|F2".
                value = value?.ToString().Replace(Environment.NewLine, "|");
                data.Add(row.Header, value ?? string.Empty);
            }

            return data;
        }

        /// <summary>
        /// Get the motor's detail additional information tab rows.
        /// </summary>
        /// <param name="secondaryUserMemory">An instance of the target motor's user2 memory.</param>
        /// <typeparam name="TULFaultDecoder">The type of the motor's fault details decoder.</typeparam>
        /// <returns>Returns the motor's detail additional information rows.</returns>
        protected virtual MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>
            GetAdditionalTotalsGroupGeneral<TULFaultDecoder>(SecondaryUserMemory secondaryUserMemory)
            where TULFaultDecoder : ULFaultDecoderBase, new()
        {
            // Holds one value column per row. The group prefix tells this group's exports apart
            // from the "Totals-" group, and the export delegate above flattens its rows.
            var motorDetailsGroup = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>
            {
                HeaderName = @"Parameter",
                GroupName = @"Additional Information",
                ColumnNames = new List<string> {"Value"},
                GroupPrefix = @"Additional-",
                ExportDelegate = ExportingParamtersWithOneValue
            };
            // Each row's definition comes from the secondary memory for the given decoder type.
            // Value is invoked here, so the row holds a snapshot of the text taken when the group
            // is built, not a live value.
            foreach (var item in secondaryUserMemory.GetAdditionalTotalsDiagnosticDefinition<TULFaultDecoder>())
            {
                AddGroupRow(
                    secondaryUserMemory,
                    motorDetailsGroup,
                    new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                    {
                        PresentationType = DataPresentationType.UnitValueOnly,
                        ParameterNames = item.ParamterNames,
                        Header = item.Header,
                        Data = new MotorMemoryTypeText(item.Value.Invoke()),
                        IncludeInExport = true
                    });
            }

            return motorDetailsGroup;
        }

        /// <summary>
        /// Gets the motor's detail additional information tab rows.
        /// </summary>
        /// <param name="secondaryUserMemory">An instance of the target motor's user2 memory.</param>
        /// <typeparam name="TULFaultDecoder">The type of the motor's fault details decoder.</typeparam>
        /// <returns>Returns the motor's detail additional information rows.</returns>
        protected virtual MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>
            GetAdditionalTotalsGroup<TULFaultDecoder>(SecondaryUserMemory secondaryUserMemory)
            where TULFaultDecoder : ULFaultDecoderBase, new()
        {
            var motorDetailsGroup = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>
            {
                HeaderName = @"Parameter",
                GroupName = @"Additional Information",
                ColumnNames = new List<string> {"Value"},
                GroupPrefix = @"Additional-",
                ExportDelegate = ExportingParamtersWithOneValue
            };
            // Each tuple holds the memory parameter names, the row header and a getter for the
            // display text. The time headers append TIME_ENTITY_FORMAT formatted with the current
            // culture, and the bus-voltage time row spans three parameter names.
            var grpSourceCollection = new[]
            {
                new Tuple<string[], string, Func<string>>(new[] {"eeMax_temp"}, "Max Module Temperature Seen (ºC)", () => secondaryUserMemory.TemperatureMaxRecorded),
                new Tuple<string[], string, Func<string>>(new[] {"eeTime_mxtmp"}, string.Format(CultureInfo.CurrentCulture, "Time Max Module Temperature Recorded  {0}", TIME_ENTITY_FORMAT), () => secondaryUserMemory.TemperatureMaxRecordedTime),
                new Tuple<string[], string, Func<string>>(new[] {"eeMax_busV"}, "Max Bus Voltage Seen (V)", () => secondaryUserMemory.BusVoltageMaxRecorded),
                new Tuple<string[], string, Func<string>>(new[] {"eeTime_mxbusv_L", "eeTime_mxbusv_M", "eeTime_mxbusv_H"}, string.Format(CultureInfo.CurrentCulture, "Time Max Bus Voltage Recorded  {0}", TIME_ENTITY_FORMAT), () => secondaryUserMemory.BusVoltageMaxRecordedTime)
            };

            // Only internal-use licenses get the UL fault row. ULFault is parsed as uint and
            // decoded by a fresh TULFaultDecoder, with one fault per line, which the export later
            // joins with "|". The array is copied to a list because arrays cannot grow.
            if (this.LicenseProvider.IsInternalUse)
            {
                var modifiedGroupRows = grpSourceCollection.ToList();
                modifiedGroupRows.Add(new Tuple<string[], string, Func<string>>(new[] {"eeUL_fault"}, "UL Fault(s)",() => string.Join(Environment.NewLine, new TULFaultDecoder().DecodeFaults(uint.Parse(secondaryUserMemory.ULFault)))));
                grpSourceCollection = modifiedGroupRows.ToArray();
            }

            // Rows are added in array order, so the UL fault row, when present, is always last.
            foreach (var item in grpSourceCollection)
            {
                AddGroupRow(
                    secondaryUserMemory,
                    motorDetailsGroup,
                    new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                    {
                        PresentationType = DataPresentationType.UnitValueOnly,
                        ParameterNames = item.Item1,
                        Header = item.Item2,
                        Data = new MotorMemoryTypeText(item.Item3.Invoke()),
                        IncludeInExport = true
                    });
            }

            return motorDetailsGroup;
        }

        /// <summary>
        /// Builds the "Totals" group the same way as the additional group, from the memory's totals
        /// definition, evaluating each value once at build time and marking every row for export.
        /// </summary>
        protected virtual MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetTotalsDataGroup(
            SecondaryUserMemory userMemory)
        {
            // motor total hours group
            var motorTotalsGroup = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>
            {
                GroupName = @"Totals",
                HeaderName = @"Parameter",
                ColumnNames = new List<string> { "Value" },
                GroupPrefix = @"Totals-",
                ExportDelegate = ExportingParamtersWithOneValue
            };

            foreach (var item in userMemory.GetTotalsDiagnosticDefinition())
            {
                AddGroupRow(
                    userMemory,
                    motorTotalsGroup,
                    new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                    {
                        PresentationType = DataPresentationType.UnitValueOnly,
                        ParameterNames = item.ParamterNames,
                        Header = item.Header,
                        Data = new MotorMemoryTypeText(item.Value.Invoke()),
                        IncludeInExport = true
                    });
            }

            return motorTotalsGroup;
        }

        /// <summary>
        /// Appends the row to the group's Rows in call order, so the row order in the grid and in
        /// the export follows the definition order. The method returns true in every case.
        /// </summary>
        protected bool AddGroupRow(SecondaryUserMemory secondaryUserMemory,
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group,
            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> row)
        {
            if (row.ParameterNames != null &&
                row.ParameterNames.Length > 0 && row.ParameterNames[0].Length > 0)
            {
            }
            group.Rows.Add(row);
            return true;
        }

        /// <summary>
        /// Appends the given column names, in order, after any columns the group already has. It
        /// returns true when the group ends up with at least one column, which includes columns set
        /// before the call, such as the "Value" column of the groups above. skipedIndexes is handed
        /// back as a new empty list.
        /// </summary>
        protected bool AddGroupColumns(SecondaryUserMemory secondaryUserMemory,
            IReadOnlyList<string> columnNames,
            IReadOnlyList<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> rows,
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group, out List<int> skipedIndexes)
        {
            skipedIndexes = new List<int>();
            for (var columnIndex = 0; columnIndex < columnNames.Count; columnIndex++)
            {
               group.ColumnNames.Add(columnNames[columnIndex]);
            }

            return group.ColumnNames.Count > 0;
        }
    }
}
