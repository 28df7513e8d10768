/*
 * Builds the EonC family the way the program does: the Bootstrapper's singletons (logger,
 * communication service over the event aggregator, checksum, shared variables, settings, serial log,
 * comm manager, programming log stub, NFC comm manager) in a Unity container behind the service
 * locator, then the registrations of EonCProgramModule.DependenciesSetup that need no view (IEonCMotorProgramService,
 * IMotorProgramService and the configuration logic over the EonC metadata repository, by the product
 * type's name). The licence provider and the interactivity service are the tests' doubles. The
 * memory-map definitions and the metadata are the files the EonC parts ship (046, 048, 113 data/).
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonC;
using DorsaTra.Motors.EonC.BusinessLogic;
using DorsaTra.Motors.EonC.Infrastructure.Business_logic;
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
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Nfc.Base;
using MELVAVEL.Shared.Communication.Nfc.Base.Implemenation;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog.DataAccess;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Unity;
using Constants = DorsaTra.Motors.EonC.Infrastructure.Constants;

namespace Families.Tests.EonC
{
    internal sealed class EonCHarness
    {
        public const string Customer = "Acme Fans";
        public static readonly string ProductTypeName = Constants.MotorTypeIdentifier.ToString();

        private static readonly string Home = Path.Combine(Path.GetTempPath(), "Families.Tests.EonC-" + Guid.NewGuid().ToString("N"));
        private static IUnityContainer _container;
        private static ApplicationSettingsService _settings;

        public readonly EonPlus.EonPlusLicense License = new EonPlus.EonPlusLicense(Customer, product: ProductTypes.EonC);
        public readonly EonPlus.EonPlusInteractivity Interactivity = new EonPlus.EonPlusInteractivity();
        public readonly string ApplicationFolder;

        public EonCHarness()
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
                // No background tag-proximity probing between the tests (a user setting).
                _settings.MiscellaneousSettings.NotifyOfNfcDeviceProximity = false;
                _container.RegisterType<INfcCommManager, NfcCommManager>(new ContainerControlledLifetimeManager());

                // MotorProgramModuleBase.DependenciesSetup, then EonCProgramModule.DependenciesSetup.
                _container.RegisterType(typeof(IProgramRepository), typeof(ProgramRepository));
                _container.RegisterType(typeof(IApplicationRepository), typeof(ApplicationRepository));
                _container.RegisterType<IEonCMotorProgramService, EonCMotorProgramService>();
                _container.RegisterType<IMotorProgramService, EonCMotorProgramService>(ProductTypeName);
                _container.RegisterType<IMetadataRepository, EonCMetadataRepository>(ProductTypeName);
                _container.RegisterType<IConfigurationBusinessLogic, EonCConfigurationBusinessLogic>(ProductTypeName, new InjectionConstructor(
                    new ResolvedParameter<EonCMetadataRepository>("repository"), new ResolvedParameter<ILicenseProvider>(), new ResolvedParameter<IAppLogger>()));

                // What the module's base publishes when the licence supports the type (MotorTypeRegisteredEvent).
                _container.Resolve<ISharedVariablesService>().RegisteredMotors.Add(new MotorType { TypeIdentifier = (int)Constants.MotorTypeIdentifier, Title = "EONc" });
            }

            // The service locator is process-wide and other families' harnesses set theirs too.
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(_container));
            _container.RegisterInstance<ILicenseProvider>(License);
            _container.RegisterInstance<IInteractivityService>(Interactivity);

            ApplicationFolder = Directory.CreateDirectory(Path.Combine(Home, "Applications-" + Guid.NewGuid().ToString("N"))).FullName;
            _settings.FilePaths.ApplicationPath = ApplicationFolder;
        }

        public IEonCMotorProgramService Service => _container.Resolve<IEonCMotorProgramService>();

        public IConfigurationBusinessLogic ConfigurationLogic => _container.Resolve<IConfigurationBusinessLogic>(ProductTypeName);

        public ICommManager CommManager => _container.Resolve<ICommManager>();

        public INfcCommManager NfcCommManager => _container.Resolve<INfcCommManager>();

        /// <summary>The settings' comm interface (Serial, Aldaza, Feig) the service and the NFC comm manager follow.</summary>
        public CommInterfaceEnum CommInterface
        {
            get => _settings.CommInterface.SelectedCommInterfaceType;
            set => _settings.CommInterface.SelectedCommInterfaceType = value;
        }
    }
}
