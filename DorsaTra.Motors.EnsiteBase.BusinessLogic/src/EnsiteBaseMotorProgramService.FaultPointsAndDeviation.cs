/*
 * Builds two diagnostic grids from a motor's secondary user memory: a fault-shutdown table with
 * one row per stored operating point, newest first, and a mean and deviation table. Each builder
 * creates a named group and its rows, passes them to AddGroupColumns and returns null if that
 * reports failure. It then fills each row's Data and appends the row through AddGroupRow, so rows
 * appear in the order they are added. The fault table has matching overloads for
 * SecondaryUserMemoryType4 and SecondaryUserMemoryType6, and the argument type decides which
 * LoadOperatingPointData overload runs. The statistics table gains an A/D check column only when
 * LicenseProvider.IsInternalUse is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;

namespace DorsaTra.Motors.EnsiteBase.BusinessLogic
{
    /// <summary>
    /// The ensite base motor program service.
    /// </summary>
    public abstract partial class EnsiteBaseMotorProgramService<TUserMemory, TSecondaryUserMemory> : MotorProgramService<UserMemory, SecondaryUserMemoryType4>, IMotorProgramService, IMotorPWMSupport

    {
        #region Methods

        /// <summary>
        ///     Gets the operating points at faults shutdown.
        /// </summary>
        /// <param name="secondaryUserMemory">
        ///     The secondary user memory.
        /// </param>
        /// <returns>
        ///     The <see cref="MotorMemoryDiagnosticGridDataGroup{IMotorMemoryDiagnosticDataType}" />.
        /// </returns>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetOperatingPointsAtFaultsShutdown(SecondaryUserMemoryType4 secondaryUserMemory)
        {
            // The group name becomes the title of the fault-shutdown table; the rows built below
            // are attached to it one by one later.
            var group = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>
                            {
                                GroupName = "Op Points at Fault Shutdown"
                            };

            // Only the newest row is given parameter names: six pairs in the same order as the six
            // column headers. Both entries of each pair are the same name, unlike the _L/_H pairs
            // used by the statistics rows.
            var lastShutdown = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                                   {
                                       Header = "(most recent)",
                                       PresentationType = DataPresentationType.Double,
                                       ParametersNames = new[]
                                                             {
                                                                 new[] { "eeEventCode_0", "eeEventCode_0" }, // 0
                                                                 new[] { "eeLast_pout_0", "eeLast_pout_0" }, // 1
                                                                 new[] { "eeLast_busV_0", "eeLast_busV_0" }, // 2
                                                                 new[] { "eeLast_temp_0", "eeLast_temp_0" }, // 3
                                                                 new[] { "eeLast_torque_0", "eeLast_torque_0" }, // 4
                                                                 new[] { "eeLast_time0_L", "eeLast_time0_L" } // 5
                                                             }
                                   };

            // The two middle rows use "..." as their header and carry no parameter names; their
            // contents come entirely from LoadOperatingPointData.
            var lastShutdown2 = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                                    {
                                        Header = "...",
                                        PresentationType = DataPresentationType.Double
                                    };

            var lastShutdown3 = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                                    {
                                        Header = "...",
                                        PresentationType = DataPresentationType.Double
                                    };

            // The fourth row is labelled as the oldest because it is loaded from the slot three
            // steps before LastDataPointSlot.
            var lastShutdown4 = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                                    {
                                        Header = "(oldest)",
                                        PresentationType = DataPresentationType.Double
                                    };

            // ColumnNames starts as an empty list before the group is handed to AddGroupColumns
            // together with the header texts.
            group.ColumnNames = new List<string>();

            // The header positions match the value indexes built in LoadOperatingPointData: 0
            // event code, 1 shaft power, 2 to 4 raw stored values, 5 formatted time.
            var columnsNames = new[] { "Event Code", "Shaft Watts", "Bus Voltage (V)", "Module Temp", "Torque %", "Time (Yrs-Dys hrs:min:sec)" };
            // The four rows are passed newest to oldest. If AddGroupColumns returns false, no slot
            // is read and the caller gets null rather than an empty group.
            if (!this.AddGroupColumns(secondaryUserMemory, columnsNames, new[] { lastShutdown, lastShutdown2, lastShutdown3, lastShutdown4 }, group, out var columnsNumber))
            {
                return null;
            }

            // Slots are stepped back by casting the enum to int and subtracting. For example, if
            // LastDataPointSlot has the underlying value 3, the four rows read slots 3, 2, 1 and
            // 0.
            this.LoadOperatingPointData(group, lastShutdown, secondaryUserMemory, secondaryUserMemory.LastDataPointSlot);
            this.LoadOperatingPointData(group, lastShutdown2, secondaryUserMemory, (DataPointSlots)((int)secondaryUserMemory.LastDataPointSlot - 1));
            this.LoadOperatingPointData(group, lastShutdown3, secondaryUserMemory, (DataPointSlots)((int)secondaryUserMemory.LastDataPointSlot - 2));
            this.LoadOperatingPointData(group, lastShutdown4, secondaryUserMemory, (DataPointSlots)((int)secondaryUserMemory.LastDataPointSlot - 3));
            
            // The group now holds four rows, including any that LoadOperatingPointData filled with
            // dashes because their slot was empty.
            return group;
        }

        /// <summary>
        ///     Gets the operating points at faults shutdown.
        /// </summary>
        /// <param name="secondaryUserMemory">
        ///     The secondary user memory.
        /// </param>
        /// <returns>
        ///     The <see cref="MotorMemoryDiagnosticGridDataGroup{IMotorMemoryDiagnosticDataType}" />.
        /// </returns>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetOperatingPointsAtFaultsShutdown(SecondaryUserMemoryType6 secondaryUserMemory)
        {
            // Builds the same table as the SecondaryUserMemoryType4 overload. Because the memory
            // here is the type 6 class, the type 6 LoadOperatingPointData reads the slots.
            var group = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>
                            {
                                GroupName = "Op Points at Fault Shutdown"
                            };

            var lastShutdown = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                                   {
                                       Header = "(most recent)",
                                       PresentationType = DataPresentationType.Double,
                                       ParametersNames = new[]
                                                             {
                                                                 new[] { "eeEventCode_0", "eeEventCode_0" }, // 0
                                                                 new[] { "eeLast_pout_0", "eeLast_pout_0" }, // 1
                                                                 new[] { "eeLast_busV_0", "eeLast_busV_0" }, // 2
                                                                 new[] { "eeLast_temp_0", "eeLast_temp_0" }, // 3
                                                                 new[] { "eeLast_torque_0", "eeLast_torque_0" }, // 4
                                                                 new[] { "eeLast_time0_L", "eeLast_time0_L" } // 5
                                                             }
                                   };

            var lastShutdown2 = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                Header = "...",
                PresentationType = DataPresentationType.Double
            };

            var lastShutdown3 = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                Header = "...",
                PresentationType = DataPresentationType.Double
            };

            var lastShutdown4 = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                Header = "(oldest)",
                PresentationType = DataPresentationType.Double
            };

            group.ColumnNames = new List<string>();

            var columnsNames = new[] { "Event Code", "Shaft Watts", "Bus Voltage (V)", "Module Temp", "Torque %", "Time (Yrs-Dys hrs:min:sec)" };
            // Returns null on failure, exactly as the type 4 overload does, so callers must handle
            // a missing group for either memory type.
            if (!this.AddGroupColumns(secondaryUserMemory, columnsNames, new[] { lastShutdown, lastShutdown2, lastShutdown3, lastShutdown4 }, group, out var columnsNumber))
            {
                return null;
            }

            // Rows are again loaded from the newest slot back through three older ones, in the
            // same order as the rows were passed to AddGroupColumns.
            this.LoadOperatingPointData(group, lastShutdown, secondaryUserMemory, secondaryUserMemory.LastDataPointSlot);
            this.LoadOperatingPointData(group, lastShutdown2, secondaryUserMemory, (DataPointSlots)((int)secondaryUserMemory.LastDataPointSlot - 1));
            this.LoadOperatingPointData(group, lastShutdown3, secondaryUserMemory, (DataPointSlots)((int)secondaryUserMemory.LastDataPointSlot - 2));
            this.LoadOperatingPointData(group, lastShutdown4, secondaryUserMemory, (DataPointSlots)((int)secondaryUserMemory.LastDataPointSlot - 3));
            
            return group;
        }

        /// <summary>
        ///     Loads the operating point data.
        /// </summary>
        /// <param name="group">
        ///     The group.
        /// </param>
        /// <param name="dataRow">
        ///     The data row.
        /// </param>
        /// <param name="userMemory">
        ///     The user memory.
        /// </param>
        /// <param name="slot">
        ///     The slot.
        /// </param>
        private void LoadOperatingPointData(MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group, MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> dataRow, SecondaryUserMemoryType4 userMemory, DataPointSlots slot)
        {
            // event code, pout, Vbus, Tmod, torque, time
            
            var operatingPoints = userMemory.GetFaultShutdownOpPoint(slot);

            // Every cell starts as "-", and the array has one entry per stored value. At least six
            // values are needed, because index 5 is read below as the time.
            var values = Enumerable.Repeat("-", operatingPoints.Length).ToArray();
            // A slot counts as empty when the event code, pout and bus voltage are all within
            // 0.001 of zero. For example, {0, 0, 0.0004, 40, 10, 500} yields a row of dashes and
            // skips the time conversion. The row is still added, so the table always shows four
            // rows.
            if (Array.TrueForAll(operatingPoints.Take(3).ToArray(), x => Math.Abs(x - 0) < 0.001))
            {
                dataRow.Data = new MotorMemoryTypeText(values);
                this.AddGroupRow(userMemory, group, dataRow);
                return;
            }
            
            // The event code is shown as the raw double's ToString. Pout is rounded to a whole
            // number by Convert.ToUInt32 (ties to even, so 2.5 becomes 2), and a value below -0.5
            // throws OverflowException before ComputeShaftPower combines it with HorsePower.
            values[0] = operatingPoints[0].ToString();
            
            // pout
            values[1] = ComputeShaftPower(Convert.ToUInt32(operatingPoints[1]), userMemory.HorsePower).ToString();
            // Time, need to convert slot time to string by printing as a MotorTime
            var motorTimeString = new MotorTime((int)userMemory.TimeInSeconds(Convert.ToInt32(operatingPoints[5]))).ToString();
            // The stored time is rounded by Convert.ToInt32, turned into seconds by TimeInSeconds,
            // then formatted through MotorTime. A formatted string beginning with "13-222" is
            // replaced by the text of MotorTime(0).
            if (motorTimeString.StartsWith("13-222"))
            {
                values[5] = new MotorTime(0).ToString();
            }
            else
            {
                values[5] = motorTimeString;
            }
            
            // Dynamically load the operating points based on the model.
            for (var i = 2; i < values.Length - 1; ++i)
            {
                // The loop copies indexes 2 up to Length - 2 as raw numbers. With six values that
                // is indexes 2, 3 and 4 (bus voltage, module temp, torque), and stopping before
                // the last index keeps the formatted time from being overwritten.
                values[i] = operatingPoints[i].ToString();
            }

            // Data is built as text, so every cell, numeric or not, reaches the grid as the string
            // prepared above.
            dataRow.Data = new MotorMemoryTypeText(values);
            this.AddGroupRow(userMemory, group, dataRow);
        }

        /// <summary>
        ///     The load operating point data.
        /// </summary>
        /// <param name="group">
        ///     The group.
        /// </param>
        /// <param name="dataRow">
        ///     The data row.
        /// </param>
        /// <param name="userMemory">
        ///     The user memory type 6.
        /// </param>
        /// <param name="slot">
        ///     The slot.
        /// </param>
        private void LoadOperatingPointData(MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group, MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> dataRow, SecondaryUserMemoryType6 userMemory, DataPointSlots slot)
        {
            // event code, pout, Vbus, Tmod, torque, time
            
            var operatingPoints = userMemory.GetFaultShutdownOpPoint(slot);

            // Follows the same steps as the type 4 version, but GetFaultShutdownOpPoint,
            // HorsePower and TimeInSeconds come from the type 6 memory.
            var values = Enumerable.Repeat("-", operatingPoints.Length).ToArray();
            // The same empty-slot rule applies: if the first three values are all within 0.001 of
            // zero, an all-dash row is added and the method returns early.
            if (Array.TrueForAll(operatingPoints.Take(3).ToArray(), x => Math.Abs(x - 0) < 0.001))
            {
                dataRow.Data = new MotorMemoryTypeText(values);
                this.AddGroupRow(userMemory, group, dataRow);
                return;
            }
            
            values[0] = operatingPoints[0].ToString();
            
            // pout
            values[1] = ComputeShaftPower(Convert.ToUInt32(operatingPoints[1]), userMemory.HorsePower).ToString();
            // Time, need to convert slot time to string by printing as a MotorTime
            var motorTimeString = new MotorTime((int)userMemory.TimeInSeconds(Convert.ToInt32(operatingPoints[5]))).ToString();
            // The same "13-222" prefix check as in the type 4 version swaps the formatted time for
            // the text of MotorTime(0).
            if (motorTimeString.StartsWith("13-222"))
            {
                values[5] = new MotorTime(0).ToString();
            }
            else
            {
                values[5] = motorTimeString;
            }
            
            // Dynamically load the operating points based on the model.
            for (var i = 2; i < values.Length - 1; ++i)
            {
                // Copies the raw middle values, indexes 2 to Length - 2, leaving index 5 to hold
                // the formatted time.
                values[i] = operatingPoints[i].ToString();
            }

            dataRow.Data = new MotorMemoryTypeText(values);
            this.AddGroupRow(userMemory, group, dataRow);
        }

        /// <summary>
        ///     The get standard deviation data.
        /// </summary>
        /// <param name="secondaryUserMemory">
        ///     The secondary user memory.
        /// </param>
        /// <returns>
        ///     The <see cref="MotorMemoryDiagnosticGridDataGroup{IMotorMemoryDiagnosticDataType}" />.
        /// </returns>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetStandardDeviationData(
            SecondaryUserMemoryType4 secondaryUserMemory)
        {
            // The group title is "StDev". It holds a mean row followed by a deviation row, with
            // one column per entry in header.
            var group = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>
                            {
                                GroupName = "StDev"
                            };

            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> mean;
            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> std;

            string[] header;
            // Internal use adds a fourth parameter pair to both rows and a fourth header. The
            // header length then sets how many values are copied below.
            if (LicenseProvider.IsInternalUse)
            {
                // Each parameter entry pairs an _L name with an _H name. The pair order must match
                // the header order, because values are copied by position.
                mean = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                {
                    Header = "Mean",
                    PresentationType = DataPresentationType.Double,
                    ParametersNames = new[]
                                                       {
                                                           new[] { "eeX_Vbus_L", "eeX_Vbus_H" },
                                                           new[] { "eeX_Tmod_L", "eeX_Tmod_H" },
                                                           new[] { "eeX_Tdev_L", "eeX_Tdev_H" },
                                                           new[] { "eeX_ADchk_L", "eeX_ADchk_H" }
                                                       }
                };

                // The deviation row lists its pairs in the same order as the mean row, so column n
                // of both rows describes the same quantity.
                std = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
                {
                    Header = "STDEV est.",
                    PresentationType = DataPresentationType.Double,
                    ParametersNames = new[]
                                                      {
                                                          new[] { "eeX_VbusDev_L", "eeX_VbusDev_H" },
                                                          new[] { "eeX_TmodDev_L", "eeX_TmodDev_H" },
                                                          new[] { "eeX_TdevDev_L", "eeX_TdevDev_H" },
                                                          new[] { "eeX_ADchkDev_L", "eeX_ADchkDev_H" }
                                                      }
                };
                // Four headers here, against three in the other branch. The header length drives
                // the array sizes and copy lengths further down.
                header = new[] { "Bus V", "Module Temp (ºC)", "Device Temp (ºC)", "A/D Check" };
            }
            else
            {
                mean = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                {
                    Header = "Mean",
                    PresentationType = DataPresentationType.Double,
                    ParametersNames = new[]
                                                       {
                                                           new[] { "eeX_Vbus_L", "eeX_Vbus_H" },
                                                           new[] { "eeX_Tmod_L", "eeX_Tmod_H" },
                                                           new[] { "eeX_Tdev_L", "eeX_Tdev_H" },
                                                       }
                };

                std = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>()
                {
                    Header = "STDEV est.",
                    PresentationType = DataPresentationType.Double,
                    ParametersNames = new[]
                                                      {
                                                          new[] { "eeX_VbusDev_L", "eeX_VbusDev_H" },
                                                          new[] { "eeX_TmodDev_L", "eeX_TmodDev_H" },
                                                          new[] { "eeX_TdevDev_L", "eeX_TdevDev_H" },
                                                      }
                };
                header = new[] { "Bus V", "Module Temp (ºC)", "Device Temp (ºC)" };
            }

            group.ColumnNames = new List<string>();
            
            var columnsNames = header;
            // If AddGroupColumns fails, neither statistics array is read and the caller receives
            // null.
            if (!this.AddGroupColumns(secondaryUserMemory, columnsNames, new[] { mean, std }, group, out var columnsNumber))
            {
                return null;
            }

            // The array is sized to the header, and only the first header.Length values of
            // GetStDevMean are copied. Outside internal use the fourth value is therefore dropped,
            // and if the source is shorter than the header, Array.Copy throws ArgumentException.
            var temp2 = Enumerable.Repeat(0.0, header.Length).ToArray();
            Array.Copy(secondaryUserMemory.GetStDevMean(), temp2, temp2.Length);
            mean.Data = new MotorMemoryTypeDouble(temp2);
            // The mean row is added before the deviation row, which fixes their display order.
            this.AddGroupRow(secondaryUserMemory, group, mean);

            // A fresh array is allocated instead of overwriting the one handed to the mean row. It
            // is filled the same way from GetStDevMeanDeviation and cut to the header length.
            temp2 = Enumerable.Repeat(0.0, header.Length).ToArray();
            Array.Copy(secondaryUserMemory.GetStDevMeanDeviation(), temp2, temp2.Length);
            std.Data = new MotorMemoryTypeDouble(temp2);
            this.AddGroupRow(secondaryUserMemory, group, std);

            // Returns a group with two rows whose column count matches the header chosen by the
            // licence check.
            return group;
        }

        #endregion
    }
}
