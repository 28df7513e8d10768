/*
 * Probes a serial interface box and an attached motor through the comm manager and publishes the
 * results to bound properties and to other modules. TestConnection runs the probe on a worker task
 * while it holds the shared connected-motor busy flag. It first clears the device fields and then
 * fills them in. Its finally block closes communication, logs the outcome, pushes the status to
 * the shared connected motor and publishes a ConnectionResetEvent. ReadFromMotorCommand rechecks
 * the motor type, probes again when that type disagrees with the stored id, and passes a supported
 * type on as a ReadFromMotorEvent. Port-list changes rebuild the port choices, and busy changes
 * are sent to the dispatcher so the commands are queried again.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Constants;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Base;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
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
using DorsaTra.Utilities.Miscellaneous;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace DorsaTra.Modules.ConnectedMotors.Presentation.ViewModels
{
    /// <summary>
    /// Pane view model: every hardware access goes through _commManager, and the busy flag on
    /// _sharedVariablesService.ConnectedMotor serialises probes against other users of the
    /// connection.
    /// </summary>
    public class ConnectedMotorsViewModel : DockablePaneViewModelBase
    {
        private readonly ICommManager _commManager;
        private readonly IMiscellaneous _miscellaneous;
        private readonly IApplicationSettingsServiceBase _appSettingsServiceBase;
        private readonly IInteractivityService _interactivityService;
        private readonly ICommunicationService _communicationService;
        private readonly ISharedVariablesService _sharedVariablesService;
        private readonly IAppLogger _logger;
        private readonly IHelpService _helpService;
        /// <summary>
        /// Applied in the constructor and applied again when the restore-panel-defaults event
        /// arrives.
        /// </summary>
        private const bool DEFAULT_ISPINNED_STATE = true;
        /// <summary>
        /// Serial box versions are compared against this: below it they get a "Newer Version
        /// Available" label and may raise a warning, equal gets a plain label, above gets
        /// "(Unverified)".
        /// </summary>
        private const int LATEST_SERIALBOX_FIRMWARE_VERSION = 29;

        public Command TestConnectionCommand { get; private set; }

        /// <summary>
        /// Runs the full probe with popups; callers get the same possibly-null task that
        /// TestConnection returns.
        /// </summary>
        private Task TestConnectionHandler()
        {
            return TestConnection();
        }

        /// <summary>
        /// With extendedInformation the box version, motor firmware and product type are read;
        /// without it only the product type is read. showPopup controls the scanning notification
        /// only, not the firmware dialogs.
        /// </summary>
        private Task TestConnection(bool extendedInformation = true, bool showPopup = true)
        {
            // Returns null instead of a task while busy, so callers that wait must check for null,
            // as ReadFromMotorCommand does.
            if (_sharedVariablesService.ConnectedMotor.IsBusy)
            {
                return null;
            }
            var task = Task.Run(() =>
            {
                var busyToken = Guid.Empty;
                // Captured once so the connection-state log line in the finally block is written
                // only when an interactivity service was injected.
                var startingNotifier = _interactivityService != null;
                var scanningPopup = 0;
                try
                {
                    if (_interactivityService != null && showPopup)
                    {
                        scanningPopup = _interactivityService.ShowNotification(Resources.MSG_PROBING_FOR_CONNECTION);
                    }

                    // The token returned here is released in the finally block, so the same busy
                    // hold is freed even when the probe throws or returns early.
                    busyToken = _sharedVariablesService.ConnectedMotor.SetBusyWithWait(100, false);
                    _commManager.OpenCommunication();

                    // Fields are cleared before probing, so a probe that fails or finds no box
                    // leaves them blank rather than showing stale values.
                    DefaultMyDeviceInfo();
                    if (!_commManager.IsSerialBoxConnected())
                    {
                        // No box found: the finally block still runs, but LastRefreshTimestamp
                        // keeps its earlier value.
                        return;
                    }

                    // Set before the version reads so the panel shows at least a box connection if
                    // reading the motor later fails.
                    DeviceConnectionState = MyDeviceState.SERIAL_BOX_CONNECTION;

                    if (extendedInformation)
                    {
                        GetSerialBoxVersion(out int currentVersion);

                        // Example: version 27 with the silence setting off shows the dialog, while
                        // 29, 31 or int.MaxValue do not; int.MaxValue is also left out of the
                        // version log in GetSerialBoxVersion.
                        if (!_appSettingsServiceBase.CommInterface.SilenceSerialBoxOldFirmwareNotification && currentVersion != int.MaxValue && currentVersion < LATEST_SERIALBOX_FIRMWARE_VERSION)
                        {
                            // The scanning popup is hidden while the dialog is open and shown
                            // again afterwards; the new id is stored so the finally block hides
                            // the popup that is actually visible.
                            if (_interactivityService != null && showPopup)
                            {
                                _interactivityService?.HideNotification(scanningPopup);
                            }

                            // The factory-programmer case only informs. The other branch stores
                            // the user's yes/no answer as the silence flag and saves the settings
                            // right away, so the choice persists.
                            if (ServiceLocator.Current.GetInstance<ISharedVariablesService>().IsFactoryProgrammer)
                            {
                                _interactivityService.MessageDialog($"Newer Serial Box firmware version available. " +
                                    $"\nPlease contact your Contoso Representative for more information.\nYou may silence this notification in Settings under Comm Interface",
                                    "Outdated Serial Box Firmware.");
                            }
                            else
                            {
                                _appSettingsServiceBase.CommInterface.SilenceSerialBoxOldFirmwareNotification = _interactivityService.ConfirmationDialog("Newer Serial Box firmware version available. " +
                                                                                                                "\nPlease contact your Contoso Representative for more information. " +
                                                                                                                "\nDo you want to silence this notification in the future?", "Outdated Serial Box Firmware.");

                                _appSettingsServiceBase.SaveApplicationSettings();
                            }

                            if (_interactivityService != null && showPopup)
                            {
                                scanningPopup = _interactivityService.ShowNotification(Resources.MSG_PROBING_FOR_CONNECTION);
                            }
                        }

                        // The product-type id comes back whether or not a firmware string was
                        // read; 254 triggers a cable test, and any value is then turned into the
                        // displayed product type.
                        var firmwareVersionOrNoMotor = GetFirmwareVersion();
                        if (firmwareVersionOrNoMotor == 254)
                        {
                            TestCable();
                        }

                        UpdateConnectedMotorProductType(firmwareVersionOrNoMotor);
                    }
                    else
                    {
                        // Short path: a cable test runs whenever the product-type read did not
                        // move the state to MOTOR_CONNECTION.
                        GetMotorProductType();
                        if (DeviceConnectionState != MyDeviceState.MOTOR_CONNECTION)
                        {
                            TestCable();
                        }
                    }

                    LastRefreshTimestamp = System.DateTime.Now.ToShortTimeString();
                }
                catch (Exception ex)
                {
                    // Probe exceptions are logged and swallowed, so the returned task never
                    // faults; the empty timestamp marks the failed refresh.
                    _logger.Error(LogTypes.All, Resources.LOGGING_MODULE_NAME, Resources.Msg_TestConnectionError,
                        ex);
                    LastRefreshTimestamp = string.Empty;
                }
                finally
                {
                    // Cleanup order matters: status and events are published before the busy hold
                    // is released last, so no other user can take the connection while the results
                    // are still being pushed.
                    _commManager.CloseCommunication();
                    UpdateCommPort();

                    if (startingNotifier)
                    {
                        LogTestConnectionMessage();
                    }

                    UpdateConnectedMotorStatus();
                    _communicationService.PublishEvent<ConnectionResetEvent>(null);

                    if (showPopup)
                    {
                        _interactivityService?.HideNotification(scanningPopup);
                    }

                    _sharedVariablesService.ConnectedMotor.ReleaseBusy(busyToken, false);
                }
            });
            // The returned continuation completes only after the worker, including its finally
            // block, has finished, so t.Wait() in ReadFromMotorCommand sees the updated
            // properties.
            return task.ContinueWith(t =>
                {
                    if (t.IsFaulted)
                        _logger.Error(LogTypes.All, Resources.LOGGING_MODULE_NAME, Resources.Msg_TestConnectionError, t.Exception);
                },
                TaskContinuationOptions.AttachedToParent);
        }

        /// <summary>
        /// Auto-detect is shown as an empty port; any concrete open port name is shown as it is.
        /// </summary>
        private void UpdateCommPort()
        {
            DisplayedPort = _commManager.OpenPortName != Resources.AUTO_DETECT ?
                _commManager.OpenPortName : string.Empty;
        }

        /// <summary>
        /// Example: 27 gives "27 (Newer Version Available)" and 31 gives "31 (Unverified)".
        /// int.MaxValue keeps only the bare number from the first assignment and is not logged.
        /// </summary>
        private void GetSerialBoxVersion(out int sbVersion)
        {
            sbVersion = _commManager.GetSerialBoxVersion();
            SerialBoxFirmwareVersion = sbVersion.ToString();
            if (sbVersion != int.MaxValue)
            {
                if (sbVersion == LATEST_SERIALBOX_FIRMWARE_VERSION)
                {
                    SerialBoxFirmwareVersion = sbVersion.ToString();
                }
                else if (sbVersion < LATEST_SERIALBOX_FIRMWARE_VERSION)
                {
                    SerialBoxFirmwareVersion = sbVersion.ToString() + " (Newer Version Available)";
                }
                else
                {
                    SerialBoxFirmwareVersion = sbVersion.ToString() + " (Unverified)";
                }

                _logger.Info(LogTypes.File, Resources.LOGGING_MODULE_NAME, "Serial Box version: " + sbVersion.ToString());
            }
        }

        /// <summary>
        /// An empty firmware string leaves the state at serial-box-only and the firmware field
        /// blank; the product-type id is returned in both cases for TestConnection to act on.
        /// </summary>
        private byte GetFirmwareVersion()
        {
            _commManager.GetMotorProductTypeAndFirmwareVersion(out byte _, out byte motorProductTypeId, out string firmwareVersion);

            if (firmwareVersion.Length <= 0)
            {
                return motorProductTypeId;
            }

            MotorFirmwareVersion = firmwareVersion;
            DeviceConnectionState = MyDeviceState.MOTOR_CONNECTION;

            return motorProductTypeId;
        }

        /// <summary>
        /// NoMotor leaves both the state and the type fields untouched, which makes TestConnection
        /// run a cable test.
        /// </summary>
        private void GetMotorProductType()
        {
            var pType = _commManager.GetMotorProductType(false);
            if (pType != ProductTypes.NoMotor)
            {
                DeviceConnectionState = MyDeviceState.MOTOR_CONNECTION;
                UpdateConnectedMotorProductType((byte)pType);
            }
        }

        /// <summary>
        /// Only BadCommCable produces a log entry; every other result code is ignored.
        /// </summary>
        private void TestCable()
        {
            var cableTestCode = _commManager.RunProductAgnosticCableTest();
            if (cableTestCode == CommManagerCode.BadCommCable)
            {
                _logger.Error(LogTypes.All, Resources.LOGGING_MODULE_NAME, Resources.Msg_CouldNotDetectCable);
            }
        }

        /// <summary>
        /// A registered motor supplies its title and id. Otherwise 255 gives an empty type, 254
        /// gives the NOT_READ text, and any other value gives the enum description, with the id
        /// left null in all three cases.
        /// </summary>
        private void UpdateConnectedMotorProductType(byte mpt)
        {
            var motor = _sharedVariablesService.RegisteredMotors.FirstOrDefault(m => m.TypeIdentifier == mpt);
            if (motor == null)
            {
                MotorProductType = mpt == 255 ? string.Empty : mpt == 254 ? Resources.NOT_READ : GetMotorType(mpt);
                MotorProductTypeId = null;
            }
            else
            {
                MotorProductType = motor.Title;
                MotorProductTypeId = motor.TypeIdentifier;
            }
        }

        /// <summary>
        /// Built lazily on first access; it can execute only while the shared connected motor is
        /// not busy.
        /// </summary>
        private Command _readFromMotorCommand;

        public Command ReadFromMotorCommand => _readFromMotorCommand ?? (_readFromMotorCommand = new Command(() =>
            {
                Task.Run(() =>
                {
                    int popup = 0;
                    try
                    {
                        popup = _interactivityService.ShowNotification(Resources.DetectingMotorTypeTitle);
                        _commManager.OpenCommunication();
                        // This quick type read opens and closes communication on its own, outside
                        // the busy hold that TestConnection takes.
                        var mpt = ProductTypes.NoMotor;
                        try
                        {
                            mpt = _commManager.GetMotorProductType(false);
                        }
                        finally
                        {
                            _commManager.CloseCommunication();
                        }
                        _interactivityService.HideNotification(popup);

                        // When no type was known yet, the value just read is adopted, so the
                        // comparison below passes whenever the read found a valid type.
                        if (MotorProductTypeId == null)
                        {
                            MotorProductTypeId = (int)mpt;
                        }

                        // Example: stored id 12 and read type 12 publishes at once. Stored 12 and
                        // read 7, or a NoMotor read, falls through to a full reprobe.
                        if (mpt != ProductTypes.NoMotor && MotorProductTypeId > 0 && MotorProductTypeId != (int)ProductTypes.Unknown && (int)mpt == MotorProductTypeId)
                        {
                            PublishReadFromMotor((ProductTypes)MotorProductTypeId);
                        }
                        else
                        {
                            // A null task means another operation holds the busy flag, so the read
                            // is dropped without a message.
                            var t = TestConnectionHandler();
                            if (t == null)
                            {
                                return;
                            }
                            t.Wait();
                            // Still no registered type after reprobing. The "unable to detect"
                            // error is logged only when the cable test does not report a bad
                            // cable.
                            if (MotorProductTypeId == null)
                            {
                                if (_commManager.RunProductAgnosticCableTest() != CommManagerCode.BadCommCable)
                                {
                                    _logger.Error(LogTypes.All, Resources.LOGGING_MODULE_NAME, Resources.Msg_UnableToDetectMotorType);
                                }
                                return;
                            }

                            PublishReadFromMotor((ProductTypes)MotorProductTypeId);
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(LogTypes.File, Resources.LOGGING_MODULE_NAME, "Exception: " + ex.ToString());
                        _logger.Error(LogTypes.All, Resources.LOGGING_MODULE_NAME, Resources.Msg_UnableToDetectMotorType, ex);
                    }
                    finally
                    {
                        _interactivityService.HideNotification(popup);
                    }
                });
            }, () => !_sharedVariablesService.ConnectedMotor.IsBusy));


        /// <summary>
        /// Decides whether a read may go ahead. NoMotor and unregistered types stop with an error
        /// dialog and a warning log. An unregistered 255 raises neither and is published like a
        /// registered type.
        /// </summary>
        private void PublishReadFromMotor(ProductTypes motorProductType)
        {
            var mea = new ReadFromMotorEventArgs();
            if (motorProductType == ProductTypes.NoMotor)
            {
                var msg = Resources.MSG_MOTOR_READ_FAILURE;
                _logger.Log(LogTypes.All, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, msg);
                _interactivityService.ErrorDialog(msg, Resources.TITLE_MOTOR_READ_FAILURE);
                return;
            }
                     
            if (!_sharedVariablesService.RegisteredMotors.Any(item => item.TypeIdentifier == (int)motorProductType))
            {
                if ((int)motorProductType == 254)
                {
                    _interactivityService.ErrorDialog(DorsaTra.Common.CommonResource.Msg_MptCouldNotBeRead, DorsaTra.Common.CommonResource.Title_MptCouldNotBeRead);
                    _logger.Log(LogTypes.All, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, DorsaTra.Common.CommonResource.Msg_MptCouldNotBeRead);
                    return;
                }
                if (motorProductType != ProductTypes.Unknown)
                {
                    _interactivityService.ErrorDialog(DorsaTra.Common.CommonResource.Msg_ReadAbortedMotorNotSupported, DorsaTra.Common.CommonResource.Title_MotorTypeNotSupported);
                    _logger.Log(LogTypes.All, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, DorsaTra.Common.CommonResource.Msg_ReadAbortedMotorNotSupported);
                    return;
                }

            }

            // Subscribers get only the numeric type id; the arguments object carries nothing else
            // from here.
            mea.MotorTypeId = ((int)motorProductType);
            _communicationService.PublishEvent<ReadFromMotorEvent, ReadFromMotorEventArgs>(mea);
        }

        private Command _helpCommand;

        /// <summary>
        /// Lazily created on first get; the public setter lets a different command be substituted.
        /// </summary>
        public Command HelpCommand
        {
            get => _helpCommand ?? (_helpCommand = new Command(HelpCommandExecute));
            set => _helpCommand = value;
        }

        private void HelpCommandExecute()
        {
            _helpService.OpenHelp(Resource.ConnectedMotorsTestHelpPageUrl);
        }

        /// <summary>
        /// Empty initial values keep the bound fields blank until the first probe or motor-change
        /// event.
        /// </summary>
        private string _sbFirmareVersion = string.Empty;
        private string _motorFirmareVersion = string.Empty;
        private string _motorProductType = string.Empty;
        private string _lastRefreshTimestamp = string.Empty;
        private ObservableCollection<string> _serialPortNames = new ObservableCollection<string>();
        public ConnectedMotorsViewModel(IAppLogger logger, ICommManager commManager, IMiscellaneous miscellaneous,
            IApplicationSettingsServiceBase settingsService, IInteractivityService interactivityService, ICommunicationService communicationService,
            ISharedVariablesService sharedVariablesService, IHelpService helpService)
        {
            // logger, commManager, settingsService, sharedVariablesService and helpService are
            // required. miscellaneous, interactivityService and communicationService are stored
            // without a null check.
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _commManager = commManager ?? throw new ArgumentNullException(nameof(commManager));
            _miscellaneous = miscellaneous;
            _appSettingsServiceBase = settingsService ?? throw new ArgumentNullException(nameof(settingsService));
            _interactivityService = interactivityService;
            _communicationService = communicationService;
            _sharedVariablesService = sharedVariablesService ?? throw new ArgumentNullException(nameof(sharedVariablesService));
            _helpService = helpService ?? throw new ArgumentNullException(nameof(helpService));
            IsPinned = DEFAULT_ISPINNED_STATE;
            // Resource lookups follow the language chosen in the settings from this point on.
            Resources.Culture = new CultureInfo(Languages.GetCode(settingsService.MiscellaneousSettings.Language));

            TestConnectionCommand = new Command(() => TestConnectionHandler(), () =>
            {
                return !_sharedVariablesService.ConnectedMotor.IsBusy;
            });

            // Port changes can arrive at any time after this; the handler rebuilds the port list
            // and the status.
            _commManager.PortsListChangedEvent += SerialPort_PortsListChangedEvent;

            // Starts a background probe without waiting for it; the subscriptions below are
            // attached while that probe may still be running.
            if (settingsService.MiscellaneousSettings.AutoConnectOnStartup)
            {
                TestConnection();
            }

            PropertyChanged += ConnectedMotorsViewModel_PropertyChanged;
            _sharedVariablesService.ConnectedMotor.PropertyChanged += ConnectedMotor_PropertyChanged;

            _communicationService.SubscribeToEvent<RestoreApplicationPanelsDefaultsEvent>(HandleRestoreApplicationPanelsDefaultsEvent);
            _communicationService.SubscribeToEvent<UpdateConnectedMotorsAfterMotorChangeEvent, ConnectedMotorChangedArgs>(UpdateConnectedMotorsAfterMotorChangedHandler);

            // Fills the port list and pushes the initial connected-motor status, even when no
            // probe has run yet.
            UpdateSerialPortNames();
            UpdateConnectedMotorStatus();
        }

        /// <summary>
        /// Rebuilds the device fields from another module's report instead of probing the hardware,
        /// so no busy hold or communication is involved.
        /// </summary>
        public void UpdateConnectedMotorsAfterMotorChangedHandler(ConnectedMotorChangedArgs motorChangedEventArgs)
        {
            DeviceConnectionState = MyDeviceState.NO_CONNECTION;
            MotorProductType = string.Empty;
            MotorFirmwareVersion = string.Empty;
            MotorProductTypeId = null;

            // Without a serial box everything stays cleared and the state remains NO_CONNECTION.
            if (!motorChangedEventArgs.SerialBoxPresent)
            {
                SerialBoxFirmwareVersion = string.Empty;
                return;
            }

            // A type of -1 becomes 255 under the default unchecked cast, which shows an empty type
            // unless a registered motor uses that identifier.
            UpdateConnectedMotorProductType((byte)motorChangedEventArgs.MotorProductType);

            if (motorChangedEventArgs.MotorProductType != -1)
            {
                // "*" is treated as no firmware string, so the field stays empty after the reset
                // above.
                if (motorChangedEventArgs.MotorFirmwareVersion != "*")
                {
                    MotorFirmwareVersion = motorChangedEventArgs.MotorFirmwareVersion;
                }

                DeviceConnectionState = MyDeviceState.MOTOR_CONNECTION;
            }
            else
            {
                DeviceConnectionState = MyDeviceState.SERIAL_BOX_CONNECTION;
            }
        }

        /// <summary>
        /// Busy changes can come from worker threads, such as the release in TestConnection, so the
        /// command requery and the port-enable update are queued onto the WPF dispatcher.
        /// </summary>
        private void ConnectedMotor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                ReadFromMotorCommand.RaiseCanExecuteChanged();
                TestConnectionCommand.RaiseCanExecuteChanged();
                // Changing the port is allowed only when at least one real port exists and no
                // operation holds the connection.
                IsChangeCommPortEnabled = IsTestConnectionEnabled && !_sharedVariablesService.ConnectedMotor.IsBusy;
            }));
        }

        /// <summary>
        /// Only connection-state changes query ReadFromMotorCommand again; other property changes
        /// are ignored here.
        /// </summary>
        private void ConnectedMotorsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(DeviceConnectionState))
            {
                return;
            }

            ReadFromMotorCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Fixed docking settings: the pane docks at the bottom, cannot float, and is hidden rather
        /// than removed when closed.
        /// </summary>
        public override DockingState Position => DockingState.DockedBottom;
        public override string Header => Resources.MyDeviceHeader;
        public override string SerializationTag => "MyDevice";
        public override bool CanFloat => false;
        public override DockingInnerState? InnerDockPosition => null;
        public ObservableCollection<LogEntity> LogEntities { get; set; }
        public override bool HideOnClose => true;
        public ObservableCollection<string> SerialPortNames { get => _serialPortNames; set => SetProperty(ref _serialPortNames, value); }

        private string _selectedPort;

        public string SelectedPort
        {
            // The getter reports the comm manager's open port, not the backing field, and shows
            // NO_PORT_FOUND when there are no ports.
            get => _commManager.PortNames.Any() ? _commManager.OpenPortName : Resources.NO_PORT_FOUND;
            set
            {
                // Picking the current value again does nothing unless it is auto-detect, which
                // always goes on to the port check below.
                if (value == _selectedPort && value != Resources.AUTO_DETECT)
                {
                    SetProperty(ref _selectedPort, value);
                    return;
                }

                SetProperty(ref _selectedPort, value);

                if (value == _commManager.OpenPortName)
                {
                    return;
                }

                // Communication is closed before the port changes so the next open uses the new
                // port; null selects auto-detect.
                _commManager.CloseCommunication();
                _commManager.OpenPortName = value ?? Resources.AUTO_DETECT;
            }
        }

        private string _displayedPort;

        public string DisplayedPort
        {
            get => _displayedPort;
            set => SetProperty(ref _displayedPort, value);
        }

        public string SerialBoxFirmwareVersion
        {
            get => _sbFirmareVersion;
            set => SetProperty(ref _sbFirmareVersion, value);
        }

        public string MotorFirmwareVersion
        {
            get => _motorFirmareVersion;
            set => SetProperty(ref _motorFirmareVersion, value);
        }

        public string MotorProductType
        {
            get => _motorProductType;
            set => SetProperty(ref _motorProductType, value);
        }

        /// <summary>
        /// Null means the probed type did not match a registered motor. ReadFromMotorCommand relies
        /// on this to choose between publishing at once and probing again.
        /// </summary>
        private int? _motorProductTypeId = null;

        public int? MotorProductTypeId
        {
            get => _motorProductTypeId;
            set => SetProperty(ref _motorProductTypeId, value);
        }

        public string LastRefreshTimestamp
        {
            get => _lastRefreshTimestamp;
            set => SetProperty(ref _lastRefreshTimestamp, value);
        }

        /// <summary>
        /// The list always holds one placeholder (AUTO_DETECT or NONE). Example: no ports gives
        /// [NONE], count 1, false; one port gives [AUTO_DETECT, port], count 2, true.
        /// </summary>
        public bool IsTestConnectionEnabled => SerialPortNames.Count > 1;

        public bool IsChangeCommPortEnabled
        {
            get => _isChangeCommPortEnabled;
            set => SetProperty(ref _isChangeCommPortEnabled, value);
        }

        public MyDeviceState DeviceConnectionState
        {
            get => _deviceConnectionState;
            set => SetProperty(ref _deviceConnectionState, value);
        }

        private bool _isChangeCommPortEnabled;
        private MyDeviceState _deviceConnectionState;

        /// <summary>
        /// Example: an enum description with underscores comes back with spaces instead; a value
        /// not defined in ProductTypes gives an empty string.
        /// </summary>
        private string GetMotorType(byte mpt)
        {
            return Enum.IsDefined(typeof(ProductTypes), (int)mpt) ? EnumUtils<ProductTypes>.GetDescription((ProductTypes)mpt).Replace('_', ' ') : string.Empty;
        }

        private void DefaultMyDeviceInfo()
        {
            DeviceConnectionState = MyDeviceState.NO_CONNECTION;
            SerialBoxFirmwareVersion = string.Empty;
            MotorProductType = string.Empty;
            MotorFirmwareVersion = string.Empty;
            MotorProductTypeId = null;
        }

        /// <summary>
        /// States other than the three listed are not logged.
        /// </summary>
        private void LogTestConnectionMessage()
        {
            switch (DeviceConnectionState)
            {
                case MyDeviceState.MOTOR_CONNECTION:
                    _logger.Info(LogTypes.All, Resources.LOGGING_MODULE_NAME, Resources.Msg_MotorConnected);
                    return;
                case MyDeviceState.NO_CONNECTION:
                    _logger.Info(LogTypes.All, Resources.LOGGING_MODULE_NAME, Resources.Msg_NoDeviceConnected);
                    return;
                case MyDeviceState.SERIAL_BOX_CONNECTION:
                    _logger.Info(LogTypes.All, Resources.LOGGING_MODULE_NAME, Resources.Msg_SerialBoxConnected);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Only the pinned state is restored; device and port fields are left as they are.
        /// </summary>
        private void HandleRestoreApplicationPanelsDefaultsEvent(object param)
        {
            IsPinned = DEFAULT_ISPINNED_STATE;
        }

        /// <summary>
        /// With ports present the shared motor is marked connected, and a null type id is reported
        /// as 255. With no ports it is marked disconnected. Errors go only to the file log so
        /// callers are not interrupted.
        /// </summary>
        private void UpdateConnectedMotorStatus()
        {
            try
            {
                if (IsTestConnectionEnabled)
                {
                    _sharedVariablesService.ConnectedMotor.Connected((_motorProductTypeId).GetValueOrDefault(255), _motorProductType);
                }
                else
                {
                    _sharedVariablesService.ConnectedMotor.Disconnected();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(LogTypes.File, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
            }
        }

        private void UpdateSerialPortNames()
        {
            SerialPortNames.Clear();
            // The open port is remembered before the list is cleared so it can be selected again
            // if it still exists.
            string selectedPort = null;
            if (_commManager?.OpenPortName != null)
            {
                selectedPort = _commManager.OpenPortName;
            }

            if (_commManager.PortNames.Any())
            {
                SerialPortNames.Add(Resources.AUTO_DETECT);
                SerialPortNames.AddRange(_commManager.PortNames);
            }
            else
            {
                SerialPortNames.Add(Resources.NONE);
            }

            // Raised explicitly so bindings that watch the property itself refresh, not only those
            // that watch the collection.
            OnPropertyChanged(nameof(SerialPortNames));

            // If the open port vanished, or no ports remain, the panel falls back to auto-detect,
            // clears the device fields and stamps the refresh time.
            if (SerialPortNames.Contains(selectedPort))
            {
                SelectedPort = selectedPort;
            }
            else
            {
                SelectedPort = null;
                DefaultMyDeviceInfo();
                _commManager.OpenPortName = Resources.AUTO_DETECT;
                LastRefreshTimestamp = System.DateTime.Now.ToShortTimeString();
                UpdateCommPort();
            }
        }

        /// <summary>
        /// The port rebuild, the notification for the computed IsTestConnectionEnabled and the
        /// status push run as one operation started through _miscellaneous.
        /// </summary>
        private void SerialPort_PortsListChangedEvent(object sender, EventArgs e)
        {
            _miscellaneous.AsyncUIOperation((t, m) =>
            {
                UpdateSerialPortNames();

                OnPropertyChanged(nameof(IsTestConnectionEnabled));

                UpdateConnectedMotorStatus();
            }).Start();
        }
    }
}
