/*
 * Shared part of the Ensite and EnsiteAir460 development-unit screens: the taps, duty cycle and
 * selected mode and signal frequency the views bind, and their commands. Power on starts the serial
 * box's discrete speeds test with the checked taps' input lines (or the variable speed test with
 * the duty cycle when the PWM mode is selected), power off and all stop end it, and read from motor
 * reads the connected motor into the shared program model, as the Outdoor460 screen does, and the
 * analysis text describes the program on that model. Each screen sets its product type, metadata
 * and selections, its log module name and, where it reads into a memory of its own, how the user
 * memory is read.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;
using DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

namespace DorsaTra.Motors.Ensite.ViewModels.DevUnit
{
    public abstract class EnsiteDevUnitContentViewModelBase : DevUnitContentViewModelBase
    {
        protected readonly IDevUnitDescriptor _developmentUnitDescriptor;
        protected readonly IMotorProgramService _motorProgramService;
        private readonly ICommunicationService _communicationService;
        private readonly ICommManager _commManager;
        private readonly ISharedVariablesService _sharedVariableService;
        private readonly IInteractivityService _interactivityService;
        private readonly IAppLogger _logger;
        private bool _isVariableSpeedSelected;
        private Command _powerOnCommand;
        private Command _powerOffCommand;
        private Command _allStopCommand;
        private Command _readFromMotorCommand;
        private bool _isTap1Checked, _isTap2Checked, _isTap3Checked, _isTap4Checked, _isTap5Checked;
        private float _dutyCycle;

        protected EnsiteDevUnitContentViewModelBase(IAppLogger logger, ICommunicationService communicationService,
            IInteractivityService interactivityService, ICommManager commManager, ISharedVariablesService sharedVariableService,
            IApplicationSettingsServiceBase applicationSettingsService, IDevUnitDescriptor developmentUnitDescriptor,
            IMotorProgramService motorProgramService, DevelopmentUnitAndAnalyzerSharedModelBase developmentUnitAndAnalyzerSharedModel)
            : base(communicationService, commManager, logger, sharedVariableService, interactivityService, applicationSettingsService)
        {
            _developmentUnitDescriptor = developmentUnitDescriptor;
            _motorProgramService = motorProgramService;
            _developmentUnitAndAnalyzerSharedModel = developmentUnitAndAnalyzerSharedModel;
            _communicationService = communicationService;
            _commManager = commManager;
            _sharedVariableService = sharedVariableService;
            _interactivityService = interactivityService;
            _logger = logger;
        }

        public IdValueText SelectedMode { get; set; }

        public IdValueText SelectedFrequency { get; set; }

        public bool IsVariableSpeedSelected
        {
            get { return _isVariableSpeedSelected; }
            set { SetProperty(ref _isVariableSpeedSelected, value); }
        }

        /// <summary>The module name the screen logs under.</summary>
        protected virtual string LoggingModuleName => Resources.LOGGING_MODULE_NAME;

        /// <summary>Reads the connected motor's user memory; null when nothing was read.</summary>
        protected virtual UserMemory ReadUserMemory(out MotorReadCode readCode) => _motorProgramService.ReadFromMotor(out readCode);

        public float DutyCycle
        {
            get { return _dutyCycle; }
            set { SetProperty(ref _dutyCycle, value); }
        }

        public bool IsTap1Checked { get { return _isTap1Checked; } set { SetProperty(ref _isTap1Checked, value); } }

        public bool IsTap2Checked { get { return _isTap2Checked; } set { SetProperty(ref _isTap2Checked, value); } }

        public bool IsTap3Checked { get { return _isTap3Checked; } set { SetProperty(ref _isTap3Checked, value); } }

        public bool IsTap4Checked { get { return _isTap4Checked; } set { SetProperty(ref _isTap4Checked, value); } }

        public bool IsTap5Checked { get { return _isTap5Checked; } set { SetProperty(ref _isTap5Checked, value); } }

        /// <summary>
        /// Turns test power on and starts the test for the selected mode; a start the box refuses
        /// rolls the power and busy flags back.
        /// </summary>
        public override Command PowerOnCommand
        {
            get
            {
                return _powerOnCommand ?? (_powerOnCommand = new Command(() =>
                {
                    if (CheckConnectedMotorTypeChanged())
                        return;

                    _communicationService.PublishEvent<DevelopmentUnitAndAnalyzerPowerOnEvent, DevelopmentUnitAndAnalyzerPowerOnEventArgs>(new DevelopmentUnitAndAnalyzerPowerOnEventArgs { IsPowerOn = true });
                    _commManager.ExitTestMode();
                    IsPowerOn = true;
                    _sharedVariableService.ConnectedMotor.IsBusy = true;

                    if (StartTest())
                    {
                        PerformProgramAnalysis();
                        _logger.Info(LogTypes.Trace, LoggingModuleName, Resources.Msg_DevUnitAndAnalyzerPowerIsOn);
                        return;
                    }

                    IsPowerOn = false;
                    _communicationService.PublishEvent<DevelopmentUnitAndAnalyzerPowerOnEvent, DevelopmentUnitAndAnalyzerPowerOnEventArgs>(new DevelopmentUnitAndAnalyzerPowerOnEventArgs { IsPowerOn = IsPowerOn });
                    _sharedVariableService.ConnectedMotor.IsBusy = false;
                    _logger.Log(LogTypes.Trace, LogLevels.Error, LoggingModuleName, Resources.Msg_DevUnitAndAnalyzerCouldNotStartTest, null);
                }, () => CommandcanExecute()));
            }
        }

        /// <summary>
        /// Turns test power off: the variable speed test stops with the duty cycle, the discrete
        /// test with every input line cleared.
        /// </summary>
        public override Command PowerOffCommand
        {
            get
            {
                return _powerOffCommand ?? (_powerOffCommand = new Command(() =>
                {
                    if (!IsPowerOn)
                        return;

                    _communicationService.PublishEvent<DevelopmentUnitAndAnalyzerPowerOnEvent, DevelopmentUnitAndAnalyzerPowerOnEventArgs>(new DevelopmentUnitAndAnalyzerPowerOnEventArgs { IsPowerOn = false });
                    StopTest();
                    IsPowerOn = false;
                    _sharedVariableService.ConnectedMotor.IsBusy = false;
                    PerformProgramAnalysis();
                    _logger.Info(LogTypes.Trace, LoggingModuleName, Resources.Msg_DevUnitAndAnalyzerPowerIsOff);
                }, () => IsPowerOn && _sharedVariableService.ConnectedMotor.MotorTypeIdentifier == (int)productType));
            }
        }

        /// <summary>
        /// Stops the motor without removing test power: the variable test stops, or every tap is
        /// unchecked and the box gets the cleared input lines.
        /// </summary>
        public override Command AllStopCommand
        {
            get
            {
                return _allStopCommand ?? (_allStopCommand = new Command(() =>
                {
                    if (IsVariableSpeedSelected)
                    {
                        _developmentUnitDescriptor.DutyCycle = Convert.ToByte(DutyCycle);
                        _commManager.StopVariableSpeedTest(_developmentUnitDescriptor);
                    }
                    else
                    {
                        IsTap1Checked = IsTap2Checked = IsTap3Checked = IsTap4Checked = IsTap5Checked = false;
                        SetInputLines(0);
                        if (IsPowerOn)
                        {
                            _developmentUnitDescriptor.TriggerInputLinesChanged(this, null);
                        }
                    }
                    PerformProgramAnalysis();
                }, () => _sharedVariableService.ConnectedMotor.MotorTypeIdentifier > 0));
            }
        }

        public override Command ReadFromMotorCommand
        {
            get { return _readFromMotorCommand ?? (_readFromMotorCommand = new Command(() => Task.Run(new Action(ReadFromMotor)), () => CommandcanExecute())); }
        }

        private bool StartTest()
        {
            if (IsVariableSpeedSelected)
            {
                _developmentUnitDescriptor.DutyCycle = Convert.ToByte((short)DutyCycle);
                return _commManager.StartVariableSpeedTest(_developmentUnitDescriptor, false);
            }

            SetInputLines(GetDiscreteTestInputLinesValue());
            _developmentUnitDescriptor.SignalFrequency = Convert.ToByte(SelectedFrequency.Value);
            return _commManager.StartDiscreteSpeedsTest(_developmentUnitDescriptor, false);
        }

        private void StopTest()
        {
            if (IsVariableSpeedSelected)
            {
                _developmentUnitDescriptor.DutyCycle = Convert.ToByte((short)DutyCycle);
                _commManager.StopVariableSpeedTest(_developmentUnitDescriptor);
            }
            else
            {
                SetInputLines(0);
                _commManager.StopDiscreteSpeedsTest(_developmentUnitDescriptor);
            }
        }

        /// <summary>
        /// The analysis of the program on the shared model, as the Outdoor460 screen words it: with the
        /// power on, the variable speed target at the applied duty cycle and the program's PWM off, on
        /// and full demand points in RPM, or the checked taps with the demand and off delay the program
        /// gives the highest one.
        /// </summary>
        protected override string PerformAnalysis()
        {
            if (!IsPowerOn)
                return "Power is OFF";

            var program = _developmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel;
            var memory = program?.UserMemory;
            var analysis = new StringBuilder();
            if (IsVariableSpeedSelected)
            {
                var offDutyCycle = memory != null ? Math.Round(memory.PwmTurnOffPoint / 255d * 100d, 1) : 0d;
                var onDutyCycle = memory != null ? Math.Round(memory.PwmTurnOnPoint / 255d * 100d, 1) : 0d;
                double fullDemand = memory?.SpeedInRpm(memory.PwmDemand(PWMDemandLevel.Full)) ?? 0;
                double offDemand = memory?.SpeedInRpm(memory.PwmDemand(PWMDemandLevel.Off)) ?? 0;
                var onDemand = offDemand + (fullDemand - offDemand) * (onDutyCycle - offDutyCycle) / (100d - offDutyCycle);
                analysis.AppendLine("Variable Speed Mode");
                analysis.AppendLine(DutyCycle > 0 ? "Motor Running" : "Motor Stopped");
                analysis.AppendLine(string.Format("Target Demand: {0:F0} RPM at {1:F1}% Duty Cycle", fullDemand * DutyCycle / 100d, DutyCycle));
                analysis.AppendLine(string.Format("Off Point: {0:F0} RPM at {1:F1}% Duty Cycle", offDemand, offDutyCycle));
                analysis.AppendLine(string.Format("On Point: {0:F0} RPM at {1:F1}% Duty Cycle", onDemand, onDutyCycle));
                return analysis.Append(string.Format("Full On Demand: {0:F0} RPM", fullDemand)).ToString();
            }

            analysis.AppendLine("Discrete Mode");
            var taps = new[] { IsTap1Checked, IsTap2Checked, IsTap3Checked, IsTap4Checked, IsTap5Checked };
            var sourceTap = Array.LastIndexOf(taps, true);
            if (sourceTap < 0)
                return analysis.Append("Motor Stopped").ToString();
            analysis.AppendLine("Motor Running");
            analysis.AppendLine("Activated Taps:" + string.Concat(taps.Select((on, i) => on ? " Tap" + (i + 1) : "")));
            analysis.AppendLine("Source Tap: Tap" + (sourceTap + 1));
            var tap = (MotorTap)(sourceTap + 1);
            var demand = memory != null ? DemandUnitConverterHelper.DemandToOz(memory.Demand(tap), memory.GetFullOutputTq(program.HP, memory.MotorProductType)) : 0d;
            analysis.AppendLine(string.Format("Target Demand: {0:F2} oz-ft", demand));
            return analysis.Append(string.Format("Off Delay: {0:F2} Seconds", memory?.OffDelay(tap) ?? 0)).ToString();
        }

        /// <summary>The checked taps' input lines, as the family's descriptor names them.</summary>
        protected virtual uint GetDiscreteTestInputLinesValue()
        {
            uint inputLinesValue = 0;
            if (IsTap1Checked) inputLinesValue |= _developmentUnitDescriptor.Tap1SignalInput;
            if (IsTap2Checked) inputLinesValue |= _developmentUnitDescriptor.Tap2SignalInput;
            if (IsTap3Checked) inputLinesValue |= _developmentUnitDescriptor.Tap3SignalInput;
            if (IsTap4Checked) inputLinesValue |= _developmentUnitDescriptor.Tap4SignalInput;
            if (IsTap5Checked) inputLinesValue |= _developmentUnitDescriptor.Tap5SignalInput;
            return inputLinesValue;
        }

        private void SetInputLines(uint inputLines)
        {
            _developmentUnitDescriptor.InputLines[0] = Convert.ToByte((inputLines & 0xFF0000) >> 16);
            _developmentUnitDescriptor.InputLines[1] = Convert.ToByte((inputLines & 0xFF00) >> 8);
            _developmentUnitDescriptor.InputLines[2] = Convert.ToByte(inputLines & 0xFF);
        }

        /// <summary>
        /// Reads the motor's program while the motor is marked busy and hands it to the analyzer as
        /// the shared program model.
        /// </summary>
        private void ReadFromMotor()
        {
            if (CheckConnectedMotorTypeChanged())
                return;

            var notificationId = _interactivityService.ShowNotification(CommonResource.MSG_READ_FROM_MOTOR);
            try
            {
                _sharedVariableService.ConnectedMotor.IsBusy = true;
                var userMemory = ReadUserMemory(out MotorReadCode readCode);
                if (userMemory != null)
                {
                    _developmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel = _motorProgramService.InitializeConfigurationModel(userMemory);
                    _communicationService.PublishEvent<DevUnitAnalyzerDataReadedEvent>(null);
                    _logger.Info(LogTypes.Trace, LoggingModuleName, CommonResource.Msg_ReadFromMotorSuccess);
                }
                else if (readCode == MotorReadCode.Aborted)
                {
                    _logger.Log(LogTypes.Trace, LogLevels.Warning, LoggingModuleName, CommonResource.Msg_ReadFromMotorAborted, null);
                }
                else
                {
                    _logger.Log(LogTypes.Trace, LogLevels.Error, LoggingModuleName, CommonResource.Msg_DataReadFailureOutput, null);
                    _interactivityService.ErrorDialog(CommonResource.Msg_DataReadFailure, CommonResource.Title_MotorReadFailure);
                }
            }
            catch (Exception exception)
            {
                _logger.Log(LogTypes.Trace, LogLevels.Error, LoggingModuleName, CommonResource.Msg_ReadFromMotorError, null);
                _logger.Error(LogTypes.File, LoggingModuleName, exception.Message, exception);
            }
            finally
            {
                _interactivityService.HideNotification(notificationId);
                _sharedVariableService.ConnectedMotor.IsBusy = false;
            }
        }
    }
}
