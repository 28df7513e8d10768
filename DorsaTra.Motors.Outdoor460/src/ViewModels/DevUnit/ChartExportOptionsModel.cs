/*
 * Holds chart export choices: whether to output an image, whether to show the legend and the date
 * and time, and printing notes.
 */
namespace DorsaTra.Motors.Outdoor460.ViewModels.DevUnit
{
    public class ChartExportOptionsModel
    {
        #region Public Properties

        public bool AllowImageOutput { get; set; }

        public bool ShowLegend { get; set; }

        public bool ShowDateTime { get; set; }

        public string PrintingNotes { get; set; }

        #endregion
    }
}
