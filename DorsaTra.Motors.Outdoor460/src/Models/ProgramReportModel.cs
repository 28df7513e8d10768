/*
 * Carries the data for an Outdoor460 program report: the tap count, input type, torque unit, an
 * image, the off-delay, on-delay and torque rows with their header, and the motor taps. The
 * DataObject attributes expose GetProgramReportModel as the select method for a report data
 * source. Taps holds five tap strings that read as "0" when unset or empty.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.Reports;

namespace DorsaTra.Motors.Outdoor460.Models
{
    [DataObject]
    public class ProgramReportModel : ReportModel
    {
        public string NoOfTaps { get; set; }
        public string InputType { get; set; }
        public string TorqueUnit { get; set; }

        public Image ImagePath { get; set; }

        public Taps lstOffDelay { get; set; }
        public Taps lstOnDelay { get; set; }
        public Taps lstTorque { get; set; }
        public TapHeader lstTapsHeader { get; set; }

        public ObservableCollection<MotorTapViewModel> MotorTaps { get; set; }

        /// <summary>
        /// Returns its argument unchanged, so the data source must pass in a model that is already
        /// filled.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Select)]
        public ProgramReportModel GetProgramReportModel(ProgramReportModel programReportModel)
        {
            return programReportModel;
        }
    }

    public class Taps
    {
        private string _tap1;
        private string _tap2;
        private string _tap3;
        private string _tap4;
        private string _tap5;

        public string Tap1
        {
            // A null or empty value reads as "0", so a report row never shows a blank tap.
            get => (!string.IsNullOrEmpty(_tap1)) ? _tap1 : "0";
            set => _tap1 = value;
        }
        
        public string Tap2
        {
            get => (!string.IsNullOrEmpty(_tap2)) ? _tap2 : "0";
            set => _tap2 = value;
        }
        
        public string Tap3
        {
            get => (!string.IsNullOrEmpty(_tap3)) ? _tap3 : "0";
            set => _tap3 = value;
        }
        
        public string Tap4
        {
            get => (!string.IsNullOrEmpty(_tap4)) ? _tap4 : "0";
            set => _tap4 = value;
        }
        
        public string Tap5
        {
            get => (!string.IsNullOrEmpty(_tap5)) ? _tap5 : "0";
            set => _tap5 = value;
        }
    }
}
