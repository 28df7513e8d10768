/*
 * Pairs one chart point with its label text and label type, so the annotation descriptor selector
 * can choose a grid line style for it.
 */
using DorsaTra.Shared.UIControls.PerformanceChartControl.Enum;

namespace DorsaTra.Motors.MPT51.ViewModels.DevUnit
{
   /// <summary>
   /// A simple class to hold data on a hit in the DevUnit Monitor Chart.
   /// </summary>
   public class MonitorHint
   {
      public PerformanceChartData PerformanceChartData { get; set; }

      /// <summary>
      /// The value for the chart value.
      /// </summary>
      public string LabelValue { get; set; }

      public ChartLabelType ChartLabelType { get; set; }
   }
}
