/*
 * Pairs a chart sample with label text and a ChartLabelType, which selects the grid-line
 * annotation style.
 */
using DorsaTra.Shared.UIControls.PerformanceChartControl.Enum;

namespace DorsaTra.Motors.Outdoor460.ViewModels.DevUnit
{
    public class MonitorHint
    {
        public PerformanceChartData PerformanceChartData { get; set; }
        public string LabelValue { get; set; }
        public ChartLabelType ChartLabelType { get; set; }
    }
}
