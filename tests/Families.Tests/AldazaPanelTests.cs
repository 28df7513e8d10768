/*
 * The Aldaza panel's Download Logs button asks the motor program modules for the handheld's logs
 * (NfcDeviceDownloadLogsEvent, handled by MotorProgramModuleBase, which holds WPF views).
 */
using System;
using System.Threading;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using Families.Tests.EonC;
using Xunit;

namespace Families.Tests
{
    /// <summary>
    /// The "Devices" collection makes xUnit run this class one test at a time with the other
    /// classes in that collection, never alongside them.
    /// </summary>
    [Collection("Devices")]
    public class AldazaPanelTests
    {
        [Fact]
        public void DownloadLogsAsksTheModulesForTheHandheldsLogs()
        {
            var harness = new EonCHarness();
            var communication = harness.Resolve<ICommunicationService>();
            var asked = new ManualResetEventSlim();
            // The handler only sets the flag, so the test sees that the event was published
            // without doing any of the modules' work.
            Action<CommunicationEventArgsBase> modules = _ => asked.Set();
            communication.SubscribeToEvent<NfcDeviceDownloadLogsEvent, CommunicationEventArgsBase>(modules, true);
            try
            {
                harness.AldazaPanel().DownloadLogsCommand.Execute();
                // Wait gives false after ten seconds if no handler ran, so a missing event fails
                // the assertion instead of hanging the run.
                Assert.True(asked.Wait(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                // Unsubscribing in finally removes the handler even when Execute throws or the
                // wait times out, so it cannot fire during later tests.
                communication.UnsubscribeFrom<NfcDeviceDownloadLogsEvent, CommunicationEventArgsBase>(modules);
            }
        }
    }
}
