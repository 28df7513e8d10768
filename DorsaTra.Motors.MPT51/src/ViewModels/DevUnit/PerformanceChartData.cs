/*
 * Holds one sample of the performance chart: the elapsed time and the speed, torque and duty cycle
 * readings, each nullable so a sample can carry some readings and not others.
 */
using System;

namespace DorsaTra.Motors.MPT51.ViewModels.DevUnit
{
   /// <summary>
   /// Represents the performance chart points for for the development unit.
   /// </summary>
   public class PerformanceChartData
   {
      /// <summary>
      /// The time the data point represents.
      /// </summary>
      public TimeSpan Time { get; set; }
      
      /// <summary>
      /// The speed data in rpms.
      /// </summary>
      public double? Speed { get; set; }
      
      /// <summary>
      /// The torque data in oz-ft.
      /// </summary>
      public double? Torque { get; set; }
      
      /// <summary>
      /// The duty cycle data.
      /// </summary>
      public double? DutyCycle { get; set; }
      
      public void Reset()
      {

      }
   }
}
