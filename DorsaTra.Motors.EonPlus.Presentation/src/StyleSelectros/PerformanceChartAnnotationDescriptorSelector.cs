/*
 * PerformanceChartAnnotationDescriptorSelector picks one of four grid-line descriptors for a chart
 * annotation. The choice depends on the ChartLabelType of the MonitorHint it is given, and the
 * descriptors are set as properties, typically in XAML.
 */
using Telerik.Windows.Controls.ChartView;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Enum;
using DorsaTra.Motors.EonPlus.Presentation.ViewModels.DevUnit;

namespace DorsaTra.Motors.EonPlus.Presentation.StyleSelectros
{
    public class PerformanceChartAnnotationDescriptorSelector : ChartAnnotationDescriptorSelector
    {
        public ChartAnnotationDescriptor StartGridLineAnnotationDescriptor { get; set; }
        public ChartAnnotationDescriptor MinuteGridLineAnnotationDescriptor { get; set; }
        public ChartAnnotationDescriptor MarkGridLineAnnotationDescriptor { get; set; }
        public ChartAnnotationDescriptor RateChangedGridLineAnnotationDescriptor { get; set; }

        public override ChartAnnotationDescriptor SelectDescriptor(ChartAnnotationsProvider provider, object context)
        {
            // A null context, or one that is not a MonitorHint, gets the Mark style.
            var hint = context as MonitorHint;
            if (hint == null)
                 return MarkGridLineAnnotationDescriptor;

            if (hint.ChartLabelType == ChartLabelType.Start)
                return StartGridLineAnnotationDescriptor;

            if (hint.ChartLabelType == ChartLabelType.Minute)
                return MinuteGridLineAnnotationDescriptor;

            if (hint.ChartLabelType == ChartLabelType.Mark)
                return MarkGridLineAnnotationDescriptor;

            if (hint.ChartLabelType == ChartLabelType.RateChanged)
                return RateChangedGridLineAnnotationDescriptor;

            // Any ChartLabelType value other than the four checked above falls back to the base
            // selector's choice.
            return base.SelectDescriptor(provider, context);
        }
    }
}
