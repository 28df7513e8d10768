/*
 * Holds one performance chart sample: the elapsed time plus speed, torque and duty-cycle readings,
 * each nullable so a sample can leave a reading empty.
 */
using System;

using Prism.Mvvm;

namespace DorsaTra.Motors.Outdoor460.ViewModels.DevUnit
{
    public class PerformanceChartData
    {
        public TimeSpan Time { get; set; }
        public double? Speed { get; set; }
        public double?  Torque { get; set; }
        public double? DutyCycle { get; set; }

        public void Reset()
        {
        }
    }
}
