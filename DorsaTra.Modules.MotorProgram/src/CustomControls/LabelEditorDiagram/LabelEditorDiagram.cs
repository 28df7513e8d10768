/*
 * Hosts the label editor canvas as a Telerik RadDiagram that registers five custom drawing tools,
 * keeps QR and hybrid QR barcodes square while they are resized, and stores font style and padding
 * with each shape or connection when the diagram is serialized. Setting DrawablePicture clears the
 * canvas, maps the picture into diagram items and then raises InitializeComplete. A settings pane
 * attached through SetRelatedSettingsPaneView is refreshed after rotation and selection-bound
 * changes. Sizes captured in PreviewResize are kept in _ratios and read back in Resize, so those
 * two handlers work as a pair.
 */
using DorsaTra.Modules.MotorProgram.Business.LabelEditor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.Diagrams;
using Telerik.Windows.Controls.Diagrams.Extensions;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Diagrams.Core;
using System.Windows.Shapes;
using System.Windows.Input;
using Telerik.Windows.Controls;
using System.Collections.Specialized;
using DorsaTra.Modules.MotorProgram.Converters;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Utilities.Miscellaneous;


namespace DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram
{
    public class LabelEditorDiagram : RadDiagram, IDisposable
    {
        /// <summary>
        /// Raised at the end of DrawablePictureChangedCallback, both after a picture has been
        /// loaded and when the new picture is null.
        /// </summary>
        public event EventHandler InitializeComplete;
        
        SettingsPaneView _settingsPaneView = null;
        private ToolService _service;

        /// <summary>
        /// Maps each QR barcode shape being resized to its width and height from before the resize;
        /// PreviewResize fills it and Resize reads it.
        /// </summary>
        private Dictionary<object, Tuple<double, double>> _ratios = new Dictionary<object, Tuple<double, double>>();

        /// <summary>
        /// Wires every diagram event handler first, then adds the custom tools to the tool service
        /// so they can be picked from its ToolList.
        /// </summary>
        public LabelEditorDiagram()
        {
            _handle = new SafeFileHandle(IntPtr.Zero, true);

            SelectionChanged += LabelEditorDiagram_SelectionChanged;
            Items.CollectionChanged += Items_CollectionChanged;


            SelectionBoundsChanged += LabelEditorDiagram_SelectionBoundsChanged;

            Rotate += LabelEditorDiagram_Rotate;

            PreviewResize += LabelEditorDiagram_PreviewResize;
            Resize += LabelEditorDiagram_Resize;

            ConnectionSerialized += LabelEditorDiagram_ConnectionSerialized;
            ConnectionDeserialized += LabelEditorDiagram_ConnectionDeserialized;
            ShapeSerialized += LabelEditorDiagram_ShapeSerialized;
            ShapeDeserialized += LabelEditorDiagram_ShapeDeserialized;

            ViewportChanged += LabelEditorDiagram_ViewportChanged;

            PreviewKeyDown += LabelEditorDiagram_PreviewKeyDown;

            // The tool service is resolved and cast to the concrete ToolService because its
            // ToolList is used to register the extra tools.
            _service = (ServiceLocator.GetService<IToolService>() as ToolService);

            _service.ToolList.Add(new DiagramImageTool("Custom Image Tool"));
            _service.ToolList.Add(new DiagramRectangleTool("Custom Rectangle Tool"));
            _service.ToolList.Add(new DiagramEllipseTool("Custom Ellipse Tool"));
            _service.ToolList.Add(new DiagramBarcodeTool("Custom Barcode Tool"));
            _service.ToolList.Add(new DiagramTextTool("Custom Text Tool"));

            // Hides the diagram's information adorner for every item in this editor.
            IsInformationAdornerVisible = false;
        }


        /// <summary>
        /// Swallows Ctrl plus any arrow key so the diagram's own handling of that combination never
        /// runs; plain arrow keys and other shortcuts pass through unchanged.
        /// </summary>
        private void LabelEditorDiagram_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            bool isArrowKey = (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down);
            bool isCtrlPressed = Keyboard.Modifiers.HasFlag(ModifierKeys.Control);

            if (isArrowKey && isCtrlPressed)
            {
                e.Handled = true;
                return;
            }
        }



        /// <summary>
        /// Clamps the viewport's top-left corner to zero and brings the clamped area into view, so
        /// the editor never scrolls into negative coordinates; a viewport at (-50, 20) sized 800 by
        /// 600 becomes (0, 20) with the same size.
        /// </summary>
        private void LabelEditorDiagram_ViewportChanged(object sender, Telerik.Windows.Diagrams.Core.PropertyEventArgs<System.Windows.Rect> e)
        {
            double left = Math.Max(0, e.NewValue.Left);
            double top = Math.Max(0, e.NewValue.Top);
            BringIntoView(new Rect(left, top, e.NewValue.Width, e.NewValue.Height), false);
        }

        private void LabelEditorDiagram_ConnectionSerialized(object sender, ConnectionSerializationRoutedEventArgs e)
        {
            this.SerializeShapeFontStyle(e.Connection as RadDiagramItem, e.SerializationInfo);
        }

        private void LabelEditorDiagram_ConnectionDeserialized(object sender, ConnectionSerializationRoutedEventArgs e)
        {
            this.DeserializeShapeFontStyle(e.Connection as RadDiagramItem, e.SerializationInfo);
        }

        private void LabelEditorDiagram_ShapeSerialized(object sender, ShapeSerializationRoutedEventArgs e)
        {
            this.SerializeShapeFontStyle(e.Shape as RadDiagramItem, e.SerializationInfo);
        }

        private void LabelEditorDiagram_ShapeDeserialized(object sender, ShapeSerializationRoutedEventArgs e)
        {
            this.DeserializeShapeFontStyle(e.Shape as RadDiagramItem, e.SerializationInfo);
        }
                              
        /// <summary>
        /// Writes FontStyle, the Padding object, and each padding side under its own key;
        /// DeserializeShapeFontStyle rebuilds the padding from the four side keys rather than from
        /// the Padding entry.
        /// </summary>
        private void SerializeShapeFontStyle(RadDiagramItem diagramItem, SerializationInfo info)
        {
            info[nameof(diagramItem.FontStyle)] = diagramItem.FontStyle;
            info[nameof(diagramItem.Padding)] = diagramItem.Padding;
            info["LeftPadding"] = diagramItem.Padding.Left;
            info["TopPadding"] = diagramItem.Padding.Top;
            info["RightPadding"] = diagramItem.Padding.Right;
            info["BottomPadding"] = diagramItem.Padding.Bottom;
        }

        /// <summary>
        /// Restores padding and font style saved by SerializeShapeFontStyle; each part is applied
        /// only when its key is present, so data saved without them leaves the item's values as
        /// they are.
        /// </summary>
        private void DeserializeShapeFontStyle(RadDiagramItem diagramItem, SerializationInfo info)
        {
            if (info[nameof(diagramItem.Padding)] != null && diagramItem != null)
            {
                diagramItem.Padding = new Thickness()
                {
                    Left = Convert.ToDouble(info["LeftPadding"]),
                    Top = Convert.ToDouble(info["TopPadding"]),
                    Right = Convert.ToDouble(info["RightPadding"]),
                    Bottom = Convert.ToDouble(info["BottomPadding"])
                };
            }

            if (info[nameof(diagramItem.FontStyle)] == null || diagramItem == null)
            {
                return;
            }                        

            // The saved FontStyle text is upper-cased before matching, so "Italic" matches
            // ITALIC_CAPTION; any value other than italic or oblique becomes Normal.
            switch (info[nameof(diagramItem.FontStyle)].ToString().ToUpper())
            {
                case ITALIC_CAPTION:
                    diagramItem.FontStyle = FontStyles.Italic;
                    break;
                case OBLIQUE_CAPTION:
                    diagramItem.FontStyle = FontStyles.Oblique;
                    break;
                default:
                    diagramItem.FontStyle = FontStyles.Normal;
                    break;
            }
        }

        /// <summary>
        /// Does nothing until a pane has been attached; toggling IsActive off and then on, in that
        /// order, makes anything that reacts to the pane becoming active run again with the current
        /// selection.
        /// </summary>
        public void RefreshSettingsPaneView()
        {
            if (_settingsPaneView != null)
            {
                _settingsPaneView.IsActive = false;
                _settingsPaneView.IsActive = true;
            }
        }

        /// <summary>
        /// Records the pre-resize size of each QR or hybrid QR barcode, overwriting any earlier
        /// entry for the same shape, so Resize can tell which side the user dragged.
        /// </summary>
        private void LabelEditorDiagram_PreviewResize(object sender, ResizeRoutedEventArgs e)
        {
            foreach (var item in e.Items)
            {
                var barcode = item as CustomDiagramBarcodeShape;
                if (barcode != null)
                {
                    if (barcode.Symbology == ZALVOLORSymbologies.HYBRID_QR || barcode.Symbology == ZALVOLORSymbologies.QR)
                    {
                        _ratios[barcode] = new Tuple<double, double>(barcode.Width, barcode.Height);
                    }
                }
            }
        }

        /// <summary>
        /// Squares QR barcodes after a resize by copying the side that changed more onto the other,
        /// then sizes the barcode content to the new width plus a quarter of it, rounded.
        /// </summary>
        private void LabelEditorDiagram_Resize(object sender, ResizeRoutedEventArgs e)
        {
            foreach (var item in e.Items)
            {
                var barcode = item as CustomDiagramBarcodeShape;
                if (barcode != null)
                {
                    if (barcode.Symbology == ZALVOLORSymbologies.HYBRID_QR || barcode.Symbology == ZALVOLORSymbologies.QR)
                    {
                        var ratio = _ratios[barcode];

                        // Example: stored 100 by 100, new size 130 by 105; the width moved 30 and
                        // the height 5, so the height becomes 130. When both sides moved by the
                        // same amount the shape is left as it is.
                        if (Math.Abs(ratio.Item1 - barcode.Width) > Math.Abs(ratio.Item2 - barcode.Height))
                        {
                            barcode.Height = barcode.Width;
                        }
                        else if (Math.Abs(ratio.Item1 - barcode.Width) < Math.Abs(ratio.Item2 - barcode.Height))
                        {
                            barcode.Width = barcode.Height;
                        }

                        // The barcode content may be a plain Image or a RadBarcodeQR; each is
                        // sized the same way.
                        var image = barcode.Content as Image;

                        if (image != null)
                        {
                            // With a width of 120 the content becomes 120 + Math.Round(30) = 150
                            // on both sides; Math.Round rounds halves to even, so a quarter of 130
                            // (32.5) adds 32.
                            image.Width = image.Height = barcode.Width + Math.Round(barcode.Width / 4);
                            // Continuing here moves on to the next resized item, so every QR
                            // barcode in the selection is processed in this pass.
                            continue;
                        }
                        else
                        {
                            var telerikQR = barcode.Content as Telerik.Windows.Controls.RadBarcodeQR;

                            if (telerikQR != null)
                            {
                                telerikQR.Width = telerikQR.Height = barcode.Width + Math.Round(barcode.Width / 4);
                                continue;
                            }
                        }
                    }
                }
            }
        }


        private void LabelEditorDiagram_Rotate(object sender, RotateRoutedEventArgs e)
        {
            RefreshSettingsPaneView();
        }

        private void LabelEditorDiagram_SelectionBoundsChanged(object sender, EventArgs e)
        {
            RefreshSettingsPaneView();

            // Turns off connector manipulation on every shape that is not a connection each time
            // the selection bounds change, so shapes that enabled it again are reset.
            foreach (var shape in Shapes.Where(shape => shape.IsConnectorsManipulationEnabled == true && !(shape is IConnection)))
            {
                shape.IsConnectorsManipulationEnabled = false;
            }
        }

        /// <summary>
        /// On additions, selects each new item in turn, so after a multi-item add the last one is
        /// the SelectedItem, and blocks connector manipulation on anything that is not a
        /// connection.
        /// </summary>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var newItem in e.NewItems)
                {
                    var shape = newItem as RadDiagramItem;

                    SelectedItem = shape;

                    if (!(newItem is IConnection))
                    {
                        shape.IsConnectorsManipulationEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Re-assigns Items to ShapesCollection so the dependency property is set whenever the
        /// selection changes.
        /// </summary>
        void LabelEditorDiagram_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ShapesCollection = Items;
        }

        public void SetRelatedSettingsPaneView(SettingsPaneView settingsPaneView)
        {
            _settingsPaneView = settingsPaneView;
        }

        #region DependencyProperties

        public static readonly DependencyProperty IsDrawingAreaSelectedProperty = DependencyProperty.RegisterAttached("IsDrawingAreaSelected", typeof(bool), typeof(LabelEditorDiagram));
        public static readonly DependencyProperty ShapesCollectionProperty = DependencyProperty.RegisterAttached("ShapesCollection", typeof(DiagramItemCollection), typeof(LabelEditorDiagram));
        public static readonly DependencyProperty DrawablePictureProperty = DependencyProperty.RegisterAttached("DrawablePicture", typeof(DrawablePicture), typeof(LabelEditorDiagram), new PropertyMetadata(DrawablePictureChangedCallback));

        public static readonly DependencyProperty LeftMarginProperty = DependencyProperty.RegisterAttached("LeftMargin", typeof(double), typeof(LabelEditorDiagram));
        public static readonly DependencyProperty TopMarginProperty = DependencyProperty.RegisterAttached("TopMargin", typeof(double), typeof(LabelEditorDiagram));
        public static readonly DependencyProperty RightMarginProperty = DependencyProperty.RegisterAttached("RightMargin", typeof(double), typeof(LabelEditorDiagram));
        public static readonly DependencyProperty BottomMarginProperty = DependencyProperty.RegisterAttached("BottomMargin", typeof(double), typeof(LabelEditorDiagram));

        private const string ITALIC_CAPTION = "ITALIC";
        private const string OBLIQUE_CAPTION = "OBLIQUE";

        private const int DIVIDE_SIZE_BY = 4;

        #endregion


        #region DependencyPropertiesAccessors

        public bool IsDrawingAreaSelected
        {
            get { return (bool)GetValue(IsDrawingAreaSelectedProperty); }
            set { SetValue(IsDrawingAreaSelectedProperty, value); }
        }

        /// <summary>
        /// The getter returns the live Items collection rather than the stored dependency-property
        /// value; only the setter goes through ShapesCollectionProperty.
        /// </summary>
        public DiagramItemCollection ShapesCollection
        {
            get { return Items; }
            set { SetValue(ShapesCollectionProperty, value); }
        }

        /// <summary>
        /// Loads a new DrawablePicture into the diagram: a null picture leaves the current items
        /// and only raises InitializeComplete, and any other value replaces the diagram's contents.
        /// </summary>
        private static void DrawablePictureChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var labelEditorDiagram = d as LabelEditorDiagram;

            if (labelEditorDiagram == null)
            {
                return;
            }

            var drawablePicture = e.NewValue as DrawablePicture;

            if (drawablePicture == null)
            {
                labelEditorDiagram.InitializeComplete?.Invoke(labelEditorDiagram, null);

                return;
            }

            // The diagram is emptied before mapping so items from the previous picture are not
            // kept alongside the new ones.
            labelEditorDiagram.Clear();

            LabelEditorMapper.ToRadDiagram(drawablePicture, ref labelEditorDiagram);

            LabelEditorMapper.FromDrawablesToShapes(labelEditorDiagram.Items, drawablePicture);

            // Items added through Items trigger the Add handler, which selects them; clearing
            // IsSelected on every item and SelectedItem afterwards leaves the loaded label with
            // nothing selected.
            foreach (var childItem in labelEditorDiagram.Items)
            {
                var writeableChildItem = childItem as RadDiagramItem;

                if (writeableChildItem != null)
                {
                    writeableChildItem.IsSelected = false;
                }
            }

            labelEditorDiagram.SelectedItem = null;

            // Raised only after mapping and deselection, so subscribers see the fully loaded,
            // unselected diagram.
            labelEditorDiagram.InitializeComplete?.Invoke(labelEditorDiagram, null);
        }
        public DrawablePicture DrawablePicture
        {
            get { return GetValue(DrawablePictureProperty) as DrawablePicture; }
            set { SetValue(DrawablePictureProperty, value); }
        }

        public double LeftMargin
        {
            get { return (double)GetValue(LeftMarginProperty); }
            set { SetValue(LeftMarginProperty, value); }
        }

        public double TopMargin
        {
            get { return (double)GetValue(TopMarginProperty); }
            set { SetValue(TopMarginProperty, value); }
        }

        public double RightMargin
        {
            get { return (double)GetValue(RightMarginProperty); }
            set { SetValue(RightMarginProperty, value); }
        }

        public double BottomMargin
        {
            get { return (double)GetValue(BottomMarginProperty); }
            set { SetValue(BottomMarginProperty, value); }
        }

        #endregion  


        #region [- IDisposable -]


        private readonly SafeHandle _handle;
        private bool _disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once; later calls return at once because _disposed is set at the end. Managed
        /// cleanup, disposing _handle and detaching the SelectionChanged handler, happens only when
        /// called from Dispose().
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                _handle.Dispose();

                SelectionChanged -= LabelEditorDiagram_SelectionChanged;
            }

            _disposed = true;
        }

        #endregion
    }
}
