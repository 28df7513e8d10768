/*
 * Converts saved label designs to and from the shapes of a Telerik RadDiagram label editor, in
 * both directions. Page settings go to and from the diagram itself. FromDrawablesToShapes walks a
 * picture's drawables, picks a per-type ToRadShape by runtime type, and adds the results to the
 * diagram's item collection. The reverse ToDrawable* methods each read one canvas shape back into
 * a new drawable. Both directions share private helpers for size, style, text/font and
 * rotation/selection/z-order. Drawables whose Source equals the marker string compared throughout
 * keep their stored opacity, font colour and font size; all others get fixed defaults and a
 * font-size unit conversion.
 */
using DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram;
using DorsaTra.Modules.MotorProgram.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Shared.UIControls.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Barcode;
using Telerik.Windows.Controls.Diagrams;
using Telerik.Windows.Diagrams.Core;

namespace DorsaTra.Modules.MotorProgram.Business.LabelEditor
{
    /// <summary>
    /// Extension methods that provide mapping between Drawables and RadShapes
    /// </summary>
    public static class LabelEditorMapper
    {
        #region Constants

        /// <summary>
        /// Fallbacks used by GetShapeTextPropertiesFromDrawable when a drawable has no font, or its
        /// font name is missing from the diagram's font list.
        /// </summary>
        private const string DEAFULT_FONT = "Arial";
        private const double DEAFULT_FONT_SIZE = 12;

        /// <summary>
        /// Values stored in Drawable.BackgroundBrushType. On load only the linear value is tested,
        /// so any other non-empty value with gradient stops produces a radial brush.
        /// </summary>
        private const string LINEAR_GRADIANT_BRUSH = "Linear";
        private const string RADIAL_GRADIANT_BRUSH = "Radial";
        private const string SOLID_BRUSH = "SOLID";

        /// <summary>
        /// Opacity given to lines whose Source is not the marker string.
        /// </summary>
        private const int DEFAULT_OPACITY = 100;

        private const double DEFAULT_WIDTH = 600;
        private const double DEFAULT_HEIGHT = 300;

        /// <summary>
        /// Applied as a uniform Padding on every shape mapped through
        /// GetSizePropertiesFromDrawable.
        /// </summary>
        private const double TEXT_SHAPE_PADDING = -1;

        #endregion

        #region Drawable Picture Sittings Mapping

        /// <summary>
        /// Both arguments must be non-null, or the method returns without changing anything.
        /// </summary>
        public static void ToRadDiagram(this DrawablePicture drawable, ref LabelEditorDiagram diagram)
        {
            if (drawable == null || diagram == null)
            {
                return;
            }

            // Page width and height are stored in inches and go through FromInchToDip. Margins are
            // copied unconverted.
            diagram.Width = DorsaTra.Common.Helpers.PixelConversions.FromInchToDip(drawable.PageSettings_Width);
            diagram.Height = DorsaTra.Common.Helpers.PixelConversions.FromInchToDip(drawable.PageSettings_Height);

            // Margins pass through as stored, with no unit conversion, unlike the page size above.
            diagram.LeftMargin = drawable.PageSettings_MarginLeft;
            diagram.TopMargin = drawable.PageSettings_MarginTop;
            diagram.RightMargin = drawable.PageSettings_MarginRight;
            diagram.BottomMargin = drawable.PageSettings_MarginBottom;

            diagram.Background = FromIntegerToColor(drawable.BackColorArgb);
        }

        /// <summary>
        /// Returns silently when either argument is null. The diagram background is not written
        /// back.
        /// </summary>
        public static void ToDrawablePicture(this LabelEditorDiagram diagram, ref DrawablePicture drawable)
        {
            if (drawable == null || diagram == null)
            {
                return;
            }

            // Width and Height are copied in the diagram's own units, with no inch conversion, so
            // this is not the exact inverse of ToRadDiagram.
            drawable.PageSettings_Width = (float)diagram.Width;
            drawable.PageSettings_Height = (float)diagram.Height;

            drawable.PageSettings_MarginLeft = (float)diagram.LeftMargin;
            drawable.PageSettings_MarginTop = (float)diagram.TopMargin;
            drawable.PageSettings_MarginRight = (float)diagram.RightMargin;
            drawable.PageSettings_MarginBottom = (float)diagram.BottomMargin;
        }

        #endregion

        #region Rad Diagram to Drawable Mapping
        /// <summary>
        /// Convenience overload that delegates with both shifts set to zero.
        /// </summary>
        public static void FromDrawablesToShapes(DiagramItemCollection shapesCollection, DrawablePicture drawablePicture)
        {
            FromDrawablesToShapes(shapesCollection, drawablePicture, 0, 0);
        }

        /// <summary>
        /// Appends a canvas item to shapesCollection for each drawable, in list order. Lines become
        /// RadDiagramConnection objects. Every other type becomes a RadDiagramShapeBase, and a null
        /// result, such as an image with no bytes, is not added.
        /// </summary>
        public static void FromDrawablesToShapes(DiagramItemCollection shapesCollection, DrawablePicture drawablePicture, int horizontalShift, int verticalShift)
        {
            RadDiagramShapeBase shape = null;
            foreach (Drawable drawable in drawablePicture.Drawables)
            {
                if (drawable is DrawableRectangle)
                {
                    shape = (drawable as DrawableRectangle).ToRadShape();
                }
                else if (drawable is DrawableImage)
                {
                    shape = (drawable as DrawableImage).ToRadShape();
                }
                else if (drawable is DrawableText)
                {
                    // Text whose X2 >= X1 and Y2 >= Y1 gets the text-block shape. Otherwise it
                    // goes through ToRadShapeOld. For example, X1 = 10 and X2 = 5 takes the old
                    // path.
                    if ((drawable.X2 > drawable.X1 || drawable.X2 == drawable.X1) && (drawable.Y2 > drawable.Y1 || drawable.Y2 == drawable.Y1))
                    {
                        shape = (drawable as DrawableText).ToRadShape();
                    }
                    else
                    {
                        shape = (drawable as DrawableText).ToRadShapeOld();
                    }                       
                }
                else if (drawable is DrawableEllipse)
                {
                    shape = (drawable as DrawableEllipse).ToRadShape();
                }
                else if (drawable is DrawableBarcode)
                {
                    shape = (drawable as DrawableBarcode).ToRadShape();
                }
                else if (drawable is DrawableLine)
                {
                    // A connection is not a RadDiagramShapeBase, so it is added here, and continue
                    // skips the shared add below.
                    var line = (drawable as DrawableLine).ToRadShape();
                    shapesCollection.Add(line);
                    continue;
                }

                // Guards against the null that ToRadShape(DrawableImage) returns when the decoded
                // image has no bytes.
                if (shape != null)
                {
                    shapesCollection.Add(shape);
                }
            }
        }

        /// <summary>
        /// Builds a rectangle shape through the four shared helpers. Style runs first, then size,
        /// text and rotation/selection/z-order. The reverse is ToDrawableRectangle.
        /// </summary>
        public static RadDiagramShapeBase ToRadShape(this DrawableRectangle drawable)
        {
            CustomDiagramRectangleShape rectShape = new CustomDiagramRectangleShape()
            {
                Geometry = ShapeFactory.GetShapeGeometry(CommonShapeType.RectangleShape)
            };

            // Style must run before text. For non-marker text drawables, style forces a
            // transparent background, and text later sets the foreground.
            GetStylePropertiesFromDrawable(rectShape, drawable);
            GetSizePropertiesFromDrawable(rectShape, drawable);
            GetShapeTextPropertiesFromDrawable(rectShape, drawable);
            GetSharedDrawableFeilds(rectShape, drawable);

            return rectShape;
        }

        /// <summary>
        /// Reads position, extent, brushes, font and shared state back from any
        /// RadDiagramShapeBase. The helpers expect solid brushes, except for a gradient background.
        /// </summary>
        public static DrawableRectangle ToDrawableRectangle(this RadDiagramShapeBase radShape)
        {
            DrawableRectangle drawable = new DrawableRectangle();
            GetSizePropertiesToDrawable(radShape, drawable);
            GetStylePropertiesToDrawable(radShape, drawable);
            GetShapeTextPropertiesToDrawable(radShape, drawable);
            GetSharedRadSHapesFeilds(radShape, drawable);
            return drawable;
        }

        /// <summary>
        /// Same helper sequence as the rectangle. Only the geometry and the concrete shape class
        /// differ.
        /// </summary>
        public static RadDiagramShapeBase ToRadShape(this DrawableEllipse drawable)
        {
            CustomDiagramEllipseShape ellipseShape = new CustomDiagramEllipseShape()
            {
                Geometry = ShapeFactory.GetShapeGeometry(CommonShapeType.EllipseShape)
            };

            GetStylePropertiesFromDrawable(ellipseShape, drawable);
            GetSizePropertiesFromDrawable(ellipseShape, drawable);
            GetShapeTextPropertiesFromDrawable(ellipseShape, drawable);
            GetSharedDrawableFeilds(ellipseShape, drawable);

            return ellipseShape;
        }

        /// <summary>
        /// Mirror of ToDrawableRectangle, producing a DrawableEllipse.
        /// </summary>
        public static DrawableEllipse ToDrawableEllipse(this RadDiagramShapeBase radShape)
        {
            var drawable = new DrawableEllipse();
            GetSizePropertiesToDrawable(radShape, drawable);
            GetStylePropertiesToDrawable(radShape, drawable);
            GetShapeTextPropertiesToDrawable(radShape, drawable);
            GetSharedRadSHapesFeilds(radShape, drawable);

            return drawable;
        }

        /// <summary>
        /// New-style text, reached only when X2 &gt;= X1 and Y2 &gt;= Y1. Builds a
        /// CustomDiagramTextBlockShape through GetRadTextBox.
        /// </summary>
        public static RadDiagramShapeBase ToRadShape(this DrawableText drawable)
        {
            return GetRadTextBox(drawable);
        }

        /// <summary>
        /// Text path for drawables whose end corner lies left of or above the start corner. It runs
        /// the same four helpers as rectangles, so the font size goes through GetFontSize.
        /// </summary>
        public static RadDiagramShapeBase ToRadShapeOld(this DrawableText drawable)
        {
            RadDiagramTextShape textShape = new RadDiagramTextShape();

            GetStylePropertiesFromDrawable(textShape, drawable);
            GetSizePropertiesFromDrawable(textShape, drawable);
            GetShapeTextPropertiesFromDrawable(textShape, drawable);
            GetSharedDrawableFeilds(textShape, drawable);

            // Word-wrapped text with no Source is narrowed to fit MaxWidth. The right edge is
            // capped at MaxWidth - 25.
            if (drawable.WordWrap == true && string.IsNullOrEmpty(drawable.Source))
            {
                // Example: MaxWidth = 300, X1 = 20, X2 = 400 gives Math.Min(275, 400) - 20 = 255.
                double wrappedWidth = Math.Min(drawable.MaxWidth - 25, drawable.X2) - drawable.X1;
                if (wrappedWidth > 0)
                {
                    textShape.Width = wrappedWidth;
                }
            }

            // Every drawable whose Source is not the marker string gets a left margin of 2. The
            // other three margin sides are kept.
            if (string.IsNullOrEmpty(drawable.Source) || drawable.Source  != "NewMELVAVELTool")
            {
                textShape.Margin = new Thickness(2, textShape.Margin.Top, textShape.Margin.Right, textShape.Margin.Bottom);
            }

            return textShape;
        }

        /// <summary>
        /// Expects a CustomDiagramTextBlockShape. With any other shape the as cast yields null, and
        /// reading ContentText throws after SetDrawableFields has run.
        /// </summary>
        public static DrawableText ToDrawableTextShape(this RadDiagramShapeBase radShape)
        {
            CustomDiagramTextBlockShape textShape = radShape as CustomDiagramTextBlockShape;

            DrawableText drawable = new DrawableText();
            SetDrawableFields(drawable, radShape);
            drawable.Text = textShape.ContentText;
            drawable.ContentType = textShape.ContentType;
            // Rebuilt as a pixel-unit font, so GetFontSize returns the size unchanged on the next
            // load.
            drawable.Font = InitializeFont(textShape.FontFamily.ToString(), textShape.FontSize,
                textShape.Italic ? FontStyles.Italic : FontStyles.Normal,
                textShape.Bold ? FontWeights.Bold : FontWeights.Normal);
            // ForegroundC is parsed as an HTML colour string. GetRadTextBox writes it as "#RRGGBB"
            // through HexConverter.
            System.Drawing.Color color = System.Drawing.ColorTranslator.FromHtml(textShape.ForegroundC);
            drawable.FontColor = color;
            drawable.BContent = textShape.BContent;
            drawable.ZIndex = radShape.ZIndex;
            return drawable;
        }

        /// <summary>
        /// Maps a saved line onto a RadDiagramConnection. Start and end points come from X1/Y1 and
        /// X2/Y2, and Position is the start point. Opacity is kept only for marker-source
        /// drawables.
        /// </summary>
        public static RadDiagramConnection ToRadShape(this DrawableLine drawable)
        {
            RadDiagramConnection connection = new RadDiagramConnection()
            {
                StartPoint = new Point(drawable.X1, drawable.Y1),
                EndPoint = new Point(drawable.X2, drawable.Y2),
                StrokeThickness = drawable.LineWidth,
                Stroke = FromIntegerToColor(drawable.ForeColorArgb),
                Position = new Point(drawable.X1, drawable.Y1),
                Opacity = drawable.Source == "NewMELVAVELTool" ? drawable.Opacity : DEFAULT_OPACITY,
                StrokeDashArray = drawable.StrockDash,
                SourceCapType = drawable.SourceCapType,
                TargetCapType = drawable.TargetCapType,
                SourceCapSize = new Size(drawable.SourceCapWidth, drawable.SourceCapHeight),
                TargetCapSize = new Size(drawable.TargetCapWidth, drawable.TargetCapHeight),
                ConnectionType = drawable.LineType,
                IsSelected = drawable.IsSelected,
                IsEditable = !drawable.IsReadOnly,
                IsConnectorsManipulationEnabled = true,
                ZIndex = drawable.ZIndex
            };

            // A null ConnectionPoints list leaves the connection with no intermediate points.
            if (drawable.ConnectionPoints != null)
            {
                foreach (Point p in drawable.ConnectionPoints)
                {
                    connection.ConnectionPoints.Add(p);
                }
            }

            // Connections carry text too, so Content, font and foreground are set by the same
            // helper as shapes.
            GetShapeTextPropertiesFromDrawable(connection, drawable);

            return connection;
        }

        /// <summary>
        /// Stroke and Foreground must be SolidColorBrush instances. Another brush type fails at the
        /// cast, and a null brush fails when Color is read.
        /// </summary>
        public static DrawableLine ToDrawableLine(this RadDiagramConnection radShape)
        {
            DrawableLine drawable = new DrawableLine();
            // Uses the connection overload, which takes X1/Y1 from StartPoint and X2/Y2 from
            // EndPoint rather than from Position and size.
            SetDrawableFields(drawable, radShape);

            // Only the colour channels of the stroke are saved. Brush opacity and transforms are
            // dropped.
            drawable.ForeColor = FromBruchToColor(((SolidColorBrush)radShape.Stroke).Color);
            drawable.Text = radShape.Content == null ? string.Empty : radShape.Content.ToString();
            drawable.Font = InitializeFont(radShape.FontFamily.Source, radShape.FontSize, radShape.FontStyle, radShape.FontWeight);
            drawable.FontColor = FromBruchToColor(((SolidColorBrush)radShape.Foreground).Color);
            drawable.Opacity = radShape.Opacity;
            drawable.StrockDash = radShape.StrokeDashArray;
            drawable.SourceCapType = radShape.SourceCapType;
            drawable.TargetCapType = radShape.TargetCapType;
            drawable.SourceCapWidth = radShape.SourceCapSize.Width;
            drawable.SourceCapHeight = radShape.SourceCapSize.Height;
            drawable.TargetCapWidth = radShape.TargetCapSize.Width;
            drawable.TargetCapHeight = radShape.TargetCapSize.Height;
            drawable.LineType = radShape.ConnectionType;
            // ToList copies the points into a new list, so later edits on the canvas do not change
            // the drawable's list.
            drawable.ConnectionPoints = radShape.ConnectionPoints.ToList();
            drawable.IsSelected = radShape.IsSelected;
            drawable.IsReadOnly = !radShape.IsEditable;
            drawable.ZIndex = radShape.ZIndex;

            return drawable;
        }

        /// <summary>
        /// Decodes ImageBase64 into a BitmapImage, wraps it in an Image, and makes it the Content
        /// of a CustomDiagramImageShape styled by the shared helpers. Convert.FromBase64String
        /// throws on null or malformed input.
        /// </summary>
        public static RadDiagramShapeBase ToRadShape(this DrawableImage drawable)
        {
            #region Load image from drawable

            // A zero-length decode returns null, which FromDrawablesToShapes skips.
            byte[] byteArray = Convert.FromBase64String(drawable.ImageBase64);
            if (byteArray == null || byteArray.Length == 0)
            {
                return null;
            }

            BitmapImage bmpImage = new BitmapImage();

            using (MemoryStream stream = new MemoryStream(byteArray))
            {
                // Position should be ZERO.
                stream.Position = 0;
                bmpImage.BeginInit();
                bmpImage.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                // OnLoad makes EndInit decode the whole image right away. The bitmap then stays
                // usable after the using block disposes the MemoryStream.
                bmpImage.CacheOption = BitmapCacheOption.OnLoad;
                bmpImage.UriSource = null;
                bmpImage.StreamSource = stream;
                bmpImage.EndInit();
            }

            Image image = new Image()
            {
                Source = bmpImage
            };
            #endregion

            CustomDiagramImageShape imageShape = new CustomDiagramImageShape();

            GetStylePropertiesFromDrawable(imageShape, drawable);
            GetSizePropertiesFromDrawable(imageShape, drawable);
            GetShapeTextPropertiesFromDrawable(imageShape, drawable);
            GetSharedDrawableFeilds(imageShape, drawable);

            // Content is set after the text helper, so the image replaces the Text that helper
            // placed in Content.
            imageShape.Content = image;

            return imageShape;
        }

        /// <summary>
        /// Expects Content to be an Image. Anything else makes the as cast yield null, and reading
        /// Source then throws.
        /// </summary>
        public static DrawableImage ToDrawableImage(this RadDiagramShapeBase radShape)
        {

            DrawableImage drawable = new DrawableImage();

            GetSizePropertiesToDrawable(radShape, drawable);
            GetStylePropertiesToDrawable(radShape, drawable);
            GetShapeTextPropertiesToDrawable(radShape, drawable);
            GetSharedRadSHapesFeilds(radShape, drawable);

            // The image is re-encoded through the ImageSourceToBase64String extension.
            Image image = radShape.Content as Image;
            drawable.ImageBase64 = image.Source.ImageSourceToBase64String();

            return drawable;
        }

        /// <summary>
        /// Delegates to GetRadBarCode, which sets size directly from the corners without the
        /// positivity check used for rectangles.
        /// </summary>
        public static RadDiagramShapeBase ToRadShape(this DrawableBarcode drawable)
        {
            return GetRadBarCode(drawable);
        }

        /// <summary>
        /// Expects a CustomDiagramBarcodeShape, and the as cast yields null otherwise.
        /// SetDrawableFields supplies geometry, rotation, selection and read-only state. ZIndex is
        /// copied at the end.
        /// </summary>
        public static DrawableBarcode ToDrawableBarCode(this RadDiagramShapeBase radShape)
        {
            // Font and colour below are read from the base shape. Foreground must be a
            // SolidColorBrush.
            CustomDiagramBarcodeShape barcodeShape = radShape as CustomDiagramBarcodeShape;

            DrawableBarcode drawable = new DrawableBarcode();
            SetDrawableFields(drawable, radShape);
            drawable.Code = barcodeShape.Text;
            drawable.DisplayCode = barcodeShape.ShowText;
            drawable.Symbology = barcodeShape.Symbology;
            drawable.ContentType = barcodeShape.ContentType;
            drawable.BContent = barcodeShape.BContent;
            drawable.Font = InitializeFont(radShape.FontFamily.Source, radShape.FontSize, radShape.FontStyle, radShape.FontWeight);
            drawable.FontColor = FromBruchToColor(((SolidColorBrush)radShape.Foreground).Color);
            drawable.Rotation = (float)radShape.RotationAngle;
            drawable.CanResize = barcodeShape.CanResize;
            drawable.DisplayCode = barcodeShape.ShowText;
            // Padding values are truncated by the int casts, so 2.7 becomes 2.
            drawable.PaddingBottom = (int)barcodeShape.PaddingBottom;
            drawable.PaddingLeft = (int)barcodeShape.PaddingLeft;
            drawable.PaddingRight = (int)barcodeShape.PaddingRight;
            drawable.PaddingTop = (int)barcodeShape.PaddingTop;
            drawable.ZIndex = radShape.ZIndex;
            return drawable;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Position always comes from X1/Y1. Width and Height are set only when both extents are
        /// positive. For example, X1 = X2 = 10 leaves the shape's existing width.
        /// </summary>
        private static void GetSizePropertiesFromDrawable(RadDiagramItem radShape, Drawable drawable)
        {
            radShape.Position = new Point(drawable.X1, drawable.Y1);
            if (drawable.X2 - drawable.X1 > 0 && drawable.Y2 - drawable.Y1 > 0)
            {
                radShape.Width = drawable.X2 - drawable.X1;
                radShape.Height = drawable.Y2 - drawable.Y1;
            }
            // Every shape mapped here gets the uniform padding constant, whatever its size.
            radShape.Padding = new Thickness(TEXT_SHAPE_PADDING);
        }

        /// <summary>
        /// Sets border and stroke from ForeColorArgb, a background from gradient stops or
        /// FillColorArgb, then opacity and the dash array. The early return inside the gradient
        /// branch skips everything after it.
        /// </summary>
        private static void GetStylePropertiesFromDrawable(RadDiagramItem radShape, Drawable drawable)
        {
            radShape.BorderBrush = FromIntegerToColor(drawable.ForeColorArgb);
            radShape.StrokeThickness = (double)drawable.LineWidth;

            // Gradient stops take precedence over FillColorArgb. A null list or an empty list
            // falls through to a solid fill.
            if (drawable.GradiantBackGroundColors?.Count > 0)
            {
                // Stops with no brush type leave Background, Stroke, Opacity and StrokeDashArray
                // untouched, because of the return.
                if (string.IsNullOrEmpty(drawable.BackgroundBrushType))
                {
                    return;
                }

                // Is there more then one color? Gradient is used
                if (drawable.BackgroundBrushType.Equals(LINEAR_GRADIANT_BRUSH))
                {
                    LinearGradientBrush gradiantBackGround = new LinearGradientBrush();

                    foreach (GradientStop color in drawable.GradiantBackGroundColors)
                        gradiantBackGround.GradientStops.Add(color);

                    gradiantBackGround.StartPoint = drawable.GradiantStartPoint;
                    gradiantBackGround.EndPoint = drawable.GradiantEndPoint;

                    radShape.Background = gradiantBackGround;
                }
                else
                {
                    // Radial brushes take GradiantStartPoint as the origin and GradiantCenter as
                    // the centre. GradiantEndPoint is not read here.
                    RadialGradientBrush gradiantBackGround = new RadialGradientBrush();
                    foreach (GradientStop color in drawable.GradiantBackGroundColors)
                        gradiantBackGround.GradientStops.Add(color);

                    gradiantBackGround.GradientOrigin = drawable.GradiantStartPoint;
                    gradiantBackGround.Center = drawable.GradiantCenter;

                    radShape.Background = gradiantBackGround;
                }
            }
            else
            {

                // It's a single color
                radShape.Background = FromIntegerToColor(drawable.FillColorArgb);
            }

            radShape.Stroke = FromIntegerToColor(drawable.ForeColorArgb);

            // Marker-source drawables keep their stored opacity. All others get 100.
            if (drawable.Source == "NewMELVAVELTool")
            {
                radShape.Opacity = drawable.Opacity;
            }
            else
            {
                radShape.Opacity = 100;

                // Text that is not from the marker source always gets a transparent background,
                // whatever fill or gradient was applied above.
                if (drawable is DrawableText)
                {
                    radShape.Background = Brushes.Transparent;
                }
            }

            radShape.StrokeDashArray = drawable.StrockDash;
        }

        /// <summary>
        /// Text comes from drawable.Text. The font family must appear in the diagram's font list,
        /// matched on Source against Font.Name, or Arial is used. A null Font gives Arial 12,
        /// normal style and weight.
        /// </summary>
        private static void GetShapeTextPropertiesFromDrawable(RadDiagramItem radShape, Drawable drawable)
        {
            //set the text and font
            radShape.Content = drawable.Text;
            DiagramFontFamilyExtension diagramFontFamily = new DiagramFontFamilyExtension();
            var items = diagramFontFamily.GetFontsList();

            FontFamily itemFontFamily = null;

            // An unlisted font name falls back to Arial rather than creating an unknown
            // FontFamily.
            if (drawable.Font == null || items.FirstOrDefault(item => item.Source == drawable.Font.Name) == null)
            {
                itemFontFamily = new FontFamily(DEAFULT_FONT);
            }
            else
            {
                itemFontFamily = new FontFamily(drawable.Font.Name);
            }
            
            radShape.FontFamily = itemFontFamily;
            // GetFontSize runs only when a font exists, since it reads Font.Size and Font.Unit.
            radShape.FontSize = (drawable.Font != null) ? GetFontSize(drawable) : DEAFULT_FONT_SIZE;
            radShape.FontStyle = (drawable.Font == null) ? FontStyles.Normal : (drawable.Font.Italic == true) ? FontStyles.Italic : FontStyles.Normal;
            radShape.FontWeight = (drawable.Font == null) ? FontWeights.Normal : (drawable.Font.Bold == true) ? FontWeights.Bold : FontWeights.Normal;

            // Only marker-source drawables keep their font colour. Everything else renders black.
            if (drawable.Source == "NewMELVAVELTool")
            {
                radShape.Foreground = FromIntegerToColor(drawable.FontColorArgb);
            }
            else
            {
                radShape.Foreground = Brushes.Black;
            }
        }

        /// <summary>
        /// This method will convert the new text font size to 
        /// to fit the old size calculation (px)
        /// </summary>
        /// <param name="drawable"></param>
        /// <returns></returns>
        private static double GetFontSize(Drawable drawable)
        {
            // Marker-source fonts are used as stored. Other fonts are scaled by a unit-specific
            // multiplier, which depends on whether the OS is Windows 7.
            if (drawable.Source == "NewMELVAVELTool")
            {
                return drawable.Font.Size;
            }

            double size = drawable.Font.Size;

            // Example: a 12-point font gives 12 × 1.33333 = 15.99996, rounded to 16, on Windows 7.
            // On other systems it gives 12 × 1.2666635 = 15.199962, rounded to 15.2.
            switch (drawable.Font.Unit)
            {
                // Pixel sizes return directly and skip the rounding at the end. Fonts written by
                // InitializeFont always take this path.
                case System.Drawing.GraphicsUnit.Pixel:
                    return drawable.Font.Size;
                case System.Drawing.GraphicsUnit.Point:
                    // The multiplier depends on DorsaTra.Common.Utilities.IsWindows7, so the same
                    // file can render at different sizes on different systems.
                    if (DorsaTra.Common.Utilities.IsWindows7)
                    {
                        size = drawable.Font.Size * 1.33333;
                    }
                    else
                    {
                        size = drawable.Font.Size * 1.2666635;
                    }
                    break;
                case System.Drawing.GraphicsUnit.Inch:
                    if (DorsaTra.Common.Utilities.IsWindows7)
                    {
                        size = drawable.Font.Size * 96;
                    }
                    else
                    {
                        size = drawable.Font.Size * 91.2;
                    }
                    break;
                case System.Drawing.GraphicsUnit.Millimeter:
                    if (DorsaTra.Common.Utilities.IsWindows7)
                    {
                        size = drawable.Font.Size * 3.779527559;
                    }
                    else
                    {
                        size = drawable.Font.Size * 3.59055118105;
                    }
                    break;
                // Other units, such as World or Document, keep the stored size and are only
                // rounded.
                default:
                    break;
            }

            // Rounds to three decimals, which trims values like 15.99996 to 16.
            return Math.Round(size, 3);
        }
        /// <summary>
        /// Sets common shared fields
        /// </summary>
        /// <param name="radShape"></param>
        /// <param name="drawable"></param>
        private static void GetSharedDrawableFeilds(RadDiagramShapeBase radShape, Drawable drawable)
        {
            // Copies rotation, selection, z-order and editability. IsEditable is the inverse of
            // IsReadOnly.
            radShape.RotationAngle = (double)drawable.Rotation;
            radShape.IsSelected = drawable.IsSelected;
            radShape.IsEditable = !drawable.IsReadOnly;
            radShape.ZIndex = drawable.ZIndex;
        }

        /// <summary>
        /// Stores the bounding box as two corners. X2 = X + Width, so a shape at 50 with width 100
        /// saves X1 = 50 and X2 = 150.
        /// </summary>
        private static void GetSizePropertiesToDrawable(RadDiagramItem radShape, Drawable drawable)
        {
            drawable.X1 = (float)radShape.Position.X;
            drawable.Y1 = (float)radShape.Position.Y;
            // Width and Height are added to the position here. GetSizePropertiesFromDrawable
            // subtracts them back on load.
            drawable.X2 = (float)(radShape.Width + radShape.Position.X);
            drawable.Y2 = (float)(radShape.Height + radShape.Position.Y);
        }

        /// <summary>
        /// BorderBrush must be a SolidColorBrush. Background may be a linear or radial gradient,
        /// and otherwise must also be solid, or the casts fail.
        /// </summary>
        private static void GetStylePropertiesToDrawable(RadDiagramItem radShape, Drawable drawable)
        {
            // The border colour is saved as ForeColor, which the load side applies to both
            // BorderBrush and Stroke.
            drawable.ForeColor = FromBruchToColor(((SolidColorBrush)radShape.BorderBrush).Color);
            drawable.LineWidth = (int)radShape.StrokeThickness;

            // For gradients, the stops are copied into a fresh list and FillColor is left
            // unchanged. BackgroundBrushType records which branch to rebuild on load.
            if (radShape.Background is LinearGradientBrush)
            {
                LinearGradientBrush result = (LinearGradientBrush)radShape.Background;
                drawable.GradiantBackGroundColors = new List<GradientStop>();

                foreach (GradientStop color in result.GradientStops)
                    drawable.GradiantBackGroundColors.Add(color);

                drawable.GradiantStartPoint = result.StartPoint;
                drawable.GradiantEndPoint = result.EndPoint;
                drawable.BackgroundBrushType = LINEAR_GRADIANT_BRUSH;

            }else if (radShape.Background is  RadialGradientBrush)
            {

                RadialGradientBrush result = radShape.Background as RadialGradientBrush;

                drawable.GradiantBackGroundColors = new List<GradientStop>();
                foreach (GradientStop color in result.GradientStops)
                    drawable.GradiantBackGroundColors.Add(color);

                // Radial brushes save GradientOrigin as the start point and Center as both end
                // point and centre. The load side reads only start point and centre.
                drawable.GradiantStartPoint = result.GradientOrigin;
                drawable.GradiantEndPoint = result.Center;
                drawable.GradiantCenter = result.Center;
                drawable.BackgroundBrushType = RADIAL_GRADIANT_BRUSH;
            }
            else
            {
                // A solid background is saved as FillColor and marked with the solid type. The
                // load side uses FillColorArgb whenever no gradient stops exist.
                drawable.FillColor = FromBruchToColor(((SolidColorBrush)radShape.Background).Color);
                drawable.BackgroundBrushType = SOLID_BRUSH;
            }


            // Opacity is always saved from the shape. On load it is applied only for marker-source
            // drawables.
            drawable.Opacity = radShape.Opacity;
            drawable.StrockDash = radShape.StrokeDashArray;
        }

        /// <summary>
        /// A null Content becomes an empty string. Foreground must be a SolidColorBrush.
        /// </summary>
        private static void GetShapeTextPropertiesToDrawable(RadDiagramItem radShape, Drawable drawable)
        {
            drawable.Text = radShape.Content == null ? string.Empty : radShape.Content.ToString();
            drawable.Font = InitializeFont(radShape.FontFamily.Source, radShape.FontSize, radShape.FontStyle, radShape.FontWeight);
            // Only the colour channels of the foreground brush are saved.
            drawable.FontColor = FromBruchToColor(((SolidColorBrush)radShape.Foreground).Color);
        }

        /// <summary>
        /// Inverse of GetSharedDrawableFeilds, and it keeps IsReadOnly equal to !IsEditable.
        /// </summary>
        private static void GetSharedRadSHapesFeilds(RadDiagramShapeBase radShape, Drawable drawable)
        {
            drawable.Rotation = (float)radShape.RotationAngle;
            drawable.IsSelected = radShape.IsSelected;
            drawable.IsReadOnly = !radShape.IsEditable;
            drawable.ZIndex = radShape.ZIndex;
        }

        #endregion

        /// <summary>
        /// Copies the alpha, red, green and blue channels one by one between the WPF and
        /// System.Drawing colour types.
        /// </summary>
        public static System.Drawing.Color FromBruchToColor(System.Windows.Media.Color brushColor)
        {
            return System.Drawing.Color.FromArgb(brushColor.A, brushColor.R, brushColor.G, brushColor.B);
        }

        /// <summary>
        /// Reads an ARGB-packed int. On a little-endian machine, 0xFF102030 gives bytes [0x30,
        /// 0x20, 0x10, 0xFF], so A = 0xFF, R = 0x10, G = 0x20 and B = 0x30.
        /// </summary>
        public static SolidColorBrush FromIntegerToColor(int value)
        {
            // Byte positions follow the machine's byte order, because BitConverter.GetBytes uses
            // it.
            byte[] bytes = BitConverter.GetBytes(value);
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]));
        }

        /// <summary>
        /// Clamps each dimension to the limit on its own and renders the source into a 96-DPI
        /// bitmap of that size. The aspect ratio can change. For example, an 800 × 200 source with
        /// limits 600 × 300 is drawn into 600 × 200.
        /// </summary>
        private static ImageSource CreateResizedImage(ImageSource source, int width, int height)
        {
            int margin = 0;

            var imgWidth = (int)source.Width;
            var imgHeight = (int)source.Height;

            // A source smaller than the limits keeps its own size, so the result is never scaled
            // up.
            if (imgWidth > width)
            {
                imgWidth = width;
            }

            if (imgHeight > height)
            {
                imgHeight = height;
            }

            // Drawing into this rect scales the whole source to the clamped size rather than
            // cropping it.
            var rect = new Rect(margin, margin, imgWidth, imgHeight);

            var visual = new DrawingVisual();

            using (var dc = visual.RenderOpen())
            {
                dc.DrawImage(source, rect);
            }

            // The render target has exactly the clamped pixel size, and (int) truncates any
            // fractional source size.
            var target = new RenderTargetBitmap(
                (int)rect.Width, (int)rect.Height, 96, 96, PixelFormats.Default);
            target.Render(visual);
            return target;
        }

        #region BarCode helper methods
        /// <summary>
        /// Width and Height are set straight from the corners. The background and border are
        /// transparent. Barcode fields, rotation, padding and ZIndex come from the drawable.
        /// Text/font mapping runs next, and BarcodeHelper runs last.
        /// </summary>
        public static RadDiagramShapeBase GetRadBarCode(DrawableBarcode drawable)
        {
            CustomDiagramBarcodeShape barcodeShape = new CustomDiagramBarcodeShape()
            {
                Width = drawable.X2 - drawable.X1,
                Height = drawable.Y2 - drawable.Y1,
                Position = new Point(drawable.X1, drawable.Y1),
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                BorderBrush = Brushes.Transparent,

                Text = drawable.Code,
                Symbology = drawable.Symbology,
                ShowText = drawable.DisplayCode,
                ContentType = drawable.ContentType,
                BContent = drawable.BContent,
                RotationAngle = drawable.Rotation,
                CanResize = drawable.CanResize,
                PaddingBottom = drawable.PaddingBottom,
                PaddingLeft = drawable.PaddingLeft,
                PaddingRight = drawable.PaddingRight,
                PaddingTop = drawable.PaddingTop,
                ZIndex = drawable.ZIndex
            };

            // Applied after the initializer, so Content becomes drawable.Text here. The font is
            // also subject to the Arial fallback and the size conversion.
            GetShapeTextPropertiesFromDrawable(barcodeShape, drawable);

            // Called last, after every property above is assigned.
            BarcodeHelper.SetBarcodeShapeContent(barcodeShape);

            return barcodeShape;
        }

        /// <summary>
        /// Maps a Telerik barcode control type to the matching ZALVOLORSymbologies value. Checks run in
        /// order, and the first match wins.
        /// </summary>
        public static ZALVOLORSymbologies GetBarCodeSymbology(BarcodeBase barcode)
        {
            if (barcode is RadBarcodeCodebar)
            {
                return ZALVOLORSymbologies.Codabar;
            }

            if (barcode is RadBarcode128)
            {
                return ZALVOLORSymbologies.Code128;
            }

            if (barcode is RadBarcode39Extended)
            {
                return ZALVOLORSymbologies.Code39;
            }

            if (barcode is RadBarcode93Extended)
            {
                return ZALVOLORSymbologies.Code93;
            }

            // Any barcode type not listed above throws.
            throw new Exception("enum not exist");
        }
        #endregion

        #region TextBox Helper Methods
        /// <summary>
        /// drawable.Font must be non-null, since its name, size and style are read directly. The
        /// size is used as stored, without the GetFontSize conversion the old text path applies.
        /// </summary>
        public static RadDiagramShapeBase GetRadTextBox(DrawableText drawable)
        {

            // Only reached from FromDrawablesToShapes when X2 >= X1 and Y2 >= Y1, so Width and
            // Height are not negative there.
            CustomDiagramTextBlockShape textBlock = new CustomDiagramTextBlockShape()
            {
                Width = drawable.X2 - drawable.X1,
                Height = drawable.Y2 - drawable.Y1,
                Position = new Point(drawable.X1, drawable.Y1),
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                BorderBrush = Brushes.Transparent,
                ContentText = drawable.Text,
                FontFamily = new FontFamily(drawable.Font.Name),
                FontSize = drawable.Font.Size,
                Italic = drawable.Font.Italic,
                Bold = drawable.Font.Bold,
                ForegroundC = HexConverter(drawable.FontColor),
                RotationAngle = drawable.Rotation,
                ContentType = drawable.ContentType,
                BContent = drawable.BContent,
                ZIndex = drawable.ZIndex
            };

            // Runs after all properties are set on the text block.
            TextBlockHelper.SetTextBlockContent(textBlock);

            return textBlock;

        }

        /// <summary>
        /// Example: R = 255, G = 0, B = 128 gives "#FF0080". The alpha channel is not written.
        /// </summary>
        private static string HexConverter(System.Drawing.Color c)
        {
            return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
        }
        #endregion


        #region Helpers
        /// <summary>
        /// Used by the text and barcode readers in place of the four shared helpers. LineWidth is
        /// truncated to an int, and X2/Y2 are position plus size.
        /// </summary>
        private static void SetDrawableFields(Drawable drawable, RadDiagramShapeBase radShape)
        {
            drawable.LineWidth = (int)radShape.StrokeThickness;
            drawable.X1 = (float)radShape.Position.X;
            drawable.Y1 = (float)radShape.Position.Y;
            drawable.X2 = (float)(radShape.Width + radShape.Position.X);
            drawable.Y2 = (float)(radShape.Height + radShape.Position.Y);
            drawable.Rotation = (float)radShape.RotationAngle;
            drawable.IsSelected = radShape.IsSelected;
            drawable.IsReadOnly = !radShape.IsEditable;
        }

        /// <summary>
        /// Connection overload. The corners come from StartPoint and EndPoint, and rotation and
        /// selection are not touched here.
        /// </summary>
        private static void SetDrawableFields(Drawable drawable, RadDiagramConnection radShape)
        {
            drawable.LineWidth = (int)radShape.StrokeThickness;
            drawable.X1 = (float)radShape.StartPoint.X;
            drawable.Y1 = (float)radShape.StartPoint.Y;
            drawable.X2 = (float)radShape.EndPoint.X;
            drawable.Y2 = (float)radShape.EndPoint.Y;
        }


        /// <summary>
        /// Always builds a pixel-unit System.Drawing font, which GetFontSize returns unchanged on
        /// reload. The System.Drawing.Font constructor rejects sizes of zero or less.
        /// </summary>
        public static System.Drawing.Font InitializeFont(string fontName, double fontSize, FontStyle fontStyle, FontWeight fontWeight)
        {
            System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
            if (fontStyle == FontStyles.Italic)
            {
                style = System.Drawing.FontStyle.Italic;
            }

            // Only FontWeights.Bold maps to bold. Other heavy weights, such as SemiBold, are saved
            // as regular.
            System.Drawing.FontStyle weight = System.Drawing.FontStyle.Regular;

            if (fontWeight == FontWeights.Bold)
            {
                weight = System.Drawing.FontStyle.Bold;
            }

            // Italic and bold are combined with a bitwise OR, so a bold italic shape saves as
            // Italic | Bold.
            return new System.Drawing.Font(fontName, (float)fontSize, style | weight, System.Drawing.GraphicsUnit.Pixel);
        }
        #endregion
    }
}
