/*
 * Picks the chart annotation style for each grid line from the MonitorHint behind it. Start,
 * minute, mark and rate-changed labels each map to the descriptor set on the matching property. A
 * context that is not a MonitorHint gets the mark style, and any other label type falls back to
 * the base selector.
 */
using Telerik.Windows.Controls.ChartView;
using DorsaTra.Motors.Outdoor460.ViewModels.DevUnit;

using DorsaTra.Shared.UIControls.PerformanceChartControl.Enum;

namespace DorsaTra.Motors.Outdoor460.StyleSelectors
{
    public class PerformanceChartAnnotationDescriptorSelector : ChartAnnotationDescriptorSelector
    {
        public ChartAnnotationDescriptor StartGridLineAnnotationDescriptor { get; set; }

        public ChartAnnotationDescriptor MinuteGridLineAnnotationDescriptor { get; set; }

        public ChartAnnotationDescriptor MarkGridLineAnnotationDescriptor { get; set; }

        public ChartAnnotationDescriptor RateChangedGridLineAnnotationDescriptor { get; set; }

        public override ChartAnnotationDescriptor SelectDescriptor(ChartAnnotationsProvider provider, object context)
        {
            MonitorHint monitorHint = context as MonitorHint;

            if (monitorHint == null)
            {
                return MarkGridLineAnnotationDescriptor;
            }

            if (monitorHint.ChartLabelType == ChartLabelType.Start)
            {
                return StartGridLineAnnotationDescriptor;
            }

            if (monitorHint.ChartLabelType == ChartLabelType.Minute)
            {
                return MinuteGridLineAnnotationDescriptor;
            }

            if (monitorHint.ChartLabelType == ChartLabelType.Mark)
            {
                return MarkGridLineAnnotationDescriptor;
            }

            if (monitorHint.ChartLabelType == ChartLabelType.RateChanged)
            {
                return RateChangedGridLineAnnotationDescriptor;
            }

            // This is reached only for a label type outside the four handled values.
            return base.SelectDescriptor(provider, context);
        }
    }
}
