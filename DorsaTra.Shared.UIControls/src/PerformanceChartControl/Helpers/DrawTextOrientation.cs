namespace DorsaTra.Shared.UIControls.PerformanceChartControl.Helpers
{
    /// <summary>
    ///     Draw text orientation.
    /// </summary>
    internal enum DrawTextOrientation
    {
        /// <summary>The top center.</summary>
        TopCenter,

        /// <summary>The top left.</summary>
        TopLeft,

        /// <summary>The top right.</summary>
        TopRight,

        /// <summary>The bottom center.</summary>
        BottomCenter,

        /// <summary>The bottom left.</summary>
        BottomLeft,

        /// <summary>The bottom right.</summary>
        BottomRight,

        /// <summary>The left center.</summary>
        LeftCenter,

        /// <summary>The left bottom.</summary>
        LeftBottom,

        /// <summary>The left top.</summary>
        LeftTop,

        /// <summary>The right center.</summary>
        RightCenter,

        /// <summary>The right bottom.</summary>
        RightBottom,

        /// <summary>The right top.</summary>
        RightTop
    }
}
