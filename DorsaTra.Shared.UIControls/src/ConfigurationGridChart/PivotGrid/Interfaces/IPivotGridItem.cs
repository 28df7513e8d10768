/*
 * Contract for pivot grid entries: a display name, a chart name, a background color string and an
 * enabled flag.
 */
using System.Windows;

namespace DorsaTra.Shared.UIControls.ConfigurationGridChart.PivotGrid.Interfaces
{
    public interface IPivotGridItem
    {
        string DisplayName { get; set; }
        string ChartName { get; set; }

        string BackgroundColor { get; set; }

        bool IsEnabled { get; set; }
    }
}
