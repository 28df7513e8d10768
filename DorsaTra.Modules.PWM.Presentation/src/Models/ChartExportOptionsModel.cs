/*
 * Holds the chart export choices: image output, legend, timestamp and free-text printing notes.
 */
namespace DorsaTra.Modules.PWM.Presentation.Models
{
    public class ChartExportOptionsModel
    {
        public bool AllowImageOutput { get; set; }

        public bool ShowLegend { get; set; }

        public bool ShowDateTime { get; set; }

        public string PrintingNotes { get; set; }
    }
}
