namespace DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions
{
    /// <summary>
    /// Interface defining the definition of the Data Type used in the parsing Motor Diagnostic Data.
    /// </summary>
    public interface IMotorMemoryDiagnosticDataType
    {
        /// <summary>
        /// Specifies if the elements in the Value Array are considered atomic.
        /// </summary>
        bool IsNumeric { get; }

        /// <summary>
        /// Specifies if the elements in the Value Array are considered a signed numeric values
        /// </summary>
        bool IsSigned { get; }

        /// <summary>
        /// Specifies if the elements in the Value Array are considered real status values
        /// </summary>
        bool IsReal { get; }

        /// <summary>
        /// Indicates if the Value represents text
        /// </summary>
        bool IsText { get; }
        /// <summary>
        /// Value returned by the Data Type object.
        /// </summary>
        object[] Value { get; }

        /// <summary>
        /// Provides access to the value at the specified index.
        /// </summary>
        /// <param name="index">Index of the data in the value collection.</param>
        /// <returns>Data at the specified index</returns>
        object this[int index] { get; }
    }
}
