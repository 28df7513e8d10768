// Stand-in for Neodynamic Barcode Professional (Neodynamic.WinControls.BarcodeProfessional): a plain
// renderer with the members the label editor calls. GetBarcodeImage draws a white square sized by the
// code's length, with a border and, when DisplayCode is set, the code text under it; no real symbol.
using System;
using System.Drawing;

namespace Neodynamic.WinControls.BarcodeProfessional
{
    public enum Symbology
    {
        DataMatrix
    }

    public class BarcodeProfessional
    {
        public static string LicenseOwner { get; set; }

        public static string LicenseKey { get; set; }

        public Symbology Symbology { get; set; }

        public string Code { get; set; } = string.Empty;

        public bool DisplayCode { get; set; }

        public Image GetBarcodeImage(float dpi)
        {
            int modules = 10 + 2 * (int)Math.Ceiling(Math.Sqrt((Code ?? string.Empty).Length));
            int side = Math.Max(1, (int)Math.Round(modules * dpi / 96f * 2));
            int height = DisplayCode ? side + 14 : side;
            Bitmap bitmap = new Bitmap(side, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                graphics.DrawRectangle(Pens.Black, 0, 0, side - 1, side - 1);
                if (DisplayCode)
                {
                    using (Font font = new Font(FontFamily.GenericSansSerif, 7f))
                    {
                        graphics.DrawString(Code ?? string.Empty, font, Brushes.Black, 0, side);
                    }
                }
            }
            return bitmap;
        }
    }
}
