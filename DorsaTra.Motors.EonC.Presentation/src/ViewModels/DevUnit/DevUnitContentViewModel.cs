/*
 * The EonC development unit (registered by EonCProgramModule under the EonC product type, its
 * arguments fixed at registration). It drives a connected EonC through the serial box: power on
 * takes the motor out of test mode and starts the variable speed test (PWM mode, at the applied duty
 * cycle) or the discrete speeds test (the checked taps as input lines), all stop stops the motor with
 * the power left on, power off stops the test; read from motor reads the motor's program into the
 * shared development-unit model, which the analysis text describes. The EonC development-unit
 * descriptor (EonCDevUnitBusinessLogic) gives the PDIM commands and tap signals.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.EonC.Infrastructure.Business_logic;
using DorsaTra.Motors.EonC.Infrastructure.Models;
using DorsaTra.Motors.EonC.Infrastructure.Models.DevUnit;
using DorsaTra.Motors.EonC.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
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
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

namespace DorsaTra.Motors.EonC.Presentation.ViewModels.DevUnit
{
    /// <summary>
    /// Power on and read from motor do their work inside Task.Run, so the setters, events and
    /// analysis they reach run on a pool thread, except the block that read results pass through
    /// Dispatcher.Invoke. Power off, all stop, mode change and apply duty cycle run on whatever
    /// thread executes them. ConnectedMotor.IsBusy in the shared variables is set for the length of
    /// a test or a read and cleared when it ends or fails.
    /// </summary>
    public class DevUnitContentViewModel : DevUnitContentViewModelBase
    {
        /// <summary>
        /// Passed as the module name to every log call in this class.
        /// </summary>
        private const string LOGGING_MODULE_NAME = "EonC Development Unit";

        private readonly IAppLogger _logger;
        private readonly ICommunicationService _communicationService;
        private readonly IInteractivityService _interactivityService;
        private readonly ICommManager _commManager;
        private readonly ISharedVariablesService _sharedVariableService;
        private readonly IDevUnitDescriptor _devUnitDescriptor;
        private readonly IHelpService _helpService;
        private readonly IEonCMotorProgramService _motorProgramService;
        /// <summary>
        /// Filled in place by each read from motor; the shared program model is then rebuilt over
        /// this same instance.
        /// </summary>
        private readonly UserMemoryEonC _userMemory;
        private readonly IConfigurationBusinessLogic _configurationBusinessLogic;
        /// <summary>
        /// A cache that PerformAnalysis rebuilds whenever the shared model holds a different
        /// program object.
        /// </summary>
        private EonCConfigurationViewModel _programViewModel;

        private Command _powerOnCommand;
        private Command _powerOffCommand;
        private Command _allStopCommand;
        private Command _helpMainCommand;
        private Command _readFromMotorCommand;
        private Command _selectedModeChangedCommand;
        private Command _applyDutyCycleCommand;
        private IdValueText _selectedMode;
        private bool _isPowerOn;
        /// <summary>
        /// The duty cycle being edited; it reaches DutyCycle and the unit only through
        /// ApplyDutyCycleCommand.
        /// </summary>
        private float _tempDutyCycle;
        private bool _isTap1Checked, _isTap2Checked, _isTap3Checked;

        public DevUnitContentViewModel(
            IAppLogger logger,
            ICommunicationService communicationService,
            IConfigurationBusinessLogic configurationBusinessLogic,
            INavigationService navigationService,
            IInteractivityService interactivityService,
            ICommManager commManager,
            ISharedVariablesService sharedVariableService,
            IApplicationSettingsServiceBase applicationSettingsServiceBase,
            IDevUnitDescriptor devUnitDescriptor,
            IMiscellaneous miscellaneous,
            IHelpService helpService,
            IEonCMotorProgramService motorProgramService,
            DevelopmentUnitAndAnalyzerSharedModel developmentUnitAndAnalyzerSharedModel,
            ApplicationSettingsService applicationSettingsService,
            IMotorPWMSupport motorPWMSupport)
            : base(communicationService, commManager, logger, sharedVariableService, interactivityService, applicationSettingsServiceBase)
        {
            // The base field checked by the power off command's CanExecute against the connected
            // motor's type identifier.
            productType = ProductTypes.EonC;
            _logger = logger;
            _communicationService = communicationService;
            _interactivityService = interactivityService;
            _commManager = commManager;
            _sharedVariableService = sharedVariableService;
            _devUnitDescriptor = devUnitDescriptor;
            _helpService = helpService;
            _motorProgramService = motorProgramService;
            // Must come before the last constructor line, whose typed
            // DevelopmentUnitAndAnalyzerSharedModel property casts this base field.
            _developmentUnitAndAnalyzerSharedModel = developmentUnitAndAnalyzerSharedModel;
            _configurationBusinessLogic = configurationBusinessLogic;

            _userMemory = motorProgramService.CreateUserMemory() as UserMemoryEonC;
            // A direct cast, so metadata of another type throws InvalidCastException here and the
            // view model is not built.
            MetadataConfigurations = (EonCMetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();
            // The first mode flagged Selected in the metadata, or null if none is flagged. With
            // null, both IsVariableSpeedSelected and IsDiscreteSpeedSelected are false.
            SelectedMode = MetadataConfigurations.Modes.FirstOrDefault(mode => mode.Selected);
            // Seeds the shared model with the metadata defaults, so the analysis has a program
            // before any read or load.
            DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel = (EonCConfigurationModel)configurationBusinessLogic.GetMetaDataAsConfigurationModel();
        }

        #region Properties

        /// <summary>
        /// Hides the base property with the EonC type; the cast throws if the base field holds
        /// another model type.
        /// </summary>
        public new DevelopmentUnitAndAnalyzerSharedModel DevelopmentUnitAndAnalyzerSharedModel => (DevelopmentUnitAndAnalyzerSharedModel)_developmentUnitAndAnalyzerSharedModel;

        public EonCMetadataConfiguration MetadataConfigurations { get; }

        public IdValueText SelectedMode
        {
            get { return _selectedMode; }
            set
            {
                // The two mode flags are computed from this value, so their change notifications
                // follow it.
                SetProperty(ref _selectedMode, value);
                OnPropertyChanged(() => IsVariableSpeedSelected);
                OnPropertyChanged(() => IsDiscreteSpeedSelected);
            }
        }

        /// <summary>
        /// PWM takes a duty cycle; every other mode runs on the taps.
        /// </summary>
        public bool IsVariableSpeedSelected => SelectedMode?.Value == "PWM";

        /// <summary>
        /// With no mode selected, neither flag is true, so the UI can show neither the duty cycle
        /// nor the taps.
        /// </summary>
        public bool IsDiscreteSpeedSelected => SelectedMode != null && !IsVariableSpeedSelected;

        /// <summary>
        /// The setter creates the four commands on first use through their getters and re-evaluates
        /// their CanExecute. It also copies the state to the shared model for the other views.
        /// </summary>
        public override bool IsPowerOn
        {
            get { return _isPowerOn; }
            set
            {
                SetProperty(ref _isPowerOn, value);
                DevelopmentUnitAndAnalyzerSharedModel.IsPowerOn = value;
                PowerOnCommand.RaiseCanExecuteChanged();
                PowerOffCommand.RaiseCanExecuteChanged();
                ReadFromMotorCommand.RaiseCanExecuteChanged();
                ApplyDutyCycleCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The duty cycle last applied; only ApplyDutyCycleCommand assigns it, and power on and the
        /// analysis use it.
        /// </summary>
        public float DutyCycle { get; private set; }

        public float TempDutyCycle
        {
            get { return _tempDutyCycle; }
            set { SetProperty(ref _tempDutyCycle, value); }
        }

        /// <summary>
        /// ApplyTaps runs after every set, even when the value does not change, so each set resends
        /// the lines while a discrete test runs.
        /// </summary>
        public bool IsTap1Checked { get { return _isTap1Checked; } set { SetProperty(ref _isTap1Checked, value); ApplyTaps(); } }

        public bool IsTap2Checked { get { return _isTap2Checked; } set { SetProperty(ref _isTap2Checked, value); ApplyTaps(); } }

        public bool IsTap3Checked { get { return _isTap3Checked; } set { SetProperty(ref _isTap3Checked, value); ApplyTaps(); } }

        #endregion

        #region Commands

        public override Command HelpMainCommand
        {
            get { return _helpMainCommand ?? (_helpMainCommand = new Command(() => _helpService.OpenHelp(CommonResource.DevUnitMainHelpPageUrl))); }
            set { _helpMainCommand = value; }
        }

        public override Command PowerOnCommand
        {
            get
            {
                // Order matters. The base type check and the busy check come first, then test mode
                // is left, the motor is marked busy and the power flag is set before a test is
                // started. A failed start undoes the flag and the busy mark.
                return _powerOnCommand ?? (_powerOnCommand = new Command(() => Task.Run(() =>
                {
                    if (CheckConnectedMotorTypeChanged())
                        return;

                    // Another test or read holds the motor; nothing is changed and only the error
                    // dialog is shown.
                    if (_sharedVariableService.ConnectedMotor.IsBusy)
                    {
                        _interactivityService.ErrorDialog(CommonResource.Msg_ConnectedMotorBusy, CommonResource.Msg_ConnectedMotorBusyTitle);
                        return;
                    }

                    _commManager.ExitTestMode();
                    _sharedVariableService.ConnectedMotor.IsBusy = true;
                    IsPowerOn = true;
                    bool started;
                    if (IsVariableSpeedSelected)
                    {
                        // The cast to short truncates before the byte conversion: 37.8 becomes 37.
                        // A value outside 0 to 255 makes Convert.ToByte throw OverflowException.
                        _devUnitDescriptor.DutyCycle = Convert.ToByte((short)DutyCycle);
                        started = _commManager.StartVariableSpeedTest(_devUnitDescriptor);
                    }
                    else
                    {
                        // The checked taps are stored in InputLines before StartDiscreteSpeedsTest
                        // reads the descriptor.
                        SetInputLines();
                        started = _commManager.StartDiscreteSpeedsTest(_devUnitDescriptor);
                    }

                    // On a failed start the power flag and busy mark are reverted. The state is
                    // still published and analysed below, so listeners see the power as off.
                    if (!started)
                    {
                        IsPowerOn = false;
                        _sharedVariableService.ConnectedMotor.IsBusy = false;
                        _logger.Log(LogTypes.Error, LogLevels.Low, LOGGING_MODULE_NAME, CommonResource.Msg_DevUnitAndAnalyzerCouldNotStartTest);
                    }
                    else
                    {
                        _logger.Info(LogTypes.Error, LOGGING_MODULE_NAME, CommonResource.Msg_DevUnitAndAnalyzerPowerIsOn);
                    }

                    // Runs on success and on failure, so other views always get the final power
                    // state.
                    PublishPowerState();
                    PerformProgramAnalysis();
                }), () => CommandcanExecute()));
            }
        }

        public override Command PowerOffCommand
        {
            get
            {
                // Does nothing while the power is off, so a mode change with no test running sends
                // no stop. The stop call follows the mode selected at the moment it runs.
                return _powerOffCommand ?? (_powerOffCommand = new Command(() =>
                {
                    if (!IsPowerOn)
                        return;

                    IsPowerOn = false;
                    if (IsVariableSpeedSelected)
                        _commManager.StopVariableSpeedTest(_devUnitDescriptor);
                    else
                        _commManager.StopDiscreteSpeedsTest(_devUnitDescriptor);

                    PublishPowerState();
                    PerformProgramAnalysis();
                    _logger.Info(LogTypes.Error, LOGGING_MODULE_NAME, CommonResource.Msg_DevUnitAndAnalyzerPowerIsOff);
                    // The busy mark is cleared last, after the stop has been sent and published.
                    _sharedVariableService.ConnectedMotor.IsBusy = false;
                }, () => IsPowerOn && _sharedVariableService.ConnectedMotor.MotorTypeIdentifier == (int)productType));
            }
        }

        public override Command AllStopCommand
        {
            get
            {
                // The chained assignment sets tap 3, then tap 2, then tap 1. In a discrete test
                // each set resends the lines, so the unit sees up to three updates, the last with
                // no tap set.
                return _allStopCommand ?? (_allStopCommand = new Command(() =>
                {
                    // The motor stops with the power left on: the taps go off (the cleared input
                    // lines are sent) or the duty cycle goes to 0.
                    IsTap1Checked = IsTap2Checked = IsTap3Checked = false;
                    // In variable speed, 0 goes through the apply command, which sends it to the
                    // unit and reruns the analysis.
                    if (IsVariableSpeedSelected)
                    {
                        TempDutyCycle = 0;
                        ApplyDutyCycleCommand.Execute();
                    }
                }, () => IsPowerOn));
            }
        }

        public Command SelectedModeChangedCommand
        {
            get
            {
                return _selectedModeChangedCommand ?? (_selectedModeChangedCommand = new Command(() =>
                {
                    // With no mode there is nothing to publish, so the running test is left alone.
                    if (SelectedMode == null)
                        return;
                    // A running test is stopped; the new mode starts with the next power on.
                    PowerOffCommand.Execute();
                    // Publishes the selected mode's Value string, the same value
                    // IsVariableSpeedSelected compares with PWM.
                    _communicationService.PublishEvent<OperatingModeChangedEvent, OperatingModeChangedEventArgs>(
                        new OperatingModeChangedEventArgs { OperatingMode = SelectedMode.Value });
                    PerformProgramAnalysis();
                }));
            }
        }

        public Command ApplyDutyCycleCommand
        {
            get
            {
                return _applyDutyCycleCommand ?? (_applyDutyCycleCommand = new Command(() =>
                {
                    DutyCycle = TempDutyCycle;
                    // Convert.ToByte on a float rounds to the nearest whole number, ties to even:
                    // 37.5 gives 38 and 36.5 gives 36. Values outside 0 to 255 throw
                    // OverflowException.
                    _devUnitDescriptor.DutyCycle = Convert.ToByte(DutyCycle);
                    // Raised after DutyCycle is stored, so the unit reads the new value from the
                    // descriptor.
                    _devUnitDescriptor.TriggerDutyCycleChanged(this, null);
                    PerformProgramAnalysis();
                }, () => IsPowerOn && IsVariableSpeedSelected));
            }
        }

        public override Command ReadFromMotorCommand
        {
            get
            {
                return _readFromMotorCommand ?? (_readFromMotorCommand = new Command(() => Task.Run(() =>
                {
                    if (CheckConnectedMotorTypeChanged())
                        return;

                    var id = _interactivityService.ShowNotification(CommonResource.Msg_ReadFromMotor);
                    // Defaults for the outcome checks below, kept when the read throws before
                    // setting them.
                    var readCode = MotorReadCode.None;
                    var read = false;
                    try
                    {
                        _sharedVariableService.ConnectedMotor.IsBusy = true;
                        read = _motorProgramService.ReadFromMotor(_userMemory, out readCode);
                        if (read)
                        {
                            // The shared model, mode and event are updated on the UI thread rather
                            // than on the task's thread.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                // Built over the same user memory instance the read just filled.
                                DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel = new EonCConfigurationModel(_userMemory);
                                // Matches the memory's OpMode against mode Ids and keeps the
                                // current mode if none matches. This only sets the property:
                                // SelectedModeChangedCommand does not run, so there is no power
                                // off and no mode event.
                                SelectedMode = MetadataConfigurations.Modes.FirstOrDefault(mode => mode.Id == (int)_userMemory.OpMode) ?? SelectedMode;
                                _communicationService.PublishEvent<DevUnitAnalyzerDataReadedEvent>(null);
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception counts as a failed read and is logged with its message and
                        // the exception.
                        read = false;
                        _logger.Error(LogTypes.Trace, LOGGING_MODULE_NAME, ex.Message, ex);
                    }
                    finally
                    {
                        // Runs on every path through the try, so the notification closes and the
                        // busy mark clears even after an exception.
                        _interactivityService.HideNotification(id);
                        _sharedVariableService.ConnectedMotor.IsBusy = false;
                    }

                    // Three outcomes: a successful read is logged. An aborted read is logged at
                    // medium level with no dialog. Any other failure, including an exception,
                    // shows the error dialog.
                    if (read)
                        _logger.Info(LogTypes.Error, LOGGING_MODULE_NAME, CommonResource.Msg_ReadFromMotorSuccess);
                    else if (readCode == MotorReadCode.Aborted)
                        _logger.Log(LogTypes.Error, LogLevels.Medium, LOGGING_MODULE_NAME, CommonResource.Msg_ReadFromMotorAborted);
                    else
                        _interactivityService.ErrorDialog(CommonResource.Msg_DataReadFailure, CommonResource.Title_MotorReadFailure);
                }), () => CommandcanExecute()));
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// A program loaded in the analyzer for this product type becomes the shared configuration.
        /// </summary>
        protected override void LoadedProgramInfo(DevUnitAnalyzerDataLoadedEventArgs args)
        {
            // Programs of other product types are ignored.
            if (args.ProductType != ProductTypes.EonC)
                return;

            // Default values or no program only reset the mode to the metadata's flagged one, and
            // the shared program stays as it was. Otherwise the loaded program becomes the shared
            // configuration.
            if (args.IsDefaultValuesLoaded || args.Program == null)
                SelectedMode = MetadataConfigurations.Modes.FirstOrDefault(mode => mode.Selected);
            else
                DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel = _motorProgramService.GetProgramConfigurationModel<EonCConfigurationModel>(args.Program);
            PerformProgramAnalysis();
        }

        /// <summary>
        /// The analysis of the program on the shared model, as the EON+ screen words it, through the
        /// EonC configuration view model over that program: with the power on, the variable speed
        /// target at the applied duty cycle and the program's off, on and full demand points, or the
        /// programmed demand and off delay of the checked tap that has precedence (tap 3, 2, then 1).
        /// </summary>
        protected override string PerformAnalysis()
        {
            // Off short-circuits the analysis; no view model is built.
            if (!IsPowerOn)
                return "Power is OFF";

            var program = DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel;
            // Compared by reference. On the first call the cache is null, so a view model is
            // always built then.
            if (_programViewModel?.Model != program)
                _programViewModel = new EonCConfigurationViewModel(program, _configurationBusinessLogic, false, true);
            var unit = _programViewModel.DemandUnitDescription;
            var analysis = new StringBuilder();
            if (IsVariableSpeedSelected)
            {
                // A normal signal runs at or above OnDutyCycle and an inverted one at or below it.
                // With OnDutyCycle 20, a duty cycle of 35 runs when normal and stops when
                // inverted.
                var running = _programViewModel.InvertedPWM ? DutyCycle <= _programViewModel.OnDutyCycle : DutyCycle >= _programViewModel.OnDutyCycle;
                // The target is 0 whenever the motor is stopped. Otherwise it comes from the user
                // memory, using the applied duty cycle and the program's duty and demand limits.
                var target = running ? program.UserMemory.GetTargetDemandAtDutyCycle(DutyCycle, _programViewModel.MaximumDemand,
                    _programViewModel.OffDemand, _programViewModel.MaximumDutyCycle, _programViewModel.MinimumDutyCycle) : 0;
                analysis.AppendLine("Variable Speed Mode");
                analysis.AppendLine(running ? "Motor Running" : "Motor Stopped");
                // F0 prints no decimals and F1 one: a target of 812.4 at a duty cycle of 35 prints
                // as 812 at 35.0%.
                analysis.AppendLine(string.Format("Target Demand: {0:F0} {1} at {2:F1}% Duty Cycle", target, unit, DutyCycle));
                analysis.AppendLine(string.Format("Off Point: {0:F0} {1} at {2:F1}% Duty Cycle", _programViewModel.OffDemand, unit, _programViewModel.MinimumDutyCycle));
                analysis.AppendLine(string.Format("On Point: {0:F0} {1} at {2:F1}% Duty Cycle", _programViewModel.OnDemand, unit, _programViewModel.OnDutyCycle));
                analysis.Append(string.Format("Full On Demand: {0:F0} {1}", _programViewModel.MaximumDemand, unit));
                return analysis.ToString();
            }

            analysis.AppendLine("Discrete Speed Mode");
            // The highest checked tap wins. With taps 1 and 3 checked, the index is 2 and the text
            // shows Tap3. With none checked, it is -1.
            var sourceTap = Array.LastIndexOf(new[] { IsTap1Checked, IsTap2Checked, IsTap3Checked }, true);
            if (sourceTap < 0)
                return analysis.Append("Motor Stopped").ToString();
            analysis.AppendLine("Motor Running");
            analysis.AppendLine("Source Tap: Tap" + (sourceTap + 1));
            // MotorTaps is indexed from 0, matching the index found above.
            analysis.AppendLine(string.Format("Target Demand: {0:F0} {1}", _programViewModel.MotorTaps[sourceTap].DisplayValue, unit));
            analysis.Append(string.Format("Off Delay: {0:F0} Seconds", _programViewModel.MotorTaps[sourceTap].OffDelay));
            return analysis.ToString();
        }

        /// <summary>
        /// The checked taps' signals, ORed, as the three input-line bytes.
        /// </summary>
        private void SetInputLines()
        {
            // Only the low 24 bits are sent, the most significant byte first: an ORed value of
            // 0x0A0B0C gives the bytes 0x0A, 0x0B and 0x0C. Higher bits are dropped.
            uint lines = 0;
            if (IsTap1Checked) lines |= _devUnitDescriptor.Tap1SignalInput;
            if (IsTap2Checked) lines |= _devUnitDescriptor.Tap2SignalInput;
            if (IsTap3Checked) lines |= _devUnitDescriptor.Tap3SignalInput;
            _devUnitDescriptor.InputLines = new[] { (byte)((lines >> 16) & 0xff), (byte)((lines >> 8) & 0xff), (byte)(lines & 0xff) };
        }

        /// <summary>
        /// While a discrete speeds test runs, a tap change is sent to the unit at once.
        /// </summary>
        private void ApplyTaps()
        {
            // With the power off or in variable speed, a tap change is only stored; the next power
            // on sends it through SetInputLines.
            if (!IsPowerOn || IsVariableSpeedSelected)
                return;
            SetInputLines();
            // Raised after InputLines is updated, so the unit reads the new lines.
            _devUnitDescriptor.TriggerInputLinesChanged(this, null);
            PerformProgramAnalysis();
        }

        private void PublishPowerState()
        {
            // Sends the current IsPowerOn, so callers set the flag before publishing.
            _communicationService.PublishEvent<DevelopmentUnitAndAnalyzerPowerOnEvent, DevelopmentUnitAndAnalyzerPowerOnEventArgs>(
                new DevelopmentUnitAndAnalyzerPowerOnEventArgs { IsPowerOn = IsPowerOn });
        }

        #endregion
    }
}
