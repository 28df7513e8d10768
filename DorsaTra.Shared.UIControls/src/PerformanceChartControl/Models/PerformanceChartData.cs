/*
 * Defines the data shapes for the performance chart. A point pairs an elapsed TimeSpan with a
 * measured value, and a hint tags a point with label text and a ChartLabelType. An item bundles
 * one chart's titles, statistic captions and values, show flags, points and hints. The item
 * subscribes to its own point collection so that LastPoint tracks the point added most recently,
 * and Reset empties both collections and zeroes the three statistic values.
 */
#region Using Directives

using DorsaTra.Common;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Enum;
using System;
using System.Collections.ObjectModel;
#endregion

namespace DorsaTra.Shared.UIControls.PerformanceChartControl.Models
{
    public class LineChartPoint
    {
        /// <summary>
        /// XValue becomes HorizontalValue, the category the XAML line series binds, and YValue
        /// becomes VerticalValue, the plotted height.
        /// </summary>
        public LineChartPoint(TimeSpan XValue, double YValue)
        {
            VerticalValue = YValue;
            HorizontalValue = XValue;
        }

        public double VerticalValue { get; set; }
        public TimeSpan HorizontalValue { get; set; }
    }

    public class MonitorHint
    {
        public LineChartPoint PerformanceChartData { get; set; }

        public string LabelValue { get; set; }

        public ChartLabelType ChartLabelType { get; set; }
    }

    public class PerformanceChartControlItem
    {
        public PerformanceChartControlItem()
        {

            MonitorHints = new ObservableCollection<MonitorHint>();
            PointsSource = new ObservableCollection<LineChartPoint>();
            // The handler is attached only to this first collection; if PointsSource is assigned a
            // new collection, LastPoint keeps following the old one.
            PointsSource.CollectionChanged += (sender, args) =>
            {
                switch (args.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                        // Removals and the Reset raised by Clear leave LastPoint unchanged, so
                        // after Reset it still holds the point added last before it.
                        LastPoint = args.NewItems[0] as LineChartPoint;
                        break;
                    default:
                        break;
                }
            };
        }

        public string LinearAxisTitle { get; set; }

        public string Title { get; set; }

        public string Suffix { get; set; }

        public object ChartMaxValue { get; set; }

        public string ChartMaxLabel { get; set; }

        public object ChartAverageValue { get; set; }

        public string ChartAverageLabel { get; set; }

        public object ChartLastReadValue { get; set; }

        public string ChartLastReadLabel { get; set; }

        public bool ShowStatisticsLastRead { get; set; }

        public bool ShowStatisticsAverage { get; set; }

        public bool ShowStatisticsMax { get; set; }

        public ObservableCollection<LineChartPoint> PointsSource { get; set; }

        public ObservableCollection<MonitorHint> MonitorHints { get; set; }

        public LineChartPoint LastPoint { get; private set; }

        public PerformanceTestTypes ChartType { get; set; }

        public void Reset()
        {
            PointsSource.Clear();
            MonitorHints.Clear();
            // These properties are typed object, so the zeros are stored as boxed ints.
            ChartAverageValue = 0;
            ChartMaxValue = 0;
            ChartLastReadValue = 0;
        }
    }
}
