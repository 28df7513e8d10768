/*
 * Converts a diagnostic grid group into what the report screen shows: a flat DataView table and
 * chart series. The table path checks that every row's data width matches the column names, then
 * lays rows out under optional group header rows, with extra key and value rows at the end. The
 * chart paths first use IsChartSupport to reject groups with no bar, line or point row. They then
 * expand each row into one series per chart flag it carries, with one item per column name, filled
 * through DiagnosticDataHelper.GetCellValue with 0 as the default.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using DorsaTra.Modules.BlakBoxReport.Presentation.Models;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;

namespace DorsaTra.Modules.BlakBoxReport.Presentation.Helpers
{
    public static class ChartHelper
    {
        /// <summary>
        /// Returns null when the input is null, when row widths disagree with the column names, or
        /// when no row carries the Chart flag.
        /// </summary>
        public static System.Data.DataView GetDiagnosticDataView(MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> diagnosticInfo)
        {
            if (diagnosticInfo == null || diagnosticInfo.Rows.Count == 0)
                return null;

            // Every row's object array must have exactly ColumnNames.Count entries, so the minimum
            // and the maximum width must both equal it; with 3 column names and rows of widths 3
            // and 4, the maximum 4 fails and the method returns null.
            if (diagnosticInfo.ColumnNames.Count != diagnosticInfo.Rows.Min(row => row.Data.Value.Length)
                || diagnosticInfo.ColumnNames.Count != diagnosticInfo.Rows.Max(row => row.Data.Value.Length))
                return null;

            // Only rows flagged Chart reach the table; the width check above still covers every
            // row.
            var rows = diagnosticInfo.Rows.Where(row => row.PresentationType.HasFlag(DataPresentationType.Chart)).ToList();
            if (rows.Count == 0)
                return null;

            // One non-empty RowGroup on any row adds the Group column to the whole table, so every
            // row shifts one column right.
            bool hasGrouping = rows.Any(row => !string.IsNullOrEmpty(row.RowGroup));

            System.Data.DataTable dataTable = new System.Data.DataTable();
            
            if (hasGrouping)
            {
                System.Data.DataColumn groupColumn = new System.Data.DataColumn("Group");
                dataTable.Columns.Add(groupColumn);
            }

            System.Data.DataColumn paramColumn = new System.Data.DataColumn("Parameter");
            dataTable.Columns.Add(paramColumn);

            diagnosticInfo.ColumnNames.ToList().ForEach(column =>
            {
                System.Data.DataColumn dataColumn = new System.Data.DataColumn(column);
                dataTable.Columns.Add(dataColumn);
            });

            // Total width is the column names plus Parameter, plus Group when grouping; with 3
            // names and grouping this is 5.
            var rowValuesLength = dataTable.Columns.Count;

            // GroupBy keeps groups in order of first appearance, and rows with a null RowGroup
            // share one group.
            rows.GroupBy(row => row.RowGroup).ToList().ForEach(group =>
            {
                // Seed is the index of the first data cell, one past the Parameter cell: 1 without
                // grouping, 2 with it, because Group takes index 0.
                int seed = 1;

                if (hasGrouping)
                {
                    var groupHeaderRow = dataTable.NewRow();
                    var groupHeaderValues = new object[rowValuesLength];
                    
                    // The group header row carries only the group name in the Group column; every
                    // other cell stays null.
                    groupHeaderValues[0] = group.Key;
                    groupHeaderRow.ItemArray = groupHeaderValues;

                    dataTable.Rows.Add(groupHeaderRow);

                    seed++;
                }
                
                group.ToList().ForEach(row =>
                {
                    var dataRow = dataTable.NewRow();
                    var rowValues = new object[rowValuesLength];

                    // With grouping and 3 columns, the header goes to index 1 and the data to
                    // indexes 2 to 4; without grouping they go to 0 and 1 to 3.
                    rowValues[seed - 1] = row.Header; 
                    for (int i = 0; i < row.Data.Value.Length; i++)
                    {
                        rowValues[i + seed] = row.Data[i];
                    }
                    dataRow.ItemArray = rowValues;
                        
                    dataTable.Rows.Add(dataRow);
                });
            });

            // Extra key and value pairs go after all data rows, preceded by one blank row that
            // separates them.
            if (diagnosticInfo.ExtraData != null && diagnosticInfo.ExtraData.Count > 0)
            {
                System.Data.DataRow boxIDRow = dataTable.NewRow();
                dataTable.Rows.Add(boxIDRow);
                diagnosticInfo.ExtraData.ToList().ForEach(extraData => {

                    var rowValues = new object[rowValuesLength];  
                        
                    // Key and value always take the first two cells, whatever those columns are:
                    // Group and Parameter when grouping, otherwise Parameter and the first data
                    // column.
                    rowValues[0] = extraData.Key; 
                    rowValues[1] = extraData.Value; 

                    var dataRow = dataTable.NewRow();
                    dataRow.ItemArray = rowValues;
                            
                    dataTable.Rows.Add(dataRow);
                });
            }

            return dataTable.AsDataView();
        }

        /// <summary>
        /// Builds a flat list of series, one per chart type per row, each labelled with the row's
        /// RowGroup; returns an empty collection when charts are not supported.
        /// </summary>
        public static ObservableCollection<ChartSeriesEntity> GetChartSerieses(MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> diagnosticDetails)
        {
            var chartSerieses = new ObservableCollection<ChartSeriesEntity>();

            if (diagnosticDetails == null || !IsChartSupport(diagnosticDetails))
                return chartSerieses;

            foreach (var row in diagnosticDetails.Rows)
            {
                // A row flagged both Bar and Line yields two series with the same items; a row
                // without chart flags yields none.
                var supportedTypes = GetSupportedChartTypes(row.PresentationType);
                foreach (var chartType in supportedTypes)
                {
                    var chartSeries = new ChartSeriesEntity { Header = row.RowGroup, SeriesType = chartType };

                    // Items follow ColumnNames, and a row shorter than the column list gets 0 for
                    // the missing cells.
                    for (int index = 0; index < diagnosticDetails.ColumnNames.Count; index++)
                    {
                        chartSeries.Items.Add(new ChartSeriesDataItem
                                                  {
                                                      Category = diagnosticDetails.ColumnNames[index],
                                                      Value = DiagnosticDataHelper.GetCellValue(row, index, 0)
                                                  });
                    }

                    chartSerieses.Add(chartSeries);
                }
            }

            return chartSerieses;
        }

        /// <summary>
        /// True when there is at least one row and any row carries Bar, Line or Point; the Chart
        /// flag alone does not count.
        /// </summary>
        public static bool IsChartSupport(MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> diagnosticDetails)
        {
            if (diagnosticDetails == null)
                return false;

            if (diagnosticDetails.Rows.Count < 1)
                return false;

            var chartSupport = diagnosticDetails.Rows.Any(row =>
                                                          row.PresentationType.HasFlag(DataPresentationType.Bar) ||
                                                          row.PresentationType.HasFlag(DataPresentationType.Line) ||
                                                          row.PresentationType.HasFlag(DataPresentationType.Point));
            return chartSupport;
        }

        /// <summary>
        /// Returns the chart flags present in the value, always in the order Bar, Line, Point, so a
        /// combined value gives several entries.
        /// </summary>
        public static List<DataPresentationType> GetSupportedChartTypes(DataPresentationType type)
        {
            var supportedTypes = new List<DataPresentationType>();

            if (type.HasFlag(DataPresentationType.Bar))
                supportedTypes.Add(DataPresentationType.Bar);

            if (type.HasFlag(DataPresentationType.Line))
                supportedTypes.Add(DataPresentationType.Line);

            if (type.HasFlag(DataPresentationType.Point))
                supportedTypes.Add(DataPresentationType.Point);

            return supportedTypes;
        }

        /// <summary>
        /// Builds one chart group per distinct row Header, each holding the series of all rows
        /// sharing that header, in the same way as GetChartSerieses.
        /// </summary>
        public static List<ChartSeriesGroup> GetChartSeriesGroups(MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> diagnosticDetails)
        {
            var chartSeriesGroups = new List<ChartSeriesGroup>();

            if (diagnosticDetails == null || !IsChartSupport(diagnosticDetails))
                return chartSeriesGroups;

            GetChartGroupNames(diagnosticDetails);

            var groupedDiagnosticDetails =
                from diagnosticRow in diagnosticDetails.Rows
                group diagnosticRow by diagnosticRow.Header;

            foreach (var diagnosticRowGroup in groupedDiagnosticDetails)
            {
                ChartSeriesGroup seriesGroup = new ChartSeriesGroup();
                seriesGroup.Header = diagnosticRowGroup.Key;
                // The Y axis title comes from the first row in the group, so rows sharing a header
                // are expected to share a unit.
                seriesGroup.YAxisTitle = diagnosticRowGroup.First().Unit;
                // Every group uses the same X axis title, the category name of the columns.
                seriesGroup.XAxisTitle = diagnosticDetails.ColumnsCategoryName;

                foreach (var row in diagnosticRowGroup)
                {
                    var supportedTypes = GetSupportedChartTypes(row.PresentationType);
                    foreach (var chartType in supportedTypes)
                    {
                        var chartSeries = new ChartSeriesEntity { Header = row.RowGroup, SeriesType = chartType };

                        for (int index = 0; index < diagnosticDetails.ColumnNames.Count; index++)
                        {
                            chartSeries.Items.Add(new ChartSeriesDataItem
                            {
                                Category = diagnosticDetails.ColumnNames[index],
                                Value = DiagnosticDataHelper.GetCellValue(row, index, 0)
                            });
                        }

                        seriesGroup.SeriesList.Add(chartSeries);
                    }
                }
                chartSeriesGroups.Add(seriesGroup);
            }

            return chartSeriesGroups;
        }

        /// <summary>
        /// Returns the distinct Headers of rows carrying a chart flag, in order of first
        /// appearance.
        /// </summary>
        public static List<string> GetChartGroupNames(MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> diagnosticDetails)
        {
            return new List<string>(diagnosticDetails.Rows.Where(row => IsChartType(row.PresentationType)).GroupBy(row => row.Header).Select(group => group.Key));
        }

        /// <summary>
        /// True when the value has at least one of the Bar, Line or Point flags.
        /// </summary>
        public static bool IsChartType(DataPresentationType presentationType)
        {
            return GetSupportedChartTypes(presentationType).Count > 0;
        }
    }
}
