/*
 * Builds the Outdoor460 family the way the program does: the Bootstrapper's singletons (logger,
 * communication service over the event aggregator, checksum, shared variables, settings, serial
 * log, comm manager, programming log stub) in a Unity container behind the service locator, then
 * what Outdoor460MotorProgramModule.DependenciesSetup registers (IOutdoor460MotorProgramService ->
 * Outdoor460MotorProgramService<UserMemoryOutdoor460, SecondaryUserMemoryOutdoor460>, the
 * Outdoor460 configuration logic over Outdoor460MetadataRepository by the product name). The
 * licence provider and the interactivity service are the Ensite tests' doubles. The memory maps,
 * speed-tap table and metadata are the shipped files the referenced parts copy beside the tests.
 */
using System;
using System.IO;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Motors.Outdoor460.BusinessLogic;
using DorsaTra.Motors.Outdoor460.DataAccess;
using DorsaTra.Motors.Outdoor460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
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

namespace Families.Tests.Outdoor460
{
    internal sealed class Outdoor460Harness
    {
        private static readonly string Home = Path.Combine(Path.GetTempPath(), "Families.Tests.Outdoor460-" + Guid.NewGuid().ToString("N"));
        private static IUnityContainer _container;

        public readonly EnsiteInteractivity Interactivity = new EnsiteInteractivity();
        public readonly string Folder;

        public Outdoor460Harness(ILicenseProvider license)
        {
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

                // MotorProgramModuleBase.DependenciesSetup, then Outdoor460MotorProgramModule.DependenciesSetup.
                _container.RegisterType(typeof(IProgramRepository), typeof(ProgramRepository));
                _container.RegisterType(typeof(IApplicationRepository), typeof(ApplicationRepository));
                _container.RegisterType(typeof(IMetadataRepository), typeof(MetadataRepositoryBase));
                _container.RegisterType(typeof(IConfigurationBusinessLogic), typeof(ConfigurationBusinessLogicBase));
                _container.RegisterType<IOutdoor460MotorProgramService, Outdoor460MotorProgramService<UserMemoryOutdoor460, SecondaryUserMemoryOutdoor460>>();
                _container.RegisterType<IMetadataRepository, Outdoor460MetadataRepository>(ProductTypes.Outdoor.ToString());
            }

            _container.RegisterInstance<ILicenseProvider>(license);
            _container.RegisterInstance<IInteractivityService>(Interactivity);
            _container.RegisterType<IConfigurationBusinessLogic, Outdoor460ConfigurationBusinessLogic>(ProductTypes.Outdoor.ToString(),
                new InjectionConstructor(new ResolvedParameter<Outdoor460MetadataRepository>("repository"), license, _container.Resolve<IAppLogger>()));
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(_container));
            Folder = Directory.CreateDirectory(Path.Combine(Home, Guid.NewGuid().ToString("N"))).FullName;
        }

        public IOutdoor460MotorProgramService Service => _container.Resolve<IOutdoor460MotorProgramService>();

        public IConfigurationBusinessLogic ConfigurationLogic => _container.Resolve<IConfigurationBusinessLogic>(ProductTypes.Outdoor.ToString());

        public ICommManager CommManager => _container.Resolve<ICommManager>();

        /// <summary>The container the families built on Outdoor460 (MELVAVEL142RII460) add their module's registrations to.</summary>
        public IUnityContainer Container => _container;
    }
}
