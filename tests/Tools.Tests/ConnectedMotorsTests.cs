// The connection test of the My Devices panel through its view models, against the
// serial box + motor simulator on COM7, the Aldaza simulator on COM8 (DevicesFixture) and the Feig stand-in library.
using System;
using System.Threading;
using DorsaTra.Modules.ConnectedMotors;
using DorsaTra.Modules.ConnectedMotors.Presentation.ViewModels;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using Microsoft.Practices.Unity;
using Xunit;

namespace Tools.Tests
{
    /// <summary>
    /// Tests in the "devices" collection run one after another, so they never use the shared
    /// container and its ports at the same time.
    /// </summary>
    [Collection("devices")]
    public class ConnectedMotorsTests
    {
        [Fact]
        public void TestConnection_OnChosenCom7_FindsSerialBoxAndMotor()
        {
            // Each test puts its own interface type into the shared settings before resolving its
            // view model, so the result does not depend on the order the tests run in.
            ToolsHarness.Settings.SelectedCommInterfaceType = CommInterfaceEnum.SerialBox;
            var vm = ToolsHarness.Container.Resolve<ConnectedMotorsViewModel>();
            ToolsHarness.DetachDispatcherHandlers(vm);
            vm.SelectedPort = "COM7";

            // The asserts below read the state the connection test leaves, so they run only once
            // ConnectionResetEvent signals that the test has finished.
            RunAndWaitForConnectionReset(() => vm.TestConnectionCommand.Execute());

            Assert.Equal(MyDeviceState.MOTOR_CONNECTION, vm.DeviceConnectionState);
            Assert.Equal("29", vm.SerialBoxFirmwareVersion);
            Assert.Equal("01.02.03", vm.MotorFirmwareVersion);
            Assert.Equal("EonPace", vm.MotorProductType);
            Assert.Equal("COM7", vm.DisplayedPort);
        }

        [Fact]
        public void TestConnection_OnChosenCom8_FindsAldazaReaderAndTag()
        {
            ToolsHarness.Settings.SelectedCommInterfaceType = CommInterfaceEnum.Aldaza;
            var vm = ToolsHarness.Container.Resolve<ConnectedAldazaDeviceViewModel>();
            ToolsHarness.DetachDispatcherHandlers(vm);
            vm.SelectedPort = "COM8";

            RunAndWaitForConnectionReset(() => vm.TestConnectionCommand.Execute());

            Assert.Equal(MyDeviceState.TAG_IN_PROXIMITY, vm.DeviceConnectionState);
            Assert.Equal("1.4.2", vm.AldazaFirmwareVersion);
            Assert.Equal("COM8", vm.DisplayedPort);
            // The timestamp depends on the clock, so only its presence is checked.
            Assert.NotEmpty(vm.LastRefreshTimestamp);
        }

        [Fact]
        public void TestConnection_WithFeigReader_FindsTheTag()
        {
            ToolsHarness.Settings.SelectedCommInterfaceType = CommInterfaceEnum.Feig;
            var vm = ToolsHarness.Container.Resolve<ConnectedFeigDeviceViewModel>();
            ToolsHarness.DetachDispatcherHandlers(vm);

            RunAndWaitForConnectionReset(() => vm.TestConnectionCommand.Execute());

            Assert.Equal(MyDeviceState.TAG_IN_PROXIMITY, vm.DeviceConnectionState);
        }

        /// <summary>
        /// Subscribes before calling start, so an event that comes quickly is still caught. It then
        /// blocks for up to 60 seconds, and a timeout fails the test with the message given.
        /// </summary>
        private static void RunAndWaitForConnectionReset(Action start)
        {
            var done = new ManualResetEventSlim();
            var communication = ToolsHarness.Container.Resolve<ICommunicationService>();
            Action<CommunicationEventArgsBase> finished = _ => done.Set();
            communication.SubscribeToEvent<ConnectionResetEvent, CommunicationEventArgsBase>(finished, true);
            try
            {
                start();
                Assert.True(done.Wait(TimeSpan.FromSeconds(60)), "the connection test did not finish");
            }
            finally
            {
                // Unsubscribing in finally removes this handler from the shared communication
                // service even when start or the wait throws, so resets in later tests do not call
                // it.
                communication.UnsubscribeFrom<ConnectionResetEvent, CommunicationEventArgsBase>(finished);
            }
        }
    }
}
