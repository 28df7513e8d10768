/*
 * Picks the chart annotation descriptor for a chart label from its MonitorHint, so start, minute,
 * mark and rate-changed grid lines each get their own descriptor. The four descriptors are plain
 * properties set from outside the class, and one left unset yields null.
 */
using DorsaTra.Motors.MPT51.ViewModels.DevUnit;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Enum;
using Telerik.Windows.Controls.ChartView;

namespace DorsaTra.Motors.MPT51.StyleSelectors
{
   public class PerformanceChartAnnotationDescriptorSelector : ChartAnnotationDescriptorSelector
   {
      /// <summary>
      /// The descriptor used for start grid lines.
      /// </summary>
      public ChartAnnotationDescriptor StartGridLineAnnotationDescriptor { get; set; }

      /// <summary>
      /// The descriptor used for minute grid lines.
      /// </summary>
      public ChartAnnotationDescriptor MinuteGridLineAnnotationDescriptor { get; set; }

      /// <summary>
      /// The descriptor used for mark grid lines.
      /// </summary>
      public ChartAnnotationDescriptor MarkGridLineAnnotationDescriptor { get; set; }

      /// <summary>
      /// The descriptor used for rate changed grid lines.
      /// </summary>
      public ChartAnnotationDescriptor RateChangedGridLineAnnotationDescriptor { get; set; }

      /// <summary>
      /// Selects a chart annotation descriptor.
      /// </summary>
      /// <param name="provider">Chart annotation provider.</param>
      /// <param name="context">Annotation context.</param>
      /// <returns>Selected descriptor.</returns>
      public override ChartAnnotationDescriptor SelectDescriptor(ChartAnnotationsProvider provider, object context)
      {
         // Any context that is not a MonitorHint, null included, gets the mark descriptor.
         MonitorHint monitorHint = context as MonitorHint;

         if (monitorHint == null)
            return MarkGridLineAnnotationDescriptor;

         if (monitorHint.ChartLabelType == ChartLabelType.Start)
         {
            return StartGridLineAnnotationDescriptor;
         }
         else if (monitorHint.ChartLabelType == ChartLabelType.Minute)
         {
            return MinuteGridLineAnnotationDescriptor;
         }
         else if (monitorHint.ChartLabelType == ChartLabelType.Mark)
         {
            return MarkGridLineAnnotationDescriptor;
         }
         else if (monitorHint.ChartLabelType == ChartLabelType.RateChanged)
         {
            return RateChangedGridLineAnnotationDescriptor;
         }

         // Label types outside the four above fall back to the base selector.
         return base.SelectDescriptor(provider, context);
      }
   }
}
