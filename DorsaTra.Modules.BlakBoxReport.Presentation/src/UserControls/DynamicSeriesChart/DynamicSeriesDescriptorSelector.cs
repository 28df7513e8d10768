/*
 * Picks which series descriptor the chart uses for each data item, from two descriptors set
 * through public properties.
 */
using Telerik.Windows.Controls.ChartView;

namespace DorsaTra.Modules.BlakBoxReport.Presentation.UserControls.DynamicSeriesChart
{
    public class DynamicSeriesDescriptorSelector : ChartSeriesDescriptorSelector
    {
        public ChartSeriesDescriptor CategoricalDescriptor { get; set; }

        public ChartSeriesDescriptor ScatterDescriptor { get; set; }

        public override ChartSeriesDescriptor SelectDescriptor(ChartSeriesProvider provider, object context)
        {
            // Every item gets CategoricalDescriptor, whatever the provider or context, and gets
            // null if that property is unset.
            return CategoricalDescriptor;
        }
    }
}
