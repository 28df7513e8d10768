/**********************************************************
Uses a Telerik control implementation for a line chart
***********************************************************/

#region Using Directives
using DorsaTra.Common;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Enum;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Models;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
#endregion

namespace DorsaTra.Shared.UIControls.PerformanceChartControl
{
    /// <summary>
    /// Interaction logic for PerformanceLineChartControl.xaml
    /// </summary>
    public partial class PerformanceLineChartControl : UserControl
    {
        #region Constants and Private Member Variables
        /// <summary>
        /// Right edge of the zoom window as a fraction of the whole horizontal axis; at 1 the
        /// newest point stays in view, and the removal branch of CalculateHorizontalZoomRange never
        /// lets the end grow past it.
        /// </summary>
        public const double HORIZONTAL_ZOOM_RANGE_END_DEFAULT = 1d;

        /// <summary>
        /// Counts Add events minus Remove events seen on the bound collection rather than reading
        /// PointsSource.Count; the Reset raised by Clear sets it back to 0.
        /// </summary>
        private int _totalPointsCount;
        /// <summary>
        /// The right edge of the zoom window, copied to chartControlChart each time
        /// CalculateHorizontalZoomRange runs; it starts at 1, and the min in the removal branch
        /// keeps it at 1.
        /// </summary>
        private double _horizontalZoomRangeEnd;
        /// <summary>
        /// Left edge of the window as a fraction of the axis; adding mode sets it to the end minus
        /// the share of the axis the visible points take.
        /// </summary>
        private double _horizontalZoomRangeStart;
        /// <summary>
        /// Running peak of VerticalValue. It starts at 0 and only rises until a Clear, so if every
        /// value is negative the peak label shows 0.
        /// </summary>
        private double _maximumPointValue;
        #endregion

        #region Dependency Properties
        /// <summary>
        /// Bound by the XAML to the title of the vertical axis.
        /// </summary>
        public static readonly DependencyProperty LinearAxisTitleProperty = DependencyProperty.Register(
           nameof(LinearAxisTitle), typeof(string), typeof(PerformanceLineChartControl),
           new PropertyMetadata(string.Empty));

        /// <summary>
        /// Bound by the XAML to the caption label in the top row.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
           nameof(Title), typeof(string), typeof(PerformanceLineChartControl),
           new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty SuffixProperty = DependencyProperty.Register(
            nameof(Suffix), typeof(string), typeof(PerformanceLineChartControl),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// Caption text for the three statistics. The numbers beside the captions are not bound;
        /// PointsSource_CollectionChanged writes them.
        /// </summary>
        public static readonly DependencyProperty ChartMaxLabelProperty = DependencyProperty.Register(
            nameof(ChartMaxLabel), typeof(string), typeof(PerformanceLineChartControl),
            new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ChartAverageLabelProperty = DependencyProperty.Register(
            nameof(ChartAverageLabel), typeof(string), typeof(PerformanceLineChartControl),
            new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ChartLastReadLabelProperty = DependencyProperty.Register(
            nameof(ChartLastReadLabel), typeof(string), typeof(PerformanceLineChartControl),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// The three Show flags default to true. Each drives the Visibility of its
        /// caption-and-value pair through BooleanToVisibilityConverter, which collapses the pair
        /// when the flag is false.
        /// </summary>
        public static readonly DependencyProperty ShowStatisticsLastReadProperty = DependencyProperty.Register(
            nameof(ShowStatisticsLastRead), typeof(bool), typeof(PerformanceLineChartControl),
            new PropertyMetadata(true));

        public static readonly DependencyProperty ShowStatisticsAverageProperty = DependencyProperty.Register(
            nameof(ShowStatisticsAverage), typeof(bool), typeof(PerformanceLineChartControl),
            new PropertyMetadata(true));

        public static readonly DependencyProperty ShowStatisticsMaxProperty = DependencyProperty.Register(
            nameof(ShowStatisticsMax), typeof(bool), typeof(PerformanceLineChartControl),
            new PropertyMetadata(true));

        /// <summary>
        /// The default collection is created once, at registration, and every control that never
        /// sets PointsSource shares it. PointsSourceChanged runs only when a value is set, so the
        /// default instance gets no CollectionChanged handler.
        /// </summary>
        public static readonly DependencyProperty PointsSourceProperty =
            DependencyProperty.Register(nameof(PointsSource), typeof(ObservableCollection<LineChartPoint>),
                typeof(PerformanceLineChartControl), new PropertyMetadata(new ObservableCollection<LineChartPoint>(), PointsSourceChanged));

        /// <summary>
        /// Holds MonitorHint items, whose ChartLabelType is the value
        /// PerformanceChartAnnotationDescriptorSelector switches on.
        /// </summary>
        public static readonly DependencyProperty MonitorHintsProperty =
            DependencyProperty.Register(nameof(MonitorHints), typeof(ObservableCollection<MonitorHint>),
                typeof(PerformanceLineChartControl), new PropertyMetadata(new ObservableCollection<MonitorHint>()));

        /// <summary>
        /// Length of the visible window in milliseconds. Divided by the sample rate's integer
        /// value, it gives the number of points that fit before the chart starts to scroll.
        /// </summary>
        public static readonly DependencyProperty MaxChartWidthInMillisecondsProperty =
            DependencyProperty.Register(nameof(MaxChartWidthInMilliseconds), typeof(int),
                typeof(PerformanceLineChartControl), new PropertyMetadata(0));

        /// <summary>
        /// Its integer value is the divisor in that window calculation, so it must not be 0.
        /// </summary>
        public static readonly DependencyProperty SampleRateProperty =
            DependencyProperty.Register(nameof(SampleRate), typeof(SampleRateOptions),
                typeof(PerformanceLineChartControl), new PropertyMetadata(SampleRateOptions.Running));

       
        #endregion

        #region Construction
        public PerformanceLineChartControl()
        {
            // Must run first, so that chartControlChart and the statistic labels exist before any
            // points arrive.
            InitializeComponent();

            // Start with no points counted and a window that covers the whole axis, from 0 to 1.
            _totalPointsCount = 0;
            _horizontalZoomRangeStart = 0;
            _horizontalZoomRangeEnd = HORIZONTAL_ZOOM_RANGE_END_DEFAULT;
            _maximumPointValue = 0;
        }
        #endregion


        #region Event based methods
        /// <summary>
        /// Updates the chart when points are added to the points source collection
        /// </summary>
        /// <param name="sender">UI control that raised the COllectionChanged event</param>
        /// <param name="e">Event data from teh sender</param>
        private void PointsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
          // Will eventually use this to tell the chart control how much of the zoom range to show and how much to hide
            double maxChartWidthInTicks = MaxChartWidthInMilliseconds / (int)SampleRate;
            // Both operands of the division above are ints, so the point count is truncated before
            // it is widened to double: 1000 ms at a rate value of 300 gives 3, not 3.33.
            double valueToPassToAdjustingMethod = 0;

            // Add and Remove change state, and the Reset raised by Clear starts the count, peak
            // and zoom again as the constructor does. Replace and Move fall through to default.
            switch (e.Action)
            {
                // ObservableCollection raises one Add event per item, after the item is inserted.
                // NewItems therefore holds just the new point, and PointsSource.Count already
                // includes it.
                case NotifyCollectionChangedAction.Add:

                    // THe only item in the list at this point will be the new point we need to check against and use it's Y value to see if it changes our max value
                    LineChartPoint newPoint = e.NewItems[0] as LineChartPoint;

                    // Add one to the total points in the list and calculate the zoom range relative to teh percentage of points in the chart
                    _totalPointsCount++;
                   
                    // Test for max value
                    if (newPoint?.VerticalValue > _maximumPointValue)
                    {
                        _maximumPointValue = newPoint.VerticalValue;
                    }

                    // Determine how much of the zoom range each point takes
                    valueToPassToAdjustingMethod = maxChartWidthInTicks / (double)_totalPointsCount;
                    

                    // Update the labels in the control
                    lblLastReadValue.Content = newPoint?.VerticalValue;
                    // The peak is rounded to two places for display. The last-read value is shown
                    // unrounded, and it becomes null if the added item is not a LineChartPoint.
                    lblMaxValue.Content = Math.Round(_maximumPointValue, 2);
                    // The average is recomputed from the whole collection on every add: values 2,
                    // 4 and 7 give 13 / 3 = 4.33. The divisor is at least 1 here, because the new
                    // point is already counted.
                    lblAverageValue.Content = Math.Round((PointsSource.Sum(p => p.VerticalValue) / PointsSource.Count), 2);

                    // Adjust the chart if needed
                    if (_totalPointsCount > maxChartWidthInTicks)
                    {
                        // Once more points exist than fit in the window, each new point moves the
                        // left edge. With 20 fitting and 25 added, 20 / 25 = 0.8, so the range
                        // becomes 0.2 to 1 and shows the last 20 points.
                        CalculateHorizontalZoomRange(valueToPassToAdjustingMethod);                       
                    }
                    break;
                // Decrementing keeps the count equal to the collection length, so later adds
                // compute the visible share over the points that remain. The zoom range itself is
                // not recalculated here.
                case NotifyCollectionChangedAction.Remove:
                    // If we remove a point, we want to remove it from the count total to keep the left side lined up
                    _totalPointsCount--;
                    valueToPassToAdjustingMethod = maxChartWidthInTicks / (double)_totalPointsCount;
                    break;
                case NotifyCollectionChangedAction.Reset:
                    _totalPointsCount = 0;
                    _maximumPointValue = 0;
                    _horizontalZoomRangeStart = 0;
                    _horizontalZoomRangeEnd = HORIZONTAL_ZOOM_RANGE_END_DEFAULT;
                    chartControlChart.HorizontalZoomRangeStart = _horizontalZoomRangeStart;
                    chartControlChart.HorizontalZoomRangeEnd = _horizontalZoomRangeEnd;
                    break;
                default:
                    break;
                  
            }
        }


        #endregion

        #region Supporting methods
        /// <summary>
        /// Adjust the horizontal zoom range to simulate the chart refreshing as it reaches the right side of the grid
        /// </summary>
        /// <param name="newValue">The value to add to wher the control starts</param>
        /// <param name="inAddingMode">Flag to indicate if we are adding to teh chart or cutting from it</param>
        public void CalculateHorizontalZoomRange(double newValue, bool inAddingMode = true)
        {
            // In adding mode the right edge stays fixed and the left edge is placed newValue
            // before it, so newValue is the visible share of the axis, not an offset.
            if (inAddingMode)
            {
                // Minimum X Axis (when adding points)
                _horizontalZoomRangeStart = _horizontalZoomRangeEnd - newValue;
                // The chart's zoom changes only through these assignments, so both edges are
                // pushed every time.
                chartControlChart.HorizontalZoomRangeStart = _horizontalZoomRangeStart;
                chartControlChart.HorizontalZoomRangeEnd = _horizontalZoomRangeEnd;
            }
            else
            {
                // Get the new start point by subtracting the value being passed from the start point that is currently set
                var tempStartValue = _horizontalZoomRangeStart - newValue;

                // Make sure we don;t have a negative value
                if (tempStartValue < 0)
                {
                    // Do a smooth transition by setting the new start to 0, calculating the difference and adding that difference to the end
                    // This doesn;t change the overall width visible in the chart, but changes the distance from the left 0 edge and the start of the data in the range provided
                    _horizontalZoomRangeStart = 0;
                    // In removal mode the window grows leftward by newValue. When that would pass
                    // 0, the overshoot is added to the right edge instead, capped at 1. From a
                    // start of 0.1 with newValue 0.3, temp is -0.2, so the start becomes 0 and the
                    // end becomes min(1, end + 0.2).
                    _horizontalZoomRangeEnd = Math.Min(HORIZONTAL_ZOOM_RANGE_END_DEFAULT, _horizontalZoomRangeEnd + Math.Abs(tempStartValue));
                }
                else
                {
                    // The new start stays at or above 0, so the window simply widens to the left:
                    // a start of 0.5 with newValue 0.2 gives 0.3.
                    _horizontalZoomRangeStart -= newValue;
                }

                chartControlChart.HorizontalZoomRangeStart = _horizontalZoomRangeStart;
                chartControlChart.HorizontalZoomRangeEnd = _horizontalZoomRangeEnd;
            }
        }

        #endregion

        #region Dependency Property Helper Methods
        /// <summary>
        /// Monitors the collection changed event to add points to the chart via a call to the Handler method CollectionChanged event
        /// </summary>
        /// <param name="d">UI control that raised the event</param>
        /// <param name="e">Event data from the UI control</param>
        private static void PointsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered on this type, so d is the control whose PointsSource
            // changed.
            var currentControl = d as PerformanceLineChartControl;

            // Detaching from the old collection stops it from updating this control's labels and
            // zoom after it is replaced. Attaching to the new one makes its Add and Remove events
            // drive them.
            if (e.OldValue != null)
            {
                ((ObservableCollection<LineChartPoint>)e.OldValue).CollectionChanged -= currentControl.PointsSource_CollectionChanged;
            }
            if (e.NewValue != null)
            {
                ((ObservableCollection<LineChartPoint>)e.NewValue).CollectionChanged += currentControl.PointsSource_CollectionChanged;
            }
        }
        #endregion

        #region Getters/Setters
        public string LinearAxisTitle
        {
            get
            {
                // A null value gives null here rather than throwing.
                return GetValue(LinearAxisTitleProperty)?.ToString();
            }
            set
            {
                SetValue(LinearAxisTitleProperty, value);
            }
        }

        public string Title
        {
            get
            {
                return GetValue(TitleProperty)?.ToString();
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }

        public string Suffix
        {
            get
            {
                return GetValue(SuffixProperty)?.ToString();
            }
            set
            {
                SetValue(SuffixProperty, value);
            }
        }

        public string ChartMaxLabel
        {
            get
            {
                return GetValue(ChartMaxLabelProperty)?.ToString();
            }
            set
            {
                SetValue(ChartMaxLabelProperty, value);
            }
        }

        public string ChartAverageLabel
        {
            get
            {
                return GetValue(ChartAverageLabelProperty)?.ToString();
            }
            set
            {
                SetValue(ChartAverageLabelProperty, value);
            }
        }

        public string ChartLastReadLabel
        {
            get
            {
                return GetValue(ChartLastReadLabelProperty)?.ToString();
            }
            set
            {
                SetValue(ChartLastReadLabelProperty, value);
            }
        }

        public bool ShowStatisticsLastRead
        {
            get
            {
                var showLastRead = GetValue(ShowStatisticsLastReadProperty);
                // The property is registered as bool with a default of true, so GetValue returns a
                // boxed bool and the null branch is not reached for values it holds.
                return showLastRead != null ? (bool)showLastRead : false;
            }
            set
            {
                SetValue(ShowStatisticsLastReadProperty, value);
            }
        }

        public bool ShowStatisticsAverage
        {
            get
            {
                var showAverage = GetValue(ShowStatisticsAverageProperty);
                return showAverage != null ? (bool)showAverage : false;
            }
            set
            {
                SetValue(ShowStatisticsAverageProperty, value);
            }
        }

        public bool ShowStatisticsMax
        {
            get
            {
                var showMax = GetValue(ShowStatisticsMaxProperty);
                return showMax != null ? (bool)showMax : false;
            }
            set
            {
                SetValue(ShowStatisticsMaxProperty, value);
            }
        }

        public ObservableCollection<LineChartPoint> PointsSource
        {
            get
            {
                // Returns whichever collection is set, including the shared default when none has
                // been assigned.
                return (ObservableCollection<LineChartPoint>)GetValue(PointsSourceProperty);
            }
            set
            {
                SetValue(PointsSourceProperty, value);
            }
        }

        public ObservableCollection<MonitorHint> MonitorHints
        {
            get
            {
                return (ObservableCollection<MonitorHint>)GetValue(MonitorHintsProperty);
            }
            set
            {
                SetValue(MonitorHintsProperty, value);
            }
        }

        public int MaxChartWidthInMilliseconds
        {
            get
            {
                // Unboxes directly; the registered default of 0 applies until a width is set.
                return (int)GetValue(MaxChartWidthInMillisecondsProperty);
            }
            set
            {
                SetValue(MaxChartWidthInMillisecondsProperty, value);
            }
        }

        public SampleRateOptions SampleRate
        {
            get
            {
                // Returns the Running option registered as the default until another is set.
                return (SampleRateOptions)GetValue(SampleRateProperty);
            }
            set
            {
                SetValue(SampleRateProperty, value);
            }
        }

      
        #endregion
    }
}
