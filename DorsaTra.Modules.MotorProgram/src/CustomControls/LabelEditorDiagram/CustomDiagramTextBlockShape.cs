/*
 * Defines a label text shape whose text, content type, font, weight, style and colour name are
 * dependency properties. Each change goes through UpdateTextBlockShape to TextBlockHelper, which
 * builds the shape's content, but only while ContentType is not Empty. Serialize saves these
 * values with the design, plus BContent. Deserialize restores them, and each restored value again
 * triggers the update.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Diagrams.Core;
using Brushes = System.Windows.Media.Brushes;
using WindowsPoint = System.Windows.Point;
using DorsaTra.Modules.MotorProgram.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;

namespace DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram
{
    public class CustomDiagramTextBlockShape : RadDiagramShape
    {
        /// <summary>
        /// All seven dependency properties here follow the same pattern: the change callback calls
        /// UpdateTextBlockShape, and WPF invokes it only when the value really changes.
        /// </summary>
        public static readonly DependencyProperty ContentTextProperty = DependencyProperty.Register("ContentText", typeof(string), typeof(CustomDiagramTextBlockShape),
                                                                                        new System.Windows.PropertyMetadata(ContentTextChangedCallback));

        public string ContentText
        {
            get
            {
                return (string)GetValue(ContentTextProperty);
            }
            set
            {
                SetValue(ContentTextProperty, value);
            }
        }

        private static void ContentTextChangedCallback(DependencyObject d,
                                             DependencyPropertyChangedEventArgs e)
        {
            UpdateTextBlockShape(d);
        }

        public static readonly DependencyProperty ContentTypeProperty = DependencyProperty.Register("ContentType", typeof(ZALVOLORContentType), typeof(CustomDiagramTextBlockShape),
                                                                                        new System.Windows.PropertyMetadata(ContentTypeChangedCallback));

        public ZALVOLORContentType ContentType
        {
            get
            {
                return (ZALVOLORContentType)GetValue(ContentTypeProperty);
            }
            set
            {
                SetValue(ContentTypeProperty, value);
            }
        }

        private static void ContentTypeChangedCallback(DependencyObject d,
                                             DependencyPropertyChangedEventArgs e)
        {
            UpdateTextBlockShape(d);
        }

        /// <summary>
        /// FontFamily and FontSize declare new properties with the same names as those inherited
        /// from Control, and they hide the inherited ones. Code that holds this shape as a Control
        /// or RadDiagramShape reaches the inherited properties, which do not trigger the update.
        /// </summary>
        public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(CustomDiagramTextBlockShape),
                                                                                        new System.Windows.PropertyMetadata(FontFamilyChangedCallback));

        public FontFamily FontFamily
        {
            get
            {
                return (FontFamily)GetValue(FontFamilyProperty);
            }
            set
            {
                SetValue(FontFamilyProperty, value);
            }
        }

        private static void FontFamilyChangedCallback(DependencyObject d,
                                             DependencyPropertyChangedEventArgs e)
        {
            UpdateTextBlockShape(d);
        }

        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(CustomDiagramTextBlockShape),
                                                                                        new System.Windows.PropertyMetadata(FontSizeChangedCallback));

        public double FontSize
        {
            get
            {
                return (double)GetValue(FontSizeProperty);
            }
            set
            {
                SetValue(FontSizeProperty, value);
            }
        }

        private static void FontSizeChangedCallback(DependencyObject d,
                                             DependencyPropertyChangedEventArgs e)
        {
            UpdateTextBlockShape(d);
        }

        public static readonly DependencyProperty BoldProperty = DependencyProperty.Register("Bold", typeof(bool), typeof(CustomDiagramTextBlockShape),
                                                                                        new System.Windows.PropertyMetadata(BoldChangedCallback));

        public bool Bold
        {
            get
            {
                return (bool)GetValue(BoldProperty);
            }
            set
            {
                SetValue(BoldProperty, value);
            }
        }

        private static void BoldChangedCallback(DependencyObject d,
                                             DependencyPropertyChangedEventArgs e)
        {
            UpdateTextBlockShape(d);
        }

        public static readonly DependencyProperty ItalicProperty = DependencyProperty.Register("Italic", typeof(bool), typeof(CustomDiagramTextBlockShape),
                                                                                        new System.Windows.PropertyMetadata(ItalicChangedCallback));

        public bool Italic
        {
            get
            {
                return (bool)GetValue(ItalicProperty);
            }
            set
            {
                SetValue(ItalicProperty, value);
            }
        }

        private static void ItalicChangedCallback(DependencyObject d,
                                             DependencyPropertyChangedEventArgs e)
        {
            UpdateTextBlockShape(d);
        }

        /// <summary>
        /// Registered as ForegroundC, this holds a colour as a string, such as the "Black" set by
        /// DiagramTextTool. It is separate from the inherited Foreground brush.
        /// </summary>
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("ForegroundC", typeof(string), typeof(CustomDiagramTextBlockShape),
                                                                                        new System.Windows.PropertyMetadata(ForegroundChangedCallback));

        public string ForegroundC
        {
            get
            {
                return (string)GetValue(ForegroundProperty);
            }
            set
            {
                SetValue(ForegroundProperty, value);
            }
        }

        private static void ForegroundChangedCallback(DependencyObject d,
                                             DependencyPropertyChangedEventArgs e)
        {
            UpdateTextBlockShape(d);
        }

        /// <summary>
        /// A plain field, not a dependency property, so changing it redraws nothing; it is only
        /// saved and restored.
        /// </summary>
        public bool bContent;
        public bool BContent
        {
            get { return bContent; }
            set
            {
                bContent = value;
            }
        }

        /// <summary>
        /// Keys come from nameof, so renaming a property changes where its value is saved.
        /// FontFamily is stored as the object, and Deserialize reads it back through its text form.
        /// </summary>
        public override SerializationInfo Serialize()
        {
            var info = base.Serialize();

            info[nameof(ContentText)] = ContentText;
            info[nameof(ContentType)] = ContentType;
            info[nameof(FontFamily)] = FontFamily;
            info[nameof(FontSize)] = FontSize;
            info[nameof(Bold)] = Bold;
            info[nameof(Italic)] = Italic;
            info[nameof(ForegroundC)] = ForegroundC;
            info[nameof(BContent)] = BContent;

            return info;
        }

        /// <summary>
        /// Keys missing from the saved data leave the current values in place. Each restored value
        /// that differs triggers UpdateTextBlockShape, so the content can be rebuilt several times
        /// during one load.
        /// </summary>
        public override void Deserialize(SerializationInfo info)
        {
            base.Deserialize(info);
            var myFontConverter = new FontFamilyConverter();
            if (info[nameof(BContent)] != null)
            {
                this.BContent = Convert.ToBoolean(info[nameof(BContent)].ToString());
            }
            if (info[nameof(ContentText)] != null)
            {
                this.ContentText = info[nameof(ContentText)].ToString();
            }
            if (info[nameof(ContentType)] != null)
            {
                this.ContentType = (ZALVOLORContentType)Enum.Parse(typeof(ZALVOLORContentType), info[nameof(ContentType)].ToString());
            }
            if (info[nameof(FontFamily)] != null)
            {
                // FontFamilyConverter turns a family name such as "Arial" back into a FontFamily.
                this.FontFamily = (FontFamily)myFontConverter.ConvertFromString(info[nameof(FontFamily)].ToString());
            }
            if (info[nameof(FontSize)] != null)
            {
                // Going through ToString lets both a stored number and a numeric string convert.
                this.FontSize = Convert.ToDouble(info[nameof(FontSize)].ToString());
            }
            if (info[nameof(Bold)] != null)
            {
                this.Bold = Convert.ToBoolean(info[nameof(Bold)].ToString());
            }
            if (info[nameof(Italic)] != null)
            {
                this.Italic = Convert.ToBoolean(info[nameof(Italic)].ToString());
            }
            if (info[nameof(ForegroundC)] != null)
            {
                this.ForegroundC = info[nameof(ForegroundC)].ToString();
            }
        }

        /// <summary>
        /// Shared by every change callback. It ignores objects of any other type and passes the
        /// whole shape to TextBlockHelper.SetTextBlockContent.
        /// </summary>
        private static void UpdateTextBlockShape(DependencyObject shape)
        {
            var shapeTextBlockObject = shape as CustomDiagramTextBlockShape;
            if (shapeTextBlockObject == null)
            {
                return;
            }

            // While ContentType is Empty, the current content is left unchanged.
            if (shapeTextBlockObject.ContentType == ZALVOLORContentType.Empty)
            {
                return;
            }

            TextBlockHelper.SetTextBlockContent(shapeTextBlockObject);
        }

        /// <summary>
        /// A transparent background and border show only the text. Connectors are disabled, and
        /// render transforms pivot on the top-left corner.
        /// </summary>
        public CustomDiagramTextBlockShape()
        {

            this.Background = Brushes.Transparent;
            this.BorderBrush = Brushes.Transparent;

            this.IsConnectorsManipulationEnabled = false;

            Padding = new System.Windows.Thickness(0, 0, 0, 0);
            this.RenderTransformOrigin = new WindowsPoint(0, 0);
        }
    }
}
