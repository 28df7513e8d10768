// J46 (tools): a development-unit variable-speed run on the EON+ descriptor (129) against the serial box + motor
// stand-in on COM7. The EON+ dev-unit view model (029) powers on through Application.Current (absent in Mono):
// the test makes the comm manager calls it makes in its order (PWM run command, the descriptor's variable-speed
// test, a duty cycle applied through the descriptor, speed read by its reading timer), then powers off.
// The Ensite-family descriptors (134 and those deriving from it) keep the base descriptor's (005) box steps: a discrete
// speeds run with a tap on reports the motor's speed through the descriptor's reading event.
using System;
using DorsaTra.Motors.EonPlus.BusinessLogic;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Tests.Devices;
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
    }
}
