/*
 * Backs a docked panel that reports a handheld NFC reader's state and lets the user choose its
 * serial port, probe it and start a motor read. The comm manager is the single source of port and
 * device data. The constructor subscribes to its port-list changes and to application events, then
 * builds the port list, and each rebuild, probe or change event writes the bindable properties the
 * view shows. The test and read commands run on worker tasks and depend on the shared
 * ConnectedMotor busy flag, and every change to that flag re-evaluates both commands on the UI
 * dispatcher. Application settings decide whether manual port selection and testing are offered.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Nfc.Base;
using DorsaTra.Common;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.Resources;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;

namespace DorsaTra.Modules.ConnectedMotors.Presentation.ViewModels
{
    public class ConnectedAldazaDeviceViewModel : DockablePaneViewModelBase
    {
        #region [private data members]

        /// <summary>
        /// NFC communication module
        /// </summary>
        private readonly INfcCommManager _commManager;

        /// <summary>
        /// Miscellaneous helper module
        /// </summary>
        private readonly IMiscellaneous _miscellaneous;

        /// <summary>
        /// Service that raises all the interactivity events.
        /// </summary>
        private readonly IInteractivityService _interactivityService;

        /// <summary>
        /// Carries module events both ways: the constructor subscribes through it, and the commands
        /// publish the motor-type, read and connection-reset events through it.
        /// </summary>
        private readonly ICommunicationService _communicationService;

        /// <summary>
        /// The shared variables service
        /// </summary>
        private readonly ISharedVariablesService _sharedVariablesService;
        /// <summary>
        /// Receives probe errors, probe outcomes and, at debug level, the list of port names.
        /// </summary>
        private readonly IAppLogger _logger;
        private readonly IHelpService _helpService;

        /// <summary>
        /// The application settings service
        /// </summary>
        private readonly IApplicationSettingsServiceBase _applicationSettingsService;

        /// <summary>
        /// The default value for the IsPinned data member.
        /// </summary>
        private const bool DEFAULT_ISPINNED_STATE = true;

        /// <summary>
        /// Read from motor command data member
        /// </summary>
        private Command _readFromMotorCommand;

        /// <summary>
        /// Created on the first read of HelpCommand unless a value is assigned through its setter
        /// first.
        /// </summary>
        private Command _helpCommand;
        private Command _downloadLogsCommand;
        /// <summary>
        /// Empty until a probe or change event reports firmware; cleared whenever the device info
        /// is reset to not connected.
        /// </summary>
        private string _aldazaFirmareVersion = string.Empty;
        /// <summary>
        /// Last value given to the SelectedPort setter; the getter does not return it but reads the
        /// comm manager's open port instead.
        /// </summary>
        private string _selectedPort;
        /// <summary>
        /// Empty while the comm manager is in auto-detect mode, otherwise the open port name, as
        /// written by UpdateCommPort.
        /// </summary>
        private string _displayedPort;
        /// <summary>
        /// Local long time string of the last probe, change event or port reset; blanked when a
        /// probe throws.
        /// </summary>
        private string _lastRefreshTimestamp = string.Empty;
        private string _batteryLevel;

        /// <summary>
        /// Holds a value representing whether testing the connection is allowed or not
        /// </summary>
        private bool _testConnectionAllowed;

        /// <summary>
        /// Holds a value representing whether changing communication port is enabled or not
        /// </summary>
        private bool _isChangeCommPortEnabled;

        /// <summary>
        /// Cleared and refilled in place by UpdateSerialPortNames; after each rebuild its first
        /// entry is AUTO_DETECT, or NONE when no ports exist, so a Count above 1 means at least one
        /// real port.
        /// </summary>
        private ObservableCollection<string> _serialPortNames = new ObservableCollection<string>();

        /// <summary>
        /// Holds a value representing the current device connection state
        /// </summary>
        private MyDeviceState _deviceConnectionState;

        #endregion [private data members]

        #region Commands

        /// <summary>
        /// Built in the constructor; it can run only while the shared motor is not busy, and its
        /// action discards the task TestConnection returns.
        /// </summary>
        public Command TestConnectionCommand { get; private set; }

        private Task TestConnectionHandler()
        {
            return TestConnection();
        }

        /// <summary>
        /// Opens the reader, reads firmware and battery, probes for a tag, then closes the port and
        /// releases the busy flag on every path. The state reaches ALDAZA_CONNECTION once the
        /// port opens and rises to TAG_IN_PROXIMITY only when the probe returns SUCCESS; a failed
        /// open resets to NO_CONNECTION. Returns null without doing anything if the motor is
        /// already busy, because the flag can be taken between the command's CanExecute check and
        /// this call.
        /// </summary>
        private Task TestConnection()
        {
            if (_sharedVariablesService.ConnectedMotor.IsBusy)
            {
                return null;
            }
            // The work runs on a pool thread; the returned task is the empty continuation chained
            // below, which completes after the work whatever its outcome.
            return Task.Run(() =>
            {
                var currentBusyPurpose = Guid.Empty;
                // Captured before the try so the finally block logs the outcome only when an
                // interactivity service exists.
                var isNotifyEnabled = _interactivityService != null;
                // Stays 0 when no notification is shown; HideNotification is still called with it
                // in the finally block.
                int messageId = 0;

                try
                {
                    if (_interactivityService != null)
                    {
                        messageId = _interactivityService.ShowNotification(Resources.MSG_PROBING_FOR_CONNECTION);
                    }
                    // Holds the shared busy flag for the whole probe; the Guid returned here is
                    // handed back to ReleaseBusy in the finally block.
                    currentBusyPurpose = _sharedVariablesService.ConnectedMotor.SetBusyWithWait(Constants.MOTOR_BUSY_RECHECK_INTERVAL);
                    if (_commManager.OpenCommunication())
                    {
                        // The port opened, so the reader counts as connected even if the later
                        // steps fail or throw.
                        DeviceConnectionState = MyDeviceState.ALDAZA_CONNECTION;

                        // Item1 reports success; Item2 holds the firmware version at index 0 and
                        // the battery level at index 1. On failure the previously shown values
                        // stay.
                        var deviceInfo = _commManager.GetDeviceInformation();
                        if (deviceInfo.Item1)
                        {
                            AldazaFirmwareVersion = deviceInfo.Item2[0];
                            BatteryLevel = deviceInfo.Item2[1];
                        }

                        // Only SUCCESS raises the state; any other code leaves
                        // ALDAZA_CONNECTION.
                        var ret = _commManager.ProbeTagPresence(500);
                        if (ret == NfcCommManagerCodes.SUCCESS)
                        {
                            DeviceConnectionState = MyDeviceState.TAG_IN_PROXIMITY;
                        }
                    }
                    else
                    {
                        DefaultMyDeviceInfo();
                    }
                    // Stamped only when the probe completes, whether connected or not.
                    LastRefreshTimestamp = DateTime.Now.ToLongTimeString();
                }
                catch (Exception ex)
                {
                    _logger.Error(LogTypes.Trace, Resources.LOGGING_MODULE_NAME, Resources.Msg_TestConnectionError, ex);

                    // The view then shows no refresh time, while the state properties keep
                    // whatever the probe reached before throwing.
                    LastRefreshTimestamp = string.Empty;
                }
                finally
                {
                    // Runs on every path, so the port is not left open after a probe.
                    _commManager.CloseCommunication();

                    // Refreshes the displayed port from the comm manager's open port name after
                    // the port is closed.
                    UpdateCommPort();

                    if (isNotifyEnabled)
                    {
                        LogTestConnectionMessage();
                    }

                    // Published with null args after every probe, while the busy flag is still
                    // held.
                    _communicationService.PublishEvent<ConnectionResetEvent>(null);
                    _interactivityService?.HideNotification(messageId);
                    // Released last, after the reset event has been published and the notification
                    // hidden.
                    _sharedVariablesService.ConnectedMotor.ReleaseBusy(currentBusyPurpose);
                }
                return;
            }).ContinueWith((t) =>
            {
                if (t.IsFaulted)
                    _logger.Error(LogTypes.Trace, Resources.LOGGING_MODULE_NAME, Resources.Msg_TestConnectionError, t.Exception);
            }, TaskContinuationOptions.AttachedToParent);
        }

        /// <summary>
        /// Command for making a request for a manual reading from a new motor connection.
        /// </summary>
        public Command ReadFromMotorCommand
        {
            get
            {
                // Created on first access. The action starts a worker task and returns at once;
                // CanExecute blocks it while the shared motor is busy.
                return _readFromMotorCommand ?? (_readFromMotorCommand = new Command(() =>
                {
                    Task.Run(() =>
                    {
                        var messageId = 0;
                        try
                        {
                            // This path requires _interactivityService to be non-null.
                            messageId = _interactivityService.ShowNotification(Resources.DetectingMotorTypeTitle);
                            var motorTypeEventArgs = new DetermineConnectedMotorTypeEventArgs();
                            // MotorType is read right after publishing, so a subscriber must fill
                            // in the args before PublishEvent returns.
                            _communicationService.PublishEvent<DetermineConnectedMotorTypeEvent, DetermineConnectedMotorTypeEventArgs>(
                                motorTypeEventArgs);
                            _interactivityService.HideNotification(messageId);
                            // Zeroed so the finally block does not hide the same notification a
                            // second time; it hides it only when an exception came before this
                            // point.
                            messageId = 0;

                            // int.MaxValue leads to the could-not-detect error and -1 leads to the
                            // unknown-motor-type error. Any other value is forwarded as the
                            // product type; for example, 7 goes to PublishReadFromMotor(7).
                            if (motorTypeEventArgs.MotorType == int.MaxValue)
                            {
                                _interactivityService.ErrorDialog(Common.CommonResource.NfcCouldNotDetectMotorMsg,
                                    Common.CommonResource.NfcMotorDetectionTitle);
                            }
                            else if (motorTypeEventArgs.MotorType == -1)
                            {
                                _interactivityService.ErrorDialog(Common.CommonResource.NfcUnknownMotorTypeConnectedMsg,
                                    Common.CommonResource.NfcMotorDetectionTitle);
                            }
                            else
                            {
                                PublishReadFromMotor(motorTypeEventArgs.MotorType);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors are only logged; no dialog is shown.
                            _logger.Error(LogTypes.Trace, Resources.LOGGING_MODULE_NAME, Resources.Msg_UnableToDetectMotorType,
                                ex);
                        }
                        finally
                        {
                            if (messageId != 0)
                            {
                                _interactivityService.HideNotification(messageId);
                            }
                        }
                    });
                },
                () => !_sharedVariablesService.ConnectedMotor.IsBusy));
            }
        }

        /// <summary>
        /// Sends a read from motor message
        /// </summary>
        /// <param name="motorProductType">the detected motor type</param>
        private void PublishReadFromMotor(int motorProductType)
        {
            var readFromMotorEventArgs = new ReadFromMotorEventArgs
            {
                MotorTypeId = motorProductType
            };

            _communicationService.PublishEvent<ReadFromMotorEvent, ReadFromMotorEventArgs>(readFromMotorEventArgs);
            // When no subscriber sets Handled, the user sees the NoRegisteredModuleMsg error.
            if (!readFromMotorEventArgs.Handled)
            {
                _interactivityService.ErrorDialog(Common.CommonResource.NoRegisteredModuleMsg,
                    Common.CommonResource.MotorNotReadTitle);
            }
        }

        /// <summary>
        /// Writes the open port name to the displayed port
        /// </summary>
        private void UpdateCommPort()
        {
            // right hand side is evaluated before DisplayedPort setter involved.
            DisplayedPort = _commManager.OpenPortName != Resources.AUTO_DETECT ? _commManager.OpenPortName : string.Empty;
        }

        public Command HelpCommand
        {
            // Created on first read; a value given to the setter replaces it.
            get => _helpCommand ?? (_helpCommand = new Command(HelpCommandExecute));
            set => _helpCommand = value;
        }

        private void HelpCommandExecute() { _helpService.OpenHelp(Resource.ConnectedMotorsTestHelpPageUrl); }

        /// <summary>
        /// Asks for the handheld's logs: the motor program modules read them, save them and clear
        /// them (NfcDeviceDownloadLogsEvent). Runs on a worker task, as the read does.
        /// </summary>
        public Command DownloadLogsCommand => _downloadLogsCommand ?? (_downloadLogsCommand = new Command(() => Task.Run(() =>
            _communicationService.PublishEvent<NfcDeviceDownloadLogsEvent, CommunicationEventArgsBase>(new CommunicationEventArgsBase()))));

        #endregion Commands

        #region ctor

        /// <summary>
        /// Stores the services first, then wires the subscriptions and builds the port list last,
        /// so UpdateSerialPortNames runs with every field set. Its finally block recomputes
        /// TestConnectionAllowed and replaces the value assigned earlier in this constructor.
        /// </summary>
        public ConnectedAldazaDeviceViewModel(IAppLogger logger, INfcCommManager commManager, IMiscellaneous miscellaneous,
            IInteractivityService interactivityService,
            ICommunicationService communicationService,
            ISharedVariablesService sharedVariablesService,
            IApplicationSettingsServiceBase applicationSettingsService, IHelpService helpService)
        {
            _logger = logger;
            _commManager = commManager;
            _miscellaneous = miscellaneous;
            _interactivityService = interactivityService;
            _communicationService = communicationService;
            _sharedVariablesService = sharedVariablesService;
            _helpService = helpService;
            _applicationSettingsService = applicationSettingsService;
            IsPinned = DEFAULT_ISPINNED_STATE;

            TestConnectionCommand = new Command(
              () => { TestConnectionHandler(); },
              () => !_sharedVariablesService.ConnectedMotor.IsBusy);

            // Enable or disable changing comm port via the settings.
            this.IsChangeCommPortEnabled = !applicationSettingsService.MiscellaneousSettings.NotifyOfNfcDeviceProximity;

            // Each change to the comm manager's port list rebuilds SerialPortNames.
            _commManager.PortsListChangedEvent += this.SerialPort_PortsListChangedEvent;

            TestConnectionAllowed = SerialPortNames.Count > 1 && applicationSettingsService.MiscellaneousSettings.NotifyOfNfcDeviceProximity;

            // Every property change on the shared motor, including its busy flag, re-evaluates
            // both commands.
            _sharedVariablesService.ConnectedMotor.PropertyChanged += this.ConnectedMotor_PropertyChanged;
            _communicationService.SubscribeToEvent<RestoreApplicationPanelsDefaultsEvent>(HandleRestoreApplicationPanelsDefaultsEvent);
            _communicationService.SubscribeToEvent<ConnectedAldazaChangeEvent, ConnectedAldazaChangeEventArgs>((ConnectedAldazaChangeEventArgs args) => OnConnectedAldazaChangeEvent(args));

            // Keeps port selection and testing in step with the setting. Both are offered only
            // while NotifyOfNfcDeviceProximity is off, and testing also needs at least one real
            // port.
            _communicationService.SubscribeToEvent<MiscellaneousSettingsChangedEvent, MiscellaneousSettingsChangedEventArgs>(
               (MiscellaneousSettingsChangedEventArgs e) =>
               {
                   TestConnectionAllowed = SerialPortNames.Count > 1 && !applicationSettingsService.MiscellaneousSettings.NotifyOfNfcDeviceProximity;
                   this.IsChangeCommPortEnabled = !applicationSettingsService.MiscellaneousSettings.NotifyOfNfcDeviceProximity;
               });
            // Fills the list and then selects the open port, or falls back to auto-detect.
            UpdateSerialPortNames();
        }

        #endregion ctor

        #region DockablePaneViewModelBase

        /// <summary>
        /// Starts hidden, and because HideOnClose is true, closing the pane hides it.
        /// </summary>
        public override DockingState Position => DockingState.Hidden;
        public override string Header => Resources.MyDeviceHeader;
        public override string SerializationTag { get; } = "MyAldazaDevice";
        public override bool CanFloat => false;
        public override DockingInnerState? InnerDockPosition => null;

        public ObservableCollection<LogEntity> LogEntities { get; set; }

        public override bool HideOnClose => true;

        #endregion DockablePaneViewModelBase

        #region properties

        /// <summary>
        /// The instance is normally cleared and refilled rather than replaced, which is why
        /// UpdateSerialPortNames raises the change notification itself.
        /// </summary>
        public ObservableCollection<string> SerialPortNames
        {
            get
            {
                return _serialPortNames;
            }
            set
            {
                SetProperty(ref _serialPortNames, value);
            }
        }

        /// <summary>
        /// Gets or sets the serial port name selected by the user.
        /// </summary>
        public string SelectedPort
        {
            get
            {
                // Reports the comm manager's open port rather than the stored field, so the view
                // follows the manager; with no ports at all it shows NO_PORT_FOUND.
                return _commManager.PortNames.Any() ? _commManager.OpenPortName : Resources.NO_PORT_FOUND;
            }
            set
            {
                // Choosing AUTO_DETECT again is handled like a new choice. A port that differs
                // from the open one closes the current connection before the manager is pointed at
                // it: choosing COM4 while COM3 is open closes communication and sets OpenPortName
                // to COM4. A null value becomes AUTO_DETECT.
                if (value != _selectedPort || value == Resources.AUTO_DETECT)
                {
                    SetProperty(ref _selectedPort, value);

                    if (value != _commManager.OpenPortName)
                    {
                        _commManager.CloseCommunication();
                        _commManager.OpenPortName = value ?? Resources.AUTO_DETECT;
                    }
                }
                else
                {
                    // The same value is stored again without reaching the comm manager.
                    SetProperty(ref _selectedPort, value);
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the port name to be reflected.
        /// </summary>
        public string DisplayedPort
        {
            get
            {
                return _displayedPort;
            }
            set
            {
                SetProperty(ref _displayedPort, value);
            }
        }

        /// <summary>
        /// Nfc's Firmware Version
        /// </summary>
        public string AldazaFirmwareVersion
        {
            get { return _aldazaFirmareVersion; }
            set { SetProperty(ref _aldazaFirmareVersion, value); }
        }

        /// <summary>
        /// Nfc's battery level
        /// </summary>
        public string BatteryLevel
        {
            get { return _batteryLevel; }
            set { SetProperty(ref _batteryLevel, value); }
        }

        /// <summary>
        /// Time of the last refresh
        /// </summary>
        public string LastRefreshTimestamp
        {
            get { return _lastRefreshTimestamp; }
            set { SetProperty(ref _lastRefreshTimestamp, value); }
        }

        /// <summary>
        /// Holds a value representing whether testing the connection is allowed or not
        /// </summary>
        public bool TestConnectionAllowed
        {
            get { return _testConnectionAllowed; }
            set { SetProperty(ref _testConnectionAllowed, value); }
        }

        /// <summary>
        /// Holds a value representing whether changing communication port is enabled or not
        /// </summary>
        public bool IsChangeCommPortEnabled
        {
            get { return _isChangeCommPortEnabled; }
            set { SetProperty(ref _isChangeCommPortEnabled, value); }
        }

        /// <summary>
        /// Holds a value representing the current device connection state
        /// </summary>
        public MyDeviceState DeviceConnectionState
        {
            get { return _deviceConnectionState; }
            set { SetProperty(ref _deviceConnectionState, value); }
        }

        #endregion properties

        #region private helper methods

        /// <summary>
        /// Update the relevant properties with a representation of their state
        /// when the Aldaza is not connected.
        /// </summary>
        private void DefaultMyDeviceInfo()
        {
            DeviceConnectionState = MyDeviceState.NO_CONNECTION;
            AldazaFirmwareVersion = string.Empty;
            BatteryLevel = string.Empty;
        }

        /// <summary>
        /// Log a test connection message after checking the current NFC communication state
        /// </summary>
        private void LogTestConnectionMessage()
        {
            // MOTOR_CONNECTION, SERIAL_BOX_CONNECTION and FEIG_CONNECTION match no case and are
            // not logged. Not connected is logged as an error, while reader or tag presence is
            // logged as info.
            switch (DeviceConnectionState)
            {
                case MyDeviceState.NO_CONNECTION:
                    _logger.Error(LogTypes.Trace, Resources.LOGGING_MODULE_NAME, Resources.Msg_NfcDeviceNotDetected);
                    break;

                case MyDeviceState.ALDAZA_CONNECTION:
                case MyDeviceState.TAG_IN_PROXIMITY:
                    _logger.Info(LogTypes.Trace, Resources.LOGGING_MODULE_NAME, Resources.Msg_NfcDeviceConnected);
                    break;
            }
        }

        #endregion private helper methods

        #region event handlers

        /// <summary>
        /// The busy flag can change on a worker thread, such as inside TestConnection's task, so
        /// the refresh is queued on the UI dispatcher. It also recomputes IsChangeCommPortEnabled
        /// from TestConnectionAllowed and the busy flag, which overrides the value set from
        /// settings.
        /// </summary>
        private void ConnectedMotor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Always force update of the UI
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                       new Action(() =>
                       {
                           ReadFromMotorCommand.RaiseCanExecuteChanged();
                           TestConnectionCommand.RaiseCanExecuteChanged();
                           IsChangeCommPortEnabled = TestConnectionAllowed && !_sharedVariablesService.ConnectedMotor.IsBusy;
                       }));
        }

        private void HandleRestoreApplicationPanelsDefaultsEvent(object param)
        {
            // Restoring defaults pins the pane again, the same as DEFAULT_ISPINNED_STATE.
            IsPinned = true;
        }      

        /// <summary>
        /// Handling the ConnectedAldazaChangeEvent subscription which then provides the updated
        /// state for display.
        /// </summary>
        private void OnConnectedAldazaChangeEvent(ConnectedAldazaChangeEventArgs args)
        {
            // Stamped for every event, including null args, which mean a disconnection.
            LastRefreshTimestamp = DateTime.Now.ToLongTimeString();
            if (args != null)
            {
                // Non-null args always mean the reader is present; TagInProximity picks the higher
                // state.
                DeviceConnectionState = args.TagInProximity ? MyDeviceState.TAG_IN_PROXIMITY : MyDeviceState.ALDAZA_CONNECTION;

                // A null or empty version keeps the firmware shown before, so an event without it
                // does not blank the display.
                var NfcFirmwareVersion = !string.IsNullOrEmpty(args.NfcFirmwareVersion) ? args.NfcFirmwareVersion : string.Empty;
                if (NfcFirmwareVersion.Length > 0)
                {
                    AldazaFirmwareVersion = NfcFirmwareVersion;
                }

                // The same rule applies to battery level: only a non-empty value replaces the
                // shown one.
                var batteryLevel = !string.IsNullOrEmpty(args.BatteryLevel) ? args.BatteryLevel : string.Empty;
                if (batteryLevel.Length > 0)
                {
                    BatteryLevel = batteryLevel;
                }
            }
            else
            {
                DeviceConnectionState = MyDeviceState.NO_CONNECTION;
                AldazaFirmwareVersion = string.Empty;
                BatteryLevel = string.Empty;
            }
        }

        /// <summary>
        /// Update the SerialPortNames list from which the user selects a serial port.
        /// </summary>
        private void UpdateSerialPortNames()
        {
            try
            {
                // The finally block recomputes TestConnectionAllowed from whatever the list holds,
                // even if a step below throws.
                SerialPortNames.Clear();
                // Captured before the rebuild because the SelectedPort setter below can change the
                // manager's open port.
                string openPortName = null;
                if (_commManager?.OpenPortName != null) {
                    openPortName = _commManager.OpenPortName;
                }
                // Used only for debug logging; ports COM3 and COM4 give "PortNames: COM3,COM4,"
                // with a trailing comma.
                var allPortNames = string.Empty;
                if (_commManager?.PortNames != null) {
                    foreach (var portName in _commManager?.PortNames)
                    {
                        allPortNames += portName + ",";
                    }
                }
                _logger.Info(LogTypes.Debug, Resources.LOGGING_MODULE_NAME, "PortNames: " + allPortNames);

                // The result is [AUTO_DETECT, COM3, COM4] when ports exist and [NONE] when none
                // do, so the list is never empty after this step.
                if (_commManager.PortNames.Any())
                {
                    SerialPortNames.Add(Resources.AUTO_DETECT);
                    SerialPortNames.AddRange(_commManager.PortNames);
                }
                else
                {
                    SerialPortNames.Add(Resources.NONE);
                }

                // Raised by hand because the collection instance has not changed, so SetProperty
                // never fired.
                OnPropertyChanged(nameof(SerialPortNames));

                // Keeps the open port selected if it still exists. AUTO_DETECT is in the list
                // whenever ports exist, so a manager that is auto-detecting also stays as it is.
                if (SerialPortNames.Contains(openPortName))
                {
                    SelectedPort = openPortName;
                }
                else
                {
                    // The open port is gone: the selection is cleared, the device info reset and
                    // the manager returned to auto-detect, so DisplayedPort becomes empty.
                    SelectedPort = null;
                    DefaultMyDeviceInfo();
                    _commManager.OpenPortName = Resources.AUTO_DETECT;
                    LastRefreshTimestamp =  DateTime.Now.ToLongTimeString();
                    UpdateCommPort();
                }
            }
            finally
            {
                // For example, one real port gives a Count of 2, so testing is allowed unless
                // NotifyOfNfcDeviceProximity is on; the list [NONE] gives a Count of 1, so testing
                // is not allowed.
                TestConnectionAllowed = SerialPortNames.Count > 1 && !_applicationSettingsService.MiscellaneousSettings.NotifyOfNfcDeviceProximity;                
            }
        }
        /// <summary>
        /// Called when the list of available serial port names changes.
        /// </summary>        
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Any custom event data.</param>
        private void SerialPort_PortsListChangedEvent(object sender, EventArgs e)
        {
            // The rebuild is wrapped in an operation from the miscellaneous helper and started,
            // rather than run directly on the thread that raised the event.
            _miscellaneous.AsyncUIOperation(
                (t, m) =>
                {
                    UpdateSerialPortNames();
                })
                .Start();
        }

        #endregion event handlers
    }
}
