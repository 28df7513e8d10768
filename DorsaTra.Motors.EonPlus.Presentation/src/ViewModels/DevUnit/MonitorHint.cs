/*
 * MonitorHint pairs one performance sample (time, speed, torque, duty cycle) with a label text and
 * a label kind that the annotation selector uses to pick a grid-line style.
 */
using System;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Enum;

namespace DorsaTra.Motors.EonPlus.Presentation.ViewModels.DevUnit
{
    /// <summary>
    /// The ChartLabelType value decides which grid-line descriptor
    /// PerformanceChartAnnotationDescriptorSelector returns for this hint.
    /// </summary>
    public class MonitorHint
    {
        public PerformanceChartData PerformanceChartData { get; set; }
        public string LabelValue { get; set; }
        public ChartLabelType ChartLabelType { get; set; }
    }

    public class PerformanceChartData
    {
        public TimeSpan Time { get; set; }
        public double? Speed { get; set; }
        public double? Torque { get; set; }
        public double? DutyCycle { get; set; }

        public void Reset()
        {
        }
    }
}
