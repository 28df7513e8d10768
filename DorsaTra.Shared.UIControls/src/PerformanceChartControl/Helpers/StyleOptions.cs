namespace DorsaTra.Shared.UIControls.PerformanceChartControl.Helpers
{
    /// <summary>Style options of the chart.</summary>
    internal enum StyleOptions
    {
        /// <summary>No style defined.</summary>
        None,

        /// <summary>Dot.</summary>
        Dot,

        /// <summary>Hollow circle.</summary>
        HollowCircle,

        /// <summary>Filled circle.</summary>
        FilledCircle,

        /// <summary>Hollow triangle pointing in the up direction.</summary>
        HollowTriangleUp,

        /// <summary>Filled triangle pointing in the up direction.</summary>
        FilledTriangleUp,

        /// <summary>Hollow square.</summary>
        HollowSquare,

        /// <summary>Filled square.</summary>
        FilledSquare,

        /// <summary>Hollow diamond.</summary>
        HollowDiamond,

        /// <summary>Filled diamond.</summary>
        FilledDiamond
    }
}
