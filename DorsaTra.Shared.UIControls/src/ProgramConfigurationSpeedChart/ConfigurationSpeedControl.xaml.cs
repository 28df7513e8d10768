/*
 * Hosts a DynamicCartesianChart and feeds its Items through a single multi-binding. The
 * constructor first fills ColorsList with five tap brushes taken from the application resources,
 * with fixed colours as fallback. It then binds the chart's Items to this control's Items, row
 * indices, colour list, tap captions and rounding digits through
 * ChartSourceToChartDraggableConverter. The binding is two-way, so changes the chart makes to its
 * Items flow back through the converter to this control. The remaining dependency properties carry
 * axis ranges, labels, chart height and on/off delay lists. When the pointer leaves the border,
 * the application-wide override cursor is cleared.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using DorsaTra.Shared.UIControls.Converters;
using Telerik.Windows.Controls.Charting;

namespace DorsaTra.Shared.UIControls.ProgramConfigurationSpeedChart
{
    public partial class ConfigurationSpeedControl : UserControl
    {
        private const string _chartGridFontColor = "ChartGridFontColor";
        private const string _parametersColumnBackground = "ParametersColumnBackground";
        private const string _tap1BackgroundKey = "Tap1Background";
        private const string _tap2BackgroundKey = "Tap2Background";
        private const string _tap3BackgroundKey = "Tap3Background";
        private const string _tap4BackgroundKey = "Tap4Background";
        private const string _tap5BackgroundKey = "Tap5Background";
        /// <summary>
        /// The bindings below are set on the chart, which sits inside this control. FindAncestor
        /// with type ConfigurationSpeedControl at level 1 therefore resolves to this control
        /// instance.
        /// </summary>
        private const int _ancestorLevel = 1; // this is the level of parent which is going to be used in the ancestor search
        
        /// <summary>
        /// The order of the steps matters. InitializeComponent creates the chart field that the
        /// binding targets. The brushes are loaded before the binding, so the converter's first
        /// evaluation already sees five entries. Adding to a collection raises CollectionChanged,
        /// not a property change, so it would not make the multi-binding run again.
        /// </summary>
        public ConfigurationSpeedControl()
        {
            InitializeComponent();
            SetCurrentValue(ItemsProperty, new ObservableCollection<ChartItemSource>());
            SetCurrentValue(ColorsListProperty, new ObservableCollection<Brush>());
            LoadTapsBrushes();
            BindDraggableItems(chart, DynamicCartesianChart.ItemsProperty);
        }

        /// <summary>
        /// Fills ColorsList in tap order, so index 0 holds Tap1's brush and index 4 holds Tap5's.
        /// Any failure stops construction of the control.
        /// </summary>
        private void LoadTapsBrushes()
        {
            try
            {
                // A missing key makes the resource indexer return null, and a non-Brush value
                // becomes null through "as". In both cases the "??" fallback applies. For example,
                // with no Tap2Background resource, tap 2 gets Brushes.Green.
                var tap1BrushFromStyles = Application.Current.Resources[_tap1BackgroundKey] as Brush;
                tap1BrushFromStyles = tap1BrushFromStyles ?? Brushes.Red;
                var tap2BrushFromStyles = Application.Current.Resources[_tap2BackgroundKey] as Brush;
                tap2BrushFromStyles = tap2BrushFromStyles ?? Brushes.Green;
                var tap3BrushFromStyles = Application.Current.Resources[_tap3BackgroundKey] as Brush;
                tap3BrushFromStyles = tap3BrushFromStyles ?? Brushes.Blue;
                var tap4BrushFromStyles = Application.Current.Resources[_tap4BackgroundKey] as Brush;
                tap4BrushFromStyles = tap4BrushFromStyles ?? Brushes.Brown;
                var tap5BrushFromStyles = Application.Current.Resources[_tap5BackgroundKey] as Brush;
                tap5BrushFromStyles = tap5BrushFromStyles ?? Brushes.Tomato;
                
                //Tap1 Brushes
                ColorsList.Add(tap1BrushFromStyles); 
                //Tap2 Brushes
                ColorsList.Add(tap2BrushFromStyles);
                //Tap3 Brushes
                ColorsList.Add(tap3BrushFromStyles);
                //Tap4 Brushes
                ColorsList.Add(tap4BrushFromStyles);
                //Tap5 Brushes
                ColorsList.Add(tap5BrushFromStyles);
            }
            catch (Exception ex)
            {
                // The original exception is kept as InnerException. A NullReferenceException lands
                // here when Application.Current is null, for example when no WPF Application
                // object exists.
                throw new Exception("Can't load bruches ", ex);
            }
        }

        /// <summary>
        /// Builds one MultiBinding from eleven sources and sets it on the given property of the
        /// given element. The converter receives the source values as an array in the order they
        /// are added here, so inserting or reordering a binding shifts every index the converter
        /// sees.
        /// </summary>
        private void BindDraggableItems(FrameworkElement control, DependencyProperty dependencyProperty)
        {
            MultiBinding multiBinding = new MultiBinding();
            // Index 0 of the values array is this control's Items. The converter's ConvertBack
            // result is written back through the two-way source bindings.
            multiBinding.Converter = new ChartSourceToChartDraggableConverter();
            // Only this source binding sets an explicit Mode. NotifyOnSourceUpdated and
            // NotifyOnTargetUpdated make the SourceUpdated and TargetUpdated events fire when
            // Items is transferred in either direction.
            multiBinding.Bindings.Add(new Binding()
            {
                Path = new PropertyPath(ItemsProperty.Name),
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(ConfigurationSpeedControl), _ancestorLevel),
                NotifyOnSourceUpdated = true,
                NotifyOnTargetUpdated = true,
                Mode = BindingMode.TwoWay
            });
            // Vertical comes before horizontal. With the defaults, the converter gets 1 at index 1
            // and 0 at index 2.
            multiBinding.Bindings.Add(GetBindingObject(VerticalRowIndexProperty.Name));
            multiBinding.Bindings.Add(GetBindingObject(HorizontalRowIndexProperty.Name));
            // A binding with RelativeSource Self and no Path yields the binding target itself.
            // Here that is the chart element, passed at index 3.
            multiBinding.Bindings.Add(new Binding()
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.Self)
            });
            // Index 4 is the brush list, indices 5 to 9 are the Tap1 to Tap5 captions, and index
            // 10 is RoundDecimalDigits.
            multiBinding.Bindings.Add(GetBindingObject(ColorsListProperty.Name));
            multiBinding.Bindings.Add(GetBindingObject(Tap1CaptionProperty.Name));
            multiBinding.Bindings.Add(GetBindingObject(Tap2CaptionProperty.Name));
            multiBinding.Bindings.Add(GetBindingObject(Tap3CaptionProperty.Name));
            multiBinding.Bindings.Add(GetBindingObject(Tap4CaptionProperty.Name));
            multiBinding.Bindings.Add(GetBindingObject(Tap5CaptionProperty.Name));
            multiBinding.Bindings.Add(GetBindingObject(RoundDecimalDigitsProperty.Name));

            // With TwoWay and PropertyChanged, every new value of the chart's bound property runs
            // ConvertBack straight away instead of waiting for focus loss.
            multiBinding.Mode = BindingMode.TwoWay;
            multiBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // SetBinding replaces any binding or local value already on that property of the
            // chart.
            control.SetBinding(dependencyProperty, multiBinding);
        }

        /// <summary>
        /// Creates a binding to a named property of the nearest enclosing
        /// ConfigurationSpeedControl, with no explicit Mode or converter of its own.
        /// </summary>
        private Binding GetBindingObject(string propertyPath)
        {
            return new Binding()
            {
                Path = new PropertyPath(propertyPath),
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(ConfigurationSpeedControl), _ancestorLevel)
            };
        }

        #region DependencyProperties
        /// <summary>
        /// These CLR wrappers only forward to GetValue and SetValue. Bindings, styles and XAML set
        /// dependency properties directly and skip the wrappers, so code added to a getter or
        /// setter would not run on those paths.
        /// </summary>
        public double MaxVertical
        {
            get
            {
                return (double)GetValue(MaxVerticalProperty);
            }
            set
            {
                SetValue(MaxVerticalProperty, value);
            }
        }
        public double MinVertical
        {
            get
            {
                return (double)GetValue(MinVerticalProperty);
            }
            set
            {
                SetValue(MinVerticalProperty, value);
            }
        }
        public double MaxHorizontal
        {
            get
            {
                return (double)GetValue(MaxHorizontalProperty);
            }
            set
            {
                SetValue(MaxHorizontalProperty, value);
            }
        }
        public double MinHorizontal
        {
            get
            {
                return (double)GetValue(MinHorizontalProperty);
            }
            set
            {
                SetValue(MinHorizontalProperty, value);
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
        /// <summary>
        /// The getter uses "as", so it returns null when Items has been set to null.
        /// </summary>
        public ObservableCollection<ChartItemSource> Items
        {
            get
            {
                return GetValue(ItemsProperty) as ObservableCollection<ChartItemSource>;
            }
            set
            {
                SetValue(ItemsProperty, value);
            }
        }

        /// <summary>
        /// Registered as the change callback of ColorsListProperty, not ItemsProperty. It runs only
        /// when the ColorsList value itself is replaced, not when brushes are added to it.
        /// </summary>
        private static void OnItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Entries follow tap order (index 0 for Tap1) when filled by LoadTapsBrushes. The whole
        /// list is passed to the converter at index 4.
        /// </summary>
        public ObservableCollection<Brush> ColorsList
        {
            get
            {
                return GetValue(ColorsListProperty) as ObservableCollection<Brush>;
            }
            set
            {
                SetValue(ColorsListProperty, value);
            }
        }
        /// <summary>
        /// Sent to the converter at index 2, with a default of 0.
        /// </summary>
        public int HorizontalRowIndex
        {
            get
            {
                return (int)GetValue(HorizontalRowIndexProperty);
            }
            set
            {
                SetValue(HorizontalRowIndexProperty, value);
            }
        }
        /// <summary>
        /// Sent to the converter at index 1, with a default of 1.
        /// </summary>
        public int VerticalRowIndex
        {
            get
            {
                return (int)GetValue(VerticalRowIndexProperty);
            }
            set
            {
                SetValue(VerticalRowIndexProperty, value);
            }
        }
        public string ParametersLabel
        {
            get
            {
                return (string)GetValue(ParametersLabelProperty);
            }
            set
            {
                SetValue(ParametersLabelProperty, value);
            }
        }
        public bool IsACSelected
        {
            get
            {
                return (bool)GetValue(IsACSelectedProperty);
            }
            set
            {
                SetValue(IsACSelectedProperty, value);
            }
        }
        
        public string Tap1Caption
        {
            get
            {
                return (string)GetValue(Tap1CaptionProperty);
            }
            set
            {
                SetValue(Tap1CaptionProperty, value);
            }
        }
        public string Tap2Caption
        {
            get
            {
                return (string)GetValue(Tap2CaptionProperty);
            }
            set
            {
                SetValue(Tap2CaptionProperty, value);
            }
        }
        public string Tap3Caption
        {
            get
            {
                return (string)GetValue(Tap3CaptionProperty);
            }
            set
            {
                SetValue(Tap3CaptionProperty, value);
            }
        }
        public string Tap4Caption
        {
            get
            {
                return (string)GetValue(Tap4CaptionProperty);
            }
            set
            {
                SetValue(Tap4CaptionProperty, value);
            }
        }
        public string Tap5Caption
        {
            get
            {
                return (string)GetValue(Tap5CaptionProperty);
            }
            set
            {
                SetValue(Tap5CaptionProperty, value);
            }
        }
        public double ChartHeight
        {
            get
            {
                return (double)GetValue(ChartHeightProperty);
            }
            set
            {
                SetValue(ChartHeightProperty, value);
            }
        }
        public ObservableCollection<double> OffDelaysList
        {
            get
            {
                return GetValue(OffDelaysListProperty) as ObservableCollection<double>;
            }
            set
            {
                SetValue(OffDelaysListProperty, value);
            }
        }
        public ObservableCollection<double> OnDelaysList
        {
            get
            {
                return GetValue(OnDelaysListProperty) as ObservableCollection<double>;
            }
            set
            {
                SetValue(OnDelaysListProperty, value);
            }
        }
        /// <summary>
        /// Sent to the converter as the last value, at index 10. The default is 2.
        /// </summary>
        public int RoundDecimalDigits
        {
            get
            {
                return (int)GetValue(RoundDecimalDigitsProperty);
            }
            set
            {
                SetValue(RoundDecimalDigitsProperty, value);
            }
        }
        #endregion

        #region DependencyPropertiesDeclaration

        /// <summary>
        /// Together with the three properties below, this gives both axes a default range from 0.0
        /// to 200.0. The literals are written as doubles because the metadata default must match
        /// the registered double type; an int literal would fail at registration.
        /// </summary>
        public static readonly DependencyProperty MaxVerticalProperty =
        DependencyProperty.Register("MaxVertical",
            typeof(double),
            typeof(ConfigurationSpeedControl),
            new PropertyMetadata(200.0)
        );

        public static readonly DependencyProperty MinVerticalProperty =
        DependencyProperty.Register("MinVertical",
            typeof(double),
            typeof(ConfigurationSpeedControl),
            new PropertyMetadata(0.0)
        );

        public static readonly DependencyProperty MaxHorizontalProperty =
        DependencyProperty.Register("MaxHorizontal",
            typeof(double),
            typeof(ConfigurationSpeedControl),
            new PropertyMetadata(200.0)
        );

        public static readonly DependencyProperty MinHorizontalProperty =
        DependencyProperty.Register("MinHorizontal",
            typeof(double),
            typeof(ConfigurationSpeedControl),
            new PropertyMetadata(0.0)
        );
        
        /// <summary>
        /// Text properties with no PropertyMetadata default to null.
        /// </summary>
        public static readonly DependencyProperty HorizontalAxisLabelProperty =
        DependencyProperty.Register("HorizontalAxisLabel",
            typeof(string),
            typeof(ConfigurationSpeedControl)
        );

        public static readonly DependencyProperty VerticalAxisLabelProperty =
        DependencyProperty.Register("VerticalAxisLabel",
            typeof(string),
            typeof(ConfigurationSpeedControl)
        );
        /// <summary>
        /// The default is an empty collection created once, when the property is registered.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
        DependencyProperty.Register("Items",
            typeof(ObservableCollection<ChartItemSource>),
            typeof(ConfigurationSpeedControl),
            new PropertyMetadata(new ObservableCollection<ChartItemSource>())
        );

        /// <summary>
        /// OnItemsChanged is attached here, so replacing ColorsList, not Items, is what triggers
        /// that callback.
        /// </summary>
        public static readonly DependencyProperty ColorsListProperty =
        DependencyProperty.Register("ColorsList",
            typeof(ObservableCollection<Brush>),
            typeof(ConfigurationSpeedControl),
            new PropertyMetadata(new ObservableCollection<Brush>(), OnItemsChanged)
        );

        /// <summary>
        /// The two row indices have different defaults, so the converter receives distinct indices
        /// for the horizontal and vertical values without any configuration.
        /// </summary>
        public static readonly DependencyProperty HorizontalRowIndexProperty =
        DependencyProperty.Register("HorizontalRowIndex",
            typeof(int),
            typeof(ConfigurationSpeedControl),
            new PropertyMetadata(0)
        );
            
        public static readonly DependencyProperty VerticalRowIndexProperty =
        DependencyProperty.Register("VerticalRowIndex",
            typeof(int),
            typeof(ConfigurationSpeedControl),
            new PropertyMetadata(1)
        );
        public static readonly DependencyProperty ParametersLabelProperty =
        DependencyProperty.Register("ParametersLabel",
            typeof(string),
            typeof(ConfigurationSpeedControl)
        );

        public static readonly DependencyProperty IsACSelectedProperty =
        DependencyProperty.Register("IsACSelected",
            typeof(bool),
            typeof(ConfigurationSpeedControl),
            new PropertyMetadata(false)                
        );
         
        /// <summary>
        /// Each caption defaults to the name of the matching enum member. For example,
        /// ItemSourcePropertiesNames.Tap1.ToString() gives "Tap1". The captions reach the converter
        /// at indices 5 to 9.
        /// </summary>
        public static readonly DependencyProperty Tap1CaptionProperty =
        DependencyProperty.Register("Tap1Caption",
            typeof(string),
            typeof(ConfigurationSpeedControl),
            new PropertyMetadata(ItemSourcePropertiesNames.Tap1.ToString())
        );

        public static readonly DependencyProperty Tap2CaptionProperty =
        DependencyProperty.Register("Tap2Caption",
            typeof(string),
            typeof(ConfigurationSpeedControl),
            new PropertyMetadata(ItemSourcePropertiesNames.Tap2.ToString())
        );
        public static readonly DependencyProperty Tap3CaptionProperty =
        DependencyProperty.Register("Tap3Caption",
            typeof(string),
            typeof(ConfigurationSpeedControl),
            new PropertyMetadata(ItemSourcePropertiesNames.Tap3.ToString())
        );
        public static readonly DependencyProperty Tap4CaptionProperty =
        DependencyProperty.Register("Tap4Caption",
            typeof(string),
            typeof(ConfigurationSpeedControl),
            new PropertyMetadata(ItemSourcePropertiesNames.Tap4.ToString())
        );
        public static readonly DependencyProperty Tap5CaptionProperty =
        DependencyProperty.Register("Tap5Caption",
            typeof(string),
            typeof(ConfigurationSpeedControl),
            new PropertyMetadata(ItemSourcePropertiesNames.Tap5.ToString())
        );

        /// <summary>
        /// Default height is 500.0, again a double literal to match the registered type.
        /// </summary>
        public static readonly DependencyProperty ChartHeightProperty =
        DependencyProperty.Register("ChartHeight",
            typeof(double),
            typeof(ConfigurationSpeedControl),
            new PropertyMetadata(500.0)
        );
        /// <summary>
        /// Both delay lists default to an empty collection created at registration.
        /// </summary>
        public static readonly DependencyProperty OffDelaysListProperty =
        DependencyProperty.Register("OffDelaysList",
            typeof(ObservableCollection<double>),
            typeof(ConfigurationSpeedControl),
            new PropertyMetadata(new ObservableCollection<double>())
        );
        public static readonly DependencyProperty OnDelaysListProperty =
        DependencyProperty.Register("OnDelaysList",
            typeof(ObservableCollection<double>),
            typeof(ConfigurationSpeedControl),
            new PropertyMetadata(new ObservableCollection<double>())
        );

        /// <summary>
        /// The int default 2 matches the registered int type.
        /// </summary>
        public static readonly DependencyProperty RoundDecimalDigitsProperty =
        DependencyProperty.Register("RoundDecimalDigits",
            typeof(int),
            typeof(ConfigurationSpeedControl),
            new PropertyMetadata(2)
        );
        #endregion

        /// <summary>
        /// Mouse.OverrideCursor applies to the whole application, not just this control. Setting it
        /// to null here clears any override set earlier, so each element shows its own cursor again.
        /// </summary>
        private void Border_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Input.Mouse.OverrideCursor = null;
        }
    }

}
