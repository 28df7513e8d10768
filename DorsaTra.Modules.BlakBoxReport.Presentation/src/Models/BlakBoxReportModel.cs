/*
 * Data of the printable BlaKBox report (BlakBoxReportViewModel fills it from the pager's current
 * record; the report's ObjectDataSource hands it to GetReportModel): the motor serial number, the
 * first group's table, one details table per diagnostic group and a list of name/value pairs.
 */
using System.Collections.Generic;
using System.Data;

namespace DorsaTra.Modules.BlakBoxReport.Presentation.Models
{
    public class BlakBoxReportModel
    {
        public string Serial { get; set; }

        public DataView DataView { get; set; }

        public List<BoxValues> lstBoxValue { get; set; }

        public List<BlackBoxDetailsTable> DiagnosticDetailsList { get; set; } = new List<BlackBoxDetailsTable>();

        /// <summary>
        /// Data member the report's ObjectDataSource calls with the model passed as its
        /// "blakBoxReportModel" parameter; the report binds to the returned single-item list.
        /// </summary>
        public static List<BlakBoxReportModel> GetReportModel(BlakBoxReportModel blakBoxReportModel)
        {
            return new List<BlakBoxReportModel> { blakBoxReportModel };
        }
    }

    /// <summary>
    /// One name/value line of the report.
    /// </summary>
    public class BoxValues
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// One diagnostic group of the report: its table, header and chart data.
    /// </summary>
    public class BlackBoxDetailsTable
    {
        public DataView BlackBoxDetails { get; set; }

        public string GroupHeaderName { get; set; }

        public bool HasCharts { get; set; }

        public List<ChartSeriesEntity> ChartSerieses { get; set; }

        public string ColumnsCategoryName { get; set; }

        public List<ChartSeriesGroup> ChartSeriesGroups { get; set; }
    }
}
