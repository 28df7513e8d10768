/*
 * Builds two diagnostic report tables from the motor's secondary memory: a twelve-month system
 * trend and a table of start retry counts. For the trend, CreateMaxPowerSpeedDemandRows turns each
 * year's monthly tuples into three row definitions (power, speed, demand). These rows then pass
 * through AddGroupColumns and LoadProfileGroupData, have their raw values rescaled in place, and
 * finally gain derived ratio rows. The retries table goes through AddGroupColumns and AddGroupRow,
 * and then its row data is replaced with the four counters read from memory. Either method returns
 * null when any step reports failure or nothing is loaded.
 */
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;

using System;
using System.Collections.Generic;
using System.Linq;

namespace DorsaTra.Motors.EnsiteBase.BusinessLogic
{
    /// <summary>
    /// Service for interfacing with motor internal memory and programming
    /// </summary>
    /// <typeparam name="TUserMemory">Type of user memory storage class</typeparam>
    /// <typeparam name="TSecondaryUserMemory">Type of secondary storage class for EEPROM based parameters</typeparam>
    public abstract partial class EnsiteBaseMotorProgramService<TUserMemory, TSecondaryUserMemory> : MotorProgramService<UserMemory, SecondaryUserMemoryType4>, IMotorProgramService, IMotorPWMSupport
    {
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetSystemTrendGroup(SecondaryUserMemoryType6 secondaryUserMemory)
        {
            // ColumnsCategoryName labels the column axis, so the twelve month columns appear under
            // "Month".
            var trendGroupMM = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>() { GroupName = "System Trend", ColumnsCategoryName = "Month" };

            //Create system trend rows
            var presentationType = DataPresentationType.Table;
            var baselinedata = secondaryUserMemory.BaselineYearSystemTrend;
            var currentdata = secondaryUserMemory.CurrentYearSystemTrend;
            // Gives the header and unit for each of the three rows, in the order power, speed,
            // demand, and both years reuse it. The headers are matched as strings later, both in
            // the rescaling and in the ratio selection, so a header renamed here must also be
            // changed there.
            var headersAndUnits = new List<Tuple<string, string>> { new Tuple<string, string>("Max Power", "Shaft Watts (W)"), new Tuple<string, string>("Speed", "RPM"), new Tuple<string, string>("Demand", "Percentage (%)") };
            // Each array element holds one month's three key/value pairs. Only the
            // keys are used, and they become the parameter names of the rows.
            var baselineRows = CreateMaxPowerSpeedDemandRows(presentationType, headersAndUnits, "Baseline", baselinedata);
            var currentRows = CreateMaxPowerSpeedDemandRows(presentationType, headersAndUnits, "Current", currentdata);

            // Just display the data as on month column names.
            var monthlyNames = Enumerable.Range(1, 12).Select(x =>
            {
                // Yields the column names "1" through "12", one per month.
                return x.ToString();
            }).ToList();

            trendGroupMM.ColumnNames = new List<string>();

            // To avoid adding up numbers of columns multiple times if the method is called more than once (consumer invoking the method by himself),
            // we always start with the default number of months.

            if (!AddGroupColumns(secondaryUserMemory, monthlyNames,
                baselineRows.Concat(currentRows).ToList(), trendGroupMM, out List<int> baselineDecodeErrors)) return null;


            // Both loads receive the same decode-error list from AddGroupColumns, and the baseline
            // rows are loaded before the current rows. The row count check that follows shows
            // whether either call added anything.
            LoadProfileGroupData(secondaryUserMemory, trendGroupMM, baselineRows, baselinedata, baselineDecodeErrors);
            LoadProfileGroupData(secondaryUserMemory, trendGroupMM, currentRows, currentdata, baselineDecodeErrors);

            // With no rows loaded, the caller gets null instead of an empty table.
            if (trendGroupMM.Rows.Count == 0) return null;

            // convert speeds from hz to rpm and compute shaft power
            trendGroupMM.Rows.ToList().ForEach(row =>
            {
                // Each conversion overwrites the row's object array in place, and in every row a
                // raw 255 becomes 0. For speed, a raw 10 becomes 10*256/22 = 116.36, which rounds
                // to 116 RPM.
                if (row.Header.Equals("Speed", StringComparison.CurrentCulture))
                {
                    // Data.Value must be an object array; any other type throws an
                    // InvalidCastException here.
                    for (int x = 0; x < row.Data.Value.Length; x++)
                    {
                        // Convert.ToUInt32 accepts whatever boxed numeric type the loader stored.
                        if (Convert.ToUInt32(row.Data.Value[x]) != 255)
                        {
                            // Rescaling from Hz to RPM.
                            // The 255 value means that the speed is unknown.
                            row.Data.Value[x] = (uint)(Math.Round((float)(Convert.ToUInt32(row.Data.Value[x]) * 256) / 22));
                        }
                        else
                            row.Data.Value[x] = 0;
                    }
                }

                // The raw value is multiplied by 256 and passed with the motor's HorsePower to
                // ComputeShaftPower, and the result replaces the raw value.
                if (row.Header.Equals("Max Power", StringComparison.CurrentCulture))
                {
                    for (int x = 0; x < row.Data.Value.Length; x++)
                    {
                        if (Convert.ToUInt32(row.Data.Value[x]) != 255)

                            row.Data.Value[x] = ComputeShaftPower(Convert.ToUInt32(row.Data.Value[x]) * 256, secondaryUserMemory.HorsePower);
                        else
                            row.Data.Value[x] = 0;
                    }
                }

                // Maps raw 0–254 to a percentage, so 128 gives 12800/255 = 50.2, rounded to 50,
                // and 254 gives 100.
                if (row.Header.Equals("Demand", StringComparison.CurrentCulture))
                {
                    for (int x = 0; x < row.Data.Value.Length; x++)
                    {
                        if (Convert.ToUInt32(row.Data.Value[x]) != 255)
                            row.Data.Value[x] = (uint)(Math.Round((float)(Convert.ToUInt32(row.Data.Value[x]) * 100) / 255));
                        else
                            row.Data.Value[x] = 0;
                    }
                }
            });

            // Adding calculate values for baseline
            if (trendGroupMM.Rows.Any(row => row.Header == headersAndUnits[2].Item1))
            {
                // Must run after the rescaling, because the Max Power and Demand rows passed here
                // already hold watts and percentages. The guard tests for a Demand row in either
                // year, not only the baseline.
                AddCalculatedRow(trendGroupMM.Rows.Where(row => row.RowGroup == "Baseline" && new[] { headersAndUnits[0].Item1, headersAndUnits[2].Item1 }.Contains(row.Header)).ToList(),
                    trendGroupMM.Rows, "Baseline", "Power / Demand", DataPresentationType.Detail);

                // Pairs the baseline Speed row, already in RPM, with the Demand row, and the
                // result is added to the same Rows collection as a Detail row.
                AddCalculatedRow(trendGroupMM.Rows.Where(row => row.RowGroup == "Baseline" && new[] { headersAndUnits[1].Item1, headersAndUnits[2].Item1 }.Contains(row.Header)).ToList(),
                    trendGroupMM.Rows, "Baseline", "RPM / Demand", DataPresentationType.Detail);
            }

            // Adding calculate values for current
            if (trendGroupMM.Rows.Any(row => row.Header == headersAndUnits[2].Item1))
            {
                // Mirrors the baseline step with the rows whose RowGroup is "Current".
                AddCalculatedRow(trendGroupMM.Rows.Where(row => row.RowGroup == "Current" && new[] { headersAndUnits[0].Item1, headersAndUnits[2].Item1 }.Contains(row.Header)).ToList(),
                    trendGroupMM.Rows, "Current", "Power / Demand", DataPresentationType.Detail);

                // Pairs the current Speed and Demand rows for the RPM-to-demand figure.
                AddCalculatedRow(trendGroupMM.Rows.Where(row => row.RowGroup == "Current" && new[] { headersAndUnits[1].Item1, headersAndUnits[2].Item1 }.Contains(row.Header)).ToList(),
                    trendGroupMM.Rows, "Current", "RPM / Demand", DataPresentationType.Detail);
            }

            // The threshold goes through ComputeShaftPower with the same HorsePower as the monthly
            // values and is stored as text in ExtraData.
            trendGroupMM.ExtraData.Add("Pwr Threshold", ComputeShaftPower(secondaryUserMemory.SystemTrendPowerThreshold, secondaryUserMemory.HorsePower).ToString());

            return trendGroupMM;
        }

        /// <summary>
        /// Builds one row definition per header/unit pair in rows[0..2], so rows needs at least
        /// three entries. Each ParametersNames array has one slot per data element, and 12 months
        /// give 12 slots per row. Empty data gives rows with no parameters, and null data throws on
        /// data.Length.
        /// </summary>
        private static List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> CreateMaxPowerSpeedDemandRows(DataPresentationType presentationType, List<Tuple<string, string>> rows, string rowGroup, Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>[] data)
        {
            List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> parameters = new List<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>>
                {
                    new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>{ PresentationType = presentationType, Header=rows[0].Item1, Unit=rows[0].Item2, RowGroup=rowGroup, ParametersNames=new string[data.Length][] },
                    new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>{ PresentationType = presentationType, Header=rows[1].Item1, Unit=rows[1].Item2, RowGroup=rowGroup, ParametersNames=new string[data.Length][] },
                    new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>{ PresentationType = presentationType, Header=rows[2].Item1, Unit=rows[2].Item2, RowGroup=rowGroup, ParametersNames=new string[data.Length][] }
                };

            // Splits each month's tuple across the three rows: Item1's key goes to the power row,
            // Item2's to the speed row and Item3's to the demand row. Each slot holds a
            // single-name array.
            for (int i = 0; i < data.Length; i++)
            {
                parameters[0].ParametersNames[i] = new[] { data[i].Item1.Key };
                parameters[1].ParametersNames[i] = new[] { data[i].Item2.Key };
                parameters[2].ParametersNames[i] = new[] { data[i].Item3.Key };
            }
            return parameters;
        }

        /// <summary>
        /// Builds a one-row grid whose four columns are retry counts by cause. It returns null when
        /// adding the columns or the row fails.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetStartRetriesGroup(SecondaryUserMemoryType4 secondaryUserMemory)
        {
            var retriesMotorMemoryGrid = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>() { GroupName = "Start Retries" };

            
            // Each column is backed by a pair of parameter names, given in the same order as
            // columnNames.
            var parameterUsedtoDisplayRetries = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                Header = "Retries",
                PresentationType = DataPresentationType.DetailCollection,
                ParametersNames = new[] { new[] { "eeStartTmoCnt_L", "eeStartTmoCnt_H" }, new[] { "eeStartRasCnt_L", "eeStartRasCnt_H" },
                new[] {"eeStartUVCnt_L","eeStartUVCnt_H"}, new[] { "eeStartCohCnt_L", "eeStartCohCnt_H" }
                }
            };

            // The order here must match the pair order above and the value order written into the
            // row below.
            List<string> columnNames = new List<string> { "With Timeout", "With RAS", "With Brownout", "With Coherence" };

            retriesMotorMemoryGrid.ColumnNames = new List<string>();

            if (!AddGroupColumns(secondaryUserMemory, columnNames, new[] { parameterUsedtoDisplayRetries }, retriesMotorMemoryGrid, out List<int> decodeErrors)) return null;

            // Rows[0] is indexed below, which relies on this call adding the retries row as the
            // first row.
            if (!AddGroupRow(secondaryUserMemory, retriesMotorMemoryGrid, parameterUsedtoDisplayRetries))
                return null;


            // The counters are replaced with zeros only when all four equal 65535. If any one
            // differs, all four are shown as read, so (65535, 3, 65535, 65535) keeps its 65535
            // entries.
            if (secondaryUserMemory.RetriesWithTimeout != 65535 || secondaryUserMemory.RetriesWithRAS != 65535 || secondaryUserMemory.RetriesWithUndervoltage != 65535 ||
                secondaryUserMemory.RetriesWithCoherenceFail != 65535)
            {
                // Replaces the data loaded by AddGroupRow with the counters, in column order:
                // timeout, RAS, undervoltage, coherence.
                retriesMotorMemoryGrid.Rows[0].Data = new MotorMemoryTypeNumericUnsignedNonReal(
                          new uint[]
                          {
                                    secondaryUserMemory.RetriesWithTimeout, secondaryUserMemory.RetriesWithRAS,
                                    secondaryUserMemory.RetriesWithUndervoltage, secondaryUserMemory.RetriesWithCoherenceFail
                          });
            }
            else
            {
                retriesMotorMemoryGrid.Rows[0].Data = new MotorMemoryTypeNumericUnsignedNonReal(new[] { 0u, 0u, 0u, 0u });
            }

            return retriesMotorMemoryGrid;
        }
    }
}
