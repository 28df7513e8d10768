/*
 * Drives a torque-test screen. It holds the simple-mode percentage, the advanced-mode ramp
 * settings, the rotation direction, stored tap values and the emulation state, and turns user
 * commands into calls on the comm manager. A run goes from RunCommand to RunCommandExecute on a
 * background task, then through RunCommandExecuteSetup (motor detection, emulation query and an
 * optional emulation toggle via published events) to RunTorqueTestExpress. The comm manager then
 * reports back through TestProgressAction and TestFailureAction. IsTestRunning, IsTestCompleted,
 * IsProgressBarRunning and the shared motor's IsBusy flag form the run state that Run, Stop,
 * progress-bar completion and failure all update, and a property-changed handler keeps the
 * progress bar in step with them. Tap values are mirrored into the shared variables service
 * whenever any tap changes, and are cleared from it when the view is removed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Common.Models;
using DorsaTra.Modules.TorqueController.Presentation.Exceptions;
using DorsaTra.Modules.TorqueController.Presentation.Models;
using DorsaTra.Modules.TorqueController.Presentation.Views;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.MVVM.Resources;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Helpers;
using Prism.Events;

namespace DorsaTra.Modules.TorqueController.Presentation.ViewModels
{
    public class TorqueControllerViewModel : DockableContentPaneViewModelBase
    {
        #region Fields

        private ICommunicationService _communicationService;
        private IApplicationSettingsService _applicationSettingsService;
        private ICommManager _commManager;
        private IAppLogger _logger;
        private ISharedVariablesService _sharedVariableService;
        private readonly IHelpService _helpService;
        private readonly ILicenseProvider _licenseProvider;
        /// <summary>
        /// Prefix for tap names, so taps are named from "Tap 1" upward (one-based) while each tap's
        /// Index stays zero-based.
        /// </summary>
        private const string TAP_NAME_PREFIX = "Tap ";
        private readonly IInteractivityService _interactivityService;
        private readonly INavigationService _navigationService;

        #endregion

        /// <summary>
        /// Always false, so this pane reports that it cannot be floated.
        /// </summary>
        public bool CanFloat
        {
            get { return false; }
        }

        #region Constructor

        /// <summary>
        /// The order here matters. _licenseProvider must be assigned before IntializeProperties,
        /// because IntializeTaps reads it. IntializeServices must run before IntializeProperties,
        /// which reads _applicationSettingsService. The handlers for the connected motor and for
        /// this object's own PropertyChanged are attached only after the defaults are set, so the
        /// initial assignments never reach them.
        /// </summary>
        public TorqueControllerViewModel(IAppLogger logger,
                                         ICommunicationService communicationService,
                                         IApplicationSettingsService applicationSettingsService,
                                         ISharedVariablesService sharedVariableService,
                                         ICommManager commManager,
                                         IHelpService helpService,
                                         ILicenseProvider licenseProvider,
                                         IInteractivityService interactivityService,
                                         INavigationService navigationService)
        {
            _helpService = helpService;
            _licenseProvider = licenseProvider;
            _interactivityService = interactivityService;
            _navigationService = navigationService;
            Header = Properties.Resources.TorqueControllerHeader;
            IntializeServices(logger, communicationService, applicationSettingsService, sharedVariableService, commManager);
            IntializeProperties();

            // Every property change reported by the connected motor re-queries RunCommand's
            // CanExecute, since CanRunCommandExecute reads its IsConnected and IsBusy.
            _sharedVariableService.ConnectedMotor.PropertyChanged += ConnectedMotor_PropertyChanged;
            PropertyChanged += TorqueControllerViewModel_PropertyChanged;

            // CloseCommand joins the application-wide close command here and leaves it in
            // HandleClosing, so the two calls must stay paired.
            GlobalCommands.CloseApplicationCommand.RegisterCommand(CloseCommand);

            // When Appearance is null the link visibility keeps its default of false until an
            // AppearanceChangedEvent arrives through ChangeAppearance.
            if (_applicationSettingsService.Appearance != null)
            {
                ExplainLinkVisibility = _applicationSettingsService.Appearance.ShowOnScreenHelpMessage;
            }
        }

        #endregion

        #region Event Handlers

        private void ConnectedMotor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RunCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Recomputes IsProgressBarRunning whenever one of the three state flags reports a change.
        /// The bar shows only in advanced mode, and only while a test runs or after it has
        /// completed. Example: in advanced mode with running false and completed true the result is
        /// true; in simple mode it is always false. The handler reads the _isTestCompleted field,
        /// so code that writes that field directly before changing IsTestRunning still affects the
        /// result.
        /// </summary>
        private void TorqueControllerViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsTestRunning" || e.PropertyName == "IsAdvancedModeActive" || e.PropertyName == "IsTestCompleted")
                IsProgressBarRunning = (IsAdvancedModeActive && (IsTestRunning || _isTestCompleted));
        }

        #endregion

        #region Initialize Methods

        /// <summary>
        /// Stores the services and subscribes to appearance, values-and-statistics and
        /// comm-interface events. The handlers use these fields, so the assignments come before the
        /// subscriptions.
        /// </summary>
        private void IntializeServices(IAppLogger logger,
                                       ICommunicationService communicationService,
                                       IApplicationSettingsService applicationSettingsService,
                                       ISharedVariablesService sharedVariableService,
                                       ICommManager commManager)
        {
            _sharedVariableService = sharedVariableService;
            _communicationService = communicationService;
            _applicationSettingsService = applicationSettingsService;
            _commManager = commManager;
            _logger = logger;

            _communicationService.SubscribeToEvent<AppearanceChangedEvent, AppearanceChangedEventArgs>(ChangeAppearance);
            _communicationService.SubscribeToEvent<ValuesAndStatisticsChangedEvent, ValuesAndStatisticsChangedEventArgs>(ChangeTimeSlew);
            _communicationService.SubscribeToEvent<CommInterfaceSettingsChangedEvent>(HandleCommInterfaceChangedEvent, ThreadOption.PublisherThread, true);
        }

        /// <summary>
        /// TorquePercentage and ConfirmedTorquePercentage both start at 50, so confirming before
        /// any change does nothing. The advanced start, end and slew defaults come from application
        /// settings keys. The slew ceiling comes from the settings service and is later kept
        /// current by ChangeTimeSlew.
        /// </summary>
        private void IntializeProperties()
        {
            IsAdvancedModeActive = false;
            DirectionOfRotation = RotationDirection.CW;
            IsTestRunning = false;
            TorquePercentage = 50;
            ConfirmedTorquePercentage = 50;
            IsDemandScratchpadVisibile = false;
            IntializeTaps();
            AdvancedValues = new AdvancedTorqueControllerValues
            {
                TorquePercentageStart = AppSettingsHelper.GetValue<float>("PercentageStartDefaultValue"),
                TorquePercentageEnd = AppSettingsHelper.GetValue<float>("PercentageEndDefaultValue"),
                TimeSlewSecondsTemp = AppSettingsHelper.GetValue<int>("TimeSlewDefaultValue"),
                MaxTimeSlewSeconds = _applicationSettingsService.ValuesAndStatistics.TorqueControllerDefaultSlewTime
            };
        }

        /// <summary>
        /// Builds the tap list with 9 entries when the license provider reports nine-speed mode
        /// support and 5 otherwise. Each tap starts empty (null), with a one-based name and a
        /// zero-based Index.
        /// </summary>
        private void IntializeTaps()
        {
            int tapCapacity = _licenseProvider.IsNineSpeedModeSupported(ProductTypes.EMgine) ? 9 : 5;
            Taps = new ObservableCollection<TorqueTap>();
            // Attached before the loop, so each tap added below gets its PercentageValue handler
            // through Taps_CollectionChanged.
            Taps.CollectionChanged += Taps_CollectionChanged;
            for (int i = 1; i <= tapCapacity; i++)
            {
                Taps.Add(new TorqueTap()
                {
                    Name = TAP_NAME_PREFIX + i,
                    Index = i - 1,
                    PercentageValue = null
                });
            }

            CanAddTap = true;
        }

        /// <summary>
        /// Only Add actions are handled. Each added TorqueTap gets the handler that mirrors tap
        /// values into the shared variables service.
        /// </summary>
        private void Taps_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Add) return;
            foreach (var element in e.NewItems.OfType<TorqueTap>())
                element.PropertyChanged += TorqueTapPercentageValue_PropertyChanged;
        }

        /// <summary>
        /// On any tap's PercentageValue change, assigns the shared TapValues a new collection built
        /// from all taps in list order, with empty taps as null. Example: with five taps and only
        /// Tap 2 set to 40, the shared collection becomes null, 40, null, null, null.
        /// </summary>
        private void TorqueTapPercentageValue_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PercentageValue")
            {
                if (_sharedVariableService.TapValues == null) _sharedVariableService.TapValues = new ObservableCollection<float?>();
                _sharedVariableService.TapValues = new ObservableCollection<float?>(Taps.Select(q => q.PercentageValue));
            }
        }

        #endregion

        #region CommManager/CommunicationService Event-Handler

        /// <summary>
        /// Resets the explain toggle and updates the on-screen help link visibility from the appearance settings
        /// </summary>
        /// <param name="args">The AppearanceChangedEventArgs</param>
        private void ChangeAppearance(AppearanceChangedEventArgs args)
        {
            ExplainIsChecked = false;
            ExplainLinkVisibility = args.ShowOnScreenHelpMessage;
        }

        /// <summary>
        /// Keeps the advanced ramp within a new slew-time maximum from the settings, lowering the
        /// current entry to the maximum if it exceeds it. Example: with maximum 60 and entry 30, a
        /// new maximum of 20 gives entry 20 and maximum 20, while a new maximum of 90 leaves the
        /// entry at 30. Nothing changes when the maximum is the same.
        /// </summary>
        private void ChangeTimeSlew(ValuesAndStatisticsChangedEventArgs args)
        {
            if (AdvancedValues.MaxTimeSlewSeconds != args.TimeSlew)
            {
                if (args.TimeSlew < AdvancedValues.TimeSlewSecondsTemp)
                    AdvancedValues.TimeSlewSecondsTemp = args.TimeSlew;

                AdvancedValues.MaxTimeSlewSeconds = args.TimeSlew;
            }
        }

        /// <summary>
        /// Removes this view from the content region whenever the selected comm interface is
        /// anything other than None. A null CommInterface setting leaves the view in place.
        /// </summary>
        private void HandleCommInterfaceChangedEvent(CommunicationEventArgsBase args)
        {
            if (_applicationSettingsService.CommInterface == null)
                return;

            if (_applicationSettingsService.CommInterface.SelectedCommInterfaceType != CommInterfaceEnum.None)
                _navigationService.RemoveViewFromRegion("ContentRegion", typeof(TorqueControllerView), true);
        }

        #endregion

        #region Event-Commands

        /// <summary>
        /// Publishes a request to open the settings view at the torque-controller section.
        /// </summary>
        private void OpenSettingsView()
        {
            _communicationService.PublishEvent<OpenSettingsViewEvent, OpenSettingsViewEventArgs>(new OpenSettingsViewEventArgs(SettingSection.TorqueController));
        }

        #endregion

        #region ViewModelBase

        public override string Header { get; set; }

        public override string SerializationTag
        {
            get { return "TorqueController"; }
        }

        public ObservableCollection<Utilities.Logging.LogEntity> LogEntities { get; set; }
        #endregion

        /// <summary>
        /// Activation publishes that the torque-controller tool is active. Deactivation publishes
        /// nothing here; the matching inactive notice is sent from OnRemoving.
        /// </summary>
        public override bool IsActive
        {
            get { return base.IsActive; }
            set
            {
                base.IsActive = value;
                if (value)
                    _communicationService.PublishEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(new ToolsNavigationStateEventArgs { ToolsMenu = ToolsMenu.TorqueController, IsActive = true });
            }
        }

        private bool _isDeviceConnected;
        public bool IsDeviceConnected
        {
            get { return _isDeviceConnected; }
            set { SetProperty(ref _isDeviceConnected, value); }
        }

        private bool _explainLinkVisibility;

        public bool ExplainLinkVisibility
        {
            get { return _explainLinkVisibility; }
            set { SetProperty(ref _explainLinkVisibility, value); }
        }

        private bool _explainIsChecked;

        /// <summary>
        /// Reset to false by ChangeAppearance on every appearance change.
        /// </summary>
        public bool ExplainIsChecked
        {
            get { return _explainIsChecked; }
            set { SetProperty(ref _explainIsChecked, value); }
        }

        /// <summary>
        /// Last percentage applied through ConfirmTorqueValueCommand. Simple-mode runs use this
        /// value, not the live TorquePercentage.
        /// </summary>
        private float ConfirmedTorquePercentage
        {
            get;
            set;
        }

        private bool _isAdvancedModeActive;
        public bool IsAdvancedModeActive
        {
            get { return _isAdvancedModeActive; }
            set { SetProperty(ref _isAdvancedModeActive, value); }
        }

        private bool _isTestRunning;
        public bool IsTestRunning
        {
            get { return _isTestRunning; }
            set { SetProperty(ref _isTestRunning, value); }
        }

        private bool _isProgressBarRunning;
        public bool IsProgressBarRunning
        {
            get { return _isProgressBarRunning; }
            set { SetProperty(ref _isProgressBarRunning, value); }
        }

        private bool _isDemandScratchpadVisibile;
        public bool IsDemandScratchpadVisibile
        {
            get { return _isDemandScratchpadVisibile; }
            set { SetProperty(ref _isDemandScratchpadVisibile, value); }
        }

        private RotationDirection _directionOfRotation;
        public RotationDirection DirectionOfRotation
        {
            get { return _directionOfRotation; }
            set { SetProperty(ref _directionOfRotation, value); }
        }

        /// <summary>
        /// SimpleDirectionOfRotation and AdvancedDirectionOfRotation each keep their own value.
        /// Each writes the backing field of DirectionOfRotation only while its mode is the active
        /// one, so DirectionOfRotation holds whichever value was last written while its mode was
        /// active. The write goes straight to the field, so no change notification is raised for
        /// DirectionOfRotation. Test starts read DirectionOfRotation.
        /// </summary>
        private RotationDirection _simpledirectionOfRotation;
        public RotationDirection SimpleDirectionOfRotation
        {
            get { return _simpledirectionOfRotation; }
            set
            {
                SetProperty(ref _simpledirectionOfRotation, value);
                if (!IsAdvancedModeActive)
                {
                    _directionOfRotation = value;
                }
            }
        }

        /// <summary>
        /// Counterpart of SimpleDirectionOfRotation for advanced mode: the value reaches
        /// DirectionOfRotation only while IsAdvancedModeActive is true.
        /// </summary>
        private RotationDirection _advancedDirectionOfRotation;
        public RotationDirection AdvancedDirectionOfRotation
        {
            get { return _advancedDirectionOfRotation; }
            set
            {
                SetProperty(ref _advancedDirectionOfRotation, value);
                if (IsAdvancedModeActive)
                {
                    _directionOfRotation = value;
                }
            }
        }

        private float _torquePercentage;
        public float TorquePercentage
        {
            get { return _torquePercentage; }
            set { SetProperty(ref _torquePercentage, value); }
        }

        private ObservableCollection<TorqueTap> _taps;
        public ObservableCollection<TorqueTap> Taps
        {
            get { return _taps; }
            set { SetProperty(ref _taps, value); }
        }

        private bool _canAddTap;
        public bool CanAddTap
        {
            get { return _canAddTap; }
            set { SetProperty(ref _canAddTap, value); }
        }

        private bool _canRemoveTap;
        public bool CanRemoveTap
        {
            get { return _canRemoveTap; }
            set { SetProperty(ref _canRemoveTap, value); }
        }

        /// <summary>
        /// Holds the ramp inputs: start and end percentages, the editable slew time
        /// (TimeSlewSecondsTemp), its ceiling, and TimeSlewSeconds, which RunCommandExecute copies
        /// from the editable value at the start of each run.
        /// </summary>
        public AdvancedTorqueControllerValues AdvancedValues { get; set; }

        private float _currentTorqueValue;
        public float CurrentTorqueValue
        {
            get { return _currentTorqueValue; }
            set { SetProperty(ref _currentTorqueValue, value); }
        }

        private float _currentTorquePercentage;
        public float CurrentTorquePercentage
        {
            get { return _currentTorquePercentage; }
            set { SetProperty(ref _currentTorquePercentage, value); }
        }

        private bool _isTestCompleted;
        public bool IsTestCompleted
        {
            get { return _isTestCompleted; }
            set { SetProperty(ref _isTestCompleted, value); }
        }

        #region Command Declaration

        private ICommand _openSettingsViewCommand;
        public ICommand OpenSettingsViewCommand
        {
            get
            {
                return _openSettingsViewCommand ??
                       (_openSettingsViewCommand = new Command(OpenSettingsView, () => true));
            }
            set { _openSettingsViewCommand = value; }
        }

        private Command _confirmTorqueValueCommand;
        /// <summary>
        /// Applies the slider value. Nothing happens if it equals the confirmed value. Otherwise
        /// the confirmed value is updated and the rounded display refreshed, and, only while a test
        /// runs, the new percentage is sent at once through RunTorqueTest with the current
        /// direction. Example: with 50 confirmed, a slider at 62.37 and a test running, the comm
        /// manager gets 62.37 and the display shows 62.4.
        /// </summary>
        public Command ConfirmTorqueValueCommand
        {
            get
            {
                return _confirmTorqueValueCommand ??
                       (_confirmTorqueValueCommand = new Command(() =>
                       {
                           if (ConfirmedTorquePercentage == TorquePercentage)
                               return;

                           ConfirmedTorquePercentage = TorquePercentage;
                           // The assigned value is ignored; the setter only raises the change
                           // notification, and the getter derives the number from
                           // ConfirmedTorquePercentage.
                           RunningTorquePercentage = TorquePercentage;

                           if (!IsTestRunning)
                               return;

                           _commManager.RunTorqueTest(DirectionOfRotation, ConfirmedTorquePercentage, TestFailureAction);
                       }));

            }
        }

        /// <summary>
        /// Confirmed percentage rounded to one decimal for display, so 33.333 shows as 33.3.
        /// </summary>
        public float RunningTorquePercentage
        {
            get { return (float)Math.Round(ConfirmedTorquePercentage, 1); }
            set { OnPropertyChanged("RunningTorquePercentage"); }
        }

        private Command _runCommand;
        public Command RunCommand
        {
            get
            {
                return _runCommand ??
                       (_runCommand = new Command(RunCommandExecute, CanRunCommandExecute));
            }
            set { _runCommand = value; }
        }

        /// <summary>
        /// A run is allowed only while the shared motor reports connected and not busy.
        /// RunCommandExecute sets IsBusy, so RunCommand reports it cannot execute until Stop,
        /// completion or failure clears it.
        /// </summary>
        private bool CanRunCommandExecute()
        {
            return _sharedVariableService.ConnectedMotor.IsConnected && !_sharedVariableService.ConnectedMotor.IsBusy;
        }

        private bool _isTorqueEmulationSupported;
        public bool IsTorqueEmulationSupported
        {
            get { return _isTorqueEmulationSupported; }
            set { SetProperty(ref _isTorqueEmulationSupported, value); }
        }

        private bool _isTorqueEmulationOn;
        public bool IsTorqueEmulationOn
        {
            get { return _isTorqueEmulationOn; }
            set { SetProperty(ref _isTorqueEmulationOn, value); }
        }

        private string _torqueEmulationText;
        public string TorqueEmulationText
        {
            get { return _torqueEmulationText; }
            set { SetProperty(ref _torqueEmulationText, value); }
        }

        /// <summary>
        /// Motor type from the last detection. It is passed by ref, so IsConnectedMotorChanged can
        /// read the previous value and store the new one. A value of -1 is treated below as no
        /// motor.
        /// </summary>
        private int actualConnectedMotorType;

        /// <summary>
        /// Runs before every test. It shows a notification while the motor is detected, asks the
        /// subscribers of TorqueControllerStartEvent to fill in the emulation state, and hides the
        /// notification. It then either logs an error or, when emulation is supported, offers to
        /// toggle emulation for this test. The args are read right after PublishEvent, so their
        /// values must be set by handlers during the publish.
        /// </summary>
        private void RunCommandExecuteSetup()
        {
            //Interactive display of the message for the user
            //that the connected motor is being determined
            var notify = _interactivityService.ShowNotification(CommonResource.Msg_CheckingMotorConnection);
            // Fills actualConnectedMotorType. The request time below is taken after this call and
            // is passed on as PriorOperationTime if emulation is changed.
            _commManager.IsConnectedMotorChanged(out actualConnectedMotorType);

            TorqueControllerStartEventArgs args = new TorqueControllerStartEventArgs
            {
                MotorType = actualConnectedMotorType,
                RequestTime = DateTime.Now
            };

            // With no motor the event is not published, so the emulation properties keep their
            // earlier values.
            if (actualConnectedMotorType != -1)
            {
                _communicationService.PublishEvent<TorqueControllerStartEvent, TorqueControllerStartEventArgs>(args);

                IsTorqueEmulationSupported = args.IsEmulationSupported;
                IsTorqueEmulationOn = args.IsEmulationOn;
                TorqueEmulationText = args.EmulationName;
            }

            // Hidden before any dialog below appears, on both the motor and no-motor paths.
            _interactivityService.HideNotification(notify);

            if (actualConnectedMotorType == -1)
            {
                //Prevention logic of the TorqueTest's start 
                _logger.Error(Utilities.Logging.LogTypes.Other,
                               Properties.Resources.LOGGING_MODULE_NAME,
                               ErrorHandling.Properties.Resources.strErr_TorqueTest_NoMotor,
                               null);
            }
            else
            {
                // WasEmulationDetermined false means the subscribers could not read the emulation
                // state; the error is logged and no dialog is shown.
                if (!args.WasEmulationDetermined)
                {
                    _logger.Error(Utilities.Logging.LogTypes.Other,
                               Properties.Resources.LOGGING_MODULE_NAME,
                               ErrorHandling.Properties.Resources.strErr_TorqueTest_EmulRead,
                               null);
                }
                else
                {
                    // When emulation is not supported, the question is skipped.
                    if (IsTorqueEmulationSupported)
                    {
                        bool response;
                        string note = "NOTE: the emulation state will revert back to its original state at the end of this test.";
                        // Both dialogs ask the same thing in opposite directions: Yes always means
                        // flip the current state, No means leave it. The dialog title falls back
                        // to an empty string when no emulation name was supplied.
                        if (IsTorqueEmulationOn)
                        {
                            response = _interactivityService.ConfirmationDialog("The " + TorqueEmulationText + " is ON.  Do you want to turn it OFF for the duration of this test?" +
                                                                    Environment.NewLine + Environment.NewLine +
                                                                    "[Yes] = turn " + TorqueEmulationText + " OFF" +
                                                                    Environment.NewLine + "[No] = leave " + TorqueEmulationText + " ON (use this selection if you are not sure)" +
                                                                    Environment.NewLine + Environment.NewLine + note, TorqueEmulationText ?? "");
                        }
                        else
                        {
                            response = _interactivityService.ConfirmationDialog("The " + TorqueEmulationText + " is OFF.  Do you want to turn it ON for the duration of this test?" +
                                                                    Environment.NewLine + Environment.NewLine +
                                                                    "[Yes] = turn " + TorqueEmulationText + " ON" +
                                                                    Environment.NewLine + "[No] = leave " + TorqueEmulationText + " OFF (use this selection if you are not sure)" +
                                                                    Environment.NewLine + Environment.NewLine + note, TorqueEmulationText ?? "");
                        }

                        // Requested is the flipped state, and Actual is read right after the
                        // publish, so the handler must set it during the publish. Only when both
                        // match is the new state stored. Example: with emulation ON and Yes
                        // answered, Requested is false, and if Actual comes back false,
                        // IsTorqueEmulationOn becomes false. A mismatch leaves IsTorqueEmulationOn
                        // unchanged and logs an error.
                        if (response)
                        {
                            var changeEmulation = new TorqueEmulationChangeEventArgs
                            {
                                Requested = !IsTorqueEmulationOn, //What user is requesting via Yes/No response
                                MotorType = actualConnectedMotorType,
                                PriorOperationTime = args.RequestTime
                            };

                            _communicationService.PublishEvent<TorqueEmulationChangeEvent, TorqueEmulationChangeEventArgs>(changeEmulation);

                            if (changeEmulation.Requested == changeEmulation.Actual)
                            {
                                IsTorqueEmulationOn = changeEmulation.Actual;
                            }
                            else
                            {
                                _logger.Error(Utilities.Logging.LogTypes.Other,
                                              Properties.Resources.LOGGING_MODULE_NAME,
                                              ErrorHandling.Properties.Resources.strErr_General_Note2,
                                              string.Empty);
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// The RunTest Method
        /// </summary>
        private void RunCommandExecute()
        {
            // Everything below runs in a task started with Task.Factory.StartNew, so
            // RunCommandExecute returns at once and the setup dialogs, validation and comm calls
            // happen off the caller's thread. Only TorqueTestException is caught here.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
                                                         {
                                                             try
                                                             {
                                                                 //Prevention logic of the TorqueTest's start
                                                                 RunCommandExecuteSetup();
                                                                 if (actualConnectedMotorType == -1)
                                                                     return;

                                                                 // Advanced mode needs a ramp of at least one
                                                                 // percentage point and a nonzero slew time.
                                                                 // Otherwise a warning is logged and the lambda
                                                                 // returns before any run state is touched. Example:
                                                                 // start 20 and end 20.5 is rejected, while start 20
                                                                 // and end 21 passes.
                                                                 if (IsAdvancedModeActive)
                                                                 {
                                                                     if (Math.Abs(AdvancedValues.TorquePercentageEnd - AdvancedValues.TorquePercentageStart) < 1)
                                                                     {
                                                                         _logger.Warn(Utilities.Logging.LogTypes.Other,
                                                                                      "Torque Controller",
                                                                                      Properties.Resources.TorquePercentageMaxMinValuesWarningMessage,
                                                                                      String.Empty);
                                                                         return;
                                                                     }

                                                                     if (AdvancedValues.TimeSlewSecondsTemp == 0)
                                                                     {
                                                                         _logger.Warn(Utilities.Logging.LogTypes.Other,
                                                                                      "Torque Controller",
                                                                                      Properties.Resources.TimeSlewZeroValueWarningMessage,
                                                                                      string.Empty);
                                                                         return;
                                                                     }
                                                                 }

                                                                 // Freezes the editable slew time for this run.
                                                                 // TestProgressAction compares against
                                                                 // TimeSlewSeconds, so later edits do not move the
                                                                 // finish point of a running test.
                                                                 AdvancedValues.TimeSlewSeconds = AdvancedValues.TimeSlewSecondsTemp;
                                                                 // The order matters. Completed and progress bar are
                                                                 // cleared first, then setting IsTestRunning fires
                                                                 // the property-changed handler, which turns the
                                                                 // progress bar back on in advanced mode and leaves
                                                                 // it off in simple mode.
                                                                 IsTestCompleted = false;
                                                                 IsProgressBarRunning = false;
                                                                 IsTestRunning = true;
                                                                 // Marks the motor busy, which makes RunCommand's
                                                                 // CanExecute false until Stop, completion or failure
                                                                 // clears the flag.
                                                                 _sharedVariableService.ConnectedMotor.IsBusy = true;

                                                                 // Advanced mode passes the ramp and a progress
                                                                 // callback. Simple mode passes only the confirmed
                                                                 // percentage and gets no progress reports.
                                                                 if (IsAdvancedModeActive)
                                                                     _commManager.RunTorqueTestExpress(DirectionOfRotation,
                                                                                                AdvancedValues.TorquePercentageStart,
                                                                                                AdvancedValues.TorquePercentageEnd,
                                                                                                AdvancedValues.TimeSlewSeconds,
                                                                                                TestProgressAction,
                                                                                                TestFailureAction);
                                                                 else
                                                                     _commManager.RunTorqueTestExpress(DirectionOfRotation,
                                                                                                ConfirmedTorquePercentage,
                                                                                                TestFailureAction);
                                                             }
                                                             catch (Shared.Communication.SerialBox.Exceptions.TorqueTestException e)
                                                             {
                                                                 // A TorqueTestException from setup or from the start
                                                                 // call is logged, and the running and busy flags are
                                                                 // rolled back.
                                                                 _logger.Error(Utilities.Logging.LogTypes.Other,
                                                                     Properties.Resources.LOGGING_MODULE_NAME, e.Message, e, string.Empty);
                                                                 IsTestRunning = false;
                                                                 _sharedVariableService.ConnectedMotor.IsBusy = false;
                                                             }
                                                             // Reached after a start or a caught
                                                             // TorqueTestException; the validation returns above
                                                             // skip these refreshes.
                                                             RunCommand.RaiseCanExecuteChanged();
                                                             StopCommand.RaiseCanExecuteChanged();
                                                         });
        }      
        

        /// <summary>
        /// Runs when the progress bar finishes. The completed field is set without notification,
        /// then IsTestRunning is cleared, and its handler reads that field. So in advanced mode the
        /// bar stays visible as completed: advanced, completed true and running false give
        /// IsProgressBarRunning true. The busy flag is also released.
        /// </summary>
        private ICommand _progressBarCompletedCommand;
        public ICommand ProgressBarCompletedCommand
        {
            get
            {
                return _progressBarCompletedCommand ??
                       (_progressBarCompletedCommand = new Command(() =>
                                                                   {
                                                                       _isTestCompleted = true;
                       IsTestRunning = false;
                       _sharedVariableService.ConnectedMotor.IsBusy = false;
                                                                   }));
            }
        }

        /// <summary>
        /// Pause and Resume forward straight to the comm manager and are always executable.
        /// </summary>
        private ICommand _pauseCommand;
        public ICommand PauseCommand
        {
            get
            {
                return _pauseCommand ??
                       (_pauseCommand = new Command(() =>
                                                    {
                                                        _commManager.PauseTorqueTest();
                                                    }, () => true));
            }
        }

        private ICommand _resumeCommand;
        public ICommand ResumeCommand
        {
            get
            {
                return _resumeCommand ??
                       (_resumeCommand = new Command(() =>
                                                     {
                                                         _commManager.ResumeTorqueTest();
                                                     }, () => true));
            }
        }

        /// <summary>
        /// Failure callback handed to the comm manager. It logs the message together with a
        /// TorqueControllerException built from the formatted failure text, then clears the running
        /// and busy flags so a new run is allowed.
        /// </summary>
        private void TestFailureAction(string errorMessage)
        {
            _logger.Error(Utilities.Logging.LogTypes.Other, "Torque Controller", errorMessage, new TorqueControllerException(string.Format(Properties.Resources.TestFailureErrorMessage, errorMessage)), string.Empty);
            IsTestRunning = false;
            _sharedVariableService.ConnectedMotor.IsBusy = false;
        }

        /// <summary>
        /// Progress callback for advanced runs. parameter1 is stored as CurrentTorqueValue and,
        /// once it reaches TimeSlewSeconds, marks the test completed; parameter2 is stored as
        /// CurrentTorquePercentage. Example: with TimeSlewSeconds 10, parameter1 of 9.5 leaves
        /// completed false and 10 sets it true. Completion is checked before the values are stored.
        /// </summary>
        private void TestProgressAction(float parameter1, float parameter2)
        {
            if (parameter1 >= AdvancedValues.TimeSlewSeconds)
                IsTestCompleted = true;
            CurrentTorquePercentage = parameter2;
            CurrentTorqueValue = parameter1;
        }

        private Command _stopCommand;
        public Command StopCommand
        {
            get
            {
                return _stopCommand ??
                       (_stopCommand = new Command(StopCommandExecute, CanStopCommandExecute));
            }
            set { _stopCommand = value; }
        }

        /// <summary>
        /// Stop is always executable, even with no test running.
        /// </summary>
        private bool CanStopCommandExecute()
        {
            return true;
        }

        /// <summary>
        /// Ends the test and clears IsTorqueEmulationSupported. The completed field is cleared
        /// before IsTestRunning changes, so once IsTestRunning turns false the handler turns the
        /// progress bar off. IsTestRunning stays true only if EndTorqueTest returns false. The busy
        /// flag is released in every case, including after a caught TorqueTestException.
        /// HandleClosing calls this while a test runs.
        /// </summary>
        private void StopCommandExecute()
        {
            try
            {
                IsTorqueEmulationSupported = false;
                
                 _isTestCompleted = false;
                 IsTestRunning = !_commManager.EndTorqueTest();            
            }
            catch (Shared.Communication.SerialBox.Exceptions.TorqueTestException e)
            {
                IsTestRunning = false;
                _logger.Error(Utilities.Logging.LogTypes.Other, 
                    Properties.Resources.LOGGING_MODULE_NAME, e.Message, e, string.Empty);
            }
            _sharedVariableService.ConnectedMotor.IsBusy = false;

            RunCommand.RaiseCanExecuteChanged();
            StopCommand.RaiseCanExecuteChanged();
        }

        private ICommand _enableDemandScratchpadCommand;
        public ICommand EnableDemandScratchpadCommand
        {
            get
            {
                return _enableDemandScratchpadCommand ??
                       (_enableDemandScratchpadCommand = new Command(DemandScratchpadCommandExecute));
            }
            set { _enableDemandScratchpadCommand = value; }
        }

        /// <summary>
        /// Flips the scratchpad visibility flag on each call.
        /// </summary>
        private void DemandScratchpadCommandExecute()
        {
            IsDemandScratchpadVisibile = !IsDemandScratchpadVisibile;
        }

        private ICommand _setTapValueCommand;
        public ICommand SetTapValueCommand
        {
            get
            {
                return _setTapValueCommand ??
                       (_setTapValueCommand = new GenericCommand<TorqueTap>(SetTapValueCommandExecute));
            }
            set { _setTapValueCommand = value; }
        }

        /// <summary>
        /// Stores the live TorquePercentage, not the confirmed one, into the tap. The
        /// PercentageValue change then rebuilds the shared tap collection.
        /// </summary>
        private void SetTapValueCommandExecute(TorqueTap tap)
        {
            tap.PercentageValue = TorquePercentage;
        }

        private ICommand _clearTapValueCommand;
        public ICommand ClearTapValueCommand
        {
            get
            {
                return _clearTapValueCommand ??
                       (_clearTapValueCommand = new GenericCommand<TorqueTap>(ClearTapValueCommandExecute));
            }
            set { _clearTapValueCommand = value; }
        }

        /// <summary>
        /// Empties the tap, which the shared collection mirrors as null at that tap's position.
        /// </summary>
        private void ClearTapValueCommandExecute(TorqueTap tap)
        {
            tap.PercentageValue = null;
        }

        private ICommand _clearAllTapsValueCommand;
        public ICommand ClearAllTapsValueCommand
        {
            get
            {
                return _clearAllTapsValueCommand ??
                       (_clearAllTapsValueCommand = new Command(ClearAllTapsValueCommandExecute));
            }
            set { _clearAllTapsValueCommand = value; }
        }

        /// <summary>
        /// Clears each tap in turn. Each change rebuilds the shared TapValues, so five taps mean
        /// five rebuilds, the last one all nulls.
        /// </summary>
        private void ClearAllTapsValueCommandExecute()
        {
            foreach (var tap in Taps)
            {
                tap.PercentageValue = null;
            }
        }

        private ICommand _activateAdvancedModeCommand;
        /// <summary>
        /// Leaves IsAdvancedModeActive as it is and only clears the completed and running flags.
        /// Through the property-changed handler this leaves the progress bar off.
        /// </summary>
        public ICommand ActivateAdvancedModeCommand
        {
            get
            {
                return _activateAdvancedModeCommand ??
                       (_activateAdvancedModeCommand = new Command(() =>
                                                                   {
                                                                       IsTestCompleted = false;
                                                                       IsTestRunning = false;
                                                                   }));
            }
        }

        private ICommand _helpCommand;
        public ICommand HelpCommand
        {
            get
            {
                return _helpCommand ??
                       (_helpCommand = new Command(HelpCommandExecute));
            }
            set { _helpCommand = value; }
        }

        /// <summary>
        /// Chooses the help page by the current mode, advanced or simple.
        /// </summary>
        private void HelpCommandExecute()
        {
            string relativeHelpUrl = IsAdvancedModeActive ? Resource.TorqueAdvancedModeHelpPageUrl : Resource.TorqueSimpleModeHelpPageUrl;
            _helpService.OpenHelp(relativeHelpUrl);
        }

        #endregion

        #region ViewModelBase

        /// <summary>
        /// OnClose only stops a running test, leaves the global close command and detaches the
        /// constructor's motor and comm-interface handlers. OnRemoving does
        /// the same, and first clears the shared tap values and publishes that the tool is
        /// inactive.
        /// </summary>
        public override void OnClose()
        {
            HandleClosing();
            base.OnClose();
        }

        public override void OnRemoving()
        {
            // Clears the shared tap values that this view rebuilt on every tap change.
            _sharedVariableService.TapValues = null;
            _communicationService.PublishEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(new ToolsNavigationStateEventArgs { ToolsMenu = ToolsMenu.TorqueController, IsActive = false });
            HandleClosing();
            base.OnRemoving();
        }

        /// <summary>
        /// Stops a running test first, so the motor's busy flag is released. Then unregisters
        /// CloseCommand from the application-wide close command it joined in the constructor, and
        /// detaches the handlers it attached there.
        /// </summary>
        private void HandleClosing()
        {
            if (IsTestRunning)
            {
                StopCommandExecute();
            }

            DorsaTra.Shared.ModulesCommunication.GlobalCommands.CloseApplicationCommand.UnregisterCommand(CloseCommand);
            _sharedVariableService.ConnectedMotor.PropertyChanged -= ConnectedMotor_PropertyChanged;
            _communicationService.UnsubscribeFrom<CommInterfaceSettingsChangedEvent, CommunicationEventArgsBase>(HandleCommInterfaceChangedEvent);
        }

        #endregion
    }
}
