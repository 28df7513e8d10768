/*
 * Converts Telerik diagram items to and from an XML-serialized DrawablePicture, and stores that
 * XML on disk as base64 of its UTF-8 bytes through Utility.Encode and Decode. Export and Import
 * sit on top of Serialize and GetDrawablePicture, while Deserialize turns stored XML back into
 * diagram items through LabelEditorMapper. For preview, GeneratePage asks CalculatePages for page
 * bitmaps and wraps them in preview items. For printing, the private PrintDiagram renders one
 * image, writes it to a temporary file, and prints it through a PrintDocument whose PrintPage
 * handler reads that file via the shared _currentFilePath field. Most methods log failures and
 * return false, null or an empty string instead of throwing, while GeneratePage rethrows.
 */
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram;
using DorsaTra.Modules.MotorProgram.Helpers;
using DorsaTra.Modules.MotorProgram.Interfaces;
using DorsaTra.Modules.MotorProgram.Properties;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Printing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Serialization;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Diagrams;
using Telerik.Windows.Controls.Diagrams.Extensions;
using Telerik.Windows.Diagrams.Core;

namespace DorsaTra.Modules.MotorProgram.Business.LabelEditor
{
    public class LabelEditorService : ILabelEditorService
    {
        private readonly IInteractivityService _interactivityService;
        private readonly IAppLogger _logger;
        private readonly IApplicationSettingsServiceBase _settingsService;


        /// <summary>
        /// Format appended to LabelDataFilePath, where {0} takes a new Guid, so each print job
        /// writes &lt;LabelDataFilePath&gt;\print_tmp\&lt;guid&gt;.jpeg; the leading backslash
        /// supplies the separator.
        /// </summary>
        private const string LABEL_IMAGE_TMP_FILE = @"\print_tmp\{0}.jpeg";
        /// <summary>
        /// Instance state shared by the private PrintDiagram, which sets it before printing, and
        /// PrintPage, which reads it while the job runs; the path is not passed between them any
        /// other way.
        /// </summary>
        private string _currentFilePath;


        /// <summary>
        /// All three dependencies are required, and a null argument throws ArgumentNullException
        /// naming that parameter.
        /// </summary>
        public LabelEditorService(IInteractivityService interactivityService, IAppLogger logger, IApplicationSettingsServiceBase settingsService)
        {
            if (interactivityService == null) { throw new ArgumentNullException("interactivityService"); }
            _interactivityService = interactivityService;

            if (logger == null) { throw new ArgumentNullException("logger"); }
            _logger = logger;

            if (settingsService == null) { throw new ArgumentNullException("settingsService"); }
            _settingsService = settingsService;
    }

        /// <summary>
        /// Serializes the shapes into the given picture or a fresh one, asks for a target file
        /// through the save dialog rooted at LabelDataFilePath, and writes the XML as base64 text.
        /// Returns false when the dialog yields no stream or when anything throws, which is logged,
        /// and true once the text is flushed.
        /// </summary>
        public bool Export(string filter, DiagramItemCollection shapesCollection, DrawablePicture drawablePicture = null)
        {
            try
            {
                
                // A picture passed in keeps its existing drawables and settings, and Serialize
                // appends the shapes after them.
                if (drawablePicture == null)
                {
                    drawablePicture = new DrawablePicture();
                }

                var serializedString = this.Serialize(shapesCollection, drawablePicture);

                var stream = _interactivityService.SaveFileDialog(string.Empty, string.Empty, filter, _settingsService.FilePaths.LabelDataFilePath);
                if (stream == null)
                {
                    return false;
                }

                // Disposing the writer also closes the stream returned by the dialog.
                using (var writer = new StreamWriter(stream))
                {
                    writer.Write(Utility.Encode(serializedString));
                    writer.Flush();
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.Log(DorsaTra.Utilities.Logging.LogTypes.Notification, DorsaTra.Utilities.Logging.LogLevels.Error, Resources.LOGGING_MODULE_NAME, Resources.LabelEditorExportExceptionMessage, ex, string.Empty); 
                return false;
            }
        }
        
        /// <summary>
        /// Reads a label file written by Export: the whole text is base64-decoded to UTF-8 XML and
        /// handed to GetDrawablePicture. Text that is not valid base64 makes Decode throw, which is
        /// logged here and gives null.
        /// </summary>
        public DrawablePicture Import(string fullFileName)
        {
            try
            {
                // A nonexistent path makes the open fail, which is logged and the call returns
                // null.
                using (var stream = new FileStream(fullFileName, FileMode.Open, FileAccess.Read))
                {
                    using (var reader = new StreamReader(stream))
                    {
                        string serializedString = reader.ReadToEnd();

                        return this.GetDrawablePicture(Utility.Decode(serializedString));
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Log(Utilities.Logging.LogTypes.Notification, Utilities.Logging.LogLevels.Error, Resources.LOGGING_MODULE_NAME, Resources.LabelEditorImportLabelException, ex, string.Empty);
                return null;
            }
        }

        /// <summary>
        /// Deserializes stored label XML into a DrawablePicture without building diagram items.
        /// Null or empty input returns null, and XML that fails to deserialize is logged and also
        /// returns null, so callers cannot tell the two cases apart.
        /// </summary>
        public DrawablePicture GetDrawablePicture(string serializedString)
        {
            try
            {
                if (string.IsNullOrEmpty(serializedString))
                {
                    return null;
                }

                DrawablePicture drawablePicture;
                // The public nested types of DrawablePicture are passed as extra types, so the
                // serializer recognises elements of those types and not only the declared ones.
                var serializer = new XmlSerializer(typeof(DrawablePicture), typeof(DrawablePicture).GetNestedTypes());
                using (XmlReader reader = XmlReader.Create(new StringReader(serializedString)))
                {
                    drawablePicture = (DrawablePicture)serializer.Deserialize(reader);
                }

                return drawablePicture;

            }
            catch (Exception ex)
            {
                _logger.Log(Utilities.Logging.LogTypes.Scada, Utilities.Logging.LogLevels.Error, Resources.LOGGING_MODULE_NAME, Resources.LabelEditorDeserializeLabelException, ex, string.Empty);
                return null;
            }
        }

        /// <summary>
        /// Rebuilds diagram items from label XML, mapping each Drawable by its runtime type through
        /// LabelEditorMapper and keeping the stored order. Empty input gives an empty collection,
        /// whereas any failure is logged and gives null, so callers must handle both results.
        /// </summary>
        public DiagramItemCollection Deserialize(string serializedString)
        {
            try
            {
                var detectedShapesCollection = new DiagramItemCollection();

                if (string.IsNullOrEmpty(serializedString))
                {
                    return detectedShapesCollection;
                }

                DrawablePicture drawablePicture;
                RadDiagramShapeBase shape;
                var serializer = new XmlSerializer(typeof(DrawablePicture), typeof(DrawablePicture).GetNestedTypes());
                using (XmlReader reader = XmlReader.Create(new StringReader(serializedString)))
                {
                    drawablePicture = (DrawablePicture)serializer.Deserialize(reader);
                }

                shape = null;
                foreach (var drawable in drawablePicture.Drawables)
                {
                    shape = null;
                    if (drawable is DrawableRectangle)
                    {
                        shape = LabelEditorMapper.ToRadShape(drawable as DrawableRectangle);
                    }
                    else if (drawable is DrawableImage)
                    {
                        shape = LabelEditorMapper.ToRadShape(drawable as DrawableImage);
                    }
                    else if (drawable is DrawableText)
                    {
                        // Text drawables whose second corner is at or beyond the first on both
                        // axes (X2 >= X1 and Y2 >= Y1) go through ToRadShape; any other, e.g. X1 =
                        // 10 with X2 = 0, goes through ToRadShapeOld.
                        if ((drawable.X2 > drawable.X1 || drawable.X2 == drawable.X1) && (drawable.Y2 > drawable.Y1 || drawable.Y2 == drawable.Y1))
                        {
                            shape = LabelEditorMapper.ToRadShape(drawable as DrawableText);
                        }
                        else
                        {
                            shape = LabelEditorMapper.ToRadShapeOld(drawable as DrawableText);
                        }
                    }
                    else if (drawable is DrawableEllipse)
                    {
                        shape = LabelEditorMapper.ToRadShape(drawable as DrawableEllipse);
                    }
                    else if (drawable is DrawableBarcode)
                    {
                        shape = LabelEditorMapper.ToRadShape(drawable as DrawableBarcode);
                    }
                    else if (drawable is DrawableLine)
                    {
                        // Lines become connections and are added directly; continue skips the
                        // shared add below, because the connection is never assigned to shape.
                        var connection = LabelEditorMapper.ToRadShape(drawable as DrawableLine);
                        detectedShapesCollection.Add(connection);

                        continue;
                    }

                    if (shape != null)
                    {
                        detectedShapesCollection.Add(shape);
                    }
                }
                return detectedShapesCollection;
            }
            catch (Exception ex)
            {
                _logger.Log(Utilities.Logging.LogTypes.Notification, Utilities.Logging.LogLevels.Error, Resources.LOGGING_MODULE_NAME, Resources.LabelEditorDeserializeLabelException, ex, string.Empty);
                return null;
            }
        }

        /// <summary>
        /// Builds XML for a new picture whose page width and height are the given values narrowed
        /// to float. The same Source string is set on the picture and on each mapped shape
        /// drawable, but this method does not set it on line drawables. Null input or any failure
        /// gives an empty string, the latter after logging.
        /// </summary>
        public string Serialize(DiagramItemCollection shapesCollection, double width, double height)
        {
            try 
            { 
                if (shapesCollection == null)
                {
                    return string.Empty;
                }

                Drawable drawable = null;
                var drawablePicture = new DrawablePicture { 
                    PageSettings_Width = (float)width, 
                    PageSettings_Height = (float)height ,
                    Source = "NewMELVAVELTool"
                };

                // Items are handled in collection order, which becomes the order of Drawables in
                // the XML and the order in which Deserialize later rebuilds them.
                foreach (var shape in shapesCollection)
                {
                    drawable = null;
                    // Anything that is not a shape is tried as a connection, and items that are
                    // neither are not added.
                    var diagramShape = shape as RadDiagramShapeBase;
                    if (diagramShape == null)
                    {
                        var connection = shape as RadDiagramConnection;
                        if (connection != null)
                        {
                            drawable = LabelEditorMapper.ToDrawableLine(connection);
                            if (drawable != null)
                            {
                                drawablePicture.Drawables.Add(drawable);
                            }
                        }
                    }
                    else
                    {
                        if (diagramShape is CustomDiagramRectangleShape)
                        {
                            drawable = LabelEditorMapper.ToDrawableRectangle(diagramShape as CustomDiagramRectangleShape);
                        }

                        else if (diagramShape is CustomDiagramEllipseShape)
                        {
                            drawable = LabelEditorMapper.ToDrawableEllipse(diagramShape as CustomDiagramEllipseShape);
                        }

                        else if (diagramShape is CustomDiagramTextBlockShape)
                        {
                            drawable = LabelEditorMapper.ToDrawableTextShape(diagramShape as CustomDiagramTextBlockShape);
                        }

                        else if (diagramShape is CustomDiagramImageShape)
                        {
                            drawable = LabelEditorMapper.ToDrawableImage(diagramShape as CustomDiagramImageShape);
                        }

                        else if (diagramShape is CustomDiagramBarcodeShape)
                        {
                            drawable = LabelEditorMapper.ToDrawableBarCode(diagramShape as CustomDiagramBarcodeShape);
                        }

                        if (drawable != null)
                        {
                            drawable.Source = "NewMELVAVELTool";
                            drawablePicture.Drawables.Add(drawable);
                        }
                    }
                }

                // Serializing through a StringWriter writes an XML declaration naming UTF-16, the
                // writer's encoding. Encode still stores the text as UTF-8 bytes, and an XmlReader
                // over a StringReader, as in GetDrawablePicture, reads the string without acting
                // on that declaration.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(DrawablePicture), typeof(DrawablePicture).GetNestedTypes());
                var stringWriter = new StringWriter();

                xmlSerializer.Serialize(stringWriter, drawablePicture);

                var xml = stringWriter.ToString();
                stringWriter.Close();

                return xml;
            }
            catch (Exception ex)
            {
                _logger.Log(Utilities.Logging.LogTypes.Notification, Utilities.Logging.LogLevels.Error, Resources.LOGGING_MODULE_NAME, Resources.LabelEditorSerializationExceptionMessage, ex, string.Empty);
                return string.Empty;
            }
        }

        /// <summary>
        /// Same mapping as the width/height overload, but the drawables are appended to the given
        /// picture. Its page settings and Source therefore stay as the caller set them, and any
        /// drawables already in it come first. Export uses this overload.
        /// </summary>
        public string Serialize(DiagramItemCollection shapesCollection, DrawablePicture drawablePicture = null)
        {
            try
            {
                if (shapesCollection == null)
                {
                    return string.Empty;
                }

                if (drawablePicture == null)
                {
                    drawablePicture = new DrawablePicture();
                }

                Drawable drawable = null;
                foreach (var shape in shapesCollection)
                {
                    drawable = null;
                    var diagramShape = shape as RadDiagramShapeBase;
                    if (diagramShape == null)
                    {
                        var connection = shape as RadDiagramConnection;
                        if (connection != null)
                        {
                            drawable = LabelEditorMapper.ToDrawableLine(connection);
                            if (drawable != null)
                            {
                                drawablePicture.Drawables.Add(drawable);
                            }
                        }
                    }
                    else
                    {
                        if (diagramShape is CustomDiagramRectangleShape)
                        {
                            drawable = LabelEditorMapper.ToDrawableRectangle(diagramShape as CustomDiagramRectangleShape);
                        }

                        else if (diagramShape is CustomDiagramEllipseShape)
                        {
                            drawable = LabelEditorMapper.ToDrawableEllipse(diagramShape as CustomDiagramEllipseShape);
                        }

                        else if (diagramShape is CustomDiagramTextBlockShape)
                        {
                            drawable = LabelEditorMapper.ToDrawableTextShape(diagramShape as CustomDiagramTextBlockShape);
                        }

                        else if (diagramShape is CustomDiagramImageShape)
                        {
                            drawable = LabelEditorMapper.ToDrawableImage(diagramShape as CustomDiagramImageShape);
                        }

                        else if (diagramShape is CustomDiagramBarcodeShape)
                        {
                            drawable = LabelEditorMapper.ToDrawableBarCode(diagramShape as CustomDiagramBarcodeShape);
                        }

                        if (drawable != null)
                        {
                            drawable.Source = "NewMELVAVELTool";
                            drawablePicture.Drawables.Add(drawable);
                        }
                    }
                }

                var xmlSerializer = new XmlSerializer(typeof(DrawablePicture), typeof(DrawablePicture).GetNestedTypes());
                StringWriter stringWriter = new StringWriter();

                xmlSerializer.Serialize(stringWriter, drawablePicture);

                var xml = stringWriter.ToString();
                stringWriter.Close();

                return xml;
            }
            catch (Exception ex)
            {
                _logger.Log(Utilities.Logging.LogTypes.Scada, Utilities.Logging.LogLevels.Error, Resources.LOGGING_MODULE_NAME, Resources.LabelEditorSerializationExceptionMessage, ex, string.Empty);
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds one preview item per bitmap from CalculatePages. The page size comes from the
        /// first entry in pageSizes that matches the diagram's Width and Height within 5% in either
        /// orientation, and from pageSize otherwise. Exceptions are rethrown to the caller.
        /// </summary>
        public List<RadDiagramPrintPreviewItem> GeneratePage(RadDiagram diagram, Size pageSize, List<PageMediaSize> pageSizes, double scaleDownFactor)
        {
            var diagramPageRenderer = new List<RadDiagramPrintPreviewItem>();

            RadDiagramPagesInfo pageInfo;
            PageMediaSize theSize;
            try
            {
                theSize = FindSize(pageSizes, diagram);
                if (theSize != null)
                {
                    pageInfo = CalculatePages(diagram, new Size(theSize.Width.Value, theSize.Height.Value), new Thickness(0, 0, 0, 0));
                }
                else
                {
                    pageInfo = CalculatePages(diagram, pageSize, new Thickness(0, 0, 0, 0));
                }

                pageInfo.Background = diagram.Background;
                pageInfo.Dpi = 96;
            }
            catch (Exception ex1)
            {
                throw ex1;
            }

            try
            {
                for (int i = 0; i < pageInfo.Pages.Count(); i++)
                {
                    RadDiagramPrintPreviewItem diagramPage = new RadDiagramPrintPreviewItem();
                    WriteableBitmap wb = pageInfo.Pages.ToList()[i];
                    diagramPage.PagePreviewImageSource = wb;
                    // The preview image size follows the bitmap while the item size follows the
                    // page size, and both are divided by scaleDownFactor; for example, a 400-wide
                    // bitmap with a factor of 2 shows 200 wide.
                    diagramPage.PagePreviewImageWidth = wb.Width / scaleDownFactor;
                    diagramPage.PagePreviewImageHeight = wb.Height / scaleDownFactor;
                    diagramPage.Background = diagram.Background;
                    // theSize?.Width is a nullable double, so both a missing match and a matched
                    // size without a Width fall back to pageSize.
                    diagramPage.Width = (theSize?.Width ?? pageSize.Width) / scaleDownFactor;
                    diagramPage.Height = (theSize?.Height ?? pageSize.Height) / scaleDownFactor;

                    diagramPageRenderer.Add(diagramPage);
                }

                return diagramPageRenderer;
            }
            catch (Exception ex2)
            {
                throw ex2;
            }
        }

        /// <summary>
        /// Calculates the pages necessary to print the diagram
        /// </summary>
        public RadDiagramPagesInfo CalculatePages(RadDiagram diagram, Size pageSize, Thickness pageMargin)
        {
            // The printable area is the page minus its margins, clamped at zero and floored to
            // whole units; for example, 400.7 x 200.3 with zero margins gives 400 x 200.
            double printableWidth = (pageSize.Width - pageMargin.Left - pageMargin.Right) < 0 ? 0 : (pageSize.Width - pageMargin.Left - pageMargin.Right);
            double printableHeight = (pageSize.Height - pageMargin.Top - pageMargin.Bottom) < 0 ? 0 : (pageSize.Height - pageMargin.Top - pageMargin.Bottom);

            Size printSize = new Size(Math.Floor(printableWidth), Math.Floor(printableHeight));

            // The bounds start at the origin with exactly the print size, so modX and modY are 0,
            // the start point is (0, 0), and the union leaves the rectangle unchanged.
            var rectangle = new Rect(printSize);
            var modX = rectangle.X % printSize.Width;
            var modY = rectangle.Y % printSize.Height;
            var startX = rectangle.X - (modX >= 0 ? modX : (printSize.Width + modX));
            var startY = rectangle.Y - (modY >= 0 ? modY : (printSize.Height + modY));
            rectangle.Union(new Point(startX, startY));

            // Because the rectangle has exactly the print size, each ratio is 1 and rounds up to
            // one page. A zero dimension gives 0/0, which is NaN, so the count becomes 0 and no
            // page is produced; the grid below therefore yields at most one bitmap.
            double verticalPageCalc = rectangle.Height / printSize.Height;
            int verticalPageCount = Utils.IsNanOrInfinity(verticalPageCalc) ? 0 : (int)Math.Ceiling(verticalPageCalc);

            double horizontalPageCalc = rectangle.Width / printSize.Width;
            int horizontalPageCount = Utils.IsNanOrInfinity(horizontalPageCalc) ? 0 : (int)Math.Ceiling(horizontalPageCalc);
            var bitmapCollection = new System.Collections.Generic.List<WriteableBitmap>();

            for (int row = 0; row < verticalPageCount; row++)
            {
                for (int col = 0; col < horizontalPageCount; col++)
                {
                    // Each page rectangle is the grid cell at (col, row), measured from the
                    // rectangle's top-left corner.
                    var left = rectangle.X + col * printSize.Width;
                    var top = rectangle.Y + row * printSize.Height;
                    var pageRect = new Rect(left, top, printSize.Width, printSize.Height);

                    //Export the vector drawing to a stream
                    using (MemoryStream diagramStream = new MemoryStream())
                    {
                        // A page whose export or decode throws is skipped without logging, so the
                        // result can hold fewer bitmaps than the page grid has cells.
                        try
                        {
                            Trace.WriteLine("w: " + pageRect.Size.Width + " , h:" + pageRect.Size.Height);
                            // Exports only this page's region of the diagram, at the page's own
                            // size and 300 dpi, into the memory stream that the BitmapImage then
                            // decodes.
                            diagram.ExportToImage(diagramStream, null, pageRect, pageRect.Size, null, new Thickness(0, 0, 0, 0), 300);

                            var image = new BitmapImage();
                            image.BeginInit();
                            image.StreamSource = diagramStream;
                            image.EndInit();
                            bitmapCollection.Add(new WriteableBitmap(image));
                        }
                        catch (Exception ex)
                        { continue; }
                    }
                }
            }

            // The info is built from the bitmaps together with the original, unfloored page size
            // and the margin.
            return new RadDiagramPagesInfo(bitmapCollection, 1, pageSize, pageMargin);
        }

        /// <summary>
        /// Finds the correct size based on the dimensions of the page
        /// </summary>
        private static PageMediaSize FindSize(IEnumerable<PageMediaSize> availablePageSized, FrameworkElement drawing)
        {
            // Returns the first entry that matches either as is or with the drawing's sides
            // swapped, so list order decides between several matches; null when none matches or
            // the list is empty. A drawing Width or Height left unset is NaN, and NaN never
            // matches.
            foreach (PageMediaSize s in availablePageSized)
            {
                // The second test swaps the drawing's width and height, so a 200 x 100 drawing
                // matches a 100 x 200 media size.
                if (IsPaperSizeMatch((double)s.Width, drawing.Width, (double)s.Height, drawing.Height))
                {
                    return s;
                }
                else if (IsPaperSizeMatch((double)s.Width, drawing.Height, (double)s.Height, drawing.Width))
                {
                    return s;
                }
            }

            return null;
        }


        /// <summary>
        /// Calculates whether the width and height given plus or minus 5 percent are the same
        /// </summary>
        private static bool IsPaperSizeMatch(double width1, double width2, double height1, double height2)
        {
            bool widthResult = false;
            bool heightResult = false;

            // Exact equality matches even for zero or negative values, which the ratio test below
            // would reject.
            if (width1 == width2)
            {
                widthResult = true;
            }
            else
            {
                if (width1 > 0 && width2 > 0)
                {
                    // The ratio is the shortfall of the smaller value relative to the larger one;
                    // for example, 96 against 100 gives 0.04 and matches, while 94 gives 0.06 and
                    // does not.
                    double ratio = 1 - (Math.Min(width1, width2) / Math.Max(width1, width2));

                    if (ratio <= .05)
                    {
                        widthResult = true;
                    }
                }
                else
                {
                    // One of the widths <= 0
                    widthResult = false;
                }
            }

            if (height1 == height2)
            {
                heightResult = true;
            }
            else
            {
                if (height1 > 0 && height2 > 0)
                {
                    // Heights use the same 5% rule as widths, and both must pass for a match.
                    double ratio = 1 - (Math.Min(height1, height2) / Math.Max(height1, height2));

                    if (ratio <= .05)
                    {
                        heightResult = true;
                    }
                }
                else
                {
                    // One of the heights <= 0
                    heightResult = false;
                }
            }

            return (widthResult && heightResult);
        }

        public void PrintDiagram(string title, PageOrientation selectedPageOrientation, PrintQueue selectedPrintQueue, RadDiagram diagram, List<PageMediaSize> pageSizes, Size actualPageSize, int numCopies, int horizontalShift, int verticalShift)
        {
            // The cast to short makes this call bind to the private overload, which does the
            // printing; without it, this method would call itself.
            PrintDiagram(title, selectedPageOrientation, selectedPrintQueue, diagram, pageSizes, actualPageSize, (short)numCopies, horizontalShift, verticalShift);
        }

        public void PrintDiagram(string title, PageOrientation selectedPageOrientation, PrintQueue selectedPrintQueue, RadDiagram diagram, List<PageMediaSize> pageSizes, Size actualPageSize, int horizontalShift, int verticalShift)
        {
            // Prints one copy; the literal 1 is an int, so this call binds to the public int
            // overload above, which narrows it to short.
            PrintDiagram(title, selectedPageOrientation, selectedPrintQueue, diagram, pageSizes, actualPageSize, 1, horizontalShift, verticalShift);
        }

        /// <summary>
        /// Writes the text of every non-empty text drawable in diagram.DrawablePicture to filename,
        /// one per line, replacing any existing file. It reads the stored picture rather than the
        /// items on the canvas, and when there is no text it writes nothing and leaves any old file
        /// in place. A missing name or directory is logged and the method returns; a write failure
        /// is logged twice, once as a notification and once as a Scada entry with the exception.
        /// </summary>
        public void PrintDiagramToFile(LabelEditorDiagram diagram, string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                _logger.Error(Utilities.Logging.LogTypes.Notification, Properties.Resources.LOGGING_MODULE_NAME, "Settings indicate that *Print to File* has been selected, but a file to print to has not been specified. Please set the label printing file in Settings.", string.Empty);
                return;
            }

            // Only the directory is checked, because WriteAllText creates the file or overwrites
            // it.
            if (!Directory.Exists(Path.GetDirectoryName(filename)))
            {
                _logger.Error(Utilities.Logging.LogTypes.Notification, Properties.Resources.LOGGING_MODULE_NAME, "Cannot print to '" + filename + "'. Directory does not exist. Please set the label printing file in Settings.", string.Empty);
                return;
            }

            try
            {
                var sb = new System.Text.StringBuilder();

                foreach (var drawable in diagram.DrawablePicture.Drawables)
                {
                    var drawableText = drawable as DrawableText;

                    if (drawableText != null && !string.IsNullOrEmpty(drawableText.Text))
                    {
                        sb.AppendLine(drawableText.Text);
                    }
                }

                if (sb.Length > 0)
                {
                    File.WriteAllText(filename, sb.ToString());
                }
            }
            catch (Exception ex)
            {
                _logger.Error(Utilities.Logging.LogTypes.Notification, Properties.Resources.LOGGING_MODULE_NAME, "An unexpected error occured while writing the contents of the label to file " + filename, string.Empty);
                _logger.Error(Utilities.Logging.LogTypes.Scada, Properties.Resources.LOGGING_MODULE_NAME, ex.Message, ex, string.Empty);
            }
        }

        /// <summary>
        /// Shifts the text shapes by the given offsets, renders the diagram to one image at the
        /// matched media size or at actualPageSize, saves it to a temporary file, prints it through
        /// PrintDocument, and then deletes the file. Failures are logged rather than thrown, and
        /// the finally block undoes the shift even when printing fails.
        /// </summary>
        private void PrintDiagram(string title, PageOrientation selectedPageOrientation, PrintQueue selectedPrintQueue, RadDiagram diagram, List<PageMediaSize> pageSizes, Size actualPageSize, short numCopies, int horizontalShift, int verticalShift)
        {
            try
            {
                // The shift must be applied before rendering so that the exported image includes
                // the offsets.
                LabelEditorHelper.AdjustRadTextShapePositions(diagram, horizontalShift, verticalShift);

                PageMediaSize theSize = FindSize(pageSizes, diagram);
                Size pageSize = new Size(actualPageSize.Width, actualPageSize.Height);
                // A media size found by FindSize takes precedence, and actualPageSize is used only
                // when there is no match.
                Size printSize = theSize == null ? pageSize : new Size(theSize.Width.Value, theSize.Height.Value);
                using (MemoryStream stream = new MemoryStream())
                {
                    int printDPI = 300;
                    // The printer's default resolution caps the render dpi; for example, an X
                    // resolution of 203 renders at 203 dpi, while 600 or no reported value keeps
                    // 300.
                    if (selectedPrintQueue.DefaultPrintTicket.PageResolution.X != null && selectedPrintQueue.DefaultPrintTicket.PageResolution.X <= 300)
                    {
                        printDPI = (int)selectedPrintQueue.DefaultPrintTicket.PageResolution.X;
                    }

                    // Renders the region from the origin out to printSize at printDPI into memory.
                    diagram.ExportToImage(stream, null, new Rect(printSize), printSize, null, default(Thickness), printDPI);

                    _currentFilePath = _settingsService.FilePaths.LabelDataFilePath + string.Format(LABEL_IMAGE_TMP_FILE, Guid.NewGuid());
                    var directory = Path.GetDirectoryName(_currentFilePath);
                    try
                    {
                        // Before writing, the whole print_tmp folder is removed to clear images
                        // left by earlier jobs, and the EndsWith check limits deletion to a folder
                        // of that name. A failure here is logged and printing continues.
                        if (Directory.Exists(directory) && directory.EndsWith(@"print_tmp"))
                        {
                            Directory.Delete(directory, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(Utilities.Logging.LogTypes.Scada, Properties.Resources.LOGGING_MODULE_NAME, ex.Message, ex, string.Empty);
                    }

                    // Recreates the folder that was just removed; CreateDirectory does nothing if
                    // the folder already exists.
                    Directory.CreateDirectory(directory);

                    // Create a file stream for output
                    using (FileStream outputFileStream = new FileStream(_currentFilePath, FileMode.Create, FileAccess.Write))
                    {
                        // Copy the memory stream to a file stream
                        stream.WriteTo(outputFileStream);
                        outputFileStream.Close();
                        stream.Close();
                    }

                    // PrinterSettings.Copies is a short, which is why the copy count reaches this
                    // method as a short.
                    PrintDocument pd = new PrintDocument
                    {
                        PrinterSettings =
                        {
                            PrinterName = selectedPrintQueue.FullName,
                            Copies = numCopies
                        }
                    };
                    // Removing the handler before adding it keeps a single PrintPage subscription;
                    // on this freshly created PrintDocument the removal has no effect.
                    pd.PrintPage -= this.PrintPage;
                    pd.PrintPage += this.PrintPage;
                    // Print raises PrintPage, which reads _currentFilePath, so the file must still
                    // exist while this call runs; it is deleted only after the call returns.
                    pd.Print();

                    try
                    {
                        if (File.Exists(_currentFilePath))
                        {
                            File.Delete(_currentFilePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(Utilities.Logging.LogTypes.Scada, Properties.Resources.LOGGING_MODULE_NAME, ex.Message, ex, string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(Utilities.Logging.LogTypes.Notification, Properties.Resources.LOGGING_MODULE_NAME, Properties.Resources.Msg_LabelPrintingError, ex, string.Empty);
            }
            finally
            {
                // The shift is undone only when one was applied, using negated offsets; for
                // example, (5, -3) is reversed by (-5, 3).
                if (horizontalShift != 0 || verticalShift != 0) //make the shift back if we shifted
                {
                    LabelEditorHelper.AdjustRadTextShapePositions(diagram, horizontalShift * -1, verticalShift * -1);
                }
            }
        }

        /// <summary>
        /// Draws the saved image at the top-left of the page, and since HasMorePages stays false,
        /// each copy prints as a single page.
        /// </summary>
        private void PrintPage(object o, PrintPageEventArgs e)
        {
            // Disposing the Image releases its hold on the file, so the later File.Delete can
            // remove it.
            using (System.Drawing.Image i = System.Drawing.Image.FromFile(_currentFilePath))
            {
                System.Drawing.Point p = new System.Drawing.Point(0, 0);
                e.Graphics.DrawImage(i, p);
            }
        }

        /// <summary>
        /// Builds a ticket for the given media size and orientation, always set to one-sided
        /// printing.
        /// </summary>
        internal PrintTicket GetPrintTicket(PageMediaSize selectedPageSize, PageOrientation selectedPageOrientation)
        {
            PrintTicket printTicket = new PrintTicket
            {
                PageMediaSize = selectedPageSize,
                PageOrientation = selectedPageOrientation,
                Duplexing = Duplexing.OneSided
            };

            return printTicket;
        }

        /// <summary>
        /// With a queue, returns the queue's merge of the modification ticket into the original,
        /// validated against that printer; with no queue, returns the original ticket object
        /// unchanged.
        /// </summary>
        private PrintTicket MergeAndValidatePrintTicket(PrintTicket originalTicket, PrintTicket modificationTicket, PrintQueue selectedPrintQueue)
        {
            PrintTicket newTicket = originalTicket;
            if (selectedPrintQueue != null)
            {
                newTicket = selectedPrintQueue.MergeAndValidatePrintTicket(originalTicket, modificationTicket).ValidatedPrintTicket;
            }

            return newTicket;
        }
    }
}
