/*
 * Carries the data for an Ensite program report: the tap count, input type, torque unit, the
 * picture and the motor taps, besides the common report fields. GetProgramReportModel is the
 * select method the report's object data source names.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.Reports;

namespace DorsaTra.Motors.Ensite.Models
{
    [DataObject]
    public class ProgramReportModel : ReportModel
    {
        public string NoOfTaps { get; set; }
        public string InputType { get; set; }
        public string TorqueUnit { get; set; }
        public Image ImagePath { get; set; }
        public ObservableCollection<MotorTapViewModel> MotorTaps { get; set; }

        [DataObjectMethod(DataObjectMethodType.Select)]
        public ProgramReportModel GetProgramReportModel(ProgramReportModel programReportModel)
        {
            return programReportModel;
        }
    }
}
