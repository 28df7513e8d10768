/*
 * Runs a PWM test session on the connected motor and turns its readings into live charts and an
 * optional CSV log. Power-on runs as a separate task. It claims the motor's busy token, then
 * publishes an event so another module supplies the test list and the torque and speed constants.
 * It builds one chart per test, opens communication, sends the run command and starts the reading
 * timer. Each timer tick first sends any newly applied duty cycle; unless paused, it then reads
 * speed and airflow, estimates torque and stores the newest value per test type in _lastReads,
 * which RefreshCommand turns into chart points and log rows timed from StartMonitoringTime.
 * Power-off, a failing tick and application close undo the session: they release the busy token,
 * stop the timer, send duty cycle zero and close communication.
 */
using Prism.Commands;
using Prism.Logging;
using Prism.Mvvm;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Base;
using DorsaTra.Common;
using DorsaTra.Common.Models;
using DorsaTra.Modules.PWM.Resources;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using System;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Models;
using DorsaTra.Shared.Licensing.Interfaces;
using System.Collections.Generic;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using DorsaTra.Utilities.Miscellaneous;
using System.Threading.Tasks;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Enum;
using System.Text;
using System.IO;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Logging;

namespace DorsaTra.Modules.PWM.Presentation.ViewModels
{
    /// <summary>
    /// Describes PWMView view model
    /// </summary>
    public class PWMViewModel : DockableContentPaneViewModelBase
    {
        #region Private Constants

        /// <summary>
        /// CSV logging file name default
        /// </summary>
        private const string LOGGING_FILE_NAME = "MELVAVEL Performance Log.csv";

        /// <summary>
        /// CSV file name default extension
        /// </summary>
        private const string LOGGING_FILE_EXTENSION = ".csv";

        /// <summary>
        /// CSV file name default filter
        /// </summary>
        private const string LOGGING_FILE_FILTER = "CSV files (*.csv)|*.csv|Text files (*.txt)|*.txt|All files (*.*)|*.*";

        /// <summary>
        /// Comma delimiter
        /// </summary>
        private const string COMMA_DELIM = ",";

        #endregion

        #region Private Members

        /// <summary>
        /// The communications.
        /// </summary>
        private readonly ICommunicationService _communicationService;

        /// <summary>
        /// The shared variables.
        /// </summary>
        private readonly ISharedVariablesService _sharedVariablesService;

        /// <summary>
        /// The application settings
        /// </summary>
        private readonly IApplicationSettingsService _applicationSettingsService;

        /// <summary>
        /// The application logger
        /// </summary>
        private readonly IAppLogger _appLogger;

        /// <summary>
        /// The comm manager
        /// </summary>
        private readonly ICommManager _commManager;

        /// <summary>
        /// The interactivity service
        /// </summary>
        private readonly IInteractivityService _interactivityService;

        /// <summary>
        /// The license provider
        /// </summary>
        private readonly ILicenseProvider _licenseProvider;

        /// <summary>
        /// The miscellaneous.
        /// </summary>
        private readonly IMiscellaneous _miscellaneous;

        /// <summary>
        /// The speed calculation factor
        /// </summary>
        private uint _speedCalculationFactor;

        /// <summary>
        /// The power on of motor lock
        /// </summary>
        private Guid _powerOnOffMotorLock;

        /// <summary>
        /// The reading timer
        /// </summary>
        private DispatcherTimer _readingTimer;

        /// <summary>
        /// The last reads
        /// </summary>
        private Dictionary<PerformanceTestTypes, object> _lastReads;

        /// <summary>
        /// The last apply
        /// </summary>
        private short _dutyCycleLastApply;

        /// <summary>
        /// The current duty cycle
        /// </summary>
        private short _currentDutyCycle;
        
        /// <summary>
        /// The motor slope
        /// </summary>
        private double _motorSlope;

        /// <summary>
        /// The motor intercept
        /// </summary>
        private double _motorIntercept;

        /// <summary>
        /// The synchronize
        /// </summary>
        private readonly object _locker = new object();

        /// <summary>
        /// The isreading
        /// </summary>
        private bool _isreading;

        /// <summary>
        /// The current connected motor
        /// </summary>
        private ProductTypes _currentConnectedMotor;

        /// <summary>
        /// The start monitoring time
        /// </summary>
        public TimeSpan _startMonitoringTime;
        #endregion

        #region Public Members

        #region Dependency Properities

        /// <summary>
        /// Gets or sets a value indicating whether this instance is paused.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is paused; otherwise, <c>false</c>.
        /// </value>
        private bool _isPaused = true;

        /// <summary>
        /// Gets or sets the maximum width of the chart in milliseconds.
        /// </summary>
        /// <value>
        /// The maximum width of the chart in milliseconds.
        /// </value>
        private int _maxChartWidthInMilliseconds;

        /// <summary>
        /// The is power on
        /// </summary>
        private bool _isPowerOn;

        /// <summary>
        /// The duty cycle
        /// </summary>
        private int _dutyCycle;

        /// <summary>
        /// The is log enabled
        /// </summary>
        private bool _isLogEnabled;

        /// <summary>
        /// The interval
        /// </summary>
        private TimeSpan _selectedInterval;

        /// <summary>
        /// The logging file name
        /// </summary>
        private string _loggingFileName = string.Empty;

        #endregion
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PWMViewModel" /> class.
        /// </summary>
        /// <param name="communicationService">The communication service.</param>
        /// <param name="applicationSettingsService">The application settings service.</param>
        /// <param name="sharedVariablesService">The shared variables service.</param>
        /// <param name="appLogger">The application logger sevice</param>
        /// <param name="commManager">The comm manager service</param>
        /// <param name="interactivityService">The interactivity service</param>
        /// <param name="licenseProvider">The license provider service</param>
        /// <param name="miscellaneous">The miscellaneous.</param>
        /// <exception cref="System.ArgumentNullException">
        /// communicationService
        /// or
        /// sharedVariablesService
        /// or
        /// appLogger
        /// or
        /// commManager
        /// or
        /// interactivityService
        /// or
        /// licenseProvider
        /// </exception>
        public PWMViewModel(ICommunicationService communicationService, IApplicationSettingsService applicationSettingsService,
            ISharedVariablesService sharedVariablesService, IAppLogger appLogger, ICommManager commManager, IInteractivityService interactivityService,
            ILicenseProvider licenseProvider, IMiscellaneous miscellaneous)
        {
            // Each checked service fails here with ArgumentNullException, so a missing dependency
            // shows up at construction rather than at the first command or timer tick.
            if (communicationService == null)
                throw new ArgumentNullException("communicationService");
            _communicationService = communicationService;

            if (sharedVariablesService == null)
                throw new ArgumentNullException("sharedVariablesService");
            _sharedVariablesService = sharedVariablesService;

            if (appLogger == null)
                throw new ArgumentNullException("appLogger");
            _appLogger = appLogger;

            if (commManager == null)
                throw new ArgumentNullException("commManager");
            _commManager = commManager;

            if (interactivityService == null)
                throw new ArgumentNullException("interactivityService");
            _interactivityService = interactivityService;            

            if (licenseProvider == null)
                throw new ArgumentNullException("licenseProvider");
            _licenseProvider = licenseProvider;

            // OnPowerOffExecute uses this service to run the clearing of chart points after a
            // session ends.
            _miscellaneous = miscellaneous;
            Header = Resource.PWMHeaderPanel;

            // Commands are created before _applicationSettingsService is assigned. This works
            // because the Power On CanExecute lambda reads that field only when it is evaluated,
            // not when the command is created.
            InitializeCommands();
            // InitializeTimer creates the DispatcherTimer and hooks _readingTimer_Tick, but does
            // not start it; only power-on starts the timer.
            InitializeTimer();
      
            _applicationSettingsService = applicationSettingsService;
            // The width of the chart's visible time window comes from the application settings.
            MaxChartWidthInMilliseconds = applicationSettingsService.DevUnitMaxChartWidthInMilliseconds;
            IsPowerOn = false;
            // ChartItems starts empty; AddPerformanceTest rebuilds it at each power-on with one
            // item per available test.
            ChartItems = new ObservableCollection<PerformanceChartControlItem>();
            // _lastReads keeps the newest value per test type, boxed as the tick produced it: uint
            // for speed and airflow, double for torque, short for duty cycle.
            _lastReads = new Dictionary<PerformanceTestTypes, object>();

            // Any property change on the shared connected motor, such as its busy or connected
            // state, makes both power commands re-evaluate whether they can run.
            _sharedVariablesService.ConnectedMotor.PropertyChanged += ConnectedMotor_PropertyChanged;
            // Subscribing to application close lets a running session be powered off before the
            // program exits.
            _communicationService.SubscribeToEvent<ApplicationClosingEvent>(OnApplicationClose);
        }

        private void OnApplicationClose(CommunicationEventArgsBase obj)
        {
            // A session needs undoing only while it is on. Powering off sends duty cycle zero,
            // releases the busy token and closes communication.
            if (IsPowerOn)
            {
                OnPowerOffExecute();
            }
        }

        #endregion

        #region View Dependency Properities

        /// <summary>
        /// Gets or sets the Header.
        /// </summary>
        public override string Header { get; set; }

        public override string SerializationTag
        {
            get { return "PWM"; }
        }

        public override bool IsActive
        {
            get
            {
                return base.IsActive;
            }
            set
            {
                base.IsActive = value;
                // Activation is announced here. Deactivation is announced from OnRemoving, which
                // publishes the same event with IsActive false.
                if (value)
                    _communicationService.PublishEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(new ToolsNavigationStateEventArgs()
                    {
                        ToolsMenu = ToolsMenu.PWM,
                        IsActive = true
                    });
            }
        }
        /// <summary>
        /// Gets or sets the chart items.
        /// </summary>
        /// <value>
        /// The chart items.
        /// </value>
        public ObservableCollection<PerformanceChartControlItem> ChartItems { get; set; }

        /// <summary>
        /// Gets or sets the start monitoring time.
        /// </summary>
        public TimeSpan StartMonitoringTime
        {
            get { return _startMonitoringTime; }
            // SetProperty raises PropertyChanged, so the bound view sees the new origin of the
            // time axis.
            set { SetProperty(ref _startMonitoringTime, value); }
        }

        /// <summary>
        /// Gets or sets the maximum width of the chart in milliseconds.
        /// </summary>
        /// <value>
        /// The maximum width of the chart in milliseconds.
        /// </value>
        public int MaxChartWidthInMilliseconds
        {
            get
            {
                return _maxChartWidthInMilliseconds;
            }
            set
            {
                SetProperty(ref _maxChartWidthInMilliseconds, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is power on.
        /// </summary>
        public bool IsPowerOn
        {
            get
            {
                return _isPowerOn;
            }
            set
            {
                // Command availability follows this value only when CanExecuteChanged is raised,
                // as OnPowerOffExecute and ConnectedMotor_PropertyChanged do.
                SetProperty(ref _isPowerOn, value);
            }
        }

        /// <summary>
        /// Gets or sets the duty cycle.
        /// </summary>
        public int DutyCycle
        {
            get
            {
                return _dutyCycle;
            }
            set
            {
                // DutyCycle holds only the edited value. OnApplyCommandExecute copies it into
                // _currentDutyCycle, and the next timer tick sends it.
                SetProperty(ref _dutyCycle, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is log enabled.
        /// </summary>
        public bool IsLogEnabled
        {
            get
            {
                return _isLogEnabled;
            }
            set
            {
                // Turning logging on first asks for a file. _loggingFileName is passed by ref, so
                // the chosen path is written straight into the field that CreateLogFile and
                // FileLoggingExecute use.
                if (value)
                {
                    if (_interactivityService.SaveFileDialog(ref _loggingFileName, LOGGING_FILE_NAME, LOGGING_FILE_EXTENSION, LOGGING_FILE_FILTER, null))
                    {
                        // CreateLogFile overwrites the chosen file with a header whose columns
                        // follow ChartItems as they are at this moment.
                        CreateLogFile();
                    }
                    else
                    {
                        // If the dialog is cancelled, logging stays off. The view is notified of
                        // false, and the setter returns before the value asked for is stored.
                        SetProperty(ref _isLogEnabled, false);
                        return;
                    }
                }

                // Turning logging off only clears the flag; the file and its stored path are left
                // as they are.
                SetProperty(ref _isLogEnabled, value);
            }
        }

        /// <summary>
        /// Gets or sets the reading timer.
        /// </summary>
        public DispatcherTimer ReadingTimer
        {
            get
            {
                return _readingTimer;
            }
            set
            {
                SetProperty(ref _readingTimer, value);
            }
        }

        /// <summary>
        /// Gets or sets the selected interval.
        /// </summary>
        /// <value>
        /// The selected interval.
        /// </value>
        public TimeSpan SelectedInterval
        {
            get
            {
                return _selectedInterval;
            }
            set
            {
                // SelectedInterval is the target period between reads. Each tick shortens the
                // timer's next interval by the time its own work took, to keep to this period.
                SetProperty(ref _selectedInterval, value);
            }
        }

        #endregion

        #region RefreshCommand

        /// <summary>
        /// Gets or sets the refresh command.
        /// </summary>
        /// <value>
        /// The refresh command.
        /// </value>
        public ICommand RefreshCommand { get; set; }

        /// <summary>
        /// Occurs when RefreshCommand on PWMView is executed
        /// </summary>
        private void RefreshExecute()
        {
            // The dictionary stays empty until the first unpaused tick, so until then there is
            // nothing to chart or log.
            if (_lastReads.Count == 0)
                return;

            // Point time is the current time of day minus StartMonitoringTime. For example, a
            // start at 10:00:05 and now 10:01:17 give 00:01:12, which is logged as "01:12".
            TimeSpan pointTime = DateTime.Now.TimeOfDay.Subtract(StartMonitoringTime);

            AddItemToChart(pointTime);

            if (_isLogEnabled)
            {
                // The log row carries minutes and seconds only. FileLoggingExecute also uses this
                // same text to find a Mark hint at the same time.
                FileLoggingExecute(pointTime.ToString(@"mm\:ss"));
            }
        }

        #endregion

        #region StartCommand

        /// <summary>
        /// Gets or sets the start command.
        /// </summary>
        /// <value>
        /// The start command.
        /// </value>
        public ICommand StartCommand { get; set; }

        /// <summary>
        /// Occurs when StartCommand on PWMView is executed
        /// </summary>
        private void StartExecute()
        {
            // From paused, Start resumes without resetting StartMonitoringTime, so the time axis
            // carries on. Right after construction the start time is still TimeSpan.Zero, so point
            // times then equal the time of day.
            if (_isPaused)
            {
                _isPaused = false;
                return;
            }

            // A Start while readings are already running restarts the time axis at the current
            // time of day.
            StartMonitoringTime = DateTime.Now.TimeOfDay;
        }

        #endregion

        #region StopCommand

        /// <summary>
        /// Gets or sets the stop command.
        /// </summary>
        /// <value>
        /// The stop command.
        /// </value>
        public ICommand StopCommand { get; set; }

        /// <summary>
        /// Occurs when StopCommand on PWMView is executed
        /// </summary>
        private void StopExecute()
        {
            // Pausing stops readings but not the timer, so duty cycle changes that are applied
            // still reach the motor.
            _isPaused = true;
        }
        #endregion

        #region PowerOnCommand

        /// <summary>
        /// Gets or sets the start button command.
        /// </summary>
        /// <value>
        /// The start button command.
        /// </value>
        public Command PowerOnCommand { get; set; }

        /// <summary>
        /// Occurs when PowerOnCommand on PWMView is executed
        /// </summary>
        private void OnPowerOnExecute()
        {
            // Power-on runs as a separate task. Changes to the chart collection made inside it are
            // marshalled to the UI dispatcher by AddPerformanceTest.
            Task.Factory.StartNew(() =>
            {
                var notificationId = _interactivityService.ShowNotification(Resource.PowerOnProgressMessage);

                // failed marks the exits that the finally block must roll back through
                // OnPowerOffExecute.
                bool failed = false;

                try
                {
                    // IsPowerOn is set before any check, so a failed attempt depends on
                    // OnPowerOffExecute to set it back to false.
                    IsPowerOn = true;

                    // IsMotorConnected also refreshes _currentConnectedMotor. The checks below and
                    // the published event data read that field.
                    if (!IsMotorConnected())
                    {
                        _interactivityService.HideNotification(notificationId);
                        // Setting -1 tells the finally block that the notification is already
                        // hidden, so it is not hidden a second time.
                        notificationId = -1;

                        _appLogger.Log(LogTypes.ErrorAndStatus, LogLevels.Mid, Resource.MODULE_NAME, Resource.Msg_NoMotorConnected);
                        _interactivityService.ErrorDialog(Resource.Msg_NoMotorConnected, Resource.Msg_NoMotorConnectedTitle);
                        failed = true;
                        return;
                    }

                    // Each of these two checks shows its own dialog when it fails.
                    if (!IsSupportedMotorProductType(_currentConnectedMotor) || !ValidateLicense(_currentConnectedMotor))
                        return;

                    // A motor that is already marked busy blocks a new session here, before this
                    // session takes any token.
                    if (_sharedVariablesService.ConnectedMotor.IsBusy)
                    {
                        _interactivityService.HideNotification(notificationId);
                        notificationId = -1;

                        _appLogger.Log(LogTypes.ErrorAndStatus, LogLevels.Mid, Resource.MODULE_NAME, Resource.Msg_ConnectedMotorBusy);
                        _interactivityService.ErrorDialog(Resource.Msg_ConnectedMotorBusy, Resource.Msg_ConnectedMotorBusyTitle);
                        failed = true;
                        return;
                    }

                    // The returned Guid is the token that every later ReleaseBusy call in this
                    // class passes back to the shared motor.
                    _powerOnOffMotorLock = _sharedVariablesService.ConnectedMotor.SetBusyWithWait(300, false);

                    GetPWMTestRequiredDataEventArgs data = new GetPWMTestRequiredDataEventArgs(){ConnectedMotor = (int)_currentConnectedMotor};
                    // The results are read from data straight after publishing, so a handler must
                    // fill the args during this call. IsHandled shows whether any handler did.
                    _communicationService.PublishEvent<GetPWMTestRequiredDataEvent, GetPWMTestRequiredDataEventArgs>(data);

                    if (!data.IsHandled)
                    {
                        _appLogger.Log(LogTypes.ErrorAndStatus, LogLevels.Mid, Resource.MODULE_NAME, Resource.Msg_GetRegulationModeError);
                        failed = true;
                        return;
                    }
                    

                    // Without a test list no chart can be built and the tick would have nothing to
                    // read, so the session is rolled back.
                    if (data.AvailableTests == null)
                    {
                        _appLogger.Log(LogTypes.ErrorAndStatus, LogLevels.Mid, Resource.MODULE_NAME, Resource.Msg_NoAvailableTests);
                        failed = true;
                        return;
                    }

                    // These constants drive each tick. Torque is estimated as slope times the
                    // applied duty cycle plus intercept, and speed is the raw RPM times the
                    // factor.
                    _motorIntercept = data.Inercept;
                    _motorSlope = data.Slope;
                    _speedCalculationFactor = data.SpeedCalculationFactor;

                    // Dispatcher.Invoke is synchronous, so ChartItems is complete before
                    // communication opens and before the timer can read it.
                    AddPerformanceTest(data.AvailableTests);

                    OpenCommunication();
                    // The session stays on only if the run command succeeds; otherwise failed
                    // triggers the rollback.
                    if (SendPWMRunCommand())
                    {
                        _appLogger.Log(LogTypes.Trace, LogLevels.Mid, Resource.MODULE_NAME, "PWM Test is Powered on");
                    }
                    else
                    {
                        _appLogger.Log(LogTypes.ErrorAndStatus, LogLevels.Mid, Resource.MODULE_NAME, Resource.Msg_PWMRunCommandError);
                        failed = true;
                        return;
                    }
                }
                finally
                {
                    // Hidden here unless an error branch already hid it and set the id to -1.
                    if (notificationId != -1)
                    {
                        _interactivityService.HideNotification(notificationId);
                    }

                    // The rollback sits in the finally block, so every exit that set failed after
                    // IsPowerOn became true passes through OnPowerOffExecute.
                    if (failed)
                    {
                        OnPowerOffExecute();
                    }

                    // The timer is started from the finally block, so this runs on every exit path
                    // of the task.
                    ReadingTimer.Start();
                }
            });
        }
        #endregion

        #region PowerOffCommand

        /// <summary>
        /// Gets or sets the stop button command.
        /// </summary>
        /// <value>
        /// The stop button command.
        /// </value>
        public Command PowerOffCommand { get; set; }

        /// <summary>
        /// Occurs when PowerOffCommand on PWMView is executed
        /// </summary>
        private void OnPowerOffExecute()
        {
            IsPowerOn = false;
            // Re-querying Power On lets the button enable again once the motor's own conditions
            // allow it.
            PowerOnCommand.RaiseCanExecuteChanged();

            _isPaused = true;
            // Zeroing the requested duty cycle matches the zero sent below, and pausing means a
            // restarted timer reads nothing until Start.
            _currentDutyCycle = 0;

            // The token from power-on is handed back only while the motor is still marked busy.
            if (_sharedVariablesService.ConnectedMotor.IsBusy)
            {
                _sharedVariablesService.ConnectedMotor.ReleaseBusy(_powerOnOffMotorLock, false);
            }

            // The timer is stopped before zero is sent, so no later tick sends another duty cycle
            // after it.
            ReadingTimer.Stop();
            // Zero is sent directly because the stopped timer no longer passes _currentDutyCycle
            // to the motor.
            SetDutyCycle(0);

            CloseCommunication();

            // Only the chart points are cleared. The chart items stay until the next power-on
            // rebuilds them.
            _miscellaneous.AsyncUIOperation((bgWorker, e) =>
            {
                foreach (var item in ChartItems)
                {
                    item.PointsSource.Clear();
                }
            }, null, null, null).BeginStart();
        }

        #endregion

        #region ApplyCommand

        /// <summary>
        /// Gets or sets the apply command.
        /// </summary>
        /// <value>
        /// The apply command.
        /// </value>
        public ICommand ApplyDutyCycleCommand { get; set; }

        /// <summary>
        /// Occurs when ApplyCommand on PWMView is executed
        /// </summary>
        private void OnApplyCommandExecute()
        {
            // This only records the request; the tick compares it with _dutyCycleLastApply and
            // sends it. For example, DutyCycle 40 against a last applied 0 makes the next tick
            // call SetDutyCycle(40).
            _currentDutyCycle = (short)DutyCycle;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Method is called when tab removes (e.g. user clicks on another tab)
        /// </summary>
        public override void OnRemoving()
        {
            // Tells navigation that the PWM tool is no longer active, which is the counterpart of
            // the IsActive setter.
            _communicationService.PublishEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(new ToolsNavigationStateEventArgs()
            {
                ToolsMenu = ToolsMenu.PWM,
                IsActive = false
            });

            // When the pane is removed, a running session gives back its busy token, stops reading
            // and closes communication.
            if (IsPowerOn)
            {
                _sharedVariablesService.ConnectedMotor.ReleaseBusy(_powerOnOffMotorLock, false);
                ReadingTimer.Stop();
                // Detaching the handler ends ticks on this instance even if the timer is started
                // again later.
                ReadingTimer.Tick -= _readingTimer_Tick;
                CloseCommunication();
            }

            _sharedVariablesService.ConnectedMotor.PropertyChanged -= ConnectedMotor_PropertyChanged;
            base.OnRemoving();
        }
        /// <summary>
        /// Initializes the timer.
        /// </summary>
        private void InitializeTimer()
        {
            // The timer is created once. 200 ms is both its first interval and the target
            // SelectedInterval, which later ticks use to adjust the interval.
            if (_readingTimer == null)
            {
                ReadingTimer = new DispatcherTimer()
                {
                    Interval = TimeSpan.FromMilliseconds(200)
                };
                SelectedInterval = TimeSpan.FromMilliseconds(200);
            }
            ReadingTimer.Tick += _readingTimer_Tick;
        }

        /// <summary>
        /// Handles the Tick event of the _readingTimer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _readingTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // This needs to wait to get ready for the next tick because the timer interval is not
                // exact as it uses the scheduler
                var execStart = DateTime.Now;

                // _isreading guards against a tick starting its work while an earlier tick has not
                // finished.
                if (_isreading)
                    return;

                _isreading = true;

                // Check if duty cycle is change
                if (_dutyCycleLastApply != _currentDutyCycle)
                {
                    // Sending comes before reading, so a read in the same tick already follows the
                    // new duty cycle.
                    var dutyCycleIsApplied = SetDutyCycle(_currentDutyCycle);

                    _appLogger.Log(LogTypes.Trace, LogLevels.Mid, Resource.MODULE_NAME, "Applying Duty Cycle Done");
                    
                    // If the send fails, the busy token is released and the tick ends before
                    // reading; _dutyCycleLastApply keeps its old value.
                    if (!dutyCycleIsApplied)
                    {
                        _sharedVariablesService.ConnectedMotor.ReleaseBusy(_powerOnOffMotorLock, false);
                        _isreading = false;
                        return;
                    }

                    // It is recorded only after success, so _dutyCycleLastApply holds what the
                    // motor last accepted. The torque estimate and the duty cycle chart both use
                    // that value.
                    _dutyCycleLastApply = _currentDutyCycle;
                }

                if (!_isPaused)
                {
                    uint motorRPM = 0;
                    uint motorCFM = 0;
                    double estimatedTorque = 0.0;


                    // One request returns both speed and airflow, so it is made when either chart
                    // exists, and both values are stored.
                    if (ChartItems.Any(c => c.ChartType == PerformanceTestTypes.Speed) || ChartItems.Any(c => c.ChartType == PerformanceTestTypes.CFM))
                    {
                        if (!GetMotorSpeedAndCFM(out motorRPM, out motorCFM))
                        {
                            _sharedVariablesService.ConnectedMotor.ReleaseBusy(_powerOnOffMotorLock, false);
                            _isreading = false;
                            return;
                        }

                        _appLogger.Log(LogTypes.Trace, LogLevels.Low, Resource.MODULE_NAME, "Reading Speed and CFM Done");

                        // Speed is the raw RPM times _speedCalculationFactor in unsigned
                        // arithmetic. For example, 1200 RPM with factor 2 is stored as 2400.
                        AddValueToLastReads(PerformanceTestTypes.Speed, (motorRPM * _speedCalculationFactor));
                        AddValueToLastReads(PerformanceTestTypes.CFM, motorCFM);
                    }
                    if (ChartItems.Any(c => c.ChartType == PerformanceTestTypes.Torque))
                    {
                        // Torque is computed, not read. With slope 0.5, applied duty cycle 40 and
                        // intercept 3, it is Math.Round(23.0, 0) = 23.
                        estimatedTorque = Math.Round((_motorSlope * _dutyCycleLastApply) + _motorIntercept, 0);
                        AddValueToLastReads(PerformanceTestTypes.Torque, estimatedTorque);
                    }

                    // Duty cycle is stored on every unpaused tick, so after the first one
                    // _lastReads is no longer empty and RefreshExecute can proceed.
                    AddValueToLastReads(PerformanceTestTypes.DutyCycle, _dutyCycleLastApply);
                }

                _isreading = false;

                // Calculate ticks for next fetching cycle relative to fetching time.
                var execEnd = DateTime.Now;
                // If the work took longer than the target period, the next tick is due at once.
                if (execEnd.Subtract(execStart).TotalMilliseconds > SelectedInterval.TotalMilliseconds)
                {
                    _readingTimer.Interval = TimeSpan.FromMilliseconds(0);
                }
                else
                {
                    // Otherwise the next tick waits for the rest of the period. For example, a 200
                    // ms target and 70 ms of work give a 130 ms interval.
                    _readingTimer.Interval = TimeSpan.FromMilliseconds(SelectedInterval.TotalMilliseconds - execEnd.Subtract(execStart).TotalMilliseconds);
                }

            }
            catch(Exception ex)
            {
                // Any exception in the tick is logged as a speed read error, and the session is
                // ended through PowerOffCommand.
                _appLogger.Log(LogTypes.ErrorAndStatus, LogLevels.Mid, Resource.MODULE_NAME, Resource.Msg_SpeedReadError, ex);
                _isreading = false;
                PowerOffCommand.Execute();
            }
        }

        /// <summary>
        /// Adds the value to last reads.
        /// </summary>
        /// <param name="testType">Type of the test.</param>
        /// <param name="value">The value.</param>
        private void AddValueToLastReads(PerformanceTestTypes testType, object value)
        {
            lock (_locker)
            {
                // A known test type gets its value replaced and a new one gets added. Both writes
                // happen under _locker.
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

        /// <summary>
        /// Initializes the commands.
        /// </summary>
        private void InitializeCommands()
        {
            RefreshCommand = new Command(RefreshExecute);
            StartCommand = new Command(StartExecute);
            StopCommand = new Command(StopExecute);
            // Power On needs no active session, a motor that is connected and not busy, and the
            // serial interface chosen in the application settings.
            PowerOnCommand = new Command(OnPowerOnExecute, () =>
                !IsPowerOn &&
                !_sharedVariablesService.ConnectedMotor.IsBusy && 
                _sharedVariablesService.ConnectedMotor.IsConnected &&
                _applicationSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.Serial);
            // Power Off depends only on the session flag.
            PowerOffCommand = new Command(OnPowerOffExecute, () => IsPowerOn);
            ApplyDutyCycleCommand = new Command(OnApplyCommandExecute);
        }

        /// <summary>
        /// Opens the communication.
        /// </summary>
        private bool OpenCommunication()
        {
            return this._commManager.OpenCommunication();
        }

        /// <summary>
        /// Closes the communication.
        /// </summary>
        private bool CloseCommunication()
        {
            return this._commManager.CloseCommunication();
        }

        /// <summary>
        /// Determines whether this instance is motor connected.
        /// </summary>
        private bool IsMotorConnected()
        {
            // The current product type goes in by ref. The comm manager may replace it, and the
            // result is stored back in _currentConnectedMotor.
            var productType = (int) _currentConnectedMotor;
            _commManager.IsConnectedMotorChanged(out productType);
            _currentConnectedMotor = (ProductTypes) productType;
            // A type of ProductTypes.Unknown counts as no motor connected.
            return (int) _currentConnectedMotor != (int) ProductTypes.Unknown;
        }

        /// <summary>
        /// Determines whether motor is supported.
        /// </summary>
        private bool IsSupportedMotorProductType(ProductTypes motorType)
        {
            // The check relies on enum order: values from MELVAVEL1 up to, but not including,
            // UNSUPPORTED pass.
            if (motorType < ProductTypes.MELVAVEL1 || motorType >= ProductTypes.UNSUPPORTED)
            {
                _appLogger.Log(LogTypes.ErrorAndStatus, LogLevels.Mid, Resource.MODULE_NAME, Resource.Msg_MotorNotSupported);
                _interactivityService.ErrorDialog(Resource.Msg_MotorNotSupported, Resource.Msg_MotorNotSupportedTitle);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the license.
        /// </summary>
        private bool ValidateLicense(ProductTypes motorType)
        {
            // A missing license is reported with a message dialog instead of an error dialog, and
            // it is not logged.
            if (!_licenseProvider.IsPWMControllerSupported(motorType))
            {
                _interactivityService.MessageDialog(Resource.Msg_PWMLicenseNotSupported, Resource.LicenseSupportTitle);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the PWM run command.
        /// </summary>
        private bool SendPWMRunCommand()
        {
            return _commManager.SendPwmRunCommand();
        }

        /// <summary>
        /// Sets the duty cycle.
        /// </summary>
        /// <param name="dutyCycle">The duty cycle.</param>
        private bool SetDutyCycle(short dutyCycle)
        {
            // A failed send is logged here, and the caller decides whether to roll back.
            if (_commManager.ApplyDutyCycle(dutyCycle))
            {
                return true;
            }

            _appLogger.Log(LogTypes.ErrorAndStatus, LogLevels.Mid, Resource.MODULE_NAME, Resource.Msg_DutyCycleError);
            
            return false;
        }

        /// <summary>
        /// Gets the motor speed and CFM.
        /// </summary>
        /// <param name="rpm">Speed in RPM.</param>
        /// <param name="cfm">Flow in CFM.</param>
        private bool GetMotorSpeedAndCFM(out uint rpm, out uint cfm)
        {
            // As out parameters, rpm and cfm are always assigned by the comm manager. The tick
            // stores them only when this returns true.
            if (_commManager.GetMotorRPMAndCFM(out rpm, out cfm))
            {
                return true;
            }

            _appLogger.Log(LogTypes.ErrorAndStatus, LogLevels.Mid, Resource.MODULE_NAME, Resource.Msg_SpeedReadError);

            return false;
        }

        /// <summary>
        /// Adds the performance test.
        /// </summary>
        private void AddPerformanceTest(List<PerformanceTestTypes> testTypes)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                // Charts from an earlier session are removed before the new list is added.
                ChartItems.Clear();
                // Test types are added in the order given, which sets both the on-screen chart
                // order and the CSV column order; a type with no chart (null) adds none.
                foreach (var chartItem in testTypes.Select(t => InitializeChartItem(t)).Where(c => c != null))
                {
                    ChartItems.Add(chartItem);
                }
            });
        }

        /// <summary>
        /// Initializes the type of the chart item.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        private PerformanceChartControlItem InitializeChartItem(PerformanceTestTypes type)
        {
            switch (type)
            {
                case PerformanceTestTypes.Speed:
                    return new PerformanceChartControlItem
                    {
                        ChartAverageLabel = Resource.SpeedAverage,
                        ChartLastReadLabel = Resource.SpeedLastRead,
                        ChartMaxLabel = Resource.SpeedMax,
                        LinearAxisTitle = Resource.SpeedLinearAxisTitle,
                        ShowStatisticsAverage = true,
                        ShowStatisticsLastRead = true,
                        ShowStatisticsMax = true,
                        Suffix = Resource.SpeedChartUnit,
                        Title = Resource.SpeedChartTitle,
                        ChartType = PerformanceTestTypes.Speed
                    };
                case PerformanceTestTypes.DutyCycle:
                    return new PerformanceChartControlItem
                    {
                        ChartAverageLabel = Resource.DutyCycleAverage,
                        ChartLastReadLabel = Resource.DutyCycleLastRead,
                        ChartMaxLabel = Resource.DutyCycleMax,
                        LinearAxisTitle = Resource.DutyCycleLinearAxisTitle,
                        ShowStatisticsAverage = true,
                        ShowStatisticsLastRead = true,
                        ShowStatisticsMax = true,
                        Suffix = Resource.DutyCycleUnit,
                        Title = Resource.DutyCycleTitle,
                        ChartType = PerformanceTestTypes.DutyCycle
                    };
                case PerformanceTestTypes.CFM:
                    return new PerformanceChartControlItem
                    {
                        ChartAverageLabel = Resource.CFMAverage,
                        ChartLastReadLabel = Resource.CFMLastRead,
                        ChartMaxLabel = Resource.CFMMax,
                        LinearAxisTitle = Resource.CFMLinearAxisTitle,
                        ShowStatisticsAverage = true,
                        ShowStatisticsLastRead = true,
                        ShowStatisticsMax = true,
                        Suffix = Resource.CFMUnit,
                        Title = Resource.CFMTitle,
                        ChartType = PerformanceTestTypes.CFM
                    };
                case PerformanceTestTypes.Torque:
                    return new PerformanceChartControlItem
                    {
                        ChartAverageLabel = Resource.TorqueAverage,
                        ChartLastReadLabel = Resource.TorqueLastRead,
                        ChartMaxLabel = Resource.TorqueMax,
                        LinearAxisTitle = Resource.TorqueLinearAxisTitle,
                        ShowStatisticsAverage = true,
                        ShowStatisticsLastRead = true,
                        ShowStatisticsMax = true,
                        Suffix = Resource.TorqueUnit,
                        Title = Resource.TorqueTitle,
                        ChartType = PerformanceTestTypes.Torque
                    };
                // A test type with no template yields null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Adds the item to chart.
        /// </summary>
        /// <param name="pointTime">The point time.</param>
        private void AddItemToChart(TimeSpan pointTime)
        {
            foreach (var chartItem in ChartItems)
            {
                // Every chart type must already have an entry in _lastReads. The boxed value is
                // turned into text and parsed back as double, which treats uint, short and double
                // alike.
                chartItem.PointsSource.Add(new LineChartPoint(pointTime, double.Parse(_lastReads[chartItem.ChartType].ToString())));
            }
        }

        /// <summary>
        /// Creates the log file.
        /// </summary>
        private void CreateLogFile()
        {
            // Opening without append creates the file, or truncates it if it already exists.
            using (StreamWriter file = new StreamWriter(_loggingFileName))
            {
                // The header resource is used as a format string, filled with the current long date
                // and long time.
                file.WriteLine(Resource.FileLoggingMonitorHeader, DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString());
                file.WriteLine();
                file.WriteLine(GetColumnsHeader(COMMA_DELIM));


                // The writer is closed at once. FileLoggingExecute reopens the file in append mode for
                // each row.
                file.Close();
            }
        }

        /// <summary>
        /// Gets the columns header.
        /// </summary>
        /// <param name="delim">The delim.</param>
        /// <returns>
        /// Table column headers
        /// </returns>
        private string GetColumnsHeader(string delim)
        {
            var headerBuilder = new StringBuilder();
            
            // Time comes first, then one column per chart in ChartItems order, then Mark. For
            // example, Speed and CFM charts give the time, speed, airflow and mark header texts
            // joined by commas.
            headerBuilder.Append(Resource.TimeColumnHeader);
            foreach (var header in ChartItems)
            {
                switch (header.ChartType)
                {
                    case PerformanceTestTypes.CFM:
                        headerBuilder.Append(delim + Resource.AriflowColumnHeader);
                        break;
                    case PerformanceTestTypes.DutyCycle:
                        headerBuilder.Append(delim + Resource.DutyCycleColumnHeader);
                        break;
                    case PerformanceTestTypes.Speed:
                        headerBuilder.Append(delim + Resource.SpeedColumnHeader);
                        break;
                    case PerformanceTestTypes.Torque:
                        headerBuilder.Append(delim + Resource.TorqueColumnHeader);
                        break;
                    // Other chart types add no column.
                    default:
                        break;
                }
            }
            headerBuilder.Append(delim + Resource.MarkColumnHeader);

            return headerBuilder.ToString();
        }

        /// <summary>
        /// Writes to CSV file.
        /// </summary>
        /// <param name="pointTime">The point time.</param>
        private void FileLoggingExecute(string pointTime)
        {
            try
            {
                // A missing file is reported and skipped rather than recreated, so rows stop while
                // the file is absent.
                if (!File.Exists(_loggingFileName))
                {
                    _appLogger.Log(LogTypes.ErrorAndStatus, LogLevels.Mid, Resource.MODULE_NAME, string.Format(Resource.Msg_LoggingToFileError, _loggingFileName));
                    return;
                }

                // The row already ends with the delimiter before the mark column, as in
                // "01:12,2400,350,", and "Mark" may follow.
                var logRow = ParsePerformanceChartData(pointTime, COMMA_DELIM, "F4");
                // A row is marked when the first chart has a Mark hint whose horizontal time
                // formats to the same mm:ss text as this row.
                if (ChartItems[0].MonitorHints.FirstOrDefault(item => (item.ChartLabelType == ChartLabelType.Mark && item.PerformanceChartData.HorizontalValue.ToString(@"mm\:ss").Equals(pointTime))) != null)
                {
                    logRow += "Mark";
                }
                // Append mode adds the row after the header and the earlier rows.
                using (StreamWriter file = new StreamWriter(_loggingFileName, true))
                {
                    file.WriteLine(logRow);

                    file.Close();
                }
            }
            catch (IOException ex)
            {
                // I/O failures are logged as errors. Other exceptions, such as indexing an empty
                // ChartItems, are logged only as trace.
                _appLogger.Log(LogTypes.ErrorAndStatus, LogLevels.Mid, Resource.MODULE_NAME, ex.Message, ex);
            }
            catch (Exception ex)
            {
                _appLogger.Log(LogTypes.Trace, LogLevels.Mid, Resource.MODULE_NAME, ex.Message, ex);
            }
        }

        /// <summary>
        /// Parses performance chart data to CSV format
        /// </summary>
        /// <param name="pointTime">The point time.</param>
        /// <param name="delim">The delim.</param>
        /// <param name="format">The format.</param>
        /// <returns>
        /// Parsed data
        /// </returns>
        private string ParsePerformanceChartData(string pointTime, string delim, string format)
        {
            // Each value is followed by the delimiter, so the row ends with one. For example,
            // "01:12" with speed 2400 and airflow 350 gives "01:12,2400,350,".
            var dataRow = pointTime + delim;
            foreach (var item in ChartItems)
            {
                // Values use their own ToString, so the double torque is formatted in the current
                // culture.
                dataRow += _lastReads[item.ChartType].ToString() + delim;
            }

            return dataRow.ToString();
        }
        #endregion

        #region Events

        /// <summary>
        /// Handles the PropertyChanged event of the ConnectedMotor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        void ConnectedMotor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Busy and connected state feed the Power On condition, so any motor property change
            // re-queries both power commands.
            PowerOnCommand.RaiseCanExecuteChanged();
            PowerOffCommand.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
