/*
 * Builds the motor program service the way the program does: the Bootstrapper's singletons
 * (logger, communication service over the event aggregator, checksum, shared variables, settings,
 * serial log, comm manager, programming log stub) in a Unity container behind the service locator,
 * then the application list module's registrations (program and application repositories, motor
 * type repository and IMotorProgramService -> MotorProgramService<UserMemory, SecondaryUserMemory>).
 * The start (user data folders redirected, the Bootstrapper's singletons) and the licence provider
 * and interactivity doubles are the shared ones (tests/Shared). Each test gets its own application folder.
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
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Unity;
using Tests.Shared;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Core.Tests
{
    internal sealed class CoreHarness
    {
        public const string Customer = TestLicense.Customer;
        public const int MotorTypeId = (int)ProductTypes.Helm;

        private static string _home;
        private static IUnityContainer _container;
        private static ApplicationSettingsService _settings;

        public readonly TestLicense License;
        public readonly TestInteractivity Interactivity = new TestInteractivity();
        public readonly string ApplicationFolder;

        public CoreHarness(bool internalUse = false)
        {
            License = new TestLicense(internalUse);
            if (_container == null)
            {
                _home = TestFolders.NewHome("Core.Tests");

                // Static helpers (the repositories' Helper among them) keep what they resolve
                // first, so the container is built once per test run.
                _settings = new ApplicationSettingsService();
                _container = TestContainer.Bootstrap(_settings);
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
            ApplicationFolder = Directory.CreateDirectory(Path.Combine(_home, "Applications-" + Guid.NewGuid().ToString("N"))).FullName;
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
