/*
 * One line of the wizard's "4 - Motor Info" step: a fixed name and the value last read from the
 * motor. GetMotorInfo gives the six lines in the order the view model fills them (serial number,
 * manufacturing date, programmed, supported modes, programmed by, tool version), each "not read".
 */
using System.Collections.ObjectModel;
using DorsaTra.Common.Models;

namespace DorsaTra.Modules.AdvancedDiagnostics.Presentation.Models
{
    public class MotorInformation : ModelBindableBase
    {
        private string _motorInfoValue;

        public string MotorInfoName { get; set; }

        public string MotorInfoValue
        {
            get { return _motorInfoValue; }
            set { SetProperty(ref _motorInfoValue, value); }
        }

        public static ObservableCollection<MotorInformation> GetMotorInfo()
        {
            return new ObservableCollection<MotorInformation>
            {
                new MotorInformation { MotorInfoName = "Serial Number:", MotorInfoValue = "not read" },
                new MotorInformation { MotorInfoName = "Manufacturing Date:", MotorInfoValue = "not read" },
                new MotorInformation { MotorInfoName = "Programmed:", MotorInfoValue = "not read" },
                new MotorInformation { MotorInfoName = "Supported Modes:", MotorInfoValue = "not read" },
                new MotorInformation { MotorInfoName = "Programmed By:", MotorInfoValue = "not read" },
                new MotorInformation { MotorInfoName = "Tool Version Last Programmed:", MotorInfoValue = "not read" }
            };
        }
    }
}
