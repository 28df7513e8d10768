/*
 * Defines the serializable shapes of a label editor. Each shape keeps its geometry as two points,
 * X1,Y1 and X2,Y2, and the subclasses read those points at 96 units per inch. Their inch-valued
 * Left, Top, Width and Height properties convert to and from the points and keep whichever point
 * was the lesser on each axis. Colors, the font and images travel through XML as int ARGB values
 * or Base64 strings, using paired proxy properties while the real members are marked XmlIgnore.
 * DrawGrabRect clears and rebuilds the GrabHandles list on every call, drawing eight resize
 * handles and recording where each one sits.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Media;
using System.Xml.Serialization;

using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;

using Telerik.Windows.Diagrams.Core;

using Brushes = System.Drawing.Brushes;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using Point = System.Windows.Point;
using SerializationInfo = System.Runtime.Serialization.SerializationInfo;

namespace DorsaTra.Modules.MotorProgram.Business.LabelEditor
{
    /// <summary>
    /// Abstract base that holds the state shared by every shape; subclasses supply Draw and their
    /// own layout properties. X1,Y1 is not necessarily the top-left corner, because either point
    /// may be the lesser on each axis, and GetBoundsF normalizes that.
    /// </summary>
    [Serializable]
    public abstract class Drawable : ISerializable
    {
        protected const string LINEAR_GRADIANT_BRUSH = "Linear";

        protected const string RADIAL_GRADIANT_BRUSH = "Radial";

        protected const string SOLID_BRUSH = "SOLID";

        /// <summary>
        /// Ignored as a field; it is written as an int by ForeColorArgb under the attribute name
        /// ForeColor.
        /// </summary>
        [XmlIgnore]
        public Color ForeColor;

        /// <summary>
        /// Written through FillColorArgb under the attribute name BackColor, not FillColor.
        /// </summary>
        [XmlIgnore]
        public Color FillColor;

        /// <summary>
        /// The subclass aliases BorderWidth and LineThickness clamp this to 0..30, but a direct
        /// write to this field stores any int.
        /// </summary>
        [XmlAttribute]
        public int LineWidth;

        /// <summary>
        /// Raw point coordinates. The subclasses divide them by 96, or by the barcode's DPI, to get
        /// inches.
        /// </summary>
        [XmlAttribute]
        public float X1;

        [XmlAttribute]
        public float Y1;

        [XmlAttribute]
        public float X2;

        [XmlAttribute]
        public float Y2;

        /// <summary>
        /// Stored exactly as given; nothing here wraps or limits the angle.
        /// </summary>
        [XmlAttribute]
        public float Rotation;

        [XmlAttribute]
        public float BarcodeRotation;

        [XmlAttribute]
        public bool IsSelected;

        [XmlAttribute]
        public bool IsReadOnly;

        /// <summary>
        /// Stored without a range check.
        /// </summary>
        [XmlAttribute]
        public double Opacity;

        [XmlAttribute]
        public string Source;

        /// <summary>
        /// Public backing field of Font. In XML the font appears only as the Base64 attribute
        /// produced by FontToBase64.
        /// </summary>
        [XmlIgnore]
        public Font mFont;

        [XmlIgnore]
        private Color mFontColor;

        /// <summary>
        /// Holds the GrabHandle objects appended by DrawGrabHandle. DrawGrabRect empties it first,
        /// so it describes only the most recently drawn rectangle.
        /// </summary>
        [XmlIgnore]
        public ArrayList GrabHandles = new ArrayList();

        /// <summary>
        /// Side length of each handle's square box, in the units of the Graphics the handles are
        /// drawn on.
        /// </summary>
        [XmlIgnore]
        public int GrabHandleWidth = 6;

        /// <summary>
        /// Each shape paints itself onto a GDI+ Graphics; the scale factor defaults to 1.
        /// </summary>
        public abstract void Draw(Graphics gr, float drawScale = 1);

        [XmlIgnore]
        public float GrabHandleHalfWidth
        {
            // Integer division: the default 6 gives 3, and an odd width such as 7 also gives 3, so
            // odd widths sit half a unit off centre.
            get { return GrabHandleWidth / 2; }
        }

        [XmlAttribute("ForeColor")]
        public int ForeColorArgb
        {
            get
            {
                // Packs alpha, red, green and blue into one int. A round trip keeps the color
                // value but loses the named-color identity.
                return ForeColor.ToArgb();
            }

            set
            {
                ForeColor = Color.FromArgb(value);
            }
        }

        [XmlAttribute("BackColor")]
        public int FillColorArgb
        {
            get
            {
                return FillColor.ToArgb();
            }

            set
            {
                FillColor = Color.FromArgb(value);
            }
        }

        /// <summary>
        /// Gradient settings with no initializers. The list and the brush type stay null, and the
        /// three Points stay at 0,0, until assigned.
        /// </summary>
        [XmlElement]
        public System.Collections.Generic.List<GradientStop> GradiantBackGroundColors
        {
            get;
            set;
        }

        [XmlElement]
        public Point GradiantStartPoint
        {
            get;
            set;
        }

        [XmlElement]
        public Point GradiantEndPoint
        {
            get;
            set;
        }

        [XmlElement]
        public Point GradiantCenter
        {
            get;
            set;
        }

        [XmlElement]
        public string BackgroundBrushType
        {
            get;
            set;
        }

        /// <summary>
        /// WPF dash pattern; null until assigned.
        /// </summary>
        [XmlElement]
        public DoubleCollection StrockDash
        {
            get;
            set;
        }

        /// <summary>
        /// XML attribute form of mText, with no processing on get or set.
        /// </summary>
        [XmlAttribute]
        public string Text
        {
            get
            {
                return mText;
            }

            set
            {
                mText = value;
            }
        }

        /// <summary>
        /// Ignored by XML. The attribute named Font belongs to FontToBase64, not to this property.
        /// </summary>
        [XmlIgnore]
        public Font Font
        {
            get
            {
                return mFont;
            }

            set
            {
                mFont = value;
            }
        }

        [XmlIgnore]
        public Color FontColor
        {
            get
            {
                return mFontColor;
            }

            set
            {
                mFontColor = value;
            }
        }

        /// <summary>
        /// Browsable(false) hides this proxy from property grids, while XML still writes it under
        /// the name FontColor.
        /// </summary>
        [Browsable(false)]
        [XmlAttribute("FontColor")]
        public int FontColorArgb
        {
            get
            {
                return FontColor.ToArgb();
            }

            set
            {
                FontColor = Color.FromArgb(value);
            }
        }

        /// <summary>
        /// Round-trips Font through BinaryFormatter and Base64 so that it fits in a single XML
        /// attribute.
        /// </summary>
        [Browsable(false)]
        [XmlAttribute("Font")]
        public string FontToBase64
        {
            get
            {
                // Any serialization failure, including a null Font, which BinaryFormatter rejects,
                // returns an empty string instead of throwing.
                BinaryFormatter bf = new BinaryFormatter();
                MemoryStream mems = new MemoryStream();

                try
                {
                    bf.Serialize(mems, Font);
                    return Convert.ToBase64String(mems.ToArray());
                }
                catch
                {
                    return string.Empty;
                }
                finally
                {
                    mems.Close();
                }
            }

            set
            {
                BinaryFormatter bf = new BinaryFormatter();
                // The binder restricts which types the stream may name. Any other type makes
                // Deserialize throw SerializationException.
                bf.Binder = new FontSerializationBinder();
                if (string.IsNullOrEmpty(value))
                {
                    Font = null;
                    return;
                }
                // Malformed Base64 throws FormatException here, before the try, so no stream is
                // created.
                MemoryStream mems = new MemoryStream(Convert.FromBase64String(value));

                try
                {
                    // There is no catch, so a failure propagates and Font keeps its previous
                    // value, because the assignment never runs.
                    Font = (Font)bf.Deserialize(mems);
                }
                finally
                {
                    if (mems != null)
                    {
                        mems.Close();
                    }
                }
            }
        }

        [XmlAttribute]
        public int ZIndex { get; set; }

        [XmlIgnore]
        public DataRow ReportData
        {
            get;
            set;
        }

        [XmlIgnore]
        public bool EditMode
        {
            get;
            set;
        }

        [XmlIgnore]
        public bool PrintMode
        {
            get;
            set;
        }

        /// <summary>
        /// Backing field of Text, initialized so that a new shape's Text starts as an empty string
        /// rather than null.
        /// </summary>
        [XmlIgnore]
        public string mText = "";

        /// <summary>
        /// The subclasses' parameterless constructors run this implicitly, so every shape starts
        /// with a black outline on a white fill.
        /// </summary>
        public Drawable()
        {
            ForeColor = Color.Black;
            FillColor = Color.White;
        }

        /// <summary>
        /// fillColor must have a value, because .Value on a null Color? throws
        /// InvalidOperationException. lineWidth is stored without clamping.
        /// </summary>
        public Drawable(Color foreColor, Color? fillColor, int lineWidth = 0)
        {
            this.ForeColor = foreColor;
            this.FillColor = fillColor.Value;
            this.LineWidth = lineWidth;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            throw new NotImplementedException();
        }

        public virtual RectangleF GetBoundsF()
        {
            // Normalizes the two points into a rectangle of non-negative size. For example, X1=50
            // and X2=10 give X=10 and Width=40. It is virtual so a shape can report other bounds.
            return new RectangleF(Math.Min(this.X1, this.X2),
                                  Math.Min(this.Y1, this.Y2),
                                  Math.Abs(this.X2 - this.X1),
                                  Math.Abs(this.Y2 - this.Y1));
        }

        /// <summary>
        /// Draws eight handles around Rect: its four corners and four edge midpoints. Each handle
        /// is drawn at a position relative to X1,Y1 but recorded with Rect's absolute coordinates.
        /// </summary>
        public void DrawGrabRect(Graphics g, RectangleF Rect)
        {
            // Clearing first keeps exactly the eight handles from this call. Without it, handles
            // from earlier draws would accumulate in GrabHandles.
            this.ClearGrabHandles();

            float NormalizedX = 0;
            float NormalizedY = 0;
            float NormalizedX2 = 0;
            float NormalizedY2 = 0;

            float RealX = 0;
            float RealY = 0;
            float RealX2 = 0;
            float RealY2 = 0;

            //Offset 1
            NormalizedX = Rect.X - X1;
            NormalizedY = Rect.Y - Y1;

            //Offset 2
            NormalizedX2 = Rect.X + Rect.Width - X1;
            NormalizedY2 = Rect.Y + Rect.Height - Y1;

            //Real X's
            RealX = Rect.X;
            RealY = Rect.Y;

            RealX2 = Rect.X + Rect.Width;
            RealY2 = Rect.Y + Rect.Height;

            // A is Rect's top-left corner, and B, C and D follow clockwise. NWSE and NESW pair the
            // diagonally opposite corners.
            this.DrawGrabHandle(g,
                                NormalizedX,
                                NormalizedY,
                                GrabHandle.OrientationOption.NWSE,
                                GrabHandle.DragModeHandle.A,
                                RealX,
                                RealY);

            this.DrawGrabHandle(g,
                                NormalizedX2,
                                NormalizedY,
                                GrabHandle.OrientationOption.NESW,
                                GrabHandle.DragModeHandle.B,
                                RealX2,
                                RealY);

            this.DrawGrabHandle(g,
                                NormalizedX2,
                                NormalizedY2,
                                GrabHandle.OrientationOption.NWSE,
                                GrabHandle.DragModeHandle.C,
                                RealX2,
                                RealY2);

            this.DrawGrabHandle(g,
                                NormalizedX,
                                NormalizedY2,
                                GrabHandle.OrientationOption.NESW,
                                GrabHandle.DragModeHandle.D,
                                RealX,
                                RealY2);

            // Edge handles sit at midpoints: AB on the top edge, BC on the right, CD on the bottom
            // and DA on the left. In the example above, the top midpoint is drawn at 50,0 and
            // recorded at 60,20.
            this.DrawGrabHandle(g,
                                NormalizedX + ((Math.Abs(NormalizedX2 - NormalizedX)) / 2),
                                NormalizedY,
                                GrabHandle.OrientationOption.NS,
                                GrabHandle.DragModeHandle.AB,
                                RealX + ((Math.Abs(RealX2 - RealX)) / 2),
                                RealY);

            this.DrawGrabHandle(g,
                                NormalizedX2,
                                NormalizedY + ((Math.Abs(NormalizedY2 - NormalizedY)) / 2),
                                GrabHandle.OrientationOption.EW,
                                GrabHandle.DragModeHandle.BC,
                                RealX2,
                                RealY + ((Math.Abs(RealY2 - RealY)) / 2));

            this.DrawGrabHandle(g,
                                NormalizedX + ((Math.Abs(NormalizedX2 - NormalizedX)) / 2),
                                NormalizedY2,
                                GrabHandle.OrientationOption.NS,
                                GrabHandle.DragModeHandle.CD,
                                RealX + ((Math.Abs(RealX2 - RealX)) / 2),
                                RealY2);

            this.DrawGrabHandle(g,
                                NormalizedX,
                                NormalizedY + ((Math.Abs(NormalizedY2 - NormalizedY)) / 2),
                                GrabHandle.OrientationOption.EW,
                                GrabHandle.DragModeHandle.DA,
                                RealX,
                                RealY + ((Math.Abs(RealY2 - RealY)) / 2));
        }

        public void ClearGrabHandles()
        {
            this.GrabHandles.Clear();
        }

        /// <summary>
        /// Paints a white circle with a black outline centred on X,Y, then appends a GrabHandle
        /// holding its box, orientation, drag mode and real point. The real coordinates are cast to
        /// int, which truncates toward zero: 10.7 becomes 10 and -0.5 becomes 0.
        /// </summary>
        protected void DrawGrabHandle(Graphics g,
                                      float X,
                                      float Y,
                                      GrabHandle.OrientationOption Orientation,
                                      GrabHandle.DragModeHandle DragMode,
                                      float RealX,
                                      float RealY)
        {
            // With the default width of 6, a handle centred at 50,0 spans 47,-3 to 53,3.
            RectangleF rect = new RectangleF(X - this.GrabHandleHalfWidth, Y - this.GrabHandleHalfWidth, this.GrabHandleWidth, this.GrabHandleWidth);

            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(Pens.Black, rect);

            this.GrabHandles.Add(new GrabHandle(rect, Orientation, DragMode, new System.Drawing.Point((int)RealX, (int)RealY)));
        }

        /// <summary>
        /// Limits BinaryFormatter to the three types that a serialized Font names.
        /// </summary>
        private sealed class FontSerializationBinder : SerializationBinder
        {
            /// <summary>
            /// Only the type name is compared. The assembly name is ignored and the current runtime
            /// type is returned, so data written under another assembly version still binds.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(Font).FullName)
                {
                    return typeof(Font);
                }

                if (typeName == typeof(FontStyle).FullName)
                {
                    return typeof(FontStyle);
                }

                if (typeName == typeof(GraphicsUnit).FullName)
                {
                    return typeof(GraphicsUnit);
                }

                // Any other type name stops deserialization at this point.
                throw new SerializationException("Unexpected type in font data: " + typeName);
            }
        }
    }

    /// <summary>
    /// Barcode shape whose inch conversions divide by its private DPI property, 96 by default,
    /// rather than by a literal.
    /// </summary>
    [Serializable]
    public class DrawableBarcode : Drawable
    {
        [XmlIgnore]
        private ZALVOLORContentType mContentType = ZALVOLORContentType.Fixed;

        [XmlIgnore]
        private string mCode = "";

        /// <summary>
        /// Exposed as BContent; it is protected so that subclasses can read it directly.
        /// </summary>
        [XmlIgnore]
        protected bool bContent = false;

        /// <summary>
        /// Defaults to CODE_128b. Writing the field directly skips the Pharmacode squaring that the
        /// Symbology setter performs.
        /// </summary>
        private ZALVOLORSymbologies mSymbology = ZALVOLORSymbologies.CODE_128b;

        private bool mDisplayCode = false;

        /// <summary>
        /// Units per inch for every conversion in this class: X and Y values are divided by it to
        /// get inches, and inch values are multiplied by it.
        /// </summary>
        private int mDPI = 96;

        private int mPaddingLeft;
        private int mPaddingRight;
        private int mPaddingTop;
        private int mPaddingBottom;

        private bool mCanResize = true;

        private double mOriginalWidth;
        private double mOriginalHeight;

        public DrawableBarcode()
        {
        }

        /// <summary>
        /// Members start at 1, so default(BarCodeContentType) is 0, which matches no named member.
        /// </summary>
        public enum BarCodeContentType
        {
            Fixed = 1,

            CurrentDate,

            CurrentDateTime,

            SerialNumber,

            TextFromFile1,

            TextFromFile2,

            TextFromFile3,

            TextFromFile4,

            TextFromFile5,

            TextFromFile6,

            TransactionInfo,
        }

        [XmlAttribute]
        public bool BContent
        {
            get
            {
                return this.bContent;
            }

            set
            {
                this.bContent = value;
            }
        }

        [XmlAttribute]
        public ZALVOLORContentType ContentType
        {
            get
            {
                return this.mContentType;
            }

            set
            {
                this.mContentType = value;
            }
        }

        [XmlAttribute]
        public string Code
        {
            get
            {
                return this.mCode;
            }

            set
            {
                this.mCode = value;
            }
        }

        /// <summary>
        /// This setter reshapes the geometry, so the order of assignment matters. Setting Symbology
        /// after the coordinates squares the final box, while setting it first squares whatever box
        /// existed at that moment.
        /// </summary>
        public ZALVOLORSymbologies Symbology
        {
            get
            {
                return this.mSymbology;
            }

            set
            {
                this.mSymbology = value;

                // Pharmacode variants force a square using the smaller side. A 2 by 1 inch box
                // gets Width 1. Equal sides take the else branch and stay as they are, apart from
                // the four-place rounding.
                if (value == ZALVOLORSymbologies.Pharmacode || value == ZALVOLORSymbologies.Pharmacode2Tracks)
                {
                    if (this.Width > this.Height)
                    {
                        this.Width = this.Height;
                    }
                    else
                    {
                        this.Height = this.Width;
                    }
                }
            }
        }

        public bool DisplayCode
        {
            get
            {
                return this.mDisplayCode;
            }

            set
            {
                this.mDisplayCode = value;
            }
        }

        [XmlIgnore]
        private int DPI
        {
            get
            {
                return this.mDPI;
            }

            set
            {
                this.mDPI = value;
            }
        }

        public bool CanResize
        {
            get
            {
                return this.mCanResize;
            }

            set
            {
                if (this.mCanResize != value)
                {
                    this.mCanResize = value;
                }
            }
        }

        /// <summary>
        /// The padding values are stored as plain ints, with no unit conversion or validation.
        /// </summary>
        public int PaddingLeft
        {
            get
            {
                return mPaddingLeft;
            }

            set
            {
                mPaddingLeft = value;
            }
        }

        public int PaddingRight
        {
            get
            {
                return mPaddingRight;
            }

            set
            {
                mPaddingRight = value;
            }
        }

        public int PaddingTop
        {
            get
            {
                return mPaddingTop;
            }

            set
            {
                mPaddingTop = value;
            }
        }

        public int PaddingBottom
        {
            get
            {
                return mPaddingBottom;
            }

            set
            {
                mPaddingBottom = value;
            }
        }

        [XmlIgnore]
        public double Left
        {
            get
            {
                // The lesser X expressed in inches and rounded to four places. For example, X
                // values of 100 and 300 give 100/96 = 1.0417.
                return Math.Round((double)(Math.Min(this.X1, this.X2) / (float)this.DPI), 4);
            }
            // Moves the shape horizontally while keeping its width and keeping whichever point is
            // leftmost. Example: X1=96, X2=288 (width 2) with Left=0.5 gives X1=48 and X2=240. The
            // width is read before the move and is already rounded to four places. When the points
            // are equal, both move.
            set
            {
                double Width = this.Width;
                int DPI = this.DPI;

                if (this.X1 < this.X2)
                {
                    this.X1 = (float)value * DPI;
                    this.X2 = (float)(this.X1 + (Width * DPI));
                }
                else if (this.X2 < this.X1)
                {
                    this.X2 = (float)value * DPI;
                    this.X1 = (float)(this.X2 + (Width * DPI));
                }
                else if (this.X2 == this.X1)
                {
                    this.X1 = (float)value * DPI;
                    this.X2 = (float)value * DPI;
                }
            }
        }

        [XmlIgnore]
        public double Top
        {
            get
            {
                // Follows the same rules as Left, applied to Y1 and Y2 with Height in place of
                // Width.
                return Math.Round((double)(Math.Min(this.Y1, this.Y2) / (float)this.DPI), 4);
            }
            set
            {
                double Height = this.Height;
                int DPI = this.DPI;

                if (this.Y1 < this.Y2)
                {
                    this.Y1 = (float)value * DPI;
                    this.Y2 = (float)(this.Y1 + (Height * DPI));
                }
                else if (this.Y2 < this.Y1)
                {
                    this.Y2 = (float)value * DPI;
                    this.Y1 = (float)(this.Y2 + (Height * DPI));
                }
                else if (this.Y1 == this.Y2)
                {
                    this.Y1 = (float)value * DPI;
                    this.Y2 = (float)value * DPI;
                }
            }
        }

        [XmlIgnore]
        public double Width
        {
            get
            {
                // The span between the two X values, in inches, rounded to four places.
                return Math.Round((double)((Math.Max(this.X1, this.X2) - Math.Min(this.X1, this.X2)) / (float)this.DPI), 4);
            }
            set
            {
                // A negative value is taken as its magnitude, so -1.5 and 1.5 give the same width
                // and never flip the shape.
                value = Math.Abs(value);
                this.SetWidth(value);
            }
        }

        [XmlIgnore]
        public double Height
        {
            get
            {
                return Math.Round((double)((Math.Max(this.Y1, this.Y2) - Math.Min(this.Y1, this.Y2)) / (float)this.DPI), 4);
            }
            set
            {
                value = Math.Abs(value);
                this.SetHeight(value);
            }
        }

        [XmlIgnore]
        private double OriginalWidth
        {
            get
            {
                return mOriginalWidth;
            }

            set
            {
                mOriginalWidth = value;
            }
        }

        [XmlIgnore]
        private double OriginalHeight
        {
            get
            {
                return mOriginalHeight;
            }

            set
            {
                mOriginalHeight = value;
            }
        }

        /// <summary>
        /// Keeps the lesser Y fixed and moves the other point. Y1=0 and Y2=96 with a value of 0.5
        /// give Y2=48; when Y1 is the greater, Y1 moves instead. Equal points count as Y1 being the
        /// lesser, so Y2 moves.
        /// </summary>
        private void SetHeight(double value)
        {
            if (this.Y1 <= this.Y2)
            {
                this.Y2 = (float)(this.Y1 + (value * this.DPI));
            }
            else
            if (this.Y1 > this.Y2)
            {
                this.Y1 = (float)(this.Y2 + (value * this.DPI));
            }
        }

        /// <summary>
        /// Same anchoring on the X axis: the lesser point stays put, and a zero-width shape grows
        /// toward positive X from X1.
        /// </summary>
        private void SetWidth(double value)
        {
            if (this.X1 <= this.X2)
            {
                this.X2 = (float)(this.X1 + (value * this.DPI));
            }
            else
            if (this.X1 > this.X2)
            {
                this.X1 = (float)(this.X2 + (value * this.DPI));
            }
        }

        public override void Draw(Graphics g, float DrawScale = 1)
        {
        }
    }

    /// <summary>
    /// Ellipse shape whose layout properties use a literal 96 units per inch. It otherwise follows
    /// the barcode's rules, with the Width and Height setters written inline.
    /// </summary>
    [Serializable]
    public class DrawableEllipse : Drawable
    {
        /// <summary>
        /// Alias of LineWidth that clamps to 0..30: 45 stores 30 and -2 stores 0. It is ignored by
        /// XML because LineWidth already carries the value.
        /// </summary>
        [XmlIgnore]
        public int BorderWidth
        {
            get { return this.LineWidth; }
            set
            {
                if (value > 30)
                {
                    value = 30;
                }
                else if (value < 0)
                {
                    value = 0;
                }

                this.LineWidth = value;
            }
        }

        /// <summary>
        /// BorderColor and BackColor are aliases of ForeColor and FillColor, so the colors are
        /// written only once, through the base ARGB attributes.
        /// </summary>
        [XmlIgnore]
        public Color BorderColor
        {
            get
            {
                return this.ForeColor;
            }

            set
            {
                this.ForeColor = value;
            }
        }

        [XmlIgnore]
        public Color BackColor
        {
            get
            {
                return this.FillColor;
            }

            set
            {
                this.FillColor = value;
            }
        }

        [XmlIgnore]
        public double Left
        {
            get { return Math.Round((double)(Math.Min(this.X1, this.X2) / (float)96), 4); }
            // Preserves width. X1=0 and X2=192 with Left=1 give X1=96 and X2=288.
            set
            {
                double Width = this.Width;

                if (this.X1 < this.X2)
                {
                    this.X1 = (float)value * 96;
                    this.X2 = (float)(this.X1 + (Width * 96));
                }
                else if (this.X2 < this.X1)
                {
                    this.X2 = (float)value * 96;
                    this.X1 = (float)(this.X2 + (Width * 96));
                }
                else if (this.X2 == this.X1)
                {
                    this.X1 = (float)value * 96;
                    this.X2 = (float)value * 96;
                }
            }
        }

        [XmlIgnore]
        public double Top
        {
            get { return Math.Round((double)(Math.Min(this.Y1, this.Y2) / (float)96), 4); }
            // Same move as Left on the Y axis; equal Y values both move to the new top.
            set
            {
                double Height = this.Height;

                if (this.Y1 < this.Y2)
                {
                    this.Y1 = (float)value * 96;
                    this.Y2 = (float)(this.Y1 + (Height * 96));
                }
                else if (this.Y2 < this.Y1)
                {
                    this.Y2 = (float)value * 96;
                    this.Y1 = (float)(this.Y2 + (Height * 96));
                }
                else if (this.Y1 == this.Y2)
                {
                    this.Y1 = (float)value * 96;
                    this.Y2 = (float)value * 96;
                }
            }
        }

        [XmlIgnore]
        public double Width
        {
            get
            {
                return Math.Round((double)((Math.Max(this.X1, this.X2) - Math.Min(this.X1, this.X2)) / (float)96), 4);
            }
            set
            {
                // The lesser X stays fixed. X1=96 and X2=48 with a value of 1 move X1 to
                // 48+96=144.
                value = Math.Abs(value);

                if (this.X1 <= this.X2)
                {
                    this.X2 = (float)(this.X1 + (value * 96));
                }
                else if (this.X1 > this.X2)
                {
                    this.X1 = (float)(this.X2 + (value * 96));
                }
            }
        }

        [XmlIgnore]
        public double Height
        {
            get
            {
                return Math.Round((double)((Math.Max(this.Y1, this.Y2) - Math.Min(this.Y1, this.Y2)) / (float)96), 4);
            }
            set
            {
                // The lesser Y stays fixed, and a zero-height ellipse grows downward from Y1.
                value = Math.Abs(value);

                if (this.Y1 <= this.Y2)
                {
                    this.Y2 = (float)(this.Y1 + (value * 96));
                }
                else if (this.Y1 > this.Y2)
                {
                    this.Y1 = (float)(this.Y2 + (value * 96));
                }
            }
        }

        public override void Draw(Graphics g, float DrawScale = 1)
        {
        }
    }

    /// <summary>
    /// Image shape with the same inch layout as the ellipse, a bitmap carried in XML as Base64, and
    /// Category and Description attributes for property-grid display.
    /// </summary>
    [Serializable]
    public class DrawableImage : Drawable
    {
        [XmlIgnore]
        private Bitmap mImageBitmap;

        [XmlIgnore]
        [System.ComponentModel.Category("Layout")]
        [System.ComponentModel.Description("The left position of the image in inches.")]
        public double Left
        {
            get { return Math.Round((double)(Math.Min(this.X1, this.X2) / (float)96), 4); }
            // Same width-preserving move as the barcode's Left, using 96 in place of DPI.
            set 
            { 
                var width = this.Width;

                if (this.X1 < this.X2)
                {
                    this.X1 = (float)value * 96;
                    this.X2 = (float)(this.X1 + (width * 96));
                }
                else if (this.X2 < this.X1)
                {
                    this.X2 = (float)value * 96;
                    this.X1 = (float)(this.X2 + (width * 96));
                }
                else if (this.X2 == this.X1)
                {
                    this.X1 = (float)value * 96;
                    this.X2 = (float)value * 96;
                }
            }
        }

        [XmlIgnore]
        [System.ComponentModel.Category("Layout")]
        [System.ComponentModel.Description("The top position of the image in inches.")]
        public double Top
        {
            get { return Math.Round((double)(Math.Min(this.Y1, this.Y2) / (float)96), 4); }
            // Height is read before the move, rounded to four places, and then re-applied below
            // the new top.
            set 
            {
                var height = this.Height;

                if (this.Y1 < this.Y2)
                {
                    this.Y1 = (float)value * 96;
                    this.Y2 = (float)(this.Y1 + (height * 96));
                }
                else if (this.Y2 < this.Y1)
                {
                    this.Y2 = (float)value * 96;
                    this.Y1 = (float)(this.Y2 + (height * 96));
                }
                else if (this.Y1 == this.Y2)
                {
                    this.Y1 = (float)value * 96;
                    this.Y2 = (float)value * 96;
                }
            }
        }

        [XmlIgnore]
        [System.ComponentModel.Category("Layout")]
        [System.ComponentModel.Description("The width of the image in inches.")]
        public double Width
        {
            get { return Math.Round((double)((Math.Max(this.X1, this.X2) - Math.Min(this.X1, this.X2)) / (float)96), 4); }
            set 
            {
                // Same anchoring as the other shapes: the lesser X stays and the other point
                // moves.
                value = Math.Abs(value);
                if (this.X1 <= this.X2)
                {
                    this.X2 = (float)(this.X1 + (value * 96));
                }
                else if (this.X1 > this.X2)
                {
                    this.X1 = (float)(this.X2 + (value * 96));
                }
            }
        }

        [XmlIgnore]
        [System.ComponentModel.Category("Layout")]
        [System.ComponentModel.Description("The height of the image in inches.")]
        public double Height
        {
            get { return Math.Round((double)((Math.Max(this.Y1, this.Y2) - Math.Min(this.Y1, this.Y2)) / (float)96), 4); }
            set 
            {
                value = Math.Abs(value);
                if (this.Y1 <= this.Y2)
                {
                    this.Y2 = (float)(this.Y1 + (value * 96));
                }
                else if (this.Y1 > this.Y2)
                {
                    this.Y1 = (float)(this.Y2 + (value * 96));
                }
            }
        }

        /// <summary>
        /// Starts as Fixed; the enum has no zero member.
        /// </summary>
        [XmlIgnore]
        private ImageContentType mContentType = ImageContentType.Fixed;

        [XmlAttribute]
        [System.ComponentModel.Category("Image")]
        [System.ComponentModel.Description("The type of content to display in the image field.  Fixed indicates to use the contents of the [Image] property.")]
        public ImageContentType ContentType
        {
            get { return this.mContentType; }
            set { this.mContentType = value; }
        }

        [XmlIgnore]
        [System.ComponentModel.Category("Image")]
        [System.ComponentModel.Description("The image to be displayed in the image field.  This will be overridden for all ContentTypes except Fixed.")]
        public Bitmap Image
        {
            get
            {
                return this.mImageBitmap;
            }

            set
            {
                this.mImageBitmap = value;
            }
        }

        [XmlIgnore]
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The border width of the image in pixels.")]
        public int BorderWidth
        {
            get { return this.LineWidth; }
            set
            {
                if (value > 30)
                {
                    value = 30;
                }
                else if (value < 0)
                {
                    value = 0;
                }

                this.LineWidth = value;
            }
        }

        [XmlIgnore]
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The border color of the image.")]
        public Color BorderColor
        {
            get
            {
                return this.ForeColor;
            }

            set
            {
                this.ForeColor = value;
            }
        }

        [XmlAttribute("SizeMode")]
        [System.ComponentModel.Category("Image")]
        [System.ComponentModel.Description("Controls how the image field will handle image placement and sizing.")]
        public SizeModes SizeMode
        {
            get { return mSizeMode; }
            set { mSizeMode = value; }
        }

        [XmlIgnore]
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("The background color of the image.")]
        public Color BackColor
        {
            get
            {
                return this.FillColor;
            }

            set
            {
                this.FillColor = value;
            }
        }

        /// <summary>
        /// XML form of Image. Utility.ImageToBase64 and Utility.ImageFromBase64 do the conversion,
        /// and the setter replaces Image outright.
        /// </summary>
        [Browsable(false)]
        [XmlAttribute("ImageBitmap")]
        public string ImageBase64
        {
            get
            {
                return Utility.ImageToBase64(this.Image);
            }
            set
            {
                this.Image = Utility.ImageFromBase64(value);
            }
        }

        /// <summary>
        /// Defaults to Zoom. SizeModes starts at 1, so without this initializer the field would
        /// hold 0, which names no mode.
        /// </summary>
        private SizeModes mSizeMode = SizeModes.Zoom;

        public enum ImageContentType
        {
            Fixed = 1,

            PictureFromFile1,

            PictureFromFile2,

            PictureFromFile3,

            PictureFromFile4,
        }

        public enum SizeModes
        { 
            Normal = 1,
            StretchImage,
            CenterImage,
            Zoom
        }

         public override void Draw(Graphics g, float DrawScale = 1)
         {
         }
    }

    /// <summary>
    /// Line shape whose two points are endpoints, not box corners. Its setters therefore move one
    /// endpoint at a time rather than preserving width or height.
    /// </summary>
    [Serializable]
    public class DrawableLine : Drawable
    {
        /// <summary>
        /// Alias of LineWidth, clamped to 0..30 like BorderWidth on the other shapes.
        /// </summary>
        [XmlIgnore]
        public int LineThickness
        {
            get { return this.LineWidth; }
            set
            {
                if (value > 30)
                {
                    value = 30;
                }
                else if (value < 0)
                {
                    value = 0;
                }

                this.LineWidth = value;
            }
        }

        [XmlIgnore]
        public Color LineColor
        {
            get
            {
                return this.ForeColor;
            }

            set
            {
                this.ForeColor = value;
            }
        }

        [XmlIgnore]
        public double Left
        {
            get { return Math.Round((double)(Math.Min(this.X1, this.X2) / (float)96), 4); }
            // Moves only the leftmost endpoint, so the line stretches: X1=96 and X2=288 with
            // Left=0.5 give X1=48 while X2 stays the same. A value past the other end crosses the
            // endpoints; Left=4 there sets X1=384, and Left then reads 3. For a vertical line,
            // both endpoints move.
            set
            {
                if (this.X1 < this.X2)
                {
                    this.X1 = (float)value * 96;
                }
                else if (this.X2 < this.X1)
                {
                    this.X2 = (float)value * 96;
                }
                else if (this.X2 == this.X1)
                {
                    this.X1 = (float)value * 96;
                    this.X2 = (float)value * 96;
                }
            }
        }

        [XmlIgnore]
        public double Right
        {
            get
            {
                return Math.Round((double)(Math.Max(this.X1, this.X2) / (float)96), 4);
            }
            // Mirror image of Left: moves the rightmost endpoint, or both endpoints when X1 equals
            // X2.
            set
            {
                if (this.X1 > this.X2)
                {
                    this.X1 = (float)value * 96;
                }
                else if (this.X2 > this.X1)
                {
                    this.X2 = (float)value * 96;
                }
                else if (this.X1 == this.X2)
                {
                    this.X1 = (float)value * 96;
                    this.X2 = (float)value * 96;
                }
            }
        }

        [XmlIgnore]
        public double Top
        {
            get { return Math.Round((double)(Math.Min(this.Y1, this.Y2) / (float)96), 4); }
            // Moves only the upper endpoint, the one with the lesser Y. A horizontal line moves as
            // a whole.
            set
            {
                if (this.Y1 < this.Y2)
                {
                    this.Y1 = (float)value * 96;
                }
                else if (this.Y2 < this.Y1)
                {
                    this.Y2 = (float)value * 96;
                }
                else if (this.Y1 == this.Y2)
                {
                    this.Y1 = (float)value * 96;
                    this.Y2 = (float)value * 96;
                }
            }
        }

        [XmlIgnore]
        public double Bottom
        {
            get
            {
                // Rounded to four places, like the other getters: a Y of 100 reads 1.0417 here
                // and as Top.
                return Math.Round((double)(Math.Max(this.Y1, this.Y2) / (float)96), 4);
            }
            set
            {
                // Moves the lower endpoint, the one with the greater Y, or both endpoints when the
                // line is horizontal.
                if (this.Y1 > this.Y2)
                {
                    this.Y1 = (float)value * 96;
                }
                else if (this.Y2 > this.Y1)
                {
                    this.Y2 = (float)value * 96;
                }
                else if (this.Y1 == this.Y2)
                {
                    this.Y1 = (float)value * 96;
                    this.Y2 = (float)value * 96;
                }
            }
        }

        /// <summary>
        /// Cap and routing settings use types from Telerik's diagram library and are written as XML
        /// attributes with no validation.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public CapType SourceCapType
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute]
        public CapType TargetCapType
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute]
        public double SourceCapWidth
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute]
        public double TargetCapWidth
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute]
        public double SourceCapHeight
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute]
        public double TargetCapHeight
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute]
        public ConnectionType LineType
        {
            get;
            set;
        }

        /// <summary>
        /// WPF points written as repeated elements. The constructor sets this to an empty list, so
        /// a new line starts with no points rather than null.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public System.Collections.Generic.List<System.Windows.Point> ConnectionPoints
        {
            get;
            set;
        }

        public DrawableLine()
        {
            this.ConnectionPoints = new System.Collections.Generic.List<System.Windows.Point>();
        }

        public override void Draw(Graphics g, float DrawScale = 1)
        {
        }
    }
}
