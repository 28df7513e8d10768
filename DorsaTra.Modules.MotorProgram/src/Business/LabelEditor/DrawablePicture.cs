/*
 * The label as a whole (DrawablePicture: page size and margins plus its list of shapes), the two
 * shapes Drawable.cs does not hold (DrawableRectangle, DrawableText) and the GrabHandle records that
 * Drawable.DrawGrabRect appends. Layout follows the other shapes: points at 96 units per inch.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

using DorsaTra.Modules.MotorProgram.Infrastructure.Models;

namespace DorsaTra.Modules.MotorProgram.Business.LabelEditor
{
    /// <summary>
    /// Root of the serialized label: page settings in inches, margins as stored by the editor, the
    /// background colour as ARGB and the shapes in drawing order.
    /// </summary>
    [Serializable]
    public class DrawablePicture
    {
        [XmlAttribute]
        public float PageSettings_Width;

        [XmlAttribute]
        public float PageSettings_Height;

        [XmlAttribute]
        public float PageSettings_MarginLeft;

        [XmlAttribute]
        public float PageSettings_MarginTop;

        [XmlAttribute]
        public float PageSettings_MarginRight;

        [XmlAttribute]
        public float PageSettings_MarginBottom;

        /// <summary>
        /// The tool that wrote the label ("NewMELVAVELTool" for labels saved by this editor).
        /// </summary>
        [XmlAttribute]
        public string Source;

        [XmlIgnore]
        public Color BackColor = Color.White;

        [XmlAttribute("BackColor")]
        public int BackColorArgb
        {
            get { return BackColor.ToArgb(); }
            set { BackColor = Color.FromArgb(value); }
        }

        [XmlArrayItem(typeof(DrawableRectangle))]
        [XmlArrayItem(typeof(DrawableEllipse))]
        [XmlArrayItem(typeof(DrawableText))]
        [XmlArrayItem(typeof(DrawableImage))]
        [XmlArrayItem(typeof(DrawableBarcode))]
        [XmlArrayItem(typeof(DrawableLine))]
        public List<Drawable> Drawables = new List<Drawable>();
    }

    /// <summary>
    /// Rectangle shape: the ellipse's layout with its own type, so the mapper builds a rectangle.
    /// </summary>
    [Serializable]
    public class DrawableRectangle : DrawableEllipse
    {
    }

    /// <summary>
    /// Text shape: the text, font and font colour of the base class placed in a box, with the
    /// content type (fixed text, date, motor number ...) the label editor fills in.
    /// </summary>
    [Serializable]
    public class DrawableText : DrawableEllipse
    {
        [XmlAttribute]
        public ZALVOLORContentType ContentType { get; set; } = ZALVOLORContentType.Fixed;

        [XmlAttribute]
        public bool BContent { get; set; }

        [XmlAttribute]
        public bool WordWrap { get; set; }

        [XmlAttribute]
        public float MaxWidth { get; set; }
    }

    /// <summary>
    /// One resize handle drawn by Drawable.DrawGrabRect: its box, the resize direction, the corner
    /// or edge it drags and the point it stands for.
    /// </summary>
    public class GrabHandle
    {
        public enum OrientationOption
        {
            NWSE,
            NESW,
            NS,
            EW
        }

        public enum DragModeHandle
        {
            A,
            B,
            C,
            D,
            AB,
            BC,
            CD,
            DA
        }

        public GrabHandle(RectangleF rect, OrientationOption orientation, DragModeHandle dragMode, Point realPoint)
        {
            Rect = rect;
            Orientation = orientation;
            DragMode = dragMode;
            RealPoint = realPoint;
        }

        public RectangleF Rect { get; }

        public OrientationOption Orientation { get; }

        public DragModeHandle DragMode { get; }

        public Point RealPoint { get; }
    }
}
