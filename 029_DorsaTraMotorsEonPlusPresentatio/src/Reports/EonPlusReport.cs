/*
 * The EON+ program report printed from the motor program view (EonPlusMotorProgramViewModel.OnPrint).
 * One detail section; when the report binds, the EonPlusProgramReportModel set as its data source is
 * written into it as one "label: value" text box per setting.
 */
using System;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.Reports;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace DorsaTra.Motors.EonPlus.Presentation.Reports
{
    public class EonPlusReport : Telerik.Reporting.Report
    {
        private readonly DetailSection _detail = new DetailSection { Name = "detail", Height = Unit.Inch(9) };

        public EonPlusReport()
        {
            Name = "EonPlusReport";
            Width = Unit.Inch(7.5);
            Items.Add(_detail);
            ItemDataBinding += OnItemDataBinding;
        }

        private void OnItemDataBinding(object sender, EventArgs e)
        {
            var model = ((sender as Telerik.Reporting.Processing.Report)?.DataSource ?? DataSource) as EonPlusProgramReportModel;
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
            Add("Regulation mode", model.RegulationMode);
            Add("Duty cycle off", model.DutyCycleOff);
            Add("Duty cycle min", model.DutyCycleMin);
            Add("Duty cycle on", model.DutyCycleOn);
            Add("Duty cycle max", model.DutyCycleMax);
            Add("Demand off", model.DemandOff);
            Add("Demand min", model.DemandMin);
            Add("Demand max", model.DemandMax);
            Add("Hi limit speed", model.HiLimSpeed);
            Add("Hi limit rate", model.HiLimRate);
            Add("Aux out blinks", model.Blinks);
            Add("Max airflow", model.MaxAirflow);
            Add("A1", model.A1);
            Add("A2", model.A2);
            Add("A3", model.A3);
            Add("A4", model.A4);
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
}
