/*
 * Numeric data type for unsigned integers. A single uint is wrapped into a one-element array, and
 * the array constructor clears the sign and real flags before copying the values into Value.
 */
namespace DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions
{
    public class MotorMemoryTypeNumericUnsignedNonReal : MotorMemoryDiagnosticDataNumeric
    {
        public MotorMemoryTypeNumericUnsignedNonReal(uint value) : this(new[] { value })
        { }

        public MotorMemoryTypeNumericUnsignedNonReal(params uint[] value)
        {
            Initialize();
            SetData(value);
        }



        private void Initialize()
        {
            IsSigned = false;
            IsReal = false;
        }
    }
}
