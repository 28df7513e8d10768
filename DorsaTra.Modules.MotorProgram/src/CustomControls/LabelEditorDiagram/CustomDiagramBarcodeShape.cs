/*
 * Defines a diagram shape that shows a barcode built from its Text, Symbology, ContentType and
 * ShowText values, and saves those values with the design. A change to any of those four
 * properties goes through UpdateBarcodeShapes to BarcodeHelper, which builds the shape's content.
 * Nothing is built while Symbology is Empty. The four padding properties are combined into the
 * control's Padding, and CanResize is copied into IsResizingEnabled. Serialize and Deserialize
 * write and read every custom value under its property name, next to the data the base shape
 * stores.
 */
using System;
using System.Windows;
using DorsaTra.Modules.MotorProgram.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Shared.Navigation;
using Telerik.Windows.Controls;
using Telerik.Windows.Diagrams.Core;
using Brushes = System.Windows.Media.Brushes;

namespace DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram
{
    public class CustomDiagramBarcodeShape : RadDiagramShape
    {
        /// <summary>
        /// Text, Symbology, ContentType and ShowText all use a change callback that rebuilds the
        /// barcode. WPF calls it only when the value actually changes, so assigning the same text
        /// again rebuilds nothing.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(CustomDiagramBarcodeShape),
                                                                                        new System.Windows.PropertyMetadata(TextChangedCallback));

        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        private static void TextChangedCallback(DependencyObject d,
                                             DependencyPropertyChangedEventArgs e)
        {
            UpdateBarcodeShapes(d);
        }

        public static readonly DependencyProperty SymbologyProperty = DependencyProperty.Register("Symbology", typeof(ZALVOLORSymbologies), typeof(CustomDiagramBarcodeShape),
                                                                                                new System.Windows.PropertyMetadata(SymbologyChangedCallback));

        public ZALVOLORSymbologies Symbology
        {
            get
            {
                return (ZALVOLORSymbologies)GetValue(SymbologyProperty);
            }
            set
            {
                SetValue(SymbologyProperty, value);
            }
        }

        private static void SymbologyChangedCallback(DependencyObject d,
                                             DependencyPropertyChangedEventArgs e)
        {
            UpdateBarcodeShapes(d);
        }

        public static readonly DependencyProperty ContentTypeProperty = DependencyProperty.Register("ContentType", typeof(ZALVOLORContentType), typeof(CustomDiagramBarcodeShape),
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
            UpdateBarcodeShapes(d);
        }

        public static readonly DependencyProperty ShowTextProperty = DependencyProperty.Register("ShowText", typeof(bool), typeof(CustomDiagramBarcodeShape),
                                                                                        new System.Windows.PropertyMetadata(ShowTextChangedCallback));

        public bool ShowText
        {
            get
            {
                return (bool)GetValue(ShowTextProperty);
            }
            set
            {
                SetValue(ShowTextProperty, value);
            }
        }

        private static void ShowTextChangedCallback(DependencyObject d,
                                                    DependencyPropertyChangedEventArgs e)
        {
            UpdateBarcodeShapes(d);
        }

        /// <summary>
        /// CanResize lets resizing be bound and saved like the other settings. Its callback copies
        /// the value to the base IsResizingEnabled.
        /// </summary>
        public static readonly DependencyProperty CanResizeProperty = DependencyProperty.Register("CanResize", typeof(bool), typeof(CustomDiagramBarcodeShape),
                                                                                                new System.Windows.PropertyMetadata(CanResizeChangedCallback));

        public bool CanResize
        {
            get
            {
                return (bool)GetValue(CanResizeProperty);
            }
            set
            {
                SetValue(CanResizeProperty, value);
            }
        }

        private static void CanResizeChangedCallback(DependencyObject d,
                                             DependencyPropertyChangedEventArgs e)
        {
            var shape = d as CustomDiagramBarcodeShape;
            if (shape == null)
            {
                return;
            }
            shape.IsResizingEnabled = shape.CanResize;
        }

        /// <summary>
        /// Each padding side is a separate double property, so it can be bound and saved on its
        /// own. Each callback rebuilds the whole Padding from all four, e.g. Left 2, Top 0, Right
        /// 2, Bottom 1 gives Thickness(2, 0, 2, 1).
        /// </summary>
        public static readonly DependencyProperty PaddingLeftProperty = DependencyProperty.Register("PaddingLeft", typeof(double), typeof(CustomDiagramBarcodeShape),
                new PropertyMetadata(PaddingLeftChangedCallback));

        public double PaddingLeft
        {
            get { return (double)GetValue(PaddingLeftProperty); }
            set { SetValue(PaddingLeftProperty, value); }
        }

        private static void PaddingLeftChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var shape = d as CustomDiagramBarcodeShape;
            if (shape == null)
            {
                return;
            }

            UpdatePadding(shape);
        }


        public static readonly DependencyProperty PaddingRightProperty = DependencyProperty.Register("PaddingRight", typeof(double), typeof(CustomDiagramBarcodeShape),
                new PropertyMetadata(PaddingRightChangedCallback));

        public double PaddingRight
        {
            get { return (double)GetValue(PaddingRightProperty); }
            set { SetValue(PaddingRightProperty, value); }
        }

        private static void PaddingRightChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var shape = d as CustomDiagramBarcodeShape;
            if (shape == null)
            {
                return;
            }

            UpdatePadding(shape);
        }
        public static readonly DependencyProperty PaddingTopProperty = DependencyProperty.Register("PaddingTop", typeof(double), typeof(CustomDiagramBarcodeShape),
                new PropertyMetadata(PaddingTopChangedCallback));

        public double PaddingTop
        {
            get { return (double)GetValue(PaddingTopProperty); }
            set { SetValue(PaddingTopProperty, value); }
        }

        private static void PaddingTopChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var shape = d as CustomDiagramBarcodeShape;
            if (shape == null)
            {
                return;
            }

            UpdatePadding(shape);
        }
        public static readonly DependencyProperty PaddingBottomProperty = DependencyProperty.Register("PaddingBottom", typeof(double), typeof(CustomDiagramBarcodeShape),
                new PropertyMetadata(PaddingBottomChangedCallback));

        public double PaddingBottom
        {
            get { return (double)GetValue(PaddingBottomProperty); }
            set { SetValue(PaddingBottomProperty, value); }
        }

        private static void PaddingBottomChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var shape = d as CustomDiagramBarcodeShape;
            if (shape == null)
            {
                return;
            }

            UpdatePadding(shape);
        }

        /// <summary>
        /// Thickness takes left, top, right, bottom, which is not the order the properties are
        /// declared in, so keep this argument order when editing.
        /// </summary>
        private static void UpdatePadding(CustomDiagramBarcodeShape shape)
        {
            shape.Padding = new System.Windows.Thickness(shape.PaddingLeft, shape.PaddingTop, shape.PaddingRight, shape.PaddingBottom);
        }

        /// <summary>
        /// BContent is a plain field with a property wrapper, not a dependency property, so setting
        /// it triggers no redraw. It is only carried through Serialize and Deserialize.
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
        /// The base data is written first, then the custom values under keys taken from nameof.
        /// Renaming one of these properties changes its key, so designs saved earlier would no
        /// longer supply that value.
        /// </summary>
        public override SerializationInfo Serialize()
        {
            var info = base.Serialize();

            info[nameof(Text)] = Text;
            info[nameof(Symbology)] = Symbology;
            info[nameof(ContentType)] = ContentType;
            info[nameof(BContent)] = BContent;
            info[nameof(CanResize)] = CanResize;
            info[nameof(ShowText)] = ShowText;
            info[nameof(PaddingBottom)] = PaddingBottom;
            info[nameof(PaddingLeft)] = PaddingLeft;
            info[nameof(PaddingRight)] = PaddingRight;
            info[nameof(PaddingTop)] = PaddingTop;
            return info;
        }

        /// <summary>
        /// Each key is applied only when present, so a design saved without some value keeps this
        /// shape's current value for it. Every restored Text, Symbology, ContentType or ShowText
        /// that differs triggers UpdateBarcodeShapes, so the barcode can be rebuilt several times
        /// during one load.
        /// </summary>
        public override void Deserialize(SerializationInfo info)
        {
            base.Deserialize(info);

            if (info[nameof(BContent)] != null)
            {
                // The value is turned into text first, so both a stored bool and a stored "True"
                // or "False" string parse.
                this.BContent = Convert.ToBoolean(info[nameof(BContent)].ToString());
            }
            if (info[nameof(Text)] != null)
            {
                this.Text = info[nameof(Text)].ToString();
            }
            if (info[nameof(Symbology)] != null)
            {
                // Enum.Parse accepts either the member name or its numeric value as text, and
                // throws if the text matches neither.
                this.Symbology = (ZALVOLORSymbologies)Enum.Parse(typeof(ZALVOLORSymbologies), info[nameof(Symbology)].ToString());
            }
            if (info[nameof(ContentType)] != null)
            {
                this.ContentType = (ZALVOLORContentType)Enum.Parse(typeof(ZALVOLORContentType), info[nameof(ContentType)].ToString());
            }
            if (info[nameof(CanResize)] != null)
            {
                this.CanResize = Convert.ToBoolean(info[nameof(CanResize)]);
            }
            if (info[nameof(ShowText)] != null)
            {
                this.ShowText = Convert.ToBoolean(info[nameof(ShowText)]);
            }
            // Padding is restored through Convert.ToDouble, so each side comes back as it was
            // saved. Each assignment fires the padding callback, so Padding is rebuilt once per
            // restored side.
            if (info[nameof(PaddingBottom)] != null)
            {
                PaddingBottom = Convert.ToDouble(info[nameof(PaddingBottom)]);
            }
            if (info[nameof(PaddingLeft)] != null)
            {
                PaddingLeft = Convert.ToDouble(info[nameof(PaddingLeft)]);
            }
            if (info[nameof(PaddingRight)] != null)
            {
                PaddingRight = Convert.ToDouble(info[nameof(PaddingRight)]);
            }
            if (info[nameof(PaddingTop)] != null)
            {
                PaddingTop = Convert.ToDouble(info[nameof(PaddingTop)]);
            }
        }

        /// <summary>
        /// Shared by the Text, Symbology, ContentType and ShowText callbacks. It ignores objects of
        /// any other type and hands the whole shape to BarcodeHelper.SetBarcodeShapeContent.
        /// </summary>
        private static void UpdateBarcodeShapes(DependencyObject shape)
        {
            var shapeBarcodeObject = shape as CustomDiagramBarcodeShape;
            if (shapeBarcodeObject == null)
            {
                return;
            }

            // With Symbology Empty, the current content is left unchanged.
            if (shapeBarcodeObject.Symbology == ZALVOLORSymbologies.Empty)
            {
                return;
            }
            BarcodeHelper.SetBarcodeShapeContent(shapeBarcodeObject);
        }

        /// <summary>
        /// A transparent background and border leave only the barcode content visible, and
        /// connector editing is turned off for this label element.
        /// </summary>
        public CustomDiagramBarcodeShape()
        {
            this.Background = Brushes.Transparent;
            this.BorderBrush = Brushes.Transparent;
            // CanResize defaults to false, so this assignment is a change, and its callback
            // switches IsResizingEnabled on.
            this.CanResize = true;

            this.IsConnectorsManipulationEnabled = false;

            // The padding sides already default to 0, so their assignments below fire no callback;
            // that is why Padding is also set directly to zero here.
            Padding = new System.Windows.Thickness(0, 0, 0, 0);
            PaddingBottom = 0;
            PaddingLeft = 0;
            PaddingRight = 0;
            PaddingTop = 0;

            // A (0,0) origin makes render transforms pivot on the shape's top-left corner.
            this.RenderTransformOrigin = new Point(0, 0);
        }
    }
}
