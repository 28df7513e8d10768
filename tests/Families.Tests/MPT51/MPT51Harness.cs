/*
 * Builds the MPT51 family the way the program does: the Bootstrapper's singletons (logger,
 * communication service over the event aggregator, checksum, shared variables, settings, serial
 * log, comm manager, programming log stub, NFC comm manager) in a Unity container behind the service locator, then
 * what MPT51MotorProgramModule.DependenciesSetup registers (IMPT51MotorProgramService, the MPT51
 * cross-programming converter, the MPT51 configuration logic over MPT51MetadataRepository by the
 * product name). The map, speed-tap and metadata files are the shipped ones beside the tests.
 */
using System;
using System.IO;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Motors.MPT51.BusinessLogic;
using DorsaTra.Motors.MPT51.CrossProgramming;
using DorsaTra.Motors.MPT51.DataAccess;
using DorsaTra.Motors.MPT51.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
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
using MELVAVEL.Shared.Communication.Nfc.Base;
using MELVAVEL.Shared.Communication.Nfc.Base.Implemenation;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog.DataAccess;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Unity;

namespace Families.Tests.MPT51
{
    internal sealed class MPT51Harness
    {
        private static readonly string Home = Path.Combine(Path.GetTempPath(), "mpt51-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        private static readonly string ProductName = ProductTypes.MPT51.ToString();
        private static IUnityContainer _container;

        public readonly EnsiteInteractivity Interactivity = new EnsiteInteractivity();
        public readonly string Folder;

        public MPT51Harness(ILicenseProvider license)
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
                _container.RegisterType<INfcCommManager, NfcCommManager>(new ContainerControlledLifetimeManager());

                // MotorProgramModuleBase.DependenciesSetup, then MPT51MotorProgramModule.DependenciesSetup.
                _container.RegisterType(typeof(IProgramRepository), typeof(ProgramRepository));
                _container.RegisterType(typeof(IApplicationRepository), typeof(ApplicationRepository));
                _container.RegisterType(typeof(IMetadataRepository), typeof(MetadataRepositoryBase));
                _container.RegisterType(typeof(IConfigurationBusinessLogic), typeof(ConfigurationBusinessLogicBase));
                _container.RegisterType<IMPT51MotorProgramService, MPT51MotorProgramService<UserMemoryMPT51, SecondaryUserMemoryMPT51>>();
                _container.RegisterType<IMPT51CrossProgrammingConverter, MPT51CrossProgrammingConverter>();
                _container.RegisterType<IMetadataRepository, MPT51MetadataRepository>(ProductName);
            }

            _container.RegisterInstance<ILicenseProvider>(license);
            _container.RegisterInstance<IInteractivityService>(Interactivity);
            _container.RegisterType<IConfigurationBusinessLogic, MPT51ConfigurationBusinessLogic>(ProductName, new InjectionConstructor(
                new ResolvedParameter<MPT51MetadataRepository>(), license, _container.Resolve<IAppLogger>()));
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(_container));
            Folder = Directory.CreateDirectory(Path.Combine(Home, Guid.NewGuid().ToString("N").Substring(0, 8))).FullName;
        }

        public IMPT51MotorProgramService Service => _container.Resolve<IMPT51MotorProgramService>();

        public IMPT51CrossProgrammingConverter Converter => _container.Resolve<IMPT51CrossProgrammingConverter>();

        public IConfigurationBusinessLogic ConfigurationLogic => _container.Resolve<IConfigurationBusinessLogic>(ProductName);

        public ICommManager CommManager => _container.Resolve<ICommManager>();
    }
}
