/*
 * Renders chart elements into one bitmap for export: the elements are drawn one below the other,
 * followed by the export date and time and the printing notes when asked for. The caller saves
 * and disposes the returned bitmap.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DorsaTra.Shared.UIControls.PerformanceChartControl.Helpers
{
    /// <summary>
    /// GetGraphAsBitmap measures the usable elements and text lines, draws them on a white
    /// DrawingVisual, renders that at 96 DPI and hands the image from WPF to GDI+ through a PNG
    /// stream; LegendEntries supplies the legend lines.
    /// </summary>
    public static class ChartExportHelper
    {
        private const double DPI = 96;
        private const double TEXT_MARGIN = 8;
        private const double FONT_SIZE = 12;

        public static System.Drawing.Bitmap GetGraphAsBitmap(List<object> charts, bool showLegend, bool showDateTime, string printingNotes)
        {
            // Only FrameworkElements with a non-zero ActualWidth and ActualHeight are drawn; other
            // items are dropped, and a null list gives none.
            var elements = (charts ?? new List<object>()).OfType<FrameworkElement>().Where(e => e.ActualWidth > 0 && e.ActualHeight > 0).ToList();
            var texts = new List<string>();
            if (showLegend)
            {
                // Legend lines come first, then date and time, then notes, which fixes their order
                // on the image.
                texts.AddRange(elements.SelectMany(LegendEntries));
            }
            if (showDateTime)
            {
                texts.Add(DateTime.Now.ToString(CultureInfo.CurrentCulture));
            }
            if (!string.IsNullOrWhiteSpace(printingNotes))
            {
                texts.Add(printingNotes);
            }

            var typeface = new Typeface("Segoe UI");
            var formattedTexts = texts.Select(t => new FormattedText(t, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, FONT_SIZE, Brushes.Black)).ToList();

            var width = Math.Max(1, elements.Select(e => e.ActualWidth).DefaultIfEmpty(0).Max());
            // The width is the widest element or text line plus both margins, at least 1; e.g. a
            // 600-wide chart and a 640-wide note give 656.
            width = Math.Max(width, formattedTexts.Select(t => t.Width + 2 * TEXT_MARGIN).DefaultIfEmpty(1).Max());
            // Each element's height, plus each text's height and the margin above it, plus one
            // closing margin; e.g. one 300-high chart and one 16-high line give 300 + 24 + 8 =
            // 332.
            var height = elements.Sum(e => e.ActualHeight) + formattedTexts.Sum(t => t.Height + TEXT_MARGIN) + TEXT_MARGIN;

            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                context.DrawRectangle(Brushes.White, null, new Rect(0, 0, width, height));
                double top = 0;
                foreach (var element in elements)
                {
                    context.DrawRectangle(new VisualBrush(element), null, new Rect(0, top, element.ActualWidth, element.ActualHeight));
                    top += element.ActualHeight;
                }
                foreach (var text in formattedTexts)
                {
                    // The margin goes before each line, matching the height sum, so the final
                    // margin is left as bottom space.
                    top += TEXT_MARGIN;
                    context.DrawText(text, new Point(TEXT_MARGIN, top));
                    top += text.Height;
                }
            }

            // Sizes are rounded up to whole pixels; at 96 DPI one layout unit is one pixel.
            var bitmap = new RenderTargetBitmap((int)Math.Ceiling(width), (int)Math.Ceiling(Math.Max(1, height)), DPI, DPI, PixelFormats.Pbgra32);
            bitmap.Render(visual);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                // Rewound so GDI+ reads the PNG from its start.
                stream.Position = 0;
                using (var decoded = new System.Drawing.Bitmap(stream))
                {
                    // A copy that does not depend on the stream, so the caller can save it later.
                    return new System.Drawing.Bitmap(decoded);
                }
            }
        }

        /// <summary>Titles of the charts an items control shows (one entry per chart item).</summary>
        private static IEnumerable<string> LegendEntries(FrameworkElement element)
        {
            // Only an items control yields legend lines: each item's string Title property, read
            // by reflection, with missing, non-string or empty titles skipped.
            var itemsControl = element as System.Windows.Controls.ItemsControl;
            if (itemsControl == null)
            {
                return Enumerable.Empty<string>();
            }
            return itemsControl.Items.Cast<object>()
                .Select(item => item?.GetType().GetProperty("Title")?.GetValue(item, null) as string)
                .Where(title => !string.IsNullOrEmpty(title));
        }
    }
}
