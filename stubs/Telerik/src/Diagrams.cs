// Stands in for Telerik UI for WPF diagrams (RadDiagram, shapes, connections, tools, serialization,
// print preview, rulers, navigation pane, settings pane): plain WPF content/items controls under the
// Telerik names. Items are kept in a DiagramItemCollection; serialization round-trips through
// SerializationInfo; the diagram does no layout or drawing of its own beyond WPF's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows.Diagrams.Core
{
    /// <summary>
    /// Diagram types that keep items, plain property values and an XML save format; there is no
    /// layout, routing, tool handling, viewport or printing. Items serialize through
    /// SerializationInfo. Save, Copy, Load and Paste share one Item/Value layout. Each diagram
    /// registers a tool service and a data transfer service in its locator.
    /// </summary>
    public enum CapType { None, Arrow1, Arrow1Filled, Arrow2, Arrow2Filled, Arrow3, Arrow4, Arrow4Filled, Arrow5, Arrow5Filled, Arrow6, Arrow6Filled, ArrowFilled }
    public enum ConnectionType { Polyline, Bezier, Spline }

    /// <summary>A key/value bag of serialized item properties.</summary>
    public class SerializationInfo : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public object this[string key]
        {
            get => _values.TryGetValue(key, out var v) ? v : null;
            set => _values[key] = value;
        }
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _values.GetEnumerator();
    }

    public class DiagramItemCollection : ObservableCollection<Telerik.Windows.Controls.RadDiagramItem> { }

    public class PropertyEventArgs<T> : EventArgs
    {
        public PropertyEventArgs(T oldValue, T newValue) { OldValue = oldValue; NewValue = newValue; }
        public T OldValue { get; }
        public T NewValue { get; }
    }

    public interface IDiagramItem
    {
        string Id { get; set; }
        Rect Bounds { get; }
        bool IsSelected { get; set; }
        SerializationInfo Serialize();
        void Deserialize(SerializationInfo info);
    }

    public interface IShape : IDiagramItem
    {
        Point Position { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        bool? IsConnectorsManipulationEnabled { get; set; }
    }

    public interface IConnection : IDiagramItem
    {
        Point StartPoint { get; set; }
        Point EndPoint { get; set; }
    }

    public interface IGraph
    {
        IShape AddShape(IShape shape);
        void UpdateRectSelection(Rect rect);
    }

    public class PointerArgs
    {
        public PointerArgs(Point point, Point transformedPoint) { Point = point; TransformedPoint = transformedPoint; }
        public Point Point { get; }
        public Point TransformedPoint { get; }
    }

    public interface IMouseListener
    {
        bool MouseDown(PointerArgs e);
        bool MouseMove(PointerArgs e);
        bool MouseUp(PointerArgs e);
        bool MouseDoubleClick(PointerArgs e);
    }

    public interface ITool
    {
        string Name { get; set; }
        bool IsActive { get; set; }
        IGraph Graph { get; set; }
    }

    public abstract class ToolBase : ITool
    {
        protected ToolBase(string name) { Name = name; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public IGraph Graph { get; set; }
        public Cursor Cursor { get; set; }
        public IToolService ToolService { get; set; }
    }

    public interface IToolService
    {
        ITool ActiveTool { get; set; }
    }

    /// <summary>
    /// ToolList starts empty, so ActivateTool returns false for every name until tools are added,
    /// whereas Telerik's service comes with its built-in tools registered.
    /// </summary>
    public class ToolService : IToolService
    {
        public ToolService(IGraph graph) { Graph = graph; }
        public IGraph Graph { get; }
        public IList<ITool> ToolList { get; } = new List<ITool>();

        private ITool _activeTool;
        public ITool ActiveTool
        {
            get => _activeTool;
            set
            {
                if (_activeTool != null) _activeTool.IsActive = false;
                _activeTool = value;
                if (_activeTool != null) { _activeTool.Graph = Graph; _activeTool.IsActive = true; }
            }
        }

        private ITool FindTool(string name) => ToolList.FirstOrDefault(t => t.Name == name);
        public bool ActivateTool(string name)
        {
            var tool = FindTool(name);
            if (tool == null) return false;
            ActiveTool = tool;
            return true;
        }
    }

    /// <summary>The diagram's services by interface type.</summary>
    public static class RectExtensions
    {
        public static Point TopLeft(this Rect rect) => rect.TopLeft;
    }


    /// <summary>Numeric helpers of the diagram core.</summary>
    public static class Utils
    {
        public static bool IsNanOrInfinity(this double value) => double.IsNaN(value) || double.IsInfinity(value);
    }

    /// <summary>Rebuilds diagram items from a SerializationInfo that names the item's type under "Type".</summary>
    public class SerializationService
    {
        public static SerializationService Default { get; } = new SerializationService();

        public IEnumerable<IDiagramItem> DeserializeItems(SerializationInfo info, bool generateNewIds)
        {
            var type = info?["Type"] == null ? null : Type.GetType(info["Type"].ToString());
            if (type == null) return null;
            var item = (IDiagramItem)Activator.CreateInstance(type, true);
            item.Deserialize(info);
            if (generateNewIds) item.Id = Guid.NewGuid().ToString();
            return new[] { item };
        }
    }

    /// <summary>Reads clipboard text written as one diagram item ("Type" plus Key/Value pairs, as RadDiagram.Save writes an Item).</summary>
    public interface IDataTransferService
    {
        bool TryGetDiagramSerializationInfo(string data, ref SerializationInfo info);
    }

    public class DataTransferService : IDataTransferService
    {
        public bool TryGetDiagramSerializationInfo(string data, ref SerializationInfo info)
        {
            try
            {
                var element = System.Xml.Linq.XElement.Parse(data ?? string.Empty);
                if (element.Name != "Item") element = element.Element("Item");
                if (element == null) return false;
                info = new SerializationInfo();
                info["Type"] = (string)element.Attribute("Type");
                foreach (var value in element.Elements("Value")) info[(string)value.Attribute("Key")] = value.Value;
                return true;
            }
            catch (System.Xml.XmlException)
            {
                return false;
            }
        }
    }

    public class DiagramServiceLocator
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();
        public T GetService<T>() where T : class => _services.TryGetValue(typeof(T), out var s) ? (T)s : null;
        public void Register<T>(T service) where T : class => _services[typeof(T)] = service;
    }
}

namespace Telerik.Windows.Controls.Diagrams
{
    using Telerik.Windows.Diagrams.Core;
    using Telerik.Windows.Controls;


    public enum CommonShapeType { RectangleShape, EllipseShape }

    /// <summary>Unit-size outlines of the common shapes (stretched to the shape's size).</summary>
    public static class ShapeFactory
    {
        public static Geometry GetShapeGeometry(CommonShapeType shapeType)
        {
            return shapeType == CommonShapeType.EllipseShape
                ? (Geometry)new EllipseGeometry(new Rect(0, 0, 1, 1))
                : new RectangleGeometry(new Rect(0, 0, 1, 1));
        }
    }

    /// <summary>The diagram's routed commands.</summary>
    public static class DiagramCommands
    {
        public static RoutedUICommand Paste { get; } = new RoutedUICommand("Paste", "Paste", typeof(DiagramCommands));
    }

    /// <summary>The fonts a diagram's settings offer (the system font families).</summary>
    public class DiagramFontFamilyExtension
    {
        public IEnumerable<FontFamily> GetFontsList() => Fonts.SystemFontFamilies.OrderBy(f => f.Source).ToList();
    }
}

namespace Telerik.Windows.Controls.Diagrams.Extensions
{
    using Telerik.Windows.Diagrams.Core;

    /// <summary>The diagram's settings pane (a content control bound to the selected item).</summary>
    public class SettingsPaneView : ContentControl
    {
        /// <summary>
        /// IsActive and Diagram are only stored and no editing tabs are built, unlike Telerik's
        /// settings pane, which edits the selected items.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(SettingsPaneView), new PropertyMetadata(false));
        public static readonly DependencyProperty DiagramProperty =
            DependencyProperty.Register("Diagram", typeof(RadDiagram), typeof(SettingsPaneView), new PropertyMetadata(null));
        public bool IsActive { get => (bool)GetValue(IsActiveProperty); set => SetValue(IsActiveProperty, value); }
        public RadDiagram Diagram { get => (RadDiagram)GetValue(DiagramProperty); set => SetValue(DiagramProperty, value); }
    }

    /// <summary>Clipboard payload of copied diagram items.</summary>
    [Serializable]
    public class DiagramDropInfo
    {
        public DiagramDropInfo(SerializationInfo info) { Info = info; }
        public SerializationInfo Info { get; }
    }

    /// <summary>The style tab of the settings pane.</summary>
    public class SettingsPaneStyleControl : UserControl { }

    /// <summary>
    /// Diagram is only stored and no overview or pan control is drawn, unlike Telerik's navigation
    /// pane.
    /// </summary>
    public class RadDiagramNavigationPane : ContentControl
    {
        public static readonly DependencyProperty DiagramProperty =
            DependencyProperty.Register("Diagram", typeof(RadDiagram), typeof(RadDiagramNavigationPane), new PropertyMetadata(null));
        public RadDiagram Diagram { get => (RadDiagram)GetValue(DiagramProperty); set => SetValue(DiagramProperty, value); }
    }
}

namespace Telerik.Windows.Controls
{
    using Telerik.Windows.Controls.Diagrams;
    using Telerik.Windows.Diagrams.Core;

    public abstract class RadDiagramItem : ContentControl, IDiagramItem
    {
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(RadDiagramItem), new PropertyMetadata(false));
        public static readonly DependencyProperty IsConnectorsManipulationEnabledProperty =
            DependencyProperty.Register("IsConnectorsManipulationEnabled", typeof(bool?), typeof(RadDiagramItem), new PropertyMetadata(true));
        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register("Stroke", typeof(Brush), typeof(RadDiagramItem), new PropertyMetadata(null));
        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness", typeof(double), typeof(RadDiagramItem), new PropertyMetadata(1d));
        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(RadDiagramItem), new PropertyMetadata(true));
        public static readonly DependencyProperty IsResizingEnabledProperty =
            DependencyProperty.Register("IsResizingEnabled", typeof(bool), typeof(RadDiagramItem), new PropertyMetadata(true));

        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(Point), typeof(RadDiagramItem), new PropertyMetadata(default(Point)));
        public static readonly DependencyProperty ZIndexProperty =
            DependencyProperty.Register("ZIndex", typeof(int), typeof(RadDiagramItem), new PropertyMetadata(0));
        public static readonly DependencyProperty StrokeDashArrayProperty =
            DependencyProperty.Register("StrokeDashArray", typeof(DoubleCollection), typeof(RadDiagramItem), new PropertyMetadata(null));

        public Point Position { get => (Point)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        public int ZIndex { get => (int)GetValue(ZIndexProperty); set => SetValue(ZIndexProperty, value); }
        public DoubleCollection StrokeDashArray { get => (DoubleCollection)GetValue(StrokeDashArrayProperty); set => SetValue(StrokeDashArrayProperty, value); }

        public string Id { get; set; } = Guid.NewGuid().ToString();
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
        public bool? IsConnectorsManipulationEnabled { get => (bool?)GetValue(IsConnectorsManipulationEnabledProperty); set => SetValue(IsConnectorsManipulationEnabledProperty, value); }
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
        public bool IsEditable { get => (bool)GetValue(IsEditableProperty); set => SetValue(IsEditableProperty, value); }
        public bool IsResizingEnabled { get => (bool)GetValue(IsResizingEnabledProperty); set => SetValue(IsResizingEnabledProperty, value); }

        /// <summary>
        /// Bounds sits at the origin with the rendered size, and connections keep this, so their
        /// bounds ignore StartPoint and EndPoint, unlike Telerik's, which enclose the connection.
        /// </summary>
        public virtual Rect Bounds => new Rect(0, 0, ActualWidth, ActualHeight);

        /// <summary>
        /// Only Id, Width and Height are written, plus Position and RotationAngle for shapes.
        /// Connection endpoints, caps, colours and geometry are not written, whereas Telerik
        /// serializes them, so a Load after Save loses them here.
        /// </summary>
        public virtual SerializationInfo Serialize()
        {
            var info = new SerializationInfo();
            info["Id"] = Id;
            info["Width"] = Width;
            info["Height"] = Height;
            return info;
        }

        public virtual void Deserialize(SerializationInfo info)
        {
            if (info["Id"] != null) Id = info["Id"].ToString();
            if (info["Width"] != null) Width = Convert.ToDouble(info["Width"]);
            if (info["Height"] != null) Height = Convert.ToDouble(info["Height"]);
        }
    }

    public abstract class RadDiagramShapeBase : RadDiagramItem, IShape
    {
        public static readonly DependencyProperty RotationAngleProperty =
            DependencyProperty.Register("RotationAngle", typeof(double), typeof(RadDiagramShapeBase), new PropertyMetadata(0d));

        public double X { get => Position.X; set => Position = new Point(value, Position.Y); }
        public double Y { get => Position.Y; set => Position = new Point(Position.X, value); }
        public double RotationAngle { get => (double)GetValue(RotationAngleProperty); set => SetValue(RotationAngleProperty, value); }

        public override Rect Bounds => new Rect(Position, new Size(double.IsNaN(Width) ? ActualWidth : Width, double.IsNaN(Height) ? ActualHeight : Height));

        public override SerializationInfo Serialize()
        {
            var info = base.Serialize();
            info["Position"] = Position.ToString(System.Globalization.CultureInfo.InvariantCulture);
            info["RotationAngle"] = RotationAngle;
            return info;
        }

        public override void Deserialize(SerializationInfo info)
        {
            base.Deserialize(info);
            if (info["Position"] != null) Position = Point.Parse(info["Position"].ToString());
            if (info["RotationAngle"] != null) RotationAngle = Convert.ToDouble(info["RotationAngle"]);
        }
    }

    public class RadDiagramShape : RadDiagramShapeBase
    {
        public static readonly DependencyProperty GeometryProperty =
            DependencyProperty.Register("Geometry", typeof(Geometry), typeof(RadDiagramShape), new PropertyMetadata(null));
        public Geometry Geometry { get => (Geometry)GetValue(GeometryProperty); set => SetValue(GeometryProperty, value); }
    }

    public class RadDiagramTextShape : RadDiagramShape { }

    public class RadDiagramConnection : RadDiagramItem, IConnection
    {
        public static readonly DependencyProperty StartPointProperty =
            DependencyProperty.Register("StartPoint", typeof(Point), typeof(RadDiagramConnection), new PropertyMetadata(default(Point)));
        public static readonly DependencyProperty EndPointProperty =
            DependencyProperty.Register("EndPoint", typeof(Point), typeof(RadDiagramConnection), new PropertyMetadata(default(Point)));
        public Point StartPoint { get => (Point)GetValue(StartPointProperty); set => SetValue(StartPointProperty, value); }
        public Point EndPoint { get => (Point)GetValue(EndPointProperty); set => SetValue(EndPointProperty, value); }
        public CapType SourceCapType { get; set; }
        public CapType TargetCapType { get; set; }
        public Size SourceCapSize { get; set; }
        public Size TargetCapSize { get; set; }
        public ConnectionType ConnectionType { get; set; }
        public IList<Point> ConnectionPoints { get; } = new List<Point>();
    }

    public class ShapeRoutedEventArgs : RadRoutedEventArgs
    {
        public ShapeRoutedEventArgs(IShape shape) { Shape = shape; }
        public IShape Shape { get; }
    }

    public class ShapeSerializationRoutedEventArgs : RadRoutedEventArgs
    {
        public ShapeSerializationRoutedEventArgs(IShape shape, SerializationInfo info) { Shape = shape; SerializationInfo = info; }
        public IShape Shape { get; }
        public SerializationInfo SerializationInfo { get; }
    }

    public class ConnectionSerializationRoutedEventArgs : RadRoutedEventArgs
    {
        public ConnectionSerializationRoutedEventArgs(IConnection connection, SerializationInfo info) { Connection = connection; SerializationInfo = info; }
        public IConnection Connection { get; }
        public SerializationInfo SerializationInfo { get; }
    }

    public class ResizeRoutedEventArgs : RadRoutedEventArgs
    {
        public ResizeRoutedEventArgs(IEnumerable<IDiagramItem> items) { Items = items; }
        public IEnumerable<IDiagramItem> Items { get; }
    }

    public class RotateRoutedEventArgs : RadRoutedEventArgs
    {
        public RotateRoutedEventArgs(IEnumerable<IDiagramItem> items) { Items = items; }
        public IEnumerable<IDiagramItem> Items { get; }
    }

    /// <summary>The diagram surface: an items control over a DiagramItemCollection.</summary>
    public class RadDiagram : ItemsControl, IGraph
    {
        public RadDiagram()
        {
            _items = new DiagramItemCollection();
            _items.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null) foreach (var item in e.OldItems) base.Items.Remove(item);
                if (e.NewItems != null) foreach (var item in e.NewItems) base.Items.Add(item);
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset) base.Items.Clear();
            };
            ServiceLocator.Register<IToolService>(new ToolService(this));
            ServiceLocator.Register<IDataTransferService>(new DataTransferService());
        }

        private readonly DiagramItemCollection _items;
        public new DiagramItemCollection Items => _items;

        public DiagramServiceLocator ServiceLocator { get; } = new DiagramServiceLocator();

        public static readonly DependencyProperty IsInformationAdornerVisibleProperty =
            DependencyProperty.Register("IsInformationAdornerVisible", typeof(bool), typeof(RadDiagram), new PropertyMetadata(true));
        /// <summary>
        /// Zoom, ActiveTool and IsInformationAdornerVisible are only stored. Nothing here scales
        /// the view, switches tools or shows an adorner, as Telerik's diagram does.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register("Zoom", typeof(double), typeof(RadDiagram), new PropertyMetadata(1d));
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(RadDiagram), new PropertyMetadata(null));
        public static readonly DependencyProperty ActiveToolProperty =
            DependencyProperty.Register("ActiveTool", typeof(MouseTool), typeof(RadDiagram), new PropertyMetadata(MouseTool.PointerTool));

        public bool IsInformationAdornerVisible { get => (bool)GetValue(IsInformationAdornerVisibleProperty); set => SetValue(IsInformationAdornerVisibleProperty, value); }
        public double Zoom { get => (double)GetValue(ZoomProperty); set => SetValue(ZoomProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public MouseTool ActiveTool { get => (MouseTool)GetValue(ActiveToolProperty); set => SetValue(ActiveToolProperty, value); }

        public IEnumerable<IShape> Shapes => _items.OfType<IShape>();
        public IEnumerable<IConnection> Connections => _items.OfType<IConnection>();
        public IEnumerable<object> SelectedItems => _items.OfType<IDiagramItem>().Where(i => i.IsSelected);

        /// <summary>
        /// No event from here through ShapeClicked is raised by user interaction in this stub; only
        /// the four serialization events fire, from Save and from Load or Paste. Telerik raises
        /// selection, resize, rotate, viewport and click events as the user works.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged;
        public event EventHandler SelectionBoundsChanged;
        public event EventHandler<RotateRoutedEventArgs> Rotate;
        public event EventHandler<ResizeRoutedEventArgs> PreviewResize;
        public event EventHandler<ResizeRoutedEventArgs> Resize;
        public event EventHandler<ConnectionSerializationRoutedEventArgs> ConnectionSerialized;
        public event EventHandler<ConnectionSerializationRoutedEventArgs> ConnectionDeserialized;
        public event EventHandler<ShapeSerializationRoutedEventArgs> ShapeSerialized;
        public event EventHandler<ShapeSerializationRoutedEventArgs> ShapeDeserialized;
        public event EventHandler<PropertyEventArgs<Rect>> ViewportChanged;

        public static readonly DependencyProperty IsConnectorsManipulationEnabledProperty =
            DependencyProperty.Register("IsConnectorsManipulationEnabled", typeof(bool), typeof(RadDiagram), new PropertyMetadata(true));
        public bool IsConnectorsManipulationEnabled { get => (bool)GetValue(IsConnectorsManipulationEnabledProperty); set => SetValue(IsConnectorsManipulationEnabledProperty, value); }

        public event EventHandler<ShapeRoutedEventArgs> ShapeClicked;

        public IShape AddShape(IShape shape) { _items.Add((RadDiagramItem)shape); return shape; }

        /// <summary>Serializes every item's SerializationInfo (type name and values) to XML.</summary>
        public string Save()
        {
            var root = new System.Xml.Linq.XElement("RadDiagram");
            foreach (var item in _items)
            {
                var info = item.Serialize();
                if (item is IShape shape) ShapeSerialized?.Invoke(this, new ShapeSerializationRoutedEventArgs(shape, info));
                if (item is IConnection connection) ConnectionSerialized?.Invoke(this, new ConnectionSerializationRoutedEventArgs(connection, info));
                var element = new System.Xml.Linq.XElement("Item", new System.Xml.Linq.XAttribute("Type", item.GetType().AssemblyQualifiedName));
                foreach (var pair in info)
                    element.Add(new System.Xml.Linq.XElement("Value", new System.Xml.Linq.XAttribute("Key", pair.Key), Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture)));
                root.Add(element);
            }
            return root.ToString();
        }

        /// <summary>Replaces the items with those of a string that Save wrote.</summary>
        public void Load(string serialized)
        {
            _items.Clear();
            foreach (var item in ReadItems(serialized)) _items.Add(item);
        }

        private IEnumerable<RadDiagramItem> ReadItems(string serialized)
        {
            foreach (var element in System.Xml.Linq.XElement.Parse(serialized).Elements("Item"))
            {
                var type = Type.GetType((string)element.Attribute("Type"));
                if (type == null) continue;
                var item = (RadDiagramItem)Activator.CreateInstance(type, true);
                var info = new SerializationInfo();
                foreach (var value in element.Elements("Value")) info[(string)value.Attribute("Key")] = value.Value;
                item.Deserialize(info);
                if (item is IShape shape) ShapeDeserialized?.Invoke(this, new ShapeSerializationRoutedEventArgs(shape, info));
                if (item is IConnection connection) ConnectionDeserialized?.Invoke(this, new ConnectionSerializationRoutedEventArgs(connection, info));
                yield return item;
            }
        }

        private string _clipboard;
        /// <summary>Copies the selected items; Paste adds copies of them.</summary>
        public void Copy()
        {
            var root = new System.Xml.Linq.XElement("RadDiagram");
            foreach (var element in System.Xml.Linq.XElement.Parse(Save()).Elements("Item").Where((e, index) => _items[index].IsSelected)) root.Add(element);
            _clipboard = root.ToString();
        }
        public void Paste() { if (_clipboard != null) foreach (var item in ReadItems(_clipboard).ToList()) _items.Add(item); }

        /// <summary>
        /// Does nothing here; Telerik's resets the diagram's pan and zoom.
        /// </summary>
        public void ResetViewport(bool animate = false) { }

        /// <summary>Renders the given region of the diagram into the stream as a PNG (or with the given encoder).</summary>
        public void ExportToImage(System.IO.Stream stream, System.Windows.Media.Imaging.BitmapEncoder encoder, Rect enclosingBounds, Size returnImageSize, Brush backgroundBrush, Thickness margin, double dpi)
        {
            var scale = dpi / 96d;
            var bitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(
                Math.Max(1, (int)(returnImageSize.Width * scale)), Math.Max(1, (int)(returnImageSize.Height * scale)), dpi, dpi, PixelFormats.Pbgra32);
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                if (backgroundBrush != null) context.DrawRectangle(backgroundBrush, null, new Rect(returnImageSize));
                context.PushTransform(new TranslateTransform(-enclosingBounds.X + margin.Left, -enclosingBounds.Y + margin.Top));
                context.DrawRectangle(new VisualBrush(this), null, new Rect(0, 0, ActualWidth, ActualHeight));
                context.Pop();
            }
            bitmap.Render(visual);
            encoder = encoder ?? new System.Windows.Media.Imaging.PngBitmapEncoder();
            encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bitmap));
            encoder.Save(stream);
        }
        /// <summary>
        /// Both do nothing here, unlike Telerik, where UpdateRectSelection selects the items inside
        /// the rectangle and BringIntoView scrolls the rectangle into view.
        /// </summary>
        public void UpdateRectSelection(Rect rect) { }
        public void BringIntoView(Rect rect, bool animate) { }
        public void Clear() => _items.Clear();

    }

    public enum MouseTool { PointerTool, PanTool, PencilTool, PathTool, TextTool, ConnectorTool, ConnectionTool }

    /// <summary>
    /// Nothing draws a scale here, so Refresh only invalidates an empty control, whereas Telerik's
    /// ruler draws ticks that follow the diagram's zoom and pan.
    /// </summary>
    public class RadDiagramRuler : Control
    {
        public static readonly DependencyProperty DiagramProperty =
            DependencyProperty.Register("Diagram", typeof(RadDiagram), typeof(RadDiagramRuler), new PropertyMetadata(null));
        public static readonly DependencyProperty PlacementProperty =
            DependencyProperty.Register("Placement", typeof(Dock), typeof(RadDiagramRuler), new PropertyMetadata(Dock.Top));
        public RadDiagram Diagram { get => (RadDiagram)GetValue(DiagramProperty); set => SetValue(DiagramProperty, value); }
        public Dock Placement { get => (Dock)GetValue(PlacementProperty); set => SetValue(PlacementProperty, value); }
        public void Refresh() => InvalidateVisual();
    }

    public class RadDiagramPagesInfo
    {
        /// <summary>
        /// Every argument is ignored, so Pages stays null and PageSize stays zero, unlike Telerik's
        /// class, which keeps the given pages and size.
        /// </summary>
        public RadDiagramPagesInfo(IEnumerable<System.Windows.Media.Imaging.WriteableBitmap> pages, int columnsCount, Size pageSize, Thickness pageMargin)
        {
        }
        public IEnumerable<System.Windows.Media.Imaging.WriteableBitmap> Pages { get; }
        public Size PageSize { get; }
        public Brush Background { get; set; }
        public double Dpi { get; set; } = 96;
    }

    public class RadDiagramPrintPreviewItem : ContentControl
    {
        public static readonly DependencyProperty PagePreviewImageSourceProperty =
            DependencyProperty.Register("PagePreviewImageSource", typeof(ImageSource), typeof(RadDiagramPrintPreviewItem),
                new PropertyMetadata(null, (d, e) => ((RadDiagramPrintPreviewItem)d).Content = new Image { Source = (ImageSource)e.NewValue }));
        public ImageSource PagePreviewImageSource { get => (ImageSource)GetValue(PagePreviewImageSourceProperty); set => SetValue(PagePreviewImageSourceProperty, value); }
        public double PagePreviewImageWidth { get; set; }
        public double PagePreviewImageHeight { get; set; }
    }

    /// <summary>
    /// No page previews are built and PreviewPrint and Printed are never raised here, whereas
    /// Telerik's preview pages the diagram and raises them around printing.
    /// </summary>
    public class RadDiagramPrintPreview : ItemsControl
    {
        public static readonly RoutedEvent PreviewPrintEvent =
            EventManager.RegisterRoutedEvent("PreviewPrint", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RadDiagramPrintPreview));
        public static readonly RoutedEvent PrintedEvent =
            EventManager.RegisterRoutedEvent("Printed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RadDiagramPrintPreview));
        public static readonly DependencyProperty DiagramProperty =
            DependencyProperty.Register("Diagram", typeof(RadDiagram), typeof(RadDiagramPrintPreview), new PropertyMetadata(null));
        public RadDiagram Diagram { get => (RadDiagram)GetValue(DiagramProperty); set => SetValue(DiagramProperty, value); }
    }
}
