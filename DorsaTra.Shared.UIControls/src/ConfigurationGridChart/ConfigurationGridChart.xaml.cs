/*
 * Hosts a Telerik bar chart above a pivot grid, both fed from the same ItemsSource, and lets the
 * user change a value by dragging the top edge of a bar. Dependency properties carry the data,
 * axis labels, limits and bindings in from the parent, and the XAML binds the chart and grid to
 * them. The bar template's mouse handlers record which bar is under the cursor and whether the
 * cursor is on its top edge. The chart's mouse-move handler then writes the dragged value straight
 * into the data item by reflection. Visibility changes resize the chart row, and Refresh passes
 * through to the pivot grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DorsaTra.Common;
using DorsaTra.Shared.UIControls.ConfigurationGridChart.PivotGrid;
using DorsaTra.Shared.UIControls.ConfigurationGridChart.PivotGrid.EventArgs;
using DorsaTra.Shared.UIControls.ConfigurationGridChart.PivotGrid.Interfaces;
using DorsaTra.Shared.UIControls.Converters;
using Telerik.Charting;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ChartView;
using Point = System.Windows.Point;

namespace DorsaTra.Shared.UIControls.ConfigurationGridChart
{
    /// <summary>
    /// Interaction logic for ConfigurationGridChart.xaml
    /// </summary>
    public partial class ConfigurationGridChart : UserControl
    {
        #region DependencyProperty
        public delegate void ItemSourceChangedHandler(object item, EventArgs args);

        /// <summary>
        /// The metadata marks the property as affecting render and gives bindings a PropertyChanged
        /// default update trigger. The same collection drives both the bar series and the pivot
        /// grid.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
           "ItemsSource",
           typeof(IEnumerable<IPivotGridItem>),
           typeof(ConfigurationGridChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, null, null, false, UpdateSourceTrigger.PropertyChanged));

        /// <summary>
        /// Works as a trigger: the callback runs only when the value changes, so a binding must set
        /// false again before another true can refresh.
        /// </summary>
        public static readonly DependencyProperty RefreshSourceProperty = DependencyProperty.Register(
           "RefreshSource",
           typeof(bool),
           typeof(ConfigurationGridChart),
           new PropertyMetadata(OnRefreshSourceCallBack));

        public static readonly DependencyProperty OffDelaysSourceProperty = DependencyProperty.Register(
           "OffDelaysSource",
           typeof(IList<int>),
           typeof(ConfigurationGridChart),
           new PropertyMetadata(null));

        public static readonly DependencyProperty OnDelaysSourceProperty = DependencyProperty.Register(
           "OnDelaysSource",
           typeof(IList<int>),
           typeof(ConfigurationGridChart),
           new PropertyMetadata(null));

        public static readonly DependencyProperty OnSlewRatesSourceProperty = DependencyProperty.Register(
           "OnSlewRatesSource",
           typeof(IList<int>),
           typeof(ConfigurationGridChart),
           new PropertyMetadata(null));

        public static readonly DependencyProperty OffSlewRatesSourceProperty = DependencyProperty.Register(
           "OffSlewRatesSource",
           typeof(IList<int>),
           typeof(ConfigurationGridChart),
           new PropertyMetadata(null));

        /// <summary>
        /// The default list instance in the metadata is shared by every control that does not set
        /// its own value.
        /// </summary>
        public static readonly DependencyProperty RotationDirectionsSourceProperty = DependencyProperty.Register(
           "RotationDirectionsSource",
           typeof(IList<RotationDirection>),
           typeof(ConfigurationGridChart),
           new PropertyMetadata(new List<RotationDirection>()));

        public static readonly DependencyProperty VerticalAxisMinimumProperty = DependencyProperty.Register(
           "VerticalAxisMinimum",
           typeof(double),
           typeof(ConfigurationGridChart),
           new PropertyMetadata(0d));

        /// <summary>
        /// Besides bounding the axis, this maximum caps the values accepted while dragging in
        /// Chart_OnMouseMove.
        /// </summary>
        public static readonly DependencyProperty VerticalAxisMaximumProperty = DependencyProperty.Register(
           "VerticalAxisMaximum",
           typeof(double),
           typeof(ConfigurationGridChart),
           new PropertyMetadata(100d));

        /// <summary>
        /// Drives the chart container's visibility; hiding it runs ConfigureChartHeight through
        /// IsVisibleChanged.
        /// </summary>
        public static readonly DependencyProperty ConfigurationChartVisibilityProperty = DependencyProperty.Register(
           "ConfigurationChartVisibility",
           typeof(Visibility),
           typeof(ConfigurationGridChart),
           new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty VerticalAxisLabelProperty = DependencyProperty.Register(
           "VerticalAxisLabel",
           typeof(string),
           typeof(ConfigurationGridChart),
           new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty HorizontalAxisLabelProperty = DependencyProperty.Register(
           "HorizontalAxisLabel",
           typeof(string),
           typeof(ConfigurationGridChart),
           new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty RowsProperty = DependencyProperty.Register(
           "Rows",
           typeof(ObservableCollection<PivotGridRow>),
           typeof(ConfigurationGridChart),
           new PropertyMetadata(new ObservableCollection<PivotGridRow>()));

        /// <summary>
        /// Stored as a string so it can be bound in XAML; the CLR property converts to and from
        /// DataPointBinding with StringToDataPointBindingConverter.
        /// </summary>
        public static readonly DependencyProperty VerticalAxisBindingProperty = DependencyProperty.Register(
           "VerticalAxisBinding",
           typeof(string),
           typeof(ConfigurationGridChart),
           new PropertyMetadata(null));

        public static readonly DependencyProperty HorizontalAxisBindingProperty = DependencyProperty.Register(
           "HorizontalAxisBinding",
           typeof(string),
           typeof(ConfigurationGridChart),
           new PropertyMetadata(null));
        #endregion

        public ConfigurationGridChart()
        {
            InitializeComponent();
            // A per-instance collection replaces the shared metadata default, so rows added to one
            // control do not appear in others.
            Rows = new ObservableCollection<PivotGridRow>();
            // Rows receive the control's DataContext each time it changes; a row added after the
            // last change keeps whatever context it had.
            this.DataContextChanged += (sender, args) =>
            {
                foreach (var row in Rows)
                {
                    row.DataContext = this.DataContext;
                }
            };           
        }

        #region Dependency Property Setters
        public IEnumerable<IPivotGridItem> ItemsSource
        {
            get
            {   
                return GetValue(ItemsSourceProperty) as IEnumerable<IPivotGridItem>;
            }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        /// <summary>
        /// Runs when RefreshSource changes through a binding or SetValue; Convert.ToBoolean reads
        /// the boxed new value, and only a change to true refreshes.
        /// </summary>
        private static void OnRefreshSourceCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (Convert.ToBoolean(e.NewValue))
            {
                (sender as ConfigurationGridChart)?.Refresh();
            }
        }

        public bool RefreshSource
        {
            get
            {
                return (bool)GetValue(RefreshSourceProperty);
            }
            set
            {
                SetValue(RefreshSourceProperty, value);
                // Setting true from code refreshes even when the value is already true, where the
                // callback alone would not fire; bindings skip this setter.
                if (value)
                {
                    this.Refresh();
                }
            }
        }

        public IList<int> OffDelaysSource
        {
            get
            {
                return (IList<int>) GetValue(OffDelaysSourceProperty);
            }
            set
            {
                SetValue(OffDelaysSourceProperty, value);
            }
        }

        public IList<int> OnDelaysSource
        {
            get
            {
                return (IList<int>)GetValue(OnDelaysSourceProperty);
            }
            set
            {
                SetValue(OnDelaysSourceProperty, value);
            }
        }

        public IList<int> OnSlewRatesSource
        {
            get
            {
                return (IList<int>)GetValue(OnSlewRatesSourceProperty);
            }
            set
            {
                SetValue(OnSlewRatesSourceProperty, value);
            }
        }

        public IList<int> OffSlewRatesSource
        {
            get
            {
                return (IList<int>)GetValue(OffSlewRatesSourceProperty);
            }
            set
            {
                SetValue(OffSlewRatesSourceProperty, value);
            }
        }

        public IList<RotationDirection> RotationDirectionsSource
        {
            get
            {
                return (IList<RotationDirection>)GetValue(RotationDirectionsSourceProperty);
            }
            set
            {
                SetValue(RotationDirectionsSourceProperty, value);
            }

        }

        public double VerticalAxisMinimum
        {
            get { return (double)GetValue(VerticalAxisMinimumProperty); }
            set { SetValue(VerticalAxisMinimumProperty, value); }
        }

        public double VerticalAxisMaximum
        {
            get { return (double)GetValue(VerticalAxisMaximumProperty); }
            set { SetValue(VerticalAxisMaximumProperty, value); }
        }

        public Visibility ConfigurationChartVisibility
        {
            get
            {
                return (Visibility)GetValue(ConfigurationChartVisibilityProperty);
            }
            set
            {
                SetValue(ConfigurationChartVisibilityProperty, value);
            }
        }

        public string VerticalAxisLabel
        {
            get
            {
                return (string)GetValue(VerticalAxisLabelProperty);
            }
            set
            {
                SetValue(VerticalAxisLabelProperty, value);
            }
        }

        public string HorizontalAxisLabel
        {
            get
            {
                return (string)GetValue(HorizontalAxisLabelProperty);
            }
            set
            {
                SetValue(HorizontalAxisLabelProperty, value);
            }
        }

        public ObservableCollection<PivotGridRow> Rows
        {
            get { return (ObservableCollection<PivotGridRow>)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        public DataPointBinding VerticalAxisBinding
        {
            get
            {
                // Reading requires the property to have been set, because the stored string is
                // passed through ToString and the null default throws a NullReferenceException.
                return (DataPointBinding)new StringToDataPointBindingConverter()
                    .ConvertFromString(GetValue(VerticalAxisBindingProperty).ToString());
            }
            set
            {
                SetValue(VerticalAxisBindingProperty, new StringToDataPointBindingConverter().ConvertToString(value));
            }
        }

        public DataPointBinding HorizontalAxisBinding
        {
            get
            {
                return (DataPointBinding)new StringToDataPointBindingConverter()
                    .ConvertFromString(GetValue(HorizontalAxisBindingProperty).ToString());
            }
            set
            {
                SetValue(HorizontalAxisBindingProperty, new StringToDataPointBindingConverter().ConvertToString(value));
            }
        }
        #endregion

        /// <summary>
        /// Raised by PivotGrid_OnOnRowValueChanged with empty EventArgs, so subscribers receive
        /// only the changed item.
        /// </summary>
        public event ItemSourceChangedHandler OnItemSourceChanged;
        /// <summary>
        /// True while the cursor is within 10 pixels of the current bar's top;
        /// UIElement_OnMouseMove sets it and Chart_OnMouseMove reads it.
        /// </summary>
        private bool _isCursorOnTop;
        /// <summary>
        /// The last bar canvas the cursor moved over. It stays set after the mouse leaves, so a
        /// drag can continue while the cursor is above the bar.
        /// </summary>
        private Canvas _currentBar;


        private void UIElement_OnMouseMove(object sender, MouseEventArgs e)
        {
            // Both points are converted to screen coordinates so the cursor can be compared with
            // the canvas origin, which is the bar's top edge.
            var currentBarRelativePoint = Mouse.GetPosition(this);
            var currentBarAbsolutePoint = this.PointToScreen(currentBarRelativePoint);

            var mouseMovedPoint = (sender as Canvas).PointToScreen(new Point(0, 0));
            // Example: with the bar top at screen Y 300, a cursor Y of 291 to 309 shows the resize
            // cursor and arms dragging, but 310 does not.
            if (currentBarAbsolutePoint.Y > mouseMovedPoint.Y - 10 && currentBarAbsolutePoint.Y < mouseMovedPoint.Y + 10)
            {
                Mouse.OverrideCursor = Cursors.SizeNS;
                _isCursorOnTop = true;
            }
            else
            {
                Mouse.OverrideCursor = null;
                _isCursorOnTop = false;
            }
            _currentBar = sender as Canvas;
        }

        private void UIElement_OnMouseLeave(object sender, MouseEventArgs e)
        {
            // Clears the application-wide override but leaves _isCursorOnTop and _currentBar set,
            // which lets a drag that leaves the bar keep going.
            Mouse.OverrideCursor = null;
        }

        private void Chart_OnMouseMove(object sender, MouseEventArgs e)
        {
            // Drags only while the left button is held and the last bar was entered near its top.
            if (e.LeftButton != MouseButtonState.Pressed || _currentBar == null || !_isCursorOnTop)
                return;
            // ConvertPointToData maps the mouse position to axis values, and SecondValue is the
            // vertical value.
            DataTuple dataValue = chart.ConvertPointToData(Mouse.GetPosition(chart));
            // The limits are checked on the value rounded to 1 decimal, the same value that is
            // written. With a maximum of 100, 42.347 passes and is stored as 42.3, while 0.04
            // rounds to 0 and is rejected.
            if (Math.Round((double)dataValue.SecondValue, 1) > VerticalAxisMaximum)
                return;
            if (Math.Round((double)dataValue.SecondValue, 1) <= 0)
                return;

            // The data item comes from the bar's CategoricalDataPoint and is updated by reflection
            // on the property named in VerticalAxisBinding. That binding must therefore be a
            // PropertyNameDataPointBinding whose property accepts a double.
            var dataItem = ((CategoricalDataPoint) _currentBar.DataContext).DataItem;
            dataItem.GetType().GetProperty(((PropertyNameDataPointBinding) VerticalAxisBinding).PropertyName).SetValue(dataItem, Math.Round((double) dataValue.SecondValue, 1));
        }

        /// <summary>
        /// Forwards pivot grid row edits as OnItemSourceChanged; the row details in args are not
        /// passed on.
        /// </summary>
        private void PivotGrid_OnOnRowValueChanged(object item, RowValueChangedEventArgs args)
        {
            OnItemSourceChanged?.Invoke(item, new EventArgs());
        }

        private void ChartContainer_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ConfigureChartHeight();
        }

        private void ConfigurationGridChart_OnLoaded(object sender, RoutedEventArgs e)
        {
            ConfigureChartHeight();
        }

        /// <summary>
        /// The 1.58 star height matches the row definition in the XAML. When the chart is hidden,
        /// the row shrinks to 0.001 star so the pivot grid takes almost all the height, and
        /// UpdateLayout applies the change at once.
        /// </summary>
        private void ConfigureChartHeight()
        {
            if (chartContainer.IsVisible)
            {
                chartRow.Height = new GridLength(1.58, GridUnitType.Star);
            }
            else
            {
                chartRow.Height = new GridLength(0.001, GridUnitType.Star);
            }
            this.UpdateLayout();
        }

        /// <summary>
        /// Refreshes only the pivot grid, not the chart.
        /// </summary>
        public void Refresh()
        {
            this.pivotGrid.Refresh();
        }
    }
}
