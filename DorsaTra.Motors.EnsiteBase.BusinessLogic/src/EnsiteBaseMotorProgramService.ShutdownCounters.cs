/*
 * Turns decoded secondary user memory into diagnostic grid groups: monthly NFC read counts, six
 * shutdown-cause counters (one overload per memory layout, with identical bodies) and a
 * baseline-versus-current run profile by month. Each builder defines its rows and column names and
 * calls AddGroupColumns, which fills the group's columns and returns, through shortParameters, the
 * column indices whose values are left out. The builder then fills row data with those indices
 * skipped and attaches the rows through AddGroupRow or LoadProfileGroupData. A false result from
 * AddGroupColumns makes a builder return null, and so does a run profile with no rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;

namespace DorsaTra.Motors.EnsiteBase.BusinessLogic
{
    public abstract partial class EnsiteBaseMotorProgramService<TUserMemory, TSecondaryUserMemory> : MotorProgramService<UserMemory, SecondaryUserMemoryType4>
    {
        /// <summary>
        /// Builds a one-row group of twelve monthly NFC read counts from the Type6 memory layout,
        /// or returns null when AddGroupColumns rejects the columns.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetNFCReadsGroup(SecondaryUserMemoryType6 secondaryUserMemory)
        {
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> { GroupName = "NFC Reads by Month", ColumnNames = new List<string>() };

            var row = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                PresentationType = DataPresentationType.NumericRowMultipleDataPerCell,
                Header = "NFC Reads",
                ParametersNames = new string[12][]
            };
            // Each month cell maps to one parameter named by its zero-based index, eeNFCreads_0 to
            // eeNFCreads_11, so cell i lines up with column i.
            for (int i = 0; i < row.ParametersNames.Length; i++)
            {
                row.ParametersNames[i] = new[] { $"eeNFCreads_{i}" };
            }

            // Column headers are the one-based month numbers "1" to "12", while parameter names
            // and shortParameters use zero-based indices.
            List<string> columnNames = Enumerable.Range(1, 12).Select(x => x.ToString()).ToList();

            List<int> shortParameters;
            // This call must run before any data is filled, because it sets group.ColumnNames and
            // produces the shortParameters list that the copy loop checks.
            if (!AddGroupColumns(secondaryUserMemory, columnNames, new[] { row }, group, out shortParameters))
            {
                return null;
            }

            // A new uint array starts as all zeros, so a month that is never copied below appears
            // as 0 in the table.
            uint[] NFCReadsByMonth = new uint[secondaryUserMemory.NFCReadsByMonth.Length ];
            // Memory where every month byte is 0xFF is treated as erased, and the row keeps its
            // zeros.
            if (Array.TrueForAll(secondaryUserMemory.NFCReadsByMonth, v => v == 0xFF) == false)
            {
                for (int i = 0; i < NFCReadsByMonth.Length; i++)
                {
                    // The shortParameters indices are zero-based. For example, if the list holds
                    // 3, the column headed "4" stays 0 while the other months are copied.
                    if (!shortParameters.Contains(i))
                    {
                        NFCReadsByMonth[i] = secondaryUserMemory.NFCReadsByMonth[i];
                    }
                }
            }

            row.Data = new MotorMemoryTypeNumericUnsignedNonReal(NFCReadsByMonth);
            // Row data must be set before the row is added, because AddGroupRow receives the
            // finished row.
            AddGroupRow(secondaryUserMemory, group, row);

            return group;
        }
       
        /// <summary>
        /// Builds the six shutdown-cause counters for the Type4 memory layout. The Type6 overload
        /// below runs the same steps on its own memory type.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetShutdownEventCountersGroup(SecondaryUserMemoryType4 secondaryUserMemory)
        {
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> { GroupName = "Shutdown Counters", ColumnNames = new List<string>() };

            // Each cause is stored as a low and high byte pair, so one cell draws on two named
            // parameters.
            var row = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                Header = "Count",
                PresentationType = DataPresentationType.NumericRowMultipleDataPerCell,
                ParametersNames = new[]
                {
                    new[] { "eeCurrTrip_L", "eeCurrTrip_H" }, 
                    new[] { "eeUVtrip_L", "eeUVtrip_H" }, 
                    new[] { "eeOVtrip_L", "eeOVtrip_H" }, 
                    new[] { "eeUserAbort_L", "eeUserAbort_H" }, 
                    new[] { "eeCoherTrip_L", "eeCoherTrip_H" }, 
                    new[] { "eeLRTrip_L", "eeLRTrip_H" }, 
                }
            };
            // The order of these names must match the ParametersNames pairs and the index checks 0
            // to 5 below. Reordering one without the others puts counts under the wrong cause.
            List<string> columnNames = new List<string>() { "Current Trip", "Undervoltage", "Overvoltage", "User Abort", "Coherence Trip", "Lck Rotor Trip" };
            
            List<int> shortParameters;
            if (!AddGroupColumns(secondaryUserMemory, columnNames, new[] { row }, group, out shortParameters))
            {
                return null;
            }

            ushort currentShutDowns = secondaryUserMemory.CurrentTripShutdowns;
            ushort underVoltageShutDowns = secondaryUserMemory.UnderVoltageShutdowns;
            ushort overVoltageShutDowns = secondaryUserMemory.OverVoltageShutdowns;
            ushort userAbortShutDowns = secondaryUserMemory.UserAbortShutdowns;
            ushort coherenceCheckShutDowns = secondaryUserMemory.CoherenceCheckShutdowns;
            ushort lockRotorShutDowns = secondaryUserMemory.LockedRotorTripShutdowns;
            // Memory counts as erased only when all six counters read 0xFFFF. One readable counter
            // is enough to take the first branch.
            if (currentShutDowns != 0xFFFF ||
                underVoltageShutDowns != 0xFFFF ||
                overVoltageShutDowns != 0xFFFF ||
                userAbortShutDowns != 0xFFFF ||
                coherenceCheckShutDowns != 0xFFFF ||
                lockRotorShutDowns != 0xFFFF)
            {
                // Skipped indices are dropped, not zero-filled. For example, with shortParameters
                // {2} the list holds five values: current, undervoltage, user abort, coherence and
                // locked rotor.
                var shutDowns = new List<uint>();
                if (!shortParameters.Contains(0)) shutDowns.Add(secondaryUserMemory.CurrentTripShutdowns);
                if (!shortParameters.Contains(1)) shutDowns.Add(secondaryUserMemory.UnderVoltageShutdowns);
                if (!shortParameters.Contains(2)) shutDowns.Add(secondaryUserMemory.OverVoltageShutdowns);
                if (!shortParameters.Contains(3)) shutDowns.Add(secondaryUserMemory.UserAbortShutdowns);
                if (!shortParameters.Contains(4)) shutDowns.Add(secondaryUserMemory.CoherenceCheckShutdowns);
                if (!shortParameters.Contains(5)) shutDowns.Add(secondaryUserMemory.LockedRotorTripShutdowns);
                row.Data = new MotorMemoryTypeNumericUnsignedNonReal(shutDowns.ToArray());
            }
            else
            {
                // The number of zeros comes from group.ColumnNames.Count, which AddGroupColumns
                // has already filled, so the erased row is as wide as the displayed columns.
                row.Data =
                    new MotorMemoryTypeNumericUnsignedNonReal(Enumerable.Repeat<uint>(0, group.ColumnNames.Count).ToArray());
            }

            AddGroupRow(secondaryUserMemory, group, row);
            return group;
        }

        /// <summary>
        /// Same steps as the Type4 overload, with counters read from the Type6 memory layout.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetShutdownEventCountersGroup(SecondaryUserMemoryType6 secondaryUserMemory)
        {
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> { GroupName = "Shutdown Counters", ColumnNames = new List<string>() };

            var row = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                Header = "Count",
                PresentationType = DataPresentationType.NumericRowMultipleDataPerCell,
                ParametersNames = new[]
                {
                    new[] { "eeCurrTrip_L", "eeCurrTrip_H" },
                    new[] { "eeUVtrip_L", "eeUVtrip_H" },
                    new[] { "eeOVtrip_L", "eeOVtrip_H" },
                    new[] { "eeUserAbort_L", "eeUserAbort_H" },
                    new[] { "eeCoherTrip_L", "eeCoherTrip_H" },
                    new[] { "eeLRTrip_L", "eeLRTrip_H" },
                }
            };
            List<string> columnNames = new List<string>() { "Current Trip", "Undervoltage", "Overvoltage", "User Abort", "Coherence Trip", "Lck Rotor Trip" };

            List<int> shortParameters;
            if (!AddGroupColumns(secondaryUserMemory, columnNames, new[] { row }, group, out shortParameters))
            {
                return null;
            }

            ushort currentShutDowns = secondaryUserMemory.CurrentTripShutdowns;
            ushort underVoltageShutDowns = secondaryUserMemory.UnderVoltageShutdowns;
            ushort overVoltageShutDowns = secondaryUserMemory.OverVoltageShutdowns;
            ushort userAbortShutDowns = secondaryUserMemory.UserAbortShutdowns;
            ushort coherenceCheckShutDowns = secondaryUserMemory.CoherenceCheckShutdowns;
            ushort lockRotorShutDowns = secondaryUserMemory.LockedRotorTripShutdowns;
            if (currentShutDowns != 0xFFFF ||
                underVoltageShutDowns != 0xFFFF ||
                overVoltageShutDowns != 0xFFFF ||
                userAbortShutDowns != 0xFFFF ||
                coherenceCheckShutDowns != 0xFFFF ||
                lockRotorShutDowns != 0xFFFF)
            {
                var shutDowns = new List<uint>();
                if (!shortParameters.Contains(0)) shutDowns.Add(secondaryUserMemory.CurrentTripShutdowns);
                if (!shortParameters.Contains(1)) shutDowns.Add(secondaryUserMemory.UnderVoltageShutdowns);
                if (!shortParameters.Contains(2)) shutDowns.Add(secondaryUserMemory.OverVoltageShutdowns);
                if (!shortParameters.Contains(3)) shutDowns.Add(secondaryUserMemory.UserAbortShutdowns);
                if (!shortParameters.Contains(4)) shutDowns.Add(secondaryUserMemory.CoherenceCheckShutdowns);
                if (!shortParameters.Contains(5)) shutDowns.Add(secondaryUserMemory.LockedRotorTripShutdowns);
                row.Data = new MotorMemoryTypeNumericUnsignedNonReal(shutDowns.ToArray());
            }
            else
            {
                row.Data =
                    new MotorMemoryTypeNumericUnsignedNonReal(Enumerable.Repeat<uint>(0, group.ColumnNames.Count).ToArray());
            }

            AddGroupRow(secondaryUserMemory, group, row);
            return group;
        }


        /// <summary>
        /// Builds the monthly run profile with baseline-year and current-year rows, then converts
        /// the raw stored bytes to minutes or shaft power in place.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetRunProfileGroup(SecondaryUserMemoryType4 secondaryUserMemory)
        {
            var group = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> { GroupName = "Run Profile", ColumnsCategoryName = "Month" };

            var baselineYearRunProfile = secondaryUserMemory.BaselineYearRunProfile;
            var currentYearRunProfile = secondaryUserMemory.CurrentYearRunProfile;
            var presentationType = DataPresentationType.MultipleNumbersRightAlignedForColumn;

            // The header text matters later: the post-processing pass chooses a conversion by
            // whether a header contains "Time" or "Avg Power".
            var headersAndUnitsList = new List<Tuple<string, string>>
            {
                Tuple.Create("Avg Power", "Shaft Watts (W)"),
                Tuple.Create("Avg Cycle Time", "Minutes"),
                Tuple.Create("Run Time", "Minutes"),
            };

            // Baseline and current rows are built from the same header list. They differ in label
            // and source profile, so the two sets stay parallel.
            var baselineRows = CreateMaxPowerSpeedDemandRows(presentationType, headersAndUnitsList, "Baseline", baselineYearRunProfile);
            var currentRows = CreateMaxPowerSpeedDemandRows(presentationType, headersAndUnitsList, "Current", currentYearRunProfile);

            List<string> columnNames = Enumerable.Range(1, 12).Select(x => x.ToString()).ToList();
            group.ColumnNames = new List<string>();
            List<int> shortParameters;
            // Both row sets are passed together, so a single shortParameters list applies to
            // baseline and current data alike.
            if (!AddGroupColumns(secondaryUserMemory, columnNames, baselineRows.Concat(currentRows).ToList(), group,
                out shortParameters))
            {
                return null;
            }

            // LoadProfileGroupData receives shortParameters, so each set's rows are loaded with
            // the same column indices left out.
            LoadProfileGroupData(secondaryUserMemory, group, baselineRows, baselineYearRunProfile, shortParameters);
            LoadProfileGroupData(secondaryUserMemory, group, currentRows, currentYearRunProfile, shortParameters);

            // If no data existed then do not show the table
            if (group.Rows.Count == 0)
            {
                return null;
            }

            // ToList makes a copy only so ForEach can run. The values are still changed inside
            // each row's own object array, so the group sees the converted numbers.
            group.Rows.ToList().ForEach(row =>
            {
                // Both "Avg Cycle Time" and "Run Time" contain "Time", so both get the same minute
                // conversion.
                if (row.Header.Contains("Time"))
                {
                    for (int i = 0; i < row.Data.Value.Length; i++)
                    {
                        // A raw 0xFF byte marks an unwritten month and is shown as 0, not
                        // converted.
                        if (Convert.ToUInt32(row.Data.Value[i]) != 0xFF)
                        {
                            // Each raw unit is 6.4 seconds, rounded to one decimal place in
                            // minutes. For example, raw 75 gives 75 × 6.4 / 60 = 8.0, and raw 10
                            // gives 1.07, shown as 1.1.
                            var time = row.Data.Value[i];
                            row.Data.Value[i] =
                                Math.Round(Convert.ToDouble(time)*TIME_CONVERSION_FACTOR/60, 1);
                        }
                        else
                        {
                            row.Data.Value[i] = 0;
                        }
                    }
                }
                else if (row.Header.Contains("Avg Power"))
                {
                    // The stored power byte is scaled by 256 before ComputeShaftPower is called
                    // with the motor's HorsePower. For example, raw 3 is passed as 768, and 0xFF
                    // becomes 0.
                    for (int i = 0; i < row.Data.Value.Length; i++)
                    {
                        if (Convert.ToUInt32(row.Data.Value[i]) != 0xFF)
                        {
                            row.Data.Value[i] =
                                ComputeShaftPower(Convert.ToUInt32(row.Data.Value[i]) * 256, secondaryUserMemory.HorsePower);
                        }
                        else
                        {
                            row.Data.Value[i] = 0;
                        }
                    }
                }
            });

            // At this point every cell holds a converted number or 0, and none holds a raw 0xFF.
            return group;
        }
    }
}
