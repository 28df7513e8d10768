/*
 * Plain string fields for a motor program report, with horsepower, voltage, mode, rotation and
 * output type already held as text for display.
 */
namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.Reports
{
    public class ReportModel
    {
        public string ReportTitle { get; set; }
        public string ReportHeader { get; set; }
        public string Date { get; set; }
        public string DateTime { get; set; }
        public string HorsePower { get; set; }
        public string Voltage { get; set; }
        public string Mode { get; set; }
        public string DirectionOfRotation { get; set; }
        public string OutputType { get; set; }
    }
}
