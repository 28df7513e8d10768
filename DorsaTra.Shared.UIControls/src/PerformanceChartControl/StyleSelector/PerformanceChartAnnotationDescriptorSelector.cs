/*
 * Chooses the annotation descriptor for each chart hint by its ChartLabelType. Start/stop, minute,
 * mark and rate-changed each map to their own settable descriptor property. A context that is not
 * a MonitorHint gives a null label type and goes to the base selector, as does any other label
 * type.
 */
using Telerik.Windows.Controls.ChartView;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Enum;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Models;

namespace DorsaTra.Shared.UIControls.PerformanceChartControl.StyleSelector
{
    public class PerformanceChartAnnotationDescriptorSelector : ChartAnnotationDescriptorSelector
    {
        public ChartAnnotationDescriptor StartGridLineAnnotationDescriptor { get; set; }
        public ChartAnnotationDescriptor MinuteGridLineAnnotationDescriptor { get; set; }
        public ChartAnnotationDescriptor MarkGridLineAnnotationDescriptor { get; set; }
        public ChartAnnotationDescriptor RateChangedGridLineAnnotationDescriptor { get; set; }

        public override ChartAnnotationDescriptor SelectDescriptor(ChartAnnotationsProvider provider, object context)
        {
            // A matched case whose descriptor property was never set returns null instead of
            // falling back to the base selector.
            switch ((context as MonitorHint)?.ChartLabelType)
            {
                case ChartLabelType.StartStop:
                    return StartGridLineAnnotationDescriptor;
                case ChartLabelType.Minute:
                    return MinuteGridLineAnnotationDescriptor;
                case ChartLabelType.Mark:
                    return MarkGridLineAnnotationDescriptor;
                case ChartLabelType.RateChanged:
                    return RateChangedGridLineAnnotationDescriptor;
                default:
                    return base.SelectDescriptor(provider, context);
            }
        }
    }
}
