/*
 * Builds a scatter series for each data item and binds the series' Visibility two-way to that
 * item's IsVisible property, so flipping the flag shows or hides the plotted line and changing
 * Visibility writes back to the item.
 */
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls.ChartView;

namespace DorsaTra.Modules.BlakBoxReport.Presentation.UserControls.DynamicSeriesChart
{
    public class DynamicScatterSeriesDescriptor : ScatterSeriesDescriptor
    {
        protected override ChartSeries CreateInstanceCore(object context)
        {
            ChartSeries series = base.CreateInstanceCore(context);
            Binding binding = new Binding();
            // The binding source is the data item itself, so each series follows only its own
            // item's flag.
            binding.Source = context;
            binding.Path = new System.Windows.PropertyPath("IsVisible");
            binding.Mode = BindingMode.TwoWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // True maps to Visible and false maps to Collapsed.
            binding.Converter = new BooleanToVisibilityConverter();
            series.SetBinding(ChartSeries.VisibilityProperty, binding);
            return series;
        }
    }
}
