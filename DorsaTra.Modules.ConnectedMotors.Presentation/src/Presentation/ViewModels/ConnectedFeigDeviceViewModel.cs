/*
 * Backs a bottom-docked panel that shows the NFC reader's connection state and details, and offers
 * two commands that are disabled while the shared ConnectedMotor reports IsBusy. Reader state
 * arrives through ConnectedFeigChangeEvent, which OnHandleConnectedFeigChangeEvent turns into
 * DeviceConnectionState and the four info strings. TestConnection also calls that handler directly
 * when a probe finds a tag. ReadFromMotorCommand first publishes a motor-type detection event,
 * then reads the type that subscribers wrote into the event args. Only then does it publish
 * ReadFromMotorEvent, so both events rely on handlers filling their args before PublishEvent
 * returns.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Nfc.Base;
using DorsaTra.Common.Models;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using DorsaTra.Common;
using DorsaTra.Shared.ModulesCommunication;

namespace DorsaTra.Modules.ConnectedMotors.Presentation.ViewModels
{
    /// <summary>
    /// ViewModel to hold the current view of FEIG Device
    /// </summary>
    public class ConnectedFeigDeviceViewModel : DockablePaneViewModelBase
    {
        /// <summary>
        /// Opened and closed around every connection test, so the reader is only held open for the
        /// length of one probe.
        /// </summary>
        private readonly INfcCommManager _commManager;
        private readonly IInteractivityService _interactivityService;
        private readonly ICommunicationService _communicationService;
        private readonly ISharedVariablesService _sharedVariablesService;
        private readonly IAppLogger _logger;
        private readonly IHelpService _helpService;
        /// <summary>
        /// Used both at construction and when panel layout defaults are restored, so the panel
        /// always starts and resets as pinned.
        /// </summary>
        private const bool DEFAULT_ISPINNED_STATE = true;

        /// <summary>
        /// Command to execute test communication to Feig
        /// </summary>
       public Command TestConnectionCommand { get; private set; }

        /// <summary>
        /// Execution logic for test Feig Device connection
        /// </summary>
       private Task TestConnectionHandler()
        {
            // The returned task may be null (see TestConnection); the command created in the
            // constructor discards it either way.
            return TestConnection();
        }

        /// <summary>
        /// Test NFC device presence or connection
        /// </summary>
        private Task TestConnection()
        {
            // While the motor is busy no probe runs and null is returned instead of a task, so any
            // caller using the result must check for null first.
            if (_sharedVariablesService.ConnectedMotor.IsBusy)
                return null;
            return Task.Run(() =>
            {
                // The interactivity service is not null-checked in the constructor, so the result
                // message is only logged when one was injected.
                var isInteractive = _interactivityService != null;

                try
                {
                    // The finally block closes communication even when opening or probing throws.
                    _commManager.OpenCommunication();
                    // Short time format, e.g. "14:05" in a 24-hour culture; if a tag is found, the
                    // event handler below overwrites it with the long form such as "14:05:32".
                    LastRefreshTimestamp = DateTime.Now.ToShortTimeString();
                    Thread.Sleep(200);
                    // Only NFC_COMM_BASE_No_Error counts as a tag in range and sets TAG_IN_PROXIMITY
                    // via the handler, called here on the worker thread. Any other code leaves the
                    // displayed state as it was.
                    if(_commManager.ProbeTagPresence(200) == NfcCommManagerCodes.NFC_COMM_BASE_No_Error)
                        OnHandleConnectedFeigChangeEvent(new ConnectedFeigChangeEventArgs() { TagInProximity = true });
                }
                catch (Exception ex)
                {
                    _logger.Error(LogTypes.Application, Resources.LOGGING_MODULE_NAME, Resources.Msg_TestConnectionError, ex);
                    // A failed test clears the timestamp, so the panel shows no refresh time
                    // rather than a stale one.
                    LastRefreshTimestamp = string.Empty;
                }
                finally
                {
                    _commManager.CloseCommunication();
                    if (isInteractive)
                    {
                        // Logs from DeviceConnectionState, which this probe may just have set to
                        // TAG_IN_PROXIMITY or which still reflects earlier events.
                        LogTestConnectionMessage();
                    }
                    // Published with no payload after every attempt, whether it succeeded or
                    // threw.
                    _communicationService.PublishEvent<ConnectionResetEvent>(null);
                }
            }).ContinueWith(t =>
            {
                if (t.IsFaulted)
                    _logger.Error(LogTypes.Application, Resources.LOGGING_MODULE_NAME, Resources.Msg_TestConnectionError, t.Exception);
                
            }, TaskContinuationOptions.AttachedToParent);
        }
        
        private Command _readFromMotorCommand;
        /// <summary>
        /// Command for read from connected motor functionality
        /// </summary>
        public Command ReadFromMotorCommand
        {
            get
            {
                // Created once on first access and reused; CanExecute is false while the connected
                // motor is busy.
                return _readFromMotorCommand ??  (_readFromMotorCommand = new Command(() =>
                {
                    // Runs on a pool thread and is not awaited, so the command returns at once and
                    // the dialogs below are raised from that thread.
                    Task.Run(() =>
                    {
                        // Zero means "no notification open"; the finally block only hides a
                        // non-zero id.
                        var notificationId = 0;
                        try
                        {
                            notificationId = _interactivityService.ShowNotification(Resources.DetectingMotorTypeTitle);
                            var args = new DetermineConnectedMotorTypeEventArgs();
                            _communicationService.PublishEvent<DetermineConnectedMotorTypeEvent, DetermineConnectedMotorTypeEventArgs>(args);
                            _interactivityService.HideNotification(notificationId);
                            // Reset after hiding so the finally block does not hide the same
                            // notification a second time.
                            notificationId = 0;
                            // Int32.MaxValue means detection failed and -1 means an unknown type.
                            // Every other value, including 0 and other negatives, is forwarded;
                            // e.g. MotorType 5 leads to PublishReadFromMotor(5).
                            if (args.MotorType == Int32.MaxValue)
                            {
                                _interactivityService.ErrorDialog(CommonResource.NfcCouldNotDetectMotorMsg, CommonResource.NfcMotorDetectionTitle);
                            }
                            else if (args.MotorType == -1)
                            {
                                _interactivityService.ErrorDialog(CommonResource.NfcUnknownMotorTypeConnectedMsg, CommonResource.NfcMotorDetectionTitle);
                            }
                            else
                            {
                                PublishReadFromMotor(args.MotorType);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures are only logged, with no dialog; the finally block still
                            // hides a notification that was shown before the exception.
                            _logger.Error(LogTypes.Application, Resources.LOGGING_MODULE_NAME, Resources.Msg_UnableToDetectMotorType, ex);
                        }
                        finally
                        {
                            if (notificationId != 0)
                            {
                                _interactivityService.HideNotification(notificationId);
                            }
                        }
                    });
                }, () => { return !_sharedVariablesService.ConnectedMotor.IsBusy; }));
            }
        }

        /// <summary>
        /// Publishes event that handles 'read from motor' by specific module
        /// </summary>
        private void PublishReadFromMotor(int motorProductType)
        {
            var args = new ReadFromMotorEventArgs() { MotorTypeId = motorProductType };
            // Some subscribing module must set Handled on the args; if none does, the user gets
            // the "no registered module" error.
            _communicationService.PublishEvent<ReadFromMotorEvent, ReadFromMotorEventArgs>(args);
            if (!args.Handled)
            {
                _interactivityService.ErrorDialog(CommonResource.NoRegisteredModuleMsg, CommonResource.MotorNotReadTitle);
            }
        }

        private Command _helpCommand;

        public Command HelpCommand
        {
            // Built on first access unless the setter has already replaced it.
            get { return _helpCommand  ?? (_helpCommand = new Command(() => { _helpService.OpenHelp(Shared.MVVM.Resources.Resource.ConnectedMotorsTestHelpPageUrl); })); }
            set { _helpCommand = value; }
        } 

        private string _feigSoftwareVersion = string.Empty;
        private string _lastRefreshTimestamp = string.Empty;
        private string _feigHardwareType = string.Empty;
        private string _feigReaderFirmware = string.Empty;
        private string _feigTransponderTypes = string.Empty;
        /// <summary>
        /// Holds the enum's default value only until the constructor calls DefaultMyDeviceInfo,
        /// which sets NO_CONNECTION.
        /// </summary>
        private MyDeviceState _deviceConnectionState;
        private bool _testConnectionAllowed;

        /// <summary>
        /// Constructor of MyDevice View Model
        /// </summary>
        /// <param name="logger">sharedLogger</param>
        /// <param name="commManager">FEIG communication manager</param>
        /// <param name="interactivityService">Interactivity Service</param>
        /// <param name="communicationService">Communication service</param>
        /// <param name="applicationSettingsService">Application settings service</param>
        public ConnectedFeigDeviceViewModel(IAppLogger logger, INfcCommManager commManager, IInteractivityService interactivityService, 
                                            ICommunicationService communicationService, ISharedVariablesService sharedVariablesService,
                                            IApplicationSettingsServiceBase applicationSettingsService, IHelpService helpService)
        {
            // Logger, comm manager, shared variables and help service are required. The
            // communication service is used unchecked by the subscriptions below, and the
            // interactivity service may be null, which TestConnection checks for.
            _logger = logger ?? throw new ArgumentNullException("logger");
            _commManager = commManager ?? throw new ArgumentNullException("commManager");
            _interactivityService = interactivityService;
            _communicationService = communicationService;
            _sharedVariablesService = sharedVariablesService ?? throw new ArgumentNullException(nameof(sharedVariablesService));
            _helpService = helpService ?? throw new ArgumentNullException(nameof(helpService));
            IsPinned = DEFAULT_ISPINNED_STATE; 
            // Sets the initial NO_CONNECTION state and empty info before any events are
            // subscribed.
            DefaultMyDeviceInfo();

            // Set commands
            TestConnectionCommand = new Command(() =>
            {
                TestConnectionHandler();
            }, () => { return !_sharedVariablesService.ConnectedMotor.IsBusy; });
            // Testing is allowed only when proximity notifications are off; e.g.
            // NotifyOfNfcDeviceProximity = true gives TestConnectionAllowed = false.
            TestConnectionAllowed = !applicationSettingsService.MiscellaneousSettings.NotifyOfNfcDeviceProximity;
            // Any property change on the shared motor, not just IsBusy, re-evaluates both
            // commands' CanExecute.
            _sharedVariablesService.ConnectedMotor.PropertyChanged += ConnectedMotor_PropertyChanged;

            //Subscribe to events
            _communicationService.SubscribeToEvent<RestoreApplicationPanelsDefaultsEvent>(HandleRestoreApplicationPanelsDefaultsEvent);
            _communicationService.SubscribeToEvent<ConnectedFeigChangeEvent, ConnectedFeigChangeEventArgs>(OnHandleConnectedFeigChangeEvent);
            _communicationService.SubscribeToEvent<MiscellaneousSettingsChangedEvent, MiscellaneousSettingsChangedEventArgs>(e =>
            {
                // Reads the current value from the settings service rather than from the event
                // args.
                TestConnectionAllowed = !applicationSettingsService.MiscellaneousSettings.NotifyOfNfcDeviceProximity;
            });
        }

        /// <summary>
        /// Doc string in interface
        /// </summary>
        public override DockingState Position => DockingState.Bottom;

        /// <summary>
        /// Doc string in interface
        /// </summary>
        public override string Header => Resources.MyDeviceHeader;

        /// <summary>
        /// Doc string in interface
        /// </summary>
        public override string SerializationTag => "MyFeigDevice";

        /// <summary>
        /// Doc string in interface
        /// </summary>
        public override bool CanFloat => false;
                
        /// <summary>
        /// Doc string in interface
        /// </summary> 
        public override DockingInnerState? InnerDockPosition => null;

        /// <summary>
        /// All log entities for configuration files
        /// </summary>
        public ObservableCollection<LogEntity> LogEntities { get; set; }

        /// <summary>
        /// Hide on close
        /// </summary>
        public override bool HideOnClose { get { return true; } }

        /// <summary>
        /// Feig software version. Could be parametized value + port number
        /// </summary>
        public string FeigSoftwareVersion
        {
            get { return _feigSoftwareVersion; }
            set
            {
                SetProperty(ref _feigSoftwareVersion, value);
            }
        }

        /// <summary>
        /// FEIG device hardware type settings
        /// </summary>
        public string FeigHardwareType
        {
            get { return _feigHardwareType; }
            set
            {
                SetProperty(ref _feigHardwareType, value);
            }
        }

        /// <summary>
        /// FEIG device firmware version settings
        /// </summary>
        public string FeigReaderFirmware
        {
            get { return _feigReaderFirmware; }
            set
            {
                SetProperty(ref _feigReaderFirmware, value);
            }
        }

        /// <summary>
        /// FEIG supported transponders (supported RF protocols)
        /// </summary>
        public string FeigTransponderTypes
        {
            get { return _feigTransponderTypes; }
            set
            {
                SetProperty(ref _feigTransponderTypes, value);
            }
        }

        /// <summary>
        /// Timestamp of last state refresh 
        /// </summary>
        public string LastRefreshTimestamp
        {
            get { return _lastRefreshTimestamp; }
            set
            {
                SetProperty(ref _lastRefreshTimestamp, value);
            }
        }

        /// <summary>
        /// FEIG device state
        /// </summary>
        public MyDeviceState DeviceConnectionState
        {
            get { return _deviceConnectionState; }
            set
            {
                SetProperty(ref _deviceConnectionState, value);
            }
        }

        /// <summary>
        /// Bound separately from the command; TestConnectionCommand's CanExecute checks only
        /// IsBusy, not this flag.
        /// </summary>
        public bool TestConnectionAllowed
        {
            get { return _testConnectionAllowed; }
            set { SetProperty(ref _testConnectionAllowed, value); }
        }
        
        /// <summary>
        /// Method to populate FEIG device info default values
        /// </summary>
        private void DefaultMyDeviceInfo()
        {
            DeviceConnectionState = MyDeviceState.NO_CONNECTION;
            FeigSoftwareVersion = string.Empty;
            FeigHardwareType = string.Empty;
            FeigReaderFirmware = string.Empty;
            FeigTransponderTypes = string.Empty;
        }

        /// <summary>
        /// Logging for connecting or not connecting to Feig Device
        /// </summary>
        private void LogTestConnectionMessage()
        {
            // States other than these three log nothing.
            switch (DeviceConnectionState)
            {
                case MyDeviceState.NO_CONNECTION:
                    _logger.Error(LogTypes.Application, Resources.LOGGING_MODULE_NAME, Resources.Msg_NfcDeviceNotDetected, "");
                    break;
                case MyDeviceState.TAG_IN_PROXIMITY:
                case MyDeviceState.FEIG_CONNECTION:
                    _logger.Info(LogTypes.Application, Resources.LOGGING_MODULE_NAME, Resources.Msg_FeigDeviceConnected, "");
                    break;
            }
        }

        private void ConnectedMotor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // PropertyChanged can fire on a worker thread, so the CanExecuteChanged notifications
            // are queued onto the UI dispatcher and run after this handler returns. Reading
            // ReadFromMotorCommand here also creates it if it did not yet exist.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ReadFromMotorCommand.RaiseCanExecuteChanged();
                TestConnectionCommand.RaiseCanExecuteChanged();
            }));
        }

        /// <summary>
        /// Event Handler for ConnectedFeigChangeEvent
        /// </summary>
        /// <param name="args">Event arguments with indicating if FEIG device connected and its info</param>
        private void OnHandleConnectedFeigChangeEvent(ConnectedFeigChangeEventArgs args)
        {
            // Updated on every event, including disconnects, in long time format.
            LastRefreshTimestamp = DateTime.Now.ToLongTimeString();
            if (args.IsConnected || args.TagInProximity)
            {
                // A tag in range takes precedence: IsConnected = true with TagInProximity = true
                // gives TAG_IN_PROXIMITY, and IsConnected = false with TagInProximity = true gives
                // TAG_IN_PROXIMITY as well.
                DeviceConnectionState = args.TagInProximity ? MyDeviceState.TAG_IN_PROXIMITY : MyDeviceState.FEIG_CONNECTION;
                // A null DeviceInfo makes the comparison false, as does a list with fewer than
                // four entries, so the previous info strings stay; entries after the fourth are
                // ignored.
                if (args.DeviceInfo?.Count >= 4)
                {
                    FeigSoftwareVersion = args.DeviceInfo[0];
                    FeigHardwareType = args.DeviceInfo[1];
                    FeigReaderFirmware = args.DeviceInfo[2];
                    FeigTransponderTypes = args.DeviceInfo[3];
                }
            }
            else
            {
                // Resets state and info but keeps the timestamp just set above.
                DefaultMyDeviceInfo();
            }
        }

        /// <summary>
        /// Handle restore application layout defaults 
        /// </summary>
        private void HandleRestoreApplicationPanelsDefaultsEvent(object param)
        {
            //Restore panel pin state as well
            IsPinned = DEFAULT_ISPINNED_STATE;
        }
    }
}
