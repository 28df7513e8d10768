// A development-unit variable-speed run on the EON+ descriptor against the serial box + motor
// stand-in on COM7. The EON+ dev-unit view model powers on through Application.Current (absent in Mono):
// the test makes the comm manager calls it makes in its order (PWM run command, the descriptor's variable-speed
// test, a duty cycle applied through the descriptor, speed read by its reading timer), then powers off.
// The Ensite-family descriptors (Ensite.BusinessLogic.DevUnitBusinessLogic and those deriving from it) keep the base descriptor's (DevelopmentUnitDescriptorBase) box steps: a discrete
// speeds run with a tap on reports the motor's speed through the descriptor's reading event.
// The EonC unit, built as EonCProgramModule builds it over the EonC family's services, drives an EonC motor
// (40) from its commands: the checked tap in discrete speeds, the applied duty cycle in variable speed (the duty cycle
// the last step of the start), and all stop stops the motor with the power left on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Motors.EonC.BusinessLogic;
using DorsaTra.Motors.EonC.Infrastructure.Models.DevUnit;
using DorsaTra.Motors.EonC.Presentation.ViewModels.DevUnit;
using DorsaTra.Motors.EonPlus.BusinessLogic;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Tests.Devices;
using DorsaTra.Utilities.Logging.Interfaces;
using Families.Tests.EonC;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using Microsoft.Practices.Unity;
using Xunit;

namespace Tools.Tests
{
    public class DevUnitTests
    {
        [Fact]
        public void VariableSpeedRun_DrivesTheMotorThroughTheDescriptorSteps_AndReadsItsSpeed()
        {
            using (new DeviceStandIns("--no-aldaza --box-args \"--mpt 0x33 --max-rpm 1200\""))
            {
                var commManager = ToolsHarness.Container.Resolve<ICommManager>();
                BlakBoxHarness.ResetLink();
                var descriptor = new EonPlusDevUnitBusinessLogic { SignalFrequency = 60, Amplitude = 255, DutyCycle = 0 };

                Assert.True(commManager.OpenCommunication());
                Assert.True(commManager.SendPwmRunCommand());
                Assert.True(commManager.StartVariableSpeedTest(descriptor));
                // ApplyDutyCycleCommand: the descriptor takes the value and raises its change event.
                descriptor.DutyCycle = 75;
                descriptor.TriggerDutyCycleChanged(this, null);

                uint rpm = 0;
                var deadline = DateTime.Now.AddSeconds(10);
                while (rpm < 850 && DateTime.Now < deadline)
                {
                    System.Threading.Thread.Sleep(200);
                    commManager.GetMotorRPMAndCFM(out rpm, out _);
                }
                Assert.True(commManager.StopVariableSpeedTest(descriptor));

                // 75 % of the simulated motor's 1200 rpm.
                Assert.InRange(rpm, 850u, 950u);
            }
        }

        [Fact]
        public void DiscreteSpeedsRun_OnTheBaseDescriptorSteps_ReportsTheMotorSpeed()
        {
            using (new DeviceStandIns("--no-aldaza --box-args \"--mpt 0x22\""))
            {
                var commManager = ToolsHarness.Container.Resolve<ICommManager>();
                BlakBoxHarness.ResetLink();
                var descriptor = new DorsaTra.Motors.Ensite.BusinessLogic.DevUnitBusinessLogic();
                // Tap 1 on, as the Ensite-family view models pack the checked taps into the input lines.
                descriptor.InputLines[0] = (byte)(descriptor.Tap1SignalInput >> 16);
                uint rpm = 0;
                descriptor.RPMAndCFMValuesRead += (s, e) => rpm = e.RPMValue;

                Assert.True(commManager.StartDiscreteSpeedsTest(descriptor));
                var deadline = DateTime.Now.AddSeconds(10);
                while (rpm < 100 && DateTime.Now < deadline)
                {
                    System.Threading.Thread.Sleep(200);
                }
                Assert.True(commManager.StopDiscreteSpeedsTest(descriptor));

                Assert.True(rpm >= 100, "rpm " + rpm);
            }
        }

        public const string EonCMotor = "--no-aldaza --box-args \"--mpt 40\"";

        /// <summary>
        /// The EonC unit with the arguments EonCProgramModule gives it, on the EonC harness (its services behind
        /// the service locator, as the unit's configuration view model asks it) and an EonC connected on COM7.
        /// </summary>
        internal static DevUnitContentViewModel EonCUnit(EonCHarness harness, EonCDevUnitBusinessLogic descriptor, DevelopmentUnitAndAnalyzerSharedModel shared)
        {
            var c = harness.Container;
            c.RegisterInstance((IApplicationSettingsService)c.Resolve<IApplicationSettingsServiceBase>());
            harness.CommManager.OpenPortName = "COM7";
            c.Resolve<ISharedVariablesService>().ConnectedMotor.MotorTypeIdentifier = (int)ProductTypes.EonC;
            return new DevUnitContentViewModel(c.Resolve<IAppLogger>(), c.Resolve<ICommunicationService>(), harness.ConfigurationLogic, null,
                harness.Interactivity, harness.CommManager, c.Resolve<ISharedVariablesService>(), c.Resolve<IApplicationSettingsServiceBase>(),
                descriptor, null, new HelpDouble(), harness.Service, shared, null, null);
        }

        /// <summary>
        /// The analysis texts the unit publishes (the analyzer pane's PerformProgramAnalysisEvent). The handler is held
        /// alive: the event keeps a plain subscription weakly, and a collection would drop this one.
        /// </summary>
        internal static List<string> Analyses(EonCHarness harness)
        {
            var analyses = new List<string>();
            harness.Resolve<ICommunicationService>().SubscribeToEvent<PerformProgramAnalysisEvent, PerformProgramAnalysisEventArgs>(a => analyses.Add(a.ProgramAnalysis), true);
            return analyses;
        }

        internal static void WaitFor(Func<bool> condition)
        {
            for (var deadline = DateTime.Now.AddSeconds(30); !condition() && DateTime.Now < deadline;)
                System.Threading.Thread.Sleep(200);
        }

        [Fact]
        public void EonCUnit_InDiscreteSpeeds_TurnsTheMotorOnTheCheckedTap()
        {
            using (new DeviceStandIns(EonCMotor))
            {
                var harness = new EonCHarness();
                var descriptor = new EonCDevUnitBusinessLogic();
                var unit = EonCUnit(harness, descriptor, new DevelopmentUnitAndAnalyzerSharedModel());
                var analyses = Analyses(harness);
                uint rpm = 0;
                descriptor.RPMAndCFMValuesRead += (s, e) => rpm = e.RPMValue;

                unit.SelectedMode = unit.MetadataConfigurations.Modes.First(mode => mode.Value != "PWM");
                unit.SelectedModeChangedCommand.Execute();
                unit.IsTap1Checked = true;
                unit.PowerOnCommand.Execute();
                WaitFor(() => rpm >= 100);
                unit.PowerOffCommand.Execute();

                Assert.True(rpm >= 100, "rpm " + rpm);
                Assert.Contains(analyses, a => a.Contains("Source Tap: Tap1"));
            }
        }

        [Fact]
        public void EonCUnit_InVariableSpeed_TurnsTheMotorAtTheAppliedDuty_AndAllStopStopsItWithThePowerOn()
        {
            using (var devices = new DeviceStandIns(EonCMotor))
            {
                var harness = new EonCHarness();
                var unit = EonCUnit(harness, new EonCDevUnitBusinessLogic(), new DevelopmentUnitAndAnalyzerSharedModel());
                var analyses = Analyses(harness);
                uint rpm = 0;
                Func<uint> read = () => { harness.CommManager.GetMotorRPMAndCFM(out rpm, out _); return rpm; };

                Assert.True(unit.IsVariableSpeedSelected);
                unit.PowerOnCommand.Execute();
                WaitFor(() => analyses.Count > 0);
                unit.TempDutyCycle = 70;
                unit.ApplyDutyCycleCommand.Execute();
                WaitFor(() => read() >= 700);
                var running = rpm;
                unit.AllStopCommand.Execute();
                WaitFor(() => read() < 50);
                var stopped = rpm;
                var powered = unit.IsPowerOn;
                unit.PowerOffCommand.Execute();

                // 70 % of the simulated motor's 1200 rpm.
                Assert.InRange(running, 700u, 900u);
                Assert.True(stopped < 50 && powered, "rpm " + stopped);
                // The start sequence leaves the box in variable speed: no signal frequency (N) after the duty (Y).
                var sent = File.ReadAllLines(Path.Combine(devices.WorkDir, ".devices", "box.log")).Where(l => l.Contains(" box "));
                Assert.DoesNotContain(sent.SkipWhile(l => !l.Contains("box 59")), l => l.Contains("box 4e"));
            }
        }
    }
}
