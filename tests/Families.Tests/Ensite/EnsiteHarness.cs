/*
 * Builds the Ensite family's services the way the program does: the Bootstrapper's singletons
 * (logger, communication service over the event aggregator, checksum, shared variables, settings,
 * serial log, comm manager, programming log stub) in a Unity container behind the service locator,
 * then what MotorProgramModuleBase.DependenciesSetup and the Ensite modules register (the family's
 * program services behind their interfaces, the Ensite configuration logic over its metadata
 * repository by the product name). The licence provider is the tests' double. The maps and
 * metadata are the shipped files beside the test assembly. The previous service locator is put
 * back on Dispose, since other families' harnesses keep their own.
 */
using System;
using System.IO;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Common;
using DorsaTra.Motors.Ensite.BusinessLogic;
using DorsaTra.Motors.Ensite.DataAccess;
using DorsaTra.Motors.Ensite.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir.BusinessLogic;
using DorsaTra.Motors.EnsiteAir.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.EnsiteAir.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir460.BusinessLogic;
using DorsaTra.Motors.EnsiteAir460.DataAccess;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;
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

namespace Families.Tests.Ensite
{
    internal sealed class EnsiteHarness : IDisposable
    {
        private static readonly string Home = Path.Combine(Path.GetTempPath(), "Families.Tests.Ensite-" + Guid.NewGuid().ToString("N"));
        private static IUnityContainer _container;
        private readonly IServiceLocator _previousLocator;

        public readonly EnsiteInteractivity Interactivity = new EnsiteInteractivity();
        public readonly string Folder;

        public EnsiteHarness(ILicenseProvider license)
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
                _container.RegisterType(typeof(IMetadataRepository), typeof(MetadataRepositoryBase));
                _container.RegisterType(typeof(IConfigurationBusinessLogic), typeof(ConfigurationBusinessLogicBase));

                // The family's program services behind their interfaces, as the Ensite and EnsiteAir modules register them.
                _container.RegisterType<IEnsiteMotorProgramService, EnsiteMotorProgramService<UserMemoryEnsite, SecondaryUserMemoryEnsite>>();
                _container.RegisterType<IEnsiteAirMotorProgramService, EnsiteAirMotorProgramService<UserMemoryEnsiteAir, SecondaryUserMemoryEnsite>>();
                _container.RegisterType<IMetadataRepository, EnsiteMetadataRepository>(ProductTypes.Ensite.ToString());
                // ... and as the EnsiteAir460 module registers its service and configuration logic.
                _container.RegisterType<IEnsiteAir460MotorProgramService, EnsiteAir460MotorProgramService<UserMemoryEnsiteAir460, SecondaryUserMemoryEnsiteAir460>>();
                _container.RegisterType<IMetadataRepository, EnsiteAir460MetadataRepository>(ProductTypes.EnsiteAir460.ToString());
            }

            _container.RegisterInstance<ILicenseProvider>(license);
            _container.RegisterInstance<IInteractivityService>(Interactivity);
            _container.RegisterType<IConfigurationBusinessLogic, EnsiteConfigurationBusinessLogic>(ProductTypes.Ensite.ToString(),
                new InjectionConstructor(new ResolvedParameter<EnsiteMetadataRepository>("repository"), license, _container.Resolve<IAppLogger>()));
            _container.RegisterType<IConfigurationBusinessLogic, ConfigurationBusinessLogicBase>(ProductTypes.EnsiteAir460.ToString(),
                new InjectionConstructor(new ResolvedParameter<EnsiteAir460MetadataRepository>("repository"), license, _container.Resolve<IAppLogger>()));
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(_container));
            Folder = Directory.CreateDirectory(Path.Combine(Home, Guid.NewGuid().ToString("N"))).FullName;
        }

        public IEnsiteMotorProgramService EnsiteService => _container.Resolve<IEnsiteMotorProgramService>();

        public IConfigurationBusinessLogic ConfigurationLogic => _container.Resolve<IConfigurationBusinessLogic>(ProductTypes.Ensite.ToString());

        public IEnsiteAir460MotorProgramService EnsiteAir460Service => _container.Resolve<IEnsiteAir460MotorProgramService>();

        public IConfigurationBusinessLogic EnsiteAir460ConfigurationLogic => _container.Resolve<IConfigurationBusinessLogic>(ProductTypes.EnsiteAir460.ToString());

        public IEnsiteAirMotorProgramService EnsiteAirService => _container.Resolve<IEnsiteAirMotorProgramService>();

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
