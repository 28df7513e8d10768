/*
 * The enum values are sampling intervals in milliseconds, and Display attributes supply the text
 * the interface shows for each choice.
 */
using System.ComponentModel.DataAnnotations;

namespace DorsaTra.Shared.UIControls.PerformanceChartControl.Enum
{
    /// <summary>
    /// Every description implies the same 36,000-sample capacity: 20 hours at 2 s per sample, 10
    /// hours at 1 s, 5 hours at 0.5 s, and 2 hours at 0.2 s.
    /// </summary>
    public enum SampleRateOptions
    {
        /// <summary>Samples every 2 seconds</summary>
        [Display(Name = "Slow = 2 secs", Description = "Slow = 2 secs (20 hours of data)")]
        Slow = 2000,

        /// <summary>Samples every second</summary>
        [Display(Name = "Medium = 1 sec", Description = "Medium = 1 sec (10 hours of data)")]
        Medium = 1000,

        /// <summary>Samples every half second</summary>
        [Display(Name = "Fast = 500 ms", Description = "Fast = 500 ms (5 hours of data)")]
        Fast = 500,

        /// <summary>Samples every fifth of a second</summary>
        [Display(Name = "Running = 200 ms", Description = "Running = 200 ms (2 hours of data)")]
        Running = 200,
    }
}
