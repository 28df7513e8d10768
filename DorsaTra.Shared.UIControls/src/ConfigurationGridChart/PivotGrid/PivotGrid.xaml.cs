/*
 * Builds a grid with one column per item in ItemsSource and one row per entry in Rows, and fills
 * every cell with an editor bound to that item's property. DrowGrid is the entry point, called on
 * Loaded, on the first non-null ItemsSource set and from Refresh. It runs DrowData, which rebuilds
 * the header row and columns, then DrawGridRows, which adds the row headers and cells. Both passes
 * walk ItemsSource, so cell column j lines up with header column j only if the enumeration order
 * stays the same between them. Drop-down rows take their choices from the *Source list properties.
 */
using DorsaTra.Common;
using DorsaTra.Shared.UIControls.ConfigurationGridChart.PivotGrid.EventArgs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace DorsaTra.Shared.UIControls.ConfigurationGridChart.PivotGrid
{
	/// <summary>
	/// Interaction logic for PivotGrid.xaml
	/// </summary>
	public partial class PivotGrid : UserControl
	{
		#region Members

		/// <summary>
		/// Handler signature for OnRowValueChanged: the changed item and the property/new-value
		/// pair.
		/// </summary>
		public delegate void RowValueChangedHandler(object item, RowValueChangedEventArgs args);

		/// <summary>
		/// AffectsRender makes WPF re-render on change, and two-way bindings default to updating
		/// the source on every property change.
		/// </summary>
		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register
			( "ItemsSource", typeof(System.Collections.IEnumerable), typeof(PivotGrid), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnItemsSourceProperty),null,false,UpdateSourceTrigger.PropertyChanged));
		/// <summary>
		/// Prefix for generated column titles when an item does not implement IPivotGridItem; the
		/// default "Item" gives titles like "Item 1", "Item 2".
		/// </summary>
		public static readonly DependencyProperty DefaultHeaderFrazeProperty = DependencyProperty.Register("DefaultHeaderFraze", typeof(string), typeof(PivotGrid), new PropertyMetadata("Item"));
		public static readonly DependencyProperty ColumnWidthProperty = DependencyProperty.Register("ColumnWidth", typeof(double), typeof(PivotGrid), new PropertyMetadata(100.0));
		public static readonly DependencyProperty HeaderHeightProperty = DependencyProperty.Register("HeaderHeight", typeof(GridLength), typeof(PivotGrid), new PropertyMetadata(new GridLength(20, GridUnitType.Pixel)));
		public static readonly DependencyProperty HeaderBackgroundProperty = DependencyProperty.Register("HeaderBackground", typeof(Brush), typeof(PivotGrid), new PropertyMetadata(new SolidColorBrush(Colors.LightBlue)));
		public static readonly DependencyProperty HeaderVerticalAlignmentProperty = DependencyProperty.Register("HeaderVerticalAlignment", typeof(System.Windows.VerticalAlignment), typeof(PivotGrid), new PropertyMetadata(System.Windows.VerticalAlignment.Center));
		public static readonly DependencyProperty HeaderHorizontalAlignmentProperty = DependencyProperty.Register("HeaderHorizontalAlignment", typeof(System.Windows.HorizontalAlignment), typeof(PivotGrid), new PropertyMetadata(System.Windows.HorizontalAlignment.Center));
		/// <summary>
		/// Row definitions; the concrete PivotGridRow subclass and the Header text decide which
		/// editor each cell gets.
		/// </summary>
		public static readonly DependencyProperty RowsProperty = DependencyProperty.Register("Rows", typeof(System.Collections.ObjectModel.ObservableCollection<PivotGridRow>), typeof(PivotGrid), new PropertyMetadata(new System.Collections.ObjectModel.ObservableCollection<PivotGridRow>()));
		/// <summary>
		/// Registered as "OffDelaysSource", which is the name bindings and XAML use, not the field
		/// name.
		/// </summary>
		public static readonly DependencyProperty OfDelaysSourceProperty = DependencyProperty.Register("OffDelaysSource", typeof(IList<int>), typeof(PivotGrid), new PropertyMetadata(new List<int>()));
		public static readonly DependencyProperty ODelaysSourceProperty = DependencyProperty.Register("OnDelaysSource", typeof(IList<int>), typeof(PivotGrid), new PropertyMetadata(new List<int>()));
		public static readonly DependencyProperty OnSlewRatesSourceProperty = DependencyProperty.Register("OnSlewRatesSource", typeof(IList<int>), typeof(PivotGrid), new PropertyMetadata(new List<int>()));
		public static readonly DependencyProperty OffSlewRatesSourceProperty = DependencyProperty.Register("OffSlewRatesSource", typeof(IList<int>), typeof(PivotGrid), new PropertyMetadata(new List<int>()));
		/// <summary>
		/// Registered as "RotationDirectionsSource".
		/// </summary>
		public static readonly DependencyProperty RotationDirectionSourceProperty = DependencyProperty.Register("RotationDirectionsSource", typeof(IList<RotationDirection>), typeof(PivotGrid), new PropertyMetadata(new List<RotationDirection>()));

		#endregion Members

		#region Properties

		public IEnumerable ItemsSource
		{
			get { return GetValue(ItemsSourceProperty) as IEnumerable; }
			// The grid is redrawn here only when the previous value was null, so the first
			// assignment draws it. Later replacements keep the old cells until Refresh runs or
			// Loaded fires again.
			set
			{
				var oldvalue = GetValue(ItemsSourceProperty);

				SetValue(ItemsSourceProperty, value);
				if (oldvalue == null)
				{
					DrowGrid();
				}
			}
		}

		public string DefaultHeaderFraze
		{
			get { return GetValue(DefaultHeaderFrazeProperty).ToString(); }
			set { SetValue(DefaultHeaderFrazeProperty, value); }
		}

		public double ColumnWidth
		{
			get { return (double)GetValue(ColumnWidthProperty); }
			set { SetValue(ColumnWidthProperty, value); }
		}

		public GridLength HeaderHeight
		{
			get { return (GridLength)GetValue(HeaderHeightProperty); }
			set { SetValue(HeaderHeightProperty, value); }
		}

		public Brush HeaderBackground
		{
			get { return (Brush)GetValue(HeaderBackgroundProperty); }
			set { SetValue(HeaderBackgroundProperty, value); }
		}

		public System.Windows.VerticalAlignment HeaderVerticalAlignment
		{
			get { return (System.Windows.VerticalAlignment)GetValue(HeaderVerticalAlignmentProperty); }
			set { SetValue(HeaderVerticalAlignmentProperty, value); }
		}

		public System.Windows.HorizontalAlignment HeaderHorizontalAlignment
		{
			get { return (System.Windows.HorizontalAlignment)GetValue(HeaderHorizontalAlignmentProperty); }
			set { SetValue(HeaderHorizontalAlignmentProperty, value); }
		}

		public System.Collections.ObjectModel.ObservableCollection<PivotGridRow> Rows
		{
			get { return (System.Collections.ObjectModel.ObservableCollection<PivotGridRow>)GetValue(RowsProperty); }
			set { SetValue(RowsProperty, value); }
		}

		public IList<int> OffDelaysSource
		{
			get { return (IList<int>)GetValue(OfDelaysSourceProperty); }
			set { SetValue(OfDelaysSourceProperty, value); }
		}

		public IList<int> OnDelaysSource
		{
			get { return (IList<int>)GetValue(ODelaysSourceProperty); }
			set { SetValue(ODelaysSourceProperty, value); }
		}

		public IList<int> OnSlewRatesSource
		{
			get { return (IList<int>)GetValue(OnSlewRatesSourceProperty); }
			set { SetValue(OnSlewRatesSourceProperty, value); }
		}

		public IList<int> OffSlewRatesSource
		{
			get { return (IList<int>)GetValue(OffSlewRatesSourceProperty); }
			set { SetValue(OffSlewRatesSourceProperty, value); }
		}

		/// <summary>
		/// The getter never reads the stored value: it returns every RotationDirection enum member
		/// in declaration order, whatever was set.
		/// </summary>
		public IList<RotationDirection> RotationDirectionsSource
		{
			get
			{
				return Enum.GetValues(typeof(RotationDirection)).Cast<RotationDirection>().ToList();
			}
			set { SetValue(RotationDirectionSourceProperty, value); }
		}

		#endregion Properties

		#region Methods

		private static void OnItemsSourceProperty(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Drawing waits for Loaded so Rows and the sizing properties set in XAML are already
		/// applied. Loaded can fire again when the control is re-attached, and each time the grid
		/// is rebuilt from scratch.
		/// </summary>
		public PivotGrid()
		{
			SetValue(RowsProperty, new System.Collections.ObjectModel.ObservableCollection<PivotGridRow>());
			InitializeComponent();
			this.Loaded +=
			(sender, args) =>
			{
				DrowGrid();
			};
		}

		/// <summary>
		/// With a null ItemsSource nothing happens, and any cells already drawn stay in place.
		/// </summary>
		private void DrowGrid()
		{
			if (ItemsSource != null)
			{
				DrowData();
			}
		}

		/// <summary>
		/// Rebuilds column 0 and the header row, one header column per item, then hands over to
		/// DrawGridRows for the body.
		/// </summary>
		private void DrowData()
		{
			// remove in event handler before clearing
			foreach (var child in controlGrid.Children.OfType<RadNumericUpDown>())
			{
				child.ValueChanged -= NumericUpDown_ValueChanged;
			}

			// Clearing children and definitions makes every call a full rebuild, so repeated calls
			// never stack duplicate cells.
			controlGrid.Children.Clear();
			controlGrid.RowDefinitions.Clear();
			controlGrid.ColumnDefinitions.Clear();
			// Column 0 holds the row titles at a fixed 180 px. Every item column after it uses
			// ColumnWidth.
			controlGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(180, GridUnitType.Pixel) });
			controlGrid.RowDefinitions.Add(new RowDefinition() { Height = HeaderHeight });
			var header = new Label()
			{
				VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
				HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
				VerticalContentAlignment = HeaderVerticalAlignment,
				HorizontalContentAlignment = HeaderHorizontalAlignment,
				Content = "Parameters",
				Background = Brushes.DarkGray,
				MaxWidth = 180,
				Padding = new Thickness(0, 0, 0, 0)
			};
			header.SetValue(Grid.RowProperty, 0);
			header.SetValue(Grid.ColumnProperty, 0);
			controlGrid.Children.Add(header);
			// Column index starts at 1 because column 0 is the "Parameters" title column.
			int i = 1;
			foreach (var item in ItemsSource)
			{
				controlGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(ColumnWidth, GridUnitType.Pixel) });
				var content = new Label();
				// An IPivotGridItem with a non-empty BackgroundColor gets that colour, parsed by
				// ColorConverter (for example "Red" or "#FF00FF00"). Other items get
				// HeaderBackground. The label and its text block both take the same brush.
				content.Background = (string.IsNullOrEmpty((item as Interfaces.IPivotGridItem)?.BackgroundColor)) ?
					HeaderBackground : new SolidColorBrush((Color)ColorConverter.ConvertFromString((item as Interfaces.IPivotGridItem).BackgroundColor));
				TextBlock textedHeader = new TextBlock()
				{
					VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
					HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
					TextAlignment = TextAlignment.Center,
					Background = (string.IsNullOrEmpty((item as Interfaces.IPivotGridItem)?.BackgroundColor)) ?
					HeaderBackground : new SolidColorBrush((Color)ColorConverter.ConvertFromString((item as Interfaces.IPivotGridItem).BackgroundColor)),
					FontSize = 12,
					DataContext = item
				};
				// IPivotGridItem headers stay bound to DisplayName, so a rename shows without a
				// redraw.
				if (item is Interfaces.IPivotGridItem)
				{
					Binding titleBinding = new Binding("DisplayName");
					textedHeader.SetBinding(TextBlock.TextProperty, titleBinding);
				}
				else
				{
					// Other items get a fixed title. The third item with the default prefix
					// becomes "Item 3". An empty prefix uses the item's type name, for example
					// "Motor 3".
					textedHeader.Text = ((string.IsNullOrEmpty(DefaultHeaderFraze) ? item.GetType().Name : DefaultHeaderFraze) + " " + i.ToString());
				}
				content.SetValue(Grid.RowProperty, 0);
				content.SetValue(Grid.ColumnProperty, i);
				content.VerticalContentAlignment = VerticalAlignment.Center;
				content.HorizontalContentAlignment = HorizontalAlignment.Center;
				content.Content = textedHeader;

				controlGrid.Children.Add(content);
				i++;
			}
			DrawGridRows();
		}

		/// <summary>
		/// Appends one grid row per Rows entry below the header row. For each row it adds a title
		/// label in column 0 and one editor per item in the matching columns.
		/// </summary>
		private void DrawGridRows()
		{
			// Row 0 is the header row, so data rows start at 1.
			int i = 1;
			foreach (var rowConfig in Rows)
			{
				// Each row definition inherits this control's DataContext, so bindings declared on
				// it in XAML resolve against the same context.
				rowConfig.DataContext = this.DataContext;
				// A NaN height gives a star-sized row that shares the leftover space. Any other
				// height is fixed in pixels, and the PivotGridRow default is 25.
				if (double.IsNaN(rowConfig.Height))
				{
					controlGrid.RowDefinitions.Add(new RowDefinition());
				}
				else
				{
					controlGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(rowConfig.Height, GridUnitType.Pixel) });
				}
				// The title label's DataContext is the row definition, so its Header binding
				// follows later changes to the title.
				var rowHeader = new Label()
				{
					BorderThickness = new Thickness(1),
					BorderBrush = Brushes.DarkGray,
					VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
					VerticalContentAlignment = System.Windows.VerticalAlignment.Center,
					HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
					HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center,
					MaxWidth = 250,
					DataContext = rowConfig
				};

				Binding titleBinding = new Binding("Header");
				rowHeader.SetBinding(ContentControl.ContentProperty, titleBinding);
				controlGrid.Children.Add(rowHeader);
				rowHeader.SetValue(Grid.RowProperty, i);
				rowHeader.SetValue(Grid.ColumnProperty, 0);
				int j = 1;
				System.Windows.UIElement content;
				// The second walk of ItemsSource places cell j under header column j built in
				// DrowData.
				foreach (var col in ItemsSource)
				{

					// create the controls bindings
					if (rowConfig.GetType() == typeof(PivotTextBoxGridRow))
					{
						// The editor is picked by a fixed order of checks. An exact
						// PivotTextBoxGridRow type wins first, then the four delay/slew header
						// texts, then an exact PivotNumericTextBoxGridRow type, then "Direction of
						// Rotation". Anything else falls to a read-only label. Because the checks
						// use exact type equality, subclasses of these row types reach the header
						// checks or the label.
						content = new TextBox()
						{
							Text = col.GetType().GetProperty(rowConfig.RowProperty).GetValue(col)?.ToString(),
							DataContext = col
						};
						// RowProperty must match a public property name of the item exactly, and
						// the binding path is taken from that reflected property. The Text
						// assigned just above is replaced once this binding is set.
						Binding binding = new Binding(col.GetType().GetProperty(rowConfig.RowProperty).Name);
						(content as TextBox).SetBinding(TextBox.TextProperty, binding);
						if (col is Interfaces.IPivotGridItem)
						{
							Binding isEnableBinding = new Binding("IsEnabled");
							(content as TextBox).SetBinding(IsEnabledProperty, isEnableBinding);
						}
					}
					else if (rowConfig.Header != null && rowConfig.Header.ToString() == "Off Delay (sec)")
					{
						// Combo cells bind SelectedItem to the item's property, so the current
						// value is selected only if it is equal to an entry in the source list.
						content = new ComboBox()
						{
							ItemsSource = OffDelaysSource,
							DataContext = col,
							VerticalContentAlignment = VerticalAlignment.Center,
							HorizontalContentAlignment = HorizontalAlignment.Right
						};
						Binding binding = new Binding(col.GetType().GetProperty(rowConfig.RowProperty).Name);
						(content as ComboBox).SetBinding(Selector.SelectedItemProperty, binding);
						if (col is Interfaces.IPivotGridItem)
						{
							Binding isEnableBinding = new Binding("IsEnabled");
							(content as ComboBox).SetBinding(IsEnabledProperty, isEnableBinding);
						}
					}
					else if (rowConfig.Header != null && rowConfig.Header.ToString() == "On Delay (sec)")
					{
						content = new ComboBox()
						{
							ItemsSource = OnDelaysSource,
							DataContext = col,
							VerticalContentAlignment = VerticalAlignment.Center,
							HorizontalContentAlignment = HorizontalAlignment.Right
						};
						Binding binding = new Binding(col.GetType().GetProperty(rowConfig.RowProperty).Name);
						(content as ComboBox).SetBinding(Selector.SelectedItemProperty, binding);
						if (col is Interfaces.IPivotGridItem)
						{
							Binding isEnableBinding = new Binding("IsEnabled");
							(content as ComboBox).SetBinding(IsEnabledProperty, isEnableBinding);
						}
					}
					else if (rowConfig.Header != null && rowConfig.Header.ToString() == "On Slew Rate (sec)")
					{
						content = new ComboBox()
						{
							ItemsSource = OnSlewRatesSource,
							DataContext = col,
							VerticalContentAlignment = VerticalAlignment.Center,
							HorizontalContentAlignment = HorizontalAlignment.Right
						};
						Binding binding = new Binding(col.GetType().GetProperty(rowConfig.RowProperty).Name);
						(content as ComboBox).SetBinding(Selector.SelectedItemProperty, binding);
						if (col is Interfaces.IPivotGridItem)
						{
							Binding isEnableBinding = new Binding("IsEnabled");
							(content as ComboBox).SetBinding(IsEnabledProperty, isEnableBinding);
						}
					}
					else if (rowConfig.Header != null && rowConfig.Header.ToString() == "Off Slew Rate (sec)")
					{
						content = new ComboBox()
						{
							ItemsSource = OffSlewRatesSource,
							DataContext = col,
							VerticalContentAlignment = VerticalAlignment.Center,
							HorizontalContentAlignment = HorizontalAlignment.Right
						};
						Binding binding = new Binding(col.GetType().GetProperty(rowConfig.RowProperty).Name);
						(content as ComboBox).SetBinding(Selector.SelectedItemProperty, binding);
						if (col is Interfaces.IPivotGridItem)
						{
							Binding isEnableBinding = new Binding("IsEnabled");
							(content as ComboBox).SetBinding(IsEnabledProperty, isEnableBinding);
						}
					}
					else if (rowConfig.GetType() == typeof(PivotNumericTextBoxGridRow))
					{
						// NullValue "0" is what the spinner shows when empty, and
						// NumberDecimalDigits 1 displays 2.25 as "2.3". The row's Template
						// replaces the control's template.
						content = new RadNumericUpDown()
						{
							NullValue = "0",
							Minimum = (rowConfig as PivotNumericTextBoxGridRow).Minimum,
							DataContext = col,
							Template = rowConfig.Template,
							NumberDecimalDigits = 1,
						
						};
						(content as RadNumericUpDown).ValueChanged += NumericUpDown_ValueChanged;
						// The ValueChanged handler is attached before the binding, so values the
						// binding pushes into the spinner also pass through it.
						Binding binding = new Binding(col.GetType().GetProperty(rowConfig.RowProperty).Name);
						(content as RadNumericUpDown).SetBinding(RadNumericUpDown.ValueProperty, binding);
						if (col is Interfaces.IPivotGridItem)
						{
							Binding isEnableBinding = new Binding("IsEnabled");
							(content as RadNumericUpDown).SetBinding(IsEnabledProperty, isEnableBinding);
						}
					}
					else if (rowConfig.Header != null && rowConfig.Header.ToString() == "Direction of Rotation")
					{
						// The choices here are the full RotationDirection enum from
						// RotationDirectionsSource.
						content = new ComboBox()
						{
							ItemsSource = RotationDirectionsSource,
							DataContext = col,
							VerticalContentAlignment = VerticalAlignment.Center,
							HorizontalContentAlignment = HorizontalAlignment.Right
						};
						Binding binding = new Binding(col.GetType().GetProperty(rowConfig.RowProperty).Name);
						(content as ComboBox).SetBinding(Selector.SelectedItemProperty, binding);
						if (col is Interfaces.IPivotGridItem)
						{
							Binding isEnableBinding = new Binding("IsEnabled");
							(content as ComboBox).SetBinding(IsEnabledProperty, isEnableBinding);
						}
					}
					else
					{
						// The label holds a one-time snapshot of the property value and does not
						// track later changes.
						content = new Label()
						{
							Content = col.GetType().GetProperty(rowConfig.RowProperty).GetValue(col)
						};
					}
					// Gives every cell a predictable automation ID from its grid position,
					// 1-based: row 2, column 3 gets "SpdAutoId_2_3".
					System.Windows.Automation.AutomationProperties.SetAutomationId(content, $"SpdAutoId_{i}_{j}");

					// add it to the grid
					controlGrid.Children.Add(content);
					content.SetValue(Grid.RowProperty, i);
					content.SetValue(Grid.ColumnProperty, j);
					// increment enumerator
					j++;
				}
				i++;
			}
		}

		/// <summary>
		/// Keeps a spinner from staying empty. When the user clears it, the value snaps back to the
		/// row's Minimum, and the binding pushes that value to the item.
		/// </summary>
		private void NumericUpDown_ValueChanged(object sender, RadRangeBaseValueChangedEventArgs e)
		{
			if (e.NewValue == null)
			{
				// With Minimum 0.5, clearing the box sets Value to 0.5 and reports 0.5 as the
				// event's new value.
				e.NewValue = (sender as RadRangeBase).Value = (sender as RadRangeBase).Minimum;
			}
		}

		/// <summary>
		/// Refreshing the view.
		/// </summary>
		public void Refresh()
		{
			// Goes through the ItemsSource null check, so calling this before ItemsSource is set
			// does nothing.
			DrowGrid();
		}
		#endregion Methods

		#region Events
		/// <summary>
		/// Raised with the changed item and a RowValueChangedEventArgs carrying the property name
		/// and new value.
		/// </summary>
		public event RowValueChangedHandler OnRowValueChanged;

		#endregion Events
	}
}
