/*
 * One line of the wizard's "3 - Motor Type" step (motor type, firmware, horsepower, voltage): a
 * fixed name and the value last read from the motor. GetMotorTypeInfo gives the four lines in the
 * order the view model fills them, each "not read" until then.
 */
using System.Collections.ObjectModel;
using DorsaTra.Common.Models;

namespace DorsaTra.Modules.AdvancedDiagnostics.Presentation.Models
{
    public class MotorType : ModelBindableBase
    {
        private string _motorTypeValue;

        public string MotorTypeName { get; set; }

        public string MotorTypeValue
        {
            get { return _motorTypeValue; }
            set { SetProperty(ref _motorTypeValue, value); }
        }

        public static ObservableCollection<MotorType> GetMotorTypeInfo()
        {
            return new ObservableCollection<MotorType>
            {
                new MotorType { MotorTypeName = "Motor Type:", MotorTypeValue = "not read" },
                new MotorType { MotorTypeName = "Firmware Version:", MotorTypeValue = "not read" },
                new MotorType { MotorTypeName = "Horsepower:", MotorTypeValue = "not read" },
                new MotorType { MotorTypeName = "Voltage:", MotorTypeValue = "not read" }
            };
        }
    }
}
