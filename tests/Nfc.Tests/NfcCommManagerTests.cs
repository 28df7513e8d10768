// The NFC jobs through NfcCommManager as the program builds it (Unity container, service locator),
// against the device stand-ins: the Aldaza simulator on COM8 and the native Feig stand-in.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Tests.Devices;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.IntegrityVerification.Implementation;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Nfc.Base;
using MELVAVEL.Shared.Communication.Nfc.Base.Implemenation;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Unity;
using Xunit;

// The device stand-ins change the process's current directory: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Nfc.Tests
{
    public class NfcCommManagerTests
    {
        [Fact]
        public void AldazaWritesTagDataAndReadsItBack()
        {
            using (new DeviceStandIns("--no-box --aldaza-args \"--tag-password 00000000\""))
            {
                var nfc = Build(CommInterfaceEnum.Aldaza, "COM8");
                var written = new NfcDataSectionEntry { Address = 0x100, Data = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray() };
                // The read entry has the same address and length as the written one. ReadTagData
                // fills its Data array, which is then compared byte for byte with what was
                // written.
                var read = new NfcDataSectionEntry { Address = 0x100, Data = new byte[32] };

                // UnlockControl runs before any write. Every call reports an NfcCommManagerCodes
                // value, and each step is expected to return Success.
                Assert.Equal(NfcCommManagerCodes.Success, nfc.UnlockControl());
                Assert.Equal(NfcCommManagerCodes.Success, nfc.WriteTagData(new[] { written }));
                Assert.Equal(NfcCommManagerCodes.Success, nfc.ReadTagData(new[] { read }));
                Assert.Equal(written.Data, read.Data);
            }
        }

        [Fact]
        public void FeigWritesTagDataAndReadsItBack()
        {
            Environment.SetEnvironmentVariable("FEIG_SIM_TAG_PASSWORD", "00000000");
            try
            {
                // The Feig reader needs no port name, so Build leaves OpenPortName unset.
                var nfc = Build(CommInterfaceEnum.Feig, null);
                // Not on a block boundary: the write merges the block's first bytes.
                var written = new NfcDataSectionEntry { Address = 0x102, Data = Enumerable.Range(1, 10).Select(i => (byte)i).ToArray() };
                var read = new NfcDataSectionEntry { Address = 0x102, Data = new byte[10] };

                Assert.Equal(NfcCommManagerCodes.Success, nfc.UnlockControl());
                Assert.Equal(NfcCommManagerCodes.Success, nfc.WriteTagData(new[] { written }));
                Assert.Equal(NfcCommManagerCodes.Success, nfc.ReadTagData(new[] { read }));
                Assert.Equal(written.Data, read.Data);
                // Releases the Feig reader so the next test can open it again.
                nfc.CloseCommunication();
            }
            finally
            {
                Environment.SetEnvironmentVariable("FEIG_SIM_TAG_PASSWORD", null);
            }
        }

        [Fact]
        public void FeigWriteEndingInsideABlockKeepsTheBytesAfterIt()
        {
            Environment.SetEnvironmentVariable("FEIG_SIM_TAG_PASSWORD", "00000000");
            try
            {
                var nfc = Build(CommInterfaceEnum.Feig, null);
                // Eight 0xEE bytes are written first. The six-byte write that follows covers only
                // their start.
                var before = new NfcDataSectionEntry { Address = 0x200, Data = Enumerable.Repeat((byte)0xEE, 8).ToArray() };
                var written = new NfcDataSectionEntry { Address = 0x200, Data = new byte[] { 1, 2, 3, 4, 5, 6 } };
                var read = new NfcDataSectionEntry { Address = 0x200, Data = new byte[8] };

                Assert.Equal(NfcCommManagerCodes.Success, nfc.UnlockControl());
                Assert.Equal(NfcCommManagerCodes.Success, nfc.WriteTagData(new[] { before }));
                Assert.Equal(NfcCommManagerCodes.Success, nfc.WriteTagData(new[] { written }));
                Assert.Equal(NfcCommManagerCodes.Success, nfc.ReadTagData(new[] { read }));
                // The six written bytes come back followed by the two 0xEE bytes from the earlier
                // write, so a write that ends inside a block leaves the rest of that block as it
                // was.
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 0xEE, 0xEE }, read.Data);
                nfc.CloseCommunication();
            }
            finally
            {
                Environment.SetEnvironmentVariable("FEIG_SIM_TAG_PASSWORD", null);
            }
        }

        [Fact]
        public void AldazaDeviceLogsAreReadAsNfcDeviceLogEntries()
        {
            var program = Guid.NewGuid();
            var logFile = Path.GetTempFileName();
            // Two log lines, each made of a number, a GUID and a status code. The second line
            // carries the test's GUID and status 3, and is read back as logs[1].
            File.WriteAllText(logFile, "1 " + Guid.NewGuid() + " 1\n1234567 " + program + " 3\n");
            try
            {
                using (new DeviceStandIns("--no-box --aldaza-args \"--logs " + logFile + "\""))
                {
                    var nfc = Build(CommInterfaceEnum.Aldaza, "COM8");

                    Assert.Equal(NfcCommManagerCodes.Success, nfc.ReadDeviceLogs(out var logs));
                    Assert.Equal(2, logs.Count);
                    Assert.Equal("00QGLJ", logs[1].MotorSerialNumber);
                    Assert.Equal(program.ToString(), logs[1].ProgramIdentifier);
                    Assert.Equal((NfcDeviceLogCode)3, logs[1].StatusCode);
                }
            }
            finally
            {
                // The temporary log file is deleted even when an assertion fails.
                File.Delete(logFile);
            }
        }

        [Fact]
        public void AbsentTagGivesCommunicationErrorAndAbsentReaderTagNotPresent()
        {
            // No tag: the reader answers the scan but not the reads; callers show "bring the
            // antenna near" for any code but Success.
            using (new DeviceStandIns("--no-box --aldaza-args --tag-absent"))
            {
                // With the tag absent, the reader answers the scan but not the reads, so the probe
                // reports COMMUNICATION_ERROR rather than TagNotPresent.
                Assert.Equal(NfcCommManagerCodes.COMMUNICATION_ERROR, Build(CommInterfaceEnum.Aldaza, "COM8").ProbeTagPresence(500));
            }

            // No reader on the port: callers show "unable to detect a connected NFC device".
            var section = new NfcDataSectionEntry { Address = 0, Data = new byte[4] };
            // With no reader on the port at all, the result is TagNotPresent instead.
            Assert.Equal(NfcCommManagerCodes.TagNotPresent, Build(CommInterfaceEnum.Aldaza, "COM99").ReadTagData(new[] { section }));
        }

        [Fact]
        public void ProximityPollingWaitsUntilACommInterfaceIsSelected()
        {
            // Starts with no comm interface selected. The settings and the communication service
            // are then fetched through the locator that Build set, so they are the same single
            // instances the manager uses.
            var nfc = Build(CommInterfaceEnum.None, null);
            var settings = ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>();
            var comm = ServiceLocator.Current.GetInstance<ICommunicationService>();
            var probes = 0;
            nfc.NFCTagInRangeChangeEvent += (s, e) => probes++;

            settings.MiscellaneousSettings.NotifyOfNfcDeviceProximity = true;
            comm.PublishEvent<MiscellaneousSettingsChangedEvent, MiscellaneousSettingsChangedEventArgs>(new MiscellaneousSettingsChangedEventArgs());
            Thread.Sleep(2000);
            // With the notification on but no interface selected, no NFCTagInRangeChangeEvent is
            // raised within two seconds.
            Assert.Equal(0, probes);

            // Selecting Feig and publishing the interface-changed event lets polling begin. The
            // probes counter must be non-zero by the end.
            settings.CommInterface.SelectedCommInterfaceType = CommInterfaceEnum.Feig;
            comm.PublishEvent<CommInterfaceSettingsChangedEvent, CommunicationEventArgsBase>(new CommunicationEventArgsBase());
            Thread.Sleep(2000);
            // The notification is turned off and the reader closed before the count is checked.
            settings.MiscellaneousSettings.NotifyOfNfcDeviceProximity = false;
            comm.PublishEvent<MiscellaneousSettingsChangedEvent, MiscellaneousSettingsChangedEventArgs>(new MiscellaneousSettingsChangedEventArgs());
            Thread.Sleep(500);
            nfc.CloseCommunication();
            Assert.NotEqual(0, probes);
        }

        /// <summary>
        /// Registers the services as the Bootstrapper does and resolves INfcCommManager.
        /// </summary>
        private static INfcCommManager Build(CommInterfaceEnum reader, string portName)
        {
            var container = new UnityContainer();
            // The shared services use container-controlled lifetime, so the manager and the test
            // resolve one and the same event aggregator, communication service and settings.
            container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            container.RegisterType<ICommunicationService, CommunicationService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IIntegrityVerification, FletcherChecksum>(new ContainerControlledLifetimeManager());
            container.RegisterInstance<IAppLogger>(new TestLogger());
            // TestSettings seeds the selected comm interface with the reader passed to Build.
            container.RegisterInstance<IApplicationSettingsServiceBase>(new TestSettings(reader));
            container.RegisterType<ISharedVariablesService, SharedVariablesService>(new ContainerControlledLifetimeManager());
            container.RegisterType<INfcCommManager, NfcCommManager>(new ContainerControlledLifetimeManager());
            // Points the global locator at this container, replacing the provider from any earlier
            // Build call.
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(container));

            var nfc = container.Resolve<INfcCommManager>();
            // A null port leaves the manager's OpenPortName as it is; this is used for the Feig
            // and None cases.
            if (portName != null)
            {
                nfc.OpenPortName = portName;
            }
            return nfc;
        }
    }
}
