// Stands in for Telerik UI for WPF ChartView (RadCartesianChart, axes, series, series/annotation
// providers) and Telerik.Charting data types: plain WPF controls holding the same properties, so the
// code and XAML compile and bind; the chart itself draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Telerik.Charting
{
    public class DataTuple
    {
        public DataTuple() { }
        public DataTuple(object firstValue, object secondValue) { FirstValue = firstValue; SecondValue = secondValue; }
        public object FirstValue { get; set; }
        public object SecondValue { get; set; }
    }



    public abstract class DataPoint
    {
        public object DataItem { get; set; }
        public bool IsSelected { get; set; }
        public string Label { get; set; }
    }

    public abstract class SingleValueDataPoint : DataPoint
    {
        public double Value { get; set; }
    }

    public class CategoricalDataPoint : SingleValueDataPoint
    {
        public object Category { get; set; }
    }

    public class ScatterDataPoint : DataPoint
    {
        public double XValue { get; set; }
        public double YValue { get; set; }
    }
}

namespace Telerik.Windows.Controls.ChartView
{
    using Telerik.Charting;

    public enum GridLineVisibility { None, X, Y, XY }

    // ---- axes ----
    public abstract class Axis : Control
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(object), typeof(Axis), new PropertyMetadata(null));
        public static readonly DependencyProperty ShowLabelsProperty =
            DependencyProperty.Register("ShowLabels", typeof(bool), typeof(Axis), new PropertyMetadata(true));
        public static readonly DependencyProperty TitleTemplateProperty =
            DependencyProperty.Register("TitleTemplate", typeof(DataTemplate), typeof(Axis), new PropertyMetadata(null));

        public object Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public bool ShowLabels { get => (bool)GetValue(ShowLabelsProperty); set => SetValue(ShowLabelsProperty, value); }
        public DataTemplate TitleTemplate { get => (DataTemplate)GetValue(TitleTemplateProperty); set => SetValue(TitleTemplateProperty, value); }
    }

    public abstract class CartesianAxis : Axis { }

    public abstract class NumericalAxis : CartesianAxis
    {
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(NumericalAxis), new PropertyMetadata(double.NegativeInfinity));
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(NumericalAxis), new PropertyMetadata(double.PositiveInfinity));

        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
    }

    public class LinearAxis : NumericalAxis { }

    public class CategoricalAxis : CartesianAxis { }


    // ---- data point bindings ----
    /// <summary>Turns a property name written in XAML into a PropertyNameDataPointBinding, and back.</summary>
    public class StringToDataPointBindingConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string);
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType) => destinationType == typeof(string);
        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) =>
            new PropertyNameDataPointBinding((string)value);
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) =>
            value is PropertyNameDataPointBinding binding ? binding.PropertyName : base.ConvertTo(context, culture, value, destinationType);
    }

    [System.ComponentModel.TypeConverter(typeof(StringToDataPointBindingConverter))]
    public abstract class DataPointBinding
    {
        public abstract object GetValue(object instance);
    }

    public class PropertyNameDataPointBinding : DataPointBinding
    {
        public PropertyNameDataPointBinding() { }
        public PropertyNameDataPointBinding(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; set; }
        public override object GetValue(object instance) => instance?.GetType().GetProperty(PropertyName)?.GetValue(instance, null);
    }

    public class GenericDataPointBinding<TElement, TResult> : DataPointBinding
    {
        public Func<TElement, TResult> ValueSelector { get; set; }
        public override object GetValue(object instance) => ValueSelector((TElement)instance);
    }

    // ---- series ----
    public abstract class ChartSeries : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ChartSeries), new PropertyMetadata(null));
        public static readonly DependencyProperty ShowLabelsProperty =
            DependencyProperty.Register("ShowLabels", typeof(bool), typeof(ChartSeries), new PropertyMetadata(false));

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public bool ShowLabels { get => (bool)GetValue(ShowLabelsProperty); set => SetValue(ShowLabelsProperty, value); }
        public ChartLegendSettings LegendSettings { get; set; }
    }

    public abstract class ChartLegendSettings : DependencyObject { }
    public class DataPointLegendSettings : ChartLegendSettings
    {
        public DataPointBinding TitleBinding { get; set; }
    }

    public abstract class ChartSmartLabelsStrategyBase { }
    public class ChartSmartLabelsStrategy : ChartSmartLabelsStrategyBase { }

    public class ChartSelectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Has no setter and is never assigned, so AddedPoints is always null in this stub, while
        /// Telerik fills it with the points that were just selected.
        /// </summary>
        public IList<DataPoint> AddedPoints { get; }
    }


    public abstract class PointTemplateSeries : ChartSeries
    {
        public static readonly DependencyProperty PointTemplateProperty =
            DependencyProperty.Register("PointTemplate", typeof(DataTemplate), typeof(PointTemplateSeries), new PropertyMetadata(null));
        public DataTemplate PointTemplate { get => (DataTemplate)GetValue(PointTemplateProperty); set => SetValue(PointTemplateProperty, value); }
        public ObservableCollection<DataTemplate> PointTemplates { get; } = new ObservableCollection<DataTemplate>();
    }

    public abstract class CartesianSeries : PointTemplateSeries
    {
        public static readonly DependencyProperty HorizontalAxisProperty =
            DependencyProperty.Register("HorizontalAxis", typeof(CartesianAxis), typeof(CartesianSeries), new PropertyMetadata(null));
        public static readonly DependencyProperty VerticalAxisProperty =
            DependencyProperty.Register("VerticalAxis", typeof(CartesianAxis), typeof(CartesianSeries), new PropertyMetadata(null));
        public CartesianAxis HorizontalAxis { get => (CartesianAxis)GetValue(HorizontalAxisProperty); set => SetValue(HorizontalAxisProperty, value); }
        public CartesianAxis VerticalAxis { get => (CartesianAxis)GetValue(VerticalAxisProperty); set => SetValue(VerticalAxisProperty, value); }
    }

    public abstract class CategoricalSeries : CartesianSeries
    {
        public static readonly DependencyProperty CategoryBindingProperty =
            DependencyProperty.Register("CategoryBinding", typeof(DataPointBinding), typeof(CategoricalSeries), new PropertyMetadata(null));
        public static readonly DependencyProperty ValueBindingProperty =
            DependencyProperty.Register("ValueBinding", typeof(DataPointBinding), typeof(CategoricalSeries), new PropertyMetadata(null));
        public DataPointBinding CategoryBinding { get => (DataPointBinding)GetValue(CategoryBindingProperty); set => SetValue(CategoryBindingProperty, value); }
        public DataPointBinding ValueBinding { get => (DataPointBinding)GetValue(ValueBindingProperty); set => SetValue(ValueBindingProperty, value); }
        /// <summary>
        /// Stays empty unless code adds points itself, because this stub never builds points from
        /// ItemsSource and the bindings, unlike Telerik, which fills DataPoints from them.
        /// </summary>
        public ObservableCollection<CategoricalDataPoint> DataPoints { get; } = new ObservableCollection<CategoricalDataPoint>();
    }

    public abstract class CategoricalStrokedSeries : CategoricalSeries
    {
        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register("Stroke", typeof(Brush), typeof(CategoricalStrokedSeries), new PropertyMetadata(null));
        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness", typeof(double), typeof(CategoricalStrokedSeries), new PropertyMetadata(2d));
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
    }

    public class LineSeries : CategoricalStrokedSeries { }
    public class BarSeries : CategoricalSeries { }
    public class PointSeries : CategoricalSeries { }

    public class ScatterPointSeries : CartesianSeries
    {
        public static readonly DependencyProperty XValueBindingProperty =
            DependencyProperty.Register("XValueBinding", typeof(DataPointBinding), typeof(ScatterPointSeries), new PropertyMetadata(null));
        public static readonly DependencyProperty YValueBindingProperty =
            DependencyProperty.Register("YValueBinding", typeof(DataPointBinding), typeof(ScatterPointSeries), new PropertyMetadata(null));
        public DataPointBinding XValueBinding { get => (DataPointBinding)GetValue(XValueBindingProperty); set => SetValue(XValueBindingProperty, value); }
        public DataPointBinding YValueBinding { get => (DataPointBinding)GetValue(YValueBindingProperty); set => SetValue(YValueBindingProperty, value); }
        /// <summary>
        /// Like the categorical DataPoints, this stays empty here, because the stub builds no
        /// points from ItemsSource and the X and Y bindings, as Telerik does.
        /// </summary>
        public ObservableCollection<ScatterDataPoint> DataPoints { get; } = new ObservableCollection<ScatterDataPoint>();
    }

    public class ScatterLineSeries : ScatterPointSeries
    {
        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register("Stroke", typeof(Brush), typeof(ScatterLineSeries), new PropertyMetadata(null));
        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness", typeof(double), typeof(ScatterLineSeries), new PropertyMetadata(2d));
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
    }

    // ---- chart ----
    public class CartesianChartGrid : Control
    {
        public static readonly DependencyProperty MajorLinesVisibilityProperty =
            DependencyProperty.Register("MajorLinesVisibility", typeof(GridLineVisibility), typeof(CartesianChartGrid), new PropertyMetadata(GridLineVisibility.None));
        public GridLineVisibility MajorLinesVisibility { get => (GridLineVisibility)GetValue(MajorLinesVisibilityProperty); set => SetValue(MajorLinesVisibilityProperty, value); }
    }

    public abstract class ChartBehavior : DependencyObject { }
    public class ChartCrosshairBehavior : ChartBehavior { }

    public abstract class ChartAnnotation : Control { }
    public abstract class CartesianChartAnnotation : ChartAnnotation
    {
        public static readonly DependencyProperty HorizontalAxisProperty =
            DependencyProperty.Register("HorizontalAxis", typeof(CartesianAxis), typeof(CartesianChartAnnotation), new PropertyMetadata(null));
        public static readonly DependencyProperty VerticalAxisProperty =
            DependencyProperty.Register("VerticalAxis", typeof(CartesianAxis), typeof(CartesianChartAnnotation), new PropertyMetadata(null));
        public CartesianAxis HorizontalAxis { get => (CartesianAxis)GetValue(HorizontalAxisProperty); set => SetValue(HorizontalAxisProperty, value); }
        public CartesianAxis VerticalAxis { get => (CartesianAxis)GetValue(VerticalAxisProperty); set => SetValue(VerticalAxisProperty, value); }
    }
    public class CartesianGridLineAnnotation : CartesianChartAnnotation
    {
        public static readonly DependencyProperty AxisProperty =
            DependencyProperty.Register("Axis", typeof(CartesianAxis), typeof(CartesianGridLineAnnotation), new PropertyMetadata(null));
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(CartesianGridLineAnnotation), new PropertyMetadata(null));
        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register("Stroke", typeof(Brush), typeof(CartesianGridLineAnnotation), new PropertyMetadata(null));
        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness", typeof(double), typeof(CartesianGridLineAnnotation), new PropertyMetadata(1d));
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(object), typeof(CartesianGridLineAnnotation), new PropertyMetadata(null));
        public CartesianAxis Axis { get => (CartesianAxis)GetValue(AxisProperty); set => SetValue(AxisProperty, value); }
        public object Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
        public object Label { get => GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
    }

    // ---- providers ----
    public abstract class ChartSeriesDescriptor : DependencyObject
    {
        public Type TypeConverter { get; set; }
        public Style Style { get; set; }
        public Type Type { get; set; }
        public ChartSeries CreateInstance(object context) => CreateInstanceCore(context);
        /// <summary>
        /// Creates the series from Type alone and returns null when Type is unset. Context, Style
        /// and TypeConverter are ignored here, while Telerik's descriptor also applies Style to the
        /// new series.
        /// </summary>
        protected virtual ChartSeries CreateInstanceCore(object context) => Type != null ? (ChartSeries)Activator.CreateInstance(Type) : null;
    }

    public class CategoricalSeriesDescriptor : ChartSeriesDescriptor { }

    public class ScatterSeriesDescriptor : ChartSeriesDescriptor { }

    public class ChartSeriesDescriptorSelector
    {
        public virtual ChartSeriesDescriptor SelectDescriptor(ChartSeriesProvider provider, object context) => null;
    }

    public class ChartSeriesProvider : DependencyObject
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(IEnumerable), typeof(ChartSeriesProvider), new PropertyMetadata(null));
        public IEnumerable Source { get => (IEnumerable)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public ChartSeriesDescriptorSelector SeriesDescriptorSelector { get; set; }
    }

    public abstract class ChartAnnotationDescriptor : DependencyObject
    {
        public Style Style { get; set; }
        public virtual ChartAnnotation CreateInstance(object context) => null;
    }

    public class ChartAnnotationDescriptorSelector
    {
        public virtual ChartAnnotationDescriptor SelectDescriptor(ChartAnnotationsProvider provider, object context) => null;
    }

    public class ChartAnnotationsProvider : DependencyObject
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(IEnumerable), typeof(ChartAnnotationsProvider), new PropertyMetadata(null));
        public IEnumerable Source { get => (IEnumerable)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public ChartAnnotationDescriptorSelector AnnotationDescriptorSelector { get; set; }
    }

    public abstract class RadChartBase : Control
    {
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register("Zoom", typeof(Size), typeof(RadChartBase), new PropertyMetadata(new Size(1, 1)));
        public Size Zoom { get => (Size)GetValue(ZoomProperty); set => SetValue(ZoomProperty, value); }
        public ObservableCollection<ChartBehavior> Behaviors { get; } = new ObservableCollection<ChartBehavior>();
        public ChartSmartLabelsStrategyBase SmartLabelsStrategy { get; set; }
        /// <summary>
        /// Declared but never raised in this stub, whereas Telerik raises it when the selection of
        /// data points changes.
        /// </summary>
        public event EventHandler<ChartSelectionChangedEventArgs> SelectionChanged;
    }

    [System.Windows.Markup.ContentProperty("Series")]
    public class RadCartesianChart : RadChartBase
    {
        public static readonly DependencyProperty HorizontalAxisProperty =
            DependencyProperty.Register("HorizontalAxis", typeof(CartesianAxis), typeof(RadCartesianChart), new PropertyMetadata(null));
        public static readonly DependencyProperty VerticalAxisProperty =
            DependencyProperty.Register("VerticalAxis", typeof(CartesianAxis), typeof(RadCartesianChart), new PropertyMetadata(null));
        public static readonly DependencyProperty GridProperty =
            DependencyProperty.Register("Grid", typeof(CartesianChartGrid), typeof(RadCartesianChart), new PropertyMetadata(null));
        public static readonly DependencyProperty SeriesProviderProperty =
            DependencyProperty.Register("SeriesProvider", typeof(ChartSeriesProvider), typeof(RadCartesianChart), new PropertyMetadata(null));
        public static readonly DependencyProperty AnnotationsProviderProperty =
            DependencyProperty.Register("AnnotationsProvider", typeof(ChartAnnotationsProvider), typeof(RadCartesianChart), new PropertyMetadata(null));

        public CartesianAxis HorizontalAxis { get => (CartesianAxis)GetValue(HorizontalAxisProperty); set => SetValue(HorizontalAxisProperty, value); }
        public CartesianAxis VerticalAxis { get => (CartesianAxis)GetValue(VerticalAxisProperty); set => SetValue(VerticalAxisProperty, value); }
        public CartesianChartGrid Grid { get => (CartesianChartGrid)GetValue(GridProperty); set => SetValue(GridProperty, value); }
        public ChartSeriesProvider SeriesProvider { get => (ChartSeriesProvider)GetValue(SeriesProviderProperty); set => SetValue(SeriesProviderProperty, value); }
        public ChartAnnotationsProvider AnnotationsProvider { get => (ChartAnnotationsProvider)GetValue(AnnotationsProviderProperty); set => SetValue(AnnotationsProviderProperty, value); }
        public ObservableCollection<CartesianSeries> Series { get; } = new ObservableCollection<CartesianSeries>();
        public double HorizontalZoomRangeStart { get; set; }
        public double HorizontalZoomRangeEnd { get; set; } = 1;
        public ObservableCollection<CartesianChartAnnotation> Annotations { get; } = new ObservableCollection<CartesianChartAnnotation>();

        /// <summary>Maps a point in the chart to axis values over the numeric axes' ranges.</summary>
        public DataTuple ConvertPointToData(Point coordinates)
        {
            // Unlike Telerik, which maps through the plot area and the axes' actual ranges and
            // gives categories for a categorical axis, this stub scales against Minimum and
            // Maximum over the whole control and leaves the value of a non-numerical axis null.
            // With the default infinite limits the result is NaN: for X = 50 and width 100, -∞ +
            // 0.5·∞ is NaN. With Minimum 0, Maximum 10, height 200 and Y = 50, y = 10 − 0.25·10 =
            // 7.5, because screen Y grows downward.
            object x = null, y = null;
            if (HorizontalAxis is NumericalAxis h && ActualWidth > 0)
                x = h.Minimum + coordinates.X / ActualWidth * (h.Maximum - h.Minimum);
            if (VerticalAxis is NumericalAxis v && ActualHeight > 0)
                y = v.Maximum - coordinates.Y / ActualHeight * (v.Maximum - v.Minimum);
            return new DataTuple(x, y);
        }
    }
}
