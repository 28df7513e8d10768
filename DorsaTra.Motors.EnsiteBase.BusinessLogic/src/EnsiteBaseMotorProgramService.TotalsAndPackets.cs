/*
 * Adds diagnostic report sections, read from the secondary user memory, to the shared motor
 * program service. GetTotalsDataGroup takes the base totals group and, under an internal-use
 * licence only, appends four lifetime counter rows. It picks the Type4 or Type6 memory view from
 * BlakBoxType. The two GetOOPAndBadPackets overloads build a grid with one column per operating
 * band and two rows, OOP and bad packet counts, both taken from the same two-dimensional
 * OOPAndBadPackets array. Columns are registered first through AddGroupColumns, and the column
 * indexes it reports as invalid are zeroed in both rows before the rows are added.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;

namespace DorsaTra.Motors.EnsiteBase.BusinessLogic
{
    public abstract partial class EnsiteBaseMotorProgramService<TUserMemory, TSecondaryUserMemory> : MotorProgramService<UserMemory, SecondaryUserMemoryType4>, IMotorProgramService, IMotorPWMSupport
    {
        /// <summary>
        /// Runs the base totals first, so the extra rows land after the standard ones; without an
        /// internal-use licence the result is exactly the base group.
        /// </summary>
        protected override MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetTotalsDataGroup(SecondaryUserMemory userMemory)
        {
            var totalsDataGroup = base.GetTotalsDataGroup(userMemory);
            // A BlakBoxType of 4 reads the counters through the Type4 view; every other value
            // takes the Type6 path, which uses the same headers and parameter names.
            if (userMemory.BlakBoxType == 4)
            {
                var secondaryUserMemory = userMemory as SecondaryUserMemoryType4;

                // The four counters below are added only under an internal-use licence; otherwise
                // this branch leaves the group unchanged.
                if (LicenseProvider.IsInternalUse)
                {
                    // Each row records the memory parameter it came from, and IncludeInExport sets
                    // the row to appear in exports as well as on screen.
                    AddGroupRow(secondaryUserMemory,
                        totalsDataGroup,
                        new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                        {
                            PresentationType = DataPresentationType.Numeric,
                            Header = "Open Phase Detect Count",
                            Data = new MotorMemoryTypeText(secondaryUserMemory.OpenPhaseDetectCount),
                            IncludeInExport = true,
                            ParameterName = "eeOpenP_count"
                        });
                    AddGroupRow(secondaryUserMemory,
                        totalsDataGroup,
                        new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                        {
                            PresentationType = DataPresentationType.Numeric,
                            Header = "Thermal Shock Events",
                            Data = new MotorMemoryTypeText(secondaryUserMemory.ThermalShockEvents),
                            IncludeInExport = true,
                            ParameterName = "eeThm_shock"
                        });
                    AddGroupRow(secondaryUserMemory,
                        totalsDataGroup,
                        new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                        {
                            PresentationType = DataPresentationType.Numeric,
                            Header = "Reverse Start Attempt Count",
                            Data = new MotorMemoryTypeText(secondaryUserMemory.ReverseStartAttemptCount),
                            IncludeInExport = true,
                            ParameterName = "eeRev_count"
                        });
                    // This counter maps to two parameter names, so it sets ParameterNames instead
                    // of the single ParameterName used by the rows above.
                    AddGroupRow(secondaryUserMemory,
                        totalsDataGroup,
                        new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                        {
                            PresentationType = DataPresentationType.Numeric,
                            Header = "UL RAS Lockout Count",
                            Data = new MotorMemoryTypeText(secondaryUserMemory.ULRASLockoutCount),
                            IncludeInExport = true,
                            ParameterNames = new string[] { "eeStartRasCnt_L", "eeStartRasCnt_H" }
                        });
                }
            }
            else
            {
                // Same four rows as the Type4 branch, read from the Type6 properties; headers and
                // parameter names must stay identical across both branches so reports from either
                // memory type line up.
                var secondaryUserMemory = userMemory as SecondaryUserMemoryType6;

                if (LicenseProvider.IsInternalUse)
                {
                    AddGroupRow(secondaryUserMemory,
                        totalsDataGroup,
                        new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                        {
                            PresentationType = DataPresentationType.Numeric,
                            Header = "Open Phase Detect Count",
                            Data = new MotorMemoryTypeText(secondaryUserMemory.OpenPhaseDetectCount),
                            IncludeInExport = true,
                            ParameterName = "eeOpenP_count"
                        });
                    AddGroupRow(secondaryUserMemory,
                        totalsDataGroup,
                        new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                        {
                            PresentationType = DataPresentationType.Numeric,
                            Header = "Thermal Shock Events",
                            Data = new MotorMemoryTypeText(secondaryUserMemory.ThermalShockEvents),
                            IncludeInExport = true,
                            ParameterName = "eeThm_shock"
                        });
                    AddGroupRow(secondaryUserMemory,
                        totalsDataGroup,
                        new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                        {
                            PresentationType = DataPresentationType.Numeric,
                            Header = "Reverse Start Attempt Count",
                            Data = new MotorMemoryTypeText(secondaryUserMemory.ReverseStartAttemptCount),
                            IncludeInExport = true,
                            ParameterName = "eeRev_count"
                        });
                    AddGroupRow(secondaryUserMemory,
                        totalsDataGroup,
                        new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
                        {
                            PresentationType = DataPresentationType.Numeric,
                            Header = "UL RAS Lockout Count",
                            Data = new MotorMemoryTypeText(secondaryUserMemory.ULRASLockoutCount),
                            IncludeInExport = true,
                            ParameterNames = new string[] { "eeStartRasCnt_L", "eeStartRasCnt_H" }
                        });
                }
            }
            // Holds the base rows plus, for internal use, the four counters in the order added
            // above.
            return totalsDataGroup;
        }

        /// <summary>
        /// Builds the Type4 grid of six band columns with an OOP row and a bad packet row, or
        /// returns null when AddGroupColumns rejects the columns.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetOOPAndBadPackets(SecondaryUserMemoryType4 secondaryUserMemory)
        {
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> dataGroup = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>
            {
                GroupName = "Out of Position / Bad Pkts Count"
            };
            // Each inner pair lists the two parameter names behind one column, in the same order
            // as columnLabels below.
            var oopRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                Header = "OOP Count",
                PresentationType = DataPresentationType.Numeric,
                ParametersNames = new string[][]
                {
                    new string[] {"eeOOPstart_H", "eeOOPstart_L"},
                    new string[] {"eeOOP_LoPwr_H", "eeOOP_LoPwr_L"},
                    new string[] {"eeOOP_MedPwr_H", "eeOOP_MedPwr_L"},
                    new string[] {"eeOOP_HiPwr_H", "eeOOP_HiPwr_L"},
                    new string[] {"eeOOP_HiTemp_H", "eeOOP_HiTemp_L"},
                    new string[] {"eeOOP_Burst_H", "eeOOP_Burst_L"}
                }
            };
            // Same six-column layout as the OOP row, naming the bad packet parameters instead.
            var badPacketsRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                Header = "Bad Pkts Count",
                PresentationType = DataPresentationType.Numeric,
                ParametersNames = new string[][]
                {
                    new string[] {"eeBadPkt_strt_H", "eeBadPkt_strt_L"},
                    new string[] {"eeBadPkt_LoPwr_H", "eeBadPkt_LoPwr_L"},
                    new string[] {"eeBadPkt_MedPwr_H", "eeBadPkt_MedPwr_L"},
                    new string[] {"eeBadPkt_HiPwr_H", "eeBadPkt_HiPwr_L"},
                    new string[] {"eeBadPkt_HiTemp_H", "eeBadPkt_HiTemp_L"},
                    new string[] {"eeBadPkt_Burst_H", "eeBadPkt_Burst_L"}
                }
            };
            dataGroup.ColumnNames = new List<string>();
            // Six labels, one per parameter pair in each row; reordering one list without the
            // other would put counts under the wrong band.
            var columnLabels = new string[] { "Starting", "0 - 40% Power", "40-80% Power", "80-100% Power", "High Temperature", "Burst" };
            // Only the OOP row is passed, so the invalid column indexes reported for it are also
            // applied to the bad packet row below. A false result abandons the whole group and the
            // caller gets null.
            if (!AddGroupColumns(secondaryUserMemory, columnLabels, new[] { oopRow }, dataGroup, out var invalidColumnIndexes))
            {
                return null;
            }
            // Each row of this array is one band column, and its two columns hold the counts:
            // index 0 the OOP count, index 1 the bad packet count.
            var oopRead = secondaryUserMemory.OOPAndBadPackets;
            // Starts as all zeros, one entry per array row, so any skipped column and the
            // all-0xffff case both show zero.
            var oopReadFirstColumn = Enumerable.Repeat(0u, oopRead.GetLength(0)).ToArray();
            // When every cell in the whole array equals 0xffff, nothing is copied and all six OOP
            // counts stay zero.
            if (!Array.TrueForAll(oopRead.Cast<uint>().ToArray(), v => v == 0xffff))
            {
                for (var i = 0; i < oopReadFirstColumn.Length; i++)
                {
                    // Example: with invalidColumnIndexes of {2}, the row becomes [oopRead[0,0],
                    // oopRead[1,0], 0, oopRead[3,0], oopRead[4,0], oopRead[5,0]].
                    if (!invalidColumnIndexes.Contains(i))
                    {
                        oopReadFirstColumn[i] = oopRead[i, 0];
                    }
                }
            }
            oopRow.Data = new MotorMemoryTypeNumericUnsignedNonReal(oopReadFirstColumn);
            // The bad packet values come from the same array, so the same all-0xffff test and the
            // same skipped indexes apply.
            var badPacketsReadFirstColumn = Enumerable.Repeat(0u, oopRead.GetLength(0)).ToArray();
            if (!Array.TrueForAll(oopRead.Cast<uint>().ToArray(), v => v == 0xffff))
            {
                for (var i = 0; i < badPacketsReadFirstColumn.Length; i++)
                {
                    if (!invalidColumnIndexes.Contains(i))
                    {
                        // Column 1 of the array supplies the bad packet count for band i.
                        badPacketsReadFirstColumn[i] = oopRead[i, 1];
                    }
                }
            }
            badPacketsRow.Data = new MotorMemoryTypeNumericUnsignedNonReal(badPacketsReadFirstColumn);
            // Rows are added only after their Data is set; adding OOP before bad packets fixes
            // their order in the grid.
            AddGroupRow(secondaryUserMemory, dataGroup, oopRow);
            AddGroupRow(secondaryUserMemory, dataGroup, badPacketsRow);
            return dataGroup;
        }

        /// <summary>
        /// Type6 counterpart of the overload above, with the same layout, parameter names and
        /// zeroing rules. Only the memory type differs, so a change to one overload usually belongs
        /// in both.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetOOPAndBadPackets(SecondaryUserMemoryType6 secondaryUserMemory)
        {
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> dataGroup = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>
            {
                GroupName = "Out of Position / Bad Pkts Count"
            };
            var oopRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                Header = "OOP Count",
                PresentationType = DataPresentationType.Numeric,
                ParametersNames = new string[][]
                {
                    new string[] {"eeOOPstart_H", "eeOOPstart_L"},
                    new string[] {"eeOOP_LoPwr_H", "eeOOP_LoPwr_L"},
                    new string[] {"eeOOP_MedPwr_H", "eeOOP_MedPwr_L"},
                    new string[] {"eeOOP_HiPwr_H", "eeOOP_HiPwr_L"},
                    new string[] {"eeOOP_HiTemp_H", "eeOOP_HiTemp_L"},
                    new string[] {"eeOOP_Burst_H", "eeOOP_Burst_L"}
                }
            };
            var badPacketsRow = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                Header = "Bad Pkts Count",
                PresentationType = DataPresentationType.Numeric,
                ParametersNames = new string[][]
                {
                    new string[] {"eeBadPkt_strt_H", "eeBadPkt_strt_L"},
                    new string[] {"eeBadPkt_LoPwr_H", "eeBadPkt_LoPwr_L"},
                    new string[] {"eeBadPkt_MedPwr_H", "eeBadPkt_MedPwr_L"},
                    new string[] {"eeBadPkt_HiPwr_H", "eeBadPkt_HiPwr_L"},
                    new string[] {"eeBadPkt_HiTemp_H", "eeBadPkt_HiTemp_L"},
                    new string[] {"eeBadPkt_Burst_H", "eeBadPkt_Burst_L"}
                }
            };
            dataGroup.ColumnNames = new List<string>();
            var columnLabels = new string[] { "Starting", "0 - 40% Power", "40-80% Power", "80-100% Power", "High Temperature", "Burst" };
            // As in the Type4 overload, the OOP row alone decides which columns are invalid for
            // both rows, and a false result returns null.
            if (!AddGroupColumns(secondaryUserMemory, columnLabels, new[] { oopRow }, dataGroup, out var invalidColumnIndexes))
            {
                return null;
            }
            var oopRead = secondaryUserMemory.OOPAndBadPackets;
            // Zero-filled per band so skipped or all-0xffff data shows as zero rather than as the
            // raw cell.
            var oopReadFirstColumn = Enumerable.Repeat(0u, oopRead.GetLength(0)).ToArray();
            // Tests every cell of the array, both count columns, not just column 0.
            if (!Array.TrueForAll(oopRead.Cast<uint>().ToArray(), v => v == 0xffff))
            {
                for (var i = 0; i < oopReadFirstColumn.Length; i++)
                {
                    if (!invalidColumnIndexes.Contains(i))
                    {
                        oopReadFirstColumn[i] = oopRead[i, 0];
                    }
                }
            }
            oopRow.Data = new MotorMemoryTypeNumericUnsignedNonReal(oopReadFirstColumn);
            var badPacketsReadFirstColumn = Enumerable.Repeat(0u, oopRead.GetLength(0)).ToArray();
            if (!Array.TrueForAll(oopRead.Cast<uint>().ToArray(), v => v == 0xffff))
            {
                for (var i = 0; i < badPacketsReadFirstColumn.Length; i++)
                {
                    if (!invalidColumnIndexes.Contains(i))
                    {
                        // Column 1 holds the bad packet count; the loop skips the same indexes as
                        // the OOP loop.
                        badPacketsReadFirstColumn[i] = oopRead[i, 1];
                    }
                }
            }
            badPacketsRow.Data = new MotorMemoryTypeNumericUnsignedNonReal(badPacketsReadFirstColumn);
            // OOP first, then bad packets, matching the Type4 grid order.
            AddGroupRow(secondaryUserMemory, dataGroup, oopRow);
            AddGroupRow(secondaryUserMemory, dataGroup, badPacketsRow);
            return dataGroup;
        }
    }
}
