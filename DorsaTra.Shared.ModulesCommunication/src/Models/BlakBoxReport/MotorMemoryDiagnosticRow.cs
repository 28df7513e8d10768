/*
 * Describes one grid row: header, unit, row group, presentation type, export flag, the typed data
 * and its parameter names. The names are stored once, in the jagged ParametersNames array.
 * ParameterName and ParameterNames read its first entry and first row, and setting either replaces
 * the whole array.
 */
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;

namespace DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport
{
    public class MotorMemoryDiagnosticRow<T> : DorsaTra.Common.Models.ModelBindableBase
    {
        public DataPresentationType PresentationType { get; set; }



        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        /// <value>
        /// The header.
        /// </value>
        public string Header { get; set; }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        /// <value>
        /// The unit.
        /// </value>
        public string Unit { get; set; }

        /// <summary>
        /// Gets or sets the name of the row group.
        /// </summary>
        /// <value>
        /// The name of the row group.
        /// </value>
        public string RowGroup { get; set; }

        public IMotorMemoryDiagnosticDataType Data { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [include in export].
        /// </summary>
        /// <value>
        /// <c>true</c> if [include in export]; otherwise, <c>false</c>.
        /// </value>
        public bool IncludeInExport { get; set; }

        public string ParameterName
        {
            // Returns ParametersNames[0][0], or null when the array is null, empty or its first
            // row is null. A first row of length zero still throws IndexOutOfRangeException.
            get { return ParametersNames != null && ParametersNames.Length > 0 && ParametersNames[0] != null ? ParametersNames[0][0] : null; }
            set { ParametersNames = new string[1][] { new string[] { value } }; }
        }

        public string[][] ParametersNames { get; set; }

        public string[] ParameterNames
        {
            get { return ParametersNames?.Length > 0 ? ParametersNames[0] : null; }
            // Setting {"a","b"} yields {{"a","b"}} and drops any later rows; ParameterName then
            // reads "a".
            set { ParametersNames = new string[1][] { value }; }
        }
    }
}
