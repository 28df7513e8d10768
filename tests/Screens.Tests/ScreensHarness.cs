/*
 * The services the Bootstrapper registers (tests/Shared/TestContainer.cs, after user data folders are
 * redirected to a temporary folder) in a Unity container behind the service locator, plus the
 * application list module's registrations and the module itself, as the motor program editor and the
 * application list find them. The licence provider is the shared double (TestLicense); dialogs and
 * navigation are mocks. Each harness gets its own application folder.
 */
using System;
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
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Moq;
using Prism.Unity;
using Tests.Shared;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Screens.Tests
{
    internal sealed class ScreensHarness
    {
        public const string Customer = TestLicense.Customer;
        public const int MotorTypeId = (int)ProductTypes.Helm;

        private static string _home;
        private static IUnityContainer _container;
        private static ApplicationSettingsService _settings;
        private static MotorType _motorType;

        public readonly TestLicense License = new TestLicense();
        public readonly Mock<IInteractivityService> Interactivity = new Mock<IInteractivityService>();
        public readonly string ApplicationFolder;

        public ScreensHarness()
        {
            if (_container == null)
            {
                _home = TestFolders.NewHome("Screens.Tests");

                // Static helpers keep what they resolve first, so the container is built once per run.
                _settings = new ApplicationSettingsService();
                _container = TestContainer.Bootstrap(_settings);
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

            ApplicationFolder = Directory.CreateDirectory(Path.Combine(_home, "Applications-" + Guid.NewGuid().ToString("N"))).FullName;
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
}
