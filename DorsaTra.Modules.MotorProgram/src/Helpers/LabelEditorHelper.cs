/*
 * Builds and prepares label-editor output. A DrawablePicture is mapped into a styled
 * LabelEditorDiagram, laid out off-screen in a Viewbox, and its shapes are shifted by a requested
 * offset. Error labels are produced by loading an XML template file and replacing placeholder
 * tokens in its text. Printers are looked up by full name on the local print server.
 */
using System.Xml;
using System.Linq;
using System.Printing;
using DorsaTra.Utilities.Logging;
using DorsaTra.Modules.MotorProgram.Business.LabelEditor;
using DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram;
using Telerik.Windows.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using Telerik.Windows.Controls.Diagrams;

namespace DorsaTra.Modules.MotorProgram.Helpers
{
    public class LabelEditorHelper
    {
        #region Constants
        /// <summary>
        /// Resource key looked up in Application.Current.Resources. If the key is missing, the cast
        /// gives null and the diagram keeps its default style.
        /// </summary>
        private const string LABEL_EDITOR_DIAGRAM_STYLE = "LabelEditorDiagramStyle";
        /// <summary>
        /// Placeholder tokens that appear literally in the XML templates and are replaced by plain
        /// string replacement.
        /// </summary>
        private const string ERROR_MESSAGE_WIDTH_KEY = "{ErrorMessageWidth}";
        private const string ERROR_MESSAGE_VALUE_KEY = "{ErrorMessageValue}";
        private const string SERIAL_NUMBER_WIDTH_KEY = "{SerialNumberWidth}";
        private const string SERIAL_NUMBER_VALUE_KEY = "{SerialNumberValue}";
        /// <summary>
        /// Template files are loaded by relative path, so they resolve against the process's
        /// current directory.
        /// </summary>
        private const string ERROR_LABEL_FILE_NAME = "FactoryProgrammerErrorLabel.xml";
        private const string ROTATED_ERROR_LABEL_FILE_NAME = "FPRotatedErrorLabel.xml";
        #endregion
        #region Method

        /// <summary>
        /// Same as the overload below, with no shift.
        /// </summary>
        public static LabelEditorDiagram GetDiagramFromDrawablePicture(DrawablePicture drawablePicture)
        {
            return GetDiagramFromDrawablePicture(drawablePicture, 0, 0);
        }
        /// <summary>
        /// Maps the picture into the diagram, then forces Measure, Arrange and UpdateLayout through
        /// a Viewbox, because the diagram is not in a visible window and would otherwise have no
        /// layout. Only after layout does AdjustRadTextShapePositions apply the shifts to item
        /// positions.
        /// </summary>
        public static LabelEditorDiagram GetDiagramFromDrawablePicture(DrawablePicture drawablePicture, int horizontalShift, int verticalShift)
        {
            LabelEditorDiagram diagram = new LabelEditorDiagram
            {
                Style = Application.Current.Resources[LABEL_EDITOR_DIAGRAM_STYLE] as Style
            };
            LabelEditorMapper.ToRadDiagram(drawablePicture, ref diagram);


            LabelEditorMapper.FromDrawablesToShapes(diagram.Items, drawablePicture, horizontalShift, verticalShift);
            Size size = new Size(diagram.Width, diagram.Height);
            Viewbox viewbox = new Viewbox { Child = diagram };
            viewbox.Measure(size);
            viewbox.Arrange(new Rect(size));
            viewbox.UpdateLayout();
            AdjustRadTextShapePositions(diagram, horizontalShift, verticalShift);
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)size.Width, (int)size.Height, 300, 300, System.Windows.Media.PixelFormats.Default);
            bmp.Render(viewbox);
            // The source picture is attached last, so the returned diagram carries both its shapes
            // and the model they came from.
            diagram.DrawablePicture = drawablePicture;
            return diagram;
        }

        /// <summary>
        /// Fills the upright template. The error message gets a fixed width of 400, and the serial
        /// number gets 415, which is 400 plus the 15-unit margin. A null or empty serial number, or
        /// one equal to the fixed string below, is replaced by the localized invalid-serial text.
        /// </summary>
        public static string GenerateErrorLabelXml(string errorMessage, string serialNumber)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(ERROR_LABEL_FILE_NAME);
            int widthMargin = 15;
            string finalXMLString = xmlDocument.InnerXml
                    .Replace(ERROR_MESSAGE_WIDTH_KEY, 400.ToString())
                    .Replace(ERROR_MESSAGE_VALUE_KEY, errorMessage);
            if (serialNumber == "ZIK0ZJ" || string.IsNullOrEmpty(serialNumber))
            {
                serialNumber = Resource.InvalidSerialNumber;
            }
            finalXMLString = finalXMLString.Replace(SERIAL_NUMBER_WIDTH_KEY, (400 + widthMargin).ToString())
                    .Replace(SERIAL_NUMBER_VALUE_KEY, serialNumber);
            return finalXMLString;
        }

        /// <summary>
        /// The rotated template takes only the two value tokens; it has no width placeholders.
        /// </summary>
        public static string GenerateRotatedErrorLabelXml(string errorMessage, string serialNumber)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(ROTATED_ERROR_LABEL_FILE_NAME);
            string finalXMLString = xmlDocument.InnerXml
                   .Replace(ERROR_MESSAGE_VALUE_KEY, errorMessage);
            if (string.IsNullOrEmpty(serialNumber) || serialNumber == "ZIK0ZJ")
            {
                serialNumber = Resource.InvalidSerialNumber;
            }
            finalXMLString = finalXMLString.Replace(SERIAL_NUMBER_VALUE_KEY, serialNumber);
            return finalXMLString;
        }

        /// <summary>
        /// Searches local and connected queues for an exact, case-sensitive FullName match. Returns
        /// null when nothing matches; SingleOrDefault throws InvalidOperationException if two
        /// queues share the name.
        /// </summary>
        public static PrintQueue GetSystemPrinter(string printerName)
        {
            LocalPrintServer pServer = new LocalPrintServer();

            EnumeratedPrintQueueTypes[] enumerationFlags =
            {
                EnumeratedPrintQueueTypes.Local,
                EnumeratedPrintQueueTypes.Connections
            };

            return pServer.GetPrintQueues(enumerationFlags).ToList()
                .SingleOrDefault(p => p.FullName == printerName);
        }

        /// <summary>
        /// Every item is moved by the shift, not only text shapes. The foreach cast requires every
        /// item to be a RadDiagramShapeBase.
        /// </summary>
        public static void AdjustRadTextShapePositions(RadDiagram diagram, int horizontalShift, int verticalShift)
        {
            foreach (RadDiagramShapeBase item in diagram.Items)
            {
                // This is an exact type comparison, so subclasses of RadDiagramTextShape are not
                // matched. Matched shapes get their render transform origin at the top-left
                // corner.
                if (item.GetType() == typeof(RadDiagramTextShape))
                {
                    ((RadDiagramTextShape)item).RenderTransformOrigin = new Point(0, 0);
                }
                item.X = item.X + horizontalShift;
                item.Y = item.Y + verticalShift;

            }
        }
        #endregion
    }
}
