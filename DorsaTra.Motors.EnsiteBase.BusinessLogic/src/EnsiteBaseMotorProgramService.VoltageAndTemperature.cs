/*
 * Each private method here turns one part of a motor's secondary user memory into a named
 * diagnostic grid group. They all follow the same order. First they create the group and its row
 * templates, and each template names the memory parameters behind its cells, mostly as low/high
 * pairs. Next they pass the column names and templates to AddGroupColumns, which can reject the
 * whole group. Only then do they fill each row's Data and append it. Label rows go straight into
 * group.Rows, while parameter-backed rows go through AddGroupRow, and a null return means
 * AddGroupColumns reported failure.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;
using DorsaTra.Utilities;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging;

#endregion

namespace DorsaTra.Motors.EnsiteBase.BusinessLogic
{
    public abstract partial class EnsiteBaseMotorProgramService<TUserMemory, TSecondaryUserMemory> : MotorProgramService<UserMemory, SecondaryUserMemoryType4>, IMotorPWMSupport
    {
        /// <summary>
        ///     Returns the Data Group containing standard deviation data.
        /// </summary>
        /// <returns>The Data Group containing the Standard Deviation Data</returns>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetStandardDeviationData(SecondaryUserMemoryType6 secondaryUserMemory)
        {
            // The group gets a fixed name here, and the caller receives it only if AddGroupColumns
            // succeeds further down.
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>{ GroupName = "StDev" };

            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> meanRow;
            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> deviationRow;
            string[] columns;

            // Internal-use licences add a fourth "A/D Check" column, so both rows and the column
            // list change together to keep one parameter pair per row for each column. A standard
            // licence gives 3 columns with 3 pairs in each row, and an internal licence gives 4
            // and 4.
            if (LicenseProvider.IsInternalUse)
            {
                meanRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                {
                    Header = "Mean",
                    PresentationType = DataPresentationType.String,
                    ParametersNames = new[]
                    {
                        new[] {"eeX_Vbus_L", "eeX_Vbus_H"},
                        new[] {"eeX_Tmod_L", "eeX_Tmod_H"},
                        new[] {"eeX_Tdev_L", "eeX_Tdev_H"},
                        new[] {"eeX_ADchk_L", "eeX_ADchk_H"}
                    }
                };
                deviationRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                {
                    Header = "STDEV est.",
                    PresentationType = DataPresentationType.String,
                    ParametersNames = new[]
                    {
                        new[] {"eeX_VbusDev_L", "eeX_VbusDev_H"},
                        new[] {"eeX_TmodDev_L", "eeX_TmodDev_H"},
                        new[] {"eeX_TdevDev_L", "eeX_TdevDev_H"},
                        new[] {"eeX_ADchkDev_L", "eeX_ADchkDev_H"}
                    }
                };
                // The length chosen for columns here also sets the length of both value arrays
                // built later in this method.
                columns = new[]
                {
                    "Bus V",
                    "Module Temp (ºC)",
                    "Device Temp (ºC)",
                    "A/D Check"
                };
            }
            else
            {
                meanRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                {
                    Header = "Mean",
                    PresentationType = DataPresentationType.String,
                    ParametersNames = new[]
                    {
                        new[] {"eeX_Vbus_L", "eeX_Vbus_H"},
                        new[] {"eeX_Tmod_L", "eeX_Tmod_H"},
                        new[] {"eeX_Tdev_L", "eeX_Tdev_H"}
                    }
                };
                deviationRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                {
                    Header = "STDEV est.",
                    PresentationType = DataPresentationType.String,
                    ParametersNames = new[]
                    {
                        new[] {"eeX_VbusDev_L", "eeX_VbusDev_H"},
                        new[] {"eeX_TmodDev_L", "eeX_TmodDev_H"},
                        new[] {"eeX_TdevDev_L", "eeX_TdevDev_H"}
                    }
                };
                columns = new[]
                {
                    "Bus V",
                    "Module Temp (ºC)",
                    "Device Temp (ºC)"
                };
            }

            // ColumnNames has to exist before AddGroupColumns runs, because that call receives the
            // group.
            group.ColumnNames = new List<string>();
            List<int> skippedColumns;
            // Both templates are handed over while their Data is still unset; at this point only
            // their headers and ParametersNames are filled in.
            bool result = AddGroupColumns(secondaryUserMemory, columns, new[] {meanRow, deviationRow}, group, out skippedColumns);

            // When registration fails, nothing has been added to the group and null is returned.
            if (!result)
                return null;

            // The zero fill only gives the array its size, because Array.Copy on the next line
            // overwrites every slot, so the row always has exactly one value per column.
            double[] values = Enumerable.Repeat(0D, columns.Length).ToArray();
            // Only the first values.Length means are copied, so GetStDevMean must return at least
            // that many or Array.Copy throws ArgumentException. With a standard licence (3
            // columns), a fourth value in the source is not shown.
            Array.Copy(secondaryUserMemory.GetStDevMean(), values, values.Length);
            meanRow.Data = new MotorMemoryTypeDouble(values);

            // Appending the mean row before the deviation row sets their order in the grid.
            AddGroupRow(secondaryUserMemory, group, meanRow);

            // The deviation row uses the same sizing and copy rule as the mean row, taking its
            // values from GetStDevMeanDeviation, which likewise must hold at least columns.Length
            // values.
            values = Enumerable.Repeat(0D, columns.Length).ToArray();
            Array.Copy(secondaryUserMemory.GetStDevMeanDeviation(), values, values.Length);
            deviationRow.Data = new MotorMemoryTypeDouble(values);

            AddGroupRow(secondaryUserMemory, group, deviationRow);

            return group;
        }

        /// <summary>
        ///     Retrieves the time at different temperature values data group
        /// </summary>
        /// <param name="secondaryUserMemory">The testing secondary user memory</param>
        /// <returns>The time at different temperature values data group</returns>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetVoltageAndTemperatureData(SecondaryUserMemoryType4 secondaryUserMemory)
        {
            // This overload handles SecondaryUserMemoryType4; the group name is the same one the
            // Type6 overload uses.
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>
            {
                GroupName = "Voltage / Temperature"
            };

            //Create row names
            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> temperatureRangeRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                PresentationType = DataPresentationType.String
            };

            // The four parameter pairs line up one-to-one with the four band columns, from the
            // lowest temperature band to the highest.
            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> temperatureRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                Header = "Module Temp (ºC)",
                PresentationType = DataPresentationType.String,
                ParametersNames = new[]
                {
                    new[] {"eeTimeAtTemp_0_L", "eeTimeAtTemp_0_H"},
                    new[] {"eeTimeAtTemp_1_L", "eeTimeAtTemp_1_H"},
                    new[] {"eeTimeAtTemp_2_L", "eeTimeAtTemp_2_H"},
                    new[] {"eeTimeAtTemp_3_L", "eeTimeAtTemp_3_H"}
                }
            };

            // The spacer row has no header or parameters, and it later gets four blank cells so
            // the temperature part stands apart from the voltage part.
            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> spacerRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                PresentationType = DataPresentationType.String
            };

            // This row only carries the voltage band labels, doing for voltage what
            // temperatureRangeRow does for temperature.
            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> voltageRangeRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                PresentationType = DataPresentationType.String
            };

            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> voltageRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                Header = "Bus Voltage (V)",
                PresentationType = DataPresentationType.String,
                ParametersNames = new[]
                {
                    new[] {"eeTimeAtVolt_0_L", "eeTimeAtVolt_0_H"},
                    new[] {"eeTimeAtVolt_1_L", "eeTimeAtVolt_1_H"},
                    new[] {"eeTimeAtVolt_2_L", "eeTimeAtVolt_2_H"},
                    new[] {"eeTimeAtVolt_3_L", "eeTimeAtVolt_3_H"}
                }
            };

            group.ColumnNames = new List<string>();

            // There must be exactly four band names, because the value arrays below write indexes
            // 0 to 3 directly and a shorter array would throw IndexOutOfRangeException.
            string[] columns =
            {
                "Low",
                "Medimum Low",
                "Medium High",
                "High"
            };
            List<int> skippedColumns;
            // All five rows are passed in display order, including the label and spacer rows that
            // have no parameter names.
            bool result = AddGroupColumns(secondaryUserMemory, columns, new[] {temperatureRangeRow, temperatureRow, spacerRow, voltageRangeRow, voltageRow}, group, out skippedColumns);

            if (!result)
                return null;

            // The temperature band labels are fixed text, so this row goes straight into
            // group.Rows and skips AddGroupRow.
            temperatureRangeRow.Data = new MotorMemoryTypeText(new[] {"45 - 65 ºC", "65 - 75 ºC", "75 - 85 ºC", "> 85 ºC"});
            group.Rows.Add(temperatureRangeRow);

            // The empty-string fill only sizes the array, and the four lines after it overwrite
            // each slot in column order from Low to High.
            string[] values = Enumerable.Repeat(string.Empty, columns.Length).ToArray();
            values[0] = secondaryUserMemory.TimeInLowTemp;
            values[1] = secondaryUserMemory.TimeInMediumLowTemp;
            values[2] = secondaryUserMemory.TimeInMediumHighTemp;
            values[3] = secondaryUserMemory.TimeInHighTemp;

            temperatureRow.Data = new MotorMemoryTypeText(values);

            // The measured temperature row goes through AddGroupRow because it is backed by the
            // eeTimeAtTemp parameters.
            AddGroupRow(secondaryUserMemory, group, temperatureRow);

            // The spacer gets one empty string for each of the four columns.
            spacerRow.Data = new MotorMemoryTypeText(new[] {"", "", "", ""});
            group.Rows.Add(spacerRow);

            // The voltage band labels are fixed text and are added directly, in the same way as
            // the temperature labels.
            voltageRangeRow.Data = new MotorMemoryTypeText(new[] {"106 - 260V", "260 - 390V", "390 - 400V", "> 400V"});
            group.Rows.Add(voltageRangeRow);

            // The voltage times are filled with the same sizing and slot order as the temperature
            // times above.
            values = Enumerable.Repeat(string.Empty, columns.Length).ToArray();
            values[0] = secondaryUserMemory.TimeInLowVoltage;
            values[1] = secondaryUserMemory.TimeInMediumLowVoltage;
            values[2] = secondaryUserMemory.TimeInMediumHighVoltage;
            values[3] = secondaryUserMemory.TimeInHighVoltage;

            voltageRow.Data = new MotorMemoryTypeText(values);

            AddGroupRow(secondaryUserMemory, group, voltageRow);

            // Rows come out in this order: temperature labels, temperature times, blank row,
            // voltage labels, voltage times.
            return group;
        }

        /// <summary>
        ///     Retrieves the time at different temperature and voltage values data group
        /// </summary>
        /// <param name="secondaryUserMemory">The testing secondary user memory</param>
        /// <returns>The time at different temperature and voltage values data group</returns>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetVoltageAndTemperatureData(SecondaryUserMemoryType6 secondaryUserMemory)
        {
            // This overload builds the same five-row layout for SecondaryUserMemoryType6, and C#
            // picks between the two overloads by the static type of the argument.
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>
            {
                GroupName = "Voltage / Temperature"
            };

            //Create row names
            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> temperatureRangeRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                PresentationType = DataPresentationType.String
            };

            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> temperatureRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                Header = "Module Temp (ºC)",
                PresentationType = DataPresentationType.String,
                ParametersNames = new[]
                {
                    new[] {"eeTimeAtTemp_0_L", "eeTimeAtTemp_0_H"},
                    new[] {"eeTimeAtTemp_1_L", "eeTimeAtTemp_1_H"},
                    new[] {"eeTimeAtTemp_2_L", "eeTimeAtTemp_2_H"},
                    new[] {"eeTimeAtTemp_3_L", "eeTimeAtTemp_3_H"}
                }
            };

            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> emptyRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                PresentationType = DataPresentationType.String
            };

            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> busVoltageRangeRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                PresentationType = DataPresentationType.String
            };

            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> busVoltageRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                Header = "Bus Voltage (V)",
                PresentationType = DataPresentationType.String,
                ParametersNames = new[]
                {
                    new[] {"eeTimeAtVolt_0_L", "eeTimeAtVolt_0_H"},
                    new[] {"eeTimeAtVolt_1_L", "eeTimeAtVolt_1_H"},
                    new[] {"eeTimeAtVolt_2_L", "eeTimeAtVolt_2_H"},
                    new[] {"eeTimeAtVolt_3_L", "eeTimeAtVolt_3_H"}
                }
            };

            group.ColumnNames = new List<string>();

            string[] bandNames =
            {
                "Low",
                "Medimum Low",
                "Medium High",
                "High"
            };
            List<int> skippedBands;
            // When this check fails, null is returned before any row has been added to the group.
            if (!AddGroupColumns(secondaryUserMemory, bandNames, new[] {temperatureRangeRow, temperatureRow, emptyRow, busVoltageRangeRow, busVoltageRow}, group, out skippedBands))
                return null;

            // The range labels are fixed text and are added directly ahead of the measured
            // temperature row.
            temperatureRangeRow.Data = new MotorMemoryTypeText(new[] {"45 - 65 ºC", "65 - 75 ºC", "75 - 85 ºC", "> 85 ºC"});
            group.Rows.Add(temperatureRangeRow);

            // The four slots follow bandNames from Low to High, so this array has to stay the same
            // length as bandNames.
            string[] times = Enumerable.Repeat(string.Empty, bandNames.Length).ToArray();
            times[0] = secondaryUserMemory.TimeInLowTemp;
            times[1] = secondaryUserMemory.TimeInMediumLowTemp;
            times[2] = secondaryUserMemory.TimeInMediumHighTemp;
            times[3] = secondaryUserMemory.TimeInHighTemp;
            temperatureRow.Data = new MotorMemoryTypeText(times);
            // AddGroupRow appends the measured temperature row right after its label row.
            AddGroupRow(secondaryUserMemory, group, temperatureRow);

            // The blank separator gets one empty string for each band column.
            emptyRow.Data = new MotorMemoryTypeText(new[] {"", "", "", ""});
            group.Rows.Add(emptyRow);

            busVoltageRangeRow.Data = new MotorMemoryTypeText(new[] {"106 - 260V", "260 - 390V", "390 - 400V", "> 400V"});
            group.Rows.Add(busVoltageRangeRow);

            // The voltage times reuse the same array variable with a fresh array, filled in the
            // same Low-to-High order.
            times = Enumerable.Repeat(string.Empty, bandNames.Length).ToArray();
            times[0] = secondaryUserMemory.TimeInLowVoltage;
            times[1] = secondaryUserMemory.TimeInMediumLowVoltage;
            times[2] = secondaryUserMemory.TimeInMediumHighVoltage;
            times[3] = secondaryUserMemory.TimeInHighVoltage;
            busVoltageRow.Data = new MotorMemoryTypeText(times);
            AddGroupRow(secondaryUserMemory, group, busVoltageRow);

            // The returned group has the same row order as the Type4 overload.
            return group;
        }

        /// <summary>
        ///     Retrieves the nfc reads by month data group
        /// </summary>
        /// <param name="secondaryUserMemory">The testing secondary user memory</param>
        /// <returns>The nfc reads by month data group</returns>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetNFCReadsGroup(SecondaryUserMemoryType4 secondaryUserMemory)
        {
            // ColumnNames is created in the initializer, before AddGroupColumns receives the
            // group.
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> tempGroup = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>
            {
                GroupName = "NFC Reads by Month",
                ColumnNames = new List<string>()
            };

            //Create row names
            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> rowTemplate = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                PresentationType = DataPresentationType.String,
                Header = "NFC Reads",
                ParametersNames = new string[12][]
            };

            // Each of the twelve months gets a single parameter name instead of a low/high pair.
            // For example, i = 0 gives "eeNFCreads_0", and the loop bound comes from the array
            // size of 12 set above.
            for (int i = 0; i < rowTemplate.ParametersNames.Length; i++)
            {
                rowTemplate.ParametersNames[i] = new[]
                {
                    $"eeNFCreads_{i}"
                };
            }

            // The column headers are "1" to "12", so column index 0 is month 1 and lines up with
            // eeNFCreads_0.
            List<string> columns = Enumerable.Range(1, 12).Select(x => x.ToString()).ToList();

            //Call common code
            List<int> skippedColumns;
            bool result = AddGroupColumns(secondaryUserMemory, columns, new[] { rowTemplate }, tempGroup, out skippedColumns);

            if (!result)
                return null;

            uint[] values;
            // The values array is sized from the memory array, not from the column count, so both
            // must have twelve entries for the row to match the grid.
            values = new uint[secondaryUserMemory.NFCReadsByMonth.Length];

            // If every stored entry equals byte.MaxValue, the copy is skipped and every month
            // shows zero. An empty NFCReadsByMonth also passes this test and gives an empty row.
            if (!Array.TrueForAll(secondaryUserMemory.NFCReadsByMonth, v => v == byte.MaxValue))
            {
                for (int index = 0; index < values.Length; index++)
                {
                    // Months whose index is in skippedColumns keep zero. For example, with
                    // skippedColumns {2} and stored values {5, 7, 9, …}, column "3" shows 0 while
                    // columns "1" and "2" show 5 and 7.
                    if (!skippedColumns.Contains(index))
                        values[index] = secondaryUserMemory.NFCReadsByMonth[index];
                }
            }

            // Unsigned integers are used because every value is either copied from NFCReadsByMonth
            // or left at its default of zero.
            rowTemplate.Data = new MotorMemoryTypeNumericUnsignedNonReal(values);

            // The single NFC row is appended only after all registration and filling is done.
            AddGroupRow(secondaryUserMemory, tempGroup, rowTemplate);

            return tempGroup;
        }
    }
}
