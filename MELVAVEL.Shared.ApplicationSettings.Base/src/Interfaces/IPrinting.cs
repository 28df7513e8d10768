/*
 * Declares the label printer, the label offsets, the label size and license type, and the
 * print-to-file name.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base.Interfaces
{
  /// <summary>
  /// Shifts are in tenths of a millimeter, so a horizontal shift of 25 moves the label 2.5 mm; the
  /// interface sets no range.
  /// </summary>
  public interface IPrinting
  {
    /// <summary>
    /// Gets or sets the name of the label printer
    /// </summary>
    string LabelPrinter { get; set; }

    /// <summary>
    /// Gets or sets the horizontal print shift of the label (in tenths of a millimeter)
    /// </summary>
    int PrintLabelHorizontalShift { get; set; }

    /// <summary>
    /// Gets or sets the vertical print shift of the label (in tenths of a millimeter)
    /// </summary>
    int PrintLabelVerticalShift { get; set; }

    /// <summary>
    /// Gets or sets the size and license type to use for printing
    /// </summary>
    int PrintLabelType { get; set; }

    /// <summary>
    /// Gets or sets the name of the file to save the print label to
    /// </summary>
    string PrintToFileFilename { get; set; }
  }
}
