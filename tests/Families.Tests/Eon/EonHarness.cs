/*
 * Builds the Eon / MELVAVEL142R / MELVAVEL30 families the way the program does: the Bootstrapper's singletons
 * (logger, communication service over the event aggregator, checksum, shared variables, settings,
 * serial log, comm manager, programming log stub) in a Unity container behind the service locator,
 * then what the family's module registers in DependenciesSetup/OnInitialization (EonMotorProgramModule:
 * IEonMotorProgramService and the default IMotorProgramService -> EonMotorProgramService<UserMemoryEon,
 * SecondaryUserMemoryEon>; MELVAVEL142RMotorProgramModule: I142RMotorProgramService). The licence provider and the interactivity service are the tests' doubles.
 * The memory-map definitions the families read beside the program are the ones the parts ship (068, 072, 051, ...).
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Eon.BusinessLogic;
using DorsaTra.Motors.Eon.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Eon.Infrastructure.Models.MotorMemory;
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
using Families.Tests.EonPlus;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog.DataAccess;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Unity;
using DorsaTra.Motors._142R.BusinessLogic;
using DorsaTra.Motors._142R.Infrastructure.Business_Logic;
using EonConstants = DorsaTra.Motors.Eon.Infrastructure.Constants;

namespace Families.Tests.Eon
{
    internal sealed class EonHarness
    {
        public const string Customer = "Acme Fans";

        private static readonly string Home = Path.Combine(Path.GetTempPath(), "Families.Tests.Eon-" + Guid.NewGuid().ToString("N"));
        private static IUnityContainer _container;
        private static ApplicationSettingsService _settings;

        public readonly EonPlusLicense License = new EonPlusLicense(Customer);
        public readonly EonPlusInteractivity Interactivity = new EonPlusInteractivity();
        public readonly string ApplicationFolder;

        public EonHarness()
        {
            if (_container == null)
            {
                Directory.CreateDirectory(Home);
                Environment.SetEnvironmentVariable("DORSATRA_DOCUMENTS", Path.Combine(Home, "documents"));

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

                // MotorProgramModuleBase.DependenciesSetup, EonMotorProgramModule.DependenciesSetup and OnInitialization.
                _container.RegisterType(typeof(IProgramRepository), typeof(ProgramRepository));
                _container.RegisterType(typeof(IApplicationRepository), typeof(ApplicationRepository));
                _container.RegisterType(typeof(IEonMotorProgramService), typeof(EonMotorProgramService<UserMemoryEon, SecondaryUserMemoryEon>));
                _container.RegisterType(typeof(IMotorProgramService), typeof(EonMotorProgramService<UserMemoryEon, SecondaryUserMemoryEon>));
                // MELVAVEL142RMotorProgramModule.DependenciesSetup.
                _container.RegisterType<I142RMotorProgramService, MELVAVEL142RMotorProgramService>();
            }

            // Other harnesses of this test assembly build containers of their own.
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(_container));
            License.Products.Add(ProductTypes.Eon2);
            _container.RegisterInstance<ILicenseProvider>(License);
            _container.RegisterInstance<IInteractivityService>(Interactivity);

            ApplicationFolder = Directory.CreateDirectory(Path.Combine(Home, "Applications-" + Guid.NewGuid().ToString("N"))).FullName;
            _settings.FilePaths.ApplicationPath = ApplicationFolder;
        }

        public IEonMotorProgramService Service => _container.Resolve<IEonMotorProgramService>();

        public I142RMotorProgramService Service142R => _container.Resolve<I142RMotorProgramService>();

        public ICommManager CommManager => _container.Resolve<ICommManager>();

        public T Resolve<T>() => _container.Resolve<T>();

        public string FileOf(string applicationName) => Path.Combine(ApplicationFolder, applicationName + ".MELVAVEL_Application");

        public static ApplicationDataModel NewApplication(string name) => new ApplicationDataModel
        {
            Name = name,
            Customer = Customer,
            MotorProductType = EonConstants.MOTOR_TYPE_IDENTIFIER,
            ProgramConfigurations = new List<ProgramConfigurationModel>()
        };
    }
}
