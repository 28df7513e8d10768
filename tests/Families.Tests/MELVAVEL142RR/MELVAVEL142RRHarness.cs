/*
 * Builds the MELVAVEL142RR family's services the way the program does: the Bootstrapper's
 * singletons (logger, communication service over the event aggregator, checksum, shared variables,
 * settings, serial log, comm manager, programming log stub) in a Unity container behind the service
 * locator, then what MotorProgramModuleBase.DependenciesSetup and MELVAVEL142RRProgramModule
 * .DependenciesSetup register (the 142RR program service behind I142RRMotorProgramService, the
 * 142RR configuration logic over its metadata repository by the product type's name). The licence
 * provider and interactivity service are the Ensite tests' doubles. The maps and metadata are the
 * shipped files beside the test assembly. The previous service locator is put back on Dispose.
 */
using System;
using System.IO;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Motors._142RR;
using DorsaTra.Motors._142RR.BusinessLogic;
using DorsaTra.Motors._142RR.Infrastructure.Business_logic;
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
using Families.Tests.Ensite;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog.DataAccess;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Unity;

namespace Families.Tests.MELVAVEL142RR
{
    internal sealed class MELVAVEL142RRHarness : IDisposable
    {
        /// <summary>The name the module registers the family's services under.</summary>
        public static readonly string ProductTypeName = ((ProductTypes)42).ToString();

        private static readonly string Home = Path.Combine(Path.GetTempPath(), "Families.Tests.142RR-" + Guid.NewGuid().ToString("N"));
        private static IUnityContainer _container;
        private readonly IServiceLocator _previousLocator;

        public readonly EnsiteInteractivity Interactivity = new EnsiteInteractivity();
        public readonly string Folder;

        public MELVAVEL142RRHarness(ILicenseProvider license)
        {
            try { _previousLocator = ServiceLocator.Current; } catch (Exception) { _previousLocator = null; }

            if (_container == null)
            {
                Directory.CreateDirectory(Home);
                Environment.SetEnvironmentVariable("DORSATRA_DOCUMENTS", Path.Combine(Home, "documents"));

                _container = new UnityContainer();
                _container.RegisterInstance<IUnityContainer>(_container);
                _container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
                _container.RegisterType<IAppLogger, AppLogger>(new ContainerControlledLifetimeManager());
                _container.RegisterType<ICommunicationService, CommunicationService>(new ContainerControlledLifetimeManager());
                _container.RegisterType<IIntegrityVerification, FletcherChecksum>(new ContainerControlledLifetimeManager());
                _container.RegisterType<ISharedVariablesService, SharedVariablesService>(new ContainerControlledLifetimeManager());
                _container.RegisterInstance<IApplicationSettingsServiceBase>(new ApplicationSettingsService());
                _container.RegisterType<ISerialLogService, SerialLogService>(new ContainerControlledLifetimeManager());
                _container.RegisterType<ICommManager, CommManager>(new ContainerControlledLifetimeManager());
                _container.RegisterType<IProgrammingLog, ProgrammingLogStub>(new ContainerControlledLifetimeManager());

                // MotorProgramModuleBase.DependenciesSetup
                _container.RegisterType(typeof(IProgramRepository), typeof(ProgramRepository));
                _container.RegisterType(typeof(IApplicationRepository), typeof(ApplicationRepository));

                // MELVAVEL142RRProgramModule.DependenciesSetup
                _container.RegisterType(typeof(I142RRMotorProgramService), typeof(MELVAVEL142RRMotorProgramService));
                _container.RegisterType(typeof(IMotorProgramService), typeof(MELVAVEL142RRMotorProgramService), ProductTypeName);
                _container.RegisterType<IMetadataRepository, MELVAVEL142RRMetadataRepository>(ProductTypeName);
            }

            _container.RegisterInstance<ILicenseProvider>(license);
            _container.RegisterInstance<IInteractivityService>(Interactivity);
            _container.RegisterType<IConfigurationBusinessLogic, MELVAVEL142RRConfigurationBusinessLogic>(ProductTypeName, new InjectionConstructor(
                new ResolvedParameter<MELVAVEL142RRMetadataRepository>("repository"), license, _container.Resolve<IAppLogger>()));
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(_container));
            Folder = Directory.CreateDirectory(Path.Combine(Home, Guid.NewGuid().ToString("N"))).FullName;
        }

        public MELVAVEL142RRMotorProgramService Service => (MELVAVEL142RRMotorProgramService)_container.Resolve<I142RRMotorProgramService>();

        public IConfigurationBusinessLogic ConfigurationLogic => _container.Resolve<IConfigurationBusinessLogic>(ProductTypeName);

        public ICommManager CommManager => _container.Resolve<ICommManager>();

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
