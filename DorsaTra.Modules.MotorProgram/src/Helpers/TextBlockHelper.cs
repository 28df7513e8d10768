/*
 * Builds the displayed content of a text shape as a white TextBlock sized to the shape. Its text
 * comes from the shape's content type, and it is styled from the shape's font, weight, italic and
 * colour settings before being set as the shape's Content. When ContentType is not a defined enum
 * value, nothing is built and Content stays as it was.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.ViewModels;

namespace DorsaTra.Modules.MotorProgram.Helpers
{
    public static class TextBlockHelper
    {
        public static void SetTextBlockContent(CustomDiagramTextBlockShape TextBlockShape)
        {
            TextBlock t = new TextBlock()
            {
                Width = TextBlockShape.Width,
                Height = TextBlockShape.Height,
                Background = Brushes.White,
            };
            // A motor number equal to this fixed string shows DEFAULT instead.
            string sText = LabEditorViewModel.msNumber;
            if (sText == "ZIK0ZJ")
            {
                sText = "DEFAULT";
            }

            if (Enum.IsDefined(typeof(ZALVOLORContentType), TextBlockShape.ContentType))
            {
                switch (TextBlockShape.ContentType)
                {
                    case ZALVOLORContentType.Date:
                        {
                            // Date and DateTime are formatted in the current culture at the moment
                            // of the call, and the result is also stored in ContentText.
                            TextBlockShape.ContentText = DateTime.Now.ToShortDateString();
                            t.Text = DateTime.Now.ToShortDateString();
                            break;
                        }
                    case ZALVOLORContentType.DateTime:
                        {
                            TextBlockShape.ContentText = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                            t.Text = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                            break;
                        }
                    case ZALVOLORContentType.Motor:
                        {
                            // When BContent is true, the stored ContentText is kept; when false,
                            // the motor number or DEFAULT is shown and stored.
                            TextBlockShape.ContentText = TextBlockShape.BContent ? TextBlockShape.ContentText : sText;
                            t.Text = TextBlockShape.BContent ? TextBlockShape.ContentText : sText;
                            break;
                        }
                    case ZALVOLORContentType.TextFromFile:
                        {
                            TextBlockShape.ContentText = TextBlockShape.ContentText;
                            // Unlike in the barcode helper, the TextFromFile1 placeholder is only
                            // displayed here; ContentText keeps its stored value.
                            t.Text = TextBlockShape.BContent ? TextBlockShape.ContentText : "TextFromFile1";

                            break;
                        }
                    case ZALVOLORContentType.DefinedText:
                        {
                            // DefinedText shows ContentText unchanged.
                            t.Text = TextBlockShape.ContentText;
                            break;
                        }

                    default:
                        break;
                }
                if (TextBlockShape.FontFamily != null)
                {
                    t.FontFamily = TextBlockShape.FontFamily;
                }
                // A FontSize of 0 means unset and keeps the TextBlock's default size.
                if (TextBlockShape.FontSize != 0)
                {
                    t.FontSize = TextBlockShape.FontSize;
                }
                t.FontWeight = TextBlockShape.Bold ? FontWeights.Bold : FontWeights.Normal;
                t.FontStyle = TextBlockShape.Italic ? FontStyles.Italic : FontStyles.Normal;

                // ForegroundC is a colour string such as "#FF0000" or "Red". A string the
                // converter cannot read makes it throw, and null keeps the default foreground.
                BrushConverter brushConverter = new BrushConverter();
                if (TextBlockShape.ForegroundC != null)
                {
                     t.Foreground = (Brush)brushConverter.ConvertFromString(TextBlockShape.ForegroundC);
                }
                TextBlockShape.Content = t;
            }
        }
    }
}
