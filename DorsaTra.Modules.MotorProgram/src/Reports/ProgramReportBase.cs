/*
 * A program report printed from a motor program view. One detail section; when the report binds,
 * the report model (the data source, or the ReportModel handed in through an object data source)
 * is written into it as one "label: value" text box per setting: the settings every report model
 * has here, a family's own ones in AddSettings.
 */
using System;
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.Reports;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace DorsaTra.Modules.MotorProgram.Reports
{
    public abstract class ProgramReportBase : Telerik.Reporting.Report
    {
        private readonly DetailSection _detail = new DetailSection { Name = "detail", Height = Unit.Inch(9) };

        protected ProgramReportBase()
        {
            Name = GetType().Name;
            Width = Unit.Inch(7.5);
            Items.Add(_detail);
            ItemDataBinding += OnItemDataBinding;
        }

        protected virtual ReportModel GetModel(object source) =>
            (source as ObjectDataSource)?.Parameters.Select(p => p.Value).OfType<ReportModel>().FirstOrDefault() ?? source as ReportModel;

        protected abstract void AddSettings(ReportModel model);

        private void OnItemDataBinding(object sender, EventArgs e)
        {
            var model = GetModel((sender as Telerik.Reporting.Processing.Report)?.DataSource ?? DataSource);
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
            AddSettings(model);
        }

        protected void Add(string label, string value)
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
}
