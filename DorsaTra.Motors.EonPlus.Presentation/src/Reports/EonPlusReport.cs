/*
 * The EON+ program report printed from the motor program view (EonPlusMotorProgramViewModel.OnPrint):
 * the program report, bound to the EonPlusProgramReportModel set as its data source, with the EON+
 * settings after the common ones.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.Reports;
using DorsaTra.Modules.MotorProgram.Reports;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.Reports;

namespace DorsaTra.Motors.EonPlus.Presentation.Reports
{
    public class EonPlusReport : ProgramReportBase
    {
        protected override ReportModel GetModel(object source) => source as EonPlusProgramReportModel;

        protected override void AddSettings(ReportModel reportModel)
        {
            var model = (EonPlusProgramReportModel)reportModel;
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
    }
}
