// The airflow characterization tool from its view models down. A session is run
// on the simulated motor (serial box + motor stand-in on COM7), recorded, saved and loaded again; the
// cutback slope is saved as the session option of that slope; the CCFM2 constants are fitted from measured points by the constant calculator and checked by hand. An airflow
// run drives the motor at the demand's share of the maximum airflow and follows a demand change, while a
// row picked during a torque run keeps the row's torque; CCFM1 constants copied in the tool paste into an
// MPT51 configuration.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using DorsaTra.Common;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Motors.MPT51.ViewModels;
using DorsaTra.Modules.AirflowCharacterization.Presentation.Models;
using DorsaTra.Modules.AirflowCharacterization.Presentation.ViewModels;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Tests.Devices;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using Families.Tests.MPT51;
using Microsoft.Practices.Unity;
using Tests.Shared;
using Xunit;
using Point = DorsaTra.Common.Point;

namespace Tools.Tests
{
    /// <summary>
    /// Every test here shares ToolsHarness's container and settings, so each one sets the comm
    /// interface, port, paths and motor state it needs before building the tool.
    /// </summary>
    public class AirflowTests
    {
        /// <summary>
        /// Builds the tool on the harness's shared container. It first overwrites the shared
        /// settings' FilePaths and Appearance, so the sessions folder is whatever the latest call
        /// passed, and a save writes "&lt;Name&gt;.&lt;FileExt&gt;" into it. The licence double is
        /// for EonPace.
        /// </summary>
        private static AirflowCharacterizationViewModel NewAirflowViewModel(AirflowDataRepository repository, string sessionsFolder)
        {
            var c = ToolsHarness.Container;
            ToolsHarness.Settings.FilePaths = new FilePathsDouble { AFSessionsFilePath = sessionsFolder };
            ToolsHarness.Settings.Appearance = new AppearanceDouble();
            return new AirflowCharacterizationViewModel(repository, c.Resolve<IAppLogger>(), c.Resolve<ICommunicationService>(),
                c.Resolve<IApplicationSettingsService>(), c.Resolve<ISharedVariablesService>(), c.Resolve<ICommManager>(),
                new ToolsLicenseDouble(ProductTypes.EonPace));
        }

        // The motor stand-in echoes each 'run at torque' demand (low byte first): 50 % is 0x8000, 25 % 0x4000.
        // A frame after it (the run loop's speed read) shows that the run has started.
        private static string MotorLogAfter(DeviceStandIns devices, string demand)
        {
            // The serial box's log lives under the devices' work folder. It is opened with
            // FileShare.ReadWrite because the device process still holds it open for writing.
            var log = Path.Combine(devices.WorkDir, ".devices", "box.log");
            var deadline = DateTime.Now.AddSeconds(15);
            // Each pass reopens the file and reads it from the start, every 100 ms for up to 15 s.
            // On timeout the method returns an empty string, so the caller's Assert.Contains fails
            // instead of the test hanging.
            for (string text = ""; DateTime.Now < deadline; Thread.Sleep(100))
                using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    // For demand "00 80" the search is for "TX 47 06 00 80".
                    var at = (text = reader.ReadToEnd()).IndexOf("TX 47 06 " + demand);
                    // A later "TX " frame is also required, so text comes back only after the run
                    // loop has sent something past the demand. The whole log is returned, earlier
                    // frames included.
                    if (at >= 0 && text.IndexOf("TX ", at + 1) > 0) return text;
                }
            return "";
        }

        // The stand-in motor on COM7, connected, and the tool with CCFM1 constants and a maximum airflow of 1800 cfm.
        private static AirflowCharacterizationViewModel ConnectedCcfm1ViewModel(out ConnectedMotor motor)
        {
            // The connected motor lives in ISharedVariablesService and is shared. The tests set
            // IsConnected back to false in their finally blocks so later tests do not start
            // connected.
            ToolsHarness.Settings.SelectedCommInterfaceType = CommInterfaceEnum.SerialBox;
            ToolsHarness.Container.Resolve<ICommManager>().OpenPortName = "COM7";
            motor = ToolsHarness.Container.Resolve<ISharedVariablesService>().ConnectedMotor;
            motor.IsConnected = true;
            var vm = NewAirflowViewModel(new AirflowDataRepository(), Path.GetTempPath());
            vm.CCFM1_A1 = 1.5; vm.CCFM1_A2 = 0.25; vm.CCFM1_A3 = 0.0004; vm.CCFM1_A4 = 0.8;
            // With 1800 cfm as the maximum, a demand of 900 is a 50 % share (0x8000) and 450 is 25
            // % (0x4000).
            vm.MaxAirflow = 1800;
            return vm;
        }

        [Fact]
        public void Session_RunOnSimulatedMotor_RecordedSavedAndLoadedAgain()
        {
            // A fresh folder per run, deleted at the end, keeps an older session file from being
            // read back.
            var folder = Path.Combine(Path.GetTempPath(), "afsessions-" + Guid.NewGuid().ToString("N"));
            // The devices exist only inside this block. The run, stop and save happen inside it;
            // the file is read back after it.
            using (new DeviceStandIns("--no-aldaza --box-args \"--mpt 0x33\""))
            {
                ToolsHarness.Settings.SelectedCommInterfaceType = CommInterfaceEnum.SerialBox;
                var commManager = ToolsHarness.Container.Resolve<ICommManager>();
                commManager.OpenPortName = "COM7";
                commManager.LastSpeed = 0; // a speed left by an earlier test would end the wait below before the run has started
                var motor = ToolsHarness.Container.Resolve<ISharedVariablesService>().ConnectedMotor;
                motor.IsConnected = true;
                var vm = NewAirflowViewModel(new AirflowDataRepository(), folder);
                vm.Name = "Blower A";
                vm.Rotation = RotationDirection.CW;
                vm.CCFM1_A1 = 1.5; vm.CCFM1_A2 = 0.25; vm.CCFM1_A3 = 0.0004; vm.CCFM1_A4 = 0.8;
                // One row is added and selected before recording; the single point read back later
                // carries the 40 % torque set next.
                vm.AddNewItem();
                vm.SelectedItem = vm.AirflowDataPointCollection[0];
                vm.TorquePercentage = 40f;

                try
                {
                    // CanExecute is asserted first, so a disabled command fails the test instead
                    // of silently doing nothing.
                    Assert.True(vm.RunTorqueCommand.CanExecute());
                    vm.RunTorqueCommand.Execute();
                    // Waits up to 15 s for the run to start and report a speed. If that never
                    // happens, the loop just ends at the deadline and the assertions that follow
                    // decide.
                    var deadline = DateTime.Now.AddSeconds(15);
                    while (!(vm.IsTestRunning && commManager.LastSpeed > 0) && DateTime.Now < deadline) Thread.Sleep(100);
                    Assert.True(vm.RecordCommand.CanExecute());
                    vm.RecordCommand.Execute();
                }
                finally
                {
                    // Stop and disconnect run even when an assertion fails, so neither the motor
                    // nor the shared connection flag is left running for the next test.
                    vm.StopCommand.Execute();
                    motor.IsConnected = false;
                }
                Assert.False(vm.IsTestRunning);
                Assert.False(motor.IsBusy);
                // The session is saved into the folder that NewAirflowViewModel set on the shared
                // settings.
                vm.SaveCommandExecute();
            }

            var recorded = ToolsHarness.Container.Resolve<ICommManager>().LastSpeed;
            // The saved file is named after the session name plus the manager's extension.
            var file = Path.Combine(folder, "Blower A." + AFSessionFileManager.FileExt);
            var info = (Info)new AFSessionFileManager().GetSessionInfos(file)[0];
            var loaded = new AirflowDataRepository();
            // Convert loads the file into a fresh repository. When it returns false it fills
            // error, which becomes the assertion's message.
            Assert.True(AFSessionFileManager.Convert(file, loaded, out var error), error);

            Assert.Equal("Blower A", info.Name);
            Assert.Equal(RotationDirection.CW, info.DirectionOfRotation);
            var point = Assert.Single(loaded.CharacterizationData);
            Assert.Equal(40f, point.Torque);
            // Only a nonzero speed in this range is checked, not an exact value.
            Assert.InRange(point.Speed, 1, 65533);
            // Loading gives back the algorithm and the four CCFM1 constants that were set before
            // the run.
            Assert.Equal(AlgorithmVersionEnum.CCFM1, loaded.AlgorithmVersion);
            Assert.Equal(new[] { 1.5, 0.25, 0.0004, 0.8 }, new[] { loaded.CCFM1_A1, loaded.CCFM1_A2, loaded.CCFM1_A3, loaded.CCFM1_A4 });
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Each fractional slope must map to its own named option in the saved info: 0.2 to
        /// TwoTenths, 1.2 to OnePointTwo.
        /// </summary>
        [Theory]
        [InlineData(0.2, Info.CutbackSlopeOptions.TwoTenths)]
        [InlineData(1.2, Info.CutbackSlopeOptions.OnePointTwo)]
        public void Session_SavedWithAFractionalCutbackSlope_KeepsThatSlopesOption(double slope, Info.CutbackSlopeOptions option)
        {
            var folder = Path.Combine(Path.GetTempPath(), "afsessions-" + Guid.NewGuid().ToString("N"));
            var vm = NewAirflowViewModel(new AirflowDataRepository(), folder);
            vm.Name = "Blower B";
            vm.CutbackSlope = slope;

            // Nothing here connects a motor; the save works from the view model's fields alone.
            vm.SaveCommandExecute();

            // The option is read back from the written file, not from the view model.
            var info = (Info)new AFSessionFileManager().GetSessionInfos(Path.Combine(folder, "Blower B." + AFSessionFileManager.FileExt))[0];
            Assert.Equal(option, info.CutbackSlope);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The device log is the evidence: a demand change while running must appear as a new
        /// torque frame with no stop frame before it.
        /// </summary>
        [Fact]
        public void AirflowRun_DrivesTheMotorAtTheDemandsShareOfTheMaximum_AndFollowsADemandChange()
        {
            using (var devices = new DeviceStandIns("--no-aldaza --box-args \"--mpt 0x33\""))
            {
                var vm = ConnectedCcfm1ViewModel(out var motor);
                // 900 of the 1800 cfm set by ConnectedCcfm1ViewModel is 50 %, sent as 0x8000 and
                // logged low byte first as "00 80".
                vm.AirflowDemand = 900;

                try
                {
                    vm.RunAirflowCommand.Execute();
                    Assert.Contains("TX 47 06 00 80", MotorLogAfter(devices, "00 80"));
                    // The demand changes while the run is on: 450 of 1800 is 25 %, logged "00 40".
                    vm.AirflowDemand = 450;
                    var text = MotorLogAfter(devices, "00 40");
                    Assert.Contains("TX 47 06 00 40", text);
                    // The running motor takes the new demand: it is not stopped (51) and started again.
                    var between = text.Substring(text.IndexOf("TX 47 06 00 80"));
                    // Only the log between the two demand frames is searched for a stop frame.
                    Assert.DoesNotContain("TX 51", between.Substring(0, between.IndexOf("TX 47 06 00 40")));
                    Assert.True(vm.IsTestRunning);
                }
                finally
                {
                    vm.StopCommand.Execute();
                    motor.IsConnected = false;
                }
            }
        }

        [Fact]
        public void TorqueRun_RowPickedWithAnotherDesiredAirflow_KeepsTheMotorAtTheRowsTorque()
        {
            using (var devices = new DeviceStandIns("--no-aldaza --box-args \"--mpt 0x33\""))
            {
                var vm = ConnectedCcfm1ViewModel(out var motor);
                // The run starts at 25 % torque (0x4000, "00 40"), so a later 0x8000 frame can
                // come only from the row picked below.
                vm.TorquePercentage = 25f;
                vm.AddNewItem();
                var row = vm.AirflowDataPointCollection[0];
                // The row's torque (50 %) and its desired airflow (1350 of 1800, 75 %) give
                // different demands, so the frame that gets sent shows which one the tool uses.
                row.Torque = 50f; row.DesiredAirflow = 1350;

                try
                {
                    vm.RunTorqueCommand.Execute();
                    Assert.Contains("TX 47 06 00 40", MotorLogAfter(devices, "00 40"));
                    vm.SelectedItem = row;
                    // 50 % torque is 0x8000; the row's airflow share (1350 of 1800, 75 %) would be 0xC000 (logged "00 c0").
                    var text = MotorLogAfter(devices, "00 80");
                    Assert.Contains("TX 47 06 00 80", text);
                    Assert.DoesNotContain("TX 47 06 00 c0", text);
                }
                finally
                {
                    vm.StopCommand.Execute();
                    motor.IsConnected = false;
                }
            }
        }

        /// <summary>
        /// The calculator's copy command and the MPT51 configuration's paste command are built on
        /// separate harnesses and exchange only the four constants.
        /// </summary>
        [Fact]
        public void Ccfm1ConstantsCopiedInTheTool_PasteIntoAnMPT51Configuration()
        {
            var repository = new AirflowDataRepository();
            var airflow = NewAirflowViewModel(repository, Path.GetTempPath());
            // The MPT51 harness is disposed when the block ends.
            using (var mpt51 = new MPT51Harness(new TestLicense()))
            {
                // The program's container holds the settings under both interfaces (the taps read the derived one).
                mpt51.Container.RegisterInstance((IApplicationSettingsService)mpt51.Resolve<IApplicationSettingsServiceBase>());
                var calc = new ConstantCalcViewModel(repository, mpt51.Resolve<IAppLogger>(), mpt51.Resolve<ISharedVariablesService>(),
                    mpt51.Interactivity, airflow);
                // At 1/4096 the constant is small enough that it is compared to 9 decimals below,
                // rather than 6.
                calc.CCFM1_A1 = 1.2; calc.CCFM1_A2 = 0.4; calc.CCFM1_A3 = 1 / 4096.0; calc.CCFM1_A4 = 0.8;
                calc.CopyCCFM1Command.Execute(null);
                // A five-speed MPT51 model receives the pasted constants.
                var configuration = new MPT51ConfigurationViewModel(new MPT51ConfigurationModel(MaxDiscreteSpeeds.Speeds5), mpt51.ConfigurationLogic, false, false);

                configuration.PasteCCFM1ConstantsCommand.Execute();

                // The MPT51 numbers the tool's A1..A4 from A0.
                Assert.Equal(1.2, configuration.A0_CCFM1, 6);
                Assert.Equal(0.4, configuration.A1_CCFM1, 6);
                Assert.Equal(1 / 4096.0, configuration.A2_CCFM1, 9);
                Assert.Equal(0.8, configuration.A3_CCFM1, 6);
                // An empty message list shows that the paste raised no dialog.
                Assert.Empty(mpt51.Interactivity.Messages);
            }
        }

        [Fact]
        public void ConstantCalculator_FitsCcfm2FromMeasuredPoints_EstimatesMatchHandWorkedTorque()
        {
            // Points measured on a blower whose torque follows the CCFM2 model
            // T = a0 + a1*q + a2*s + a4*s^a6 + a3*q^1.95 + a5*q*s (q cfm, s rpm, T percent).
            double a0 = 2, a1 = 0.01, a2 = 0.02, a4 = 0.0005, a6 = 1.5, a3 = 1e-6, a5 = 1e-5;
            // Twenty points: four speeds at each of five airflows. q is passed for both airflow
            // arguments of Point, and each torque is the model's value cast to float.
            var repository = new AirflowDataRepository();
            foreach (var q in new[] { 400.0, 800, 1200, 1600, 2000 })
                foreach (var s in new[] { 300.0, 600, 900, 1200 })
                    repository.CharacterizationData.Add(new Point("Black", 0, q, q, s,
                        (float)(a0 + a1 * q + a2 * s + a4 * Math.Pow(s, a6) + a3 * Math.Pow(q, 1.95) + a5 * q * s), "Normal", "", true, 0));
            var c = ToolsHarness.Container;
            var calc = new ConstantCalcViewModel(repository, c.Resolve<IAppLogger>(), c.Resolve<ISharedVariablesService>(),
                c.Resolve<IInteractivityService>(), NewAirflowViewModel(repository, Path.GetTempPath()));
            // AlgorithmVersion 2 selects the CCFM2 fit.
            calc.AlgorithmVersion = 2;

            calc.CalculateCCFM2CommandExecute();

            // The stored (half-word) constants come back as the model's constants.
            Assert.Equal(a0, CCFM2.A0, 2);
            Assert.Equal(a1, CCFM2.A1, 4);
            Assert.Equal(a2, CCFM2.A2, 4);
            Assert.Equal(a6, CCFM2.A6, 2);
            Assert.Equal(a4, CCFM2.A3, 4);
            Assert.Equal(a3, CCFM2.A4, 7);
            Assert.Equal(a5, CCFM2.A5, 7);
            // By hand at q = 1200 cfm, s = 900 rpm: 2 + 12 + 18 + 0.0005*900^1.5 (13.5) + 1e-6*1200^1.95 (1.01) + 10.8 = 57.31 %.
            var point = repository.CharacterizationData.Single(p => p.MeasuredAirflow == 1200 && p.Speed == 900);
            // The estimate must fall within 0.3 of the hand-worked 57.31 %, and its error must
            // stay under 1 %.
            Assert.InRange(point.TorqueEstimated, 57.31 - 0.3, 57.31 + 0.3);
            Assert.True(point.ErrorPerc < 1.0);
        }

        [Fact]
        public void ConstantCalculator_FitsCcfm1WithTheAirflowExponentAtItsBound_FindsTheModelsConstants()
        {
            // T = (A2*s + A3*s^A4*q^A1) / 655.35 on counts (s = rpm*22, q = cfm*65535/1800), with A1 = 2, held by the fit.
            var repository = new AirflowDataRepository { MaxAirflow = 1800 };
            foreach (var q in new[] { 400.0, 800, 1200, 1600 })
                foreach (var s in new[] { 300.0, 600, 900, 1200 })
                    repository.CharacterizationData.Add(new Point("Black", 0, q, q, s,
                        (float)((0.1 * s * 22 + 7e-10 * (s * 22) * Math.Pow(q * 65535 / 1800, 2)) / 655.35), "Normal", "", true, 0));
            var c = ToolsHarness.Container;
            var calc = new ConstantCalcViewModel(repository, c.Resolve<IAppLogger>(), c.Resolve<ISharedVariablesService>(),
                c.Resolve<IInteractivityService>(), NewAirflowViewModel(repository, Path.GetTempPath()));

            calc.CalculateCCFM1CommandExecute();

            // The constants used to make the points come back: A1 at 2 (six decimals), A2 at 0.1,
            // A3 within 1 % of 7e-10, and A4 at 1.
            Assert.Equal(2.0, calc.CCFM1_A1, 6);
            Assert.Equal(0.1, calc.CCFM1_A2, 4);
            Assert.InRange(calc.CCFM1_A3, 6.93e-10, 7.07e-10);
            Assert.Equal(1.0, calc.CCFM1_A4, 3);
        }

        [Fact]
        public void CsvImport_SkipsRowsThatDoNotParse_AndRaisesMaxAirflowByTenPercent()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
            // A header, then two good rows around one row whose fields are not numbers.
            File.WriteAllLines(file, new[] { "Airflow,Speed,Torque,Old", "2500,900,55.5,0", "bad,row,x,y", "1000,600,30,0" });
            var repository = new AirflowDataRepository();

            // Convert returns true even though one row cannot be parsed.
            Assert.True(AFSessionFileManager.Convert(file, repository, out var error), error);
            File.Delete(file);

            // Only 900 and 600 remain, in file order; the bad row is dropped without failing the
            // import.
            Assert.Equal(new[] { 900.0, 600.0 }, repository.CharacterizationData.Select(p => p.Speed).ToArray());
            Assert.Equal(55.5f, repository.CharacterizationData[0].Torque);
            // 2750 is 2500, the higher airflow read, plus 10 %, held as a short.
            Assert.Equal((short)2750, repository.MaxAirflow);
        }
    }
}
