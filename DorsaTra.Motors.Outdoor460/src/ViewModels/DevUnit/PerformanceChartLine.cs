/*
 * Tracks the running statistics of one performance chart line (maximum, average and last reading,
 * plus the Sum and Count they can be built from) and the horizontal zoom window shown for it, as
 * fractions from 0 to 1. Max, Average, LastRead and both zoom bounds raise change notifications
 * through BindableBase, so bound views update. Sum and Count are plain properties and raise none.
 */
using System;

using Prism.Mvvm;

namespace DorsaTra.Motors.Outdoor460.ViewModels.DevUnit
{
    public class PerformanceChartLine : BindableBase
    {
        private double? _max;
        private double? _average;
        private double? _lastRead;
        private double _horizontalZoomRangeStart;
        private double _horizontalZoomRangeEnd;

        public PerformanceChartLine()
        {
            Sum = 0;
            Count = 0;
            // The zoom window starts as the full span from 0 to 1; the start keeps its default of
            // 0.
            HorizontalZoomRangeEnd = 1;
        }

        public double? Max
        {
            get { return _max; }
            set { SetProperty(ref _max, value); }
        }

        public double? Average
        {
            get { return _average; }
            set { SetProperty(ref _average, value); }
        }

        public double? LastRead
        {
            get { return _lastRead; }
            set { SetProperty(ref _lastRead, value); }
        }

        public double? Sum { get; set; }
        
        public int Count { get; set; }

        public double  HorizontalZoomRangeStart
        {
            get { return _horizontalZoomRangeStart; }
            set { SetProperty(ref _horizontalZoomRangeStart, value); }
        }

        public double HorizontalZoomRangeEnd
        {
            get { return _horizontalZoomRangeEnd; }
            set { SetProperty(ref _horizontalZoomRangeEnd, value); }
        }

        /// <summary>
        /// In adding mode the window is made newValue wide, ending at the current end. Otherwise
        /// the window grows leftward by newValue, and the end is capped at 1.
        /// </summary>
        public void CalculateHorizontalZoomRange(double newValue, bool inAddingMode = true)
        {
            if (inAddingMode)
            {
                // Example: an end of 1 with a newValue of 0.25 gives a start of 0.75.
                HorizontalZoomRangeStart = HorizontalZoomRangeEnd - newValue;
            }
            else
            {
                var check = HorizontalZoomRangeStart - newValue;
                // If the start would go below 0, the overshoot is added to the end instead.
                // Example: start 0.2, end 0.9 and newValue 0.5 give a check of -0.3, so the start
                // becomes 0 and the end becomes Math.Min(1, 1.2) = 1.
                if (check < 0)
                {
                    HorizontalZoomRangeStart = 0;
                    HorizontalZoomRangeEnd = Math.Min(1, HorizontalZoomRangeEnd + Math.Abs(check));
                }
                else
                {
                    HorizontalZoomRangeStart -= newValue;
                }
            }
        }

        /// <summary>
        /// Clears the statistics back to their constructor state and restores the full 0 to 1 zoom
        /// window.
        /// </summary>
        public void Reset()
        {
            Max = null;
            LastRead = null;
            Average = null;
            Count = 0;
            Sum = 0;
            HorizontalZoomRangeEnd = 1;
            HorizontalZoomRangeStart = 0;
        }
    }
}
