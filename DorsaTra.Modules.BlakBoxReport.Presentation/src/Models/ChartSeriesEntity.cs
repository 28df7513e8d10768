/*
 * One chart series of a BlaKBox diagnostic group (ChartHelper, DiagnosticInfoDetailsViewModel): its
 * header (the row group), its chart kind (Bar, Line or Point) and one item per column.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;

namespace DorsaTra.Modules.BlakBoxReport.Presentation.Models
{
    public class ChartSeriesEntity
    {
        public string Header { get; set; }

        public DataPresentationType SeriesType { get; set; }

        public ObservableCollection<ChartSeriesDataItem> Items { get; } = new ObservableCollection<ChartSeriesDataItem>();
    }

    /// <summary>
    /// One point of a series: the column name as category and the cell value.
    /// </summary>
    public class ChartSeriesDataItem
    {
        public string Category { get; set; }

        public object Value { get; set; }
    }

    /// <summary>
    /// The series of the rows sharing one header, drawn in one chart with the given axis titles.
    /// </summary>
    public class ChartSeriesGroup
    {
        public string Header { get; set; }

        public string XAxisTitle { get; set; }

        public string YAxisTitle { get; set; }

        public List<ChartSeriesEntity> SeriesList { get; } = new List<ChartSeriesEntity>();
    }
}
