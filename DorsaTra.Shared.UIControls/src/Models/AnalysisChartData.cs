/*
 * Holds one chart point as optional X and Y coordinates, either of which may be null.
 */
namespace DorsaTra.Shared.UIControls.Models
{
    public class AnalysisChartData
    {
        /// <summary>
        /// Gets and Sets X coordinate.
        /// </summary>
        public double? X { get; set; }

        /// <summary>
        /// Gets and Sets Y coordinate.
        /// </summary>
        public double? Y { get; set; }
    }
}
