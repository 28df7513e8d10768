/*
 * Drives live charts from an externally supplied DispatcherTimer and exports what they hold. Each
 * tick runs the host's refresh command unless paused, and while points are being drawn it adds a
 * minute hint for each new whole minute since the first start. The Start, Stop and Mark buttons
 * change the pause and drawing flags and add hints to every chart, labelled with mm:ss elapsed
 * since that first start. Save opens a modal options dialog and, depending on the choice, writes
 * either a rendered bitmap or a CSV table built from the first chart's time axis and every chart's
 * values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Enum;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Helpers;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Models;
using DorsaTra.Shared.UIControls.PerformanceChartControl.ViewModels;
using Telerik.Windows.Controls;

namespace DorsaTra.Shared.UIControls.PerformanceChartControl
{
	/// <summary>
	/// Interaction logic for PerformanceChartControl.xaml
	/// </summary>
	public partial class PerformanceChartControl : UserControl
	{

		#region Private Fields

		/// <summary>
		/// Default file names, extensions and filters offered by the two save dialogs.
		/// </summary>
		private const string LOGGING_FILE_NAME             = "MELVAVEL Performance Log.csv";
		private const string LOGGING_FILE_EXTENSION        = ".csv";
		private const string LOGGING_FILE_FILTER           = "CSV files (*.csv)|*.csv|Text files (*.txt)|*.txt|All files (*.*)|*.*";

		private const string SAVE_GRAPH_FILE_NAME = "MELVAVEL Performance .jpg";
		private const string SAVE_GRAPH_FILE_EXTENSION = ".jpg";
		private const string SAVE_GRAPH_FILE_FILTER = "JPG files (*.jpg)|*.jpg|All files (*.*)|*.*";

		/// <summary>
		/// Header texts for the CSV export; GetColumnsHeader picks one per chart by its ChartType.
		/// </summary>
		private const string TIME_COLUMN_HEADER            = "Time";
		private const string SPEED_COLUMN_HEADER           = "Speed";
		private const string DUTY_CYCLE_COLUMN_HEADER      = "Duty Cycle";
		private const string TORQUE_COLUMN_HEADER          = "Torque";
		private const string CFM_COLUMN_HEADER             = "CFM";
		private const string MARK_COLUMN_HEADER            = "Mark";

		private const string COMMA_DELIM                   = ",";


		private List<SampleRateItem> _sampleRates;
		/// <summary>
		/// Only the first Start click records MonitoringStartTime; later clicks just resume a
		/// pause.
		/// </summary>
		private bool _fisrtTimeStart = true;
		private bool _isPaused;
		/// <summary>
		/// Highest whole minute since MonitoringStartTime that already has a minute hint, which
		/// keeps one hint per minute.
		/// </summary>
		private int _lastMinute;
		/// <summary>
		/// True between Start and Stop; minute hints and marks are added only while it is set.
		/// </summary>
		private bool _isDrowingPoints;
		/// <summary>
		/// Time of day at the first Start; every hint label is measured from it, and Stop/Start
		/// never move it.
		/// </summary>
		private TimeSpan MonitoringStartTime;


		#endregion

		#region Constructor

		public PerformanceChartControl()
		{
			InitializeComponent();
			SetCurrentValue(ChartSourceProperty, new ObservableCollection<PerformanceChartControlItem>());
			InitializeSampleRates();
			InitializeTimer();
			_isPaused                               = false;
			_lastMinute = 0;

		}

		private void InitializeSampleRates()

		{
			// The combo box shows Name and yields Value, which the selection handler casts to int
			// milliseconds.
			_sampleRates = new List<SampleRateItem>
			{
				new SampleRateItem(SampleRateOptions.Slow),
				new SampleRateItem(SampleRateOptions.Medium),
				new SampleRateItem(SampleRateOptions.Fast),
				new SampleRateItem(SampleRateOptions.Running),
			};

			drpSampleRates.ItemsSource = _sampleRates;
			// Picks the item whose Value is 200 through SelectedValuePath; the selection handler
			// returns early while no timer is set.
			drpSampleRates.SelectedValue = 200;
		}

		private void InitializeTimer()
		{
			// The timer is often assigned after construction; OnFrequencyTimerChanged does the
			// subscribing in that case.
			if (FrequencyTimer != null)
			{
				FrequencyTimer.Tick += _controlTimer_Tick;
			}
		}
		#endregion

		#region Dependency Proeprties

		public ObservableCollection<PerformanceChartControlItem> ChartSource
		{
			get { return (ObservableCollection<PerformanceChartControlItem>) GetValue(ChartSourceProperty); }
			set { SetValue(ChartSourceProperty, value); }
		}

		/// <summary>
		/// The default collection is created once in the property metadata; the constructor gives
		/// each control its own instance unless a value is assigned.
		/// </summary>
		public static readonly DependencyProperty ChartSourceProperty = DependencyProperty.Register(
			"ChartSource", typeof (ObservableCollection<PerformanceChartControlItem>), typeof (PerformanceChartControl), new PropertyMetadata(new ObservableCollection<PerformanceChartControlItem>()));



		public Int32 MaxChartWidthInMilliseconds
		{
			get { return (Int32)GetValue(MaxChartWidthInMillisecondsProperty); }
			set { SetValue(MaxChartWidthInMillisecondsProperty, value); }
		}

		public static readonly DependencyProperty MaxChartWidthInMillisecondsProperty = DependencyProperty.Register(
			"MaxChartWidthInMilliseconds", typeof(Int32), typeof(PerformanceChartControl), new PropertyMetadata(0));

		public bool IsControllerPoweredOn
		{
			get { return (bool)GetValue(IsControllerPoweredOnProperty); }
			set { SetValue(IsControllerPoweredOnProperty, value); }
		}

		public static readonly DependencyProperty IsControllerPoweredOnProperty = DependencyProperty.Register(
			"IsControllerPoweredOn", typeof(bool), typeof(PerformanceChartControl), new PropertyMetadata(false));


		#region Button ToolTops


		public string StartButtonToolTip
		{
			get { return (string)GetValue(StartButtonToolTipProperty); }
			set { SetValue(StartButtonToolTipProperty, value); }
		}


		// Using a DependencyProperty as the backing store for StartButtonToolTip.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty StartButtonToolTipProperty = DependencyProperty.Register(
			"StartButtonToolTip", typeof(string), typeof(PerformanceChartControl), new PropertyMetadata(null));

		public string StopButtonToolTip
		{
			get { return (string)GetValue(StopButtonToolTipProperty); }
			set { SetValue(StopButtonToolTipProperty, value); }
		}


		// Using a DependencyProperty as the backing store for StopButtonToolTip.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty StopButtonToolTipProperty = DependencyProperty.Register(
			"StopButtonToolTip", typeof(string), typeof(PerformanceChartControl), new PropertyMetadata(null));

		public string ClearButtonToolTip
		{
			get { return (string)GetValue(ClearButtonToolTipProperty); }
			set { SetValue(ClearButtonToolTipProperty, value); }
		}


		// Using a DependencyProperty as the backing store for ClearButtonToolTip.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty ClearButtonToolTipProperty = DependencyProperty.Register(
			"ClearButtonToolTip", typeof(string), typeof(PerformanceChartControl), new PropertyMetadata(null));

		public string MarkButtonToolTip
		{
			get { return (string)GetValue(MarkButtonToolTipProperty); }
			set { SetValue(MarkButtonToolTipProperty, value); }
		}


		// Using a DependencyProperty as the backing store for MarkButtonTooltip.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty MarkButtonToolTipProperty = DependencyProperty.Register(
			"MarkButtonToolTip", typeof(string), typeof(PerformanceChartControl), new PropertyMetadata(null));


		#endregion




		public ICommand RefreshChartCommand
		{
			get { return (ICommand)GetValue(RefreshChartCommandProperty); }
			set { SetValue(RefreshChartCommandProperty, value); }
		}

		public static readonly DependencyProperty RefreshChartCommandProperty = DependencyProperty.Register(
			"RefreshChartCommand", typeof(ICommand), typeof(PerformanceChartControl));


		public ICommand StartCommand
		{
			get { return (ICommand)GetValue(StartCommandProperty); }
			set { SetValue(StartCommandProperty, value); }
		}

		public static readonly DependencyProperty StartCommandProperty = DependencyProperty.Register(
			"StartCommand", typeof(ICommand), typeof(PerformanceChartControl));


		public ICommand StopCommand
		{
			get { return (ICommand)GetValue(StopCommandProperty); }
			set { SetValue(StopCommandProperty, value); }
		}

		public static readonly DependencyProperty StopCommandProperty = DependencyProperty.Register(
			"StopCommand", typeof(ICommand), typeof(PerformanceChartControl));





		public bool IsLogActive
		{
			get { return (bool)GetValue(IsLogActiveProperty); }
			set { SetValue(IsLogActiveProperty, value); }
		}
		/// <summary>
		/// Two-way bound to the Log toggle button, so the host sees the button state through this
		/// property.
		/// </summary>
		public static readonly DependencyProperty IsLogActiveProperty = DependencyProperty.Register(
			"IsLogActive", typeof(bool), typeof(PerformanceChartControl), new PropertyMetadata(false));


		/// <summary>
		/// Subscribes the tick handler to each newly assigned timer; a timer that is replaced stays
		/// subscribed.
		/// </summary>
		private static void OnFrequencyTimerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue != null)
			{
				((PerformanceChartControl)d).FrequencyTimer.Tick += ((PerformanceChartControl)d)._controlTimer_Tick;
				((PerformanceChartControl)d).DrpSampleRates_OnSelectionChanged(null, null);
			}
		}

		public TimeSpan SelectedIntrerval
		{
			get { return (TimeSpan)GetValue(SelectedIntrervalProperty); }
			set { SetValue(SelectedIntrervalProperty, value); }
		}
		/// <summary>
		/// Mirrors the chosen sampling interval so the host can bind to it.
		/// </summary>
		public static readonly DependencyProperty SelectedIntrervalProperty =
		DependencyProperty.Register("SelectedIntrerval", typeof(TimeSpan), typeof(PerformanceChartControl));

		public DispatcherTimer FrequencyTimer
		{
			get { return (DispatcherTimer) GetValue(FrequencyTimerProperty); }
			set { SetValue(FrequencyTimerProperty, value); }
		}

		// Using a DependencyProperty as the backing store for FrequencyTimer.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty FrequencyTimerProperty = DependencyProperty.Register(
			"FrequencyTimer", typeof(DispatcherTimer), typeof(PerformanceChartControl), new PropertyMetadata(new PropertyChangedCallback(OnFrequencyTimerChanged))); 

		#endregion

		#region Events

		private void DrpSampleRates_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The cast below expects the selected Value to be a boxed int; with no selection or no
			// timer there is nothing to set.
			if (drpSampleRates.SelectedValue == null || FrequencyTimer == null)
			{
				return;
			}

			FrequencyTimer.Interval = TimeSpan.FromMilliseconds((int)drpSampleRates.SelectedValue);
			SelectedIntrerval = TimeSpan.FromMilliseconds((int)drpSampleRates.SelectedValue);
		}

		private void _controlTimer_Tick(object sender, EventArgs e)
		{
			if (ChartSource == null)
			{
				return;
			}

			// A tick while paused neither refreshes data nor adds minute hints. Before the first
			// Start the flag is false, so ticks still refresh.
			if (_isPaused)
			{
				return;
			}

			if (_isDrowingPoints)
			{
				var now = DateTime.Now.TimeOfDay;
				// Whole minutes elapsed, truncated: a start at 10:00:00 and a tick at 10:02:05
				// give 2, which exceeds a _lastMinute of 1, so one hint labelled 02:00 is added.
				if ((int) GetElapsedSinceStart(now).TotalMinutes > _lastMinute)
				{ 
					_lastMinute = (int)GetElapsedSinceStart(now).TotalMinutes; 
					SetActionMonitorHint(ChartLabelType.Minute, now);
				}
			}

			// The host's refresh command runs on every unpaused tick with a null parameter,
			// whether or not points are being drawn.
			if (RefreshChartCommand != null)
			{
				RefreshChartCommand.Execute(null);
			}

			
		}

		private void btnMark_OnClick(object sender, RoutedEventArgs e)
		{
			if (_isDrowingPoints)
			{
				SetActionMonitorHint(ChartLabelType.Mark, DateTime.Now.TimeOfDay);
			}
		}

		private void btnStart_OnClick(object sender, RoutedEventArgs e)
		{
			// The Start button also executes the bound StartCommand; this handler only keeps the
			// local pause and drawing state.
			if (_fisrtTimeStart)
			{
				_fisrtTimeStart = false;
				_isPaused = false;
				_isDrowingPoints = true;
				MonitoringStartTime = DateTime.Now.TimeOfDay;
			}
			else if (_isPaused)
			{
				_isPaused = false;
				_isDrowingPoints = true;
				// On resume _lastMinute is kept, so time spent paused still counts toward the next
				// minute hint.
				SetActionMonitorHint(ChartLabelType.StartStop, DateTime.Now.TimeOfDay);
			}
		}

		private void btnStop_OnClick(object sender, RoutedEventArgs e)
		{
			// The hint is added before the flags change, so it is anchored on each chart's last
			// point at the moment of stopping.
			SetActionMonitorHint(ChartLabelType.StartStop, DateTime.Now.TimeOfDay);
			_isPaused = true;
			_isDrowingPoints = false;
		}


		private void btnClear_OnClick(object sender, RoutedEventArgs e)
		{
			// Only the chart items are reset; MonitoringStartTime and _lastMinute keep their
			// values, so labels stay measured from the first start.
			foreach (var item in ChartSource)
			{
				item.Reset();
			}
		}

		private void BtnSave_OnClick(object sender, RoutedEventArgs e)
		{

			var options = new ChartExportOptionsView(new ChartExportOptionsViewModel());

			var window = new RadWindow();
			window.HideMaximizeButton = true;
			window.HideMinimizeButton = true;
			// With CanClose false the dialog can only be closed by its own content, which also
			// sets the cancel and output choices read below.
			window.CanClose = false;
			window.SizeToContent = true;
			window.Header = null;
			window.Width = 300;
			window.MinHeight = 160;
			window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			window.ResizeMode = ResizeMode.NoResize;
			window.Style = null;

			window.Content = options;

			window.ShowDialog();

			// ShowDialog blocks until the options window closes, so the view model already holds
			// the user's final choices here.
			var viewModel = (ChartExportOptionsViewModel) options.DataContext;

			if (viewModel.IsOperationCancled)
			{
				return;
			}

			// With image output off, the CSV table is written and the legend, date and notes
			// options are not used.
			if (viewModel.AllowImageOutput)
			{
				ExportChartImage(viewModel.ShowLegend, viewModel.ShowDateTime, viewModel.PrintingNotes);
			}
			else
			{
				ExportChartData();
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds one hint to every chart, each anchored on that chart's own last point. Minute hints
		/// are labelled from _lastMinute (2 gives 02:00). Other hints use the elapsed time, and
		/// mm:ss drops hours, so 1:05:30 elapsed gives 05:30.
		/// </summary>
		private void SetActionMonitorHint(ChartLabelType action, TimeSpan actionTime)
		{
			foreach (var performanceChartControlItem in ChartSource)
			{
				var lastPoint = performanceChartControlItem.LastPoint;
				performanceChartControlItem.MonitorHints.Add(
					new MonitorHint
					{
						PerformanceChartData = lastPoint,
						ChartLabelType = action,
						LabelValue = action == ChartLabelType.Minute ? TimeSpan.FromMinutes(_lastMinute).ToString("mm\\:ss") : GetElapsedSinceStart(actionTime).ToString("mm\\:ss")
					}
				);
			}
		}

		private TimeSpan GetElapsedSinceStart(TimeSpan timeOfDay)
		{
			var elapsed = timeOfDay.Subtract(MonitoringStartTime);
			return elapsed < TimeSpan.Zero ? elapsed.Add(TimeSpan.FromDays(1)) : elapsed;
		}

		private void ExportChartImage(bool showLinesLegend = false, bool showDateTime = false, string printingNotes = "")
		{

			// The whole charts list is rendered, with the chosen legend, date and notes, before
			// the user is asked for a path.
			var result = ChartExportHelper.GetGraphAsBitmap(new List<object>() {lstCharts}, showLinesLegend, showDateTime, printingNotes);


			var saveFileDialog = new Microsoft.Win32.SaveFileDialog
			{
				FileName = SAVE_GRAPH_FILE_NAME,
				DefaultExt = SAVE_GRAPH_FILE_EXTENSION,
				Filter = SAVE_GRAPH_FILE_FILTER
			};

			var result2 = saveFileDialog.ShowDialog();
			if (!result2.HasValue || result2.Value != true)
			{
				result.Dispose();
				return;
			}

			var localFile = saveFileDialog.FileName;
			try
			{
				result.Save(localFile);
			}
			finally
			{
				result.Dispose();
			}
		}


		private void ExportChartData()
		{
			var chartData = ParseChartSourceToString();

			var saveFileDialog = new Microsoft.Win32.SaveFileDialog
			                     {
				                     FileName = LOGGING_FILE_NAME,
									 DefaultExt = LOGGING_FILE_EXTENSION,
									 Filter = LOGGING_FILE_FILTER
				                     };

			var result = saveFileDialog.ShowDialog();

			if (!result.HasValue || result.Value != true)
			{
				// User cancelled save operation
				return;
			}

			// OpenFile opens the chosen path for writing. Disposing the writer also closes the
			// stream, so the outer using only finishes the cleanup.
			using (var stream = saveFileDialog.OpenFile())
			{
				if (stream == null)
				{
					return;
				}

				using (TextWriter tw = new StreamWriter(stream))
				{
					tw.Write(chartData);
					tw.Flush();
				}

			}

		}


		/// <summary>
		/// Builds one CSV row per point of the first chart, so ChartSource must hold at least one
		/// chart and every chart needs at least that many points. For example, a Speed and a Torque
		/// chart give rows such as 01:05,1200,3.5, with an optional Mark field at the end.
		/// </summary>
		private string ParseChartSourceToString()
		{
			var result = new System.Text.StringBuilder();

			// Add coulumn names
			result.AppendLine(GetColumnsHeader(COMMA_DELIM));

			for (var i = 0; i < ChartSource[0].PointsSource.Count; i++)
			{
				var timeString = ChartSource[0].PointsSource[i].HorizontalValue.ToString("mm\\:ss");
				// Values use the invariant culture so a decimal comma can never be read as a field
				// delimiter; columns follow ChartSource order, matching the header.
				var timeLine = String.Concat(timeString, COMMA_DELIM, ChartSource.Select(o => o.PointsSource[i].VerticalValue.ToString(System.Globalization.CultureInfo.InvariantCulture)).Aggregate((a, b) => a + COMMA_DELIM + b));


				// Only Mark hints on the first chart count, matched by equal HorizontalValue.
				// Minute and start/stop hints never reach the file, and unmarked rows have one
				// field fewer than the header.
				if (ChartSource[0].MonitorHints.FirstOrDefault(item => item.ChartLabelType == ChartLabelType.Mark && item.PerformanceChartData.HorizontalValue == ChartSource[0].PointsSource[i].HorizontalValue) != null)
				{
					timeLine += ",Mark";
				}

				result.AppendLine(timeLine);

			}


			return result.ToString();

		}

		/// <summary>
		/// Column names follow ChartSource order, so the header lines up with the values in each
		/// row; charts RPM then Torque give Time,Speed,Torque,Mark. A ChartType without a case
		/// below adds no column name, while its values are still written.
		/// </summary>
		private string GetColumnsHeader(string delim)
		{
			var result = new System.Text.StringBuilder();
			result.Append(TIME_COLUMN_HEADER);

			foreach (var performanceChartControlItem in ChartSource)
			{
				switch (performanceChartControlItem.ChartType)
				{
					case DorsaTra.Common.PerformanceTestTypes.CFM:
						result.Append(delim + CFM_COLUMN_HEADER);
						break;
					case DorsaTra.Common.PerformanceTestTypes.DutyCycle:
						result.Append(delim + DUTY_CYCLE_COLUMN_HEADER);
						break;
					case DorsaTra.Common.PerformanceTestTypes.RPM:
						result.Append(delim + SPEED_COLUMN_HEADER);
						break;
					case DorsaTra.Common.PerformanceTestTypes.Torque:
						result.Append(delim + TORQUE_COLUMN_HEADER);
						break;
				}
			}

			// The Mark column is always named, even when no row carries a mark.
			result.Append(delim + MARK_COLUMN_HEADER);
			return result.ToString();
		}



		#endregion

	}
}
