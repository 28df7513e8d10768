using System;

namespace DorsaTra.Shared.UIControls.PerformanceChartControl.Enum
{
    /// <summary>
    ///     Define the chart label type.
    /// </summary>
    public enum ChartLabelType
    {
        /// <summary>
        ///     The Start or Stop time indicator.
        /// </summary>
        StartStop,

        /// <summary>
        ///     The Minute Mark.
        /// </summary>
        Minute,

        /// <summary>
        ///     The Mark.
        /// </summary>
        Mark,

        /// <summary>
        ///     The Speed or Rate Change.
        /// </summary>
        RateChanged,

        // Names the dev-unit views and their annotation selectors use for the kinds above.
        Start = StartStop,

        Middle = Mark,

        LastRead = Mark
    }
}
