// Torque controller (DorsaTra.Modules.TorqueController and its Presentation) from its view model down, against the serial box + motor stand-in:
// Run starts a torque test on the connected motor, the comm manager reads its speed while it
// runs, Stop ends the test and frees the motor.
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using DorsaTra.Common;
using DorsaTra.Modules.TorqueController.Presentation.ViewModels;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using Microsoft.Practices.Unity;
using Xunit;

namespace Tools.Tests
{
    [Collection("devices")]
    public class TorqueControllerTests
    {
        /// <summary>
        /// Only the slew time has a value; the unit properties keep their enums' zero values and
        /// the statistics collection stays null.
        /// </summary>
        private sealed class ValuesAndStatisticsDouble : IValuesAndStatistics
        {
            public TorqueDemandUnits TorqueDemandUnits { get; set; }
            public AirflowDemandUnits AirFlowDemandUnits { get; set; }
            public SpeedDemandUnits SpeedDemandUnits { get; set; }
            public ObservableCollection<PerformanceMonitoringStatistics> PerformanceMonitorStatistics { get; set; }
            public int TorqueControllerDefaultSlewTime { get; set; } = 30;
        }

        /// <summary>
        /// Each call writes to the container's singletons (settings, comm manager port), so these
        /// values stay set for every later test in the run.
        /// </summary>
        private static TorqueControllerViewModel NewViewModel()
        {
            var c = ToolsHarness.Container;
            ToolsHarness.Settings.SelectedCommInterfaceType = CommInterfaceEnum.SerialBox;
            ToolsHarness.Settings.ValuesAndStatistics = new ValuesAndStatisticsDouble();
            c.Resolve<ICommManager>().OpenPortName = "COM7";
            return new TorqueControllerViewModel(c.Resolve<IAppLogger>(), c.Resolve<ICommunicationService>(), c.Resolve<IApplicationSettingsService>(),
                c.Resolve<ISharedVariablesService>(), c.Resolve<ICommManager>(), c.Resolve<IHelpService>(), new ToolsLicenseDouble(ProductTypes.MPT51),
                ToolsHarness.Interactivity, null);
        }

        /// <summary>
        /// Polls every 100 ms until the condition holds or the time is up, then evaluates it once
        /// more so the result is the final state; with 30 seconds that is at most about 300 polls.
        /// </summary>
        private static bool WaitFor(Func<bool> condition, int seconds)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(seconds)) Thread.Sleep(100);
            return condition();
        }

        [Fact]
        public void Run_RunsTheMotorAtTheTorque_ItsSpeedIsRead_AndStopEndsTheTest()
        {
            var viewModel = NewViewModel();
            var commManager = ToolsHarness.Container.Resolve<ICommManager>();
            commManager.LastSpeed = 0; // a speed left by an earlier test would end the wait below before the run has started
            // The connected motor is shared through the singleton service, so the view model sees
            // the IsConnected change made here.
            var motor = ToolsHarness.Container.Resolve<ISharedVariablesService>().ConnectedMotor;
            motor.IsConnected = true;
            try
            {
                Assert.True(viewModel.RunCommand.CanExecute());
                viewModel.RunCommand.Execute();

                // Both parts must hold, so a speed alone is not enough; the run flag must be set
                // too.
                Assert.True(WaitFor(() => viewModel.IsTestRunning && commManager.LastSpeed > 0, 30), "the motor never reported a speed");
                Assert.True(motor.IsBusy);
                Assert.False(viewModel.RunCommand.CanExecute());

                // The assertions right after expect Stop to have finished the test by the time
                // Execute returns.
                viewModel.StopCommand.Execute();

                Assert.False(viewModel.IsTestRunning);
                Assert.False(motor.IsBusy);
            }
            finally
            {
                // Runs on failure too, so the shared motor is not left connected and the view
                // model is always closed.
                motor.IsConnected = false;
                viewModel.OnClose();
            }
        }

        [Fact]
        public void Run_WithoutAConnectedMotor_IsNotAllowed()
        {
            var viewModel = NewViewModel();
            // Set explicitly because the test order is not fixed and the shared motor may be in
            // any state.
            ToolsHarness.Container.Resolve<ISharedVariablesService>().ConnectedMotor.IsConnected = false;

            Assert.False(viewModel.RunCommand.CanExecute());
            viewModel.OnClose();
        }
    }
}
