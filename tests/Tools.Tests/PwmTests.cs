// The PWM controller test (PWMViewModel) against the serial box + motor stand-in on COM7:
// duty cycle applied and the motor's speed (non-zero: the box's auto PWM turns it) read by the view model's
// reading timer, points charted and logged to CSV, then powered off. The reading timer is a DispatcherTimer
// (WindowsBase, which Mono has); the test runs it by pumping the test thread's dispatcher. Power-on itself
// builds the chart list on Application.Current's dispatcher (PresentationFramework, absent in Mono): the test
// makes the same box calls it makes (OpenCommunication, SendPwmRunCommand), takes the speed factor the
// module answers and makes the screen's chart of each test the module answers for an EON+ program in PWM
// regulation with tach output (the matrix's tests and Characterization).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Threading;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.PWM.Presentation.ViewModels;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Models;
using DorsaTra.Tests.Devices;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using Families.Tests.EonPlus;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using Microsoft.Practices.Unity;
using Xunit;

namespace Tools.Tests
{
    public class PwmTests
    {
        private static void Pump(TimeSpan time)
        {
            var frame = new DispatcherFrame();
            var timer = new DispatcherTimer { Interval = time };
            timer.Tick += (s, e) => { timer.Stop(); frame.Continue = false; };
            timer.Start();
            Dispatcher.PushFrame(frame);
        }

        [Fact]
        public void PwmSession_StartedAndStopped_WritesItsCsvLog()
        {
            var log = Path.Combine(Path.GetTempPath(), "pwm-" + Guid.NewGuid().ToString("N") + ".csv");
            var c = ToolsHarness.Container;
            List<PerformanceTestTypes> tests;
            using (var eonPlus = new EonPlusHarness())
                tests = ((IMotorPWMSupport)eonPlus.Service).GetAvailableTest(RegulationMode.PWM, OutputMode.Tach);
            tests.Add(PerformanceTestTypes.Characterization);
            using (new DeviceStandIns("--no-aldaza --box-args \"--mpt 0x33\""))
            {
                ToolsHarness.Settings.SelectedCommInterfaceType = CommInterfaceEnum.SerialBox;
                var commManager = c.Resolve<ICommManager>();
                commManager.OpenPortName = "COM7";
                // The comm manager is shared by the whole run: start from a closed link on this stand-in.
                BlakBoxHarness.ResetLink();
                var vm = new PWMViewModel(c.Resolve<ICommunicationService>(), c.Resolve<IApplicationSettingsService>(),
                    c.Resolve<ISharedVariablesService>(), c.Resolve<IAppLogger>(), commManager,
                    new InteractivityDouble { SaveTo = log }, new ToolsLicenseDouble(ProductTypes.EonPace), c.Resolve<IMiscellaneous>());

                // Power-on: box calls, powered state, the module's speed factor (1) and the charts.
                Assert.True(commManager.OpenCommunication());
                Assert.True(commManager.SendPwmRunCommand());
                vm.IsPowerOn = true;
                typeof(PWMViewModel).GetField("_speedCalculationFactor", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, 1u);
                var chart = typeof(PWMViewModel).GetMethod("InitializeChartItem", BindingFlags.NonPublic | BindingFlags.Instance);
                vm.ChartItems = new ObservableCollection<PerformanceChartControlItem>(
                    tests.Select(t => (PerformanceChartControlItem)chart.Invoke(vm, new object[] { t })).Where(i => i != null));
                vm.ReadingTimer.Start();

                vm.IsLogEnabled = true;
                vm.StartCommand.Execute(null);
                vm.DutyCycle = 60;
                vm.ApplyDutyCycleCommand.Execute(null);
                var deadline = DateTime.Now.AddSeconds(10);
                while ((vm.ChartItems[0].PointsSource.LastOrDefault()?.VerticalValue ?? 0) == 0 && DateTime.Now < deadline)
                {
                    Pump(TimeSpan.FromMilliseconds(250));
                    vm.RefreshCommand.Execute(null);
                }
                vm.StopCommand.Execute(null);
                vm.PowerOffCommand.Execute();

                Assert.False(vm.IsPowerOn);
                Assert.False(vm.ReadingTimer.IsEnabled);
                Assert.Empty(vm.ChartItems[0].PointsSource);
            }

            var lines = File.ReadAllLines(log);
            File.Delete(log);
            Assert.Equal(" Time (ms),Speed (RPM),Duty Cycle(  %),Mark", lines[2]);
            var last = lines.Last().Split(',');
            Assert.Equal("60", last[2]);
            // The stand-in's motor turns from the auto-PWM duty cycle this sequence applies.
            Assert.True(uint.Parse(last[1]) > 0, "speed " + last[1]);
        }
    }
}
