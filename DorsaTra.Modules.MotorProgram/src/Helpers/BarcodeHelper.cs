/*
 * Turns a label-editor barcode shape into the WPF content it displays. SetBarcodeShapeContent
 * picks a renderer by symbology: linear codes become a Telerik barcode control, QR becomes a
 * Telerik QR control, and DataMatrix becomes a bitmap drawn by Neodynamic and wrapped in an Image.
 * All three renderers choose the encoded text from the shape's content type in the same way, and
 * they read the motor number from the static LabEditorViewModel.msNumber. Each writes the chosen
 * text back to the shape so the shape matches what was rendered. QR and DataMatrix are drawn a
 * quarter larger than the shape to leave quiet space.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Text.RegularExpressions;
using Telerik.Windows.Controls.Barcode;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram;
using System.Drawing;
using System.IO;
using Telerik.Windows.Controls;
using Neodynamic.WinControls.BarcodeProfessional;

namespace DorsaTra.Modules.MotorProgram.Helpers
{
    public static class BarcodeHelper
    {
        public static string SerialNumber;
        #region Constants
        /// <summary>
        /// Resolution passed to the DataMatrix generator. WPF measures in units of 1/96 inch, so 96
        /// makes image pixels line up with shape units.
        /// </summary>
        private const float DPI = 96;
        private const int DIVIDE_SIZE_BY = 4; //Set this value to the amount you want to divide the default element size by for quiet space
        /// <summary>
        /// Format string for the text shown in place of a linear barcode when validation fails; {0}
        /// receives the shape's Text.
        /// </summary>
        private const string INVALID_CHARACTERS = "Invalid Character(s) For Bar Code: [{0}]";
        /// <summary>
        /// Accepts ASCII letters, digits and any non-word character. "AB-12 #" passes, but an
        /// underscore or a non-ASCII letter such as "é" makes the whole string fail.
        /// </summary>
        private const string CODE128_PATTERN = @"^[a-zA-Z0-9\W]+$";
        private const string CODE39_PATTERN = @"^[a-zA-Z0-9\W]+$";
        private const string CODE93_PATTERN = @"^[a-zA-Z0-9\W]+$";
        /// <summary>
        /// CodaBar data may hold only A to D (either case) and digits: "A123B" passes and "12-34"
        /// fails.
        /// </summary>
        private const string CODA_BAR_PATTERN = "^[a-dA-D0-9]+$";
        private const string EAN13_PATTERN = "^[0-9]{12}$";
        private const string EAN8_PATTERN = "^[0-9]{7}$";
        private const string INDUSTRIAL_2OF5_PATTERN = "^[0-9]+$";
        #endregion

        /// <summary>
        /// Square symbologies force Width to equal Height before rendering, so a 120 by 80 shape
        /// becomes 80 by 80; Height is the value kept. Every other symbology goes to the linear
        /// renderer, which throws for any symbology it does not handle.
        /// </summary>
        public static void SetBarcodeShapeContent(CustomDiagramBarcodeShape barcodeShape)
        {
            switch (barcodeShape.Symbology)
            {
                case ZALVOLORSymbologies.DataMatrix:
                    {
                        if (barcodeShape.Width != barcodeShape.Height)
                        {
                            barcodeShape.Width = barcodeShape.Height;
                        }
                        barcodeShape.Content = GetDataMatrixImage(barcodeShape);
                        break;
                    }
                case ZALVOLORSymbologies.QR:
                    {
                        if (barcodeShape.Width != barcodeShape.Height)
                        {
                            barcodeShape.Width = barcodeShape.Height;
                        }
                        barcodeShape.Content = GetRadQRCode(barcodeShape);
                        break;
                    }
                default:
                    barcodeShape.Content = GetRadBarCode(barcodeShape);
                    break;
            }
        }

        /// <summary>
        /// Returns either a configured Telerik linear barcode or, when validation fails, a wrapping
        /// TextBlock with the error message. Callers must therefore accept any object as content.
        /// </summary>
        private static object GetRadBarCode(CustomDiagramBarcodeShape barcodeShape)
        {
            // Validation reads the shape's stored Text before the content-type switch below
            // replaces it. An empty Text therefore yields the error block even for date or motor
            // content.
            if (!IsValidBarcodeData(barcodeShape))
            {
                return new TextBlock { Text = String.Format(INVALID_CHARACTERS, barcodeShape.Text), TextWrapping = TextWrapping.WrapWithOverflow };
            }
            BarcodeBase barcode = null;

            switch (barcodeShape.Symbology)
            {
                // RenderChecksum is set per symbology: on for CodaBar, Code128 and Code93, and off
                // for the extended Code39 control.
                case ZALVOLORSymbologies.CodaBar:
                    RadBarcodeCodebar barcodeCodaBar = new RadBarcodeCodebar();
                    barcodeCodaBar.RenderChecksum = true;
                    barcode = barcodeCodaBar;
                    break;
                case ZALVOLORSymbologies.Code128:
                    RadBarcode128 barcode128 = new RadBarcode128();
                    barcode128.RenderChecksum = true;
                    barcode = barcode128;
                    break;
                case ZALVOLORSymbologies.Code39:
                    RadBarcode39Extended barcode39 = new RadBarcode39Extended();
                    barcode39.RenderChecksum = false;
                    barcode = barcode39;
                    break;
                case ZALVOLORSymbologies.Code93:
                    RadBarcode93Extended barcode93 = new RadBarcode93Extended();
                    barcode93.RenderChecksum = true;
                    barcode = barcode93;
                    break;
                // Reached only for symbologies other than these four. IsValidBarcodeData returns
                // true for them, so this throw is what stops them.
                default:
                    throw new Exception("Unvalid value");
            }

            // Text, ShowText and ShowChecksum are set between BeginInit and EndInit so the control
            // applies them as one batch.
            barcode.BeginInit();
            // When the current motor number equals this fixed string, the literal DEFAULT is
            // encoded instead.
            string sText = LabEditorViewModel.msNumber;
            if (sText == "ZIK0ZJ")
            {
                sText = "DEFAULT";
            }
            // A ContentType outside the enum skips the switch, and the shape's own Text is encoded
            // unchanged.
            if (Enum.IsDefined(typeof(ZALVOLORContentType), barcodeShape.ContentType))
            {
                switch (barcodeShape.ContentType)
                {
                    // Date and DateTime use the current culture's short formats at the moment of
                    // rendering, and the same string is stored back on the shape.
                    case ZALVOLORContentType.Date:
                        {
                            barcode.Text = DateTime.Now.ToShortDateString();
                            barcodeShape.Text = DateTime.Now.ToShortDateString();
                            break;
                        }
                    case ZALVOLORContentType.DateTime:
                        {
                            barcode.Text = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                            barcodeShape.Text = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                            break;
                        }
                    // When BContent is true, the shape's own Text is kept; when false, the motor
                    // number (or DEFAULT) is used instead. In both cases the shape's Text is
                    // updated to match what is encoded.
                    case ZALVOLORContentType.Motor:
                        {
                            barcode.Text = barcodeShape.BContent ? barcodeShape.Text : sText;
                            barcodeShape.Text = barcodeShape.BContent ? barcodeShape.Text : sText;
                            break;
                        }
                    // Same rule as Motor, with the fixed text TextFromFile1 as the substitute.
                    case ZALVOLORContentType.TextFromFile:
                        {
                            barcode.Text = barcodeShape.BContent ? barcodeShape.Text : "TextFromFile1";
                            barcodeShape.Text = barcodeShape.BContent ? barcodeShape.Text : "TextFromFile1";
                            break;
                        }
                    // DefinedText encodes the shape's Text as it is and leaves the shape
                    // unchanged.
                    case ZALVOLORContentType.DefinedText:
                        {
                            barcode.Text = barcodeShape.Text;
                            break;
                        }
                }
            }
            else
            {
                barcode.Text = barcodeShape.Text;
            }

            barcode.ShowText = barcodeShape.ShowText;
            barcode.ShowChecksum = false; //Read https://stackoverflow.com/a/26933222 for more information about this bug
            barcode.EndInit();
            return barcode;
        }

        /// <summary>
        /// Returns false for null, empty or whitespace text. Otherwise it checks the whole string
        /// against the pattern for the four linear symbologies and accepts anything for the rest.
        /// </summary>
        private static bool IsValidBarcodeData(CustomDiagramBarcodeShape barcodeShape)
        {
            if (string.IsNullOrWhiteSpace(barcodeShape.Text))
            {
                return false;
            }

            switch (barcodeShape.Symbology)
            {
                case ZALVOLORSymbologies.Code128:
                    // Code128, Code93 and Code39 share the same pattern, so they accept exactly
                    // the same inputs.
                    Regex code128ValidationRegEx = new Regex(CODE128_PATTERN);
                    return code128ValidationRegEx.IsMatch(barcodeShape.Text);
                case ZALVOLORSymbologies.Code93:
                    Regex code93ValidationRegEx = new Regex(CODE93_PATTERN);
                    return code93ValidationRegEx.IsMatch(barcodeShape.Text);
                case ZALVOLORSymbologies.Code39:
                    Regex code39ValidationRegEx = new Regex(CODE39_PATTERN);
                    return code39ValidationRegEx.IsMatch(barcodeShape.Text);
                case ZALVOLORSymbologies.CodaBar:
                    Regex codaBarValidationRegEx = new Regex(CODA_BAR_PATTERN);
                    return codaBarValidationRegEx.IsMatch(barcodeShape.Text);
                default:
                    return true;
            }
        }

        /// <summary>
        /// Builds a Telerik QR control using the same content-type rules as the linear renderer,
        /// but without character validation. When ContentType is not a defined enum value, no Text
        /// is assigned here.
        /// </summary>
        private static object GetRadQRCode(CustomDiagramBarcodeShape barcodeShape)
        {
            RadBarcodeQR barCode = new RadBarcodeQR();

            string sText = LabEditorViewModel.msNumber;
            if (sText == "ZIK0ZJ")
            {
                sText = "DEFAULT";
            }
            if (Enum.IsDefined(typeof(ZALVOLORContentType), barcodeShape.ContentType))
            {
                switch (barcodeShape.ContentType)
                {
                    case ZALVOLORContentType.Date:
                        {
                            barCode.Text = DateTime.Now.ToShortDateString();
                            barcodeShape.Text = DateTime.Now.ToShortDateString();
                            break;
                        }
                    case ZALVOLORContentType.DateTime:
                        {
                            barCode.Text = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                            barcodeShape.Text = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                            break;
                        }
                    case ZALVOLORContentType.Motor:
                        {
                            barCode.Text = barcodeShape.BContent ? barcodeShape.Text : sText;
                            barcodeShape.Text = barcodeShape.BContent ? barcodeShape.Text : sText;
                            break;
                        }
                    case ZALVOLORContentType.TextFromFile:
                        {
                            barCode.Text = barcodeShape.BContent ? barcodeShape.Text : "TextFromFile1";
                            barcodeShape.Text = barcodeShape.BContent ? barcodeShape.Text : "TextFromFile1";
                            break;
                        }
                    case ZALVOLORContentType.DefinedText:
                        {
                            barCode.Text = barcodeShape.Text;
                            break;
                        }
                }
            }
            // Uses the medium error correction level.
            barCode.ErrorCorrectionLevel = QRClassLibrary.Modes.ErrorCorrectionLevel.M;
            barCode.Version = 0; //Auto
            // Centring keeps the enlarged control over the middle of the shape.
            barCode.HorizontalAlignment = HorizontalAlignment.Center;
            barCode.VerticalAlignment = VerticalAlignment.Center;
            // Adds a quarter of the size as quiet space: a 100-unit shape becomes 125, and a
            // 90-unit shape becomes 112.
            barCode.Width = barcodeShape.Width + Math.Round(barcodeShape.Width / DIVIDE_SIZE_BY);
            barCode.Height = barcodeShape.Height + Math.Round(barcodeShape.Height / DIVIDE_SIZE_BY);

            return barCode;
        }

        /// <summary>
        /// Renders the DataMatrix as a raster image through Neodynamic's BarcodeProfessional and
        /// returns it to WPF as an Image element, instead of using a Telerik control.
        /// </summary>
        private static object GetDataMatrixImage(CustomDiagramBarcodeShape barcodeShape)
        {
            BarcodeProfessional barCode = new BarcodeProfessional();
            // The static licence properties are set on every call, before the image is generated.
            BarcodeProfessional.LicenseOwner = "<LICENSE_OWNER>";
            BarcodeProfessional.LicenseKey = "<LICENSE_KEY>";
            barCode.Symbology = Symbology.DataMatrix;
            string sText = LabEditorViewModel.msNumber;
            if (sText == "ZIK0ZJ")
            {
                sText = "DEFAULT";
            }
            if (Enum.IsDefined(typeof(ZALVOLORContentType), barcodeShape.ContentType))
            {
                switch (barcodeShape.ContentType)
                {
                    case ZALVOLORContentType.Date:
                        {
                            barCode.Code = DateTime.Now.ToShortDateString();
                            barcodeShape.Text = DateTime.Now.ToShortDateString();
                            break;
                        }
                    case ZALVOLORContentType.DateTime:
                        {
                            barCode.Code = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                            barcodeShape.Text = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                            break;
                        }
                    case ZALVOLORContentType.Motor:
                        {
                            barCode.Code = barcodeShape.BContent ? barcodeShape.Text : sText;
                            barcodeShape.Text = barcodeShape.BContent ? barcodeShape.Text : sText;
                            break;
                        }
                    case ZALVOLORContentType.TextFromFile:
                        {
                            barCode.Code = barcodeShape.BContent ? barcodeShape.Text : "TextFromFile1";
                            barcodeShape.Text = barcodeShape.BContent ? barcodeShape.Text : "TextFromFile1";
                            break;
                        }
                    case ZALVOLORContentType.DefinedText:
                        {
                            barCode.Code = barcodeShape.Text;
                            break;
                        }
                }
            }

            // DisplayCode controls whether the encoded text is printed with the symbol, mirroring
            // ShowText on linear codes.
            barCode.DisplayCode = barcodeShape.ShowText;

            // WPF cannot show a System.Drawing image directly. The image is therefore copied into
            // a Bitmap of the same pixel size and encoded as JPEG into memory.
            System.Drawing.Image image = barCode.GetBarcodeImage(DPI);

            Bitmap target = new Bitmap(image, Convert.ToInt32(image.Width), Convert.ToInt32(image.Height));

            MemoryStream imageStream = new MemoryStream();
            target.Save(imageStream,System.Drawing.Imaging.ImageFormat.Jpeg);
            target.Dispose();
            image.Dispose();

            BitmapImage retval = new BitmapImage();
            retval.BeginInit();
            // Save leaves imageStream positioned at its end. The bytes are therefore copied into a
            // fresh stream that starts at position 0, ready for BitmapImage to read.
            retval.StreamSource = new MemoryStream(imageStream.ToArray());
            retval.EndInit();

            System.Windows.Controls.Image imageReturn = new System.Windows.Controls.Image();
            imageReturn.HorizontalAlignment = HorizontalAlignment.Center;
            imageReturn.VerticalAlignment = VerticalAlignment.Center;
            imageReturn.Source = retval;
            // Same quarter-size enlargement as the QR code. The Image is centred so the extra
            // margin falls evenly on each side.
            imageReturn.Width = barcodeShape.Width + Math.Round(barcodeShape.Width / DIVIDE_SIZE_BY);
            imageReturn.Height = barcodeShape.Height + Math.Round(barcodeShape.Height / DIVIDE_SIZE_BY);

            return imageReturn;
        }
    }
}
