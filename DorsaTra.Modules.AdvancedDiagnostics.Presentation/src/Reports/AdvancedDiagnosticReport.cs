/*
 * Lays out a one-page-wide A4 diagnostic report and fills it in at data-binding time.
 * InitializeComponent builds the fixed parts: a title bar, logo box, date line, separator lines,
 * and a "Page N of M" footer. It also wires Report_Binding to the ItemDataBinding event. When the
 * report binds, Report_Binding reads an AdvancedDiagnosticsReportModel from the first parameter of
 * the object data source. For each diagnostic group it stacks a bordered panel into the detail
 * section, holding a title box and a Telerik table. The table comes from GenerateOneColumnTable
 * when the group's DataTable has exactly one column, and from GenerateTable otherwise.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace DorsaTra.Modules.AdvancedDiagnostics.Presentation.Reports
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Linq;
    using Telerik.Reporting;
    using Telerik.Reporting.Drawing;
    using Telerik.Reporting.Drawing.Shapes;
    using DorsaTra.Modules.AdvancedDiagnostics.Presentation.Models;

    public class AdvancedDiagnosticReport : Telerik.Reporting.Report
    {
        /// <summary>
        /// Horizontal position of every group title inside its panel; it is assigned in the
        /// constructor and read only in Report_Binding.
        /// </summary>
        private readonly Unit _left;

        /// <summary>
        /// Detail section that holds the static header items and also receives one panel per
        /// diagnostic group during binding.
        /// </summary>
        private DetailSection detail;
        private PageFooterSection pageFooterSection1;
        private TextBox txtTitle;
        private Shape shape1;
        private TextBox textBox11;
        private TextBox textBox2;
        private TextBox textBox16;
        private TextBox textBox17;
        private Shape shape2;
        private PictureBox pictureBox1;
        /// <summary>
        /// Shows "Report date:" followed by the local date and time at binding; the designer text
        /// is replaced every time.
        /// </summary>
        private TextBox reportDateTime;

        public AdvancedDiagnosticReport()
        {
            //
            // Required for telerik Reporting designer support
            //
            InitializeComponent();

            // Set after InitializeComponent because the field is readonly and only needed once
            // binding starts.
            _left = new Unit(40);
        }

        /// <summary>
        /// Builds a table for a single-column DataTable, with one header cell and one detail cell
        /// per data row; the caller names the detail row group with i so each group's grouping is
        /// distinct.
        /// </summary>
        private Table GenerateOneColumnTable(DataTable dataTable, int i)
        {
            Table resultTable = new Table
                                {
                                    Size = new SizeU(new Unit(7.5, UnitType.Inch), new Unit()),
                                    DataSource = dataTable,
                                    Name = "NewDataTable" + Guid.NewGuid().ToString()
                                };

            // An empty DataTable returns a table with no body rows or columns, which also keeps
            // the Max call below from running on an empty sequence.
            if (dataTable.Rows == null || dataTable.Rows.Count == 0)
            {
                return resultTable;
            }

            resultTable.Body.Rows.Add(new TableBodyRow(Unit.Inch(1.1916666626930237)));

            // Define and configure the table detail group.
            TableGroup detailTableGroup = new TableGroup();
            // A Grouping with no expression makes the detail group repeat once per data row.
            detailTableGroup.Groupings.Add(new Grouping());
            detailTableGroup.Name = "detailTableGroup" + i;
            resultTable.RowGroups.Add(detailTableGroup);

            var row = 0;
            // For each column index, takes the longest string value; non-string cells such as
            // DBNull are skipped by OfType, and a column with no strings counts as length 0.
            var maxColumnSize = Enumerable.Range(0, dataTable.Columns.Count)
                                          .Select(col => dataTable.AsEnumerable()
                                                                  .Select(dataRow => dataRow[col])
                                                                  .OfType<string>().Select(val => val.Length)
                                                                  .DefaultIfEmpty(0).Max()
                                          ).ToList();

            var c = 0;
            foreach (DataColumn column in dataTable.Columns)
            {
                var columnName = column.ColumnName;

                //Define and configure the column group.
                TableGroup tableGroup = new TableGroup();
                tableGroup.Name = columnName;
                resultTable.ColumnGroups.Add(tableGroup);

                HtmlTextBox header = new HtmlTextBox();

                HtmlTextBox detail = new HtmlTextBox();
                // Only columns whose values and name are both at most four characters get the
                // narrow 30 px width, e.g. a column "No" with values "1".."12".
                if (maxColumnSize[c] <= 4 && columnName.Length <= 4)
                {
                    resultTable.Body.Columns.Add(new TableBodyColumn(Unit.Pixel(30)));
                    header.Size = new SizeU(Unit.Pixel(30), Unit.Inch(0.3));
                    detail.Size = new SizeU(Unit.Pixel(30), Unit.Inch(0.3));
                }
                else
                {
                    resultTable.Body.Columns.Add(new TableBodyColumn(Unit.Inch(5.3)));
                    header.Size = new SizeU(Unit.Inch(5.3), Unit.Inch(0.3));
                    detail.Size = new SizeU(Unit.Inch(5.3), Unit.Inch(0.3));
                }

                header.Style.BorderColor.Default = Color.Black;
                header.Style.Font.Bold = true;
                header.Style.Color = Color.Black;
                header.Style.TextAlign = HorizontalAlign.Center;
                header.Style.VerticalAlign = VerticalAlign.Middle;
                header.Style.BackgroundColor = Color.LightSteelBlue;
                header.Style.BorderStyle.Default = BorderType.Dashed;
                header.Value = column.ColumnName;
                header.CanGrow = true;
                tableGroup.ReportItem = header;

                detail.Style.VerticalAlign = VerticalAlign.Middle;
                detail.Style.BorderColor.Default = Color.Black;
                detail.Style.BorderStyle.Default = BorderType.Dashed;
                // Binds each row's cell to the field of the same name; the brackets let names with
                // spaces or symbols resolve.
                detail.Value = "=Fields.[" + columnName + "]";
                detail.CanGrow = true;
                // row advances once per column, so here it acts as the column index within body
                // row 0.
                resultTable.Body.SetCellContent(0, row++, detail);
                resultTable.Location = new PointU(new Unit(45d), new Unit(45d));
                // Both text boxes must be in the table's Items as well as assigned to a cell or
                // group, or they are not rendered.
                resultTable.Items.AddRange(new ReportItemBase[] { detail, header });
                c++;
            }

            return resultTable;
        }

        /// <summary>
        /// Builds a table for DataTables with two or more columns, choosing each column's width
        /// from the data length and the total column count; unlike the one-column path there is no
        /// early return for an empty table.
        /// </summary>
        private Telerik.Reporting.Table GenerateTable(DataTable dataTable, int i)
        {
            Table resultTable = new Table
                                {
                                    Size = new SizeU(new Unit(5.3, UnitType.Inch), new Unit()),
                                    DataSource = dataTable,
                                    Name = "NewDataTable" + Guid.NewGuid().ToString()
                                };

            resultTable.Body.Rows.Add(new TableBodyRow(Unit.Inch(1.1916666626930237)));

            // Define and configure the table detail group.
            TableGroup detailTableGroup = new TableGroup();
            detailTableGroup.Groupings.Add(new Grouping());
            detailTableGroup.Name = "detailTableGroup" + i;
            resultTable.RowGroups.Add(detailTableGroup);

            int row = 0;
            // Same per-column longest-string scan as in GenerateOneColumnTable; a column with
            // no string values counts as length 0.
            var maxColumnSize = Enumerable.Range(0, dataTable.Columns.Count)
                                          .Select(col => dataTable.AsEnumerable()
                                                                  .Select(dataRow => dataRow[col])
                                                                  .OfType<string>().Select(val => val.Length)
                                                                  .DefaultIfEmpty(0).Max()
                                          ).ToList();

            int c = 0;
            foreach (DataColumn column in dataTable.Columns)
            {
                var columnName = column.ColumnName;

                //Define and configure the column group.
                TableGroup tableGroup = new TableGroup();
                tableGroup.Name = columnName;
                resultTable.ColumnGroups.Add(tableGroup);

                HtmlTextBox header = new HtmlTextBox();

                HtmlTextBox detail = new HtmlTextBox();
                // Width choice, checked in order: short columns get 30 px; otherwise more than
                // four columns gives 1.0 in, two or fewer gives 2.4 in, and exactly three or four
                // gives 1.5 in. For example, three columns "ID" (values up to "999") and
                // "Description" give 30 px and 1.5 in.
                if (maxColumnSize[c] <= 4 && columnName.Length <= 4)
                {
                    resultTable.Body.Columns.Add(new TableBodyColumn(Unit.Pixel(30)));
                    header.Size = new SizeU(Unit.Pixel(30), Unit.Inch(0.3));
                    detail.Size = new SizeU(Unit.Pixel(30), Unit.Inch(0.3));
                }
                else if (dataTable.Columns.Count > 4)
                {
                    resultTable.Body.Columns.Add(new TableBodyColumn(Unit.Inch(1.0)));
                    header.Size = new SizeU(Unit.Inch(1.0), Unit.Inch(0.3));
                    detail.Size = new SizeU(Unit.Inch(1.0), Unit.Inch(0.3));
                }
                else if (dataTable.Columns.Count <= 2)
                {
                    resultTable.Body.Columns.Add(new TableBodyColumn(Unit.Inch(2.4)));
                    header.Size = new SizeU(Unit.Inch(2.4), Unit.Inch(0.3));
                    detail.Size = new SizeU(Unit.Inch(2.4), Unit.Inch(0.3));
                }
                else
                {
                    resultTable.Body.Columns.Add(new TableBodyColumn(Unit.Inch(1.5)));
                    header.Size = new SizeU(Unit.Inch(1.5), Unit.Inch(0.3));
                    detail.Size = new SizeU(Unit.Inch(1.5), Unit.Inch(0.3));
                }

                header.Style.BorderColor.Default = Color.Black;
                header.Style.Font.Bold = true;
                header.Style.Color = Color.Black;
                header.Style.TextAlign = HorizontalAlign.Center;
                header.Style.VerticalAlign = VerticalAlign.Middle;
                header.Style.BackgroundColor = Color.LightSteelBlue;
                header.Style.BorderStyle.Default = BorderType.Dashed;
                header.Value = column.ColumnName;
                header.CanGrow = true;
                tableGroup.ReportItem = header;

                detail.Style.VerticalAlign = VerticalAlign.Middle;
                detail.Style.BorderColor.Default = Color.Black;
                detail.Style.BorderStyle.Default = BorderType.Dashed;
                detail.Value = "=Fields.[" + columnName + "]";
                detail.CanGrow = true;
                // The body has a single row, so each column's detail box goes into row 0 at the
                // next column position.
                resultTable.Body.SetCellContent(0, row++, detail);
                resultTable.Location = new PointU(new Unit(45d), new Unit(45d));
                resultTable.Items.AddRange(new ReportItemBase[] { detail, header });
                c++;
            }

            return resultTable;
        }

        /// <summary>
        /// Runs on ItemDataBinding, after the constructor, so the margins and values set here
        /// replace the designer ones; the bottom margin keeps its 1 inch value.
        /// </summary>
        private void Report_Binding(object sender, EventArgs e)
        {
            try
            {
                PageSettings.Margins.Left = Unit.Pixel(12);
                PageSettings.Margins.Top = Unit.Pixel(22);
                PageSettings.Margins.Right = Unit.Zero;

                var d = DateTime.Now;
                reportDateTime.Value = $"Report date: {d.ToShortDateString()} {d.ToShortTimeString()}";

                try
                {
                    pictureBox1.Sizing = ImageSizeMode.ScaleProportional;
                    // Relative image path; if assigning it throws, the error is traced and the
                    // rest of the report still builds.
                    pictureBox1.Value = ".\\\\Images\\\\ReportLogo.PNG";
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Unable to set picture box image");
                    System.Diagnostics.Trace.WriteLine(ex);
                }

                // Vertical position of the next panel in centimetres; panels start at 4.9 cm and
                // each later one is 2 cm lower (4.9, 6.9, 8.9 ...).
                var offset = 4.9;
                // Any null along this chain (non-processing sender, other data source type, no
                // parameters) ends binding with only the static header shown.
                var parameter = ((sender as Telerik.Reporting.Processing.Report)?.DataSource as ObjectDataSourceBase)?.Parameters?.FirstOrDefault();
                if (parameter == null)
                {
                    return;
                }

                var diagnosticsReportModel = parameter.Value as AdvancedDiagnosticsReportModel;
                var detailsTables = diagnosticsReportModel?.DiagnosticDetailsList;
                // An empty group list adds no panels.
                if (!detailsTables.Any())
                {
                    return;
                }

                for (int i = 0; i < detailsTables.Count(); i++)
                {
                    var newGroupHeader = new TextBox
                                         {
                                             Name = "groupTextBox" + i
                                         };

                    newGroupHeader.Style.VerticalAlign = VerticalAlign.Middle;
                    newGroupHeader.Style.TextAlign = HorizontalAlign.Center;
                    newGroupHeader.Size = new SizeU(Unit.Inch(7.2), Unit.Inch(0.4));
                    newGroupHeader.Style.Color = Color.White;
                    newGroupHeader.Style.BackgroundColor = Color.LightSteelBlue;
                    newGroupHeader.Style.Color = Color.Black;
                    newGroupHeader.Style.Font.Bold = true;
                    newGroupHeader.Style.Font.Size = Unit.Point(15);
                    newGroupHeader.Style.LineColor = Color.DarkRed;
                    newGroupHeader.Style.Padding.Left = Unit.Point(0d);
                    newGroupHeader.Style.Padding.Right = Unit.Point(5d);
                    newGroupHeader.Style.TextAlign = HorizontalAlign.Center;
                    newGroupHeader.Style.VerticalAlign = VerticalAlign.Middle;
                    newGroupHeader.Value = detailsTables[i].GroupHeaderName;
                    // Positioned relative to the panel, so every group's title sits at the same
                    // spot inside its own panel.
                    newGroupHeader.Location = new PointU(_left, new Unit(4d));
                    newGroupHeader.CanShrink = true;

                    var newPanel = new Panel
                    {
                        Name = "newPanel" + i,
                        Location = new PointU(new Unit(5d, UnitType.Pixel), new Unit(offset, UnitType.Cm)),
                        Size = new SizeU(new Unit(6d, UnitType.Inch), new Unit())
                    };


                    // Moves the next panel down by a fixed 2 cm whatever this panel's content
                    // height is.
                    offset += 2;

                    newPanel.Style.BorderStyle.Default = BorderType.Solid;
                    // Negative left padding pulls the panel content left; CanShrink lets the panel
                    // collapse to its content height.
                    newPanel.Style.Padding.Left = Unit.Point(-20d);
                    newPanel.CanShrink = true;

                    var diagnosticsDataTable = detailsTables[i].AdvancedDiagnosticsDetails.ToTable();

                    Telerik.Reporting.Table newTable;
                    // Exactly one column selects the full-width single-column layout; every other
                    // count goes through the width rules in GenerateTable.
                    if (diagnosticsDataTable.Columns != null && diagnosticsDataTable.Columns.Count == 1)
                    {
                        newTable = GenerateOneColumnTable(diagnosticsDataTable, i);
                    }
                    else
                    {
                        newTable = GenerateTable(diagnosticsDataTable, i);
                    }

                    newTable.Style.Padding.Top = Unit.Pixel(15);


                    newPanel.Items.AddRange(new ReportItemBase[] { newGroupHeader });
                    // The title is added before the table, so the title comes first in the panel's
                    // Items.
                    newPanel.Items.AddRange(new ReportItemBase[] { newTable });


                    // Panels are appended after the title, logo, line and date items already in
                    // the detail section.
                    detail.Items.AddRange(new ReportItemBase[] { newPanel });
                }


            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Unable to build report groups");
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Designer-built layout: a 4.8 in detail section with title, logo, line and date, and a
        /// 0.6 in footer that joins "Page", PageNumber, "of" and PageCount into four adjacent
        /// boxes. The style rule gives every text box and HTML text box 2 pt side padding,
        /// including the table cells created later. The 1 in margins are replaced during binding,
        /// and the last wiring step connects Report_Binding.
        /// </summary>
        private void InitializeComponent()
        {
            StyleRule styleRule1 = new StyleRule();
            detail = new DetailSection();
            txtTitle = new TextBox();
            shape1 = new Shape();
            pictureBox1 = new PictureBox();
            reportDateTime = new TextBox();
            pageFooterSection1 = new PageFooterSection();
            textBox11 = new TextBox();
            textBox2 = new TextBox();
            textBox16 = new TextBox();
            textBox17 = new TextBox();
            shape2 = new Shape();
            ((ISupportInitialize)this).BeginInit();

            // detail
            detail.Height = Unit.Inch(4.79992151260376D);
            detail.Items.AddRange(new ReportItemBase[] { txtTitle, shape1, pictureBox1, reportDateTime });
            detail.Name = "detail";

            // txtTitle
            txtTitle.Location = new PointU(Unit.Pixel(134.40000915527344D), Unit.Inch(3.935247514164075E-05D));
            txtTitle.Name = "txtTitle";
            txtTitle.Size = new SizeU(Unit.Inch(6.016850471496582D), Unit.Inch(0.6999606490135193D));
            txtTitle.Style.BackgroundColor = Color.SteelBlue;
            txtTitle.Style.Color = Color.White;
            txtTitle.Style.Font.Bold = true;
            txtTitle.Style.Font.Size = Unit.Point(17D);
            txtTitle.Style.LineColor = Color.Black;
            txtTitle.Style.Padding.Left = Unit.Point(0D);
            txtTitle.Style.Padding.Right = Unit.Point(5D);
            txtTitle.Style.TextAlign = HorizontalAlign.Center;
            txtTitle.Style.VerticalAlign = VerticalAlign.Middle;
            txtTitle.Value = "MELVAVEL Advanced Diagnostics Report";

            // shape1
            shape1.Location = new PointU(Unit.Pixel(0D), Unit.Inch(0.800000011920929D));
            shape1.Name = "shape1";
            shape1.ShapeType = new LineShape(LineDirection.EW);
            shape1.Size = new SizeU(Unit.Inch(7.416850566864014D), Unit.Inch(0.0416666641831398D));
            shape1.Style.BackgroundColor = Color.Black;
            shape1.Style.Color = Color.RoyalBlue;
            shape1.Style.Font.Size = Unit.Point(17D);
            shape1.Style.LineWidth = Unit.Point(1D);

            // pictureBox1
            pictureBox1.Location = new PointU(Unit.Inch(0.08464622497558594D), Unit.Inch(3.933906555175781E-05D));
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new SizeU(Unit.Inch(1.2000000476837158D), Unit.Inch(0.6999606490135193D));

            // reportDateTime
            reportDateTime.Location = new PointU(Unit.Inch(0.08464622497558594D), Unit.Inch(1.100000023841858D));
            reportDateTime.Name = "reportDateTime";
            reportDateTime.Size = new SizeU(Unit.Inch(4.015353679656982D), Unit.Inch(0.19999997317790985D));
            reportDateTime.Value = "textBox1";

            // pageFooterSection1
            pageFooterSection1.Height = Unit.Inch(0.6000783443450928D);
            pageFooterSection1.Items.AddRange(new ReportItemBase[] { textBox11, textBox2, textBox16, textBox17, shape2 });
            pageFooterSection1.Name = "pageFooterSection1";

            // textBox11
            textBox11.Location = new PointU(Unit.Inch(3.0999999046325684D), Unit.Inch(0.20000000298023224D));
            textBox11.Name = "textBox11";
            textBox11.Size = new SizeU(Unit.Pixel(40D), Unit.Inch(0.2000001221895218D));
            textBox11.Style.TextAlign = HorizontalAlign.Center;
            textBox11.Value = "Page ";

            // textBox2
            textBox2.Location = new PointU(Unit.Inch(3.5166666507720947D), Unit.Inch(0.20000000298023224D));
            textBox2.Name = "textBox2";
            textBox2.Size = new SizeU(Unit.Pixel(10D), Unit.Inch(0.2000001221895218D));
            textBox2.Style.TextAlign = HorizontalAlign.Center;
            textBox2.Value = "=PageNumber";

            // textBox16
            textBox16.Location = new PointU(Unit.Inch(3.625D), Unit.Inch(0.20000000298023224D));
            textBox16.Name = "textBox16";
            textBox16.Size = new SizeU(Unit.Pixel(20D), Unit.Inch(0.2000001221895218D));
            textBox16.Style.TextAlign = HorizontalAlign.Center;
            textBox16.Value = "of";

            // textBox17
            textBox17.Location = new PointU(Unit.Inch(3.799999952316284D), Unit.Inch(0.20000000298023224D));
            textBox17.Name = "textBox17";
            textBox17.Size = new SizeU(Unit.Inch(0.30000007152557373D), Unit.Inch(0.2000001221895218D));
            textBox17.Style.TextAlign = HorizontalAlign.Center;
            textBox17.Value = "=PageCount";

            // shape2
            shape2.Location = new PointU(Unit.Pixel(8.12603759765625D), Unit.Inch(0.10007832944393158D));
            shape2.Name = "shape2";
            shape2.ShapeType = new LineShape(LineDirection.EW);
            shape2.Size = new SizeU(Unit.Inch(7.332243919372559D), Unit.Inch(0.0416666641831398D));
            shape2.Style.BackgroundColor = Color.Black;
            shape2.Style.Color = Color.RoyalBlue;
            shape2.Style.Font.Size = Unit.Point(15D);
            shape2.Style.LineWidth = Unit.Point(1D);

            // AdvancedDiagnosticReport
            Items.AddRange(new ReportItemBase[] { detail, pageFooterSection1 });
            Name = "AdvancedDiagnosticReport";
            PageSettings.ContinuousPaper = false;
            PageSettings.Landscape = false;
            PageSettings.Margins = new MarginsU(Unit.Inch(1D), Unit.Inch(1D), Unit.Inch(1D), Unit.Inch(1D));
            PageSettings.PaperKind = PaperKind.A4;
            styleRule1.Selectors.AddRange(new ISelector[] {
                new TypeSelector(typeof(TextItemBase)),
                new TypeSelector(typeof(HtmlTextBox))});
            styleRule1.Style.Padding.Left = Unit.Point(2D);
            styleRule1.Style.Padding.Right = Unit.Point(2D);
            StyleSheet.AddRange(new StyleRule[] { styleRule1 });
            Width = Unit.Inch(7.416889667510986D);
            ItemDataBinding += new EventHandler(Report_Binding);
            ((ISupportInitialize)this).EndInit();
        }
    }
}
