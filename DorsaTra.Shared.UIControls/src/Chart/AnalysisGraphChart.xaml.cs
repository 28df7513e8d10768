/*
 * Code-behind for a chart user control that exposes its axis titles and ranges, a label switch,
 * two data series, annotation positions and visibility flags as dependency properties, so XAML and
 * view models can bind to them. Each property pairs a static registration, which holds its
 * default, with a CLR wrapper that only calls GetValue or SetValue. Bindings and styles that write
 * the dependency property directly therefore skip the wrappers, so logic added to a wrapper would
 * not run for them. The constructor only loads the companion markup.
 */
using System.Collections.ObjectModel;
using System.Windows;
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.Shared.UIControls.Models;
using Telerik.Windows.Controls.ChartView;

namespace DorsaTra.Shared.UIControls.Chart
{
    /// <summary>Interaction logic for AnalysisGraphChart.xaml.</summary>
    public partial class AnalysisGraphChart : UserControlViewBase
    {
        #region Dependency Properties and Initialize Component

        /// <summary>
        /// The default axis title is the literal "Y"; the getter's as-cast yields null only if a
        /// caller stores null.
        /// </summary>
        public static readonly DependencyProperty VerticalAxisTitleProperty =
            DependencyProperty.Register(nameof(VerticalAxisTitle), typeof(string), typeof(AnalysisGraphChart), new PropertyMetadata("Y"));

        /// <summary>
        /// Together with MinVerticalAxisProperty this gives a default vertical range of 0 to 60;
        /// nothing here coerces Min below Max, so the two can be set independently and in any
        /// order.
        /// </summary>
        public static readonly DependencyProperty MaxVerticalAxisProperty =
            DependencyProperty.Register(nameof(MaxVerticalAxis), typeof(int), typeof(AnalysisGraphChart), new PropertyMetadata(60));

        public static readonly DependencyProperty MinVerticalAxisProperty =
            DependencyProperty.Register(nameof(MinVerticalAxis), typeof(int), typeof(AnalysisGraphChart), new PropertyMetadata(0));

        public static readonly DependencyProperty ShowLabelsProperty =
            DependencyProperty.Register(nameof(ShowLabels), typeof(bool), typeof(AnalysisGraphChart), new PropertyMetadata(true));

        public static readonly DependencyProperty HorizontalAxisTitleProperty =
            DependencyProperty.Register(nameof(HorizontalAxisTitle), typeof(string), typeof(AnalysisGraphChart), new PropertyMetadata("X"));

        /// <summary>
        /// The default horizontal range is 0 to 100, which is wide enough for the default sample
        /// series, whose X values run from 20 to 80.
        /// </summary>
        public static readonly DependencyProperty MaxHorizontalAxisProperty =
            DependencyProperty.Register(
                nameof(MaxHorizontalAxis),
                typeof(int),
                typeof(AnalysisGraphChart),
                new PropertyMetadata(100));

        public static readonly DependencyProperty MinHorizontalAxisProperty =
            DependencyProperty.Register(nameof(MinHorizontalAxis), typeof(int), typeof(AnalysisGraphChart), new PropertyMetadata(0));

        /// <summary>
        /// The default collection is built once when the type registers the property, so every
        /// chart that never sets this property shares the same instance with its points (60,40) and
        /// (80,50); adding to it through one chart changes it for all of them.
        /// </summary>
        public static readonly DependencyProperty AnalysisGraphSourceProperty =
            DependencyProperty.Register(
                nameof(AnalysisGraphSource),
                typeof(ObservableCollection<AnalysisChartData>),
                typeof(AnalysisGraphChart),
                new PropertyMetadata(
                    new ObservableCollection<AnalysisChartData> { new AnalysisChartData { X = 60, Y = 40 }, new AnalysisChartData { X = 80, Y = 50 } }));

        /// <summary>
        /// The same sharing applies to this default, whose points (20,10) and (40,30) lie left of
        /// the AnalysisGraphSource points, so both default series fit inside the default 0–100 by
        /// 0–60 axes.
        /// </summary>
        public static readonly DependencyProperty AnalysisGraphOffSourceProperty =
            DependencyProperty.Register(
                nameof(AnalysisGraphOffSource),
                typeof(ObservableCollection<AnalysisChartData>),
                typeof(AnalysisGraphChart),
                new PropertyMetadata(
                    new ObservableCollection<AnalysisChartData> { new AnalysisChartData { X = 20, Y = 10 }, new AnalysisChartData { X = 40, Y = 30 } }));

        /// <summary>
        /// Registered without metadata, so its default is 0.0; the same holds for
        /// HorizontalAnnotationValueProperty.
        /// </summary>
        public static readonly DependencyProperty VerticalAnnotationValueProperty =
            DependencyProperty.Register(nameof(VerticalAnnotationValue), typeof(double), typeof(AnalysisGraphChart));

        public static readonly DependencyProperty HorizontalAnnotationValueProperty =
            DependencyProperty.Register(nameof(HorizontalAnnotationValue), typeof(double), typeof(AnalysisGraphChart));

        /// <summary>
        /// With no metadata the default is default(Visibility), which is Visible, so annotations
        /// and, likewise, the legend show unless set otherwise.
        /// </summary>
        public static readonly DependencyProperty AnnotationVisibilityProperty =
            DependencyProperty.Register(nameof(AnnotationVisibility), typeof(Visibility), typeof(AnalysisGraphChart));

        public static readonly DependencyProperty LegendVisibilityProperty =
            DependencyProperty.Register(nameof(LegendVisibility), typeof(Visibility), typeof(AnalysisGraphChart));

        public AnalysisGraphChart() { this.InitializeComponent(); }

        public string VerticalAxisTitle
        {
            get { return GetValue(VerticalAxisTitleProperty) as string; }

            set { SetValue(VerticalAxisTitleProperty, value); }
        }

        public int MaxVerticalAxis
        {
            // The unboxing cast cannot fail, because the property system only accepts int values
            // for this registration.
            get { return (int)GetValue(MaxVerticalAxisProperty); }

            set { SetValue(MaxVerticalAxisProperty, value); }
        }

        public int MinVerticalAxis
        {
            get { return (int)GetValue(MinVerticalAxisProperty); }

            set { SetValue(MinVerticalAxisProperty, value); }
        }

        public bool ShowLabels
        {
            get { return (bool)GetValue(ShowLabelsProperty); }

            set { SetValue(ShowLabelsProperty, value); }
        }

        public string HorizontalAxisTitle
        {
            get { return GetValue(HorizontalAxisTitleProperty) as string; }

            set { SetValue(HorizontalAxisTitleProperty, value); }
        }

        public int MaxHorizontalAxis
        {
            get { return (int)GetValue(MaxHorizontalAxisProperty); }

            set { SetValue(MaxHorizontalAxisProperty, value); }
        }

        public int MinHorizontalAxis
        {
            get { return (int)GetValue(MinHorizontalAxisProperty); }

            set { SetValue(MinHorizontalAxisProperty, value); }
        }

        public ObservableCollection<AnalysisChartData> AnalysisGraphSource
        {
            // Returns the shared default collection until a value is set; storing null makes the
            // getter return null.
            get { return GetValue(AnalysisGraphSourceProperty) as ObservableCollection<AnalysisChartData>; }

            set { SetValue(AnalysisGraphSourceProperty, value); }
        }

        public ObservableCollection<AnalysisChartData> AnalysisGraphOffSource
        {
            get { return GetValue(AnalysisGraphOffSourceProperty) as ObservableCollection<AnalysisChartData>; }

            set { SetValue(AnalysisGraphOffSourceProperty, value); }
        }

        public double VerticalAnnotationValue
        {
            get { return (double)GetValue(VerticalAnnotationValueProperty); }

            set { SetValue(VerticalAnnotationValueProperty, value); }
        }

        public double HorizontalAnnotationValue
        {
            get { return (double)GetValue(HorizontalAnnotationValueProperty); }

            set { SetValue(HorizontalAnnotationValueProperty, value); }
        }

        public Visibility AnnotationVisibility
        {
            get { return (Visibility)GetValue(AnnotationVisibilityProperty); }

            set { SetValue(AnnotationVisibilityProperty, value); }
        }

        public Visibility LegendVisibility
        {
            get { return (Visibility)GetValue(LegendVisibilityProperty); }

            set { SetValue(LegendVisibilityProperty, value); }
        }

        #endregion
    }
}
