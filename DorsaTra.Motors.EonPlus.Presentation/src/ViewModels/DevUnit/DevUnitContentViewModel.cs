/*
 * Runs a bench-test screen for one motor type: it powers the motor on and off through the comm
 * manager, switches operating mode, applies duty cycles, reads the motor's program back, and
 * builds analysis text and graph data for the expected operating point. Power-on runs on a
 * background task, marks the shared connected motor busy, and in speed-capable modes fits a
 * straight duty-to-speed line and starts the variable-speed test; power-off undoes these steps. A
 * 200 ms timer hands each tick to a task that sends any queued duty cycle, polls speed and
 * airflow, derives torque from the line, and stores the newest values in a locked dictionary. A
 * separate refresh command turns those values into chart points and, when logging is on, appends a
 * CSV row. Mode, power and duty-cycle changes each end by recomputing the analysis.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Common.Models;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonPlus.BusinessLogic;
using DorsaTra.Motors.EonPlus.Infrastructure.Interfaces;
using DorsaTra.Motors.EonPlus.Infrastructure.Models;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.DevUnit;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonPlus.Resources;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;
using DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Enum;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Models;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Motors.EonPlus.Presentation.ViewModels.DevUnit
{
    /// <summary>
    /// Overrides the power, read, help and all-stop commands and the analysis text of its base, and
    /// hands the shared services to the base in the constructor.
    /// </summary>
    public class DevUnitContentViewModel : DevUnitContentViewModelBase
    {
        private readonly IAppLogger _logger;
        private readonly IApplicationSettingsServiceBase _applicationSettingsService;
        private readonly ICommunicationService _communicationService;
        private readonly EonPlusConfigurationBusinessLogic _configurationBusinessLogic;
        private readonly IInteractivityService _interactivityService;
        private readonly ICommManager _commManager;
        private readonly ISharedVariablesService _sharedVariableService;
        private readonly EonPlusDevUnitBusinessLogic _devUnitDescriptor;
        private readonly IHelpService _helpService;
        private readonly IEonPlusMotorProgramService _motorProgramService;
        private readonly IMotorPWMSupport _motorPWMSupport;
        /// <summary>
        /// Program memory used for the speed and demand calculations. ReadFromMotor fills it in
        /// place, and PerformAnalysis replaces it when the shared model holds a program.
        /// </summary>
        private UserMemoryEonPlus _userMemory;
        /// <summary>
        /// Newest reading for each chart type. Timer tasks write it, and the refresh command and
        /// file logging read it; all writes go through _locker.
        /// </summary>
        private Dictionary<PerformanceTestTypes, object> _lastReads;
        /// <summary>
        /// Fires every 200 ms on the dispatcher. Each tick only starts a background task, so device
        /// I/O does not hold the UI thread.
        /// </summary>
        private DispatcherTimer _readingTimer;
        /// <summary>
        /// Duty cycles waiting to go to the motor. The apply command stores them as boxed ints, and
        /// the timer sends one per tick.
        /// </summary>
        private Queue _dutyCycleQueue;
        /// <summary>
        /// Set while a tick's task is working, so an overlapping tick returns without touching the
        /// device.
        /// </summary>
        private bool _isreading;
        /// <summary>
        /// Last duty cycle actually sent. It feeds the torque line and the duty-cycle chart, and
        /// stays 0 until the first queued value is applied.
        /// </summary>
        private short _dutyCycleLastApply;
        /// <summary>
        /// Token from SetBusyWithWait taken at power-on. It is handed back to ReleaseBusy on
        /// power-off, on a mode change out of speed control, and on a failed tick.
        /// </summary>
        private Guid _powerOnOffMotorLock;
        /// <summary>
        /// Multiplier for raw speed readings; InitiatePerformanceGraph sets it to 1.
        /// </summary>
        private uint _speedCalculationFactor;
        /// <summary>
        /// Slope and intercept of the straight duty-cycle-to-rpm line. They are recomputed at each
        /// graph start and give the torque value on every tick.
        /// </summary>
        private double _motorSlope;
        private double _motorIntercept;
        /// <summary>
        /// True after StopCommand, so the next StartCommand resumes without resetting the start
        /// time.
        /// </summary>
        private bool _isPaused;
        private ProductTypes _currentConnectedMotor;
        public TimeSpan _startMonitoringTime;
        private int _maxChartWidthInMilliseconds;
        /// <summary>
        /// Filled by the save dialog through a ref argument. Each log row reopens this path.
        /// </summary>
        private string _loggingFileName = string.Empty;
        /// <summary>
        /// Keeps writes to _lastReads from overlapping when tick tasks run on different threads.
        /// </summary>
        private readonly object _locker = new object();
        private bool _isLogEnabled;
        /// <summary>
        /// Supplies the demand and duty-cycle limits to the analysis, the torque line and the
        /// graph. It is rebuilt whenever the configuration model is replaced.
        /// </summary>
        private EonPlusConfigurationViewModel _eonPlusConfigurationViewModel;
        private IdValueText _selectedMode;
        private IdValueText _SelectedFrequency;
        private bool _isPowerOn;
        private bool _IsSupportedSpeedSelected;
        private float _dutyCycle;
        private float _tempDutyCycle;
        private bool _isMotorRunning;
        private Command _refreshCommand;
        private Command _startCommand;
        private Command _stopCommand;
        private Command _helpMainCommand;
        private Command _readFromMotorCommand;
        private Command _powerOnCommand;
        private Command _powerOffCommand;
        private ICommand _SelectedModeChangedCommand;
        private Command _applyDutyCycleCommand;
        private Command _allStopCommand;

        public DevUnitContentViewModel(
            IAppLogger logger,
            ICommunicationService communicationService,
            IConfigurationBusinessLogic configurationBusinessLogic,
            INavigationService navigationService,
            IInteractivityService interactivityService,
            ICommManager commManager,
            ISharedVariablesService sharedVariableService,
            IApplicationSettingsServiceBase applicationSettingsService,
            IDevUnitDescriptor devUnitDescriptor,
            IMiscellaneous miscellaneous,
            IHelpService helpService,
            IEonPlusMotorProgramService motorProgramService,
            DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel,
            IMotorPWMSupport motorPWMSupport)
            : base(communicationService, commManager, logger, sharedVariableService,
                interactivityService, applicationSettingsService)
        {
            // Identifies this screen's motor type. PowerOffCommand compares it with the connected
            // motor's type id.
            productType = ProductTypes.EonPlus;
            _logger = logger;
            _communicationService = communicationService;
            // The `as` casts need the container to supply the EonPlus implementations. Any other
            // type leaves the field null, and for the descriptor the event subscription below then
            // throws during construction.
            _configurationBusinessLogic = configurationBusinessLogic as EonPlusConfigurationBusinessLogic;
            _interactivityService = interactivityService;
            _commManager = commManager;
            _sharedVariableService = sharedVariableService;
            _applicationSettingsService = applicationSettingsService;
            _devUnitDescriptor = devUnitDescriptor as EonPlusDevUnitBusinessLogic;
            _helpService = helpService;
            _developmentUnitAndAnalyzerSharedModel = developmentUnitAndAnalyzerSharedModel;
            _motorProgramService = motorProgramService;
            _motorPWMSupport = motorPWMSupport;

            // Watches its own property changes so that a power change re-evaluates which commands
            // are available.
            PropertyChanged += DevelopmentUnitAndAnalyzerViewModel_PropertyChanged;
            _sharedVariableService.ConnectedMotor.PropertyChanged += new
                System.ComponentModel.PropertyChangedEventHandler(ConnectedMotor_PropertyChanged);
            _devUnitDescriptor.DevUnitTestAborted += developmentUnitDescriptorBase_DevUnitTestAborted;

            // A fresh user memory supplies the serial number now, and the speed curve until a
            // loaded or read program replaces it.
            _userMemory = motorProgramService.CreateUserMemory() as UserMemoryEonPlus;
            MetadataConfigurations = (EonPlusMetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();

            // The starting mode and frequency are the entries the metadata marks as selected. If
            // no mode is marked, FirstOrDefault yields null and the Id check below throws.
            SelectedMode = MetadataConfigurations.Modes.Where(mode => mode.Selected).FirstOrDefault();
            SelectedFrequency = MetadataConfigurations.Frequencies.Where(frequency => frequency.Selected).FirstOrDefault();
            // Speed control starts enabled when the mode id is 0 or 8. The mode-changed command
            // decides by the mode's Value text instead.
            IsSupportedSpeedSelected = SelectedMode.Id == 0 || SelectedMode.Id == 8;
            DevelopmentUnitAndAnalyzerSharedModel.SerialNumber = _userMemory.SerialNumberAsBase36;

            // The configuration model and its view model both start from metadata defaults until a
            // program is loaded or read.
            var configuration = (EonPlusConfigurationModel)configurationBusinessLogic.GetMetaDataAsConfigurationModel();
            EonPlusConfigurationModel = configuration;
            _eonPlusConfigurationViewModel = this.InitializeConfigurationViewModel(configuration);

            this.IsPerformanceTestStarted = false;
            // The timer is created and its tick handler attached once here. StopPerformanceTest
            // detaches the handler and the mode-change path reattaches it.
            InitializeTimer();
            this.MaxChartWidthInMilliseconds = applicationSettingsService.SystemSettings.DevUnitMaxChartWidthInMilliseconds;

            this.ChartItems = new System.Collections.ObjectModel.ObservableCollection<PerformanceChartControlItem>();
            _lastReads = new Dictionary<PerformanceTestTypes, object>();
        }

        /// <summary>
        /// Reacts to program data loaded elsewhere and ignores events for other product types.
        /// </summary>
        protected override void LoadedProgramInfo(DevUnitAnalyzerDataLoadedEventArgs devUnitAnalyzerDataLoadedEventArgs)
        {
            if (devUnitAnalyzerDataLoadedEventArgs.ProductType == ProductTypes.EonPlus)
            {
                if (devUnitAnalyzerDataLoadedEventArgs.IsDefaultValuesLoaded)
                {
                    this.SelectedMode = MetadataConfigurations.Modes.FirstOrDefault(mode => mode.Selected);
                    this.SelectedFrequency = MetadataConfigurations.Frequencies.FirstOrDefault(frequency => frequency.Selected);
                    // On a defaults reset, only the exact Value PWM turns speed control on. The
                    // slider goes back to 0, which also zeroes DutyCycle through the TempDutyCycle
                    // setter.
                    this.IsSupportedSpeedSelected = SelectedMode.Value == "PWM";
                    this.TempDutyCycle = 0f;
                    this.EonPlusConfigurationModel = this._configurationBusinessLogic.GetMetaDataAsConfigurationModel() as EonPlusConfigurationModel;
                }
                else
                {
                    // The event carries the mode as an enum name. Enum.Parse turns it into an
                    // OperatingMode whose integer must equal a mode Id, and an unknown name throws
                    // ArgumentException. Running the mode-changed command then brings the speed
                    // flag, graph visibility and any running test in line with the new mode.
                    this.SelectedMode = MetadataConfigurations.Modes.FirstOrDefault(mode => mode.Id == (int)Enum.Parse(typeof(OperatingMode), devUnitAnalyzerDataLoadedEventArgs.OperatingMode));
                    this.SelectedModeChangedCommand.Execute(null);
                    this.EonPlusConfigurationModel = this._motorProgramService.GetProgramConfigurationModel<EonPlusConfigurationModel>(devUnitAnalyzerDataLoadedEventArgs.Program);
                }
                // Rebuilt after the model changes so that the analysis uses the demand and
                // duty-cycle limits of the loaded program.
                _eonPlusConfigurationViewModel = this.InitializeConfigurationViewModel(this.EonPlusConfigurationModel);

                PerformProgramAnalysis();
            }
        }

        private void DevelopmentUnitAndAnalyzerViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // IsPowerOn feeds the CanExecute checks, so a change is pushed to the bound buttons
            // and mirrored into the shared model.
            if (e.PropertyName == "IsPowerOn")
            {
                PowerOnCommand.RaiseCanExecuteChanged();
                PowerOffCommand.RaiseCanExecuteChanged();
                AllStopCommand.RaiseCanExecuteChanged();
                ApplyDutyCycleCommand.RaiseCanExecuteChanged();
                ReadFromMotorCommand.RaiseCanExecuteChanged();
                this.DevelopmentUnitAndAnalyzerSharedModel.IsPowerOn = this.IsPowerOn;
            }
        }

        private void developmentUnitDescriptorBase_DevUnitTestAborted(object sender, DevUnitTestAbortedEventArgs e)
        {
            // Invoke runs the power-off on the application dispatcher and blocks the raising
            // thread until it completes.
            Application.Current.Dispatcher.Invoke(() =>
            {
                PowerOffCommand.Execute();
            });
        }


        private void ConnectedMotor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The connected motor's type and busy state feed the commands' availability checks, so
            // a change to either re-queries them.
            if (e.PropertyName == "MotorTypeIdentifier" || e.PropertyName == "IsBusy")
            {
                ReadFromMotorCommand.RaiseCanExecuteChanged();
                PowerOnCommand.RaiseCanExecuteChanged();
                PowerOffCommand.RaiseCanExecuteChanged();
                AllStopCommand.RaiseCanExecuteChanged();
            }
        }

        #region Public Properties

        /// <summary>
        /// Charts shown in the view, one per test type in the order AddPerformanceTest builds them.
        /// That order also fixes the CSV column order.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<PerformanceChartControlItem> ChartItems
        {
            get; set;
        }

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
                // Turning logging on asks for a file first. Cancelling the dialog forces the flag
                // back to false, and the CSV header is written only when a name was chosen.
                if (value)
                {
                    var sresult = _interactivityService.SaveFileDialog(ref _loggingFileName,
                        CommonResource.FileLoggingMonitorDefaultFileName, CommonResource.FileLoggingMonitorDefaultExtention,
                        CommonResource.FileLoggingMonitorFilter, CommonResource.FileLoggingMonitorDefaultDirectory);

                    if (sresult)
                    {
                        // CreateLogFile overwrites any existing file at that path with a fresh
                        // header.
                        CreateLogFile();
                    }
                    else
                    {
                        SetProperty(ref _isLogEnabled, false);
                        return;
                    }
                }

                // Turning logging off only clears the flag. No file stays open, because each row
                // reopens the file.
                SetProperty(ref _isLogEnabled, value);
            }
        }

        /// <summary>
        /// Plain flag with no change notification. The constructor and StopPerformanceTest set it
        /// to false.
        /// </summary>
        public bool IsPerformanceTestStarted
        {
            get; set;
        }
        public EonPlusConfigurationModel EonPlusConfigurationModel
        {
            get; set;
        }
        public DevelopmentUnitAndAnalyzerSharedModel DevelopmentUnitAndAnalyzerSharedModel
        {
            get
            {
                // Typed view of the base's shared model field. The `as` cast yields null if that
                // field holds another type.
                return this._developmentUnitAndAnalyzerSharedModel as DevelopmentUnitAndAnalyzerSharedModel;
            }
        }
        public EonPlusMetadataConfiguration MetadataConfigurations
        {
            get; set;
        }
        private double CurrentDemand
        {
            // Target demand at the current duty cycle, taken from the user memory using the
            // configured demand and duty-cycle limits. It is 0 whenever PerformVSpdAnalysis has
            // judged the motor stopped.
            get
            {
                return IsMotorRunning ? _userMemory.GetTargetDemandAtDutyCycle(DutyCycle,
                _eonPlusConfigurationViewModel.MaximumDemand, _eonPlusConfigurationViewModel.OffDemand,
                _eonPlusConfigurationViewModel.MaximumDutyCycle, _eonPlusConfigurationViewModel.MinimumDutyCycle) : 0;
            }
        }
        public EonPlusConfigurationViewModel EonPlusConfigurationViewModel
        {
            get
            {
                return _eonPlusConfigurationViewModel;
            }
            set { _eonPlusConfigurationViewModel = value; }
        }
        public IdValueText SelectedMode
        {
            get { return _selectedMode; }
            set { SetProperty(ref _selectedMode, value); }
        }
        public IdValueText SelectedFrequency
        {
            get { return _SelectedFrequency; }
            set { SetProperty(ref _SelectedFrequency, value); }
        }
        public override bool IsPowerOn
        {
            get { return _isPowerOn; }
            set { SetProperty(ref _isPowerOn, value); }
        }
        public bool IsSupportedSpeedSelected
        {
            get { return _IsSupportedSpeedSelected; }
            set { SetProperty(ref _IsSupportedSpeedSelected, value); }
        }
        public float DutyCycle
        {
            get
            {
                return _dutyCycle;
            }
            set
            {
                SetProperty(ref _dutyCycle, value);
            }
        }
        /// <summary>
        /// Setting the pending value also sets DutyCycle, so the analysis sees the slider value at
        /// once. The motor only receives it after ApplyDutyCycleCommand queues it.
        /// </summary>
        public float TempDutyCycle
        {
            get
            {
                return _tempDutyCycle;
            }
            set
            {
                SetProperty(ref _tempDutyCycle, value);
                DutyCycle = _tempDutyCycle;
            }
        }
        public bool IsMotorRunning
        {
            get { return _isMotorRunning; }
            set { SetProperty(ref _isMotorRunning, value); }
        }

        #endregion

        #region Unit Interactions and TimerLogic

        private bool OpenCommunication()
        {
            return _commManager.OpenCommunication();
        }

        private bool CloseCommunication()
        {
            return _commManager.CloseCommunication();
        }

        /// <summary>
        /// Sets up the charts and starts PWM output. It returns true when the run command fails, so
        /// callers read the result as an aborted flag.
        /// </summary>
        private bool InitiatePerformanceGraph()
        {
            var regulationMode = this.EonPlusConfigurationModel.RegulationMode;
            var outputState = this.EonPlusConfigurationModel.OutputState;
            // The charts that appear depend on the program's regulation mode and output state.
            // AddPerformanceTest always adds duty cycle last.
            var tests = this._motorPWMSupport.GetAvailableTest(regulationMode, outputState);
            var maximumDemand = this._eonPlusConfigurationViewModel.MaximumDemand;
            // The line runs through two points: the minimum duty cycle paired with the speed at
            // minimum demand, and duty 100 paired with the speed at maximum demand.
            var anchorY2 = Math.Round((double)_userMemory.SpeedInRpm((int)maximumDemand), 0);
            var minimumDemand = this._eonPlusConfigurationViewModel.MinimumDemand;
            var anchorY1 = Math.Round((double)_userMemory.SpeedInRpm((int)minimumDemand), 0);
            var anchorX1 = this._eonPlusConfigurationViewModel.MinimumDutyCycle;
            // Example: a minimum duty cycle of 20 with speeds of 300 and 1100 rpm gives a slope of
            // (1100 - 300) / 80 = 10 and an intercept of 300 - 10 * 20 = 100, so duty 50 maps to
            // 600. A minimum duty cycle of 100 makes the double divisor zero, which gives a
            // non-finite slope.
            var motorSlope = (anchorY2 - anchorY1) / (100 - anchorX1);
            var motorIntercept = anchorY1 - (motorSlope * anchorX1);

            _motorIntercept = motorIntercept;
            _motorSlope = motorSlope;

            _speedCalculationFactor = 1;

            AddPerformanceTest(tests);

            // Communication is opened before the run command is sent.
            OpenCommunication();

            if (SendPWMRunCommand())
            {
                _logger.Log(LogTypes.Trace, LogLevels.Low, Resource.Logging_ModuleName,
                    "PWM Test is Powered on", null);
                return false;
            }

            _logger.Log(LogTypes.Error, LogLevels.Low, Resource.Logging_ModuleName,
                CommonResource.Msg_PWMRunCommandError);
            return true;
        }

        /// <summary>
        /// Reuses an existing timer but attaches another tick handler on every call; only the
        /// constructor calls it.
        /// </summary>
        private void InitializeTimer()
        {
            if (_readingTimer == null)
            {
                _readingTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
            }
            _readingTimer.Tick += _readingTimer_Tick;
        }

        void _readingTimer_Tick(object sender, EventArgs e)
        {
            // Device work runs on a thread-pool task. Readings land in _lastReads, and the chart
            // only changes when RefreshCommand runs.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                lock (_locker)
                {
                    if (_isreading)
                    {
                        return;
                    }

                    _isreading = true;
                }

                try
                {

                    // At most one queued duty cycle is sent per tick, so several quick applies
                    // reach the motor 200 ms apart, in the order they were made.
                    if (_dutyCycleQueue != null && _dutyCycleQueue.Count > 0)
                    {
                        // Queue items are boxed ints. Passing them through ToString and
                        // short.Parse gives the short that the comm manager takes.
                        _dutyCycleLastApply = short.Parse(_dutyCycleQueue.Dequeue().ToString());

                        var applied = SetDutyCycle(_dutyCycleLastApply);
                        _logger.Log(LogTypes.Trace, LogLevels.Low, Resource.Logging_ModuleName, "Applying Duty Cycle Done");
                        // A failed send hands back the power-on busy token and skips the reads for
                        // this tick.
                        if (!applied)
                        {
                            _sharedVariableService.ConnectedMotor.ReleaseBusy(_powerOnOffMotorLock);
                            return;
                        }
                    }

                    uint rpm = 0;
                    uint cfm = 0;
                    double torque = 0;

                    // Speed and airflow come from a single device call, made only when at least
                    // one of those charts exists.
                    if (ChartItems.Any(c => c.ChartType == PerformanceTestTypes.Speed) ||
                        ChartItems.Any(c => c.ChartType == PerformanceTestTypes.Cfm))
                    {
                        if (!GetMotorSpeedAndCFM(out rpm, out cfm))
                        {
                            _sharedVariableService.ConnectedMotor.ReleaseBusy(_powerOnOffMotorLock);
                            return;
                        }
                        _logger.Log(LogTypes.Trace, LogLevels.High, Resource.Logging_ModuleName, "Reading Speed and CFM Done");
                        // Speed is scaled by the factor set when the graph started.
                        AddValueToLastReads(PerformanceTestTypes.Speed, rpm * _speedCalculationFactor);
                        AddValueToLastReads(PerformanceTestTypes.Cfm, cfm);
                    }

                    if (ChartItems.Any(c => c.ChartType == PerformanceTestTypes.Torque))
                    {
                        // Torque is not read from the device; it is the line value at the last
                        // applied duty cycle. With slope 10 and intercept 100, duty 50 gives 600,
                        // and before any apply the value is the intercept.
                        torque = Math.Round(((_motorSlope * _dutyCycleLastApply) + _motorIntercept), 0);
                        AddValueToLastReads(PerformanceTestTypes.Torque, torque);
                    }

                    // Duty cycle is stored on every completed tick, so _lastReads has at least
                    // that entry after the first one.
                    AddValueToLastReads(PerformanceTestTypes.DutyCycle, _dutyCycleLastApply);

                    _isreading = false;
                }
                catch
                {
                    // Any exception in the tick is logged as a speed read error and powers the
                    // motor off on the UI thread, because power-off clears the bound charts.
                    _logger.Log(LogTypes.Error, LogLevels.Low, Resource.Logging_ModuleName, CommonResource.Msg_SpeedReadError);
                    Application.Current.Dispatcher.Invoke(() => PowerOffCommand.Execute());
                }
                finally
                {
                    _isreading = false;
                }
            });

        }

        private bool SetDutyCycle(short dutyCycle)
        {
            // Wraps the comm manager call so a failure is logged before the caller reacts.
            if (_commManager.ApplyDutyCycle(dutyCycle))
            {
                return true;
            }
            _logger.Log(LogTypes.Error, LogLevels.Low, Resource.Logging_ModuleName, CommonResource.Msg_DutyCycleError);
            return false;
        }

        private bool GetMotorSpeedAndCFM(out uint rpm, out uint cfm)
        {
            // The comm manager assigns both out values whether or not the read succeeds; callers
            // use them only on true.
            if (_commManager.GetMotorRPMAndCFM(out rpm, out cfm))
            {
                return true;
            }
            _logger.Log(LogTypes.Error, LogLevels.Low, Resource.Logging_ModuleName, CommonResource.Msg_SpeedReadError);
            return false;
        }

        private void AddValueToLastReads(PerformanceTestTypes testType, object value)
        {
            // Updates or adds the entry for this type under the lock, so concurrent tick tasks
            // never write the dictionary at the same time.
            lock (_locker)
            {
                if (_lastReads.Any(k => k.Key == testType))
                {
                    _lastReads[testType] = value;
                }
                else
                {
                    _lastReads.Add(testType, value);
                }
            }
        }

        private void CreateLogFile()
        {
            // Writes a header block: a resource format line filled with the current long date and
            // time, a blank line, and the comma-separated column names. The columns follow
            // ChartItems as they are at this moment and must match the order of the rows, so the
            // charts need to be set up before logging is enabled.
            using (var writer = new System.IO.StreamWriter(_loggingFileName))
            {
                writer.WriteLine(CommonResource.FileLoggingMonitorHeader,
                    DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString());
                writer.WriteLine();
                writer.WriteLine(GetColumnsHeader(","));
                writer.Close();
            }
        }

        private string GetColumnsHeader(string delim)
        {
            var sb = new System.Text.StringBuilder();
            // Time comes first, then one column per chart item in collection order, then the mark
            // column; a type without a case adds no column. For example, Speed, Cfm and DutyCycle
            // give Time, Speed, Airflow, DutyCycle and Mark, using their resource labels.
            sb.Append(CommonResource.TimeColumnHeader);
            foreach (var item in ChartItems)
            {
                switch (item.ChartType)
                {
                    case PerformanceTestTypes.Cfm:
                        sb.Append(delim + CommonResource.AriflowColumnHeader);
                        break;
                    case PerformanceTestTypes.DutyCycle:
                        sb.Append(delim + CommonResource.DutyCycleColumnHeader);
                        break;
                    case PerformanceTestTypes.Speed:
                        sb.Append(delim + CommonResource.SpeedColumnHeader);
                        break;
                    case PerformanceTestTypes.Torque:
                        sb.Append(delim + CommonResource.TorqueColumnHeader);
                        break;
                }
            }
            sb.Append(delim + CommonResource.MarkColumnHeader);
            return sb.ToString();
        }

        private void AddItemToChart(TimeSpan pointTime)
        {
            // Every chart item needs an entry in _lastReads for its type, and a missing one throws
            // KeyNotFoundException. The stored values have mixed numeric types, so they go through
            // ToString and double.Parse to become chart values.
            lock (_locker)
            {
                foreach (var item in ChartItems)
                {
                    item.PointsSource.Add(new LineChartPoint(pointTime, double.Parse(_lastReads[item.ChartType].ToString())));
                }
            }
        }

        private void FileLoggingExecute(string pointTime)
        {
            try
            {
                // The file must already exist, since it is created when logging is enabled. If it
                // is gone, the row is dropped with an error log rather than recreating a file
                // without a header.
                if (!System.IO.File.Exists(this._loggingFileName))
                {
                    _logger.Log(LogTypes.Error, LogLevels.Low, Resource.Logging_ModuleName, string.Format(CommonResource.Msg_LoggingToFileError, _loggingFileName));
                    return;
                }
                var line = ParsePerformanceChartData(pointTime, ",", "F4");
                // The row is marked when the first chart has a last-read hint at the same minute
                // and second, compared in the same mm:ss form that the caller passes.
                if (ChartItems[0].MonitorHints.FirstOrDefault(item => item.ChartLabelType == ChartLabelType.LastRead && item.PerformanceChartData.HorizontalValue.ToString("mm\\:ss").Equals(pointTime)) != null)
                {
                    line += "Mark";
                };

                // Opening in append mode for each row means no handle stays open between
                // refreshes.
                using (var fileStreamWriter = new System.IO.StreamWriter(_loggingFileName, true))
                {
                    fileStreamWriter.WriteLine(line);
                    fileStreamWriter.Close();
                }
            }
            catch (System.IO.IOException ex)
            {
                // I/O failures are logged as errors and anything else as trace; neither stops the
                // refresh.
                _logger.Log(LogTypes.Error, LogLevels.Low, Resource.Logging_ModuleName, ex.Message, ex);
            }
            catch (Exception ex)
            {
                _logger.Log(LogTypes.Trace, LogLevels.Low, Resource.Logging_ModuleName, ex.Message, ex);
            }
        }

        private string ParsePerformanceChartData(string pointTime, string delim, string format)
        {
            // Builds the time followed by each chart's latest value, each followed by the
            // delimiter, in ChartItems order to match the header. For example, 01:05 with readings
            // 1200, 350 and 40 gives 01:05,1200,350,40, with a trailing comma.
            var row = pointTime + delim;
            lock (_locker)
            {
                foreach (var item in ChartItems)
                {
                    row += _lastReads[item.ChartType].ToString() + delim;
                }
            }

            return row.ToString();
        }

        private void AddPerformanceTest(List<PerformanceTestTypes> testTypes)
        {
            // Runs on the dispatcher because the view binds ChartItems. A non-null list replaces
            // the charts, and duty cycle is then appended as the last chart.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (testTypes != null)
                {
                    this.ChartItems.Clear();
                    foreach (var type in testTypes)
                    {
                        ChartItems.Add(InitializeChartItem(type));
                    }
                }
                ChartItems.Add(InitializeChartItem(PerformanceTestTypes.DutyCycle));
            });
        }

        private PerformanceChartControlItem InitializeChartItem(PerformanceTestTypes type)
        {
            // Only these four types get a chart item; any other type yields null.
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
                        ChartType = PerformanceTestTypes.Speed,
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
                        ChartType = PerformanceTestTypes.DutyCycle,
                    };
                case PerformanceTestTypes.Cfm:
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
                        ChartType = PerformanceTestTypes.Cfm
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
            // Stops sampling, detaches the tick handler and clears all plotted points, unlike
            // StopCommand, which only pauses the timer. The handler has to be reattached before
            // the timer can sample again.
            IsPerformanceTestStarted = false;
            _readingTimer.Stop();
            _readingTimer.Tick -= new EventHandler(_readingTimer_Tick);
            foreach (var item in ChartItems)
            {
                item.PointsSource.Clear();
            }
        }

        #endregion

        #region Unit Connections

        private bool IsMotorConnected()
        {
            // Asks the device for its product type and caches it. None means nothing answered, and
            // the user gets an error dialog.
            _currentConnectedMotor = _commManager.GetMotorProductType();
            if (_currentConnectedMotor == ProductTypes.None)
            {
                _logger.Log(LogTypes.Error, LogLevels.Low, Resource.Logging_ModuleName, CommonResource.Msg_NoMotorConnected);
                _interactivityService.ErrorDialog(CommonResource.Msg_NoMotorConnected, CommonResource.Msg_NoMotorConnectedTitle);
                return false;
            }

            return true;
        }

        private bool IsSupportedMotorProductType()
        {
            // Rejects a motor whose type the shared connected-motor state does not recognise,
            // again with a dialog.
            if (!_sharedVariableService.ConnectedMotor.IsKnownMotorType())
            {
                _logger.Log(LogTypes.Error, LogLevels.Low, Resource.Logging_ModuleName, CommonResource.Msg_MotorNotSupported);
                _interactivityService
                    .ErrorDialog(CommonResource.Msg_MotorNotSupported, CommonResource.Msg_MotorNotSupportedTitle);
                return false;
            }

            return true;
        }

        public bool CheckMotorConnection()
        {
            // The && short-circuits, so the type check and its dialog run only after a motor is
            // found, and at most one dialog appears.
            return IsMotorConnected() && IsSupportedMotorProductType();
        }

        #endregion

        #region Analysis

        private EonPlusConfigurationViewModel InitializeConfigurationViewModel(EonPlusConfigurationModel configuration)
        {
            // Each call builds a new configuration view model from the given model, with an
            // EonPlus business logic looked up by name from the service locator.
            return new EonPlusConfigurationViewModel(configuration,
                ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(ProductTypes.EonPlus.ToString()),
                false, true);
        }

        protected override string PerformAnalysis()
        {
            // When the shared model has a program, its user memory is rebuilt and used here, so
            // the speed and demand calculations follow the loaded program.
            UserMemoryEonPlus updatedUserMemory = null;
            var programConfigurationModel = this.DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel;
            if (programConfigurationModel != null)
            {
                programConfigurationModel.InitializeUserMemory();
                updatedUserMemory = programConfigurationModel.UserMemory;
            }
            if (updatedUserMemory != null)
            {
                _userMemory = updatedUserMemory;
            }
            var result = new System.Text.StringBuilder();

            // While power is off, speed-capable modes still show the expected curve, and other
            // modes hide the graph.
            if (!IsPowerOn)
            {
                result.AppendLine("Power is OFF");
                if (IsSupportedSpeedSelected)
                {
                    this.DevelopmentUnitAndAnalyzerSharedModel.IsVisible = true;
                    ConfigureGraph();
                }
                else
                {
                    this.DevelopmentUnitAndAnalyzerSharedModel.IsVisible = false;
                }
            }
            else
            {
                result.AppendLine(IsSupportedSpeedSelected ? PerformVSpdAnalysis() : "Not configured to operate in Variable speed mode.");
            }

            // Trailing line breaks are trimmed, so the text ends on its last line.
            return result.ToString().TrimEnd("\r\n".ToCharArray());
        }

        private string PerformVSpdAnalysis()
        {
            // A program that stops the motor at zero duty cycle overrides the thresholds below.
            if (_userMemory.MotorOffAtZeroDc && _dutyCycle == 0)
                IsMotorRunning = false;
            else
            {
                // Between the on value and the minimum duty cycle neither branch matches, so
                // IsMotorRunning keeps its previous value. With minimum 10 and on 15 in normal
                // polarity, 12 leaves a stopped motor stopped and a running one running; 16 starts
                // it and 8 stops it. Inverted signals mirror this: at or below the on value the
                // motor runs, and above the minimum it stops.
                if (_eonPlusConfigurationViewModel.IsInvertedSignal)
                {
                    if (_dutyCycle <= _eonPlusConfigurationViewModel.OnDutyCycle)
                        IsMotorRunning = true;
                    else if (_dutyCycle > _eonPlusConfigurationViewModel.MinimumDutyCycle)
                        IsMotorRunning = false;
                }
                else
                {
                    if (_dutyCycle >= _eonPlusConfigurationViewModel.OnDutyCycle)
                        IsMotorRunning = true;
                    else if (_dutyCycle < _eonPlusConfigurationViewModel.MinimumDutyCycle)
                        IsMotorRunning = false;
                }
            }
            var analysis = new System.Text.StringBuilder();
            analysis.AppendLine("Variable Speed Mode");
            if (IsMotorRunning)
                analysis.AppendLine("Motor Running");
            else
                analysis.AppendLine("Motor Stopped");

            var unit = string.Empty;
            var demand = string.Empty;
            // Regulation mode id 1 is labelled as airflow and id 0 as torque. Any other id leaves
            // the label and unit empty.
            if (_eonPlusConfigurationViewModel.SelectedRegulationMode.Id == 1)
            {
                demand = "Airflow";
                unit = "ft^3/min";
            }
            else if (_eonPlusConfigurationViewModel.SelectedRegulationMode.Id == 0)
            {
                demand = "Torque";
                unit = "oz-ft";
            }
            // CurrentDemand uses the running state decided above, so a stopped motor reports a
            // target of 0.
            analysis.AppendLine("Target " + demand + ": " + CurrentDemand.ToString("F0") + " " + unit +
                " at " + _dutyCycle.ToString("F1") + " Duty Cycle");
            analysis.AppendLine(string.Format("Off Point: {0:F0} {1} at {2:F1}% Duty Cycle",
                _eonPlusConfigurationViewModel.OffDemand, unit, _eonPlusConfigurationViewModel.MinimumDutyCycle));
            analysis.AppendLine(string.Format("On Point: {0:F0} {1} at {2:F1}% Duty Cycle",
                _eonPlusConfigurationViewModel.OnDemand, unit, _eonPlusConfigurationViewModel.OnDutyCycle));
            analysis.AppendLine(string.Format("Full On Demand: {0:F0} {1}",
                _eonPlusConfigurationViewModel.MaximumDemand, unit));

            ConfigureGraph();

            return analysis.ToString();
        }

        protected void ConfigureGraph()
        {
            // The shared model sets up the graph from the maximum demand and the regulation mode
            // id. The chart sources and the operating-point marker are then set through the
            // dispatcher.
            this.DevelopmentUnitAndAnalyzerSharedModel.ConfigureGraph(
                _eonPlusConfigurationViewModel.MaximumDemand, _eonPlusConfigurationViewModel.SelectedRegulationMode.Id);
            Application.Current.Dispatcher.Invoke(new
                Action(() =>
            {
                this.DevelopmentUnitAndAnalyzerSharedModel.AnalysisDataChartOffSource = _eonPlusConfigurationViewModel.AnalysisDataChartOffSource;
                this.DevelopmentUnitAndAnalyzerSharedModel.AnalysisDataChartSource = _eonPlusConfigurationViewModel.AnalysisDataChartSource;
                // The marker sits at the duty cycle and the current demand, and at 0,0 when the
                // duty cycle is 0 or less.
                this.DevelopmentUnitAndAnalyzerSharedModel.VerticalDataAnnotaion = DutyCycle > 0 ? DutyCycle : 0;
                this.DevelopmentUnitAndAnalyzerSharedModel.HorizontalDataAnnotaion = DutyCycle > 0 ? CurrentDemand : 0;
            }));
        }

        #endregion

        #region Commands And Actions

        protected void HelpMainCommandExecute()
        {
            _helpService.OpenHelp(CommonResource.DevUnitMainHelpPageUrl);
        }

        public Command RefreshCommand
        {
            get { return _refreshCommand ?? (_refreshCommand = new Command(RefreshExecute)); }
            set { _refreshCommand = value; }
        }
        private void RefreshExecute()
        {
            // Turns the latest readings into one point per chart, timed from StartMonitoringTime.
            // Nothing happens until a tick has stored a value.
            if (_lastReads.Count == 0)
                return;
            var now = DateTime.Now.TimeOfDay.Subtract(StartMonitoringTime);
            AddItemToChart(now);
            if (this._isLogEnabled)
            {
                // The mm:ss format wraps at the hour, so 1 h 2 min 5 s is logged as 02:05.
                FileLoggingExecute(now.ToString("mm\\:ss"));
            }
        }

        public Command StartCommand
        {
            get { return _startCommand ?? (_startCommand = new Command(StartExecute)); }
            set { _startCommand = value; }
        }
        private void StartExecute()
        {
            // A resume after StopCommand keeps the original start time, so elapsed time keeps
            // counting through the pause.
            if (this._isPaused)
                _isPaused = false;
            else
                StartMonitoringTime = DateTime.Now.TimeOfDay;
            _readingTimer.Start();
        }

        public Command StopCommand
        {
            get { return _stopCommand ?? (_stopCommand = new Command(StopExecute)); }
            set { _stopCommand = value; }
        }
        private void StopExecute()
        {
            // Only pauses sampling; the points, the tick handler and the motor state are left as
            // they are.
            _isPaused = true;
            _readingTimer.Stop();
        }

        public override Command HelpMainCommand
        {
            get { return _helpMainCommand ?? (_helpMainCommand = new Command(HelpMainCommandExecute)); }
            set { _helpMainCommand = value; }
        }

        public override Command ReadFromMotorCommand
        {
            get
            {
                return _readFromMotorCommand ?? (_readFromMotorCommand = new Command(() =>
                {
                    // The read runs on a thread-pool task, and the connected motor is marked busy
                    // for its duration. The finally block clears the flag once the try block has
                    // been entered.
                    System.Threading.Tasks.Task.Run(
                        () =>
                        {
                            var result = false;

                            // A changed motor type ends the read before any notification is shown
                            // or the motor is marked busy.
                            if (CheckConnectedMotorTypeChanged())
                            {
                                return;
                            }

                            var id = _interactivityService.ShowNotification(CommonResource.Msg_ReadFromMotor);
                            MotorReadCode motorReadCode = MotorReadCode.None;

                            try
                            {
                                _sharedVariableService.ConnectedMotor.IsBusy = true;

                                // The service fills _userMemory in place and reports an abort
                                // through motorReadCode.
                                if (_motorProgramService.ReadFromMotor(_userMemory, out motorReadCode))
                                {
                                    // Invoke is synchronous, so result is set before the checks
                                    // below run. A new configuration is built from the freshly
                                    // read memory, the matching mode is selected and applied
                                    // through the mode-changed command, and the read event is
                                    // published.
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        var configuration = new EonPlusConfigurationModel(_userMemory);
                                        SelectedMode = MetadataConfigurations.Modes.FirstOrDefault(mode => mode.Id == (int)_userMemory.OpMode);
                                        this.SelectedModeChangedCommand.Execute(null);
                                        this.DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel = configuration;
                                        _communicationService
                                            .PublishEvent<DevUnitAnalyzerDataReadedEvent>(null);
                                        result = true;
                                    });
                                }

                                _interactivityService.HideNotification(id);

                                // An abort is only logged. Other failures also show an error
                                // dialog, which appears after the progress notification is hidden.
                                if (!result)
                                {
                                    if (motorReadCode == MotorReadCode.Aborted)
                                    {
                                        _logger.Log(LogTypes.Error, LogLevels.Medium, Resource.Logging_ModuleName, CommonResource.Msg_ReadFromMotorAborted);
                                    }
                                    else
                                    {
                                        _logger.Log(LogTypes.Error, LogLevels.Low, Resource.Logging_ModuleName, CommonResource.Msg_DataReadFailureOutput);
                                        _interactivityService
                                            .ErrorDialog(CommonResource.Msg_DataReadFailure, CommonResource.Title_MotorReadFailure);
                                    }
                                }
                                else
                                {
                                    _logger.Info(LogTypes.Error, Resource.Logging_ModuleName, CommonResource.Msg_ReadFromMotorSuccess);
                                }
                            }
                            catch (Exception ex)
                            {
                                _logger.Log(LogTypes.Error, LogLevels.Low, Resource.Logging_ModuleName, CommonResource.Msg_ReadFromMotorError);
                                _logger.Error(LogTypes.Trace, Resource.Logging_ModuleName, ex.Message, ex);
                            }
                            finally
                            {
                                _sharedVariableService.ConnectedMotor.IsBusy = false;
                            }
                        });
                },
                () => CommandcanExecute()));
            }
        }

        public override Command PowerOnCommand
        {
            get
            {
                return _powerOnCommand ?? (_powerOnCommand = new Command(() =>
                {
                    // The whole power-on sequence runs on a background task. IsPowerOn is set
                    // first so that failure paths can go through PowerOffCommand, which returns
                    // early when the flag is false.
                    System.Threading.Tasks.Task.Factory.StartNew(new Action(() =>
                    {
                        IsPowerOn = true;
                        var aborted = false;
                        var notificationId = 0;

                        if (CheckConnectedMotorTypeChanged())
                        {
                            IsPowerOn = false;
                            return;
                        }

                        // A missing or unsupported motor aborts after its dialog.
                        if (!CheckMotorConnection())
                        {
                            aborted = true;
                        }
                        else
                        {
                            if (_sharedVariableService.ConnectedMotor.IsBusy)
                            {
                                _logger.Log(LogTypes.Error, LogLevels.Low, Resource.Logging_ModuleName,
                                    CommonResource.Msg_ConnectedMotorBusy);
                                _interactivityService.ErrorDialog(CommonResource.Msg_ConnectedMotorBusy,
                                    CommonResource.Msg_ConnectedMotorBusyTitle);
                                aborted = true;
                            }

                            // The motor is marked busy before the speed setup. In speed modes a
                            // busy token is also taken with SetBusyWithWait and kept until
                            // power-off.
                            _sharedVariableService.ConnectedMotor.IsBusy = true;

                            if (!aborted && IsSupportedSpeedSelected)
                            {
                                notificationId = _interactivityService.ShowNotification("Reading Required Data From Motor");
                                _powerOnOffMotorLock = this._sharedVariableService.ConnectedMotor.SetBusyWithWait(300, false);
                                // InitiatePerformanceGraph returns true when the PWM run command
                                // failed, and this is read as an abort.
                                aborted = InitiatePerformanceGraph();
                                _readingTimer.Tick -= _readingTimer_Tick;
                                _readingTimer.Tick += _readingTimer_Tick;
                            }
                        }

                        if (aborted) // there was a problem or user aborted the operation
                        {
                            PowerOffCommand.Execute();
                            return;
                        }

                        // The power-on event is published before the test starts; a failed start
                        // publishes a second event with false.
                        _communicationService
                            .PublishEvent<DevelopmentUnitAndAnalyzerPowerOnEvent, DevelopmentUnitAndAnalyzerPowerOnEventArgs>(
                                new DevelopmentUnitAndAnalyzerPowerOnEventArgs
                                {
                                    IsPowerOn = IsPowerOn
                                });

                        bool powerOnState = false;

                        if (this.IsSupportedSpeedSelected)
                        {
                            _interactivityService.HideNotification(notificationId);
                            // The descriptor gets the selected frequency, amplitude 255 and the
                            // current duty cycle. The short cast truncates first, so 37.8 becomes
                            // 37.
                            this._devUnitDescriptor.SignalFrequency = Convert.ToByte(SelectedFrequency.Value);
                            this._devUnitDescriptor.Amplitude = 255;
                            this._devUnitDescriptor.DutyCycle = Convert.ToByte((short)DutyCycle);
                            powerOnState = this._commManager.StartVariableSpeedTest(this._devUnitDescriptor);
                        }
                        else
                        {
                            // Modes without speed control need no device command, so power-on
                            // counts as successful.
                            powerOnState = true;
                        }

                        if (powerOnState)
                        {
                            this.PerformProgramAnalysis();
                            _logger.Info(LogTypes.Error, Resource.Logging_ModuleName, CommonResource.Msg_DevUnitAndAnalyzerPowerIsOn);
                        }
                        else
                        {
                            // On failure the state is rolled back and the busy flag cleared,
                            // without going through the power-off path.
                            IsPowerOn = false;
                            _communicationService
                                .PublishEvent<DevelopmentUnitAndAnalyzerPowerOnEvent,
                                    DevelopmentUnitAndAnalyzerPowerOnEventArgs>(
                                    new DevelopmentUnitAndAnalyzerPowerOnEventArgs
                                    {
                                        IsPowerOn = IsPowerOn
                                    });
                            _logger.Log(LogTypes.Error, LogLevels.Low, Resource.Logging_ModuleName, CommonResource.Msg_DevUnitAndAnalyzerCouldNotStartTest);
                            if (this.IsSupportedSpeedSelected)
                            {
                                this._commManager.StopVariableSpeedTest(this._devUnitDescriptor);
                                this._sharedVariableService.ConnectedMotor.ReleaseBusy(this._powerOnOffMotorLock);
                            }
                            _sharedVariableService.ConnectedMotor.IsBusy = false;
                        }
                    }));
                },
                () => CommandcanExecute()));
            }
        }

        public override Command PowerOffCommand
        {
            get
            {
                return _powerOffCommand ?? (_powerOffCommand = new Command(() =>
                {
                    // Because of this early return, a second call does nothing, for example from
                    // the test-aborted handler after a tick has already powered off.
                    if (!IsPowerOn)
                        return;

                    IsPowerOn = false;
                    _communicationService
                            .PublishEvent<DevelopmentUnitAndAnalyzerPowerOnEvent, DevelopmentUnitAndAnalyzerPowerOnEventArgs>(
                                new DevelopmentUnitAndAnalyzerPowerOnEventArgs
                                {
                                    IsPowerOn = false
                                });

                    // In speed modes the test is stopped at the current duty cycle, the busy token
                    // is returned and the charts are cleared.
                    if (this.IsSupportedSpeedSelected)
                    {
                        this._devUnitDescriptor.DutyCycle = Convert.ToByte((short)DutyCycle);
                        this._commManager.StopVariableSpeedTest(this._devUnitDescriptor);
                        this._sharedVariableService.ConnectedMotor.ReleaseBusy(this._powerOnOffMotorLock);
                        StopPerformanceTest();
                    }

                    // The analysis runs after IsPowerOn is false, so it reports the off state; the
                    // busy flag is cleared last.
                    this.PerformProgramAnalysis();
                    _logger.Info(LogTypes.Error, Resource.Logging_ModuleName, CommonResource.Msg_DevUnitAndAnalyzerPowerIsOff);
                    _sharedVariableService.ConnectedMotor.IsBusy = false;
                },
               () => IsPowerOn && _sharedVariableService.ConnectedMotor.MotorTypeIdentifier == (int)productType));
            }
        }

        public ICommand SelectedModeChangedCommand
        {
            get
            {
                return _SelectedModeChangedCommand ?? (_SelectedModeChangedCommand = new Command(() =>
                {
                    if (SelectedMode == null)
                        return;
                    // Speed control, labels and graph visibility all follow whether the mode's
                    // Value is PWM or AutoswitchPwmDsi.
                    DevelopmentUnitAndAnalyzerSharedModel.ShowLabels = SelectedMode.Value == "PWM" || SelectedMode.Value == "AutoswitchPwmDsi";
                    IsSupportedSpeedSelected = SelectedMode.Value == "PWM" || SelectedMode.Value == "AutoswitchPwmDsi";
                    if (IsSupportedSpeedSelected)
                    {
                        this.DevelopmentUnitAndAnalyzerSharedModel.IsVisible = true;
                    }
                    else
                    {
                        this.DevelopmentUnitAndAnalyzerSharedModel.IsVisible = false;
                    }
                    // While powered, switching into a speed mode restarts the graph and test and
                    // reattaches the tick handler that StopPerformanceTest removed. Switching out
                    // stops the test at duty cycle 0 and returns the busy token.
                    if (IsPowerOn)
                    {
                        _sharedVariableService.ConnectedMotor.IsBusy = true;
                        if (IsSupportedSpeedSelected)
                        {
                            StopPerformanceTest();
                            var aborted = InitiatePerformanceGraph();
                            // A failed PWM run command during the restart powers the motor off.
                            if (aborted)
                            {
                                PowerOffCommand.Execute();
                            }
                            else
                            {
                                this._devUnitDescriptor.DutyCycle = Convert.ToByte((short)DutyCycle);
                                this._commManager.StartVariableSpeedTest(this._devUnitDescriptor);
                                _readingTimer.Tick += _readingTimer_Tick;
                            }
                        }
                        else
                        {
                            this._devUnitDescriptor.DutyCycle = 0;
                            this._commManager.StopVariableSpeedTest(this._devUnitDescriptor);
                            this._sharedVariableService.ConnectedMotor.ReleaseBusy(this._powerOnOffMotorLock);
                            StopPerformanceTest();
                        }
                    }
                    // The mode change is published whether or not the motor is powered.
                    _communicationService.PublishEvent<OperatingModeChangedEvent, OperatingModeChangedEventArgs>(
                        new OperatingModeChangedEventArgs
                        {
                            OperatingMode = SelectedMode.Value
                        });

                    this.PerformProgramAnalysis();
                }));
            }
        }

        public Command ApplyDutyCycleCommand
        {
            get
            {
                return _applyDutyCycleCommand ?? (_applyDutyCycleCommand = new Command(() =>
                {
                    // Commits the pending duty cycle. The descriptor receives it and raises its
                    // change event, the analysis is refreshed, and the value is queued for the
                    // next timer tick to send.
                    DutyCycle = TempDutyCycle;
                    // Convert.ToByte rounds to the nearest whole number, with halves going to the
                    // even neighbour, while the queued value is truncated by the int cast; 43.5
                    // gives 44 here and 43 in the queue. Values outside 0 to 255 throw
                    // OverflowException.
                    this._devUnitDescriptor.DutyCycle = Convert.ToByte(DutyCycle);
                    this._devUnitDescriptor.TriggerDutyCycleChanged(this, null);
                    this.PerformProgramAnalysis();
                    // The queue is created on the first apply, which is why the timer tick checks
                    // it for null.
                    if (this._dutyCycleQueue == null)
                    {
                        this._dutyCycleQueue = Queue.Synchronized(new Queue());
                    }
                    _dutyCycleQueue.Enqueue((int)DutyCycle);
                },
                () => _sharedVariableService.ConnectedMotor.MotorTypeIdentifier > 0 && IsPowerOn));
            }
        }

        public override Command AllStopCommand
        {
            get
            {
                return _allStopCommand ?? (_allStopCommand = new Command(() =>
                { },
               () => false)); // All Stop is disabled for now.
            }
        }

        #endregion
    }
}
