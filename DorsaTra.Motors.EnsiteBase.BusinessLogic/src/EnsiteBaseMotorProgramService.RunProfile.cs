/*
 * Builds the monthly Run Profile and System Trend grids of a motor diagnostic report from the
 * baseline-year and current-year sections of secondary user memory. Each builder makes baseline
 * and current rows for three measures, adds month columns and loads the raw values. It then
 * rewrites each month cell in place into display units, and the byte value 255 becomes 0. Shaft
 * power in both grids goes through ComputeShaftPower, which scales a value by a constant chosen
 * from the motor's horsepower. The System Trend grid also adds power-per-demand and RPM-per-demand
 * rows for each year and records a converted power threshold as extra data.
 */
namespace DorsaTra.Motors.EnsiteBase.BusinessLogic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DorsaTra.Modules.MotorProgram.BusinessLogic;
    using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
    using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
    using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
    using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
    using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;

    public abstract partial class EnsiteBaseMotorProgramService<TUserMemory, TSecondaryUserMemory> : MotorProgramService<UserMemory, SecondaryUserMemoryType4>, IMotorProgramService, IMotorPWMSupport
    {
        /// <summary>
        /// Returns null when no columns can be added or no rows get loaded, so callers must handle
        /// a missing Run Profile group.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetRunProfileGroup(SecondaryUserMemoryType6 secondaryUserMemory)
        {
            var monthsGroup = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> { GroupName = "Run Profile", ColumnsCategoryName = "Month" };

            var baselineSecondaryUserMemory = secondaryUserMemory.BaselineYearRunProfile;
            var currentSecondaryUserMemory = secondaryUserMemory.CurrentYearRunProfile;

            var presentationType = DataPresentationType.Number;
            // Each tuple pairs a row header with its unit; the conversion pass below picks the
            // formula by this header text, so renaming an entry changes which conversion applies.
            var rows = new List<Tuple<string, string>>
                           {
                               Tuple.Create("Avg Power", "Shaft Watts (W)"),
                               Tuple.Create("Avg Cycle Time", "Minutes"),
                               Tuple.Create("Run Time", "Minutes")
                           };

            var baselineRows = CreateMaxPowerSpeedDemandRows(presentationType, rows, "Baseline", baselineSecondaryUserMemory);
            var currentRows = CreateMaxPowerSpeedDemandRows(presentationType, rows, "Current", currentSecondaryUserMemory);

            // Candidate month columns are the strings "1" to "12"; AddGroupColumns decides which
            // ones the group actually keeps.
            var columnNames = Enumerable.Range(1, 12).Select(x => x.ToString()).ToList();
            monthsGroup.ColumnNames = new List<string>();
            List<int> index;
            // Baseline and current rows go in together so both years share one column set; the
            // index list it returns is reused by both load calls below.
            if (!AddGroupColumns(secondaryUserMemory, columnNames, baselineRows.Concat(currentRows).ToList(), monthsGroup, out index))
            {
                return null;
            }

            // Baseline rows load before current rows, so baseline rows come first in
            // monthsGroup.Rows.
            LoadProfileGroupData(secondaryUserMemory, monthsGroup, baselineRows, baselineSecondaryUserMemory, index);
            LoadProfileGroupData(secondaryUserMemory, monthsGroup, currentRows, currentSecondaryUserMemory, index);

            // An empty grid yields null instead of an empty group.
            if (monthsGroup.Rows.Count == 0)
            {
                return null;
            }

            // ToList takes a snapshot of the rows, but each row's object[] is changed in place, so
            // the converted values end up in monthsGroup itself.
            monthsGroup.Rows.ToList().ForEach(row =>
                {
                    // Contains matches both "Avg Cycle Time" and "Run Time", so both get the same
                    // minutes conversion.
                    if (row.Header.Contains("Time"))
                    {
                        for (var i = 0; i < row.Data.Value.Length; i++)
                        {
                            // A raw 255 becomes 0; any other value v becomes v * 6.4 / 60 rounded
                            // to one decimal, so 10 gives 1.0667 and then 1.1.
                            if (Convert.ToUInt32(row.Data.Value[i]) != byte.MaxValue)
                            {
                                row.Data.Value[i] = Math.Round(Convert.ToDouble(row.Data.Value[i]) * TIME_CONVERSION_FACTOR / 60, 1);
                            }
                            else
                            {
                                row.Data.Value[i] = 0;
                            }
                        }
                    }
                    else if (row.Header.Contains("Avg Power"))
                    {
                        for (var i = 0; i < row.Data.Value.Length; i++)
                        {
                            // A raw 255 becomes 0; any other value is multiplied by 256 before the
                            // horsepower scaling, so with HorsePower.Two a raw 10 gives 2560 and
                            // then 41 W.
                            if (Convert.ToUInt32(row.Data.Value[i]) != byte.MaxValue)
                            {
                                row.Data.Value[i] = this.ComputeShaftPower(Convert.ToUInt32(row.Data.Value[i]) * 256U, secondaryUserMemory.HorsePower);
                            }
                            else
                            {
                                row.Data.Value[i] = 0;
                            }
                        }
                    }
                });

            return monthsGroup;
        }

        /// <summary>
        /// The result is unitlessPower times a horsepower-specific constant, rounded to the nearest
        /// whole number and cast to uint.
        /// </summary>
        private uint ComputeShaftPower(uint unitlessPower, HorsePower hp)
        {
            float shaftPowerConstant;
            // Each larger horsepower uses a smaller divisor, so the same raw value gives a larger
            // wattage: 2560 gives 21 at One and 83 at Four.
            switch (hp)
            {
                case HorsePower.One:
                    shaftPowerConstant = 969 / 120000.0f;
                    break;
                case HorsePower.OneAndHalf:
                    shaftPowerConstant = 969 / 90000.0f;
                    break;
                case HorsePower.Two:
                    shaftPowerConstant = 969 / 60000.0f;
                    break;
                case HorsePower.TwoAndHalf:
                    shaftPowerConstant = 969 / 48000.0f;
                    break;
                case HorsePower.Three:
                    shaftPowerConstant = 969 / 40000.0f;
                    break;
                case HorsePower.Four:
                    shaftPowerConstant = 969 / 30000.0f;
                    break;
                // Any horsepower not listed here uses a constant of 0, so every power value and
                // the threshold come out as 0.
                default:
                    shaftPowerConstant = 0;
                    break;
            }

            // The multiplication is done in float, so for example 2560 * 969 / 60000 = 41.344
            // rounds to 41.
            return (uint)Math.Round((unitlessPower * shaftPowerConstant), 0);
        }

        /// <summary>
        /// Follows the same steps and null returns as GetRunProfileGroup, but uses Max Power, Speed
        /// and Demand and adds ratio rows at the end.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetSystemTrendGroup(SecondaryUserMemoryType4 secondaryUserMemory)
        {
            var monthsGroup = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> { GroupName = "System Trend", ColumnsCategoryName = "Month" };

            var presentationType = DataPresentationType.Number;
            var baselineSecondaryUserMemory = secondaryUserMemory.BaselineYearSystemTrend;
            var currentSecondaryUserMemory = secondaryUserMemory.CurrentYearSystemTrend;
            var rows = new List<Tuple<string, string>>
                           {
                               Tuple.Create("Max Power", "Shaft Watts (W)"),
                               Tuple.Create("Speed", "RPM"),
                               Tuple.Create("Demand", "Percentage (%)")
                           };

            var baselineRows = CreateMaxPowerSpeedDemandRows(presentationType, rows, "Baseline", baselineSecondaryUserMemory);
            var currentRows = CreateMaxPowerSpeedDemandRows(presentationType, rows, "Current", currentSecondaryUserMemory);

            var columnNames = Enumerable.Range(1, 12).Select(x => x.ToString()).ToList();
            monthsGroup.ColumnNames = new List<string>();
            List<int> index;
            if (!AddGroupColumns(secondaryUserMemory, columnNames, baselineRows.Concat(currentRows).ToList(), monthsGroup, out index))
            {
                return null;
            }

            LoadProfileGroupData(secondaryUserMemory, monthsGroup, baselineRows, baselineSecondaryUserMemory, index);
            LoadProfileGroupData(secondaryUserMemory, monthsGroup, currentRows, currentSecondaryUserMemory, index);

            if (monthsGroup.Rows.Count == 0)
            {
                return null;
            }

            monthsGroup.Rows.ToList().ForEach(row =>
            {
                // Header matching here uses exact equality, unlike the Contains checks in the Run
                // Profile group.
                if (row.Header.Equals("Speed", StringComparison.CurrentCulture))
                {
                    for (var i = 0; i < row.Data.Value.Length; i++)
                    {
                        // A raw 255 becomes 0; any other value v becomes v * 256 / 22 rounded, so
                        // 100 gives 25600 / 22 = 1163.6 and then 1164 RPM.
                        if (Convert.ToUInt32(row.Data.Value[i]) != byte.MaxValue)
                        {
                            row.Data.Value[i] = (uint)Math.Round((Convert.ToUInt32(row.Data.Value[i]) * 256U / 22.0f), 0);
                        }
                        else
                        {
                            row.Data.Value[i] = 0;
                        }
                    }
                }
                else if (row.Header.Equals("Max Power", StringComparison.CurrentCulture))
                {
                    for (var i = 0; i < row.Data.Value.Length; i++)
                    {
                        // Same conversion as Avg Power: a raw 255 becomes 0, and other values are
                        // scaled by 256 and then by the horsepower constant.
                        if (Convert.ToUInt32(row.Data.Value[i]) != byte.MaxValue)
                        {
                            row.Data.Value[i] = this.ComputeShaftPower(Convert.ToUInt32(row.Data.Value[i]) * 256U, secondaryUserMemory.HorsePower);
                        }
                        else
                        {
                            row.Data.Value[i] = 0;
                        }
                    }
                }
                else if (row.Header.Equals("Demand", StringComparison.CurrentCulture))
                {
                    for (var i = 0; i < row.Data.Value.Length; i++)
                    {
                        // A raw value v becomes v * 100 / 255 rounded, so 128 gives 50; because
                        // 255 is caught first, it becomes 0 and not 100.
                        if (Convert.ToUInt32(row.Data.Value[i]) != byte.MaxValue)
                        {
                            row.Data.Value[i] = (uint)Math.Round(Convert.ToUInt32(row.Data.Value[i]) * 100U / 255.0f, 0);
                        }
                        else
                        {
                            row.Data.Value[i] = 0;
                        }
                    }
                }
            });

            // Ratio rows are built only after the conversion pass, so they use watts, RPM and
            // percentages instead of raw bytes; this test passes when a Demand row exists in
            // either year.
            if (monthsGroup.Rows.Any(row => row.Header == rows[2].Item1))
            {
                // Each ratio row gets that year's two source rows, picked by RowGroup and header,
                // and is shown as a string.
                this.AddCalculatedRow(monthsGroup.Rows.Where(row => row.RowGroup == "Baseline" && new[] { rows[0].Item1, rows[2].Item1 }.Contains(row.Header)).ToList(), monthsGroup.Rows, "Baseline", "Power / Demand", DataPresentationType.String);

                this.AddCalculatedRow(monthsGroup.Rows.Where(row => row.RowGroup == "Baseline" && new[] { rows[1].Item1, rows[2].Item1 }.Contains(row.Header)).ToList(), monthsGroup.Rows, "Baseline", "RPM / Demand", DataPresentationType.String);
            }

            // Same test as above, applied before building the Current year's ratio rows.
            if (monthsGroup.Rows.Any(row => row.Header == rows[2].Item1))
            {
                this.AddCalculatedRow(monthsGroup.Rows.Where(row => row.RowGroup == "Current" && new[] { rows[0].Item1, rows[2].Item1 }.Contains(row.Header)).ToList(), monthsGroup.Rows, "Current", "Power / Demand", DataPresentationType.String);

                this.AddCalculatedRow(monthsGroup.Rows.Where(row => row.RowGroup == "Current" && new[] { rows[1].Item1, rows[2].Item1 }.Contains(row.Header)).ToList(), monthsGroup.Rows, "Current", "RPM / Demand", DataPresentationType.String);
            }

            // The stored threshold goes to ComputeShaftPower as it is, without the times-256 step
            // used for the monthly bytes. The result is stored as text under the "Pwr Threshold"
            // key.
            monthsGroup.ExtraData.Add("Pwr Threshold", ComputeShaftPower(secondaryUserMemory.SystemTrendPowerThreshold, secondaryUserMemory.HorsePower).ToString());

            return monthsGroup;
        }
    }
}
