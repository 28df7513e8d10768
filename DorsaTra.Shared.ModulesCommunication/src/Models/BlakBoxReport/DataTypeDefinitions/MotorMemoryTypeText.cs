/*
 * Text data type. A single string becomes a one-element array, and the constructor marks the data
 * as text only, clearing the numeric, sign and real flags, before copying the strings into Value.
 */
namespace DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions
{
    public class MotorMemoryTypeText : MotorMemoryDiagnosticDataTypeBase
    {
        public MotorMemoryTypeText(string value) : this(new[] { value })
        { }

        public MotorMemoryTypeText(params string[] value)
        {
            Initialize();
            SetData(value);
        }



        private void Initialize()
        {
            IsText = true;
            IsNumeric = false;
            IsSigned = false;
            IsReal = false;
        }
    }
}
