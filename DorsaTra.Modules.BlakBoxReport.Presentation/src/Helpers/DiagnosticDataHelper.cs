/*
 * Reads one cell of a diagnostic row by index and returns the caller's default instead when the
 * row's data array is too short to hold that index.
 */
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;

namespace DorsaTra.Modules.BlakBoxReport.Presentation.Helpers
{
    public static class DiagnosticDataHelper
    {
        public static object GetCellValue(MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> row, int columnIndex, object defaultValue)
        {
            if (row.Data.Value.Length <= columnIndex)
                return defaultValue;

            return row.Data[columnIndex];
        }

    }
}
