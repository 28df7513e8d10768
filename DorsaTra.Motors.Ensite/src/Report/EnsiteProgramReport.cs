/*
 * The Ensite program report printed from the motor program view (OnPrint of the Ensite and
 * Outdoor460 program view models): the program report, with the input type, number of taps and
 * torque unit of the report models that have them. EnsiteDiscreteProgramReport is the same report
 * for the other operating modes.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.Reports;
using DorsaTra.Modules.MotorProgram.Reports;

namespace DorsaTra.Motors.Ensite.Report
{
    public class EnsiteProgramReport : ProgramReportBase
    {
        protected override void AddSettings(ReportModel model)
        {
            foreach (var property in new[] { "InputType", "NoOfTaps", "TorqueUnit" })
            {
                Add(property, model.GetType().GetProperty(property)?.GetValue(model) as string);
            }
        }
    }

    public class EnsiteDiscreteProgramReport : EnsiteProgramReport
    {
    }
}
