/*
 * Holds one nullable duty cycle and RPM pair for the program analysis chart.
 */
namespace DorsaTra.Motors.MPT51.ViewModels.DevUnit
{
   public class ProgramAnalysisChartData
   {
      public double? DutyCycle { get; set; }
      public double? RPM { get; set; }
   }
}
