/*
 * The services the Bootstrapper registers (logger, communication service over the event aggregator,
 * checksum, shared variables, settings, serial log, comm manager, programming log stub) in a Unity
 * container behind the service locator, plus the application list module's registrations and the
 * module itself, as the motor program editor and the application list find them. The licence provider is a double
 * (TestLicenseProvider); dialogs and navigation are mocks. Each harness gets its own application
 * folder; user data folders are redirected to a temporary folder first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorsaTra.Common;
using DorsaTra.Modules.ApplicationList;
using DorsaTra.Modules.ApplicationList.BusinessLogic;
using DorsaTra.Modules.ApplicationList.DataAccess;
using DorsaTra.Modules.ApplicationList.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.ApplicationList.Infrastructure.Interfaces.DataAccess;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Implementation;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.IntegrityVerification.Implementation;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog.DataAccess;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Moq;
using Prism.Events;
using Prism.Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Screens.Tests
{
    internal sealed class ScreensHarness
    {
        public const string Customer = "Acme Fans";
        public const int MotorTypeId = (int)ProductTypes.Helm;

        private static readonly string Home = Path.Combine(Path.GetTempPath(), "Screens.Tests-" + Guid.NewGuid().ToString("N"));
        private static IUnityContainer _container;
        private static ApplicationSettingsService _settings;
        private static MotorType _motorType;

        public readonly TestLicenseProvider License = new TestLicenseProvider(Customer);
        public readonly Mock<IInteractivityService> Interactivity = new Mock<IInteractivityService>();
        public readonly string ApplicationFolder;

        public ScreensHarness()
        {
            if (_container == null)
            {
                Directory.CreateDirectory(Home);
                Environment.SetEnvironmentVariable("HOME", Home);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Home, ".local", "share"));
                Environment.SetEnvironmentVariable("LOCALAPPDATA", Path.Combine(Home, "AppData", "Local"));
                Environment.SetEnvironmentVariable("APPDATA", Path.Combine(Home, "AppData", "Roaming"));
                Environment.SetEnvironmentVariable("DORSATRA_DOCUMENTS", Path.Combine(Home, "documents"));

                // Static helpers keep what they resolve first, so the container is built once per run.
                _settings = new ApplicationSettingsService();
                _container = new UnityContainer();
                _container.RegisterInstance<IUnityContainer>(_container);
                _container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
                _container.RegisterType<IAppLogger, AppLogger>(new ContainerControlledLifetimeManager());
                _container.RegisterType<ICommunicationService, CommunicationService>(new ContainerControlledLifetimeManager());
                _container.RegisterType<IIntegrityVerification, FletcherChecksum>(new ContainerControlledLifetimeManager());
                _container.RegisterType<ISharedVariablesService, SharedVariablesService>(new ContainerControlledLifetimeManager());
                _container.RegisterInstance<IApplicationSettingsServiceBase>(_settings);
                _container.RegisterType<ISerialLogService, SerialLogService>(new ContainerControlledLifetimeManager());
                _container.RegisterType<ICommManager, CommManager>(new ContainerControlledLifetimeManager());
                _container.RegisterType<IProgrammingLog, ProgrammingLogStub>(new ContainerControlledLifetimeManager());
                ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(_container));

                // ApplicationListModule.DependanciesSetup
                _container.RegisterType<IMotorTypesService, MotorTypesService>(new PerThreadLifetimeManager());
                _container.RegisterType<IMotorTypeRepository, MotorTypeRepository>(new PerThreadLifetimeManager());
                _container.RegisterType<IProgramRepository, ProgramRepository>(new PerThreadLifetimeManager());
                _container.RegisterType<IApplicationRepository, ApplicationRepository>(new PerThreadLifetimeManager());
                _container.RegisterType(typeof(IMotorProgramService), typeof(MotorProgramService<UserMemory, SecondaryUserMemory>));

                // The application list module, constructed as the module catalog constructs it; it
                // follows saved programs from then on.
                ApplicationList = new ApplicationListModule(new Mock<INavigationService>().Object, CommunicationService,
                    SharedVariables, new ModuleTracker(_container.Resolve<IAppLogger>()), _container.Resolve<IAppLogger>());

                // What a motor module registers when the licence supports its type (MotorTypeRegisteredEvent).
                _motorType = new MotorType { TypeIdentifier = MotorTypeId, Title = "Helm" };
                SharedVariables.RegisteredMotors.Add(_motorType);
            }

            _container.RegisterInstance<ILicenseProvider>(License);
            _container.RegisterInstance<IInteractivityService>(Interactivity.Object);

            ApplicationFolder = Directory.CreateDirectory(Path.Combine(Home, "Applications-" + Guid.NewGuid().ToString("N"))).FullName;
            _settings.FilePaths.ApplicationPath = ApplicationFolder;
            Service = _container.Resolve<IMotorProgramService>();
        }

        public static ApplicationListModule ApplicationList { get; private set; }

        public IUnityContainer Container => _container;

        public IMotorProgramService Service { get; }

        public MotorType Motor => _motorType;

        public ICommunicationService CommunicationService => _container.Resolve<ICommunicationService>();

        public ISharedVariablesService SharedVariables => _container.Resolve<ISharedVariablesService>();

        public string FileOf(string applicationName) => Path.Combine(ApplicationFolder, applicationName + ".MELVAVEL_Application");
    }

    /// <summary>The licence the tests run behind: no licence file, the customer the test names.</summary>
    internal sealed class TestLicenseProvider : ILicenseProvider
    {
        public TestLicenseProvider(string customerName)
        {
            CustomerName = customerName;
        }

        public LicenseState LicenseStatus => default(LicenseState);
        public string FullFilename => string.Empty;
        public IReadOnlyCollection<ProductTypes> SupportedProducts => new List<ProductTypes>();
        public bool IsInternalUse => false;
        public string CustomerID => "TST";
        public string CustomerName { get; }
        public string RAM_EMail => string.Empty;
        public IList<string> RelatedCustomerIDs { get; } = new List<string>();
        public IList<string> AlternativeCustomerNames { get; } = new List<string>();
        public DateTime NDA_Agreement_Signed_On => DateTime.MinValue;
        public string NDA_Agreement_Signed_By => string.Empty;
        public int NDA_Agreement_Duration_In_Years => 0;
        public int Year_NDA_Agreement_Expires => 0;
        public bool IsAppAndProgramFunctionsSupported(ProductTypes productType) => true;
        public bool IsDistributorProgrammingSupported(ProductTypes productType) => true;
        public bool IsDSIControllerSupported(ProductTypes productTypes) => true;
        public bool IsVariableSpeedSupported(ProductTypes productType) => true;
        public bool IsPWMControllerSupported(ProductTypes productType) => true;
        public bool IsVirtualDevBoxSupported(ProductTypes productType) => true;
        public bool IsHighSpeedAllowed(ProductTypes productType) => true;
        public bool IsLowerSpeedSupported(ProductTypes productType) => true;
        public bool IsFiveSpeedModeSupported(ProductTypes productType) => true;
        public bool IsNineSpeedModeSupported(ProductTypes productType) => true;
        public bool IsExtendedOffDelaysAllowed(ProductTypes productType) => true;
        public bool IsOnDelaysAllowed(ProductTypes productType) => true;
        public bool IsExtendedOnDelaysAllowed(ProductTypes productType) => true;
        public bool IsFiveEightsHPSupported(ProductTypes productType) => true;
        public bool IsSpeedRegModeSupported(ProductTypes productType) => true;
        public bool Is0_10VSupported(ProductTypes productType) => true;
        public bool IsAutoswitchSupported(ProductTypes productType) => true;
        public bool IsCCFMSupported(ProductTypes productType) => true;
        public bool IsCCFM2Supported(ProductTypes productType) => true;
        public bool Is115VSupported(ProductTypes productType) => true;
    }
}
