/*
 * A Telerik bar chart whose bars can be resized vertically by dragging their top edge, writing
 * each new value straight into the bound ChartDraggableItem. The chart is its own DataContext, so
 * the relative bindings built in AddBarSeries and SetChartAxises resolve against its dependency
 * properties: Items feeds the bars, and MinVerticalValue and MaxVerticalValue set both the axis
 * range and the clamp limits. Hovering the top band of a bar sets the resize direction, and
 * pressing on the bar picks its item. Each chart mouse move then rounds and clamps the item's
 * value, and mouse up or leaving the chart ends the drag. Every step is reported as a bubbling
 * routed event so hosting views can react.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using Telerik.Charting;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ChartView;
using CategoricalSeries = Telerik.Windows.Controls.ChartView.CategoricalSeries;

namespace DorsaTra.Shared.UIControls.ProgramConfigurationSpeedChart
{
    public class DynamicCartesianChart : RadCartesianChart
    {
        #region Constants
        private const string CATEGORY_PROPERTY_NAME = "Category";
        private const string HORIZONTAL_VALUE_PROPERTY_NAME = "DataItem.HorizontalValue";
        private const string BACKGROUND_PROPERTY_NAME = "DataItem.Background";
        private const string GRID_PROPERTY_NAME = "Grid";
        private const string MAX_HORIZONTAL_VALUE_PROPERTY_NAME = "DataContext.MaxHorizontalValue";
        private const string ITEMS_COUNT_PROPERTY_NAME = "DataContext.Items.Count";
        private const string VERTICAL_CARTESIAN_CHART_AXIS_TITLE_TEMPLATE = "VerticalCartesianChartAxisTitleTemplate";
        private const string HORIZONTAL_CARTESIAN_CHART_AXIS_TITLE_TEMPLATE = "HorizontalCartesianChartAxisTitleTemplate";
        private const double RESIZABLE_AREA_WIDTH = 5d;
        /// <summary>
        /// Height in screen pixels of the band just below a bar's top edge where a press starts a
        /// resize; SetResizeDirection compares it against PointToScreen coordinates.
        /// </summary>
        private const double RESIZABLE_AREA_HEIGHT = 5d;
        /// <summary>
        /// Fixed width given to every bar rectangle by the point template, whatever the chart's
        /// width.
        /// </summary>
        private const double DATA_POINT_WIDTH = 70;
        private const int CHART_ANCESTOR_LEVEL = 1;
        #endregion
        #region Fields
        /// <summary>
        /// Set by a rectangle press once a top band has been hovered and cleared only by the
        /// chart's MouseUp; together with _isMouseClicking it freezes _direction while dragging.
        /// </summary>
        private bool _isInResizingMode = false;
        /// <summary>
        /// Set by the chart's MouseDown and cleared on MouseUp or when the pointer leaves the
        /// chart.
        /// </summary>
        private bool _isMouseClicking = false;
        /// <summary>
        /// Set when the pointer leaves a bar and cleared while it moves over one; the chart's
        /// MouseMove uses it to reset the cursor once the pointer is off the bars and no button is
        /// down.
        /// </summary>
        private bool _isRectangleLeft;
        /// <summary>
        /// Rectangle whose top band was last hovered; Rectangle_MouseDown starts a drag only once
        /// this has been set.
        /// </summary>
        private Rectangle _selectedRectangle;
        private ResizeDirection _direction;
        /// <summary>
        /// Item being dragged; non-null only between a rectangle press and the chart's MouseUp or
        /// MouseLeave, and chart mouse moves do nothing while it is null.
        /// </summary>
        private ChartDraggableItem _draggedItem;
        /// <summary>
        /// Screen position of the press and of the last applied move.
        /// </summary>
        private Point _draggedPoint;
        #endregion
        #region Constructors
        /// <summary>
        /// default ctor.
        /// </summary>
        public DynamicCartesianChart()
        {
            // Any failure during setup is rethrown wrapped, with the original exception as
            // InnerException.
            try
            {
                //Set DataContext.
                DataContext = this;

                // Each chart starts with its own collection.
                SetCurrentValue(ItemsProperty, new ObservableCollection<ChartDraggableItem>());

                // Series and axes are built after DataContext is set to the chart itself, so
                // relative paths such as Items and MaxVerticalValue bind to this control's own
                // properties.
                AddBarSeries();

                SetChartAxises();

                Grid = new CartesianChartGrid()
                {
                    MajorLinesVisibility = GridLineVisibility.XY
                };

                VerticalAlignment = VerticalAlignment.Bottom;

                // Add a chart behavior that will enable the chart crosshair
                var behavior = new ChartCrosshairBehavior();
                Behaviors.Add(behavior);

                var smartLabelsStrategy = new ChartSmartLabelsStrategy();
                this.SmartLabelsStrategy = smartLabelsStrategy;

                // Chart-level handlers track the button state and apply the value changes, while
                // the per-bar handlers added in AddBarSeries only detect the top band and pick the
                // item.
                this.MouseMove += DynamicCartesianChart_MouseMove;
                this.MouseUp += DynamicCartesianChart_MouseUp;
                this.MouseLeave += DynamicCartesianChart_MouseLeave;
                this.MouseDown += DynamicCartesianChart_MouseDown;
            }
            catch (Exception exception)
            {
                throw new Exception($"Can't initialize a new instance", exception);
            }
        }
        #endregion
        #region Methods
        private void AddBarSeries()
        {
            try
            {
                // Creating a new BarSeries
                var barSeries = new BarSeries();
                barSeries.SetValue(AutomationProperties.AutomationIdProperty, "BarSeriesAutoID");
                barSeries.IsHitTestVisible = true;

                barSeries.ShowLabels = true;
                var settings = new DataPointLegendSettings();
                // The legend title uses the item's Category, the same property that places the bar
                // on the category axis.
                settings.TitleBinding = new PropertyNameDataPointBinding() { PropertyName = CATEGORY_PROPERTY_NAME };
                barSeries.LegendSettings = settings;

                barSeries.CategoryBinding = new PropertyNameDataPointBinding()
                {
                    PropertyName = CATEGORY_PROPERTY_NAME
                };

                // Bar heights read ChartDraggableItem.VerticalValue, the same property the drag
                // writes, so each committed change is what the bar shows.
                barSeries.ValueBinding = new GenericDataPointBinding<ChartDraggableItem, double>
                {
                    ValueSelector = (item => item.VerticalValue)
                };

                //Set binding for Items property.
                SetBindingField(barSeries, ChartSeries.ItemsSourceProperty, ItemsProperty.Name);

                // Each bar is drawn by this template as a Rectangle; the handlers expect its
                // DataContext to be a CategoricalDataPoint, which is why the tooltip and fill
                // paths below start with DataItem.
                DataTemplate dataTemplate = new DataTemplate() { DataType = typeof(Rectangle) };
                FrameworkElementFactory rectangleFactory = new FrameworkElementFactory() { Type = typeof(Rectangle) };
                rectangleFactory.SetValue(AutomationProperties.AutomationIdProperty, "RectangleDataPointAutoID");

                // The true argument registers for handled events too, so these handlers still run
                // if the chart marks the mouse events as handled.
                rectangleFactory.AddHandler(Rectangle.MouseMoveEvent, new MouseEventHandler(this.Rectangle_MouseMove), true);
                rectangleFactory.AddHandler(Rectangle.MouseDownEvent, new MouseButtonEventHandler(this.Rectangle_MouseDown), true);
                rectangleFactory.AddHandler(Rectangle.MouseLeaveEvent, new MouseEventHandler(this.Rectangle_MouseLeave), true);

                dataTemplate.VisualTree = rectangleFactory;

                rectangleFactory.SetValue(FrameworkElement.WidthProperty, DATA_POINT_WIDTH);
                // The tooltip shows the item's HorizontalValue, and like every binding here it is
                // TwoWay.
                SetBindingField(rectangleFactory, FrameworkElement.ToolTipProperty, HORIZONTAL_VALUE_PROPERTY_NAME);
                SetBindingField(rectangleFactory, Shape.FillProperty, BACKGROUND_PROPERTY_NAME);

                barSeries.PointTemplates.Add(dataTemplate);

                //Add bar series to Series collection.
                Series.Add(barSeries);
            }
            catch (Exception exception)
            {
                throw new Exception($"Can't add {nameof(BarSeries)}", exception);
            }
        }

        private void SetChartAxises()
        {
            var horizontalAxis = new CategoricalAxis();
            horizontalAxis.SetValue(AutomationProperties.AutomationIdProperty, "HorizontalAxisAutoID");
            // The `as` cast yields a null template when the resource key is missing or holds
            // something other than a DataTemplate.
            horizontalAxis.TitleTemplate = Application.Current.Resources[HORIZONTAL_CARTESIAN_CHART_AXIS_TITLE_TEMPLATE] as DataTemplate;
            SetBindingField(horizontalAxis, Axis.TitleProperty, HorizontalAxisTitleProperty.Name);
            HorizontalAxis = horizontalAxis;

            var verticalAxis = new LinearAxis();
            verticalAxis.SetValue(AutomationProperties.AutomationIdProperty, "VerticalAxisAutoID");
            verticalAxis.TitleTemplate = Application.Current.Resources[VERTICAL_CARTESIAN_CHART_AXIS_TITLE_TEMPLATE] as DataTemplate;
            // The axis limits are bound to the same properties that CommitDraggableItemChanging
            // clamps to, so the clamp range matches the visible axis range.
            SetBindingField(verticalAxis, NumericalAxis.MaximumProperty, MaxVerticalValueProperty.Name);
            SetBindingField(verticalAxis, NumericalAxis.MinimumProperty, MinVerticalValueProperty.Name);
            SetBindingField(verticalAxis, Axis.TitleProperty, VerticalAxisTitleProperty.Name);
            verticalAxis.ShowLabels = true;

            VerticalAxis = verticalAxis;
        }

        private void SetBindingField(FrameworkElement control,
            DependencyProperty dependencyProperty,
            string propertyPath)
        {
            control.SetBinding(dependencyProperty, GetBindingObject(propertyPath));
        }

        /// <summary>
        /// Same as the overload above, but set on the factory so the binding is applied to every
        /// rectangle the template creates.
        /// </summary>
        private void SetBindingField(FrameworkElementFactory control,
            DependencyProperty dependencyProperty,
            string propertyPath)
        {
            control.SetBinding(dependencyProperty, GetBindingObject(propertyPath));
        }

        /// <summary>
        /// Every binding in the chart is TwoWay and pushes to its source on each property change.
        /// </summary>
        private Binding GetBindingObject(string propertyPath)
        {
            return new Binding
            {
                Path = new PropertyPath(propertyPath),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
        }


        /// <summary>
        /// During an active drag the direction and cursor are kept, so a bar dragged upward past
        /// its own top keeps resizing; otherwise leaving the bar drops the resize cursor.
        /// </summary>
        private void Rectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            _isRectangleLeft = true;
            if (_isMouseClicking && _isInResizingMode)
            {
                return;
            }

            _direction = ResizeDirection.None;

            SetMouseCursor();
        }

        /// <summary>
        /// Recomputes the direction from the pointer's screen position; only when the pointer lies
        /// in the top band does this rectangle become _selectedRectangle with the SizeNS cursor.
        /// </summary>
        private void Rectangle_MouseMove(object sender, MouseEventArgs e)
        {
            _isRectangleLeft = false;
            SetMouseCursor();

            var point = Mouse.GetPosition(this);
            // Both the pointer and the rectangle's top are taken in screen coordinates so they can
            // be compared directly.
            var pointToScreen = PointToScreen(point);

            SetResizeDirection(sender as Rectangle, pointToScreen);

            if (_direction == ResizeDirection.None)
            {
                return;
            }

            SetMouseCursor();
            _selectedRectangle = sender as Rectangle;
        }

        /// <summary>
        /// Records the press position and takes the ChartDraggableItem from the point's DataItem;
        /// if either cast fails, _draggedItem stays null and later moves are ignored, but the down
        /// event is still raised with null.
        /// </summary>
        private void Rectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_selectedRectangle == null)
            {
                return;
            }

            // MouseDown bubbles from the rectangle to the chart, so this runs before
            // DynamicCartesianChart_MouseDown sets _isMouseClicking.
            _isInResizingMode = true;

            var point = Mouse.GetPosition(this);
            var pointToScreen = PointToScreen(point);

            _draggedPoint = pointToScreen;

            _draggedItem = (sender as Shape)?.DataContext is CategoricalDataPoint dataPoint
                ? dataPoint.DataItem as ChartDraggableItem
                : null;

            RaiseOnMouseDownDraggableItemEvent(_draggedItem);
        }

        /// <summary>
        /// While a drag is in progress the direction is left unchanged, so the pointer can leave
        /// the band without dropping the resize.
        /// </summary>
        private void SetResizeDirection(Rectangle rectangle, Point point)
        {
            if (_isInResizingMode && _isMouseClicking)
            {
                return;
            }

            // The direction becomes Vertical when the pointer is less than RESIZABLE_AREA_HEIGHT
            // below the bar's top: with the top at screen Y 300, a pointer at 303 gives 305 > 303
            // and Vertical, while a pointer at 310 stays None.
            _direction = ResizeDirection.None;

            //Vertical resizing
            if (rectangle.PointToScreen(new Point(0, 0)).Y + RESIZABLE_AREA_HEIGHT > point.Y)
            {
                _direction = ResizeDirection.Vertical;
            }

        }


        /// <summary>
        /// Mouse.OverrideCursor applies to the whole application, not only the chart, so outside a
        /// resize it is cleared.
        /// </summary>
        private void SetMouseCursor()
        {
            if (_direction == ResizeDirection.Vertical)
            {
                Mouse.OverrideCursor = Cursors.SizeNS;
                return;
            }

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Leaving the chart drops the dragged item, so coming back with the button still held does
        /// not resume the drag; the cursor is reset, and listeners get
        /// the leave event with no item.
        /// </summary>
        private void DynamicCartesianChart_MouseLeave(object sender, MouseEventArgs e)
        {
            _draggedItem = null;
            _direction = ResizeDirection.None;
            SetMouseCursor();

            _isMouseClicking = false;
            RaiseOnMouseLeaveDraggableItemEvent();
        }

        private void DynamicCartesianChart_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _isMouseClicking = true;
        }

        /// <summary>
        /// Ends any drag by clearing both flags and the item, then releases mouse capture and
        /// raises the up event with a null item.
        /// </summary>
        private void DynamicCartesianChart_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _isMouseClicking = false;
            _isInResizingMode = false;

            _draggedItem = null;
            Mouse.Capture(null);
            RaiseOnMouseUpDraggableItemEvent();
        }

        private void DynamicCartesianChart_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // With no button down and the pointer off every bar, the resize cursor is dropped.
                if (!_isMouseClicking && _isRectangleLeft)
                {
                    _direction = ResizeDirection.None;
                    SetMouseCursor();
                    return;
                }

                // Values change only between a rectangle press and the chart's MouseUp or
                // MouseLeave.
                if (_draggedItem == null)
                {
                    return;
                }

                var point = Mouse.GetPosition(this);
                var pointToScreen = PointToScreen(point);

                // ConvertPointToData maps the chart-relative pointer position to axis values;
                // SecondValue is the value on the vertical axis and becomes the new bar height.
                var data = ConvertPointToData(e.GetPosition(this));

                // CalculateNewValues returns true whenever it does not throw, so each move goes on
                // to commit.
                var calculatePointsToSet =
                    CalculateNewValues(data, pointToScreen);

                if (!calculatePointsToSet)
                {
                    return;
                }

                _draggedPoint = pointToScreen;

                // Clamping runs after rounding, so a rounded 215.26 with MaxVerticalValue 200 is
                // stored as 200, and listeners then see the final value.
                CommitDraggableItemChanging(_draggedItem);
                RaiseOnMouseMoveDraggableItemEvent(_draggedItem);
            }
            catch (Exception exception)
            {
                throw new Exception("Can't resize data point ", exception);
            }
        }

        /// <summary>
        /// Rounds the vertical data value to DecimalDigits and writes it only when the direction is
        /// Vertical; otherwise the item keeps its value. Math.Round rounds half to even, so with 2
        /// digits 123.4567 becomes 123.46 and 0.125 becomes 0.12. A DecimalDigits outside 0 to 15
        /// makes Math.Round throw, and that exception is rethrown wrapped.
        /// </summary>
        private bool CalculateNewValues(DataTuple data, Point pointToScreen)
        {
            try
            {
                var currentTop = _draggedItem.VerticalValue;

                if (_direction == ResizeDirection.Vertical)
                {
                    //vertical resizing
                    _draggedItem.VerticalValue = Math.Round((double) data.SecondValue, DecimalDigits);
                }

                return true;
            }
            catch (Exception exception)
            {
                throw new Exception("Can't calculate the new values ", exception);
            }
        }

        /// <summary>
        /// Clamps VerticalValue into [MinVerticalValue, MaxVerticalValue]; the maximum check runs
        /// last, so if Min exceeds Max the value ends at Max (with Min 50 and Max 40, a value of 10
        /// goes to 50, then 40).
        /// </summary>
        public void CommitDraggableItemChanging(ChartDraggableItem draggedItem)
        {
            if (draggedItem.VerticalValue < MinVerticalValue)
            {
                draggedItem.VerticalValue = MinVerticalValue;
            }

            if (draggedItem.VerticalValue > MaxVerticalValue)
            {
                draggedItem.VerticalValue = MaxVerticalValue;
            }
        }

        #endregion
        #region Properties
        /// <summary>
        /// Bound to the series ItemsSource, so assigning a new collection rebinds the bars.
        /// </summary>
        public ObservableCollection<ChartDraggableItem> Items
        {
            get => GetValue(ItemsProperty) as ObservableCollection<ChartDraggableItem>;
            set => SetValue(ItemsProperty, value);
        }

        public double MaxVerticalValue
        {
            get => (double) GetValue(MaxVerticalValueProperty);
            set => SetValue(MaxVerticalValueProperty, value);
        }

        public double MinVerticalValue
        {
            get => (double) GetValue(MinVerticalValueProperty);
            set => SetValue(MinVerticalValueProperty, value);
        }

        public double MaxHorizontalValue
        {
            get => (double)GetValue(MaxHorizontalValueProperty);
            set => SetValue(MaxHorizontalValueProperty, value);
        }

        public double MinHorizontalValue
        {
            get => (double)GetValue(MinHorizontalValueProperty);
            set => SetValue(MinHorizontalValueProperty, value);
        }

        public string HorizontalAxisTitle
        {
            get => (string)GetValue(HorizontalAxisTitleProperty);
            set => SetValue(HorizontalAxisTitleProperty, value);
        }

        public string VerticalAxisTitle
        {
            get => (string)GetValue(VerticalAxisTitleProperty);
            set => SetValue(VerticalAxisTitleProperty, value);
        }

        /// <summary>
        /// Number of decimals kept when a drag sets a value; defaults to 2.
        /// </summary>
        public int DecimalDigits
        {
            get => (int)GetValue(DecimalDigitsProperty);
            set => SetValue(DecimalDigitsProperty, value);
        }

        #endregion
        #region RoutedEvents
        /// <summary>
        /// Raised from Rectangle_MouseDown with the picked item, which may be null; all four events
        /// bubble, so ancestors can handle them.
        /// </summary>
        public event CartesianChartRoutedEventHandler OnMouseDownDraggableItem
        {
            add => AddHandler(OnMouseDownDraggableItemEvent, value);
            remove => RemoveHandler(OnMouseDownDraggableItemEvent, value);
        }

        /// <summary>
        /// Virtual Mouse down register.
        /// </summary>
        /// <param name="draggedItem"></param>
        public virtual void RaiseOnMouseDownDraggableItemEvent(ChartDraggableItem draggedItem)
        {
            var newEventArgs = new CartesianChartRoutedEventArgs(OnMouseDownDraggableItemEvent, draggedItem);
            RaiseEvent(newEventArgs);
        }

        public event CartesianChartRoutedEventHandler OnMouseMoveDraggableItem
        {
            add => AddHandler(OnMouseMoveDraggableItemEvent, value);
            remove => RemoveHandler(OnMouseMoveDraggableItemEvent, value);
        }

        /// <summary>
        /// Virtual Mouse move register.
        /// </summary>
        /// <param name="draggedItem"></param>
        public virtual void RaiseOnMouseMoveDraggableItemEvent(ChartDraggableItem draggedItem)
        {
            var newEventArgs = new CartesianChartRoutedEventArgs(OnMouseMoveDraggableItemEvent, draggedItem);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// The up and leave events always carry a null item.
        /// </summary>
        public event CartesianChartRoutedEventHandler OnMouseUpDraggableItem
        {
            add => AddHandler(OnMouseUpDraggableItemEvent, value);
            remove => RemoveHandler(OnMouseUpDraggableItemEvent, value);
        }

        /// <summary>
        /// Virtual Mouse up register.
        /// </summary>
        public virtual void RaiseOnMouseUpDraggableItemEvent()
        {
            var newEventArgs = new CartesianChartRoutedEventArgs(OnMouseUpDraggableItemEvent, null);
            RaiseEvent(newEventArgs);
        }

        public event CartesianChartRoutedEventHandler OnMouseLeaveDraggableItem
        {
            add => AddHandler(OnMouseLeaveDraggableItemEvent, value);
            remove => RemoveHandler(OnMouseLeaveDraggableItemEvent, value);
        }

        /// <summary>
        /// Virtual Mouse leave register.
        /// </summary>
        public virtual void RaiseOnMouseLeaveDraggableItemEvent()
        {
            var newEventArgs = new CartesianChartRoutedEventArgs(OnMouseLeaveDraggableItemEvent, null);
            RaiseEvent(newEventArgs);
        }
        #endregion

        #region Dependency properties

        /// <summary>
        /// The default collection is created once in the metadata; each chart replaces it with its
        /// own instance in the constructor.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register(
                "Items",
                typeof(ObservableCollection<ChartDraggableItem>),
                typeof(DynamicCartesianChart),
                new PropertyMetadata(new ObservableCollection<ChartDraggableItem>()));

        /// <summary>
        /// The defaults of 200 and 0 set both the vertical axis range and the drag clamp limits.
        /// </summary>
        public static readonly DependencyProperty MaxVerticalValueProperty =
            DependencyProperty.Register(
                "MaxVerticalValue",
                typeof(double), typeof(DynamicCartesianChart),
                new PropertyMetadata(200d));

        public static readonly DependencyProperty MinVerticalValueProperty =
            DependencyProperty.Register(
                "MinVerticalValue",
                typeof(double),
                typeof(DynamicCartesianChart),
                new PropertyMetadata(0d));

        public static readonly DependencyProperty MaxHorizontalValueProperty =
            DependencyProperty.Register(
                "MaxHorizontalValue",
                typeof(double),
                typeof(DynamicCartesianChart),
                new PropertyMetadata(200d));

        public static readonly DependencyProperty MinHorizontalValueProperty =
            DependencyProperty.Register(
                "MinHorizontalValue",
                typeof(double), typeof(DynamicCartesianChart),
                new PropertyMetadata(0d));

        public static readonly DependencyProperty HorizontalAxisTitleProperty =
           DependencyProperty.Register(
               "HorizontalAxisTitle",
               typeof(string),
               typeof(DynamicCartesianChart));

        public static readonly DependencyProperty VerticalAxisTitleProperty =
            DependencyProperty.Register(
                "VerticalAxisTitle",
                typeof(string), 
                typeof(DynamicCartesianChart));

        public static readonly DependencyProperty DecimalDigitsProperty =
            DependencyProperty.Register(
                "DecimalDigits",
                typeof(int), 
                typeof(DynamicCartesianChart),
                new PropertyMetadata(2));

        #endregion
        #region RoutedEvents

        public static readonly RoutedEvent OnMouseDownDraggableItemEvent =
            EventManager.RegisterRoutedEvent(
                "OnMouseDownDraggableItem",
                RoutingStrategy.Bubble,
                typeof(CartesianChartRoutedEventHandler),
                typeof(DynamicCartesianChart));

        public static readonly RoutedEvent OnMouseMoveDraggableItemEvent =
            EventManager.RegisterRoutedEvent(
                "OnMouseMoveDraggableItem",
                RoutingStrategy.Bubble,
                typeof(CartesianChartRoutedEventHandler),
                typeof(DynamicCartesianChart));

        public static readonly RoutedEvent OnMouseUpDraggableItemEvent =
            EventManager.RegisterRoutedEvent(
                "OnMouseUpDraggableItem",
                RoutingStrategy.Bubble,
                typeof(CartesianChartRoutedEventHandler),
                typeof(DynamicCartesianChart));

        public static readonly RoutedEvent OnMouseLeaveDraggableItemEvent =
            EventManager.RegisterRoutedEvent(
                "OnMouseLeaveDraggableItem",
                RoutingStrategy.Bubble,
                typeof(CartesianChartRoutedEventHandler),
                typeof(DynamicCartesianChart));

        #endregion
    }
}
