/*
 * What the family harnesses share: a family's services built the way the program does, in a Unity
 * container of the family's own (built once per family and test run, since static helpers keep what
 * they resolve first): the Bootstrapper's singletons (tests/Shared/TestContainer.cs, the NFC
 * comm manager and the services the program editor resolves), what
 * MotorProgramModuleBase.DependenciesSetup registers, then the family module's registrations
 * (Register). The container stands behind the service locator while the harness is in use; the
 * previous locator is put back on Dispose, since other families' harnesses keep their own. The
 * licence provider and the interactivity service are the tests' doubles (tests/Shared/TestDoubles.cs);
 * each harness gets its own application folder, which the settings point at. The maps and metadata
 * are the shipped files beside the test assembly. A new program is saved and opened again as the
 * program editor and the motor program module do it (SaveAndReopen).
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DorsaTra.Common;
using DorsaTra.Modules.ConnectedMotors.Presentation.ViewModels;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Modules.MotorProgram.ViewModels.Base;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.HelpService;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Tests.Devices;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using DorsaTra.Shared.ReportingService;
using DorsaTra.Shared.ReportingService.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Implementation;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.Communication.Base;
using MELVAVEL.Shared.Communication.Nfc.Base;
using MELVAVEL.Shared.Communication.Nfc.Base.Implemenation;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Unity;
using Tests.Shared;
using Xunit;

namespace Families.Tests
{
    internal abstract class FamilyHarness<THarness> : IDisposable where THarness : FamilyHarness<THarness>
    {
        public const string Customer = TestLicense.Customer;

        private static string _home;
        private static IUnityContainer _container;
        private readonly IServiceLocator _previousLocator;

        public readonly TestInteractivity Interactivity = new TestInteractivity();
        public readonly string ApplicationFolder;

        protected FamilyHarness(string family, ILicenseProvider license)
        {
            try { _previousLocator = ServiceLocator.Current; } catch (Exception) { _previousLocator = null; }

            if (_container == null)
            {
                _home = TestFolders.NewHome(family);
                Settings = new ApplicationSettingsService();
                _container = TestContainer.Bootstrap(Settings);
                // No background tag-proximity probing between the tests (a user setting).
                Settings.MiscellaneousSettings.NotifyOfNfcDeviceProximity = false;
                _container.RegisterType<INfcCommManager, NfcCommManager>(new ContainerControlledLifetimeManager());
                _container.RegisterInstance<IApplicationSettingsService>(Settings);
                _container.RegisterType<IMiscellaneous, Miscellaneous>(new ContainerControlledLifetimeManager());
                _container.RegisterType<IReportingService, ReportingService>(new ContainerControlledLifetimeManager());
                _container.RegisterType<IHelpService, HelpService>(new ContainerControlledLifetimeManager());

                // MotorProgramModuleBase.DependenciesSetup
                _container.RegisterType(typeof(IProgramRepository), typeof(ProgramRepository));
                _container.RegisterType(typeof(IApplicationRepository), typeof(ApplicationRepository));
                _container.RegisterType(typeof(IMetadataRepository), typeof(MetadataRepositoryBase));
                _container.RegisterType(typeof(IConfigurationBusinessLogic), typeof(ConfigurationBusinessLogicBase));
                Register(_container);
            }

            _container.RegisterInstance<ILicenseProvider>(license);
            _container.RegisterInstance<IInteractivityService>(Interactivity);
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(_container));

            ApplicationFolder = Directory.CreateDirectory(Path.Combine(_home, TestFolders.ShortId())).FullName;
            Settings.FilePaths.ApplicationPath = ApplicationFolder;
        }

        protected static ApplicationSettingsService Settings { get; private set; }

        /// <summary>The family module's registrations (its DependenciesSetup and what it publishes).</summary>
        protected abstract void Register(IUnityContainer container);

        /// <summary>The family's configuration logic under the product name, over its metadata repository, with the licence of the harness in use.</summary>
        protected static void RegisterConfigurationLogic<TLogic, TRepository>(IUnityContainer container, string productName)
            where TLogic : IConfigurationBusinessLogic
        {
            container.RegisterType<IConfigurationBusinessLogic, TLogic>(productName, new InjectionConstructor(
                new ResolvedParameter<TRepository>(), new ResolvedParameter<ILicenseProvider>(), new ResolvedParameter<IAppLogger>()));
        }

        /// <summary>The container the families built on another family's harness add their module's registrations to.</summary>
        public IUnityContainer Container => _container;

        public T Resolve<T>(string name = null) => _container.Resolve<T>(name);

        public ICommManager CommManager => Resolve<ICommManager>();

        public INfcCommManager NfcCommManager => Resolve<INfcCommManager>();

        /// <summary>The settings' comm interface (Serial, Aldaza, Feig) the program services and the NFC comm manager follow.</summary>
        public CommInterfaceEnum CommInterface
        {
            get => Settings.CommInterface.SelectedCommInterfaceType;
            set => Settings.CommInterface.SelectedCommInterfaceType = value;
        }

        /// <summary>
        /// WriteToMotor closes the port on a thread-pool task it starts in its finally block (test
        /// mode exit, box reset, close); a read begun before that task ran has the box reset and the
        /// port closed under it. Waits (up to 10 s) until that close has shut the comm manager's port.
        /// </summary>
        public void WaitForTheCloseAfterWrite()
        {
            var port = (ICommSerialPort)typeof(CommManagerBase).GetField("SerialPort", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CommManager);
            for (var waited = 0; port.IsOpen && waited < 10000; waited += 50)
                Thread.Sleep(50);
        }

        /// <summary>
        /// The editor's Write to Motor (its WriteToMotorCommand, which the toolbar runs) over the serial box
        /// stand-in on COM7, the question about the unsaved program answered yes; waits (up to 2 min) until
        /// the write's task has ended (it hides its notification) and the port is closed again.
        /// </summary>
        public void WriteFromEditor(MotorProgramViewModel editor)
        {
            CommManager.OpenPortName = "COM7";
            var hidden = Interactivity.NotificationsHidden;
            Interactivity.Agrees = true;
            try
            {
                editor.WriteToMotorCommand.Execute(null);
                for (var waited = 0; Interactivity.NotificationsHidden == hidden && waited < 120000; waited += 100)
                    Thread.Sleep(100);
            }
            finally
            {
                Interactivity.Agrees = false;
            }
            WaitForTheCloseAfterWrite();
        }

        /// <summary>
        /// Writes the program over NFC (Aldaza stand-in on COM8, its tag loaded from the raw image
        /// <paramref name="tag"/>) and reads the tag back into a new memory of the service.
        /// </summary>
        public UserMemory WriteOverNfcAndReadBack(IMotorProgramService service, ProgramConfigurationModel program, string tag)
        {
            using (new DeviceStandIns("--no-box --timeout 120 --aldaza-args \"--tag-image " + tag + "\""))
            {
                CommInterface = CommInterfaceEnum.Aldaza;
                try
                {
                    NfcCommManager.OpenPortName = "COM8";
                    var written = service.WriteToMotorNfc(program.UserMemory, null, m => m, program, null, null,
                        out _, out var writeCode, out _, out _, out _, true, false);
                    Assert.True(written, writeCode + "; " + string.Join(" | ", Interactivity.Messages));

                    var read = service.CreateUserMemory(null);
                    Assert.True(service.ReadFromMotorNfc(read, out _, false), string.Join(" | ", Interactivity.Messages));
                    return read;
                }
                finally
                {
                    CommInterface = CommInterfaceEnum.Serial;
                }
            }
        }

        /// <summary>The Aldaza panel over this harness's services, with a connected motor of its own (it re-queries its commands on the WPF dispatcher when that motor changes).</summary>
        public ConnectedAldazaDeviceViewModel AldazaPanel() => new ConnectedAldazaDeviceViewModel(Resolve<IAppLogger>(), NfcCommManager, null, Interactivity,
            Resolve<ICommunicationService>(), new SharedVariablesService(), Settings, null);

        /// <summary>
        /// Reads the motor from the Aldaza panel, its tag (Aldaza stand-in on COM8) holding <paramref name="see"/> and a
        /// footer naming <paramref name="productType"/>: the panel's ReadFromMotorCommand has the motor identified
        /// (MotorIdentityService, which the service builds) and publishes ReadFromMotorEvent; the handler here reads as the
        /// family module's OnReadFromMotor does with an NFC reader chosen (the module holds WPF views). Null: no read asked.
        /// </summary>
        public UserMemory ReadFromTheAldazaPanel(IMotorProgramService service, byte[] see, byte productType)
        {
            var tag = see.Concat(new byte[2048]).Take(2048).ToArray();
            tag[2034] = productType;
            tag[2044] = 0x3B;
            tag[2045] = 0xE7;
            var file = Path.Combine(ApplicationFolder, "panel.bin");
            File.WriteAllBytes(file, tag);
            UserMemory read = null;
            var asked = new ManualResetEventSlim();
            Action<ReadFromMotorEventArgs> module = args =>
            {
                args.Handled = true;
                var memory = service.CreateUserMemory(null);
                if (args.MotorTypeId == productType && service.ReadFromMotorNfc(memory, out _, false))
                    read = memory;
                asked.Set();
            };
            var communication = Resolve<ICommunicationService>();
            communication.SubscribeToEvent<ReadFromMotorEvent, ReadFromMotorEventArgs>(module, true);
            using (new DeviceStandIns("--no-box --timeout 120 --aldaza-args \"--tag-image " + file + "\""))
            {
                CommInterface = CommInterfaceEnum.Aldaza;
                try
                {
                    var panel = AldazaPanel();
                    panel.SelectedPort = "COM8";
                    panel.ReadFromMotorCommand.Execute();
                    asked.Wait(TimeSpan.FromSeconds(60));
                    return read;
                }
                finally
                {
                    CommInterface = CommInterfaceEnum.Serial;
                    communication.UnsubscribeFrom<ReadFromMotorEvent, ReadFromMotorEventArgs>(module);
                }
            }
        }

        public string FileOf(string applicationName) => Path.Combine(ApplicationFolder, applicationName + ".MELVAVEL_Application");

        /// <summary>
        /// A new program saved as the editor's Save runs (its configuration view model's Save, then
        /// MotorProgramViewModel.OnSave's service calls: the application, then the program) and
        /// opened again as MotorProgramModuleBase.OpenExistingMotorProgramConfigurationView opens it
        /// (read back, Validate, InitializeUserMemory).
        /// </summary>
        public T SaveAndReopen<T>(IMotorProgramService service, ConfigurationViewModelBase editor, int productType) where T : ProgramConfigurationModel
        {
            editor.Save.Execute(null);
            editor.Model.Name = "Blower";
            Assert.True(service.SaveApplication(new ApplicationDataModel(new MotorType { TypeIdentifier = productType }) { Name = "Furnace" }));
            Assert.True(service.AddProgramData(editor.Model, "Furnace"));
            Assert.True(service.GetProgramWithApplicationData<ApplicationDataModel, T>(FileOf("Furnace"), "Blower", out _, out var saved));
            Assert.True(saved.Validate());
            saved.InitializeUserMemory();
            return saved;
        }

        public void Dispose()
        {
            CommManager.CloseCommunication(false);
            if (_previousLocator != null)
            {
                var previous = _previousLocator;
                ServiceLocator.SetLocatorProvider(() => previous);
            }
        }
    }
}
