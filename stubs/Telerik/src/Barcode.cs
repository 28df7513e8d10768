// Stands in for Telerik UI for WPF barcodes (RadBarcode128, 39/93 extended, Codabar, QR): plain WPF
// controls holding the barcode's text and options; nothing is drawn.
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls.Barcode
{
    public abstract class BarcodeBase : Control
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(BarcodeBase), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty ShowTextProperty =
            DependencyProperty.Register("ShowText", typeof(bool), typeof(BarcodeBase), new PropertyMetadata(true));
        public static readonly DependencyProperty ShowChecksumProperty =
            DependencyProperty.Register("ShowChecksum", typeof(bool), typeof(BarcodeBase), new PropertyMetadata(false));
        public static readonly DependencyProperty RenderChecksumProperty =
            DependencyProperty.Register("RenderChecksum", typeof(bool), typeof(BarcodeBase), new PropertyMetadata(false));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public bool ShowText { get => (bool)GetValue(ShowTextProperty); set => SetValue(ShowTextProperty, value); }
        public bool ShowChecksum { get => (bool)GetValue(ShowChecksumProperty); set => SetValue(ShowChecksumProperty, value); }
        public bool RenderChecksum { get => (bool)GetValue(RenderChecksumProperty); set => SetValue(RenderChecksumProperty, value); }
    }

}

namespace QRClassLibrary.Modes
{
    // Telerik's QR options live in this namespace of its barcode assembly.
    public enum ErrorCorrectionLevel { L, M, Q, H }
    public enum Mode { Alphanumeric, Byte, Kanji, Numeric }
}

namespace Telerik.Windows.Controls
{
    using Telerik.Windows.Controls.Barcode;
    using QRClassLibrary.Modes;

    public class RadBarcode128 : BarcodeBase { }
    public class RadBarcode39Extended : BarcodeBase { }
    public class RadBarcode93Extended : BarcodeBase { }
    public class RadBarcodeCodebar : BarcodeBase { }

    public class RadBarcodeQR : Control
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(RadBarcodeQR), new PropertyMetadata(string.Empty));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        /// <summary>
        /// Plain properties in this stub, where Telerik declares ErrorCorrectionLevel, Mode and
        /// Version as dependency properties, so a XAML Binding targeting them fails here.
        /// </summary>
        public ErrorCorrectionLevel ErrorCorrectionLevel { get; set; }
        public Mode Mode { get; set; }
        public int Version { get; set; }
    }
}
