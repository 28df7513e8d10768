/*
 * Assembles report groups from a motor's secondary user memory, with one overload each for
 * SecondaryUserMemoryType4 and SecondaryUserMemoryType6 that follow identical steps. Each builder
 * first creates its rows and gives every cell the memory parameter names it comes from, then calls
 * AddGroupColumns with all rows to set up the twelve month columns. That call also yields the
 * locked set, which is later used to blank or skip cells. Values are filled in only after that,
 * and rows are attached through AddGroupRow or LoadULFaultsGroupData. A builder returns null when
 * AddGroupColumns rejects the memory type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Motors.EnsiteBase.BusinessLogic
{
    /// <summary>
    /// Encapsulates all essential methods that manipulate the data.
    /// </summary>
    public abstract partial class EnsiteBaseMotorProgramService<TUserMemory, TSecondaryUserMemory> : MotorProgramService<UserMemory, SecondaryUserMemoryType4>, IMotorProgramService, IMotorPWMSupport
    {
        private const float TIME_CONVERSION_FACTOR = 6.4f;


        /// <summary>
        /// Initializes a new instance of the <see cref="EnsiteBaseMotorProgramService{TUserMemory, TSecondaryUserMemory}"/> class.
        /// </summary>
        public EnsiteBaseMotorProgramService(IApplicationSettingsServiceBase applicationSettingService,
                                        IApplicationRepository applicationRepository,
                                        IProgramRepository programRepository,
                                        ICommunicationService communicationService,
                                        ISharedVariablesService sharedVariablesService,
                                        IAppLogger logger,
                                        ISerialLogService serialLogService,
                                        ICommManager commManager,
                                        ILicenseProvider licenseProvider,
                                        IInteractivityService interactivityService,
                                        IIntegrityVerification integrityVerificationService,
                                        IProgrammingLog programmingLog)
            : base(applicationSettingService,
                 applicationRepository,
                 programRepository,
                 communicationService,
                 sharedVariablesService,
                 logger,
                 serialLogService,
                 commManager,
                 licenseProvider,
                 interactivityService,
                 integrityVerificationService,
                 programmingLog)
        {
            OverrideUserMemory = false;
        }

        /// <summary>
        /// Builds the fault table for SecondaryUserMemoryType4: a code row and a count row for the
        /// baseline year and another pair for the current year, all under twelve month columns.
        /// Returns null if AddGroupColumns rejects the memory or if loading leaves the group
        /// without rows.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetULFaultsGroup(SecondaryUserMemoryType4 secondaryUserMemory)
        {
            var lineVoltageGroup = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> { GroupName = "UL Faults", ColumnsCategoryName = "Month" };

            var data = DataPresentationType.Unsigned;

            // Each array entry is a pair of key/value items: Item1 holds the fault code's
            // parameter name and value, and Item2 holds the fault count's.
            var baselineData = secondaryUserMemory.BaselineYearULFaults;
            var currentData = secondaryUserMemory.CurrentYearULFaults;

            // Row headers paired with units; both units are empty, so these rows show plain
            // unsigned numbers without a unit label.
            var rowsNames = new List<Tuple<string, string>> { Tuple.Create("UL Faults Code", string.Empty), Tuple.Create("UL Faults Count", string.Empty) };

            // Both row pairs come from the same header list, and only their RowGroup label,
            // "Baseline" or "Current", tells them apart in the table.
            List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> baselineRows = CreateULFaultsRows(data, rowsNames, "Baseline", baselineData);
            List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> currentRows = CreateULFaultsRows(data, rowsNames, "Current", currentData);

            // Enumerable.Range(1, 12) yields the month labels "1" through "12", while the data
            // arrays are indexed 0 through 11.
            var columnNames = Enumerable.Range(1, 12).Select(x => x.ToString()).ToList();

            lineVoltageGroup.ColumnNames = new List<string>();
            // All four rows go to AddGroupColumns together so one column layout and one locked set
            // apply to both years; on false the method stops before any data is loaded.
            if (!AddGroupColumns(secondaryUserMemory, columnNames, baselineRows.Concat(currentRows).ToList(), lineVoltageGroup, out var locked))
            {
                // skip this mem type
                return null;
            }

            // Baseline is loaded before current, so rows are added to the group in that order; the
            // same locked set is given to both calls.
            LoadULFaultsGroupData(secondaryUserMemory, lineVoltageGroup, baselineRows, baselineData, locked);
            LoadULFaultsGroupData(secondaryUserMemory, lineVoltageGroup, currentRows, currentData, locked);

            // A group whose loading added no rows is dropped rather than shown as an empty table.
            if (lineVoltageGroup.Rows.Count == 0)
            {
                return null;
            }

            return lineVoltageGroup;
        }

        /// <summary>
        /// Same steps as the SecondaryUserMemoryType4 overload, reading the same baseline and
        /// current fault properties from SecondaryUserMemoryType6.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetULFaultsGroup(SecondaryUserMemoryType6 secondaryUserMemory)
        {
            var lineVoltageGroup = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> { GroupName = "UL Faults", ColumnsCategoryName = "Month" };

            var data = DataPresentationType.Unsigned;

            var baselineData = secondaryUserMemory.BaselineYearULFaults;
            var currentData = secondaryUserMemory.CurrentYearULFaults;

            var rowsNames = new List<Tuple<string, string>> { Tuple.Create("UL Faults Code", string.Empty), Tuple.Create("UL Faults Count", string.Empty) };

            List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> baselineRows = CreateULFaultsRows(data, rowsNames, "Baseline", baselineData);
            List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> currentRows = CreateULFaultsRows(data, rowsNames, "Current", currentData);

            var columnNames = Enumerable.Range(1, 12).Select(x => x.ToString()).ToList();

            lineVoltageGroup.ColumnNames = new List<string>();
            if (!AddGroupColumns(secondaryUserMemory, columnNames, baselineRows.Concat(currentRows).ToList(), lineVoltageGroup, out var locked))
            {
                // skip this mem type
                return null;
            }

            LoadULFaultsGroupData(secondaryUserMemory, lineVoltageGroup, baselineRows, baselineData, locked);
            LoadULFaultsGroupData(secondaryUserMemory, lineVoltageGroup, currentRows, currentData, locked);

            if (lineVoltageGroup.Rows.Count == 0)
            {
                return null;
            }

            return lineVoltageGroup;
        }

        /// <summary>
        /// Builds the line-voltage table for SecondaryUserMemoryType4: one undervoltage row and one
        /// overvoltage row of twelve monthly times, shown in days, hours and minutes. The under-
        /// and overvoltage thresholds are added as extra text. Returns null only when
        /// AddGroupColumns rejects the memory type.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetLineVoltages(SecondaryUserMemoryType4 secondaryUserMemory)
        {
            var lineVoltageGroup = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> { GroupName = "Line Voltage Time", ColumnNames = new List<string>() };

            var undervoltageRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> { PresentationType = DataPresentationType.TimeDd_hh_mm, Header = "Undervoltage (sec)", ParametersNames = new string[12][] };
            // Each month cell is tied to two parameter names, a high and a low part; for i = 0
            // these are "eeUVtime_H_0" and "eeUVtime_L_0", and for i = 11 they are "eeUVtime_H_11"
            // and "eeUVtime_L_11".
            for (int i = 0; i < undervoltageRow.ParametersNames.Length; i++)
            {
                undervoltageRow.ParametersNames[i] = new[] { string.Format("eeUVtime_H_{0}", i), string.Format("eeUVtime_L_{0}", i) };
            }

            var overvoltageRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> { PresentationType = DataPresentationType.TimeDd_hh_mm, Header = "Overvoltage (sec)", ParametersNames = new string[12][] };
            // Same naming scheme as the undervoltage row, using the "eeOVtime" prefix.
            for (int i = 0; i < overvoltageRow.ParametersNames.Length; i++)
            {
                overvoltageRow.ParametersNames[i] = new[] { string.Format("eeOVtime_H_{0}", i), string.Format("eeOVtime_L_{0}", i) };
            }

            var columnNames = Enumerable.Range(1, 12).Select(x => x.ToString()).ToList();
            // Column setup has to come before the data loops because it produces the locked set
            // those loops check.
            if (!AddGroupColumns(secondaryUserMemory, columnNames, new[] { undervoltageRow, overvoltageRow }, lineVoltageGroup, out var locked))
            {
                // skip this mem type
                return null;
            }

            // The array starts at all zeros and has the same length as UnderVoltageTimeSeconds, so
            // any cell that is not copied below shows as zero.
            var underVoltageTime = new uint[secondaryUserMemory.UnderVoltageTimeSeconds.Length];
            // If every raw undervoltage value equals 65535, nothing is copied and the whole row
            // stays zero. If even one raw value differs, each unlocked month receives its
            // converted seconds value.
            if (!Array.TrueForAll(secondaryUserMemory.UnderVoltageTimeRaw, v => v == 65535u))
            {
                for (var i = 0; i < underVoltageTime.Length; i++)
                {
                    // Indices found in locked are left at zero. For example, if locked contains 2,
                    // the cell under column "3" shows 0 no matter what the memory holds.
                    if (!locked.Contains(i))
                    {
                        underVoltageTime[i] = secondaryUserMemory.UnderVoltageTimeSeconds[i];
                    }
                }
            }

            undervoltageRow.Data = new MotorMemoryTypeNumericUnsignedNonReal(underVoltageTime);

            // The row is added only after its Data has been filled in.
            AddGroupRow(secondaryUserMemory, lineVoltageGroup, undervoltageRow);

            uint[] overvoltageTime = new uint[secondaryUserMemory.OverVoltageTimeSeconds.Length];
            // Uses the same all-65535 check as the undervoltage row, but tests the overvoltage raw
            // array on its own, so one row can be zeroed while the other is filled.
            if (!Array.TrueForAll(secondaryUserMemory.OverVoltageTimeRaw, v => v == 65535u))
            {
                for (var i = 0; i < overvoltageTime.Length; i++)
                {
                    if (!locked.Contains(i))
                    {
                        overvoltageTime[i] = secondaryUserMemory.OverVoltageTimeSeconds[i];
                    }
                }
            }

            overvoltageRow.Data = new MotorMemoryTypeNumericUnsignedNonReal(overvoltageTime);

            AddGroupRow(secondaryUserMemory, lineVoltageGroup, overvoltageRow);

            // The thresholds are stored as ToString text under fixed keys, apart from the month
            // columns; they are added whether or not any time values were copied.
            lineVoltageGroup.ExtraData.Add("UV Threshold", secondaryUserMemory.UnderVoltageThreshold.ToString());
            lineVoltageGroup.ExtraData.Add("OV Threshold", secondaryUserMemory.OverVoltageThreshold.ToString());

            return lineVoltageGroup;
        }

        /// <summary>
        /// Same steps as the SecondaryUserMemoryType4 overload, reading the under- and overvoltage
        /// times, raw values and thresholds from SecondaryUserMemoryType6.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetLineVoltages(SecondaryUserMemoryType6 secondaryUserMemory)
        {
            var lineVoltageGroup = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> { GroupName = "Line Voltage Time", ColumnNames = new List<string>() };

            var undervoltageRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> { PresentationType = DataPresentationType.TimeDd_hh_mm, Header = "Undervoltage (sec)", ParametersNames = new string[12][] };
            for (int i = 0; i < undervoltageRow.ParametersNames.Length; i++)
            {
                undervoltageRow.ParametersNames[i] = new[] { string.Format("eeUVtime_H_{0}", i), string.Format("eeUVtime_L_{0}", i) };
            }

            var overvoltageRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> { PresentationType = DataPresentationType.TimeDd_hh_mm, Header = "Overvoltage (sec)", ParametersNames = new string[12][] };
            for (int i = 0; i < overvoltageRow.ParametersNames.Length; i++)
            {
                overvoltageRow.ParametersNames[i] = new[] { string.Format("eeOVtime_H_{0}", i), string.Format("eeOVtime_L_{0}", i) };
            }

            var columnNames = Enumerable.Range(1, 12).Select(x => x.ToString()).ToList();
            if (!AddGroupColumns(secondaryUserMemory, columnNames, new[] { undervoltageRow, overvoltageRow }, lineVoltageGroup, out var locked))
            {
                // skip this mem type
                return null;
            }

            var underVoltageTime = new uint[secondaryUserMemory.UnderVoltageTimeSeconds.Length];
            if (!Array.TrueForAll(secondaryUserMemory.UnderVoltageTimeRaw, v => v == 65535u))
            {
                for (var i = 0; i < underVoltageTime.Length; i++)
                {
                    if (!locked.Contains(i))
                    {
                        underVoltageTime[i] = secondaryUserMemory.UnderVoltageTimeSeconds[i];
                    }
                }
            }

            undervoltageRow.Data = new MotorMemoryTypeNumericUnsignedNonReal(underVoltageTime);

            AddGroupRow(secondaryUserMemory, lineVoltageGroup, undervoltageRow);

            uint[] overvoltageTime = new uint[secondaryUserMemory.OverVoltageTimeSeconds.Length];
            if (!Array.TrueForAll(secondaryUserMemory.OverVoltageTimeRaw, v => v == 65535u))
            {
                for (var i = 0; i < overvoltageTime.Length; i++)
                {
                    if (!locked.Contains(i))
                    {
                        overvoltageTime[i] = secondaryUserMemory.OverVoltageTimeSeconds[i];
                    }
                }
            }

            overvoltageRow.Data = new MotorMemoryTypeNumericUnsignedNonReal(overvoltageTime);

            AddGroupRow(secondaryUserMemory, lineVoltageGroup, overvoltageRow);

            lineVoltageGroup.ExtraData.Add("UV Threshold", secondaryUserMemory.UnderVoltageThreshold.ToString());
            lineVoltageGroup.ExtraData.Add("OV Threshold", secondaryUserMemory.OverVoltageThreshold.ToString());

            return lineVoltageGroup;
        }

        /// <summary>
        /// Creates the code row and count row for one year. Both rows get the same presentation
        /// type and RowGroup, with headers and units taken from rows[0] and rows[1], so rows needs
        /// at least two entries. Cell i of the code row is named after data[i].Item1.Key, and cell
        /// i of the count row after data[i].Item2.Key. Only the names are set here; the uint values
        /// are left for LoadULFaultsGroupData.
        /// </summary>
        private static List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> CreateULFaultsRows(DataPresentationType presentationType, List<Tuple<string, string>> rows, string rowGroup,
            Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>>[] data)
        {
            var diagnosticRows = new List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>>
            {
                new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> {PresentationType = presentationType, Header = rows[0].Item1, Unit = rows[0].Item2, RowGroup = rowGroup, ParametersNames = new string[data.Length][]},
                new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> { PresentationType = presentationType, Header = rows[1].Item1, Unit = rows[1].Item2, RowGroup = rowGroup , ParametersNames = new string[data.Length][] }
            };

            // Each cell gets a single-name array, unlike the line-voltage rows that pair high and
            // low names; an empty data array leaves both rows with no cells.
            for (int i = 0; i < data.Length; ++i)
            {
                diagnosticRows[0].ParametersNames[i] = new[] { data[i].Item1.Key };
                diagnosticRows[1].ParametersNames[i] = new[] { data[i].Item2.Key };
            }

            return diagnosticRows;
        }
    }
}
