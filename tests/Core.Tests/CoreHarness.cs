/*
 * Builds the motor program service the way the program does: the Bootstrapper's singletons
 * (logger, communication service over the event aggregator, checksum, shared variables, settings,
 * serial log, comm manager, programming log stub) in a Unity container behind the service locator,
 * then the application list module's registrations (program and application repositories, motor
 * type repository and IMotorProgramService -> MotorProgramService<UserMemory, SecondaryUserMemory>).
 * The licence provider and the interactivity service are the tests' doubles. Each test gets its own
 * application folder; user data folders are redirected to a temporary folder first.
 */
using System;
using System.IO;
using System.Linq;
using DorsaTra.Common;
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
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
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
using Prism.Events;
using Prism.Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Core.Tests
{
    internal sealed class CoreHarness
    {
        public const string Customer = "Acme Fans";
        public const int MotorTypeId = (int)ProductTypes.Helm;

        private static readonly string Home = Path.Combine(Path.GetTempPath(), "Core.Tests-" + Guid.NewGuid().ToString("N"));
        private static IUnityContainer _container;
        private static ApplicationSettingsService _settings;

        public readonly TestLicenseProvider License;
        public readonly HeadlessInteractivity Interactivity = new HeadlessInteractivity();
        public readonly string ApplicationFolder;

        public CoreHarness(bool internalUse = false)
        {
            License = new TestLicenseProvider(Customer, internalUse);
            if (_container == null)
            {
                Directory.CreateDirectory(Home);
                Environment.SetEnvironmentVariable("HOME", Home);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Home, ".local", "share"));
                Environment.SetEnvironmentVariable("LOCALAPPDATA", Path.Combine(Home, "AppData", "Local"));
                Environment.SetEnvironmentVariable("APPDATA", Path.Combine(Home, "AppData", "Roaming"));
                Environment.SetEnvironmentVariable("DORSATRA_DOCUMENTS", Path.Combine(Home, "documents"));

                // Static helpers (the repositories' Helper among them) keep what they resolve
                // first, so the container is built once per test run.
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

                // What a motor module registers when the licence supports its type (MotorTypeRegisteredEvent).
                _container.Resolve<ISharedVariablesService>().RegisteredMotors.Add(new MotorType { TypeIdentifier = MotorTypeId, Title = "Helm" });
            }

            _container.RegisterInstance<ILicenseProvider>(License);
            _container.RegisterInstance<IInteractivityService>(Interactivity);

            // The settings keep a folder only while it exists (as one picked in the settings view).
            ApplicationFolder = Directory.CreateDirectory(Path.Combine(Home, "Applications-" + Guid.NewGuid().ToString("N"))).FullName;
            _settings.FilePaths.ApplicationPath = ApplicationFolder;
            Service = _container.Resolve<IMotorProgramService>();
        }

        public IMotorProgramService Service { get; }

        public ICommunicationService CommunicationService => _container.Resolve<ICommunicationService>();

        public IMotorTypesService MotorTypes => _container.Resolve<IMotorTypesService>();

        public MotorType RegisteredMotor => SharedVariables.RegisteredMotors.Single(m => m.TypeIdentifier == MotorTypeId);

        public ISharedVariablesService SharedVariables => _container.Resolve<ISharedVariablesService>();

        public string FileOf(string applicationName) => Path.Combine(ApplicationFolder, applicationName + ".MELVAVEL_Application");

        /// <summary>A new application as the new-application view model fills it.</summary>
        public static ApplicationDataModel NewApplication(string name, string customer = Customer)
        {
            return new ApplicationDataModel
            {
                Name = name,
                Customer = customer,
                Notes = "notes of " + name,
                MotorProductType = MotorTypeId,
                ProgramConfigurations = new System.Collections.Generic.List<ProgramConfigurationModel>()
            };
        }

        /// <summary>A new program as the configuration view model's model starts (Initialize), named.</summary>
        public static ProgramConfigurationModel NewProgram(string name, string notes)
        {
            var program = new ProgramConfigurationModel();
            program.Initialize();
            program.Name = name;
            program.Notes = notes;
            program.PartNumber = "4711";
            return program;
        }
    }
}
