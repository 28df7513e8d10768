/*
 * Drives a development-unit bench test for one motor product type and records what the motor does.
 * The constructor trims the operating modes, picks defaults, subscribes to unit, motor and app
 * events and sets up a sample timer. Power, mode, tap and duty-cycle commands write to the unit
 * descriptor, start or stop tests through the comm manager, then rerun the program analysis text
 * and graph. Speed readings arrive by event into a locked snapshot, which each timer tick copies
 * into the chart collection; that collection's change handler keeps statistics and zoom current.
 * Points can be appended to a CSV log, and the chart can be exported as CSV or as an image.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Outdoor460.BusinessLogic;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Helpers;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Enum;
using MemoryMapHelper = DorsaTra.Motors.Outdoor460.Infrastructure.Helpers.MemoryMapHelper;
using DorsaTra.Motors.Outdoor460.Infrastructure.Helpers;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Motors.Outdoor460.Models.DevUnit;
using DorsaTra.Motors.Outdoor460.Notifications;
using DorsaTra.Motors.Outdoor460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.DevelopmentUnitDescriptor;
using DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous;
using DorsaTra.Utilities.Miscellaneous.Helpers;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace DorsaTra.Motors.Outdoor460.ViewModels.DevUnit
{
    using Resources = DorsaTra.Motors.Outdoor460;

    /// <summary>
    /// Several members used here are not declared in this class but come from
    /// DevUnitContentViewModelBase, such as productType, PerformProgramAnalysis, CommandcanExecute
    /// and CheckConnectedMotorTypeChanged. The overrides and handlers here supply the hardware
    /// calls for variable-speed and discrete-tap tests, the live monitor, logging and export, and
    /// the analysis text and graph.
    /// </summary>
    public class DevUnitContentViewModel : DevUnitContentViewModelBase
    {
        #region Instances

        private readonly IAppLogger logger;
        private readonly ICommunicationService communicationService;
        private readonly Outdoor460ConfigurationBusinessLogic configurationBusinessLogic;
        private readonly INavigationService navigationService;
        private readonly IInteractivityService interactivityService;
        private readonly ICommManager commManager;
        private readonly ISharedVariablesService sharedVariableService;
        private readonly IMiscellaneous miscellaneous;
        private readonly IApplicationSettingsServiceBase applicationSettingsService;
        private readonly IUserMemoryService userMemoryService;
        private readonly IHelpService helpService;
        private readonly IOutdoor460MotorProgramService motorProgramService;
        /// <summary>
        /// Program image used for analysis and for reading from the motor. It starts from
        /// MemoryMapHelper.CreateUserMemory and is filled in place by ReadFromMotor.
        /// PerformAnalysis replaces it whenever userMemoryService returns a UserMemoryOutdoor460
        /// for the current configuration model.
        /// </summary>
        protected UserMemoryOutdoor460 _userMemory;

        protected readonly IDevUnitDescriptor developmentUnitDescriptor;

        /// <summary>
        /// Drives monitor sampling. It is created before SelectedSampleRate is first set, because
        /// that setter writes the timer's Interval. Each Tick copies the latest reading into the
        /// chart.
        /// </summary>
        private readonly DispatcherTimer _speedTimer;

        #endregion Instances

        #region Fields

        /// <summary>
        /// Variable-speed analysis values refreshed by PerformVSpdAnalysis: the RPM at full PWM
        /// demand and at off PWM demand, both rounded to DemandPrecision places, and the turn-off
        /// duty cycle in percent. TargetDemandAtDutyCycle reads all three, so its result only
        /// follows the current program once PerformVSpdAnalysis has set them.
        /// </summary>
        private double _vspdFullDemand;
        private double _vspdOffDemand;
        private int DemandPrecision;
        /// <summary>
        /// Top of the duty-cycle scale in percent. The analysis graph runs from 0 to this value,
        /// and the demand line is anchored to it.
        /// </summary>
        private const double MaxDutyCycle = 100d;
        private double _vspdOffDC;

        /// <summary>
        /// Latest reading from the unit. It is written by the RPM event handler and copied by each
        /// timer tick, both under _motorLocker. It stays null until the first reading arrives, and
        /// while it is null every tick returns without plotting.
        /// </summary>
        private PerformanceChartData _lastPointData;
        /// <summary>
        /// Time of day when the current monitoring run started. Label times are a point's time
        /// minus this value.
        /// </summary>
        private TimeSpan _startMonitorTime;

        /// <summary>
        /// One-shot flags set by the UI and consumed by the next timer tick. The tick adds a Mark
        /// or RateChanged label and then clears the flag. Both flags are guarded by
        /// _interactivityLocker.
        /// </summary>
        private bool _isMarker;
        private bool _isRateChanged;
        /// <summary>
        /// Read from app settings in the constructor. When the counted points exceed the length,
        /// each tick removes up to the adjust count of items.
        /// </summary>
        private readonly int _devUnitChartBufferLength;
        private readonly int _devUnitChartBufferAdjust;
        /// <summary>
        /// Point count kept by ChartSource_CollectionChanged: Add increments it and Remove
        /// decrements it. Clear raises Reset, which is not counted, so ResetMonitor zeroes the
        /// count itself.
        /// </summary>
        private int _chartSourceCount;
        /// <summary>
        /// Minute of monitoring time that last received a Minute label. The value -1 means no run
        /// is in progress, so StartMonitorCommand starts a fresh run rather than a resume. The
        /// first tick always adds a label, because no Minutes value equals -1.
        /// </summary>
        private int _lastMinute = -1;

        /// <summary>
        /// Guards _lastPointData between the reading handler and the timer tick.
        /// </summary>
        private readonly object _motorLocker = new object();
        /// <summary>
        /// Guards _isMarker, _isRateChanged, _isGraphResumed, _startMonitorTime and _lastMinute,
        /// which commands and the tick both touch.
        /// </summary>
        private readonly object _interactivityLocker = new object();

        /// <summary>
        /// All-zero placeholder that keeps ChartSource non-empty while no sample has been taken.
        /// ClearMonitorCommand and SetTimeMarkMonitorCommand are enabled only when more than this
        /// one point exists.
        /// </summary>
        private PerformanceChartData _defaultPoint = new PerformanceChartData()
        {
            DutyCycle = 0,
            Speed = 0,
            Torque = 0,
            Time = new TimeSpan()
        };

        /// <summary>
        /// True until the first tick after a reset. That tick removes the placeholder at index 0
        /// right after adding its real point.
        /// </summary>
        private bool _firstPoint = true;

        private IdValueText _selectedMode;
        private IdValueText _SelectedFrequency;
        private bool _IsVariableSpeedSelected;
        private bool _isNoRunSelected;
        private bool _IsDiscreteSpeedSelected;

        private PerformanceChartLine _speedChartLine;
        private PerformanceChartLine _torqueChartLine;
        private PerformanceChartLine _dutyCycleChartLine;

        private ObservableCollection<PerformanceChartData> _chartSource;

        private ObservableCollection<MonitorHint> _monitorHints;

        /// <summary>
        /// Backing fields for the tap check, blink and turn-off properties. The properties raise
        /// change notifications that the field assignments skip, so set the properties rather than
        /// the fields.
        /// </summary>
        public bool _IsTap1Checked;
        public bool _IsTap2Checked;
        public bool _IsTap3Checked;
        public bool _IsTap4Checked;
        public bool _IsTap5Checked;
        public bool _IsTap1BlinkingRed;
        public bool _IsTap2BlinkingRed;
        public bool _IsTap3BlinkingRed;
        public bool _IsTap4BlinkingRed;
        public bool _IsTap5BlinkingRed;
        public bool _IsTap1BlinkingGreen;
        public bool _IsTap2BlinkingGreen;
        public bool _IsTap3BlinkingGreen;
        public bool _IsTap4BlinkingGreen;
        public bool _IsTap5BlinkingGreen;
        public bool _IsTurnOffAllTapsChecked;
        /// <summary>
        /// Duty cycle in percent. TempDutyCycle writes through to it, and each reading handler
        /// stamps it onto the new snapshot.
        /// </summary>
        private float _dutyCycle;
        private float _tempDutyCycle;
        private bool _SpeedChartIsVisible = true;
        private bool _TorqueChartIsVisible = true;
        private bool _DutyCycleChartIsVisible = true;
        private bool _showStatisticsMax;
        private bool _showStatisticsAverage;
        private bool _showStatisticsLastRead;
        private bool _isGraphResumed;

        private double _speedHorizontalZoomRangeStart;
        private double _speedHorizontalZoomRangeEnd;

        private double _torqueHorizontalZoomRangeStart;
        private double _torqueHorizontalZoomRangeEnd;

        private double _dutyCycleHorizontalZoomRangeStart;
        private double _dutyCycleHorizontalZoomRangeEnd;

        private bool _isPowerOn;
        private bool _isMotorRunning;

        private string _rateText;

        private InteractionRequest<ChartExportOptionsNotification> _chartExportOptionsRequest;

        private bool _enableFileLogging;
        private string _fileLoggingStateMessage;
        private ObservableCollection<SampleRateItem> _sampleRates;
        private SampleRateItem _selectedSampleRate;

        private bool _explainLinkVisibility;
        private bool _explainIsChecked;

        private ICommand _SelectedModeChangedCommand;
        private Command _TurnOffAllTapsCommand;
        private Command _powerOnCommand;
        private Command _powerOffCommand;
        private Command _allStopCommand;
        private Command _readFromMotorCommand;
        private ICommand _openSettingsViewCommand;
        private ICommand _SpeedChartIsVisibleCommand;
        private ICommand _TorqueChartIsVisibleCommand;
        private ICommand _DutyCycleChartIsVisibleCommand;
        public ICommand _enableFileLoggingCommand;
        private Command _helpPerformanceCommand;
        private Command _helpMainCommand;
        private Command _StopTapCommand;
        private Command _applyDutyCycleCommand;
        private Command _startMonitorCommand;
        private Command _stopMonitorCommand;
        private Command _clearMonitorCommand;
        private Command _setTimeMarkMonitorCommand;

        #endregion

        #region Events

        /// <summary>
        /// Per-point file logging hook. It is wired to FileLoggingExecute in the constructor and
        /// invoked from the tick only while EnableFileLogging is true.
        /// </summary>
        private event Action<PerformanceChartData> LogChartPoint;

        #endregion 

        #region Constructors

        /// <summary>
        /// Stores the services, then builds the screen state in an order the later steps rely on.
        /// Metadata and mode flags come first, then the timer is created before the sample rate is
        /// chosen, and ChartSource exists before its change handler is attached.
        /// </summary>
        public DevUnitContentViewModel(IAppLogger logger, 
                                       ICommunicationService communicationService,
                                       IConfigurationBusinessLogic configurationBusinessLogic,
                                       INavigationService navigationService,
                                       IInteractivityService interactivityService,
                                       ICommManager commManager,
                                       ISharedVariablesService sharedVariableService,
                                       IApplicationSettingsServiceBase applicationSettingsService,
                                       IDevUnitDescriptor developmentUnitDescriptor,
                                       IMiscellaneous miscellaneous, 
                                       IUserMemoryService userMemoryService, 
                                       IHelpService helpService,
                                       IOutdoor460MotorProgramService motorProgramService,
                                       DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel)
            :base(communicationService, commManager, logger, sharedVariableService, interactivityService, applicationSettingsService)
        {
            // Product type this view serves. PowerOffCommand's guard and LoadedProgramInfo compare
            // against it.
            productType = ProductTypes.PWM;

            this.logger = logger;
            this.communicationService = communicationService;
            // The as cast yields null for any IConfigurationBusinessLogic that is not an
            // Outdoor460ConfigurationBusinessLogic. The metadata below is read through the
            // parameter itself, not through this field.
            this.configurationBusinessLogic = configurationBusinessLogic as Outdoor460ConfigurationBusinessLogic;
            this.navigationService = navigationService;
            this.interactivityService = interactivityService;
            this.commManager = commManager;
            this.sharedVariableService = sharedVariableService;
            this.applicationSettingsService = applicationSettingsService;
            this.developmentUnitDescriptor = developmentUnitDescriptor;
            this.miscellaneous = miscellaneous;
            this.userMemoryService = userMemoryService;
            this.helpService = helpService;
            this._developmentUnitAndAnalyzerSharedModel = developmentUnitAndAnalyzerSharedModel;
            this.motorProgramService = motorProgramService;
            // Settings and appearance changes published by other modules reach this screen through
            // these two subscriptions.
            this.communicationService.SubscribeToEvent<PerformanceMonitoringStatisticsChangedEvent, PerformanceMonitoringStatisticsChangedEventArgs>(this.ChangePerformanceMonitoringStatistics);
            this.communicationService.SubscribeToEvent<AppearanceChangedEvent, AppearanceChangedEventArgs>(this.ChangeAppearance);

            this._userMemory = MemoryMapHelper.CreateUserMemory();

            MetadataConfigurations = (Outdoor460MetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();

            // Drops the modes this screen does not offer, matching each by its Value text.
            MetadataConfigurations.Modes.Remove(MetadataConfigurations.Modes.Where(mode => mode.Value == "NoRun").FirstOrDefault());
            MetadataConfigurations.Modes.Remove(MetadataConfigurations.Modes.Where(mode => mode.Value == "Autoswitch").FirstOrDefault());
            MetadataConfigurations.Modes.Remove(MetadataConfigurations.Modes.Where(mode => mode.Value == "TSTAT").FirstOrDefault());
            MetadataConfigurations.Modes.Remove(MetadataConfigurations.Modes.Where(mode => mode.Value == "PWM_0_10V").FirstOrDefault());
            MetadataConfigurations.Modes.Remove(MetadataConfigurations.Modes.Where(mode => mode.Value == "Serial").FirstOrDefault());

            // Prefers the mode flagged Selected in the metadata and otherwise takes the first
            // remaining mode.
            SelectedMode = MetadataConfigurations.Modes.Where(mode => mode.Selected).FirstOrDefault();
            if (SelectedMode == null)
            {
                SelectedMode = MetadataConfigurations.Modes.ElementAtOrDefault(0);
            }

            SelectedFrequency = MetadataConfigurations.Frequencies.Where(frequency => frequency.Selected).FirstOrDefault();

            // Mode flags are derived from the chosen mode's Id. PWM means variable speed, and
            // anything other than PWM or NoRun is treated as discrete taps.
            IsVariableSpeedSelected = SelectedMode.Id == (int)OperatingMode.PWM;
            IsNoRunSelected = SelectedMode.Id == (int)OperatingMode.NoRun;
            IsDiscreteSpeedSelected = !IsVariableSpeedSelected && !IsNoRunSelected;

            // DispatcherTimer raises Tick on the dispatcher of the thread that created it, so
            // chart updates from the tick run on that thread.
            _speedTimer = new DispatcherTimer();
            _speedTimer.Tick += speedTimer_Tick;

            _lastMinute = -1;
            // Shows the statistics chosen in settings. ChangePerformanceMonitoringStatistics
            // redoes this whenever the settings change.
            SetPerformanceMonitoringStatisticsVisibility(this.applicationSettingsService.ValuesAndStatistics.PerformanceMonitorStatistics);
            DevelopmentUnitAndAnalyzerSharedModel.SerialNumber = _userMemory.SerialNumberAsBase36;

            PropertyChanged += DevelopmentUnitAndAnalyzerViewModel_PropertyChanged;
            // Reading ChartSource here creates the collection and adds the placeholder before the
            // handler is attached. That first placeholder is therefore not counted in
            // _chartSourceCount, unlike the one ResetMonitor adds later.
            ChartSource.CollectionChanged += ChartSource_CollectionChanged;

            LogChartPoint = new Action<PerformanceChartData>(this.FileLoggingExecute);

            // Wires the motor and unit events. Motor state changes refresh command availability,
            // and an aborted test powers off. Input-line reads update the tap blink states, and
            // RPM reads refresh the sample snapshot.
            this.sharedVariableService.ConnectedMotor.PropertyChanged += ConnectedMotor_PropertyChanged;
            this.developmentUnitDescriptor.DevUnitTestAborted += developmentUnitDescriptorBase_DevUnitTestAborted;
            this.developmentUnitDescriptor.CurrentValuesRead += developmentUnitDescriptorBase_CurrentValuesRead;
            this.developmentUnitDescriptor.RPMAndCFMValuesRead += DevelopmentUnitDescriptorBase_RPMAndCFMValuesRead;

            EnableFileLogging = false;
            FileLoggingStateMessage = Resources.Resources.EnableFileLoggingMessage;

            #region Save chart

            SaveChartCommand = new DelegateCommand<object>(OnSaveChartExecute);

            #endregion Save chart

            #region Sample Rate

            // The rate list is built before any selection is made. Choosing Medium runs the
            // SelectedSampleRate setter, which sets the timer interval, raises the rate-changed
            // flag and fills RateText.
            SampleRates = new ObservableCollection<SampleRateItem>();
            SampleRates.Add(new SampleRateItem(SampleRateOptions.Slow));
            SampleRates.Add(new SampleRateItem(SampleRateOptions.Medium));
            SampleRates.Add(new SampleRateItem(SampleRateOptions.Fast));
            SampleRates.Add(new SampleRateItem(SampleRateOptions.Running));
            SelectedSampleRate = SampleRates.First(item => item.Option == SampleRateOptions.Medium);
            // Sets the same interval the setter just set, taking the enum's numeric value as
            // milliseconds.
            _speedTimer.Interval = TimeSpan.FromMilliseconds((int)SelectedSampleRate.Option);
           
            #endregion Sample Rate

            // Buffer limits used by the tick's trimming step.
            _devUnitChartBufferLength = AppSettingsHelper.GetValue<int>("DevUnitChartBufferLength");
            _devUnitChartBufferAdjust = AppSettingsHelper.GetValue<int>("DevUnitChartBufferAdjust");

            _chartSourceCount = 0;

            // The explain link follows the on-screen help setting when appearance settings exist;
            // otherwise it keeps its default of false.
            if (applicationSettingsService.Appearance != null)
            {
                ExplainLinkVisibility = applicationSettingsService.Appearance.ShowOnScreenHelpMessage;

            }
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Builds a fresh snapshot from each reading. It takes the reading's time of day, the RPM
        /// as speed, the CFM value in the Torque slot, and the duty cycle the view currently holds.
        /// </summary>
        private void DevelopmentUnitDescriptorBase_RPMAndCFMValuesRead(object sender, DevUnitRpmAndCfmEventArgs e)
        {
            lock (this._motorLocker)
            {
                this._lastPointData = new PerformanceChartData()
                {
                    Time = e.ReadTime.TimeOfDay,
                    Speed = e.RPMValue,
                    Torque = e.CFMValue,
                    DutyCycle = _dutyCycle,
                };
            }
        }

        /// <summary>
        /// Keeps command states, running statistics and zoom in step with ChartSource. Each Add
        /// updates last read, max, count, sum and average for every series that has a value. A
        /// Reset raised by Clear matches no case and changes nothing.
        /// </summary>
        private void ChartSource_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ClearMonitorCommand.RaiseCanExecuteChanged();
            SetTimeMarkMonitorCommand.RaiseCanExecuteChanged();

            // Number of points that fit in one chart width. For example, a 60000 ms width with a
            // rate whose value is 500 gives 120 points; integer division drops any remainder.
            var chartBufferLength = applicationSettingsService.SystemSettings.DevUnitMaxChartWidthInMilliseconds / (int)SelectedSampleRate.Option;
            var horizontalZoomRange = 0d;

            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    _chartSourceCount++;
                    // Ratio of the points that fit in one width to the counted points. With 120
                    // fitting and 150 counted it is 0.8.
                    horizontalZoomRange = chartBufferLength / (double)_chartSourceCount;
                    var pointData = e.NewItems[0] as PerformanceChartData;
                    if (pointData.Speed != null)
                    {
                        SpeedChartLine.LastRead = pointData.Speed;
                        // Max compares against 0 while it is still unset. For example, a Max of
                        // 3100 and a new reading of 3050 keeps 3100.
                        SpeedChartLine.Max = SpeedChartLine.Max.GetValueOrDefault() < pointData.Speed ? pointData.Speed : SpeedChartLine.Max.GetValueOrDefault();
                        SpeedChartLine.Count += 1;
                        SpeedChartLine.Sum = SpeedChartLine.Sum + pointData.Speed;
                        // Average is the running Sum divided by Count, rounded to three places.
                        // Readings of 3000 and 3100 give 3050.
                        SpeedChartLine.Average = System.Math.Round((double)SpeedChartLine.Sum / SpeedChartLine.Count, 3);
                    }

                    if (pointData.Torque != null)
                    {
                        TorqueChartLine.LastRead = pointData.Torque;
                        TorqueChartLine.Max = TorqueChartLine.Max.GetValueOrDefault() < pointData.Torque ? pointData.Torque : TorqueChartLine.Max.GetValueOrDefault();
                        TorqueChartLine.Count += 1;
                        TorqueChartLine.Sum = TorqueChartLine.Sum + pointData.Torque;
                        TorqueChartLine.Average = System.Math.Round((double)TorqueChartLine.Sum / TorqueChartLine.Count, 3);
                    }

                    if (pointData.DutyCycle != null)
                    {
                        DutyCycleChartLine.LastRead = pointData.DutyCycle;
                        DutyCycleChartLine.Max = DutyCycleChartLine.Max.GetValueOrDefault() < pointData.DutyCycle ? pointData.DutyCycle : DutyCycleChartLine.Max.GetValueOrDefault();
                        DutyCycleChartLine.Count += 1;
                        DutyCycleChartLine.Sum = DutyCycleChartLine.Sum + pointData.DutyCycle;
                        DutyCycleChartLine.Average = System.Math.Round((double)DutyCycleChartLine.Sum / DutyCycleChartLine.Count, 3);
                    }

                    // On Add, zoom is recalculated only once the counted points exceed one chart
                    // width.
                    if (_chartSourceCount > chartBufferLength)
                    {
                        SpeedChartLine.CalculateHorizontalZoomRange(horizontalZoomRange, true);
                        TorqueChartLine.CalculateHorizontalZoomRange(horizontalZoomRange, true);
                        DutyCycleChartLine.CalculateHorizontalZoomRange(horizontalZoomRange, true);
                    }

                    break;
                // Every removal lowers the count and recalculates zoom with the new ratio.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    _chartSourceCount--;
                    horizontalZoomRange = chartBufferLength / (double)_chartSourceCount;

                    SpeedChartLine.CalculateHorizontalZoomRange(horizontalZoomRange, false);
                    TorqueChartLine.CalculateHorizontalZoomRange(horizontalZoomRange, false);
                    DutyCycleChartLine.CalculateHorizontalZoomRange(horizontalZoomRange, false);
                    break;
            }
        }

        /// <summary>
        /// Listens to this view model's own notifications to refresh derived state. Tap changes
        /// re-evaluate the turn-off and all-stop commands and raise the computed tap flags. A power
        /// change re-evaluates the power-dependent commands and copies the state into the shared
        /// model.
        /// </summary>
        private void DevelopmentUnitAndAnalyzerViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsTap1Checked" || e.PropertyName == "IsTap2Checked" || e.PropertyName == "IsTap3Checked" || e.PropertyName == "IsTap4Checked" || e.PropertyName == "IsTap5Checked" || e.PropertyName == "IsDiscreteSpeedSelected")
            {
                this.TurnOffAllTapsCommand.RaiseCanExecuteChanged();
                this.AllStopCommand.RaiseCanExecuteChanged();
                this.OnPropertyChanged("IsTurnOffAllTapsChecked");
                this.OnPropertyChanged("IsTap1TurnedOn");
                this.OnPropertyChanged("IsTap2TurnedOn");
                this.OnPropertyChanged("IsTap3TurnedOn");
                this.OnPropertyChanged("IsTap4TurnedOn");
                this.OnPropertyChanged("IsTap5TurnedOn");
            }
            else if (e.PropertyName == "IsPowerOn")
            {
                this.PowerOnCommand.RaiseCanExecuteChanged();
                this.PowerOffCommand.RaiseCanExecuteChanged();
                this.AllStopCommand.RaiseCanExecuteChanged();
                this.ApplyDutyCycleCommand.RaiseCanExecuteChanged();
                this.ReadFromMotorCommand.RaiseCanExecuteChanged();
                DevelopmentUnitAndAnalyzerSharedModel.IsPowerOn = IsPowerOn;
                this.OnPropertyChanged("IsTap1TurnedOn");
                this.OnPropertyChanged("IsTap2TurnedOn");
                this.OnPropertyChanged("IsTap3TurnedOn");
                this.OnPropertyChanged("IsTap4TurnedOn");
                this.OnPropertyChanged("IsTap5TurnedOn");
            }
        }

        public IdValueText SelectedMode
        {
            get
            {
                return _selectedMode;
            }
            set
            {
                SetProperty(ref _selectedMode, value);

            }
        }

        public IdValueText SelectedFrequency
        {
            get
            {
                return _SelectedFrequency;
            }
            set
            {
                SetProperty(ref _SelectedFrequency, value);
            }
        }

        public bool IsVariableSpeedSelected
        {
            get
            {
                return _IsVariableSpeedSelected;
            }
            set
            {
                SetProperty(ref _IsVariableSpeedSelected, value);
            }
        }

        public bool IsNoRunSelected
        {
            get
            {
                return _isNoRunSelected;
            }
            set
            {
                SetProperty(ref _isNoRunSelected, value);
            }
        }

        public bool IsDiscreteSpeedSelected
        {
            get
            {
                return _IsDiscreteSpeedSelected;
            }
            set
            {
                SetProperty(ref _IsDiscreteSpeedSelected, value);
            }
        }

        public PerformanceChartLine SpeedChartLine
        {
            get
            {
                return _speedChartLine ?? (_speedChartLine = new PerformanceChartLine());
            }
        }

        public PerformanceChartLine TorqueChartLine
        {
            get
            {
                return _torqueChartLine ?? (_torqueChartLine = new PerformanceChartLine());
            }
        }

        public PerformanceChartLine DutyCycleChartLine
        {
            get
            {
                return _dutyCycleChartLine ?? (_dutyCycleChartLine = new PerformanceChartLine());
            }
        }

        public ObservableCollection<PerformanceChartData> ChartSource
        {
            get
            {
                if (_chartSource == null)
                {
                    _chartSource = new ObservableCollection<PerformanceChartData>();
                    _chartSource.Add(_defaultPoint);
                }
                return _chartSource;
            }
        }

        public ObservableCollection<MonitorHint> MonitorHints
        {
            get { return _monitorHints ?? (_monitorHints = new ObservableCollection<MonitorHint>()); }
        }

        public bool IsTap1Checked
        {
            get { return _IsTap1Checked; }
            set { SetProperty(ref _IsTap1Checked, value); }
        }

        public bool IsTap2Checked
        {
            get { return _IsTap2Checked; }
            set { SetProperty(ref _IsTap2Checked, value); }
        }

        public bool IsTap3Checked
        {
            get { return _IsTap3Checked; }
            set { SetProperty(ref _IsTap3Checked, value); }
        }

        public bool IsTap4Checked
        {
            get { return _IsTap4Checked; }
            set { SetProperty(ref _IsTap4Checked, value); }
        }

        public bool IsTap5Checked
        {
            get { return _IsTap5Checked; }
            set { SetProperty(ref _IsTap5Checked, value); }
        }

        public bool IsTap1BlinkingRed
        {
            get { return _IsTap1BlinkingRed; }
            set { SetProperty(ref _IsTap1BlinkingRed, value); }
        }

        public bool IsTap2BlinkingRed
        {
            get { return _IsTap2BlinkingRed; }
            set { SetProperty(ref _IsTap2BlinkingRed, value); }
        }

        public bool IsTap3BlinkingRed
        {
            get { return _IsTap3BlinkingRed; }
            set { SetProperty(ref _IsTap3BlinkingRed, value); }
        }

        public bool IsTap4BlinkingRed
        {
            get { return _IsTap4BlinkingRed; }
            set { SetProperty(ref _IsTap4BlinkingRed, value); }
        }

        public bool IsTap5BlinkingRed
        {
            get { return _IsTap5BlinkingRed; }
            set { SetProperty(ref _IsTap5BlinkingRed, value); }
        }

        public bool IsTap1BlinkingGreen
        {
            get { return _IsTap1BlinkingGreen; }
            set { SetProperty(ref _IsTap1BlinkingGreen, value); }
        }

        public bool IsTap2BlinkingGreen
        {
            get { return _IsTap2BlinkingGreen; }
            set { SetProperty(ref _IsTap2BlinkingGreen, value); }
        }

        public bool IsTap3BlinkingGreen
        {
            get { return _IsTap3BlinkingGreen; }
            set { SetProperty(ref _IsTap3BlinkingGreen, value); }
        }

        public bool IsTap4BlinkingGreen
        {
            get { return _IsTap4BlinkingGreen; }
            set { SetProperty(ref _IsTap4BlinkingGreen, value); }
        }

        public bool IsTap5BlinkingGreen
        {
            get { return _IsTap5BlinkingGreen; }
            set { SetProperty(ref _IsTap5BlinkingGreen, value); }
        }

        /// <summary>
        /// A tap counts as turned on only while it is checked and test power is on. These getters
        /// have no setters, so the property-change handler raises their notifications.
        /// </summary>
        public bool IsTap1TurnedOn
        {
            get { return _IsTap1Checked && _isPowerOn; }
        }

        public bool IsTap2TurnedOn
        {
            get { return _IsTap2Checked && _isPowerOn; }
        }

        public bool IsTap3TurnedOn
        {
            get { return _IsTap3Checked && _isPowerOn; }
        }

        public bool IsTap4TurnedOn
        {
            get { return _IsTap4Checked && _isPowerOn; }
        }

        public bool IsTap5TurnedOn
        {
            get { return _IsTap5Checked && _isPowerOn; }
        }

        /// <summary>
        /// True only in discrete mode with at least one tap checked. TurnOffAllTapsCommand and
        /// AllStopCommand use it as their CanExecute.
        /// </summary>
        public bool IsTurnOffAllTapsChecked
        {
            get {return IsDiscreteSpeedSelected && (IsTap1Checked || IsTap2Checked || IsTap3Checked || IsTap4Checked || IsTap5Checked); }
            
        }

        public float DutyCycle
        {
            get { return _dutyCycle; }
            set { SetProperty(ref _dutyCycle, value); }
        }

        /// <summary>
        /// Writing TempDutyCycle updates DutyCycle at once. Readings that arrive after an edit
        /// therefore carry the new value even before ApplyDutyCycleCommand sends it to the unit.
        /// </summary>
        public float TempDutyCycle
        {
            get {return this._tempDutyCycle;}
            set
            {
                SetProperty(ref _tempDutyCycle, value);
                DutyCycle = this._tempDutyCycle;
            }
        }

        public bool SpeedChartIsVisible
        {
            get { return _SpeedChartIsVisible; }
            set { SetProperty(ref _SpeedChartIsVisible, value); }
        }

        public bool TorqueChartIsVisible
        {
            get { return _TorqueChartIsVisible; }
            set { SetProperty(ref _TorqueChartIsVisible, value); }
        }

        public bool DutyCycleChartIsVisible
        {
            get { return _DutyCycleChartIsVisible; }
            set { SetProperty(ref _DutyCycleChartIsVisible, value); }
        }


        public bool ShowStatisticsMax
        {
            get { return _showStatisticsMax; }
            set { SetProperty(ref _showStatisticsMax, value); }
        }

        public bool ShowStatisticsAverage
        {
            get { return _showStatisticsAverage; }
            set { SetProperty(ref _showStatisticsAverage, value); }
        }

        public bool ShowStatisticsLastRead
        {
            get { return _showStatisticsLastRead; }
            set { SetProperty(ref _showStatisticsLastRead, value); }
        }

        public double SpeedHorizontalZoomRangeStart
        {
            get { return _speedHorizontalZoomRangeStart; }
            set { SetProperty(ref _speedHorizontalZoomRangeStart, value); }
        }

        public double SpeedHorizontalZoomRangeEnd
        {
            get { return _speedHorizontalZoomRangeEnd; }
            set { SetProperty(ref _speedHorizontalZoomRangeEnd, value); }
        }

        public double TorqueHorizontalZoomRangeStart
        {
            get { return _torqueHorizontalZoomRangeStart; }
            set { SetProperty(ref _torqueHorizontalZoomRangeStart, value); }
        }

        public double TorqueHorizontalZoomRangeEnd
        {
            get { return _torqueHorizontalZoomRangeEnd; }
            set { SetProperty(ref _torqueHorizontalZoomRangeEnd, value); }
        }

        public double DutyCycleHorizontalZoomRangeStart
        {
            get { return _dutyCycleHorizontalZoomRangeStart; }
            set { SetProperty(ref _dutyCycleHorizontalZoomRangeStart, value); }
        }

        public double DutyCycleHorizontalZoomRangeEnd
        {
            get { return _dutyCycleHorizontalZoomRangeEnd; }
            set { SetProperty(ref _dutyCycleHorizontalZoomRangeEnd, value); }
        }

        public override bool IsPowerOn
        {
            get { return _isPowerOn; }
            set { SetProperty(ref _isPowerOn, value); }
        }

        public bool IsMotorRunning
        {
            get { return _isMotorRunning; }
            set { SetProperty(ref _isMotorRunning, value); }
        }

        public string RateText
        {
            get { return _rateText; }
            set { SetProperty(ref _rateText, value); }
        }

        public InteractionRequest<ChartExportOptionsNotification> ChartExportOptionsRequest
        {
            get { return _chartExportOptionsRequest ?? (_chartExportOptionsRequest = new InteractionRequest<ChartExportOptionsNotification>()); }
        }

        public bool EnableFileLogging
        {
            get { return _enableFileLogging; }
            set { SetProperty(ref _enableFileLogging, value); }
        }

        public string FileLoggingStateMessage
        {
            get { return _fileLoggingStateMessage; }
            set { SetProperty(ref _fileLoggingStateMessage, value); }
        }

        public string LoggingFileName { get; set; }

        public ObservableCollection<SampleRateItem> SampleRates
        {
            get { return _sampleRates; }
            set { SetProperty(ref _sampleRates, value); }
        }

        /// <summary>
        /// Changing the rate resizes the timer interval, asks the next tick for a RateChanged label
        /// and refreshes RateText. A null value is ignored, so clearing the selection keeps the
        /// current rate.
        /// </summary>
        public SampleRateItem SelectedSampleRate
        {
            get { return _selectedSampleRate; }
            set
            {
                if (value == null)
                    return;

                SetProperty(ref _selectedSampleRate, value);
                _speedTimer.Interval = TimeSpan.FromMilliseconds((int)value.Option);
                lock (_interactivityLocker)
                {
                    _isRateChanged = true;
                }
                SetRateText(value);
            }
        }

        public DevelopmentUnitAndAnalyzerSharedModel DevelopmentUnitAndAnalyzerSharedModel
        {
            get { return _developmentUnitAndAnalyzerSharedModel as DevelopmentUnitAndAnalyzerSharedModel; }
        }

        public Outdoor460MetadataConfiguration MetadataConfigurations { get; set; }

        public bool ExplainLinkVisibility
        {
            get { return _explainLinkVisibility; }
            set { SetProperty(ref _explainLinkVisibility, value); }
        }

        public bool ExplainIsChecked
        {
            get { return _explainIsChecked; }
            set { SetProperty(ref _explainIsChecked, value); }
        }

        #region Commands

        /// <summary>
        /// Applies the selected mode. It sets the labels and the mode flags. With power on, it
        /// marks the motor busy, stops the other kind of test and starts the new one, then
        /// refreshes the start-monitor command. In every case it publishes the mode and reruns
        /// program analysis.
        /// </summary>
        public ICommand SelectedModeChangedCommand
        {
            get
            {
                return _SelectedModeChangedCommand ?? (_SelectedModeChangedCommand = new Command(() =>
                {
                    // A null selection leaves everything unchanged.
                    if (SelectedMode == null)
                        return;

                    // Here only the Value PWM counts as variable speed and every other mode
                    // becomes discrete. The constructor, by contrast, tests the mode's Id.
                    DevelopmentUnitAndAnalyzerSharedModel.ShowLabels = SelectedMode.Value == "PWM";
                    IsVariableSpeedSelected = SelectedMode.Value == "PWM";
                    IsDiscreteSpeedSelected = !IsVariableSpeedSelected;
                    if (IsPowerOn)
                    {
                        sharedVariableService.ConnectedMotor.IsBusy = true;
                        if (IsVariableSpeedSelected)
                        {
                            // Clears all three input lines and stops the discrete test before
                            // starting the variable test with the current duty cycle.
                            this.developmentUnitDescriptor.InputLines[0] = 0;
                            this.developmentUnitDescriptor.InputLines[1] = 0;
                            this.developmentUnitDescriptor.InputLines[2] = 0;
                            this.commManager.StopDiscreteSpeedsTest(this.developmentUnitDescriptor);
                            // The float is cut to short before the byte conversion, so 45.7
                            // becomes 45. A value outside 0 to 255 would make Convert.ToByte throw
                            // OverflowException.
                            this.developmentUnitDescriptor.DutyCycle = Convert.ToByte((short)DutyCycle);
                            this.commManager.StartVariableSpeedTest(this.developmentUnitDescriptor, false);
                        }
                        else
                        {
                            // The duty cycle is zeroed before the variable test is stopped. The
                            // checked taps are then packed into the three input-line bytes, and
                            // the frequency byte is set.
                            this.developmentUnitDescriptor.DutyCycle = 0;
                            this.commManager.StopVariableSpeedTest(this.developmentUnitDescriptor);
                            var newStringTaps = GetDiscreteTestInputLinesValue();
                            this.developmentUnitDescriptor.InputLines[0] = Convert.ToByte((newStringTaps & 0xFF0000) >> 16);
                            this.developmentUnitDescriptor.InputLines[1] = Convert.ToByte((newStringTaps & 0xFF00) >> 8);
                            this.developmentUnitDescriptor.InputLines[2] = Convert.ToByte(newStringTaps & 0xFF);
                            // Needs a selected frequency whose Value converts to a byte.
                            this.developmentUnitDescriptor.SignalFrequency = Convert.ToByte(SelectedFrequency.Value);
                            this.commManager.StartDiscreteSpeedsTest(this.developmentUnitDescriptor, false);
                        }
                        // Re-evaluates StartMonitorCommand through the async UI helper.
                        this.miscellaneous.AsyncUIOperation((object e, OperationEventArgs p) => { this.StartMonitorCommand.RaiseCanExecuteChanged(); }, null, null, null).Start();
                    }
                    this.communicationService.PublishEvent<OperatingModeChangedEvent, OperatingModeChangedEventArgs>(new OperatingModeChangedEventArgs() { OperatingMode = SelectedMode.Value });
                    PerformProgramAnalysis();
                }));
            }
        }

        /// <summary>
        /// Unchecks every tap. Each setter raises a change that the property-change handler turns
        /// into command and tap-state refreshes. The command makes no hardware call itself.
        /// </summary>
        public Command TurnOffAllTapsCommand
        {
            get
            {
                return _TurnOffAllTapsCommand ?? (_TurnOffAllTapsCommand = new Command(() =>
                {
                    IsTap1Checked = false;
                    IsTap2Checked = false;
                    IsTap3Checked = false;
                    IsTap4Checked = false;
                    IsTap5Checked = false;
                }, () => IsTurnOffAllTapsChecked));
            }
        }

        /// <summary>
        /// Turns test power on and starts the test for the current mode. The published event, the
        /// power flag and the busy flag are all set before the start call. If the start reports
        /// failure, each is rolled back and an error is logged.
        /// </summary>
        public override Command PowerOnCommand
        {
            get
            {
                return _powerOnCommand ?? (_powerOnCommand = new Command(() =>
                {
                    // Stops before any event or hardware call when CheckConnectedMotorTypeChanged
                    // returns true.
                    if (CheckConnectedMotorTypeChanged())
                        return;

                    communicationService.PublishEvent<DevelopmentUnitAndAnalyzerPowerOnEvent, DevelopmentUnitAndAnalyzerPowerOnEventArgs>(new DevelopmentUnitAndAnalyzerPowerOnEventArgs() { IsPowerOn = true });
                    commManager.ExitTestMode();
                    // Because IsPowerOn is already true during the start call, input-line events
                    // raised meanwhile pass the power check in the input-line handler.
                    IsPowerOn = true;
                    sharedVariableService.ConnectedMotor.IsBusy = true;

                    // Variable speed sends only the duty cycle. Discrete mode packs the checked
                    // taps into the three input-line bytes and adds the signal frequency.
                    bool isTestStarted;
                    if (IsVariableSpeedSelected)
                    {
                        developmentUnitDescriptor.DutyCycle = Convert.ToByte((short)DutyCycle);
                        isTestStarted = commManager.StartVariableSpeedTest(developmentUnitDescriptor, false);
                    }
                    else
                    {
                        var newStringTaps = GetDiscreteTestInputLinesValue();
                        developmentUnitDescriptor.InputLines[0] = Convert.ToByte((newStringTaps & 0xFF0000) >> 16);
                        developmentUnitDescriptor.InputLines[1] = Convert.ToByte((newStringTaps & 0xFF00) >> 8);
                        developmentUnitDescriptor.InputLines[2] = Convert.ToByte(newStringTaps & 0xFF);
                        developmentUnitDescriptor.SignalFrequency = Convert.ToByte(SelectedFrequency.Value);
                        isTestStarted = commManager.StartDiscreteSpeedsTest(developmentUnitDescriptor, false);
                    }

                    // On success, monitoring becomes available, the analysis is redone for the
                    // running state and the power-on is logged.
                    if (isTestStarted)
                    {
                        miscellaneous.AsyncUIOperation((object e, OperationEventArgs p) => { StartMonitorCommand.RaiseCanExecuteChanged(); }, null, null, null).Start();
                        PerformProgramAnalysis();
                        logger.Info(LogTypes.Trace, Resources.Resources.LOGGING_MODULE_NAME, Resources.Resources.Msg_DevUnitAndAnalyzerPowerIsOn);
                        return;
                    }

                    // Failure path: clears the power flag, republishes the now-false state and
                    // releases the busy flag.
                    IsPowerOn = false;
                    communicationService.PublishEvent<DevelopmentUnitAndAnalyzerPowerOnEvent, DevelopmentUnitAndAnalyzerPowerOnEventArgs>(new DevelopmentUnitAndAnalyzerPowerOnEventArgs() { IsPowerOn = IsPowerOn });
                    sharedVariableService.ConnectedMotor.IsBusy = false;
                    logger.Log(LogTypes.Trace, DorsaTra.Utilities.Logging.LogLevels.Error, Resources.Resources.LOGGING_MODULE_NAME, Resources.Resources.Msg_DevUnitAndAnalyzerCouldNotStartTest, null);
                }, () => CommandcanExecute()));
            }
        }

        /// <summary>
        /// Turns test power off. Variable mode sends the duty cycle with the stop, and discrete
        /// mode zeroes the input lines first. It then stops sampling, clears the monitor and every
        /// blink flag, releases the busy flag and reruns the analysis. The command is enabled only
        /// while power is on and the connected motor type matches productType.
        /// </summary>
        public override Command PowerOffCommand
        {
            get
            {
                return _powerOffCommand ?? (_powerOffCommand = new Command(() =>
                {
                    if (!IsPowerOn)
                        return;

                    communicationService.PublishEvent<DevelopmentUnitAndAnalyzerPowerOnEvent, DevelopmentUnitAndAnalyzerPowerOnEventArgs>(new DevelopmentUnitAndAnalyzerPowerOnEventArgs() { IsPowerOn = false });
                    if (IsVariableSpeedSelected)
                    {
                        developmentUnitDescriptor.DutyCycle = Convert.ToByte((short)DutyCycle);
                        commManager.StopVariableSpeedTest(developmentUnitDescriptor);
                    }
                    else
                    {
                        developmentUnitDescriptor.InputLines[0] = 0;
                        developmentUnitDescriptor.InputLines[1] = 0;
                        developmentUnitDescriptor.InputLines[2] = 0;
                        commManager.StopDiscreteSpeedsTest(developmentUnitDescriptor);
                    }

                    IsPowerOn = false;
                    _speedTimer.Stop();
                    ResetMonitor();
                    IsTap1BlinkingRed = IsTap1BlinkingGreen = false;
                    IsTap2BlinkingRed = IsTap2BlinkingGreen = false;
                    IsTap3BlinkingRed = IsTap3BlinkingGreen = false;
                    IsTap4BlinkingRed = IsTap4BlinkingGreen = false;
                    IsTap5BlinkingRed = IsTap5BlinkingGreen = false;
                    sharedVariableService.ConnectedMotor.IsBusy = false;
                    PerformProgramAnalysis();
                    logger.Info(LogTypes.Trace, Resources.Resources.LOGGING_MODULE_NAME, Resources.Resources.Msg_DevUnitAndAnalyzerPowerIsOff);
                }, () => IsPowerOn && sharedVariableService.ConnectedMotor.MotorTypeIdentifier == (int)productType));
            }
        }

        /// <summary>
        /// Stops the motor without removing test power. CanExecute needs a connected motor type
        /// above 0 and IsTurnOffAllTapsChecked, which holds only in discrete mode with a tap
        /// checked. In that mode the taps are unchecked and the lines zeroed, and the unit is
        /// signalled only when power is on.
        /// </summary>
        public override Command AllStopCommand
        {
            get
            {
                return _allStopCommand ?? (_allStopCommand = new Command(() =>
                {
                    if (IsVariableSpeedSelected)
                    {
                        // Convert.ToByte(float) rounds to nearest with halves to even, so 45.7
                        // sends 46. The (short) cast used by power on would send 45.
                        developmentUnitDescriptor.DutyCycle = Convert.ToByte(DutyCycle);
                        commManager.StopVariableSpeedTest(developmentUnitDescriptor);
                    }
                    else
                    {
                        IsTap1Checked = false;
                        IsTap2Checked = false;
                        IsTap3Checked = false;
                        IsTap4Checked = false;
                        IsTap5Checked = false;
                        developmentUnitDescriptor.InputLines[0] = 0;
                        developmentUnitDescriptor.InputLines[1] = 0;
                        developmentUnitDescriptor.InputLines[2] = 0;
                        if (IsPowerOn)
                        {
                            developmentUnitDescriptor.TriggerInputLinesChanged(this, null);
                        }
                    }
                    PerformProgramAnalysis();
                }, () => sharedVariableService.ConnectedMotor.MotorTypeIdentifier > 0 && IsTurnOffAllTapsChecked));
            }
        }

        /// <summary>
        /// The read runs on a worker task; the command's availability comes from CommandcanExecute.
        /// </summary>
        public override Command ReadFromMotorCommand
        {
            get
            {
                return _readFromMotorCommand ?? (_readFromMotorCommand = new Command(ReadFromMotorCommandExecute, ReadFromMotorCommandCanExecute));
            }
        }

        public ICommand OpenSettingsViewCommand
        {
            get
            {
                return _openSettingsViewCommand ?? (_openSettingsViewCommand = new Command(() =>
                {
                    communicationService.PublishEvent<OpenSettingsViewEvent, OpenSettingsViewEventArgs>(new OpenSettingsViewEventArgs(SettingSection.ValuesAndStatistics));
                }, () => true));
            }
            set { _openSettingsViewCommand = value; }
        }

        public ICommand SpeedChartIsVisibleCommand
        {
            get
            {
                return _SpeedChartIsVisibleCommand ?? (_SpeedChartIsVisibleCommand = new Command(() =>
                {
                    SpeedChartIsVisible = !SpeedChartIsVisible;
                }, () => true));
            }
        }

        public ICommand TorqueChartIsVisibleCommand
        {
            get
            {
                return _TorqueChartIsVisibleCommand ?? (_TorqueChartIsVisibleCommand = new Command(() =>
                {
                    TorqueChartIsVisible = !TorqueChartIsVisible;
                }, () => true));
            }
        }

        public ICommand DutyCycleChartIsVisibleCommand
        {
            get
            {
                return _DutyCycleChartIsVisibleCommand ?? (_DutyCycleChartIsVisibleCommand = new Command(() =>
                {
                    DutyCycleChartIsVisible = !DutyCycleChartIsVisible;
                }, () => true));
            }
        }

        public ICommand EnableFileLoggingCommand
        {
            get { return _enableFileLoggingCommand ?? (_enableFileLoggingCommand = new Command(OnEnableFileLoggingExecute)); }
            set { _enableFileLoggingCommand = value; }
        }

        public Command HelpPerformanceCommand
        {
            get { return _helpPerformanceCommand ?? (_helpPerformanceCommand = new Command(HelpPerformanceCommandExecute)); }
            set { _helpPerformanceCommand = value; }
        }

        public override Command HelpMainCommand
        {
            get { return _helpMainCommand ?? (_helpMainCommand = new Command(HelpMainCommandExecute)); }
            set { _helpMainCommand = value; }
        }

        /// <summary>
        /// With power on, re-sends the current state instead of zeroing it. Variable mode stops the
        /// variable test with the duty cycle, and discrete mode repacks the checked taps and
        /// signals the line change. The command is always enabled and does nothing while power is
        /// off.
        /// </summary>
        public Command StopTapCommand
        {
            get
            {
                return _StopTapCommand ?? (_StopTapCommand = new Command(() =>
                {
                    if (!IsPowerOn)
                        return;

                    if (IsVariableSpeedSelected)
                    {
                        developmentUnitDescriptor.DutyCycle = Convert.ToByte(DutyCycle);
                        commManager.StopVariableSpeedTest(developmentUnitDescriptor);
                    }
                    else
                    {
                        var newStringTaps = GetDiscreteTestInputLinesValue();
                        developmentUnitDescriptor.InputLines[0] = Convert.ToByte((newStringTaps & 0xFF0000) >> 16);
                        developmentUnitDescriptor.InputLines[1] = Convert.ToByte((newStringTaps & 0xFF00) >> 8);
                        developmentUnitDescriptor.InputLines[2] = Convert.ToByte(newStringTaps & 0xFF);
                        developmentUnitDescriptor.TriggerInputLinesChanged(this, null);
                    }
                    PerformProgramAnalysis();
                }, () => true));
            }
        }

        /// <summary>
        /// Commits the edited duty cycle to the unit and signals the change. It is enabled only
        /// with a connected motor and power on.
        /// </summary>
        public Command ApplyDutyCycleCommand
        {
            get
            {
                return _applyDutyCycleCommand ?? (_applyDutyCycleCommand = new Command(() =>
                {
                    DutyCycle = TempDutyCycle;
                    // Convert.ToByte rounds the float to the nearest whole value; values outside 0
                    // to 255 throw.
                    developmentUnitDescriptor.DutyCycle = Convert.ToByte(DutyCycle);
                    developmentUnitDescriptor.TriggerDutyCycleChanged(this, null);
                    PerformProgramAnalysis();
                }, () => sharedVariableService.ConnectedMotor.MotorTypeIdentifier > 0 && IsPowerOn));
            }
        }

        public DelegateCommand<object> SaveChartCommand { get; private set; }

        #endregion Commands

        #region Monitor

        /// <summary>
        /// Starts or resumes sampling. With _lastMinute at -1 a new run starts and its clock is set
        /// to now; otherwise the run resumes and the next tick adds a start/stop label. The command
        /// is enabled while power is on and the timer is idle.
        /// </summary>
        public Command StartMonitorCommand
        {
            get
            {
                return _startMonitorCommand ?? (_startMonitorCommand = new Command(() =>
                {
                    lock (_interactivityLocker)
                    {
                        if (_lastMinute == -1)
                        {
                            _startMonitorTime = DateTime.Now.TimeOfDay;
                            _isGraphResumed = false;
                        }
                        else
                        {
                            _isGraphResumed = true;
                        }
                    }

                    if (!_speedTimer.IsEnabled)
                    {
                        _speedTimer.Start();
                    }

                    // Both monitor commands depend on IsEnabled, so both are re-evaluated after
                    // the timer state changes.
                    StopMonitorCommand.RaiseCanExecuteChanged();
                    StartMonitorCommand.RaiseCanExecuteChanged();
                }, () => IsPowerOn && !_speedTimer.IsEnabled));
            }
        }

        /// <summary>
        /// Pauses sampling and marks the last point with a start/stop label. DateTime.Now minus the
        /// start time of day gives today's date plus the elapsed time. A start at 10:15:20 and a
        /// stop at 10:17:05 therefore label 01:45.
        /// </summary>
        public Command StopMonitorCommand
        {
            get
            {
                return _stopMonitorCommand ?? (_stopMonitorCommand = new Command(() =>
                {
                    _speedTimer.Stop();
                    var lastPoint = ChartSource.LastOrDefault();
                    if (lastPoint != null)
                    {
                        MonitorHints.Add(
                            new MonitorHint()
                            {
                                ChartLabelType = ChartLabelType.StartStop,
                                PerformanceChartData = lastPoint,
                                LabelValue = DateTime.Now.Subtract(_startMonitorTime).ToString("mm\\:ss")
                            });
                    }

                    StartMonitorCommand.RaiseCanExecuteChanged();
                    StopMonitorCommand.RaiseCanExecuteChanged();
                }, () => _speedTimer.IsEnabled));
            }
        }

        /// <summary>
        /// Wipes points, labels and statistics, then restarts the run clock at the current time.
        /// The command is enabled once any point beyond the placeholder exists.
        /// </summary>
        public Command ClearMonitorCommand
        {
            get
            {
                return _clearMonitorCommand ?? (_clearMonitorCommand = new Command(() =>
                {
                    ResetMonitor();
                    lock (_interactivityLocker)
                    {
                        _startMonitorTime = DateTime.Now.TimeOfDay;
                    }
                }, () => ChartSource.Count > 1));
            }
        }

        /// <summary>
        /// Only raises the marker flag; the next tick attaches a Mark label to the point it adds.
        /// Nothing happens while power is off.
        /// </summary>
        public Command SetTimeMarkMonitorCommand
        {
            get
            {
                return _setTimeMarkMonitorCommand ?? (_setTimeMarkMonitorCommand = new Command(() =>
                {
                    if (IsPowerOn)
                    {
                        lock (_interactivityLocker)
                        {
                            _isMarker = true;
                        }
                    }
                }, () => ChartSource.Count > 1));
            }
        }

        #endregion Monitor

        #region Helpers

        /// <summary>
        /// Copies the latest reading into the chart and trims the chart. It then drops the
        /// placeholder, adds any pending labels, logs the point and retunes the interval. It runs
        /// on the timer's dispatcher, so the chart collections change on that thread.
        /// </summary>
        private void speedTimer_Tick(object sender, EventArgs e)
        {
            // Nothing is plotted until the first reading has arrived.
            if (_lastPointData == null)
                return;

            // The point is stamped with the tick time, not the reading time. If no new reading
            // arrives, the same values repeat at fresh times.
            var startExecutionTime = DateTime.Now.TimeOfDay;

            PerformanceChartData newPoint;

            lock (_motorLocker)
            {
                newPoint = new PerformanceChartData()
                {
                    Speed = _lastPointData.Speed,
                    Torque = _lastPointData.Torque,
                    DutyCycle = _lastPointData.DutyCycle,
                    Time = startExecutionTime
                };
            }

            // Add raises CollectionChanged synchronously, so the count and statistics are already
            // updated when the trim check reads _chartSourceCount.
            ChartSource.Add(newPoint);

            // Removes up to _devUnitChartBufferAdjust of the oldest items, each taken from index 0.
            // Each removal lowers the counter through the change handler, and the loop also stops
            // once the counter no longer exceeds the loop index.
            if (_chartSourceCount > _devUnitChartBufferLength)
            {
                for (var i = 0; i < _devUnitChartBufferAdjust && _chartSourceCount > i; i++)
                {
                    ChartSource.RemoveAt(0);
                }
            }

            // On the first tick after a reset, index 0 is still the placeholder, so it is removed
            // once real data exists.
            if (_firstPoint)
            {
                ChartSource.RemoveAt(0);
                _firstPoint = false;
            }

            lock (_interactivityLocker)
            {
                // Elapsed monitoring time. Labels show it as minutes and seconds, so 75 seconds
                // appears as 01:15.
                var timeInMonitoring = newPoint.Time.Subtract(_startMonitorTime);

                // Each flag yields at most one label per tick and is cleared once used. Several
                // marker clicks between two ticks therefore produce a single Mark.
                if (_isMarker)
                {
                    MonitorHints.Add(
                        new MonitorHint()
                        {
                            PerformanceChartData = newPoint,
                            ChartLabelType = ChartLabelType.Mark,
                            LabelValue = timeInMonitoring.ToString("mm\\:ss"),
                        });
                    _isMarker = false;
                }

                if (_isRateChanged)
                {
                    MonitorHints.Add(
                        new MonitorHint()
                        {
                            PerformanceChartData = newPoint,
                            ChartLabelType = ChartLabelType.RateChanged,
                            LabelValue = timeInMonitoring.ToString("mm\\:ss"),
                        });
                    _isRateChanged = false;
                }

                // Set by StartMonitorCommand on resume, so the first point after a pause carries a
                // start/stop label.
                if (_isGraphResumed)
                {
                    MonitorHints.Add(
                        new MonitorHint()
                        {
                            PerformanceChartData = newPoint,
                            ChartLabelType = ChartLabelType.StartStop,
                            LabelValue = timeInMonitoring.ToString("mm\\:ss"),
                        });
                    _isGraphResumed = false;
                }

                // A Minute label is added whenever the elapsed Minutes component changes,
                // including on the first tick of a run. TimeSpan.Minutes runs from 0 to 59, so
                // labels keep coming past the first hour.
                if (_lastMinute != timeInMonitoring.Minutes)
                {
                    MonitorHints.Add(
                        new MonitorHint()
                        {
                            PerformanceChartData = newPoint,
                            ChartLabelType = ChartLabelType.Minute,
                            LabelValue = timeInMonitoring.ToString("mm\\:ss")
                        });
                    _lastMinute = timeInMonitoring.Minutes;
                }
            }

            // Logging runs after the labels are added, so a Mark added on this tick is found by
            // FileLoggingExecute and written into the mark column.
            if(EnableFileLogging)
            {
                LogChartPoint?.Invoke(newPoint);
            }

            // Subtracts this tick's own run time from the nominal rate so ticks stay close to it.
            // A 500 ms rate and 30 ms of work give 470 ms. If the work took the whole period, the
            // previous interval stays.
            var t = DateTime.Now.TimeOfDay - startExecutionTime;
            var newInterval = (int)_selectedSampleRate.Option - t.TotalMilliseconds;

            if (newInterval > 0)
            {
                _speedTimer.Interval = TimeSpan.FromMilliseconds(newInterval);
            }
        }

        /// <summary>
        /// Appends one point to the log file chosen in OnEnableFileLoggingExecute, reopening the
        /// file for each line. A missing file turns logging off rather than being created. IO
        /// errors go to the trace log and other failures to the file log, and neither is rethrown
        /// to the tick.
        /// </summary>
        private void FileLoggingExecute(PerformanceChartData lastPoint)
        {
            try
            {
                if (!File.Exists(LoggingFileName))
                {
                    EnableFileLogging = false;
                    return;
                }

                // Writes four-decimal fields: time of day in seconds, speed, torque and duty
                // cycle, for example 36015.2500,1200.0000,3.5000,40.0000.
                var line = ParsePerformanceChartData(lastPoint, ",", "F4");

                // Add mark to log
                line += ",";
                // A mark is matched by exact time against the Mark labels. When one is found, its
                // time in seconds fills the last column; otherwise the column stays empty.
                var mark = MonitorHints.FirstOrDefault(item => item.ChartLabelType == ChartLabelType.Mark && item.PerformanceChartData.Time == lastPoint.Time);
                if (mark != null)
                {
                    line += mark.PerformanceChartData.Time.TotalSeconds.ToString("F4");
                }

                var streamWriter = new StreamWriter(LoggingFileName, true);
                streamWriter.WriteLine(line);
                streamWriter.Close();
            }
            catch (IOException exception)
            {
                logger.Log(LogTypes.Trace, DorsaTra.Utilities.Logging.LogLevels.Error, Resources.Resources.LOGGING_MODULE_NAME, exception.Message, exception);
            }
            catch (Exception exception)
            {
                logger.Log(LogTypes.File, DorsaTra.Utilities.Logging.LogLevels.Error, Resources.Resources.LOGGING_MODULE_NAME, exception.Message, exception);
            }
        }

        /// <summary>
        /// Builds the rate banner from the rate's Name, its value in ms and the configured chart
        /// width. A rate named Medium with value 500 and a 60000 ms width gives Medium - Sample
        /// rate: 500 ms; Grid width: 60000 ms.
        /// </summary>
        private void SetRateText(SampleRateItem sampleRateItem)
        {
            this.RateText = string.Format(
                "{0} - Sample rate: {1} ms; Grid width: {2} ms"
                , sampleRateItem.Name
                , (int) sampleRateItem.Option
                , applicationSettingsService.SystemSettings.DevUnitMaxChartWidthInMilliseconds);
        }

        /// <summary>
        /// Straight line through the off point (off duty cycle, off demand) and full demand at 100
        /// %. With off at 10 % and 300 RPM and full at 1200 RPM, a = 900 / 90 = 10 and b = 300 -
        /// 100 = 200. So 20 % gives 400 RPM, rounded to DemandPrecision places.
        /// </summary>
        private double TargetDemandAtDutyCycle(double dutyCycle)
        {
            var a = (this._vspdFullDemand - this._vspdOffDemand)/(MaxDutyCycle - this._vspdOffDC);
            var b = this._vspdOffDemand - a*this._vspdOffDC;
            var calcDemand = a*dutyCycle + b;
            return System.Math.Round(calcDemand, this.DemandPrecision);
        }

        /// <summary>
        /// Refreshes the user memory from the current configuration model, then builds the analysis
        /// text and prepares the shared graph. With power off it gives a fixed message, empty axes
        /// for the mode and a single origin point. With power on it delegates to the variable-speed
        /// or the discrete analysis.
        /// </summary>
        protected override string PerformAnalysis()
        {
            // Keeps the previous _userMemory when the service returns null or another type.
            var newUserMemory = userMemoryService.GetUserMemory(DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel) as UserMemoryOutdoor460;

            if (newUserMemory != null)
            {
                this._userMemory = newUserMemory;
            }

            var message = new StringBuilder();

            if (!IsPowerOn)
            {
                message.AppendLine("Power is OFF");
                DevelopmentUnitAndAnalyzerSharedModel.ProgramAnalysisGraphSource.Clear();

                if (IsVariableSpeedSelected)
                {
                    DevelopmentUnitAndAnalyzerSharedModel.GraphMinHorizontalAxis = 0;
                    DevelopmentUnitAndAnalyzerSharedModel.GraphMaxHorizontalAxis = 100;
                    DevelopmentUnitAndAnalyzerSharedModel.GraphMinVerticalAxis = 0;
                    DevelopmentUnitAndAnalyzerSharedModel.GraphMaxVerticalAxis = 0;
                    DevelopmentUnitAndAnalyzerSharedModel.GraphHorizontalAxisTitle = "Duty Cycle";
                    DevelopmentUnitAndAnalyzerSharedModel.GraphVerticalAxisTitle = "Speed (RPM)";
                }
                else
                {
                    // Discrete axes run from 0 to 18 seconds across and from 0 up to the Max of
                    // the horsepower entry whose Value matches the configured HP, ignoring case.
                    // First throws InvalidOperationException when no entry matches. Without a
                    // configuration model the top stays 0.
                    double maxDemand = 0;
                    if (DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel != null)
                    {
                        maxDemand = MetadataConfigurations.Horsepowers.First(
                            hp =>
                            string.Equals(hp.Value,
                                DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.HP.ToString(),
                                StringComparison
                                    .CurrentCultureIgnoreCase)).Max;
                    }
                    
                    DevelopmentUnitAndAnalyzerSharedModel.GraphMinHorizontalAxis = 0;
                    DevelopmentUnitAndAnalyzerSharedModel.GraphMaxHorizontalAxis = 18;
                    DevelopmentUnitAndAnalyzerSharedModel.GraphMinVerticalAxis = 0;
                    DevelopmentUnitAndAnalyzerSharedModel.GraphMaxVerticalAxis = (int)maxDemand;
                    DevelopmentUnitAndAnalyzerSharedModel.GraphHorizontalAxisTitle = "Time (Secs)";
                    DevelopmentUnitAndAnalyzerSharedModel.GraphVerticalAxisTitle = "Demand (oz-ft)";
                }
                DevelopmentUnitAndAnalyzerSharedModel.MonitorHints.Clear();
                DevelopmentUnitAndAnalyzerSharedModel.VerticalAxixValue = 0;
                DevelopmentUnitAndAnalyzerSharedModel.ProgramAnalysisGraphSource.Add(new ProgramAnalysisChartData
                    {
                        DutyCycle = 0,
                        RPM = 0
                    });
            }
            else
            {
                message.AppendLine(IsVariableSpeedSelected
                    ? PerformVSpdAnalysis()
                    : PerformTStatAnalysis());
            }

            // The sub-analyses end with AppendLine and are added with AppendLine again, so
            // trailing CR and LF characters are trimmed from the result.
            return message.ToString().TrimEnd('\n', '\r');
        }

        /// <summary>
        /// Builds the variable-speed text and graph from the user memory. The off and on points
        /// come from the PWM turn-off and turn-on points as percentages. The demands come from the
        /// full and off PWM demand levels converted to RPM. Without user memory all of these are 0.
        /// The graph is a straight line from 0 to the full-demand RPM, with a marker at the current
        /// duty cycle.
        /// </summary>
        private string PerformVSpdAnalysis()
        {
            this._vspdOffDC = this._userMemory != null ? ValueAsPct(this._userMemory.PwmTurnOffPoint) : 0d;
            var pwmOnDutyCycle = this._userMemory != null ? ValueAsPct(this._userMemory.PwmTurnOnPoint) : 0d;

            // IsMotorRunning has hysteresis: below the off point it turns false, and at or above
            // the on point it turns true. In between it keeps its last value, so with off at 10 %
            // and on at 15 %, 12 % leaves it unchanged.
            if (DutyCycle < this._vspdOffDC)
            {
                IsMotorRunning = false;
            }
            else if (DutyCycle >= pwmOnDutyCycle)
            {
                IsMotorRunning = true;
            }

            var eSpeedDemand = this._userMemory != null ? this._userMemory.PwmDemand(PWMDemandLevel.Full) : 0;
            this._vspdFullDemand = this._userMemory != null ? System.Math.Round((double)this._userMemory.SpeedInRpm(eSpeedDemand), DemandPrecision) : 0d;
            
            eSpeedDemand =  this._userMemory != null ? this._userMemory.PwmDemand(PWMDemandLevel.Off) : 0;
            this._vspdOffDemand = this._userMemory != null ? System.Math.Round((double)this._userMemory.SpeedInRpm(eSpeedDemand), DemandPrecision) : 0d;

            var onPointDemand = this.TargetDemandAtDutyCycle(pwmOnDutyCycle);

            // Target RPM scales full demand by duty cycle alone, so 1200 RPM at 40 % gives 480.
            var _vspdDemand = _vspdFullDemand * DutyCycle / MaxDutyCycle;

            var variableText = new StringBuilder();

            variableText.AppendLine(IsVariableSpeedSelected ? "Variable Speed Mode" : "Discrete Speed Mode");
            // This line follows power and a non-zero duty cycle, not the hysteresis above.
            variableText.AppendLine(_isPowerOn && _dutyCycle > 0 ? "Motor Running" : "Motor Stopped");
            variableText.AppendLine(string.Format("Target Demand: {0:F0} RPM at {1:F1}% Duty Cycle", _vspdDemand, _dutyCycle));
            variableText.AppendLine(string.Format("Off Point: {0:F0} RPM at {1:F1}% Duty Cycle", _vspdOffDemand, _vspdOffDC));
            variableText.AppendLine(string.Format("On Point: {0:F0} RPM at {1:F1}% Duty Cycle", onPointDemand, pwmOnDutyCycle));
            variableText.AppendLine(string.Format("Full On Demand: {0:F0} RPM", _vspdFullDemand));

            DevelopmentUnitAndAnalyzerSharedModel.GraphMinHorizontalAxis = 0;
            DevelopmentUnitAndAnalyzerSharedModel.GraphMaxHorizontalAxis = 100;
            DevelopmentUnitAndAnalyzerSharedModel.GraphMinVerticalAxis = 0;
            DevelopmentUnitAndAnalyzerSharedModel.GraphMaxVerticalAxis = (int)_vspdFullDemand;
            DevelopmentUnitAndAnalyzerSharedModel.GraphHorizontalAxisTitle = "Duty Cycle";
            DevelopmentUnitAndAnalyzerSharedModel.GraphVerticalAxisTitle = "Speed (RPM)";

            // The graph collections are changed inside Application.Current.Dispatcher.Invoke,
            // which runs synchronously on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.DevelopmentUnitAndAnalyzerSharedModel.ProgramAnalysisGraphSource.Clear();

                var currentRpm = 0d;

                // Adds eleven points at 0, 10, and so on up to 100 %. Since full / 10 * dc / 10
                // equals full * dc / 100, with 1200 RPM the 50 % point is 600.
                for (var currentDutycycle = 0d; currentDutycycle <= MaxDutyCycle; currentDutycycle += 10)
                {
                    currentRpm = (_vspdFullDemand / 10d * currentDutycycle) / 10;
                    this.DevelopmentUnitAndAnalyzerSharedModel.ProgramAnalysisGraphSource.Add(new ProgramAnalysisChartData
                    {
                        DutyCycle = currentDutycycle,
                        RPM = currentRpm
                    });
                }
            
                this.DevelopmentUnitAndAnalyzerSharedModel.MonitorHints.Clear();
            
                this.DevelopmentUnitAndAnalyzerSharedModel.VerticalAxixValue = 0;
                // The marker and the vertical value are set only for a positive duty cycle; at 0
                // they stay cleared.
                if (DutyCycle > 0)
                {
                    this.DevelopmentUnitAndAnalyzerSharedModel.MonitorHints.Add(new ProgramAnalysisChartData()
                                                                          {
                                                                              DutyCycle = DutyCycle,
                                                                              RPM = _vspdDemand
                                                                          });
                    DevelopmentUnitAndAnalyzerSharedModel.VerticalAxixValue = _vspdDemand;
                }
            });

            return variableText.ToString();
        }

        /// <summary>
        /// Builds the discrete-mode text and a demand-over-time graph. The highest checked tap
        /// chooses the tap to analyse; with device power detect input, tap 5 maps to Tap4 and tap 3
        /// maps to Tap2. The text lists the checked taps, the source tap, target demand, slew times
        /// and off delay.
        /// </summary>
        private string PerformTStatAnalysis()
        {
            var tStatText = new StringBuilder();
            tStatText.AppendLine("Discrete Mode");

            double maxDemand = 0;
            if (DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel != null)
            {
                maxDemand = MetadataConfigurations.Horsepowers.First(
                    hp =>
                    hp.Value.ToLower() ==
                    DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.HP.ToString().ToLower())
                                             .Max;
            }


            this.DevelopmentUnitAndAnalyzerSharedModel.ProgramAnalysisGraphSource.Clear();
            DevelopmentUnitAndAnalyzerSharedModel.GraphMinHorizontalAxis = 0;
            DevelopmentUnitAndAnalyzerSharedModel.GraphMaxHorizontalAxis = 18;
            DevelopmentUnitAndAnalyzerSharedModel.GraphMinVerticalAxis = 0;
            DevelopmentUnitAndAnalyzerSharedModel.GraphMaxVerticalAxis = (int)maxDemand;
            DevelopmentUnitAndAnalyzerSharedModel.GraphHorizontalAxisTitle = "Time (Secs)";
            DevelopmentUnitAndAnalyzerSharedModel.GraphVerticalAxisTitle = "Demand (oz-ft)";
            this.DevelopmentUnitAndAnalyzerSharedModel.ProgramAnalysisGraphSource.Add(new ProgramAnalysisChartData
                {
                    DutyCycle = 0,
                    RPM = 0
                });

            // activeTap stays -1 when no tap is checked. tap1 names the tap whose slew settings
            // are read and starts as Tap1.
            var activeTap = -1;
            MotorTap tap1 = MotorTap.Tap1;

            if (IsTap5Checked)
            {
                if (DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel != null && DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.InputType == ControlVoltage.DevicePowerDetect)
                {
                    activeTap = (int)MotorTap.Tap4;
                    tap1 = MotorTap.Tap4;
                }
                else
                {
                    activeTap = (int)MotorTap.Tap5;
                    tap1 = MotorTap.Tap5;
                }
            }
            else if (IsTap4Checked)
            {
                activeTap = (int)MotorTap.Tap4;
                tap1 = MotorTap.Tap4;
            }
            else if (IsTap3Checked)
            {
                if (DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel != null && DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.InputType == ControlVoltage.DevicePowerDetect)
                {
                    activeTap = (int)MotorTap.Tap2;
                    tap1 = MotorTap.Tap2;
                }
                else
                {
                    activeTap = (int)MotorTap.Tap3;
                    tap1 = MotorTap.Tap3;
                }
            }
            else if (IsTap2Checked)
            {
                activeTap = (int)MotorTap.Tap2;
                tap1 = MotorTap.Tap2;
            }
            else if (IsTap1Checked)
            {
                activeTap = (int)MotorTap.Tap1;
                tap1 = MotorTap.Tap1;
            }
            else
            {
                activeTap = -1;
            }

            // Without an active tap, the text stops after Motor Stopped and the graph keeps the
            // single origin point added above.
            if (activeTap >= 1 && activeTap <= 5)
            {
                IsMotorRunning = true;
                tStatText.AppendLine("Motor Running");
            }
            else
            {
                IsMotorRunning = false;
                tStatText.AppendLine("Motor Stopped");
                return tStatText.ToString();
            }

            bool aTap = false;
            // Lists every checked tap in ascending order, or None.
            tStatText.Append("Activated Taps:");
            if (IsTap1Checked)
            {
                tStatText.Append(" Tap1");
                aTap = true;
            }

            if (IsTap2Checked)
            {
                tStatText.Append(" Tap2");
                aTap = true;
            }

            if (IsTap3Checked)
            {
                tStatText.Append(" Tap3");
                aTap = true;
            }

            if (IsTap4Checked)
            {
                tStatText.Append(" Tap4");
                aTap = true;
            }

            if (IsTap5Checked)
            {
                tStatText.Append(" Tap5");
                aTap = true;
            }

            if (!aTap)
            {
                tStatText.Append(" None");
            }

            tStatText.AppendLine();
            // For taps 5, 4 and 3 this names the checked tap, even when device power detect maps
            // it to another tap. For taps 2 and 1 it prints activeTap's number.
            if (activeTap >= 1 && activeTap <= 5)
            {
                if (IsTap5Checked)
                {
                    tStatText.AppendFormat("Source Tap: Tap{0}", 5);
                }
                else if (IsTap4Checked)
                {
                    tStatText.AppendFormat("Source Tap: Tap{0}", 4);
                }
                else if (IsTap3Checked)
                {
                    tStatText.AppendFormat("Source Tap: Tap{0}", 3);
                }
                else
                {
                    tStatText.AppendFormat("Source Tap: Tap{0}", activeTap);
                }
                tStatText.AppendLine();
            }

            // Slew times come from the user memory for the mapped tap and are converted by
            // GetSlewTime. Without user memory both are 0.
            var _tstatSlewOff = this._userMemory != null ? this.GetSlewTime(_userMemory.SlewOff(tap1)) : 0f;
            var _tstatSlewOn = this._userMemory != null ? this.GetSlewTime(_userMemory.SlewOn(tap1)) : 0f;

            double targetDemand = 0;
            double offDelay = 0;
            // Target demand and off delay come from the configuration model's tap list, at the
            // index of the active tap. Demand is converted to oz-ft against the full output torque
            // for the configured HP and product type. Without taps both stay 0.
            if (DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel != null && 
                DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps != null &&
                DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps.Count > 0)
            {
                var maxOutputTq =
                    DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.UserMemory.GetFullOutputTq(
                        DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.HP,
                        DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.UserMemory.MotorProductType);
                switch (activeTap)
                {
                    case (int)MotorTap.Tap1:
                        targetDemand = DemandUnitConverterHelper.DemandToOz(
                            DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps[0].Demand, maxOutputTq);
                        offDelay = DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps[0].OffDelay;
                        break;
                    case (int)MotorTap.Tap2:
                        targetDemand = DemandUnitConverterHelper.DemandToOz(
                            DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps[1].Demand, maxOutputTq);
                        offDelay = DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps[1].OffDelay;
                        break;
                    case (int)MotorTap.Tap3:
                        targetDemand = DemandUnitConverterHelper.DemandToOz(
                            DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps[2].Demand, maxOutputTq);
                        offDelay = DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps[2].OffDelay;
                        break;
                    case (int)MotorTap.Tap4:
                        targetDemand = DemandUnitConverterHelper.DemandToOz(
                            DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps[3].Demand, maxOutputTq);
                        offDelay = DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps[3].OffDelay;
                        break;
                    case (int)MotorTap.Tap5:
                        targetDemand = DemandUnitConverterHelper.DemandToOz(
                            DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps[4].Demand, maxOutputTq);
                        offDelay = DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps[4].OffDelay;
                        break;
                }
            }

            tStatText.AppendLine(string.Format("Target Demand: {0:F2} oz-ft", targetDemand));
            tStatText.AppendLine(string.Format("Slew On: {0:F2} Seconds", _tstatSlewOn));
            tStatText.AppendLine(string.Format("Slew Off: {0:F2} Seconds", _tstatSlewOff));
            tStatText.AppendLine(string.Format("Off Delay: {0:F2} Seconds", offDelay));

            // The shaped graph is drawn only for a positive demand; otherwise the origin point
            // remains.
            if (targetDemand > 0)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    DevelopmentUnitAndAnalyzerSharedModel.ProgramAnalysisGraphSource.Clear();
                    
                    // Walks i over 0 to 18 seconds; the RPM field carries demand. Traced with slew
                    // on and slew off both 3.8 s and a target of 10: i 0 to 3 ramp as i*10/3.8. i
                    // 4 adds a point at x = slew on = 3.8. i 5 to 14 hold at 10, and i 15 adds x =
                    // 18 minus slew off = 14.2. i 16 to 18 give x = i - 1 with a value of (19 -
                    // i)*10/3.8. A last point at (18, 0) follows.
                    for (var i = 0; i <= 18; i++)
                    {
                        // Rising ramp from 0 toward the target over the slew-on time.
                        if (i < _tstatSlewOn)
                        {
                            DevelopmentUnitAndAnalyzerSharedModel.ProgramAnalysisGraphSource.Add(new ProgramAnalysisChartData
                                                                                   {
                                                                                       DutyCycle = i,
                                                                                       RPM =
                                                                                           (i*
                                                                                            targetDemand/
                                                                                            (_tstatSlewOn))
                                                                                   });
                        }
                        else if (i < _tstatSlewOn + 1)
                        {
                            // Target-level point whose x expression reduces to _tstatSlewOn for
                            // any i above 0.
                            DevelopmentUnitAndAnalyzerSharedModel.ProgramAnalysisGraphSource.Add(new ProgramAnalysisChartData
                                                                                   {
                                                                                       DutyCycle =
                                                                                           targetDemand*
                                                                                           i/
                                                                                           ((i*
                                                                                             targetDemand/
                                                                                             (_tstatSlewOn))),
                                                                                       RPM = targetDemand
                                                                                   });
                        }
                        else if (i < (18 - _tstatSlewOff))
                        {
                            // Flat section at the target demand.
                            DevelopmentUnitAndAnalyzerSharedModel.ProgramAnalysisGraphSource.Add(new ProgramAnalysisChartData
                                                                                   {
                                                                                       DutyCycle = i,
                                                                                       RPM = targetDemand
                                                                                   });
                        }
                        else if (i < (18 - _tstatSlewOff + 1))
                        {
                            // Target-level point at 18 minus the slew-off value, as the same ratio
                            // reduces.
                            DevelopmentUnitAndAnalyzerSharedModel.ProgramAnalysisGraphSource.Add(new ProgramAnalysisChartData
                                                                                   {
                                                                                       DutyCycle =
                                                                                           18 -
                                                                                           (targetDemand*
                                                                                            i/
                                                                                            ((i*targetDemand/
                                                                                              (_tstatSlewOff)))),
                                                                                       RPM = targetDemand
                                                                                   });
                        }
                        else
                        {
                            // Falling side: x is i - 1, and the value drops by the target divided
                            // by slew off for each step.
                            DevelopmentUnitAndAnalyzerSharedModel.ProgramAnalysisGraphSource.Add(new ProgramAnalysisChartData
                                                                                   {
                                                                                       DutyCycle = i - 1,
                                                                                       RPM =
                                                                                           ((18 - i + 1)*
                                                                                            targetDemand/
                                                                                            (_tstatSlewOff))
                                                                                   });
                        }
                    }
                    // Ends the shape at zero demand at 18 seconds.
                    DevelopmentUnitAndAnalyzerSharedModel.ProgramAnalysisGraphSource.Add(new ProgramAnalysisChartData
                    {
                        DutyCycle = 18,
                        RPM = 0
                    });
                });
            }

            return tStatText.ToString();
        }



        /// <summary>
        /// Maps the user memory's slew setting to the seconds shown in the analysis text. Any value
        /// outside the listed cases throws InvalidEnumArgumentException, which propagates out of
        /// PerformTStatAnalysis.
        /// </summary>
        private float GetSlewTime(SlewRate SlewRate)
        {
            switch (SlewRate)
            {
                case SlewRate.ImmediateMode:
                    return (float)3.8;
                case SlewRate.Time1:
                    return 13;
                case SlewRate.Time2:
                    return (float)25.9;
                case SlewRate.Time3:
                    return (float)35.5;
                case SlewRate.Time4:
                    return (float)45.6;
                case SlewRate.Time5:
                    return (float)53.2;
                case SlewRate.Time6:
                    return (float)59.9;
                case SlewRate.Time7:
                    return (float)68.5;
                case SlewRate.Time8:
                    return (float)79.9;
                case SlewRate.Time9:
                    return (float)87.1;
                case SlewRate.Time10:
                    return (float)95.8;
                case SlewRate.Time11:
                    return (float)106.5;
                case SlewRate.Time12:
                    return (float)119.8;
                case SlewRate.Time13:
                    return (float)136.9;
                case SlewRate.Time14:
                    return (float)159.7;
                case SlewRate.Time15:
                    return (float)191.7;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException();
            }
        }

        /// <summary>
        /// Maps a tap's stored off-delay code to a value. Codes 3 and 6 depend on whether the user
        /// memory's MaxOffDelay is 50. Codes without a case, such as 4 or 9, return -1.
        /// </summary>
        private float GetOffDelay(MotorTap tap)
        {
            switch (this._userMemory.OffDelay(tap))
            {
                case 0:
                    return 0;
                case 1:
                    return 30;
                case 2:
                    return 45;
                case 3:
                    if (this._userMemory.MaxOffDelay == 50)
                    {
                        return 13;
                    }
                    else
                    {
                        return 60;
                    }
                case 5:
                    return 90;
                case 6:
                    if (this._userMemory.MaxOffDelay == 50)
                    {
                        return 30;
                    }
                    else
                    {
                        return 120;
                    }
                case 7:
                    return 45;
                case 8:
                    return 60;
                case 10:
                    return 90;
                case 11:
                    return 120;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// ORs the unit's signal mask for each checked tap into one value. Callers split it into
        /// the three input-line bytes, high byte first. With no tap checked the value is 0, which
        /// zeroes all three lines.
        /// </summary>
        protected virtual uint GetDiscreteTestInputLinesValue()
        {
            uint inputLinesValue = 0;
            if (IsTap1Checked)
            {
                inputLinesValue |= developmentUnitDescriptor.Tap1SignalInput;
            }

            if (IsTap2Checked)
            {
                inputLinesValue |= developmentUnitDescriptor.Tap2SignalInput;
            }

            if (IsTap3Checked)
            {
                inputLinesValue |= developmentUnitDescriptor.Tap3SignalInput;
            }

            if (IsTap4Checked)
            {
                inputLinesValue |= developmentUnitDescriptor.Tap4SignalInput;
            }

            if (IsTap5Checked)
            {
                inputLinesValue |= developmentUnitDescriptor.Tap5SignalInput;
            }

            return inputLinesValue;
        }

        /// <summary>
        /// Builds the CSV export of the whole chart: a header row, then one row per point, each
        /// prefixed by a newline, so the text has no trailing newline. Values use default
        /// formatting here, unlike the four-decimal log lines.
        /// </summary>
        private string ParseChartSourceToString()
        {
            var content = new StringBuilder();
            content.Append(GetColumnsHeader(","));

            foreach (var item in ChartSource)
            {
                content.Append(Environment.NewLine);
                var line = ParsePerformanceChartData(item, ",");
                // The mark column holds the point's time in seconds when a Mark label has exactly
                // the same time; otherwise it stays empty.
                var mark = MonitorHints.FirstOrDefault(element => element.ChartLabelType == ChartLabelType.Mark && element.PerformanceChartData.Time == item.Time);
                var markText = ",";
                if (mark != null)
                {
                    markText += mark.PerformanceChartData.Time.TotalSeconds.ToString();
                }
                content.Append(line + markText);
            }

            return content.ToString();
        }

        /// <summary>
        /// Joins time in seconds, speed, torque and duty cycle with delim, formatting the values
        /// with format. With all values present and format F4 the line is
        /// 36015.2500,1200.0000,3.5000,40.0000. There is no trailing delimiter, so callers append
        /// the mark column themselves.
        /// </summary>
        private string ParsePerformanceChartData(PerformanceChartData item, string delim, string format = "")
        {
            var line = item.Time.TotalSeconds.ToString("F4") + delim;
            line += (item.Speed.HasValue ? item.Speed.Value.ToString(format) : delim) + delim;
            line += (item.Torque.HasValue ? item.Torque.Value.ToString(format) : delim) + delim;
            line += item.DutyCycle.HasValue ? item.DutyCycle.Value.ToString(format) : delim;
            return line;
        }

        /// <summary>
        /// Builds a header with five columns matching each data row: time, speed, torque, duty
        /// cycle and mark, joined by delim.
        /// </summary>
        private string GetColumnsHeader(string delim)
        {
            var header = new StringBuilder();
            header.Append(Resources.Resources.TimeColumnHeader);
            header.Append(delim + Resources.Resources.SpeedColumnHeader);
            header.Append(delim + Resources.Resources.TorqueColumnHeader);
            header.Append(delim + Resources.Resources.DutyCycleColumnHeader);
            header.Append(delim + Resources.Resources.MarkColumnHeader);
            return header.ToString();
        }

        #endregion Helpers

        #region IO Methods

        /// <summary>
        /// Converts a 0 to 255 setting to a percentage rounded to one place, so 128 gives 50.2 and
        /// 255 gives 100.
        /// </summary>
        protected double ValueAsPct(short Value)
        {
            return System.Math.Round((double)Value / 255d * 100d, 1);
        }

        /// <summary>
        /// Hides all three statistics, then shows those listed. Null or empty input leaves all
        /// three hidden.
        /// </summary>
        private void ChangePerformanceMonitoringStatistics(PerformanceMonitoringStatisticsChangedEventArgs args)
        {
            ShowStatisticsMax = ShowStatisticsAverage = ShowStatisticsLastRead = false;
            if (args == null || args.PerformanceMonitoringStatistics == null || args.PerformanceMonitoringStatistics.Count < 1)
                return;

            this.SetPerformanceMonitoringStatisticsVisibility(args.PerformanceMonitoringStatistics);
        }

        /// <summary>
        /// Handles loaded program data for this product type only. Default values reset the mode,
        /// frequency, duty cycle and taps without any hardware call. Loaded values select the
        /// program's operating mode and run SelectedModeChangedCommand, so a powered unit switches
        /// test type at once.
        /// </summary>
        protected override void LoadedProgramInfo(DevUnitAnalyzerDataLoadedEventArgs devUnitAnalyzerDataLoadedEventArgs)
        {
            if (devUnitAnalyzerDataLoadedEventArgs.ProductType == this.productType)
            {
                if (devUnitAnalyzerDataLoadedEventArgs.IsDefaultValuesLoaded)
                {
                    SelectedMode = MetadataConfigurations.Modes.FirstOrDefault(mode => mode.Selected);
                    if (SelectedMode == null)
                    {
                        SelectedMode = MetadataConfigurations.Modes.ElementAt(0);
                    }
                    SelectedFrequency = MetadataConfigurations.Frequencies.FirstOrDefault(frequency => frequency.Selected);
                
                    IsVariableSpeedSelected = SelectedMode.Value == "PWM";
                    IsDiscreteSpeedSelected = !IsVariableSpeedSelected;
                    TempDutyCycle = 0;
                    IsTap1Checked = false;
                    IsTap2Checked = false;
                    IsTap3Checked = false;
                    IsTap4Checked = false;
                    IsTap5Checked = false;
                }
                else
                {
                    // Needs a ProgramConfigurationModel. If no remaining mode has its OpMode as
                    // Id, SelectedMode becomes null and the mode command returns without changes.
                    SelectedMode = MetadataConfigurations.Modes.FirstOrDefault(mode => mode.Id == (int)DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.OpMode);
                    SelectedModeChangedCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Only turns flags on, so callers clear them first when a full reset is wanted. Statistics
        /// values without a case are ignored.
        /// </summary>
        private void SetPerformanceMonitoringStatisticsVisibility(ObservableCollection<PerformanceMonitoringStatistics> performanceMonitoringStatistics)
        {
            foreach (var statisticsItem in performanceMonitoringStatistics)
            {
                switch (statisticsItem)
                {
                    case PerformanceMonitoringStatistics.Average:
                        ShowStatisticsAverage = true;
                        break;
                    case PerformanceMonitoringStatistics.LastReadValue:
                        ShowStatisticsLastRead = true;
                        break;
                    case PerformanceMonitoringStatistics.Max:
                        ShowStatisticsMax = true;
                        break;
                }

            }
        }


        /// <summary>
        /// Motor type and busy state feed several CanExecute checks, so those commands are
        /// re-evaluated when either changes.
        /// </summary>
        private void ConnectedMotor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MotorTypeIdentifier" || e.PropertyName == "IsBusy")
            {
                this.ReadFromMotorCommand.RaiseCanExecuteChanged();
                this.PowerOnCommand.RaiseCanExecuteChanged();
                this.PowerOffCommand.RaiseCanExecuteChanged();
                this.AllStopCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Runs PowerOffCommand synchronously on the UI thread when the unit aborts a test, so the
        /// commands and UI-bound collections change there.
        /// </summary>
        private void developmentUnitDescriptorBase_DevUnitTestAborted(object sender, DevUnitTestAbortedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                this.PowerOffCommand.Execute();
            }));
        }

        /// <summary>
        /// Ignored while power is off. Rebuilds the packed input value from the three lines in the
        /// same order the commands split it. The descriptor decodes it against the checked taps,
        /// and each tap's green and red blink flags are set from the High and Low bits of the
        /// result.
        /// </summary>
        private void developmentUnitDescriptorBase_CurrentValuesRead(object sender, DevUnitCurrentInputsReadEventArgs e)
        {
            if (!this.IsPowerOn)
                return;
            uint result = ((uint)e.Line0) << 16;
            result += ((uint)e.Line1) << 8;
            result += ((uint)e.Line2);
            var newTapStatus = this.developmentUnitDescriptor.DecodeReceivedSignals(result, this.IsTap1Checked, this.IsTap2Checked, this.IsTap3Checked, this.IsTap4Checked, this.IsTap5Checked);
            // All flags are cleared first and then set from the decoded status, so a tap with
            // neither bit ends with both flags false.
            this.IsTap1BlinkingGreen = this.IsTap1BlinkingRed = false;
            this.IsTap2BlinkingGreen = this.IsTap2BlinkingRed = false;
            this.IsTap3BlinkingGreen = this.IsTap3BlinkingRed = false;
            this.IsTap4BlinkingGreen = this.IsTap4BlinkingRed = false;
            this.IsTap5BlinkingGreen = this.IsTap5BlinkingRed = false;
            this.IsTap1BlinkingGreen = (newTapStatus & TapSignalStatus.Tap1High) == TapSignalStatus.Tap1High;
            this.IsTap1BlinkingRed = (newTapStatus & TapSignalStatus.Tap1Low) == TapSignalStatus.Tap1Low;
            this.IsTap2BlinkingGreen = (newTapStatus & TapSignalStatus.Tap2High) == TapSignalStatus.Tap2High;
            this.IsTap2BlinkingRed = (newTapStatus & TapSignalStatus.Tap2Low) == TapSignalStatus.Tap2Low;
            this.IsTap3BlinkingGreen = (newTapStatus & TapSignalStatus.Tap3High) == TapSignalStatus.Tap3High;
            this.IsTap3BlinkingRed = (newTapStatus & TapSignalStatus.Tap3Low) == TapSignalStatus.Tap3Low;
            this.IsTap4BlinkingGreen = (newTapStatus & TapSignalStatus.Tap4High) == TapSignalStatus.Tap4High;
            this.IsTap4BlinkingRed = (newTapStatus & TapSignalStatus.Tap4Low) == TapSignalStatus.Tap4Low;
            this.IsTap5BlinkingGreen = (newTapStatus & TapSignalStatus.Tap5High) == TapSignalStatus.Tap5High;
            this.IsTap5BlinkingRed = (newTapStatus & TapSignalStatus.Tap5Low) == TapSignalStatus.Tap5Low;
        }



        /// <summary>
        /// Shows the export options popup and returns whatever options the callback assigned by the
        /// time Raise returns, or null when it supplied none.
        /// </summary>
        protected ChartExportOptionsModel RaiseChartExportOptionsPopupView()
        {
            ChartExportOptionsModel data = null;
            ChartExportOptionsRequest.Raise(
                new ChartExportOptionsNotification()
                {
                    Title = Resources.Resources.ChartExportOptionsTitle,
                }, returned => { data = returned != null ? returned.ChartExportOptions : null; });
            return data;
        }

        /// <summary>
        /// Exports the chart as an image or as CSV, depending on the chosen options. Cancelling the
        /// options or a file dialog ends without writing.
        /// </summary>
        private void OnSaveChartExecute(object parameter)
        {
            var exportOptions = RaiseChartExportOptionsPopupView();
            if (exportOptions == null)
                return;

            // Image export renders the chart objects passed as the command parameter and saves the
            // bitmap only when a file name is chosen.
            if (exportOptions.AllowImageOutput)
            {
                var bitmap = ChartExportHelper.GetGraphAsBitmap(parameter as List<object>, exportOptions.ShowLegend, exportOptions.ShowDateTime, exportOptions.PrintingNotes);
                string fileName = null;
                if (interactivityService.SaveFileDialog(ref fileName, "MELVAVEL Performance Graph.jpg", ".jpg", "JPG files (*.jpg)|*.jpg|All files (*.*)|*.*", null))
                {
                    bitmap.Save(fileName);
                }
                bitmap.Dispose();
                return;
            }

            // CSV export writes the built text to the stream the dialog returns; a null stream
            // means the dialog was cancelled. The using blocks dispose both the writer and the
            // stream.
            var content = ParseChartSourceToString();
            using (var stream = interactivityService.SaveFileDialog("RunMELVAVEL Performance Data.csv", ".csv", "CSV files (*.csv)|*.csv|Text files (*.txt)|*.txt|All files (*.*)|*.*", null))
            {
                if (stream == null)
                    return;

                using (var streamWriter = new StreamWriter(stream))
                {
                    streamWriter.Write(content);
                    streamWriter.Flush();
                }
            }
        }

        /// <summary>
        /// Flips the flag first, then acts on the result. Starting from true, the flip gives false
        /// and the save dialog opens. Picking a file turns logging on, shows the file name in the
        /// message, stores the name and writes a fresh header; cancelling leaves logging off.
        /// Starting from false, the flip gives true, and the else branch turns logging off and
        /// restores the enable message.
        /// </summary>
        private void OnEnableFileLoggingExecute()
        {
            EnableFileLogging = !EnableFileLogging;
            if (!EnableFileLogging)
            {
                string fileName = null;
                if (interactivityService.SaveFileDialog(ref fileName, "MELVAVEL Performance Log.csv", ".csv", "CSV files (*.csv)|*.csv|Text files (*.txt)|*.txt|All files (*.*)|*.*", null))
                {
                    EnableFileLogging = true;
                    FileLoggingStateMessage = string.Format(Resources.Resources.DisableFileLoggingMessage, fileName);
                    LoggingFileName = fileName;
                    SetFileLogging(false);
                }
            }
            else
            {
                EnableFileLogging = false;
                FileLoggingStateMessage = Resources.Resources.EnableFileLoggingMessage;
            }
        }

        /// <summary>
        /// With logging on and append false, creates or overwrites the log file with a timestamped
        /// title, a blank line and the column header, so FileLoggingExecute finds the file. With
        /// append true it writes nothing.
        /// </summary>
        public void SetFileLogging(bool append)
        {
            if (EnableFileLogging && !append)
            {
                using (var streamWriter = new StreamWriter(LoggingFileName, append))
                {
                    streamWriter.WriteLine(string.Format(Resources.Resources.FileLoggingMonitorHeader, DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString()));
                    streamWriter.WriteLine();
                    streamWriter.WriteLine(GetColumnsHeader(","));
                }
            }
        }

        /// <summary>
        /// Runs the read on the thread pool; ReadFromMotor marshals its own UI changes back to the
        /// UI thread.
        /// </summary>
        private void ReadFromMotorCommandExecute()
        {
            Task.Run(new Action(ReadFromMotor));
        }

        private bool ReadFromMotorCommandCanExecute()
        {
            return CommandcanExecute();
        }

        /// <summary>
        /// Reads the motor program into _userMemory while a notification is shown and the motor is
        /// marked busy. On success, on the UI thread, it rebuilds the configuration model, selects
        /// and applies the read mode, stores the model and announces the read. Failures are logged
        /// and show an error dialog, except when the read was aborted. The finally block always
        /// releases the busy flag.
        /// </summary>
        private void ReadFromMotor()
        {
            bool result = false;
            if (CheckConnectedMotorTypeChanged())
                return;

            int notificationId = interactivityService.ShowNotification(CommonResource.MSG_READ_FROM_MOTOR);
            MotorReadCode readCode = default(MotorReadCode);
            try
            {
                sharedVariableService.ConnectedMotor.IsBusy = true;
                // readCode reports why a read failed, which selects the warning or the error
                // below.
                if (motorProgramService.ReadFromMotor(_userMemory, out readCode, false, true, null, null))
                {
                    // UI state is changed inside Dispatcher.Invoke, which blocks until the
                    // delegate finishes, so result is already set when it is checked below.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var configurationModel = new Outdoor460ConfigurationModel(_userMemory, MaxDiscreteSpeeds.Discrete_1_To_5_5Speeds);
                        SelectedMode = MetadataConfigurations.Modes.FirstOrDefault(mode => mode.Id == (int)_userMemory.OpMode);
                        SelectedModeChangedCommand.Execute(null);
                        DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel = configurationModel;
                        communicationService.PublishEvent<DevUnitAnalyzerDataReadedEvent>(null);
                        result = true;
                    });
                }

                // The notification is hidden here and its id zeroed so the finally block does not
                // hide it again. On an exception the finally block hides it instead.
                interactivityService.HideNotification(notificationId);
                notificationId = 0;

                if (!result)
                {
                    if (readCode == MotorReadCode.Aborted)
                    {
                        logger.Log(LogTypes.Trace, DorsaTra.Utilities.Logging.LogLevels.Warning, Resources.Resources.LOGGING_MODULE_NAME, CommonResource.Msg_ReadFromMotorAborted, null);
                    }
                    else
                    {
                        logger.Log(LogTypes.Trace, DorsaTra.Utilities.Logging.LogLevels.Error, Resources.Resources.LOGGING_MODULE_NAME, CommonResource.Msg_DataReadFailureOutput, null);
                        interactivityService.ErrorDialog(CommonResource.Msg_DataReadFailure, CommonResource.Title_MotorReadFailure);
                    }
                }
                else
                {
                    logger.Info(LogTypes.Trace, Resources.Resources.LOGGING_MODULE_NAME, CommonResource.Msg_ReadFromMotorSuccess);
                }
            }
            catch (Exception exception)
            {
                logger.Log(LogTypes.Trace, DorsaTra.Utilities.Logging.LogLevels.Error, Resources.Resources.LOGGING_MODULE_NAME, CommonResource.Msg_ReadFromMotorError, null);
                logger.Error(LogTypes.File, Resources.Resources.LOGGING_MODULE_NAME, exception.Message, exception);
            }
            finally
            {
                if (notificationId != 0)
                {
                    interactivityService.HideNotification(notificationId);
                }
                sharedVariableService.ConnectedMotor.IsBusy = false;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns the monitor to its idle state: nominal interval, no run in progress, placeholder
        /// pending, and counters and statistics zeroed. The collection changes, command refreshes
        /// and zoom ranges of 0 to 1 happen through the async UI helper after the fields are reset.
        /// </summary>
        private void ResetMonitor()
        {
            _speedTimer.Interval = TimeSpan.FromMilliseconds((int)SelectedSampleRate.Option);
            _lastMinute = -1;
            _startMonitorTime = new TimeSpan();
            _isGraphResumed = false;
            _isMarker = false;
            _firstPoint = true;
            _isRateChanged = false;
            // Zeroed here because Clear raises Reset, which the change handler does not count. The
            // placeholder re-added below counts as 1.
            _chartSourceCount = 0;

            SpeedChartLine.Reset();
            TorqueChartLine.Reset();
            DutyCycleChartLine.Reset();

            miscellaneous.AsyncUIOperation((object e, OperationEventArgs p) =>
            {
                MonitorHints.Clear();
                ChartSource.Clear();
                ChartSource.Add(_defaultPoint);
                ClearMonitorCommand.RaiseCanExecuteChanged();
                SetTimeMarkMonitorCommand.RaiseCanExecuteChanged();
                StartMonitorCommand.RaiseCanExecuteChanged();
                StopMonitorCommand.RaiseCanExecuteChanged();
                SpeedHorizontalZoomRangeStart = 0;
                SpeedHorizontalZoomRangeEnd = 1;
                TorqueHorizontalZoomRangeStart = 0;
                TorqueHorizontalZoomRangeEnd = 1;
                DutyCycleHorizontalZoomRangeStart = 0;
                DutyCycleHorizontalZoomRangeEnd = 1;
            }
            , null, null, null).Start();
        }

        /// <summary>
        /// Opens the performance help page. The method is virtual, so a derived class may open a
        /// different page.
        /// </summary>
        protected virtual void HelpPerformanceCommandExecute()
        {
            helpService.OpenHelp(Resource.DevUnitPerformanceHelpPageUrl);
        }

        protected void HelpMainCommandExecute()
        {
            helpService.OpenHelp(Resource.DevUnitMainHelpPageUrl);
        }

        #endregion

        #region Explain

        /// <summary>
        /// A new appearance unchecks Explain and shows or hides its link according to the on-screen
        /// help setting.
        /// </summary>
        private void ChangeAppearance(AppearanceChangedEventArgs args)
        {
            ExplainIsChecked = false;
            ExplainLinkVisibility = args.ShowOnScreenHelpMessage;
        }

        #endregion

        #endregion Methods
    }
}
