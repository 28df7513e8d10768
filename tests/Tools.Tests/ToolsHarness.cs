// Builds the services as the program's Bootstrapper (ConfigureContainer) registers them: a Unity
// container behind the service locator with AppLogger, CommunicationService over the event aggregator,
// FletcherChecksum, SharedVariablesService, SerialLogService, CommManager and NfcCommManager as
// singletons; the shell's own services (settings, dialogs, help, licence) are doubles (TestDoubles.cs).
// Built once per test run: the comm statics (CommHelper, TestModeProtocol, SerialLogHelper) keep what
// they resolve first.
using DorsaTra.Shared.Communication.SerialBox.Implementation;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.IntegrityVerification.Implementation;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Nfc.Base;
using MELVAVEL.Shared.Communication.Nfc.Base.Implemenation;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Unity;
using DorsaTra.Tests.Devices;
using System;
using Xunit;

// The device stand-ins change the process's current directory: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tools.Tests
{
    /// <summary>
    /// One device stand-in session for all tests (as one box and one reader stay plugged in): the serial box +
    /// motor simulator on COM7 (an EonPace motor, 0x33) and the Aldaza simulator on COM8.
    /// </summary>
    public sealed class DevicesFixture : IDisposable
    {
        /// <summary>Product type in the footer of the tag before the Aldaza reader (an Ensite motor).</summary>
        public const byte TagProductType = 0x22;

        private readonly DeviceStandIns _devices = new DeviceStandIns(
            "--box-args \"--mpt 0x33 --firmware 010203 --box-version 29 --map-type 3 --blakbox-type 2\" --aldaza-args \"--firmware 1.4.2 --tag-image " + TagImage() + "\"");

        /// <summary>A 2 KiB motor tag whose last 16 bytes are the footer MotorIdentityService looks for: magic E73B, product type.</summary>
        private static string TagImage()
        {
            var image = new byte[2048];
            image[2048 - 16 + 2] = TagProductType;
            image[2048 - 16 + 12] = 0x3B;
            image[2048 - 16 + 13] = 0xE7;
            var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tools-tests-tag-" + Guid.NewGuid().ToString("N") + ".bin");
            System.IO.File.WriteAllBytes(file, image);
            return file;
        }

        public void Dispose()
        {
            ToolsHarness.Container.Resolve<ICommManager>().CloseCommunication();
            _devices.Dispose();
        }
    }

    [CollectionDefinition("devices")]
    public class DevicesCollection : ICollectionFixture<DevicesFixture>
    {
    }

    internal static class ToolsHarness
    {
        private static IUnityContainer _container;

        public static IUnityContainer Container
        {
            get
            {
                // Other test classes in this assembly point the service locator at containers of their own.
                if (_container != null)
                {
                    ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(_container));
                    return _container;
                }
                // The program's documents folder (logs, applications) goes to a temporary folder of the test run.
                Environment.SetEnvironmentVariable("DORSATRA_DOCUMENTS", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dorsatra-tools-tests"));
                var c = new UnityContainer();
                c.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
                // One logger behind both interfaces: what is logged reaches the callback (the Output panel's).
                c.RegisterType<AppLogger>(new ContainerControlledLifetimeManager());
                c.RegisterType<ICallbackLogger, AppLogger>();
                c.RegisterType<IAppLogger, AppLogger>();
                c.RegisterType<ICommunicationService, CommunicationService>(new ContainerControlledLifetimeManager());
                c.RegisterInstance<IMiscellaneous>(new MiscellaneousDouble());
                c.RegisterType<IIntegrityVerification, FletcherChecksum>(new ContainerControlledLifetimeManager());
                c.RegisterInstance<IInteractivityService>(new InteractivityDouble());
                c.RegisterInstance<IHelpService>(new HelpDouble());
                c.RegisterType<ISharedVariablesService, SharedVariablesService>(new ContainerControlledLifetimeManager());
                var settings = new SettingsDouble();
                c.RegisterInstance<IApplicationSettingsService>(settings);
                c.RegisterInstance<IApplicationSettingsServiceBase>(settings);
                c.RegisterType<ISerialLogService, SerialLogService>(new ContainerControlledLifetimeManager());
                c.RegisterType<ICommManager, CommManager>(new ContainerControlledLifetimeManager());
                c.RegisterType<INfcCommManager, NfcCommManager>(new ContainerControlledLifetimeManager());
                ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(c));
                return _container = c;
            }
        }

        /// <summary>
        /// The device panels re-query their commands on the WPF dispatcher (Application.Current) whenever the
        /// shared connected motor changes; that handler cannot run without WPF, so it is taken off here.
        /// </summary>
        public static void DetachDispatcherHandlers(object viewModel)
        {
            var motor = Container.Resolve<ISharedVariablesService>().ConnectedMotor;
            var field = typeof(DorsaTra.Common.Models.ModelBindableBase).GetField("PropertyChanged", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var handlers = (System.ComponentModel.PropertyChangedEventHandler)field.GetValue(motor);
            foreach (System.ComponentModel.PropertyChangedEventHandler handler in handlers?.GetInvocationList() ?? new System.Delegate[0])
            {
                if (handler.Target == viewModel) motor.PropertyChanged -= handler;
            }
        }

        public static SettingsDouble Settings => (SettingsDouble)Container.Resolve<IApplicationSettingsServiceBase>();

        public static InteractivityDouble Interactivity => (InteractivityDouble)Container.Resolve<IInteractivityService>();
    }
}
