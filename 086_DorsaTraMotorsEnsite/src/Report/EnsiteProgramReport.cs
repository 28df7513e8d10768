/*
 * The Ensite program report printed from the motor program view (OnPrint of the Ensite and
 * Outdoor460 program view models). One detail section; when the report binds, the report model
 * handed in through the object data source is written into it as one "label: value" text box per
 * setting. EnsiteDiscreteProgramReport is the same report for the other operating modes.
 */
using System;
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.Reports;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace DorsaTra.Motors.Ensite.Report
{
    public class EnsiteProgramReport : Telerik.Reporting.Report
    {
        private readonly DetailSection _detail = new DetailSection { Name = "detail", Height = Unit.Inch(9) };

        public EnsiteProgramReport()
        {
            Name = GetType().Name;
            Width = Unit.Inch(7.5);
            Items.Add(_detail);
            ItemDataBinding += OnItemDataBinding;
        }

        private void OnItemDataBinding(object sender, EventArgs e)
        {
            var source = (sender as Telerik.Reporting.Processing.Report)?.DataSource ?? DataSource;
            var model = (source as ObjectDataSource)?.Parameters.Select(p => p.Value).OfType<ReportModel>().FirstOrDefault() ?? source as ReportModel;
            if (model == null) return;

            _detail.Items.Clear();
            Add(null, model.ReportTitle);
            Add(null, model.ReportHeader);
            Add("Date", model.DateTime ?? model.Date);
            Add("Horsepower", model.HorsePower);
            Add("Voltage", model.Voltage);
            Add("Mode", model.Mode);
            Add("Direction of rotation", model.DirectionOfRotation);
            Add("Output type", model.OutputType);
            foreach (var property in new[] { "InputType", "NoOfTaps", "TorqueUnit" })
            {
                Add(property, model.GetType().GetProperty(property)?.GetValue(model) as string);
            }
        }

        private void Add(string label, string value)
        {
            if (string.IsNullOrEmpty(value)) return;
            _detail.Items.Add(new TextBox
            {
                Name = "txt" + _detail.Items.Count,
                Location = new PointU(Unit.Inch(0.2), Unit.Inch(0.3 * _detail.Items.Count)),
                Size = new SizeU(Unit.Inch(7), Unit.Inch(0.3)),
                Value = label == null ? value : label + ": " + value
            });
        }
    }

    public class EnsiteDiscreteProgramReport : EnsiteProgramReport
    {
    }
}
