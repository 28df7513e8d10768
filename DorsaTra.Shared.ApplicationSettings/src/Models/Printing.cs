/*
 * Holds the label printing preferences, each a same-named entry in Settings.Default. The setters
 * change memory only and do not save.
 */
namespace DorsaTra.Shared.ApplicationSettings.Models
{
    #region Using Statements
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Properties;
    #endregion

    public class Printing : IPrinting
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets the name of the label printer.
        /// </summary>
        public string LabelPrinter
        {
            get { return Settings.Default.LabelPrinter; }
            set { Settings.Default.LabelPrinter = value; }
        }

        /// <summary>
        /// Gets or sets the horizontal label shift in tenths of a millimeter.
        /// </summary>
        public int PrintLabelHorizontalShift
        {
            get { return Settings.Default.PrintLabelHorizontalShift; }
            set { Settings.Default.PrintLabelHorizontalShift = value; }
        }

        /// <summary>
        /// Gets or sets the vertical label shift in tenths of a millimeter.
        /// </summary>
        public int PrintLabelVerticalShift
        {
            get { return Settings.Default.PrintLabelVerticalShift; }
            set { Settings.Default.PrintLabelVerticalShift = value; }
        }

        /// <summary>
        /// Gets or sets the label size and type used for printing.
        /// </summary>
        public int PrintLabelType
        {
            get { return Settings.Default.PrintLabelType; }
            set { Settings.Default.PrintLabelType = value; }
        }

        /// <summary>
        /// Gets or sets the file that labels are printed to.
        /// </summary>
        public string PrintToFileFilename
        {
            get { return Settings.Default.PrintToFileFilename; }
            set { Settings.Default.PrintToFileFilename = value; }
        }
        #endregion
    }
}
