/*
 * Runs the bench-test screen for one motor product: it powers the motor through a test unit in
 * either duty-cycle (variable speed) or tap (discrete) mode, samples readings on a timer and plots
 * them, and writes a plain-text summary of what the loaded program should make the motor do.
 * Commands such as power on/off, mode change, apply duty cycle and all stop write duty cycle or
 * three input-line bytes into the unit descriptor, call the communication manager, then rerun
 * program analysis. A 200 ms timer hands work to a background task that applies queued duty cycles
 * and stores readings in a locked dictionary. The refresh command turns those readings into chart
 * points and, when logging is on, CSV rows. `_userMemory` and the shared analyzer model are read
 * by the analysis, the chart set-up and the read-from-motor flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Base;
using DorsaTra.Common;
using DorsaTra.Common.Models;
using DorsaTra.Motors._142RR.Infrastructure.Business_logic;
using DorsaTra.Motors._142RR.Infrastructure.Models;
using DorsaTra.Motors._142RR.Infrastructure.Models.DevUnit;
using DorsaTra.Motors._142RR.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Motors._142RR.BusinessLogic;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Motors._142RR.Presentation.Views;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;
using DorsaTra.Shared.DevelopmentUnitDescriptor;
using DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Models;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Enum;
using Microsoft.Practices.ServiceLocation;
using Prism.Commands;
using DataObject = System.Windows.DataObject;
using Resources = DorsaTra.Modules.MotorProgram.Properties.Resources;

namespace DorsaTra.Motors._142RR.Presentation.ViewModels.DevUnit
{
    public class DevUnitContentViewModel : DevUnitContentViewModelBase
    {
        #region Control Objects
        /// <summary>
        /// Guards `_lastReads` and `_dutyCycleQueue`, which the background reading task uses while
        /// the refresh and apply commands on the UI side read and fill them.
        /// </summary>
        private readonly object _locker = new object();
        /// <summary>
        /// The same descriptor instance as `_devUnitDescriptor`, held through its interface. Stop
        /// and discrete-line commands write through this reference; power-on and mode change mostly
        /// go through the typed one.
        /// </summary>
        protected readonly DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces.IDevUnitDescriptor
            _developmentUnitDescriptor;
        #region Private Members
        private readonly IAppLogger _logger;
        private readonly ICommunicationService _communicationService;
        private readonly MELVAVEL142RRConfigurationBusinessLogic _configurationBusinessLogic;
        private readonly IInteractivityService _interactivityService;
        private readonly ICommManager _commManager;
        private readonly ISharedVariablesService _sharedVariableService;
        private readonly MELVAVEL142RRDevUnitBusinessLogic _devUnitDescriptor;
        private readonly IHelpService _helpService;
        private readonly I142RRMotorProgramService _motorProgramService;
        private readonly IMotorPWMSupport _motorPWMSupport;
        private readonly IMiscellaneous _miscellaneous;
        /// <summary>
        /// Program memory of the motor. It starts empty from the program service, is filled in
        /// place by ReadFromMotor and is replaced whenever the shared model carries a program that
        /// has a user memory.
        /// </summary>
        private UserMemory142RR _userMemory;
        /// <summary>
        /// Target path for the CSV log. SaveFileDialog fills it by reference when logging is
        /// switched on.
        /// </summary>
        private string _loggingFileName = string.Empty;
        /// <summary>
        /// Latest value for each chart type: boxed uint for speed and airflow, double for torque,
        /// short for duty cycle. Refresh turns these into chart points.
        /// </summary>
        private Dictionary<PerformanceTestTypes, object> _lastReads;
        private DispatcherTimer _readingTimer;
        /// <summary>
        /// Non-generic FIFO of duty cycles waiting to be sent to the motor. The apply command adds
        /// to it, and each timer tick takes at most one value off it.
        /// </summary>
        private Queue _dutyCycleQueue;
        /// <summary>
        /// Set while a tick's background task is running, so that ticks arriving in the meantime
        /// return at once instead of starting a second read.
        /// </summary>
        private bool _isreading;
        /// <summary>
        /// The duty cycle most recently sent to the motor. It is charted as the duty-cycle series
        /// and is the input to the torque line.
        /// </summary>
        private short _dutyCycleLastApply;
        private Guid _powerOnOffMotorLock;
        /// <summary>
        /// Multiplier applied to the RPM read from the motor before it is stored. Graph
        /// initialisation sets it to 1.
        /// </summary>
        private uint _speedCalculationFactor;
        /// <summary>
        /// Slope and intercept of a straight line through (MinimumDutyCycle, speed at VspMin) and
        /// (100 %, speed at VspMax). The tick handler evaluates it at the applied duty cycle.
        /// </summary>
        private double _motorSlope;
        private double _motorIntercept;
        /// <summary>
        /// Lets the start command tell a resume after the stop command apart from a fresh start, so
        /// a resume keeps the original time origin.
        /// </summary>
        private bool _isPaused;
        /// <summary>
        /// Time of day used as the chart's zero. Each point's time is the current time of day minus
        /// this value.
        /// </summary>
        public TimeSpan _startMonitoringTime;
        private int _maxChartWidthInMilliseconds;
        private bool _isLogEnabled;
        #endregion

        #region Commands

        #region General Commands
        /// <summary>
        /// Created on first access and reused afterwards, as are the other command backing fields
        /// in this class.
        /// </summary>
        private Command _TurnOffAllTapsCommand;
        /// <summary>
        /// Command Turn Off All Taps Test
        /// </summary>
        public Command TurnOffAllTapsCommand
        {
            get
            {
                // Lazy creation means the same Command object is returned every time, so
                // RaiseCanExecuteChanged in the property-changed handler reaches the instance the
                // view is bound to.
                return _TurnOffAllTapsCommand ??
                       (_TurnOffAllTapsCommand =
                           new Command(
                               () =>
                               {
                                   // Only unchecks the three flags and sends nothing to the test
                                   // unit. Each setter raises PropertyChanged, so the handler
                                   // refreshes this command's enabled state and the tap
                                   // indicators.
                                   IsTap1Checked = IsTap2Checked = IsTap3Checked = false;
                               },
                               () => IsTurnOffAllTapsChecked));
            }
        }


        public bool IsTurnOffAllTapsChecked
        {
            // True only in discrete mode with at least one tap checked. It is the enabled
            // condition for both the turn-off-all-taps command and the all-stop command.
            get { return IsDiscreteSpeedSelected && (IsTap1Checked || IsTap2Checked || IsTap3Checked); }
        }
#endregion
        #endregion

        #endregion

        #region Constructors
        public DevUnitContentViewModel(IAppLogger logger, ICommunicationService communicationService, IConfigurationBusinessLogic configurationBusinessLogic, INavigationService navigationService, IInteractivityService interactivityService, ICommManager commManager, ISharedVariablesService sharedVariableService, IApplicationSettingsServiceBase applicationSettingsServiceBase, IDevUnitDescriptor devUnitDescriptor, IMiscellaneous miscellaneous, IHelpService helpService, I142RRMotorProgramService motorProgramService, DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel, IApplicationSettingsService applicationSettingsService, IMotorPWMSupport motorPWMSupport)
            : base(communicationService, commManager, logger, sharedVariableService, interactivityService, applicationSettingsServiceBase)
        {
            // Fixes the product type up front. The power-off can-execute check compares the
            // connected motor's type identifier with it.
            productType = ProductTypes.MELVAVEL_142RR;
            _logger = logger;
            _communicationService = communicationService;
            _configurationBusinessLogic = configurationBusinessLogic as MELVAVEL142RRConfigurationBusinessLogic;
            _interactivityService = interactivityService;
            this._commManager = commManager;
            _sharedVariableService = sharedVariableService;
            _devUnitDescriptor = devUnitDescriptor as MELVAVEL142RRDevUnitBusinessLogic;
            this._helpService = helpService;
            _developmentUnitAndAnalyzerSharedModel = developmentUnitAndAnalyzerSharedModel;
            _motorProgramService = motorProgramService;
            this._motorPWMSupport = motorPWMSupport;
            _developmentUnitDescriptor = devUnitDescriptor;
            _miscellaneous = miscellaneous;
            // Subscribed before any property is set below, so the first SelectedMode,
            // IsDiscreteSpeedSelected and IsPowerOn assignments already raise command and
            // indicator refreshes.
            PropertyChanged += DevelopmentUnitAndAnalyzerViewModel_PropertyChanged;

            // Events from the connected motor, the test unit and the application bus drive command
            // state, abort handling, tap LEDs and help-link visibility.
            _sharedVariableService.ConnectedMotor.PropertyChanged += ConnectedMotor_PropertyChanged;
            //Register event from description in order to indicate at test has aborted due to inactivity
            _devUnitDescriptor.DevUnitTestAborted += developmentUnitDescriptorBase_DevUnitTestAborted;
            // Input-line readings from the unit drive the per-tap green and red indicators.
            _devUnitDescriptor.CurrentValuesRead += DevelopmentUnitDescriptorBase_CurrentValuesRead;
            communicationService.SubscribeToEvent<AppearanceChangedEvent, AppearanceChangedEventArgs>(ChangeAppearance);
            // A blank user memory so that analysis and graph set-up have one to work with before
            // any program is read from the motor.
            _userMemory = _motorProgramService.CreateUserMemory(null) as UserMemory142RR;
            // MetadataConfigurations must be assigned before SelectedMode is chosen, because the
            // modes list comes from it.
            MetadataConfigurations = configurationBusinessLogic.GetMetadataConfiguration() as _142RRMetadataConfiguration;
            // Drops these two modes from the metadata list, so this screen never offers or selects
            // them.
            MetadataConfigurations.Modes.Remove(
                MetadataConfigurations.Modes.Where(mode => mode.Value == "Norun").FirstOrDefault());
            MetadataConfigurations.Modes.Remove(
                MetadataConfigurations.Modes.Where(mode => mode.Value == "Autoswitch").FirstOrDefault());
            // Prefers the mode marked Selected in the metadata and otherwise takes the first
            // remaining mode.
            SelectedMode = MetadataConfigurations.Modes.Where(mode => mode.Selected).FirstOrDefault();
            if (SelectedMode == null)
                SelectedMode = MetadataConfigurations.Modes.ElementAtOrDefault(0);
            // Classifies the mode by numeric Id here. The later mode-change paths classify by the
            // mode's Value string instead.
            IsVariableSpeedSelected = (SelectedMode.Id == (int) OperatingMode.Pwm ||
                                      SelectedMode.Id == (int) OperatingMode.AutoswitchPwmDsi);
            IsDiscreteSpeedSelected = (SelectedMode.Id == (int)OperatingMode.Discrete);
            DevelopmentUnitAndAnalyzerSharedModel.SerialNumber = _userMemory.SerialNumberAsBase36;

            // The configuration model must exist before the configuration view model is built from
            // it, and that view model supplies the duty-cycle and demand limits used by analysis
            // and graphing.
            var conf = configurationBusinessLogic.GetMetaDataAsConfigurationModel() as MELVAVEL142RRConfigurationModel;

            _142RRConfigurationModel = conf;

            MELVAVEL142ConfigurationViewModel = InitializeConfigurationViewModel(conf);

            IsPerformanceTestStarted = false;
            // Only creates the 200 ms timer and hooks its tick. The timer does not run until the
            // start command is executed.
            InitializeTimer();

            MaxChartWidthInMilliseconds = applicationSettingsService.DevUnitMaxChartWidthInMilliseconds;
            ChartItems = new ObservableCollection<PerformanceChartControlItem>();
            _lastReads = new Dictionary<PerformanceTestTypes, object>();
            if (applicationSettingsService.Appearance != null)
                ExplainLinkVisibility = applicationSettingsService.Appearance.ShowOnScreenHelpMessage;

            // Shown every time this view model is constructed, so the user sees the tap limitation
            // each time the screen is created.
            interactivityService.MessageDialog("Limited functionality for discrete testing. Taps 2 & 3 are not available without harness #8794707YA.", "");

        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Called when program data is loaded. It reacts only to data for this product type and
        /// leaves events for other products untouched.
        /// </summary>
        protected override void LoadedProgramInfo(DevUnitAnalyzerDataLoadedEventArgs devUnitAnalyzerDataLoadedEventArgs)
        {
            if (devUnitAnalyzerDataLoadedEventArgs.ProductType == ProductTypes.MELVAVEL_142RR)
            {
                // With default values, the mode falls back to the metadata's selected or first
                // entry, the duty cycle is reset to 0, and the configuration model is rebuilt from
                // metadata. With a loaded program, the mode comes from the program and the model
                // from its data.
                if (devUnitAnalyzerDataLoadedEventArgs.IsDefaultValuesLoaded)
                {
                    SelectedMode = MetadataConfigurations.Modes.FirstOrDefault(mode => mode.Selected);
                    if (SelectedMode == null)
                        SelectedMode = MetadataConfigurations.Modes.ElementAt(0);
                    IsVariableSpeedSelected = SelectedMode.Value == "PWM";
                    // Discrete mode is recognised by the Value "TSTAT", compared
                    // case-insensitively.
                    IsDiscreteSpeedSelected = SelectedMode.Value.Equals("TSTAT",StringComparison.InvariantCultureIgnoreCase) || SelectedMode.Value.Equals("TSTAT",StringComparison.InvariantCultureIgnoreCase);
                    // Setting TempDutyCycle also sets DutyCycle through its setter, so both become
                    // 0.
                    TempDutyCycle = 0;
                    _142RRConfigurationModel = _configurationBusinessLogic.GetMetaDataAsConfigurationModel() as MELVAVEL142RRConfigurationModel;
                }
                else
                {
                    // The loaded program reports "DISCRETE" while the mode list calls it TSTAT, so
                    // the name is mapped before parsing. Enum.Parse ignores case here and throws
                    // ArgumentException for a name that is not an OperatingMode member.
                    string sMode = devUnitAnalyzerDataLoadedEventArgs.OperatingMode.Equals("DISCRETE") ? "TSTAT" : devUnitAnalyzerDataLoadedEventArgs.OperatingMode;
                    SelectedMode =
                       MetadataConfigurations.Modes.FirstOrDefault(
                            mode =>
                            mode.Id == (int)Enum.Parse(typeof(OperatingMode), sMode, true));
                    // Runs the full mode-change logic, so a running test is switched to the new
                    // mode and the operating-mode event is published.
                    SelectedModeChangedCommand.Execute(null);
                    _142RRConfigurationModel =
                        _motorProgramService.GetProgramConfigurationModel<MELVAVEL142RRConfigurationModel>(
                            devUnitAnalyzerDataLoadedEventArgs.Program);
                }
                // Rebuilds the configuration view model so that its limits and analysis chart data
                // match the program just loaded.
                MELVAVEL142ConfigurationViewModel = InitializeConfigurationViewModel(_142RRConfigurationModel);
                PerformProgramAnalysis();
            }

        }

        private void DevelopmentUnitAndAnalyzerViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Tap and discrete-mode changes affect the computed tap properties, so their
            // notifications are raised by hand here, because those properties have no setters of
            // their own.
            if (e.PropertyName == "IsTap1Checked" || e.PropertyName == "IsTap2Checked" || e.PropertyName == "IsTap3Checked" || e.PropertyName=="IsDiscreteSpeedSelected")
            {
                TurnOffAllTapsCommand.RaiseCanExecuteChanged();
                AllStopCommand.RaiseCanExecuteChanged();
                OnPropertyChanged("IsTurnOffAllTapsChecked");
                OnPropertyChanged("IsTap1TurnedOn");
                OnPropertyChanged("IsTap2TurnedOn");
                OnPropertyChanged("IsTap3TurnedOn");

            }
            else if (e.PropertyName == "IsPowerOn")
            {
                PowerOnCommand.RaiseCanExecuteChanged();
                PowerOffCommand.RaiseCanExecuteChanged();
                // Power state gates several commands, so their enabled state is re-queried on each
                // change.
                AllStopCommand.RaiseCanExecuteChanged();
                ApplyDutyCycleCommand.RaiseCanExecuteChanged();
                ReadFromMotorCommand.RaiseCanExecuteChanged();
                // Mirrors the power state into the shared analyzer model so that other views bound
                // to it stay in step.
                DevelopmentUnitAndAnalyzerSharedModel.IsPowerOn = IsPowerOn;
                OnPropertyChanged("IsTap1TurnedOn");
                OnPropertyChanged("IsTap2TurnedOn");
                OnPropertyChanged("IsTap3TurnedOn");
            }
        }


        private void developmentUnitDescriptorBase_DevUnitTestAborted(object sender, DevUnitTestAbortedEventArgs e)
        {
            // Runs the power-off command synchronously on the UI thread, because the abort event
            // may arrive on another thread and power-off changes bound properties.
            Application.Current.Dispatcher.Invoke(() => PowerOffCommand.Execute());
        }

        private void ConnectedMotor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of motor type or busy state affects which commands can run. All other
            // motor property changes are ignored.
            if (e.PropertyName != "MotorTypeIdentifier" && e.PropertyName != "IsBusy")
                return;
            ReadFromMotorCommand.RaiseCanExecuteChanged();
            PowerOnCommand.RaiseCanExecuteChanged();
            PowerOffCommand.RaiseCanExecuteChanged();
            AllStopCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region public Properties

        /// <summary>
        /// One chart item per monitored quantity. Its order sets the order of CSV columns and of
        /// the values in each logged row.
        /// </summary>
        public ObservableCollection<PerformanceChartControlItem> ChartItems { get; set; }

        public TimeSpan StartMonitoringTime
        {
            get { return _startMonitoringTime; }
            set { SetProperty(ref _startMonitoringTime, value); }
        }
        public int MaxChartWidthInMilliseconds
        {
            get { return _maxChartWidthInMilliseconds; }
            set { SetProperty(ref _maxChartWidthInMilliseconds, value); }
        }


        public bool IsLogEnabled
        {
            get { return _isLogEnabled; }
            set
            {
                // When switching logging on, the save dialog runs first. Accepting it creates or
                // truncates the file and then stores true; cancelling stores false and returns.
                // Switching logging off skips the dialog.
                if (value)
                    //ask the user to select ? file
                    if (_interactivityService.SaveFileDialog(ref _loggingFileName, "MELVAVEL Performance Log.csv", ".csv",
                        @"CSV files (*.csv)|*.csv|Text files (*.txt)|*.txt|All files (*.*)|*.*"))
                        CreateLogFile();
                    else
                    {
                        SetProperty(ref _isLogEnabled, false);
                        return;
                    }
                SetProperty(ref _isLogEnabled, value);
            }
        }
        public bool IsPerformanceTestStarted { get; set; }

		/// <summary>
		/// Configuration of the current program. It is rebuilt on load, used for the regulation
		/// mode when starting graphs, and wrapped by MELVAVEL142ConfigurationViewModel.
		/// </summary>
		public MELVAVEL142RRConfigurationModel _142RRConfigurationModel { get; set; }

        
        public DevelopmentUnitAndAnalyzerSharedModel DevelopmentUnitAndAnalyzerSharedModel
        {
            // A typed view of the base class's shared model.
            get { return _developmentUnitAndAnalyzerSharedModel as DevelopmentUnitAndAnalyzerSharedModel; }
        }
        
        
        public _142RRMetadataConfiguration MetadataConfigurations { get; set; }

        /// <summary>
        /// Zero whenever the motor is considered stopped. Otherwise it is the user memory's target
        /// demand at the current duty cycle, using the configuration view model's maximum and off
        /// demand and its duty-cycle range.
        /// </summary>
        private double CurrentDemand
        {
            get
            {
                if (!IsMotorRunning) return 0;
                return
                    _userMemory.GetTargetDemandAtDutyCycle(_dutyCycle, MELVAVEL142ConfigurationViewModel.MaximumDemand, MELVAVEL142ConfigurationViewModel.OffDemand, MELVAVEL142ConfigurationViewModel.MaximumDutyCycle, MELVAVEL142ConfigurationViewModel.MinimumDutyCycle);
            }
        }

        public MELVAVEL142RRConfigurationViewModel MELVAVEL142ConfigurationViewModel { get; set; }
        private IdValueText _selectedMode;
        public IdValueText SelectedMode
        {
            get { return _selectedMode; }
            set { SetProperty(ref _selectedMode, value); }
        }
        private IdValueText _SelectedFrequency;
        public IdValueText SelectedFrequency
        {
            get { return _SelectedFrequency; }
            set { SetProperty(ref _SelectedFrequency, value); }
        }
        private bool _isPowerOn;

        /// <summary>
        /// Overrides the base property with a local backing field. The property-changed handler
        /// mirrors its value into the shared model.
        /// </summary>
        public override bool IsPowerOn
        {
            get { return _isPowerOn; }
            set { SetProperty(ref _isPowerOn, value); }
        }

        private bool _isVariableSpeedSelected;
        public bool IsVariableSpeedSelected
        {
            get { return _isVariableSpeedSelected; }
            set { SetProperty(ref _isVariableSpeedSelected, value); }
        }
        private bool _isDiscreteSpeedSelected;
        public bool IsDiscreteSpeedSelected
        {
            get { return _isDiscreteSpeedSelected; }
            set { SetProperty(ref _isDiscreteSpeedSelected, value); }
        }
        private float _dutyCycle;
        public float DutyCycle
        {
            get { return _dutyCycle; }
            set { SetProperty(ref _dutyCycle, value); }
        }

        private float _tempDutyCycle;
        public float TempDutyCycle
        {
            get { return _tempDutyCycle; }
            set { SetProperty(ref _tempDutyCycle, value);
                // Every change to the pending value is copied into DutyCycle at once, so the
                // analysis and annotations follow the slider before the apply command sends
                // anything.
                DutyCycle = _tempDutyCycle;
            }
        }

        private bool _isMotorRunning;
        public bool IsMotorRunning
        {
            get { return _isMotorRunning; }
            set { SetProperty(ref _isMotorRunning, value); }
        }
        private bool _isTap1Checked;
        public bool IsTap1Checked
        {
            get { return _isTap1Checked; }
            set { SetProperty(ref _isTap1Checked, value); }
        }
        private bool _isTap2Checked;
        public bool IsTap2Checked
        {
            get { return _isTap2Checked; }
            set { SetProperty(ref _isTap2Checked, value); }
        }
        private bool _isTap3Checked;
        public bool IsTap3Checked
        {
            get { return _isTap3Checked; }
            set { SetProperty(ref _isTap3Checked, value); }
        }
        private bool _isTap1BlinkingRed;
        public bool IsTap1BlinkingRed
        {
            get { return _isTap1BlinkingRed; }
            set { SetProperty(ref _isTap1BlinkingRed, value); }
        }
        private bool _isTap2BlinkingRed;
        public bool IsTap2BlinkingRed
        {
            get { return _isTap2BlinkingRed; }
            set { SetProperty(ref _isTap2BlinkingRed, value); }
        }
        private bool _isTap3BlinkingRed;
        public bool IsTap3BlinkingRed
        {
            get { return _isTap3BlinkingRed; }
            set { SetProperty(ref _isTap3BlinkingRed, value); }
        }
        private bool _isTap1BlinkingGreen;
        public bool IsTap1BlinkingGreen
        {
            get { return _isTap1BlinkingGreen; }
            set { SetProperty(ref _isTap1BlinkingGreen, value); }
        }
        private bool _isTap2BlinkingGreen;
        public bool IsTap2BlinkingGreen
        {
            get { return _isTap2BlinkingGreen; }
            set { SetProperty(ref _isTap2BlinkingGreen, value); }
        }
        private bool _isTap3BlinkingGreen;
        public bool IsTap3BlinkingGreen
        {
            get { return _isTap3BlinkingGreen; }
            set { SetProperty(ref _isTap3BlinkingGreen, value); }
        }


        /// <summary>
        /// The three tap "turned on" states are computed, not stored. They are true only while the
        /// tap is checked and power is on, and the property-changed handler raises their
        /// notifications by hand.
        /// </summary>
        public bool IsTap1TurnedOn { get { return _isTap1Checked && _isPowerOn; } }
        public bool IsTap2TurnedOn { get { return _isTap2Checked && _isPowerOn; } }
        public bool IsTap3TurnedOn { get { return _isTap3Checked && _isPowerOn; } }

        private bool _explainLinkVisibility;
        public bool ExplainLinkVisibility
        {
            get { return _explainLinkVisibility; }
            set { SetProperty(ref _explainLinkVisibility, value); }
        }
        private bool _explainIsChecked;
        public bool ExplainIsChecked
        {
            get { return _explainIsChecked; }
            set { SetProperty(ref _explainIsChecked, value); }
        }
        #region Private Methods for preform test

        /// <summary>
        /// Thin wrappers over the communication manager that return its success flag.
        /// </summary>
        private bool OpenCommunication()
        {
            return _commManager.OpenCommunication();
        }

        private bool CloseCommunication()
        {
            return _commManager.CloseCommunication();
        }

        /// <summary>
        /// This method has to invoke after motor is powered 
        /// </summary>
        private bool InitiatePerformanceGraph()
        {
            // Returns false when the PWM run command succeeds and true when it fails. The
            // mode-change command treats true as an abort and powers off.
            var opMode = _142RRConfigurationModel.RegMode;
            // The available chart types depend on the program's regulation mode, with output fixed
            // to variable-speed PWM.
            var testList = _motorPWMSupport.GetAvailableTest(opMode, OutputMode.VariableSpeedPWM);
            byte vspmax = _userMemory.VspMax;
            var speedInRpmAtMax = Math.Round(Convert.ToDouble(_userMemory.SpeedInRpm(vspmax)), 0);

            byte vspmin = _userMemory.VspMin;
            var speedInRpmAtMin = Math.Round(Convert.ToDouble(_userMemory.SpeedInRpm(vspmin)), 0);

            var dc = MELVAVEL142ConfigurationViewModel.MinimumDutyCycle;

            // Worked example: 300 RPM at VspMin, 1200 RPM at VspMax and a 20 % minimum give slope
            // (1200−300)/(100−20)=11.25 and intercept 300−11.25×20=75, so 60 % duty maps to
            // 11.25×60+75=750. With a minimum of 100 the floating-point division gives infinity or
            // NaN rather than throwing.
            _motorSlope = (speedInRpmAtMax - speedInRpmAtMin) / (100 - dc);
            _motorIntercept = speedInRpmAtMin - _motorSlope * dc;
            _speedCalculationFactor = 1;
            // Builds the chart items before communication is opened, so the first tick already
            // finds the chart types it has to read.
            AddPerformanceTest(testList);
            OpenCommunication();
            if (SendPWMRunCommand())
                _logger.Log(LogTypes.TraceFile, LogLevels.Fatal, CommonResource.DevUnitModuleName, "PWM Test is Powered on",
                    null);
            else
            {
                _logger.Log(LogTypes.File, LogLevels.Fatal, CommonResource.DevUnitModuleName, CommonResource.Msg_PWMRunCommandError);
                return true;
            }
            return false;
        }



        /// <summary>
        /// Hooks the tick handler each time it is called. StopPerformanceTest unhooks it, and the
        /// mode-change command hooks it again after restarting graphs, which keeps one subscription
        /// at a time.
        /// </summary>
        private void InitializeTimer()
        {
            if (_readingTimer == null)
                _readingTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
            _readingTimer.Tick += _readingTimer_Tick;
        }

        /// <summary>
        /// The DispatcherTimer ticks on the UI thread, while the serial work runs in a thread-pool
        /// task so the UI is not blocked during communication.
        /// </summary>
        void _readingTimer_Tick(object sender, EventArgs e)
        {
           

            Task.Factory.StartNew(() =>
            {
                try
                {
                    if (_isreading)
                        return;
                    _isreading = true;

                   

                    // At most one queued duty cycle is sent per tick. If several are applied
                    // quickly, they go out one every 200 ms in the order they were applied.
                    if ((_dutyCycleQueue != null) && (_dutyCycleQueue.Count > 0))
                    {
                        // The queue holds boxed ints, so the value is turned into text and parsed
                        // as Int16.
                        lock (_locker)
                            _dutyCycleLastApply = Int16.Parse(_dutyCycleQueue.Dequeue().ToString());
                        var applied = SetDutyCycle(_dutyCycleLastApply);

                        _logger.Log(LogTypes.TraceFile,LogLevels.Fatal,CommonResource.DevUnitModuleName,"Applying Duty Cycle Done");

                        // If the duty cycle fails to apply, the motor's busy lock is released and
                        // the tick ends before any readings are taken.
                        if (!applied)
                        {
                            //Release motor locker
                            _sharedVariableService.ConnectedMotor.ReleaseBusy(_powerOnOffMotorLock);
                            _isreading = false;
                            return;
                        }
                    }


                    uint rpm = 0, cfm = 0;
                    double torque = 0;
                    //read from motor
                    if ((ChartItems.Any(c => c.ChartType == PerformanceTestTypes.Speed)) ||
                        (ChartItems.Any(c => c.ChartType == PerformanceTestTypes.CubicFeetPerMinute)))
                    {
                        if (!GetMotorSpeedAndCFM(out rpm, out cfm))
                        {
                            //Release motor locker
                            _sharedVariableService.ConnectedMotor.ReleaseBusy(_powerOnOffMotorLock);
                            _isreading = false;
                            return;
                        }
                        _logger.Log(LogTypes.TraceFile, LogLevels.Trace, CommonResource.DevUnitModuleName, "Reading Speed and CFM Done");
                        // Speed is scaled by the calculation factor before it is stored; airflow
                        // is stored as read.
                        AddValueToLastReads(PerformanceTestTypes.Speed, rpm * _speedCalculationFactor);
                        AddValueToLastReads(PerformanceTestTypes.CubicFeetPerMinute, cfm);
                    }

                    if (ChartItems.Any(c => c.ChartType == PerformanceTestTypes.Torque))
                    {
                        // Torque calculation works off motor intercept & slope
                        torque = Math.Round(_motorSlope * _dutyCycleLastApply + _motorIntercept);
                        AddValueToLastReads(PerformanceTestTypes.Torque, torque);

                    }

                    // The duty-cycle series always gets a value, even on ticks when nothing was
                    // queued, so the chart keeps getting points.
                    AddValueToLastReads(PerformanceTestTypes.DutyCycle, _dutyCycleLastApply);

                    _isreading = false;
                }
                catch
                {
                    // Any exception in the tick logs a speed-read error and powers the test off.
                    _logger.Log(LogTypes.File, LogLevels.Fatal, CommonResource.DevUnitModuleName, CommonResource.Msg_SpeedReadError);
                    _isreading = false;
                    Application.Current.Dispatcher.Invoke(() => this.PowerOffCommand.Execute());
                }
            });
        }

        /// <summary>
        /// Both helpers log a fatal entry and return false on failure, so the tick handler only has
        /// to check the result.
        /// </summary>
        private bool SetDutyCycle(short dutyCycle)
        {
            if (!_commManager.ApplyDutyCycle(dutyCycle))
            {
                _logger.Log(LogTypes.File, LogLevels.Fatal, CommonResource.DevUnitModuleName, CommonResource.Msg_DutyCycleError);
                return false;
            }
            return true;
        }

        private bool GetMotorSpeedAndCFM(out uint rpm, out uint cfm)
        {
            if (!_commManager.GetMotorRPMAndCFM(out rpm, out cfm))
            {
                _logger.Log(LogTypes.File, LogLevels.Fatal, CommonResource.DevUnitModuleName, CommonResource.Msg_SpeedReadError);
                return false;
            }
            return true;
        }



        #region Private Methods of Graph

        /// <summary>
        /// "Write to Last Reads dictionary in a thread safe way
        /// </summary>
        /// <param name="testType"></param>
        /// <param name="value"></param>
        private void AddValueToLastReads(PerformanceTestTypes testType, object value)
        {
            // Replaces the value when the key exists and adds it otherwise. This is done under the
            // lock because the tick task writes here while refresh reads.
            lock (_locker)
            {
                if (_lastReads.Any(k => k.Key == testType))
                    _lastReads[testType] = value;
                else
                    _lastReads.Add(testType, value);
            }
        }

        /// <summary>
        /// The method will create perfomance log file and will put the columns header.
        /// </summary>
        private void CreateLogFile()
        {
            // Opens without append, so an existing file at the chosen path is overwritten. The
            // date and time fill the header resource's format placeholders, and a blank line comes
            // before the column header.
            using (StreamWriter file = new StreamWriter(_loggingFileName))
            {
                //log the Header
                file.WriteLine(CommonResource.FileLoggingMonitorHeader, DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString());
                file.WriteLine();
                //log the columns
                file.WriteLine(GetColumnsHeader(","));
                //close the file
                file.Close();
            }
        }

        /// <summary>
        /// The header starts with the time column, adds one column per chart item in ChartItems
        /// order, and ends with the mark column. Chart types not listed in the switch add no
        /// column.
        /// </summary>
        private string GetColumnsHeader(string delim)
        {
            var header = new StringBuilder();
            header.Append(CommonResource.TimeColumnHeader);
            foreach (PerformanceChartControlItem chartItem in ChartItems)
            {
                switch (chartItem.ChartType)
                {
                    case PerformanceTestTypes.CubicFeetPerMinute:
                        header.Append(delim + CommonResource.AriflowColumnHeader);
                        break;
                    case PerformanceTestTypes.DutyCycle:
                        header.Append(delim + CommonResource.DutyCycleColumnHeader);
                        break;
                    case PerformanceTestTypes.Speed:
                        header.Append(delim + CommonResource.SpeedColumnHeader);
                        break;
                    case PerformanceTestTypes.Torque:
                        header.Append(delim + CommonResource.TorqueColumnHeader);
                        break;
                }
            }
            header.Append(delim + CommonResource.MarkColumnHeader);
            return header.ToString();
        }

        private void AddItemToChart(TimeSpan pointTime)
        {
            // Each chart item gets a point at the same time. The boxed reading is converted
            // through its string form into a double.
            lock (_locker)
            foreach (var chartItem in ChartItems)
                chartItem.PointsSource.Add(new LineChartPoint(pointTime,
                                                              double.Parse(
                                                                  _lastReads[chartItem.ChartType].ToString())));
        }

        private void FileLoggingExecute(string pointTime)
        {
            try
            {
                // Appends only when the file made at enable time still exists. Otherwise it logs
                // an error and writes nothing.
                if (!File.Exists(_loggingFileName))
                {
                    _logger.Log(LogTypes.File, LogLevels.Fatal, CommonResource.DevUnitModuleName,
                                string.Format(CommonResource.Msg_LoggingToFileError, _loggingFileName));
                    return;
                }
                //Log the chart parameter (Speed,Air,Duty Cycle, Torque); the row already ends with
                // the delimiter before the mark column.
                var line = ParsePerformanceChartData(pointTime, ",", "F4");

                // A row is tagged "Mark" when the first chart has a middle hint whose time,
                // formatted as mm:ss, equals this row's time. Matching by text means every row
                // sharing that minute and second is tagged.
                if (ChartItems[0].MonitorHints.FirstOrDefault(item => item.ChartLabelType == ChartLabelType.Middle && item.PerformanceChartData.HorizontalValue.ToString("mm\\:ss").Equals(pointTime)) != null)
                    line += "Mark";
                // Opens in append mode and closes after each row, so rows written so far stay in
                // the file if the application stops.
                using (StreamWriter file = new StreamWriter(_loggingFileName, true))
                {
                    //log the data
                    file.WriteLine(line);
                    //close the file
                    file.Close();
                }
            }
            catch (IOException ex)
            {
                _logger.Log(LogTypes.File, LogLevels.Fatal, CommonResource.DevUnitModuleName, ex.Message, ex);
            }
            catch (Exception ex)
            {
                _logger.Log(LogTypes.TraceFile, LogLevels.Fatal, CommonResource.DevUnitModuleName, ex.Message, ex);
            }
        }

        /// <summary>
        /// Builds "time,value1,value2,…," with a delimiter after every field, in ChartItems order.
        /// </summary>
        private string ParsePerformanceChartData(string pointTime, string delim, string format)
        {
            string line = pointTime + delim;
            lock (_locker)
            foreach (PerformanceChartControlItem chartItem in ChartItems)
                line += _lastReads[chartItem.ChartType].ToString() + delim;
            return line.ToString();
        }

        private void AddPerformanceTest(List<PerformanceTestTypes> testTypes)
        {
            // Runs on the UI thread because ChartItems is bound to the view. It clears and refills
            // the list when test types are given.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (testTypes != null)
                {
                    ChartItems.Clear();
                    foreach (var item in testTypes)
                        ChartItems.Add(InitializeChartItem(item));
                }
                //add Duty cycle to chart always
                ChartItems.Add(InitializeChartItem(PerformanceTestTypes.DutyCycle));
            });

        }

        /// <summary>
        /// Builds a chart item with the labels, axis title, unit and statistics flags for one
        /// quantity. Types not listed here yield null.
        /// </summary>
        private PerformanceChartControlItem InitializeChartItem(PerformanceTestTypes type)
        {
            switch (type)
            {
                case PerformanceTestTypes.Speed:
                    return new PerformanceChartControlItem
                    {
                        ChartAverageLabel = CommonResource.SpeedAverage,
                        ChartLastReadLabel = CommonResource.SpeedLastRead,
                        ChartMaxLabel = CommonResource.SpeedMax,
                        LinearAxisTitle = CommonResource.SpeedLinearAxisTitle,
                        ShowStatisticsAverage = true,
                        ShowStatisticsLastRead = true,
                        ShowStatisticsMax = true,
                        Suffix = CommonResource.SpeedChartUnit,
                        Title = CommonResource.SpeedChartTitle,
                        ChartType = PerformanceTestTypes.Speed
                    };
                case PerformanceTestTypes.DutyCycle:
                    return new PerformanceChartControlItem
                    {
                        ChartAverageLabel = CommonResource.DutyCycleAverage,
                        ChartLastReadLabel = CommonResource.DutyCycleLastRead,
                        ChartMaxLabel = CommonResource.DutyCycleMax,
                        LinearAxisTitle = CommonResource.DutyCycleLinearAxisTitle,
                        ShowStatisticsAverage = true,
                        ShowStatisticsLastRead = true,
                        ShowStatisticsMax = true,
                        Suffix = CommonResource.DutyCycleUnit,
                        Title = CommonResource.DutyCycleTitle,
                        ChartType = PerformanceTestTypes.DutyCycle
                    };
                case PerformanceTestTypes.CubicFeetPerMinute:
                    return new PerformanceChartControlItem
                    {
                        ChartAverageLabel = CommonResource.CFMAverage,
                        ChartLastReadLabel = CommonResource.CFMLastRead,
                        ChartMaxLabel = CommonResource.CFMMax,
                        LinearAxisTitle = CommonResource.CFMLinearAxisTitle,
                        ShowStatisticsAverage = true,
                        ShowStatisticsLastRead = true,
                        ShowStatisticsMax = true,
                        Suffix = CommonResource.CFMUnit,
                        Title = CommonResource.CFMTitle,
                        ChartType = PerformanceTestTypes.CubicFeetPerMinute
                    };
                case PerformanceTestTypes.Torque:
                    return new PerformanceChartControlItem
                    {
                        ChartAverageLabel = CommonResource.TorqueAverage,
                        ChartLastReadLabel = CommonResource.TorqueLastRead,
                        ChartMaxLabel = CommonResource.TorqueMax,
                        LinearAxisTitle = CommonResource.TorqueLinearAxisTitle,
                        ShowStatisticsAverage = true,
                        ShowStatisticsLastRead = true,
                        ShowStatisticsMax = true,
                        Suffix = CommonResource.TorqueUnit,
                        Title = CommonResource.TorqueTitle,
                        ChartType = PerformanceTestTypes.Torque
                    };

                default:
                    return null;
            }
        }

        private bool SendPWMRunCommand()
        {
            return _commManager.SendPwmRunCommand();
        }

        private void StopPerformanceTest()
        {
            // Stops the timer, unhooks its tick and clears every series. Chart items themselves
            // stay, so a later graph initialisation replaces them.
            IsPerformanceTestStarted = false;
            _readingTimer.Stop();
            _readingTimer.Tick -= _readingTimer_Tick;
            foreach (PerformanceChartControlItem item in ChartItems)
                item.PointsSource.Clear();
        }

        #endregion

        ProductTypes _currentConnectedMotor;
        private bool IsMotorConnected()
        {
            // Caches the product type the unit reports. Unknown means nothing answered, so the
            // user gets an error dialog and false.
            _currentConnectedMotor = _commManager.GetMotorProductType();
            if (_currentConnectedMotor == ProductTypes.Unknown)
            {
                _logger.Log(LogTypes.File, LogLevels.Fatal, CommonResource.DevUnitModuleName, CommonResource.Msg_NoMotorConnected);
                _interactivityService.ErrorDialog(CommonResource.Msg_NoMotorConnected, CommonResource.Msg_NoMotorConnectedTitle);
                return false;
            }
            return true;
        }

        private bool IsSupportedMotorProductType()
        {
            if (!_sharedVariableService.ConnectedMotor.IsKnownMotorType())
            {
                _logger.Log(LogTypes.File, LogLevels.Fatal, CommonResource.DevUnitModuleName, CommonResource.Msg_MotorNotSupported);
                _interactivityService.ErrorDialog(CommonResource.Msg_MotorNotSupported, CommonResource.Msg_MotorNotSupportedTitle);
                return false;
            }
            return true;
        }

        public bool CheckMotorConnection()
        {
            // Short-circuits, so the unsupported-type dialog only appears once a motor has been
            // found.
            return IsMotorConnected() && IsSupportedMotorProductType();
        }

        private MELVAVEL142RRConfigurationViewModel InitializeConfigurationViewModel(MELVAVEL142RRConfigurationModel configuration)
        {
            // Resolves the configuration business logic by this product type's name from the
            // service locator, not from the constructor-injected instance.
            return new MELVAVEL142RRConfigurationViewModel(configuration,
                ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(ProductTypes.MELVAVEL_142RR.ToString()), false, true);
        }

        #region Analysis
        /// <summary>
        /// The method read data from UI, validate it and display result on Analysis panel
        /// </summary>
        protected override string PerformAnalysis()
        {

            ////Get user memory
            UserMemory142RR userMemory = null;


            // When the shared model carries a program configuration that has a user memory, that
            // memory replaces `_userMemory`, so all later analysis describes the loaded program.
            var comProgramConfigurationModel = DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel;

            if (comProgramConfigurationModel != null)
            {
                // The user memory is initialised before it is read, so the model's UserMemory
                // is populated at this point.
                comProgramConfigurationModel.InitializeUserMemory();
                var umTmp = comProgramConfigurationModel.UserMemory;

                if (umTmp != null)
                {
                    userMemory = comProgramConfigurationModel.UserMemory;

                }
            }
            if (userMemory != null)
                _userMemory = userMemory;

            var sb = new StringBuilder();

            // With power off, the text is only "Power is OFF", but the analysis graph is still
            // configured and made visible.
            if (!IsPowerOn)
            {
                //No power
                sb.AppendLine("Power is OFF");
                DevelopmentUnitAndAnalyzerSharedModel.IsVisible = true;
                ConfigureGraph();
            }
            else
            {
                // Variable-speed analysis when a PWM mode is selected, discrete analysis
                // otherwise.
                sb.AppendLine(IsVariableSpeedSelected ? PerformVSpdAnalysis() : PerformTStatAnalysis());
            }
            //remove the last two char in string - will remove \r\n from the last line - no need last empty line
            return sb.ToString().TrimEnd("\r\n".ToCharArray());
        }

        private string PerformVSpdAnalysis()
        {
            // Running state uses a band. Zero duty stops the motor when the program is set to stop
            // at zero; duty at or above the on point starts it; duty below the minimum stops it.
            // Between the minimum and the on point the previous state is kept. Example: minimum 10
            // %, on 15 %: 12 % stays running if running and stays stopped if stopped.
            if (this._userMemory.MotorOffAtZeroDc && this._dutyCycle == 0)
                this.IsMotorRunning = false;
            else if (_dutyCycle >= this.MELVAVEL142ConfigurationViewModel.OnDutyCycle)
                this.IsMotorRunning = true;
            else if (_dutyCycle < this.MELVAVEL142ConfigurationViewModel.MinimumDutyCycle)
                this.IsMotorRunning = false;


            var sbVSpeed = new StringBuilder();
            sbVSpeed.AppendLine("Variable Speed Mode");
            if (IsMotorRunning)
                sbVSpeed.AppendLine("Motor Running");
            else
                sbVSpeed.AppendLine("Motor Stopped");

            string unit = string.Empty;
            string target = string.Empty;

            // The target's label and unit follow the regulation mode. Any other mode leaves both
            // empty in the text.
            if (MELVAVEL142ConfigurationViewModel.SelectedRegulationMode.Id == (int)RegulationMode.Speed)
            {
                target = "Speed";
                unit = "RPM";
            }
            else if (MELVAVEL142ConfigurationViewModel.SelectedRegulationMode.Id == (int)RegulationMode.Torque)
            {
                target = "Torque";
                unit = "oz-ft";
                
            }
            // CurrentDemand is 0 when the motor is stopped, so the target line reads 0 at any duty
            // cycle below the on point until the motor has started.
            sbVSpeed.AppendLine("Target " + target + ": " + CurrentDemand.ToString("F0") + " " + unit + " at " + this._dutyCycle.ToString("F1") + " Duty Cycle");
            sbVSpeed.AppendLine(string.Format("Off Point: {0:F0} {1} at {2:F1}% Duty Cycle", this.MELVAVEL142ConfigurationViewModel.OffDemand, unit, this.MELVAVEL142ConfigurationViewModel.MinimumDutyCycle));
            sbVSpeed.AppendLine(string.Format("On Point: {0:F0} {1} at {2:F1}% Duty Cycle", this.MELVAVEL142ConfigurationViewModel.OnDemand, unit, this.MELVAVEL142ConfigurationViewModel.OnDutyCycle));
            sbVSpeed.AppendLine(string.Format("Full On Demand: {0:F0} {1}", MELVAVEL142ConfigurationViewModel.MaximumDemand, unit));

            // Refreshes the analysis graph after the running state is set, because the annotation
            // uses CurrentDemand, which depends on it.
            ConfigureGraph();

            return sbVSpeed.ToString();
        }

        private string PerformTStatAnalysis()
        {
            var sbDiscreteSpeed = new StringBuilder();
            sbDiscreteSpeed.AppendLine("Discrete Mode");

            double maxHp = 0;
            if (DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel != null)
            {
                // First throws InvalidOperationException when no horsepower entry matches the
                // program's HP, compared in lower case.
                maxHp =
                    MetadataConfigurations.Horsepowers.First(
                        hp => hp.Value.ToLower() == DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.HP.ToString().ToLower()).Max;
            }

            // The discrete graph is reset to a 0–18 second time axis and a 0–max-horsepower demand
            // axis, with the maximum truncated to int, and is seeded with a single zero-duty
            // point.
            DevelopmentUnitAndAnalyzerSharedModel.ProgramAnalysisGraphSource.Clear();
            DevelopmentUnitAndAnalyzerSharedModel.GraphMinHorizontalAxis = 0;
            DevelopmentUnitAndAnalyzerSharedModel.GraphMaxHorizontalAxis = 18;
            DevelopmentUnitAndAnalyzerSharedModel.GraphMinVerticalAxis = 0;
            DevelopmentUnitAndAnalyzerSharedModel.GraphMaxVerticalAxis = (int) maxHp;
            DevelopmentUnitAndAnalyzerSharedModel.GraphHorizontalAxisTitle = "Time (Secs)";
            DevelopmentUnitAndAnalyzerSharedModel.GraphVerticalAxisTitle = "Demand (oz-ft)";
            DevelopmentUnitAndAnalyzerSharedModel.ProgramAnalysisGraphSource.Add(new ProgramAnalysisChartData { DutyCycle = 0 });
            //find out which tap is on
            int selectedTap = -1;
            MotorTap userTap = default(MotorTap);
            // The highest checked tap becomes the source tap: tap 3 wins over 2 and 2 over 1, so
            // with taps 1 and 3 checked the source is tap 3.
            if (IsTap3Checked)
            {
                selectedTap = 3;
                userTap = MotorTap.Tap3;
            }
            else if (IsTap2Checked)
            {
                selectedTap = 2;
                userTap = MotorTap.Tap2;
            }
            else if (IsTap1Checked)
            {
                selectedTap = 1;
                userTap = MotorTap.Tap1;
            }
            else
            {
                selectedTap = -1;
            }

            // With no tap checked, the motor is reported stopped and the method returns before any
            // tap or demand lines are added.
            if (selectedTap >= 1 && selectedTap <= 3)
            {
                IsMotorRunning = true;
                sbDiscreteSpeed.AppendLine("Motor Running");
            }
            else
            {
                IsMotorRunning = false;
                sbDiscreteSpeed.AppendLine("Motor Stopped");
                return sbDiscreteSpeed.ToString();
            }

            //now log which taps are activated
            bool anyTap = false;
            // Lists every checked tap, not just the source, for example "Activated Taps: Tap1
            // Tap3".
            sbDiscreteSpeed.Append("Activated Taps:");
            if (this.IsTap1Checked)
            {
                sbDiscreteSpeed.Append(" Tap1");
                anyTap = true;
            }

            if (this.IsTap2Checked)
            {
                sbDiscreteSpeed.Append(" Tap2");
                anyTap = true;
            }

            if (this.IsTap3Checked)
            {
                sbDiscreteSpeed.Append(" Tap3");
                anyTap = true;
            }

            if (anyTap == false)
                sbDiscreteSpeed.Append(" None");
            sbDiscreteSpeed.AppendLine();


            if (selectedTap >= 1 && selectedTap <= 3)
            {
                if (this.IsTap3Checked)
                {
                    sbDiscreteSpeed.AppendFormat("Source Tap: {0}", "Tap" + 3);
                }
                else
                {
                    sbDiscreteSpeed.AppendFormat("Source Tap: {0}", "Tap" + selectedTap);
                }
                sbDiscreteSpeed.AppendLine();
            }

            double d100 = _userMemory != null ? (double)_userMemory.Demand(userTap) / 255 : 0;
            if (_userMemory != null)
                _userMemory.GetFullOutputTorque();

            double tdelay = _userMemory != null ?_userMemory.OffDelay(userTap): 0;

            double taptorque = 0;

            double offdelay = 0;

            // Taps are indexed by tap number minus one, so the program's Taps list must hold
            // entries for taps 1 to 3 in that order. Without a program or taps, demand and off
            // delay stay 0.
            if (DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel != null && DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps != null && DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps.Count > 0)
            {
                // The full output torque for the program's horsepower and motor type scales a
                // tap's demand into oz-ft.
                float maxOutputTorque =
                    DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.UserMemory.GetFullOutputTq(
                        DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.HP,
                        DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.UserMemory.MotorProductType);

                switch (selectedTap)
                {
                    case 1:
                        taptorque = DemandUnitConverterHelper.DemandToOz(
                            DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps[0].Demand,
                            maxOutputTorque);
                        // The off delay comes back as text from the user memory and is parsed to a
                        // double for display.
                        offdelay = double.Parse(_userMemory.RptOffDelay(DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps[0].MotorTap, _userMemory));
                        break;
                    case 2:
                        taptorque = DemandUnitConverterHelper.DemandToOz(
                            DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps[1].Demand,
                            maxOutputTorque);
                        offdelay = double.Parse(_userMemory.RptOffDelay(DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps[1].MotorTap, _userMemory));
                        break;
                    case 3:
                        taptorque = DemandUnitConverterHelper.DemandToOz(
                            DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps[2].Demand,
                            maxOutputTorque);
                        offdelay = double.Parse(_userMemory.RptOffDelay(DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.Taps[2].MotorTap, _userMemory));
                        break;
                    default:
                   
                        break;
                }
            }

            sbDiscreteSpeed.AppendLine(string.Format("Target Demand: {0:F2} oz-ft", taptorque));
            sbDiscreteSpeed.AppendLine(string.Format("Off Delay: {0:F2} Seconds", offdelay));

            return sbDiscreteSpeed.ToString();
        }

        /// <summary>
        /// The method setup graph:
        /// Load data on Analysis panel 
        /// </summary>
        protected void ConfigureGraph()
        {
            double maxHp = 0;
            if (DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel != null)
            {
                // The same horsepower lookup as in discrete analysis, but compared
                // case-insensitively with the current culture. It also throws when nothing
                // matches.
                maxHp =
                    MetadataConfigurations.Horsepowers.First(
                        hp => string.Equals(hp.Value, DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel.HP.ToString(), StringComparison.CurrentCultureIgnoreCase)).Max;
            }

            // The shared model builds the axes from maximum demand, regulation mode, speed type
            // and horsepower before the data sources are assigned.
            DevelopmentUnitAndAnalyzerSharedModel.ConfigureGraph(MELVAVEL142ConfigurationViewModel.MaximumDemand, MELVAVEL142ConfigurationViewModel.SelectedRegulationMode.Id, IsVariableSpeedSelected, maxHp);

            // The chart sources and annotation are set on the UI thread because the chart binds to
            // them.
            Application.Current.Dispatcher.Invoke(() =>
            {
                DevelopmentUnitAndAnalyzerSharedModel.AnalysisDataChartOffSource = MELVAVEL142ConfigurationViewModel.AnalysisDataChartOffSource;
                DevelopmentUnitAndAnalyzerSharedModel.AnalysisDataChartSource = MELVAVEL142ConfigurationViewModel.AnalysisDataChartSource;
                // In variable-speed mode with a positive duty cycle, the annotation marks (duty
                // cycle, current demand); otherwise it sits at the origin.
                if (IsVariableSpeedSelected)
                {
                    DevelopmentUnitAndAnalyzerSharedModel.VerticalDataAnnotaion = DutyCycle > 0 ? DutyCycle : 0;
                    DevelopmentUnitAndAnalyzerSharedModel.HorizontalDataAnnotaion = DutyCycle > 0 ? CurrentDemand : 0;
                }
                else
                {
                    DevelopmentUnitAndAnalyzerSharedModel.VerticalDataAnnotaion = 0;
                    DevelopmentUnitAndAnalyzerSharedModel.HorizontalDataAnnotaion = 0;
                }
            });
        }

        #endregion

        #region Commands
        protected void HelpMainCommandExecute()
        {
            _helpService.OpenHelp(CommonResource.DevUnitMainHelpPageUrl);
        }

        private void ChangeAppearance(AppearanceChangedEventArgs args)
        {
            // The explain panel is reset to unchecked whenever the appearance changes, and the
            // link's visibility follows the new setting.
            ExplainIsChecked = false;
            ExplainLinkVisibility = args.ShowOnScreenHelpMessage;
        }

        private void DevelopmentUnitDescriptorBase_CurrentValuesRead(object sender, DevUnitCurrentInputsReadEventArgs e)
        {
            // Input readings are ignored while power is off, so the tap LEDs keep the cleared
            // state that power-off set.
            if (!IsPowerOn)
                return;
            // Packs the three line bytes into one value, Line0 highest: 0x01, 0x02, 0x03 give
            // 0x010203.
            var read = (((uint)e.Line0) << 16) + (((uint)e.Line1) << 8) + e.Line2;
            // Decoding is given the checked taps, so the returned flags can depend on which taps
            // the user asked for as well as on the raw lines.
            var tapSignalStatus = _devUnitDescriptor.DecodeReceivedSignals(read, IsTap1Checked, IsTap2Checked, IsTap3Checked, false, false);
            IsTap1BlinkingGreen = IsTap1BlinkingRed = false;
            IsTap2BlinkingGreen = IsTap2BlinkingRed = false;
            IsTap3BlinkingGreen = IsTap3BlinkingRed = false;
            // Each tap's green and red flags are tested on their own, so both can be lit at once.
            IsTap1BlinkingGreen = (tapSignalStatus & TapSignalStatus.TAP1_OFF_SIGNAL_ON) == TapSignalStatus.TAP1_OFF_SIGNAL_ON;
            IsTap1BlinkingRed = (tapSignalStatus & TapSignalStatus.TAP1_ON_SIGNAL_OFF) == TapSignalStatus.TAP1_ON_SIGNAL_OFF;
            IsTap2BlinkingGreen = (tapSignalStatus & TapSignalStatus.TAP2_OFF_SIGNAL_ON) == TapSignalStatus.TAP2_OFF_SIGNAL_ON;
            IsTap2BlinkingRed = (tapSignalStatus & TapSignalStatus.TAP2_ON_SIGNAL_OFF) == TapSignalStatus.TAP2_ON_SIGNAL_OFF;
            IsTap3BlinkingGreen = (tapSignalStatus & TapSignalStatus.TAP3_OFF_SIGNAL_ON) == TapSignalStatus.TAP3_OFF_SIGNAL_ON;
            IsTap3BlinkingRed = (tapSignalStatus & TapSignalStatus.TAP3_ON_SIGNAL_OFF) == TapSignalStatus.TAP3_ON_SIGNAL_OFF;
        }



        private Command _refreshCommand;
        public Command RefreshCommand
        {
            get { return _refreshCommand ?? (_refreshCommand = new Command(RefreshExecute)); }
            set { _refreshCommand = value; }
        }
        private void RefreshExecute()
        {
            // Nothing is plotted until the reading task has stored at least one value.
            if (_lastReads.Count == 0)
                return;
            //1. Get point time from StartMonitoringTime
            TimeSpan pointTime = (DateTime.Now.TimeOfDay).Subtract(StartMonitoringTime);
            //3. Add points calculated from last reads to chart items
            AddItemToChart(pointTime);
            //4. If logging of points to file enalbed, save points
            if (_isLogEnabled)
                FileLoggingExecute(pointTime.ToString("mm\\:ss"));

        }

        private Command _startCommand;
        public Command StartCommand
        {
            get { return _startCommand ?? (_startCommand = new Command(StartExecute)); }
            set { _startCommand = value; }
        }
        private void StartExecute()
        {

            // A resume keeps the earlier origin: started at 10:00:00, stopped at 10:00:30 and
            // resumed at 10:01:00, the next point lands near 01:00, not 00:30.
            if (_isPaused)
                _isPaused = false;
            else
                StartMonitoringTime = DateTime.Now.TimeOfDay;
            _readingTimer.Start();
        }

        private Command _stopCommand;
        public Command StopCommand
        {
            get { return _stopCommand ?? (_stopCommand = new Command(StopExecute)); }
            set { _stopCommand = value; }
        }
        private void StopExecute()
        {
            // Only pauses sampling. Chart data, queued duty cycles and the tick subscription stay
            // as they are.
            _isPaused = true;
            _readingTimer.Stop();
        }
        private Command _StopTapCommand;
        public Command StopTapCommand
        {
            get
            {
                return _StopTapCommand ??
                       (_StopTapCommand =
                           new Command(() =>
                           {
                               // Does nothing while power is off. In variable-speed mode it sends
                               // the stop with the current duty cycle.
                               if (!IsPowerOn)
                                   return;
                               if (IsVariableSpeedSelected)
                               {
                                   _developmentUnitDescriptor.DutyCycle = Convert.ToByte(DutyCycle);
                                   _commManager.StopVariableSpeedTest(_developmentUnitDescriptor);
                               }
                               else
                               {
                                   // In discrete mode it writes the current tap selection to the
                                   // input lines and announces the change, so the unit follows
                                   // whatever taps are checked at that moment.
                                   uint inputline0 = GetDiscreteTestInputLinesValue();
                                   _developmentUnitDescriptor.InputLines[0] = Convert.ToByte((inputline0 >> 16) & 0xff);
                                   _developmentUnitDescriptor.InputLines[1] = Convert.ToByte((inputline0 >> 8) & 0xff);
                                   _developmentUnitDescriptor.InputLines[2] = Convert.ToByte(inputline0 & 0xff);
                                   _developmentUnitDescriptor.TriggerInputLinesChanged(this, null);
                               }
                               PerformProgramAnalysis();
                           },
                           () => true));
            }
        }

        private uint GetDiscreteTestInputLinesValue()
        {
            // ORs together the signal mask of each checked tap. With no tap checked the result is
            // 0, which clears all lines.
            uint discreteInputLine = 0;
            if (IsTap1Checked)
                discreteInputLine |= _developmentUnitDescriptor.Tap1SignalInput;
            if (IsTap2Checked)
                discreteInputLine |= _developmentUnitDescriptor.Tap2SignalInput;
            if (IsTap3Checked)
                discreteInputLine |= _developmentUnitDescriptor.Tap3SignalInput;
            return discreteInputLine;
        }



        /// <summary>
        /// Command action performed on click
        /// </summary>
        public override Command HelpMainCommand
        {
            get { return _helpMainCommand ?? (_helpMainCommand = new Command(HelpMainCommandExecute)); }
            set { _helpMainCommand = value; }
        }
        private Command _helpMainCommand;

        public override Command ReadFromMotorCommand
        {
            get { return _readFromMotorCommand ?? (_readFromMotorCommand = new Command(ReadFromMotorExecute, ReadFromMotorCanExecute)); }
        }
        private Command _readFromMotorCommand;

        /// <summary>
        /// Power-on starts the test in a background task, so serial communication does not block
        /// the UI.
        /// </summary>
        public override Command PowerOnCommand
        {
            get
            {
                return _powerOnCommand ??
                       (_powerOnCommand =
                           new Command(
                               () =>
                               {
                                   Task.Factory.StartNew(() =>
                                   {
                                       var started = false;
                                       // Power is set on before the test starts, so bound state
                                       // and commands update at once. If the start fails, it is
                                       // cleared again below.
                                       IsPowerOn = true;
                                       _sharedVariableService.ConnectedMotor.IsBusy = true;
                                    
                                       if (IsVariableSpeedSelected)
                                       {
                                           // The duty cycle is truncated to a short before the
                                           // byte conversion, so 45.7 is sent as 45.
                                           _devUnitDescriptor.DutyCycle = Convert.ToByte((short)DutyCycle);
                                           started = _commManager.StartVariableSpeedTest(_developmentUnitDescriptor, false);
                                           _readingTimer.Tick -= _readingTimer_Tick;
                                           _readingTimer.Tick += _readingTimer_Tick;
                                       }
                                       else
                                       {
                                           uint inputline0 = GetDiscreteTestInputLinesValue();
                                           _devUnitDescriptor.InputLines[0] = Convert.ToByte((inputline0 >> 16) & 0xff);
                                           _devUnitDescriptor.InputLines[1] = Convert.ToByte((inputline0 >> 8) & 0xff);
                                           _devUnitDescriptor.InputLines[2] = Convert.ToByte(inputline0 & 0xff);
                                           // Discrete taps are driven with the signal frequency
                                           // fixed at 60.
                                           _devUnitDescriptor.SignalFrequency = 60;
                                           started = _commManager.StartDiscreteSpeedsTest(_developmentUnitDescriptor, false);
                                       }
                                       if (started)
                                       {
                                           PerformProgramAnalysis();
                                           _logger.Info(LogTypes.File, Resources.LOGGING_MODULE_NAME, "Power on");
                                       }
                                       else
                                       {
                                           // A failed start rolls back power and busy state and
                                           // publishes power off, so other views do not show the
                                           // test as running.
                                           IsPowerOn = false;
                                           _communicationService.PublishEvent<DevelopmentUnitAndAnalyzerPowerOnEvent, DevelopmentUnitAndAnalyzerPowerOnEventArgs>(new DevelopmentUnitAndAnalyzerPowerOnEventArgs { IsPowerOn = IsPowerOn });
                                           _sharedVariableService.ConnectedMotor.IsBusy = false;
                                           _logger.Log(LogTypes.File, LogLevels.Fatal, Resources.LOGGING_MODULE_NAME, "Could not start test.");
                                       }
                                   });
                               },
                               () => CommandcanExecute()));
            }
        }
        private Command _powerOnCommand;

        /// <summary>
        /// Poweroff command is defined to stop the communication and erase the graph. 
        /// </summary>
        public override Command PowerOffCommand
        {
            get
            {
                return _powerOffCommand ?? (_powerOffCommand = new Command(() =>
                {
                    // Safe to call when power is already off; it returns without doing anything.
                    if (!IsPowerOn)
                        return;
                    IsPowerOn = false;
                    // Power off is published before the hardware stop, so listeners update even if
                    // the stop itself fails.
                    _communicationService.PublishEvent<DevelopmentUnitAndAnalyzerPowerOnEvent, DevelopmentUnitAndAnalyzerPowerOnEventArgs>(new DevelopmentUnitAndAnalyzerPowerOnEventArgs { IsPowerOn = false });
                    if (IsVariableSpeedSelected)
                    {
                        _devUnitDescriptor.DutyCycle = Convert.ToByte((short)DutyCycle);
                        _commManager.StopVariableSpeedTest(_developmentUnitDescriptor);
                        // Only the variable-speed branch releases the busy lock and stops
                        // sampling. Both branches clear the busy flag at the end.
                        _sharedVariableService.ConnectedMotor.ReleaseBusy(_powerOnOffMotorLock);
                        StopPerformanceTest();
                    }
                    else
                    {
                        _developmentUnitDescriptor.InputLines[0] = 0;
                        _developmentUnitDescriptor.InputLines[1] = 0;
                        _developmentUnitDescriptor.InputLines[2] = 0;
                        _commManager.StopDiscreteSpeedsTest(_developmentUnitDescriptor);
                    }
                    // The tap LEDs are cleared here because the input-read handler ignores
                    // readings once power is off.
                    IsTap1BlinkingRed = IsTap1BlinkingGreen = false;
                    IsTap2BlinkingRed = IsTap2BlinkingGreen = false;
                    IsTap3BlinkingRed = IsTap3BlinkingGreen = false;
                    // Reruns analysis, which now takes the power-off path and reports "Power is
                    // OFF".
                    PerformProgramAnalysis();
                    _logger.Info(LogTypes.File, CommonResource.DevUnitModuleName, CommonResource.Msg_DevUnitAndAnalyzerPowerIsOff);
                    _sharedVariableService.ConnectedMotor.IsBusy = false;
                }, () => IsPowerOn && _sharedVariableService.ConnectedMotor.MotorTypeIdentifier == (int)productType));
            }
        }
        private Command _powerOffCommand;



        /// <summary>
        /// Command ment to manipulate UI content when new mode is selected
        /// </summary>
        public ICommand SelectedModeChangedCommand
        {
            get
            {
                return _SelectedModeChangedCommand ??
                                (_SelectedModeChangedCommand =
                                 new Command(() =>
                                 {
                                     if (SelectedMode == null)
                                         return;
                                     // Mode labels are shown, and variable speed selected, only
                                     // for the PWM and Autoswitch PWM/DSI values.
                                     DevelopmentUnitAndAnalyzerSharedModel.ShowLabels = (SelectedMode.Value == "PWM" || SelectedMode.Value == "AutoswitchPwmDsi");
                                     IsVariableSpeedSelected = (SelectedMode.Value == "PWM" || SelectedMode.Value == "AutoswitchPwmDsi");
                                     IsDiscreteSpeedSelected = SelectedMode.Value.Equals("TSTAT", StringComparison.InvariantCultureIgnoreCase) || SelectedMode.Value.Equals("TSTAT", StringComparison.InvariantCultureIgnoreCase);
                                     // While powered, the running test is switched: the busy flag
                                     // is set and the old mode's test is stopped before the new
                                     // one is started.
                                     if (IsPowerOn)
                                     {
                                         _sharedVariableService.ConnectedMotor.IsBusy = true;
                                         if (IsVariableSpeedSelected)
                                         {
                                             // Clears the discrete lines and stops the discrete
                                             // test, then restarts graphs before starting the PWM
                                             // test, so sampling uses charts that match the new
                                             // mode.
                                             _devUnitDescriptor.InputLines[0] = 0;
                                             _devUnitDescriptor.InputLines[1] = 0;
                                             _devUnitDescriptor.InputLines[2] = 0;
                                             _commManager.StopDiscreteSpeedsTest(_developmentUnitDescriptor);
                                             StopPerformanceTest();
                                             var abort = InitiatePerformanceGraph();
                                             if (abort)
                                                 PowerOffCommand.Execute();
                                             else
                                             {
                                                 _devUnitDescriptor.DutyCycle = Convert.ToByte((short)DutyCycle);
                                                 _commManager.StartVariableSpeedTest(_developmentUnitDescriptor, false);
                                                 // Re-hooks the tick handler that StopPerformanceTest
                                                 // removed. The timer itself only runs after the
                                                 // start command.
                                                 _readingTimer.Tick += _readingTimer_Tick;
                                             }
                                         }
                                         else
                                         {
                                             // Duty cycle 0 is written before the variable-speed
                                             // stop, then the taps' input lines are sent and the
                                             // discrete test is started at 60.
                                             _devUnitDescriptor.DutyCycle = 0;
                                             _commManager.StopVariableSpeedTest(_developmentUnitDescriptor);
                                             uint inputline0 = GetDiscreteTestInputLinesValue();
                                             _devUnitDescriptor.InputLines[0] = Convert.ToByte((inputline0) >> 16 & 0xff);
                                             _devUnitDescriptor.InputLines[1] = Convert.ToByte((inputline0) >> 8 & 0xff);
                                             _devUnitDescriptor.InputLines[2] = Convert.ToByte(inputline0 & 0xff);
                                             _devUnitDescriptor.SignalFrequency = 60;
                                             _commManager.StartDiscreteSpeedsTest(_developmentUnitDescriptor, false);
                                         }
                                     }
                                     // Published on every execution, whether or not power is on,
                                     // so other modules learn the mode Value.
                                     _communicationService.PublishEvent<OperatingModeChangedEvent, OperatingModeChangedEventArgs>(new OperatingModeChangedEventArgs { OperatingMode = SelectedMode.Value });

                                     PerformProgramAnalysis();
                                 }));
            }
        }
        private ICommand _SelectedModeChangedCommand;

        /// <summary>
        /// The method will apply feacher parameter (DC, Speed,... ) to motor
        /// </summary>
        public Command ApplyDutyCycleCommand
        {
            get
            {
                return _applyDutyCycleCommand ??
                                (_applyDutyCycleCommand = new Command(() =>
                                {
                                    DutyCycle = TempDutyCycle;

                                    // Convert.ToByte rounds the float to the nearest whole number
                                    // and throws OverflowException outside 0–255, so 45.7 is sent
                                    // as 46.
                                    _devUnitDescriptor.DutyCycle = Convert.ToByte(DutyCycle);
                                    // The unit is told about the new duty cycle straight away
                                    // through the descriptor.
                                    _devUnitDescriptor.TriggerDutyCycleChanged(this, null);
                                    PerformProgramAnalysis();

                                    if (_dutyCycleQueue == null)
                                        _dutyCycleQueue = new Queue();

                                    // The value is also queued for the timer tick, which sends it
                                    // through the communication manager and records it as the last
                                    // applied value. The cast truncates, so 45.7 queues 45.
                                    lock (_locker)
                                        _dutyCycleQueue.Enqueue((int)DutyCycle);
                                },
                                () => (_sharedVariableService.ConnectedMotor.MotorTypeIdentifier > 0) && IsPowerOn));
            }
        }
        private Command _applyDutyCycleCommand;

        public override Command AllStopCommand
        {
            get
            {
                return _allStopCommand ??
                       (_allStopCommand =
                           new Command(
                               () =>
                               {
                                   // In variable-speed mode it sends the stop with the current
                                   // duty cycle. In discrete mode it unchecks all taps and zeroes
                                   // the lines.
                                   if (IsVariableSpeedSelected)
                                   {
                                       _developmentUnitDescriptor.DutyCycle = Convert.ToByte(DutyCycle);
                                       _commManager.StopVariableSpeedTest(_developmentUnitDescriptor);
                                   }
                                   else
                                   {
                                       IsTap1Checked = false;
                                       IsTap2Checked = false;
                                       IsTap3Checked = false;
                                       _developmentUnitDescriptor.InputLines[0] = 0;
                                       _developmentUnitDescriptor.InputLines[1] = 0;
                                       _developmentUnitDescriptor.InputLines[2] = 0;
                                       // The line change is only sent to the unit while power is
                                       // on. With power off, only the flags and descriptor bytes
                                       // change.
                                       if(IsPowerOn)
                                            _developmentUnitDescriptor.TriggerInputLinesChanged(this, null);
                                   }
                                   PerformProgramAnalysis();
                               },
                               () => (_sharedVariableService.ConnectedMotor.MotorTypeIdentifier > 0) &&
                                                          IsTurnOffAllTapsChecked));
            }
        }
        private Command _allStopCommand;
        #endregion

        /// <summary>
        /// Read program data from Motor
        /// </summary>
        private void ReadFromMotorExecute()
        {
            // Reading is moved off the UI thread. The thread method returns UI work to the
            // dispatcher itself.
            Task.Run(() => ReadFromMotorExecuteThread());
        }

        /// <summary>
        /// Read program data from Motor thread
        /// </summary>
        private void ReadFromMotorExecuteThread()
        {
            var result = false;

            // Stops before any notification or busy flag when the base check reports that the
            // connected motor type has changed.
            if (CheckConnectedMotorTypeChanged())
                return;

            int notificationId = _interactivityService.ShowNotification(CommonResource.Msg_ReadFromMotor);
            //Receive error code
            MotorReadCode errorCode = default(MotorReadCode);
            try
            {
                // The motor is marked busy for the whole read. The finally block always clears it,
                // even after an exception.
                _sharedVariableService.ConnectedMotor.IsBusy = true;
                // On success the read fills `_userMemory` in place. The error code tells a user
                // abort apart from a failure.
                if (_motorProgramService.ReadFromMotor(_userMemory, out errorCode, false, true))
                {
                    // Invoke is synchronous, so `result` is set before the check below. The model,
                    // mode and event work run on the UI thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        //Create configuration model with data form user memory
                        var model = new MELVAVEL142RRConfigurationModel(_userMemory);

                        // The mode is chosen by matching its Id to the operating mode stored in
                        // the motor's memory. No match leaves SelectedMode null, and the
                        // mode-change command then returns early.
                        SelectedMode =
                            MetadataConfigurations.Modes.FirstOrDefault(
                                mode => mode.Id == (int)_userMemory.OpMode);

                        // The mode change runs before the model is stored, so a powered test is
                        // switched to the motor's mode first.
                        SelectedModeChangedCommand.Execute(null);

                        DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel = model;
                        _communicationService.PublishEvent<DevUnitAnalyzerDataReadedEvent>(null);
                        result = true;
                    });
                }
                _interactivityService.HideNotification(notificationId);
                // Zeroed so the finally block does not hide the notification a second time.
                notificationId = 0;
                if (result==false)
                {
                    // A user abort is only logged. Any other failure is also shown to the user as
                    // an error dialog.
                    if (errorCode == MotorReadCode.Abort)
                    {
                        _logger.Log(LogTypes.File, LogLevels.Error, CommonResource.DevUnitModuleName,
                                    CommonResource.Msg_ReadFromMotorAborted);
                    }
                    else
                    {
                        _logger.Log(LogTypes.File, LogLevels.Fatal, CommonResource.DevUnitModuleName, CommonResource.Msg_DataReadFailureOutput);
                        _interactivityService.ErrorDialog(CommonResource.Msg_DataReadFailure, CommonResource.Title_MotorReadFailure);
                    }
                }
                else
                {
                    // If all worked, log this as success!  Good to have as a timestamp anyway
                    _logger.Info(LogTypes.File, CommonResource.DevUnitModuleName, CommonResource.Msg_ReadFromMotorSuccess);
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogTypes.File, LogLevels.Fatal, CommonResource.DevUnitModuleName, CommonResource.Msg_ReadFromMotorError);
                _logger.Error(LogTypes.TraceFile, CommonResource.DevUnitModuleName, ex.Message, ex);
            }
            finally
            {
                if (notificationId != 0)
                    _interactivityService.HideNotification(notificationId);
                _sharedVariableService.ConnectedMotor.IsBusy = false;
            }
        }

        /// <summary>
        /// The method read the data from motor and will populate it on UI
        /// </summary>
        /// <returns></returns>
        private bool ReadFromMotorCanExecute()
        {
            // Read uses the same enabled rule as power-on.
            return CommandcanExecute();
        }

        #endregion
        #endregion
    }
}
