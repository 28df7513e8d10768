// Advanced diagnostics wizard (012/099) from its view model down, against the serial box + EON+ motor
// stand-in (J41): the connectivity step checks the motor memory, runs the opto and cable tests and reads
// the motor's type, firmware and memory; the test-mode run runs the motor and Stop stops it. (The step's
// row in the day's aggregate CSV is written after GetMotorErrors, whose DataTable.AsDataView Mono does not
// implement: PlatformNotSupportedException, so that row is not checked here.)
// AdvancedDiagnosticsService (019) needs every motor family's business logic, which does not all
// compile yet: the service here pairs EON+ with its diagnostics as 019 does (the only type the test
// motor is).
using System;
using System.Diagnostics;
using System.Threading;
using DorsaTra.Common;
using DorsaTra.Modules.AdvancedDiagnostics.Presentation.ViewModels;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Common;
using DorsaTra.Motors.EonPlus.BusinessLogic;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using Microsoft.Practices.Unity;
using Xunit;

namespace Tools.Tests
{
    [Collection("eonplus motor")]
    public class AdvancedDiagnosticsTests
    {
        private sealed class EonPlusOnlyDiagnosticsService : IAdvancedDiagnosticsService
        {
            public IAdvancedDiagnostics Get(ProductTypes mpt, UserMemory userMemory, ICommManager commManager) =>
                new EonPlusAdvancedDiagnostics((UserMemoryEonPlus)userMemory, commManager);

            public IAdvancedDiagnostics Get(ProductTypes mpt, out UserMemory userMemory, ICommManager commManager)
            {
                userMemory = new UserMemoryEonPlus();
                return Get(mpt, userMemory, commManager);
            }
        }

        private static bool WaitFor(Func<bool> condition, int seconds)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(seconds)) Thread.Sleep(200);
            return condition();
        }

        [Fact]
        public void ConnectivityTest_ReadsTheMotorsTypeAndFirmware_AndTheTestModeRunRunsAndStopsTheMotor()
        {
            BlakBoxHarness.Service();   // EON+ map files, licence for EON+, serial box on COM7
            var c = ToolsHarness.Container;
            var viewModel = new AdvancedDiagnosticsViewModel(new EonPlusOnlyDiagnosticsService(), c.Resolve<ICommManager>(), c.Resolve<IAppLogger>(),
                ToolsHarness.Interactivity, c.Resolve<ICommunicationService>(), c.Resolve<ISharedVariablesService>(), null);

            viewModel.RunConnectivityTest.Execute();

            Assert.True(WaitFor(() => viewModel.ViewReport.CanExecute(), 60), "the connectivity test did not finish");
            Assert.Equal(ProductTypes.EonPlus.ToString(), viewModel.MType[0].MotorTypeValue);
            Assert.Equal("01.02.03", viewModel.MType[1].MotorTypeValue);

            viewModel.MotorRunTestModeCmd.Execute();
            Assert.True(WaitFor(() => viewModel.IsMotorInRunMode, 30), "the motor was not commanded to run");
            viewModel.MotorStopCmd.Execute();

            Assert.True(WaitFor(() => !viewModel.IsMotorInRunMode, 30), "the motor was not stopped");
        }
    }
}
