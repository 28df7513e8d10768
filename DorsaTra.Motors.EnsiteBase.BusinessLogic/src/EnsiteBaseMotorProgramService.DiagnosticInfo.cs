/*
 * Builds the "Diagnostic Info / Charts" collection for a motor from its secondary user memory,
 * using one set of group builders for memory type 4 and a mirrored set for every other type. Each
 * group builder follows the same sequence: it declares rows whose parameters are low/high register
 * pairs, lets AddGroupColumns pick the columns to keep and report the skipped indexes, adds rows
 * with AddGroupRow, and then fills row data. The loaders drop the skipped indexes so that each
 * data array lines up with the kept columns. Every built group, including a null one from a failed
 * builder, is handed to AddGroupIfValid in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Licensing;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;
using DorsaTra.Utilities.Logging;

namespace DorsaTra.Motors.EnsiteBase.BusinessLogic
{
    /// <summary>
    /// Ensite base motor program service
    /// </summary>
    public abstract partial class EnsiteBaseMotorProgramService<TUserMemory, TSecondaryUserMemory>
        : MotorProgramService<UserMemory, SecondaryUserMemoryType4>, IMotorProgramService, IMotorPWMSupport
    {
        /// <summary>
        /// Builds the start-retry bar chart with a single row of four counters, each read from a
        /// low/high parameter pair. It returns null if the columns or the row can't be added, so
        /// the caller gets no partial group.
        /// </summary>
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> GetStartRetriesGroup(SecondaryUserMemoryType6 secondaryUserMemory)
        {
            MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> dataGroup = new MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> { GroupName = "Start Retries" };

            MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> row = new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                Header = "Retries",
                PresentationType = DataPresentationType.VerticalBarChart,
                ParametersNames =
                                           new[]
                                           {
                                               new[] { "eeStartTmoCnt_L", "eeStartTmoCnt_H" },
                                               new[] { "eeStartRasCnt_L", "eeStartRasCnt_H" },
                                               new[] { "eeStartUVCnt_L", "eeStartUVCnt_H" },
                                               new[] { "eeStartCohCnt_L", "eeStartCohCnt_H" }
                                           }
            };

            // These headers follow the same order as the ParametersNames pairs above and the four
            // values written into Data below, so all three lists must be reordered together.
            var columnHeaders = new List<string> { "With Timeout", "With RAS", "With Brownout", "With Coherence" };

            dataGroup.ColumnNames = new List<string>();
            // Columns are set up before the row is added, and a failure at either step ends the
            // method with null.
            if (!AddGroupColumns(secondaryUserMemory, columnHeaders, new[] { row }, dataGroup, out List<int> skipedIndexes))
            {
                return null;
            }

            if (!AddGroupRow(secondaryUserMemory, dataGroup, row))
            {
                return null;
            }

            // The raw counters are used unless all four equal 65535 (ushort.MaxValue). If even one
            // differs, all four are shown as they are. For example, 3, 65535, 0, 1 is charted
            // unchanged, while 65535 in every slot becomes four zeros.
            if (secondaryUserMemory.RetriesWithTimeout != ushort.MaxValue ||
                secondaryUserMemory.RetriesWithRAS != ushort.MaxValue ||
                secondaryUserMemory.RetriesWithUndervoltage != ushort.MaxValue ||
                secondaryUserMemory.RetriesWithCoherenceFail != ushort.MaxValue)
            {
                // Rows[0] is the group's only row, so this indexing depends on AddGroupRow above
                // having put the row into the group.
                dataGroup.Rows[0].Data = new MotorMemoryTypeNumericUnsignedNonReal(new uint[]
                {
                    secondaryUserMemory.RetriesWithTimeout, secondaryUserMemory.RetriesWithRAS,
                    secondaryUserMemory.RetriesWithUndervoltage, secondaryUserMemory.RetriesWithCoherenceFail
                });
            }
            else
            {
                // Four zeros keep the chart's bar count equal to its four column headers.
                dataGroup.Rows[0].Data = new MotorMemoryTypeNumericUnsignedNonReal(Enumerable.Repeat(0U, 4).ToArray());
            }


            return dataGroup;
        }

        /// <summary>
        /// Splits each (fault count, weight) pair into two parallel series and skips every index in
        /// skipedIndexes. For example, five pairs with skipped indexes {1, 3} give three values per
        /// row. The memory is dynamic, so AddGroupRow is bound at run time to the overload that
        /// matches the actual memory type. rowsCollection must hold at least two rows.
        /// </summary>
        private void LoadULFaultsGroupData(dynamic secondaryUserMemory, MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group, IReadOnlyList<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> rowsCollection, IReadOnlyList<Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>>> ulFaultsData, IReadOnlyList<int> skipedIndexes)
        {
            var faultsData = new List<uint>();
            var weightData = new List<uint>();
            for (var i = 0; i < ulFaultsData.Count; i++)
            {
                if (skipedIndexes.Contains(i))
                {
                    continue;
                }

                faultsData.Add(ulFaultsData[i].Item1.Value);
                weightData.Add(ulFaultsData[i].Item2.Value);
            }

            // Data is set only on a row that AddGroupRow accepted. A rejected row keeps whatever
            // Data it already had.
            if (AddGroupRow(secondaryUserMemory, group, rowsCollection[0]))
            {
                rowsCollection[0].Data = new MotorMemoryTypeNumericUnsignedNonReal(faultsData.ToArray());
            }

            if (AddGroupRow(secondaryUserMemory, group, rowsCollection[1]))
            {
                rowsCollection[1].Data = new MotorMemoryTypeNumericUnsignedNonReal(weightData.ToArray());
            }
        }

        /// <summary>
        /// Type-4 overload that splits each profile triple into three series (system 0, duration,
        /// system 1). It skips the same column indexes as the header so that the values stay under
        /// their columns. The uint values widen to double without loss. rowsCollection must hold at
        /// least three rows, in that order.
        /// </summary>
        private void LoadProfileGroupData(SecondaryUserMemoryType4 secondaryUserMemory, MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group, IReadOnlyList<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> rowsCollection, IReadOnlyList<Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>> profileData, IReadOnlyList<int> skipedIndexes)
        {
            var system0 = new List<double>();
            var duration = new List<double>();
            var system1 = new List<double>();
            for (var i = 0; i < profileData.Count; i++)
            {
                if (skipedIndexes.Contains(i))
                {
                    continue;
                }

                system0.Add(profileData[i].Item1.Value);
                duration.Add(profileData[i].Item2.Value);
                system1.Add(profileData[i].Item3.Value);
            }

            // Each of the three rows is added and filled on its own, so a rejected row doesn't
            // stop the others.
            if (AddGroupRow(secondaryUserMemory, group, rowsCollection[0]))
            {
                rowsCollection[0].Data = new MotorMemoryTypeDouble(system0.ToArray());
            }

            if (AddGroupRow(secondaryUserMemory, group, rowsCollection[1]))
            {
                rowsCollection[1].Data = new MotorMemoryTypeDouble(duration.ToArray());
            }

            if (AddGroupRow(secondaryUserMemory, group, rowsCollection[2]))
            {
                rowsCollection[2].Data = new MotorMemoryTypeDouble(system1.ToArray());
            }
        }

        /// <summary>
        /// Type-6 overload with the same steps as the type-4 version. The compiler picks between
        /// the two by the static memory type, so any change to one needs to be mirrored in the
        /// other.
        /// </summary>
        private void LoadProfileGroupData(SecondaryUserMemoryType6 secondaryUserMemory, MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group, IReadOnlyList<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> rowsCollection, IReadOnlyList<Tuple<KeyValuePair<string, uint>, KeyValuePair<string, uint>, KeyValuePair<string, uint>>> profileData, IReadOnlyList<int> skipedIndexes)
        {
            var system0 = new List<double>();
            var duration = new List<double>();
            var system1 = new List<double>();
            for (var i = 0; i < profileData.Count; i++)
            {
                if (skipedIndexes.Contains(i))
                {
                    continue;
                }

                system0.Add(profileData[i].Item1.Value);
                duration.Add(profileData[i].Item2.Value);
                system1.Add(profileData[i].Item3.Value);
            }

            if (AddGroupRow(secondaryUserMemory, group, rowsCollection[0]))
            {
                rowsCollection[0].Data = new MotorMemoryTypeDouble(system0.ToArray());
            }

            if (AddGroupRow(secondaryUserMemory, group, rowsCollection[1]))
            {
                rowsCollection[1].Data = new MotorMemoryTypeDouble(duration.ToArray());
            }

            if (AddGroupRow(secondaryUserMemory, group, rowsCollection[2]))
            {
                rowsCollection[2].Data = new MotorMemoryTypeDouble(system1.ToArray());
            }
        }

        /// <summary>
        /// Appends a derived row to sourceData, not to rowsCollection. Each element is row 0
        /// divided by row 1 at the same index, rounded to two decimals. For example, 7 and 3 give
        /// 2.33. A zero divisor leaves 0 in place of a division. The length comes from row 0, so
        /// row 1 must have at least as many elements.
        /// </summary>
        private void AddCalculatedRow(IList<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> rowsCollection, ICollection<MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>> sourceData, string rowGroup, string rowHeader, DataPresentationType presentationType)
        {
            // The casts to object[] need Data.Value to be an object array at run time; otherwise
            // they throw InvalidCastException. The result starts at all zeros, which is what
            // divide-by-zero slots keep.
            double[] rowValue = Enumerable.Repeat(0.0, ((object[]) rowsCollection[0].Data.Value).Length).ToArray();
            for (var i = 0; i < ((object[]) rowsCollection[0].Data.Value).Length; ++i)
            {
                if (Convert.ToUInt32(rowsCollection[1].Data[i]) != 0)
                {
                    // Math.Round with two arguments rounds midpoints to even, so a value exactly
                    // halfway between two hundredths goes to the even one.
                    rowValue[i] = Math.Round(Convert.ToDouble(rowsCollection[0].Data[i]) / (uint)rowsCollection[1].Data[i], 2);
                }
            }

            sourceData.Add(new MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType>
            {
                PresentationType = presentationType,
                Header = rowHeader,
                RowGroup = rowGroup,
                Data = new MotorMemoryTypeDouble(rowValue)
            });
        }

        /// <inheritdoc />
        /// <summary>
        /// Get the diagnostic grid view
        /// </summary>
        protected override MotorMemoryDiagnosticGridDataCollection<IMotorMemoryDiagnosticDataType> GetDiagnosticInfo(SecondaryUserMemory secondaryUserMemory)
        {
            // The totals groups are built from the base memory and come first. The order of the
            // AddGroupIfValid calls after them sets the order in which the groups go into the
            // collection.
            var diagnosticGroupingCollection = new MotorMemoryDiagnosticGridDataCollection<IMotorMemoryDiagnosticDataType> { CollectionName = "Diagnostic Info / Charts" };

            // Totals group
            AddGroupIfValid(GetTotalsDataGroup(secondaryUserMemory), diagnosticGroupingCollection);

            // Additional totals group
            AddGroupIfValid(GetAdditionalTotalsGroup<ULFaultDecoder>(secondaryUserMemory), diagnosticGroupingCollection);

            SecondaryUserMemoryType4 secondary4 = null;
            SecondaryUserMemoryType6 secondary6 = null;
            // Only type 4 goes to the type-4 builders. Any other BlakBoxType, such as 5, is
            // treated as type 6. The as casts give null when the runtime type doesn't match, and
            // that null is what the builders then receive.
            if (secondaryUserMemory.BlakBoxType == 4)
            {
                secondary4 = secondaryUserMemory as SecondaryUserMemoryType4;
                // The fault, packet, NFC-read and shutdown-counter groups are added only when the
                // licence is for internal use. External users get the remaining groups in the same
                // relative order.
                if (LicenseProvider.IsInternalUse)
                {
                    AddGroupIfValid(GetULFaultsGroup(secondary4), diagnosticGroupingCollection);
                    AddGroupIfValid(GetOOPAndBadPackets(secondary4), diagnosticGroupingCollection);
                    AddGroupIfValid(GetNFCReadsGroup(secondary4), diagnosticGroupingCollection);
                    AddGroupIfValid(GetShutdownEventCountersGroup(secondary4), diagnosticGroupingCollection);                   
                }
                AddGroupIfValid(GetRunProfileGroup(secondary4), diagnosticGroupingCollection);
                AddGroupIfValid(GetSystemTrendGroup(secondary4), diagnosticGroupingCollection);
                AddGroupIfValid(GetStartRetriesGroup(secondary4), diagnosticGroupingCollection);
                AddGroupIfValid(GetLineVoltages(secondary4), diagnosticGroupingCollection);
                // Operating points at fault shutdown are also internal-only. The check sits
                // between the voltage groups and the deviation groups so that the internal order
                // is kept.
                if (LicenseProvider.IsInternalUse)
                {
                    AddGroupIfValid(GetOperatingPointsAtFaultsShutdown(secondary4), diagnosticGroupingCollection);
                }
                AddGroupIfValid(GetStandardDeviationData(secondary4), diagnosticGroupingCollection);
                AddGroupIfValid(GetVoltageAndTemperatureData(secondary4), diagnosticGroupingCollection);
            }
            else
            {
                // This branch repeats the type-4 sequence with the type-6 overloads, so both
                // memory types produce the same group layout.
                secondary6 = secondaryUserMemory as SecondaryUserMemoryType6;
                if (LicenseProvider.IsInternalUse)
                {
                    AddGroupIfValid(GetULFaultsGroup(secondary6), diagnosticGroupingCollection);
                    AddGroupIfValid(GetOOPAndBadPackets(secondary6), diagnosticGroupingCollection);
                    AddGroupIfValid(GetNFCReadsGroup(secondary6), diagnosticGroupingCollection);
                    AddGroupIfValid(GetShutdownEventCountersGroup(secondary6), diagnosticGroupingCollection);
                }
                AddGroupIfValid(GetRunProfileGroup(secondary6), diagnosticGroupingCollection);
                AddGroupIfValid(GetSystemTrendGroup(secondary6), diagnosticGroupingCollection);
                AddGroupIfValid(GetStartRetriesGroup(secondary6), diagnosticGroupingCollection);
                AddGroupIfValid(GetLineVoltages(secondary6), diagnosticGroupingCollection);
                if (LicenseProvider.IsInternalUse)
                {
                    AddGroupIfValid(GetOperatingPointsAtFaultsShutdown(secondary6), diagnosticGroupingCollection);
                }

                AddGroupIfValid(GetStandardDeviationData(secondary6), diagnosticGroupingCollection);
                AddGroupIfValid(GetVoltageAndTemperatureData(secondary6), diagnosticGroupingCollection);
            }

            // The collection is returned even when no group was added to it.
            return diagnosticGroupingCollection;
        }
    }
}
