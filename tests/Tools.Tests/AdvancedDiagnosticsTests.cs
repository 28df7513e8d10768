// Advanced diagnostics wizard (DorsaTra.Modules.AdvancedDiagnostics and its Presentation) from its view model down, against the serial box + EON+ motor
// stand-in: the connectivity step checks the motor memory, runs the opto and cable tests and reads
// the motor's type, firmware and memory; the test-mode run runs the motor and Stop stops it. (The step's
// row in the day's aggregate CSV is written after GetMotorErrors, whose DataTable.AsDataView Mono does not
// implement: PlatformNotSupportedException, so that row is not checked here.)
// AdvancedDiagnosticsService needs every motor family's business logic, which does not all
// compile yet: the service here pairs EON+ with its diagnostics as AdvancedDiagnosticsService does (the only type the test
// motor is).
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DorsaTra.Common;
using DorsaTra.Modules.AdvancedDiagnostics.Presentation.ViewModels;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Common;
using DorsaTra.Motors.EonPlus.BusinessLogic;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Interactivity;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using Microsoft.Practices.Unity;
using Prism.Interactivity.InteractionRequest;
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

        /// <summary>The harness's dialogs double, counting the "please wait" notifications each wizard step shows and hides when it is done.</summary>
        private sealed class StepWatchingInteractivity : IInteractivityService
        {
            private readonly IInteractivityService _inner = ToolsHarness.Interactivity;
            public int Shown, Hidden;

            public int ShowNotification(string message) { Interlocked.Increment(ref Shown); return _inner.ShowNotification(message); }
            public void HideNotification(int notificationId) { _inner.HideNotification(notificationId); Interlocked.Increment(ref Hidden); }
            public void ErrorDialog(string message, string title) => _inner.ErrorDialog(message, title);
            public void MessageDialog(string message, string title, string extraInformation = null, MessageType messageType = MessageType.Information) => _inner.MessageDialog(message, title, extraInformation, messageType);
            public bool InfoDialog(string message, string title) => _inner.InfoDialog(message, title);
            public bool WarningDialog(string message, string title, bool allowCancel = false) => _inner.WarningDialog(message, title, allowCancel);
            public bool ConfirmationDialog(string message, string title) => _inner.ConfirmationDialog(message, title);
            public bool? ConfirmationDialogWithCancel(string message, string title) => _inner.ConfirmationDialogWithCancel(message, title);
            public bool? CreateNewApplicationDialog(string message, string title) => _inner.CreateNewApplicationDialog(message, title);
            public bool OpenFileDialog(out string[] fileNames, bool multiselect, string title = null, string fileName = null, string fileExtension = null, string filter = null, string initialDirectory = null, Action<string> reportConsoleMessage = null) => _inner.OpenFileDialog(out fileNames, multiselect, title, fileName, fileExtension, filter, initialDirectory, reportConsoleMessage);
            public bool SaveFileDialog(ref string fileName, string defaultFileName, string fileExtension, string filter, string initialDirectory = null) => _inner.SaveFileDialog(ref fileName, defaultFileName, fileExtension, filter, initialDirectory);
            public Stream SaveFileDialog(string defaultFileName = null, string fileExtension = null, string filter = null, string initialDirectory = null, Action<string> reportConsoleMessage = null) => _inner.SaveFileDialog(defaultFileName, fileExtension, filter, initialDirectory, reportConsoleMessage);
            public bool OpenFolderDialog(string initialPath, out string selectedPath) => _inner.OpenFolderDialog(initialPath, out selectedPath);
            public void ShowRecoveryWindow(IInteractionRequestAware viewModel, INotification notification) => _inner.ShowRecoveryWindow(viewModel, notification);
            public void ShowMotorPromptWindow(IInteractionRequestAware viewModel, INotification notification) => _inner.ShowMotorPromptWindow(viewModel, notification);
            public void ShowToastNotification(object viewModel) => _inner.ShowToastNotification(viewModel);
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
            var dialogs = new StepWatchingInteractivity();
            var viewModel = new AdvancedDiagnosticsViewModel(new EonPlusOnlyDiagnosticsService(), c.Resolve<ICommManager>(), c.Resolve<IAppLogger>(),
                dialogs, c.Resolve<ICommunicationService>(), c.Resolve<ISharedVariablesService>(), null);

            viewModel.RunConnectivityTest.Execute();

            Assert.True(WaitFor(() => dialogs.Shown == 1 && dialogs.Hidden == 1, 60), "the connectivity test did not finish");
            Assert.Equal(ProductTypes.EonPlus.ToString(), viewModel.MType[0].MotorTypeValue);
            Assert.Equal("01.02.03", viewModel.MType[1].MotorTypeValue);

            viewModel.MotorRunTestModeCmd.Execute();
            Assert.True(WaitFor(() => dialogs.Hidden == 2, 30) && viewModel.IsMotorInRunMode, "the motor was not commanded to run");
            viewModel.MotorStopCmd.Execute();

            Assert.True(WaitFor(() => !viewModel.IsMotorInRunMode, 30), "the motor was not stopped");
        }
    }
}
