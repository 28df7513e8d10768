// The motor-type choice shown by the motor prompt dialog (AdvancedDiagnosticsViewModel fills it, MotorTypePromptViewModel
// shows it and writes the chosen motor back).
using System.Collections.Generic;

namespace DorsaTra.Common.Models
{
    public class MotorTypeModel
    {
        public string Name { get; set; }

        public ProductTypes Value { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class MotorPromptModel
    {
        public List<MotorTypeModel> AvailableMotors { get; set; }

        public MotorTypeModel SelectedMotor { get; set; }

        public string DialogText { get; set; }
    }
}
