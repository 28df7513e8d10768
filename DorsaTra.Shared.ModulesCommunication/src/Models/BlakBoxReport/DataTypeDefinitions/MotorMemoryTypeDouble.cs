/*
 * Numeric data type that stores an array of doubles, boxing each element into Value.
 */
namespace DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions
{
    public class MotorMemoryTypeDouble : MotorMemoryDiagnosticDataNumeric
    {
        public MotorMemoryTypeDouble(double[] value)
        {
            SetData(value);
        }
    }
}
