/*
 * Builds the serial chain the way the program's Bootstrapper (ConfigureContainer) does: a
 * Unity container behind the service locator, with AppLogger, CommunicationService over the
 * event aggregator, FletcherChecksum, SharedVariablesService, SerialLogService and CommManager as
 * singletons, and a settings double standing in for the settings service. It also starts and
 * stops the device stand-in (stubs/devices/DeviceStandIns.cs: serial box + motor simulator on COM7).
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorsaTra.Shared.Communication.SerialBox.Implementation;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Models;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.IntegrityVerification.Implementation;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Unity;
using DorsaTra.Tests.Devices;
using Tests.Shared;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Comm.Tests
{
    public sealed class SerialBoxHarness : IDisposable
    {
        /// <summary>
        /// Passed to the simulator as its motor product type. The connection test expects it back
        /// as the number 0x33.
        /// </summary>
        public const string MotorProductType = "0x0033";
        /// <summary>
        /// Passed to the simulator as its firmware. The connection test expects CommManager to
        /// report it as "01.02.03".
        /// </summary>
        public const string Firmware = "010203";
        /// <summary>vEE section whose checksum the simulated motor reports as failed (ProductionSettings).</summary>
        public const int BadChecksumSection = 2;

        /// <summary>
        /// Null until the first harness is built, then reused. Later harnesses skip the
        /// registrations below and only resolve from it.
        /// </summary>
        private static IUnityContainer _container;
        private readonly DeviceStandIns _devices;

        /// <summary>
        /// Filled by the SerialLogEvent callback, which can run on another thread. The callback and
        /// the tests therefore lock on the list itself when they touch it.
        /// </summary>
        public readonly List<SerialLogEntity> SerialLog = new List<SerialLogEntity>();

        public SerialBoxHarness()
        {
            // Only the first harness of the run gets here, because the static services keep the
            // instances they resolve first.
            if (_container == null)
            {
                TestFolders.NewHome("Comm.Tests");
                // Static services (CommHelper, TestModeProtocol, SerialLogHelper) keep what they
                // resolve first, so the container is built once per test run.
                _container = new UnityContainer();
                // ContainerControlledLifetimeManager makes each of these registrations one
                // instance per container. Every resolve of ICommManager, in every test, therefore
                // gets the same manager, and its OpenPortName carries over from test to test.
                _container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
                _container.RegisterType<IAppLogger, AppLogger>(new ContainerControlledLifetimeManager());
                _container.RegisterType<ICommunicationService, CommunicationService>(new ContainerControlledLifetimeManager());
                _container.RegisterType<IIntegrityVerification, FletcherChecksum>(new ContainerControlledLifetimeManager());
                _container.RegisterType<ISharedVariablesService, SharedVariablesService>(new ContainerControlledLifetimeManager());
                // The settings double is registered as a ready-made instance, so every service
                // that resolves the settings interface shares this one object.
                _container.RegisterInstance<IApplicationSettingsServiceBase>(new SettingsDouble());
                _container.RegisterType<ISerialLogService, SerialLogService>(new ContainerControlledLifetimeManager());
                _container.RegisterType<ICommManager, CommManager>(new ContainerControlledLifetimeManager());
                // Set only after all registrations, so anything resolving through the service
                // locator sees the complete container.
                ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(_container));
            }

            // Runs for every harness, so each harness adds one more subscriber to the shared
            // communication service. Each callback fills only the list of the harness that made
            // it.
            _container.Resolve<ICommunicationService>().SubscribeToEvent<SerialLogEvent, SerialLogEventArgs>(
                args => { lock (SerialLog) SerialLog.Add(args.SerialLogEntity); }, true);

            // With the constants above, the options read: --no-aldaza --timeout 120 --box-args
            // "--mpt 0x0033 --firmware 010203 --bad-section 2". DeviceStandIns throws if
            // LD_PRELOAD lacks libfakemodem.so. It also switches the current directory to its work
            // folder, where COM7 is opened.
            _devices = new DeviceStandIns("--no-aldaza --timeout 120 --box-args \"--mpt " + MotorProductType + " --firmware " + Firmware + " --bad-section " + BadChecksumSection + "\"");
        }

        /// <summary>
        /// Resolves the container's single instance, so each call returns the same manager.
        /// </summary>
        public ICommManager CommManager => _container.Resolve<ICommManager>();

        /// <summary>A manager of its own, as a second resolve of the unregistered class would give.</summary>
        public ICommManager NewCommManager() => _container.Resolve<CommManager>();

        /// <summary>
        /// Communication is closed while the simulator is still running. Stopping the devices
        /// afterwards also restores the previous current directory.
        /// </summary>
        public void Dispose()
        {
            _container.Resolve<ICommManager>().CloseCommunication(false);
            _devices.Dispose();
        }

        /// <summary>
        /// Only MiscellaneousSettings and SerialLogger hold objects; the other properties stay
        /// null, and Breadcrumbs has no setter. SaveApplicationSettings does nothing, so nothing is
        /// written.
        /// </summary>
        private sealed class SettingsDouble : IApplicationSettingsServiceBase
        {
            public IFilePaths FilePaths { get; set; }
            public IPrinting Printing { get; set; }
            public IMiscellaneousSettingsBase MiscellaneousSettings { get; set; } = new MiscellaneousDouble();
            public ILookAndFeel LookAndFeel { get; set; }
            public ISystemSettings SystemSettings { get; set; }
            public ISerialLogger SerialLogger { get; set; } = new SerialLoggerDouble();
            public IUserProfile UserProfile { get; set; }
            public ISoftwareUpdater SoftwareUpdater { get; set; }
            public IBreadcrumbs Breadcrumbs { get; }
            public IValuesAndStatistics ValuesAndStatistics { get; set; }
            public IAppearance Appearance { get; set; }
            public ICommInterface CommInterface { get; set; }
            public void SaveApplicationSettings() { }
        }

        /// <summary>
        /// Every flag starts false, NfcMotorDetectTimeout starts at 0 and Language starts at its
        /// enum default. Nothing in the harness sets them.
        /// </summary>
        private sealed class MiscellaneousDouble : IMiscellaneousSettingsBase
        {
            public bool CheckUpdatesAutomatically { get; set; }
            public bool NotifyOfNfcDeviceProximity { get; set; }
            public bool NfcDeviceBatchCount { get; set; }
            public int NfcMotorDetectTimeout { get; set; }
            public bool AllowMultipleInstances { get; set; }
            public MELVAVEL.Shared.ApplicationSettings.Base.Enums.LanguageEnum Language { get; set; }
            public bool AutoConnectOnStartup { get; set; }
            public bool TransparentModeEnabled { get; set; }
            public bool ShowProgramConfigCharts { get; set; }
            public bool DeleteAldazaLogsOnDownload { get; set; }
            public bool AllowAldazaFileLoad { get; set; }
        }

        private sealed class SerialLoggerDouble : ISerialLogger
        {
            /// <summary>
            /// Both sizes are fixed at 1000 entries.
            /// </summary>
            public int CacheLength => 1000;
            public int CountOfDisplayedLogs => 1000;
        }
    }
}
