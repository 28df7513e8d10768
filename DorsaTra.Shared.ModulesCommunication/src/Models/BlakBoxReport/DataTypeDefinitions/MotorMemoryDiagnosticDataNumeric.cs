/*
 * Base for numeric data types; it flags values as numeric and not text, and leaves the other flags
 * to subclasses.
 */
namespace DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions
{
    public abstract class MotorMemoryDiagnosticDataNumeric : MotorMemoryDiagnosticDataTypeBase
    {
        public MotorMemoryDiagnosticDataNumeric()
        {
            IsNumeric = true;
            IsText = false;
        }
    }
}
