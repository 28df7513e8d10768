/*
 * Printable BlaKBox diagnostic report (BlakBoxReportViewModel: print preview and the PDF e-mailed).
 * InitializeComponent lays out the fixed parts (title, date line, serial number line, separator,
 * page footer) and wires Report_Binding to ItemDataBinding. At binding the report reads the
 * BlakBoxReportModel from the first parameter of its object data source and stacks one panel per
 * diagnostic group into the detail section: the group header and a table of the group's data.
 */
namespace DorsaTra.Modules.BlakBoxReport.Presentation.Reports
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using DorsaTra.Modules.BlakBoxReport.Presentation.Models;
    using Telerik.Reporting;
    using Telerik.Reporting.Drawing;
    using Telerik.Reporting.Drawing.Shapes;

    /// <summary>
    /// Every width here is 7.2 inches, which fits inside an A4 page (about 8.27 inches wide) less
    /// the two 0.5 inch side margins that InitializeComponent sets.
    /// </summary>
    public class BlakBoxReport : Telerik.Reporting.Report
    {
        /// <summary>
        /// Holds the fixed title, separator, date and serial items, and at binding also one panel
        /// per diagnostic group.
        /// </summary>
        private DetailSection detail;
        private PageFooterSection pageFooterSection1;
        private TextBox txtTitle;
        private TextBox reportDateTime;
        private TextBox txtSerial;
        private TextBox txtPage;
        private Shape shape1;

        public BlakBoxReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// One column per data column: a header cell with the column name and a detail cell bound
        /// to the field of that name.
        /// </summary>
        private Table GenerateTable(DataTable dataTable, int i)
        {
            // The name ends in the group index, so every generated table in one report has its own
            // name.
            Table resultTable = new Table
            {
                Size = new SizeU(new Unit(7.2, UnitType.Inch), new Unit()),
                DataSource = dataTable,
                Name = "BlakBoxDataTable" + i
            };

            // Only one body row is defined; the detail group below has an empty Grouping, so
            // Telerik repeats that row once per data row.
            resultTable.Body.Rows.Add(new TableBodyRow(Unit.Inch(0.3)));
            TableGroup detailTableGroup = new TableGroup { Name = "detailTableGroup" + i };
            detailTableGroup.Groupings.Add(new Grouping());
            resultTable.RowGroups.Add(detailTableGroup);

            // The width is shared evenly between the columns.
            var columnWidth = Unit.Inch(7.2 / Math.Max(1, dataTable.Columns.Count));
            // Tracks the body column index for SetCellContent. Example: 4 columns give 7.2 / 4 =
            // 1.8 inches each; with no columns the loop never runs, and Math.Max keeps the divisor
            // at 1 instead of 0.
            int column = 0;
            foreach (DataColumn dataColumn in dataTable.Columns)
            {
                // Each column group is named after its data column, and its ReportItem is the
                // header cell shown above the data cells.
                TableGroup tableGroup = new TableGroup { Name = dataColumn.ColumnName };
                resultTable.ColumnGroups.Add(tableGroup);
                resultTable.Body.Columns.Add(new TableBodyColumn(columnWidth));

                HtmlTextBox header = new HtmlTextBox { Size = new SizeU(columnWidth, Unit.Inch(0.3)), Value = dataColumn.ColumnName };
                header.Style.Font.Bold = true;
                header.Style.BackgroundColor = Color.LightSteelBlue;
                header.Style.TextAlign = HorizontalAlign.Center;
                tableGroup.ReportItem = header;

                // The brackets in the Fields expression let a column name that contains spaces
                // still bind to its field.
                HtmlTextBox cell = new HtmlTextBox { Size = new SizeU(columnWidth, Unit.Inch(0.3)), Value = "=Fields.[" + dataColumn.ColumnName + "]" };
                cell.Style.BorderStyle.Default = BorderType.Dashed;
                resultTable.Body.SetCellContent(0, column++, cell);
                // Cell and header are placed in the table's own Items, in addition to being set as
                // cell content and as the group's item.
                resultTable.Items.AddRange(new ReportItemBase[] { cell, header });
            }

            return resultTable;
        }

        private void Report_Binding(object sender, EventArgs e)
        {
            // The time is taken each time the report is bound, not when the model was filled.
            var d = DateTime.Now;
            reportDateTime.Value = $"Report date: {d.ToShortDateString()} {d.ToShortTimeString()}";

            // The report is used with an ObjectDataSource whose first parameter carries the model.
            // If any link in this chain is missing, the method returns, so only the title, the
            // date line and the page footer show.
            var parameter = ((sender as Telerik.Reporting.Processing.Report)?.DataSource as ObjectDataSourceBase)?.Parameters?.FirstOrDefault();
            var reportModel = parameter?.Value as BlakBoxReportModel;
            if (reportModel == null)
            {
                return;
            }

            txtSerial.Value = "Motor serial number: " + reportModel.Serial;

            // Panel offsets are in centimetres, while every other position is in inches. Each
            // group moves 2 cm further down: group 0 sits at 2.2 cm, group 1 at 4.2 cm and group 2
            // at 6.2 cm.
            var offset = 2.2;
            // A null list is treated as empty, so no panels are added.
            var detailsTables = reportModel.DiagnosticDetailsList ?? new System.Collections.Generic.List<BlackBoxDetailsTable>();
            for (int i = 0; i < detailsTables.Count; i++)
            {
                // The location is relative to the panel, so the header sits at the panel's
                // top-left corner.
                var groupHeader = new TextBox
                {
                    Name = "groupTextBox" + i,
                    Value = detailsTables[i].GroupHeaderName,
                    Size = new SizeU(Unit.Inch(7.2), Unit.Inch(0.4)),
                    Location = new PointU(Unit.Inch(0), Unit.Inch(0))
                };
                groupHeader.Style.Font.Bold = true;
                groupHeader.Style.BackgroundColor = Color.LightSteelBlue;
                groupHeader.Style.TextAlign = HorizontalAlign.Center;

                var panel = new Panel
                {
                    Name = "groupPanel" + i,
                    Location = new PointU(Unit.Inch(0), new Unit(offset, UnitType.Cm)),
                    Size = new SizeU(Unit.Inch(7.2), new Unit())
                };
                panel.Style.BorderStyle.Default = BorderType.Solid;
                panel.Items.Add(groupHeader);

                // A group whose rows do not fit one column layout has no table (ChartHelper gives null).
                var table = detailsTables[i].BlackBoxDetails?.ToTable();
                if (table != null)
                {
                    panel.Items.Add(GenerateTable(table, i));
                }

                // Panels follow the fixed items in the detail section's item list.
                detail.Items.Add(panel);
                offset += 2;
            }
        }

        /// <summary>
        /// Builds the fixed layout between BeginInit and EndInit. It also hooks Report_Binding, so
        /// the group panels are rebuilt each time the report's items are bound.
        /// </summary>
        private void InitializeComponent()
        {
            detail = new DetailSection();
            pageFooterSection1 = new PageFooterSection();
            txtTitle = new TextBox();
            reportDateTime = new TextBox();
            txtSerial = new TextBox();
            txtPage = new TextBox();
            shape1 = new Shape();
            ((ISupportInitialize)this).BeginInit();

            detail.Height = Unit.Inch(2);
            detail.Name = "detail";
            detail.Items.AddRange(new ReportItemBase[] { txtTitle, shape1, reportDateTime, txtSerial });

            txtTitle.Name = "txtTitle";
            txtTitle.Location = new PointU(Unit.Inch(0), Unit.Inch(0));
            txtTitle.Size = new SizeU(Unit.Inch(7.2), Unit.Inch(0.7));
            txtTitle.Style.BackgroundColor = Color.SteelBlue;
            txtTitle.Style.Color = Color.White;
            txtTitle.Style.Font.Bold = true;
            txtTitle.Style.Font.Size = Unit.Point(17D);
            txtTitle.Style.TextAlign = HorizontalAlign.Center;
            txtTitle.Value = "MELVAVEL BlaKBox Diagnostic Report";

            shape1.Name = "shape1";
            shape1.Location = new PointU(Unit.Inch(0), Unit.Inch(0.8));
            shape1.ShapeType = new LineShape(LineDirection.EW);
            shape1.Size = new SizeU(Unit.Inch(7.2), Unit.Inch(0.04));

            reportDateTime.Name = "reportDateTime";
            reportDateTime.Location = new PointU(Unit.Inch(0), Unit.Inch(0.9));
            reportDateTime.Size = new SizeU(Unit.Inch(4), Unit.Inch(0.2));

            txtSerial.Name = "txtSerial";
            txtSerial.Location = new PointU(Unit.Inch(0), Unit.Inch(1.15));
            txtSerial.Size = new SizeU(Unit.Inch(4), Unit.Inch(0.2));

            pageFooterSection1.Name = "pageFooterSection1";
            pageFooterSection1.Height = Unit.Inch(0.4);
            pageFooterSection1.Items.Add(txtPage);
            txtPage.Name = "txtPage";
            txtPage.Location = new PointU(Unit.Inch(3.1), Unit.Inch(0.1));
            txtPage.Size = new SizeU(Unit.Inch(1), Unit.Inch(0.2));
            txtPage.Value = "=PageNumber";

            Items.AddRange(new ReportItemBase[] { detail, pageFooterSection1 });
            Name = "BlakBoxReport";
            PageSettings.Landscape = false;
            PageSettings.Margins = new MarginsU(Unit.Inch(0.5), Unit.Inch(0.5), Unit.Inch(0.5), Unit.Inch(0.5));
            PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            Width = Unit.Inch(7.2);
            ItemDataBinding += new EventHandler(Report_Binding);
            ((ISupportInitialize)this).EndInit();
        }
    }
}
