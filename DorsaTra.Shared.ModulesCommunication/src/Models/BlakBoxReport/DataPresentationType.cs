namespace DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport
{
    /// <summary>
    /// Enumeration describing the type of data presentation.
    /// </summary>
    public enum DataPresentationType : int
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
        SingleCellWithSingleRowHeader = 0x20,

        /// <summary>
        /// Chart names used by the motor program services and the BlaKBox report: a point series is
        /// the scatter graph; Chart holds every chart flag.
        /// </summary>
        Point = Scatter,
        BarChart = Bar,
        VerticalBarChart = Bar,
        LineChart = Line,
        RadarChart = 0x40,
        Chart = Line | Bar | Scatter | RadarChart,

        /// <summary>
        /// Kinds of cell data and table layouts of the motor program services' diagnostic rows;
        /// they carry no chart flag.
        /// </summary>
        Numeric = 0x100,
        Unsigned = 0x200,
        Double = 0x300,
        String = 0x400,
        Number = 0x500,
        TimeDd_hh_mm = 0x600,
        Numeric_12ColumnsIncrementalForward = 0x700,
        Numeric_8ColumnsIncrementalForward = 0x800,
        Numeric_8ColumnsIncrementalForwardWithEmptyLast = 0x900,
        Detail = 0xA00,
        DetailCollection = 0xB00,
        Table = 0xC00,
        NumericRowMultipleDataPerCell = 0xD00,
        MultipleNumbersRightAlignedForColumn = 0xE00
    }
}
