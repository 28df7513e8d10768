/*
 * One point of the program analysis chart: an optional duty cycle paired with an optional RPM.
 */
namespace DorsaTra.Motors.Outdoor460.ViewModels.DevUnit
{
    public class ProgramAnalysisChartData
    {
        public double? DutyCycle { get; set; }
        public double? RPM { get; set; }
    }
}
