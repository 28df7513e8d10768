namespace DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport
{
    /// <summary>
    /// Enumeration describing the type of data presentation.
    /// </summary>
    public enum DataPresentationType : byte
    {
        /// <summary>
        /// Line Graph will be used for data presentation.
        /// </summary>
        Line = 0x01,

        /// <summary>
        /// Bar (Column) Graph will be used for data presentation.
        /// </summary>
        Bar = 0x02,

        /// <summary>
        /// Scatter Graph will be used for data presentation.
        /// </summary>
        Scatter = 0x04,

        /// <summary>
        /// Data to be printed into report.
        /// </summary>
        Report = 0x08,

        /// <summary>
        /// A single value with its unit, and a single cell under a one-row header (motor program service tables).
        /// </summary>
        UnitValueOnly = 0x10,
        SingleCellWithSingleRowHeader = 0x20
    }
}
