// Stands in for Telerik Reporting (Telerik.Reporting, .Drawing, .Drawing.Shapes, .Processing): the
// report object model the code builds (sections, text boxes, tables, panels, styles, units, data
// sources, report sources) as plain classes, and a ReportProcessor that binds a report and renders
// its text items into a plain PDF document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using Telerik.Reporting.Drawing;

namespace Telerik.Reporting.Drawing
{
    public enum UnitType { Pixel, Point, Pica, Inch, Mm, Cm, Em, Ex }

    public struct Unit
    {
        public Unit(double value) : this(value, UnitType.Pixel) { }
        public Unit(double value, UnitType type) { Value = value; Type = type; }
        public double Value { get; }
        public UnitType Type { get; }
        public static readonly Unit Zero = new Unit(0);
        public static Unit Inch(double value) => new Unit(value, UnitType.Inch);
        public static Unit Pixel(double value) => new Unit(value, UnitType.Pixel);
        public static Unit Point(double value) => new Unit(value, UnitType.Point);
        public static Unit Cm(double value) => new Unit(value, UnitType.Cm);
        public static Unit Mm(double value) => new Unit(value, UnitType.Mm);

        /// <summary>The value in points (1/72 inch); pixels are taken at 96 per inch.</summary>
        public double ToPoints()
        {
            switch (Type)
            {
                case UnitType.Inch: return Value * 72;
                case UnitType.Cm: return Value * 72 / 2.54;
                case UnitType.Mm: return Value * 72 / 25.4;
                case UnitType.Pica: return Value * 12;
                case UnitType.Point: return Value;
                default: return Value * 72 / 96;
            }
        }
        public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + Type.ToString().ToLowerInvariant();
    }

    public struct SizeU
    {
        public SizeU(Unit width, Unit height) { Width = width; Height = height; }
        public Unit Width { get; set; }
        public Unit Height { get; set; }
    }

    public struct PointU
    {
        public PointU(Unit x, Unit y) { X = x; Y = y; }
        public Unit X { get; set; }
        public Unit Y { get; set; }
    }

    public class MarginsU
    {
        public MarginsU() { }
        public MarginsU(Unit left, Unit right, Unit top, Unit bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public Unit Left { get; set; }
        public Unit Right { get; set; }
        public Unit Top { get; set; }
        public Unit Bottom { get; set; }
    }

    public enum HorizontalAlign { Left, Center, Right, Justify }
    public enum VerticalAlign { Top, Middle, Bottom }
    public enum BorderType { None, Solid, Dashed, Dotted, Double, Inset, Outset, Groove, Ridge }
    public enum ImageSizeMode { AutoSize, Center, Normal, ScaleProportional, Stretch }

    public class BorderColor
    {
        public System.Drawing.Color Default { get; set; }
        public System.Drawing.Color Left { get; set; }
        public System.Drawing.Color Right { get; set; }
        public System.Drawing.Color Top { get; set; }
        public System.Drawing.Color Bottom { get; set; }
    }

    public class BorderStyle
    {
        public BorderType Default { get; set; }
        public BorderType Left { get; set; }
        public BorderType Right { get; set; }
        public BorderType Top { get; set; }
        public BorderType Bottom { get; set; }
    }

    public class Padding
    {
        public Unit Left { get; set; }
        public Unit Right { get; set; }
        public Unit Top { get; set; }
        public Unit Bottom { get; set; }
    }

    public class Font
    {
        public string Name { get; set; } = "Arial";
        public Unit Size { get; set; } = Unit.Point(10);
        public bool Bold { get; set; }
    }

    public class Style
    {
        public BorderColor BorderColor { get; } = new BorderColor();
        public BorderStyle BorderStyle { get; } = new BorderStyle();
        public Padding Padding { get; } = new Padding();
        public Font Font { get; } = new Font();
        public System.Drawing.Color Color { get; set; }
        public System.Drawing.Color BackgroundColor { get; set; }
        public System.Drawing.Color LineColor { get; set; }
        public Unit LineWidth { get; set; }
        public HorizontalAlign TextAlign { get; set; }
        public VerticalAlign VerticalAlign { get; set; }
        public bool Visible { get; set; } = true;
    }

    public interface ISelector { }

    public class TypeSelector : ISelector
    {
        public TypeSelector(Type type) { Type = type; }
        public Type Type { get; }
    }

    public class StyleRule
    {
        public List<ISelector> Selectors { get; } = new List<ISelector>();
        public Style Style { get; } = new Style();
    }
}

namespace Telerik.Reporting.Drawing.Shapes
{
    public enum LineDirection { NS, EW, NE, NW }
    public interface IShapeType { }
    public class LineShape : IShapeType
    {
        public LineShape() { }
        public LineShape(LineDirection direction) { Direction = direction; }
        public LineDirection Direction { get; set; }
    }
}

namespace Telerik.Reporting
{
    using Telerik.Reporting.Drawing.Shapes;

    public class ReportItemCollection : List<ReportItemBase> { }

    public abstract class ReportItemBase
    {
        public string Name { get; set; }
        public Style Style { get; } = new Style();
        public ReportItemCollection Items { get; } = new ReportItemCollection();
        public bool Visible { get; set; } = true;
    }

    public abstract class ReportItem : ReportItemBase
    {
        public PointU Location { get; set; }
        public SizeU Size { get; set; }
        public Unit Width { get => Size.Width; set => Size = new SizeU(value, Size.Height); }
        public Unit Height { get => Size.Height; set => Size = new SizeU(Size.Width, value); }
    }

    public abstract class TextItemBase : ReportItem
    {
        public string Value { get; set; }
        public bool CanGrow { get; set; }
        public bool CanShrink { get; set; }
    }

    public class TextBox : TextItemBase { }
    public class HtmlTextBox : TextItemBase { }

    public class PictureBox : ReportItem
    {
        public object Value { get; set; }
        public ImageSizeMode Sizing { get; set; }
    }

    public class Shape : ReportItem
    {
        public IShapeType ShapeType { get; set; }
    }

    public class Panel : ReportItem
    {
        public bool CanShrink { get; set; }
        public bool CanGrow { get; set; }
    }

    public class Grouping
    {
        public Grouping() { }
        public Grouping(string expression) { Expression = expression; }
        public string Expression { get; set; }
    }

    public class TableGroup
    {
        public string Name { get; set; }
        public List<Grouping> Groupings { get; } = new List<Grouping>();
        public ReportItemBase ReportItem { get; set; }
    }

    public class TableBodyRow
    {
        public TableBodyRow() { }
        public TableBodyRow(Unit height) { Height = height; }
        public Unit Height { get; set; }
    }

    public class TableBodyColumn
    {
        public TableBodyColumn() { }
        public TableBodyColumn(Unit width) { Width = width; }
        public Unit Width { get; set; }
    }

    public class TableBody
    {
        private readonly Dictionary<(int, int), ReportItem> _cells = new Dictionary<(int, int), ReportItem>();
        public List<TableBodyRow> Rows { get; } = new List<TableBodyRow>();
        public List<TableBodyColumn> Columns { get; } = new List<TableBodyColumn>();
        public void SetCellContent(int rowIndex, int columnIndex, ReportItem item) => _cells[(rowIndex, columnIndex)] = item;
    }

    public class Table : ReportItem
    {
        public object DataSource { get; set; }
        public TableBody Body { get; } = new TableBody();
        public List<TableGroup> RowGroups { get; } = new List<TableGroup>();
        public List<TableGroup> ColumnGroups { get; } = new List<TableGroup>();
    }

    public abstract class ReportSectionBase : ReportItemBase
    {
        public Unit Height { get; set; }
    }

    public class DetailSection : ReportSectionBase { }
    public class PageFooterSection : ReportSectionBase { }

    public class PageSettings
    {
        public MarginsU Margins { get; set; } = new MarginsU();
        public PaperKind PaperKind { get; set; } = PaperKind.A4;
        public bool Landscape { get; set; }
        public bool ContinuousPaper { get; set; }
    }

    public interface IReportDocument
    {
        string Name { get; }
    }

    public class Report : ReportItemBase, IReportDocument, ISupportInitialize
    {
        public PageSettings PageSettings { get; } = new PageSettings();
        public Unit Width { get; set; }
        public object DataSource { get; set; }
        public List<StyleRule> StyleSheet { get; } = new List<StyleRule>();
        public event EventHandler ItemDataBinding;

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        internal void RaiseBinding(object processingReport)
        {
            ItemDataBinding?.Invoke(processingReport, EventArgs.Empty);
        }
    }

    public abstract class ReportSource { }

    public class InstanceReportSource : ReportSource
    {
        public IReportDocument ReportDocument { get; set; }
    }

    public class ObjectDataSourceParameter
    {
        public ObjectDataSourceParameter() { }
        public ObjectDataSourceParameter(string name, Type type, object value) { Name = name; Type = type; Value = value; }
        public string Name { get; set; }
        public Type Type { get; set; }
        public object Value { get; set; }
    }

    public class ObjectDataSourceParameterCollection : List<ObjectDataSourceParameter> { }

    public abstract class DataSource
    {
        public string Name { get; set; }
    }

    public abstract class ObjectDataSourceBase : DataSource
    {
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public ObjectDataSourceParameterCollection Parameters { get; } = new ObjectDataSourceParameterCollection();
    }

    public class ObjectDataSource : ObjectDataSourceBase
    {
        public ObjectDataSource() { }
        public ObjectDataSource(object dataSource, string dataMember) { DataSource = dataSource; DataMember = dataMember; }
    }
}

namespace Telerik.Reporting.Processing
{
    /// <summary>The processed (bound) form of a report definition.</summary>
    public class Report
    {
        internal Report(Telerik.Reporting.Report definition) { Definition = definition; DataSource = definition.DataSource; }
        internal Telerik.Reporting.Report Definition { get; }
        public object DataSource { get; }
        public string Name => Definition.Name;
    }

    public class RenderingResult
    {
        internal RenderingResult(byte[] documentBytes) { DocumentBytes = documentBytes; }
        public byte[] DocumentBytes { get; }
    }

    /// <summary>
    /// Binds each report of the source (raising its data-binding events with the processed report as
    /// sender) and renders the text of its items, section by section, into a plain PDF document.
    /// </summary>
    public class ReportProcessor
    {
        public RenderingResult RenderReport(string format, Telerik.Reporting.ReportSource reportSource, Hashtable deviceInfo)
        {
            // Telerik's ReportProcessor renders many formats chosen by this name, such as PDF,
            // XLSX, DOCX, CSV and images. This stub renders only PDF, throws NotSupportedException
            // for any other name and ignores deviceInfo.
            if (!string.Equals(format, "PDF", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("Only the PDF format is rendered: " + format);
            // Only an InstanceReportSource holding a Report is rendered here. Any other source
            // yields a one-page PDF with no text, where Telerik would resolve and render the
            // report.
            var document = (reportSource as Telerik.Reporting.InstanceReportSource)?.ReportDocument;
            var lines = new List<string>();
            if (document is Telerik.Reporting.Report report)
            {
                // Only the report's own ItemDataBinding is raised, once, and no data is bound to
                // any item; the processed report just carries the definition's DataSource.
                report.RaiseBinding(new Report(report));
                CollectText(report, lines);
            }
            return new RenderingResult(PlainPdf.Write(lines));
        }

        private static void CollectText(Telerik.Reporting.ReportItemBase item, List<string> lines)
        {
            if (!item.Visible) return;
            // Values starting with '=' are Telerik expressions, which Telerik evaluates, but here
            // they are dropped. HtmlTextBox markup is written as plain text rather than formatted.
            if (item is Telerik.Reporting.TextItemBase text && !string.IsNullOrEmpty(text.Value) && !text.Value.StartsWith("="))
                lines.Add(text.Value);
            // A table shows only a DataTable data source, as a header line and then one line per
            // row with cells joined by bars. Its body cells, groups and child items are ignored,
            // and any other data source shows nothing.
            if (item is Telerik.Reporting.Table table && table.DataSource is System.Data.DataTable data)
            {
                lines.Add(string.Join("  |  ", data.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName)));
                foreach (System.Data.DataRow row in data.Rows)
                    lines.Add(string.Join("  |  ", row.ItemArray.Select(v => Convert.ToString(v))));
                return;
            }
            foreach (var child in item.Items) CollectText(child, lines);
        }
    }

    /// <summary>Writes lines of text as A4 pages of a minimal PDF (Helvetica 10 pt).</summary>
    internal static class PlainPdf
    {
        private const int LinesPerPage = 60;

        public static byte[] Write(IList<string> lines)
        {
            var pages = new List<IList<string>>();
            for (int i = 0; i < Math.Max(1, lines.Count); i += LinesPerPage)
                pages.Add(lines.Skip(i).Take(LinesPerPage).ToList());

            var objects = new List<string>();
            int pageCount = pages.Count;
            // 1: catalog, 2: pages, 3: font, then a page object and a content object per page.
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add("<< /Type /Pages /Kids [" + string.Join(" ", Enumerable.Range(0, pageCount).Select(p => (4 + 2 * p) + " 0 R")) + "] /Count " + pageCount + " >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>");
            for (int p = 0; p < pageCount; p++)
            {
                // Every line goes at the same left margin in Helvetica 10 pt on A4 portrait pages,
                // and long lines are not wrapped. Item locations, sizes, styles, style sheets and
                // the report's PageSettings, all used by Telerik's layout, are ignored.
                var content = new System.Text.StringBuilder("BT /F1 10 Tf 40 800 Td 13 TL\n");
                foreach (var line in pages[p]) content.Append("(").Append(Escape(line)).Append(") Tj T*\n");
                content.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * p) + " 0 R >>");
                objects.Add("<< /Length " + System.Text.Encoding.ASCII.GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream");
            }

            var output = new System.Text.StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(output.Length);
                output.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = output.Length;
            output.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (var offset in offsets) output.Append(offset.ToString("D10")).Append(" 00000 n \n");
            output.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return System.Text.Encoding.ASCII.GetBytes(output.ToString());
        }

        private static string Escape(string text)
        {
            // Any character outside printable ASCII becomes '?', so accented and non-Latin text is
            // lost, unlike in Telerik's PDF output.
            var ascii = new string(text.Select(c => c < 32 || c > 126 ? '?' : c).ToArray());
            return ascii.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        }
    }
}
