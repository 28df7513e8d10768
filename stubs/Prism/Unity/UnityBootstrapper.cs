// Stands in for Prism 6 (Prism.Unity.UnityBootstrapper): runs the start-up in Prism's order on a Unity
// container: CreateLogger, CreateModuleCatalog + ConfigureModuleCatalog, CreateContainer +
// ConfigureContainer, ConfigureServiceLocator, ConfigureRegionAdapterMappings,
// ConfigureDefaultRegionBehaviors, CreateShell, (region manager on the shell) InitializeShell,
// InitializeModules.
using System;
using System.Collections.Generic;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Logging;
using Prism.Modularity;
using Prism.Regions;

namespace Prism.Unity
{
    public abstract class UnityBootstrapper : Bootstrapper
    {
        private bool _useDefaultConfiguration = true;

        public IUnityContainer Container { get; protected set; }

        public override void Run(bool runWithDefaultConfiguration)
        {
            _useDefaultConfiguration = runWithDefaultConfiguration;

            Logger = CreateLogger();
            if (Logger == null) throw new InvalidOperationException("CreateLogger returned no logger.");
            Logger.Log("Logger was created successfully.", Category.Debug, Priority.Low);

            ModuleCatalog = CreateModuleCatalog();
            if (ModuleCatalog == null) throw new InvalidOperationException("CreateModuleCatalog returned no module catalog.");
            ConfigureModuleCatalog();

            Container = CreateContainer();
            if (Container == null) throw new InvalidOperationException("CreateContainer returned no container.");
            ConfigureContainer();
            ConfigureServiceLocator();

            // Prism's Run also calls ConfigureViewModelLocator and RegisterFrameworkExceptionTypes
            // in this stretch, but this stub calls neither.
            ConfigureRegionAdapterMappings();
            ConfigureDefaultRegionBehaviors();

            Logger.Log("Creating the shell.", Category.Debug, Priority.Low);
            Shell = CreateShell();
            if (Shell != null)
            {
                RegionManager.SetRegionManager(Shell, Container.Resolve<IRegionManager>());
                // Prism calls RegionManager.UpdateRegions between setting the shell's region
                // manager and InitializeShell, but this stub does not.
                InitializeShell();
            }

            if (Container.IsRegistered<IModuleManager>())
            {
                Logger.Log("Initializing modules.", Category.Debug, Priority.Low);
                InitializeModules();
            }

            Logger.Log("Bootstrapper sequence completed.", Category.Debug, Priority.Low);
        }

        protected virtual IUnityContainer CreateContainer() => new UnityContainer();

        /// <summary>Registers the logger, the module catalog and (by default) Prism's services, all as singletons.</summary>
        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance<ILoggerFacade>(Logger);
            Container.RegisterInstance(ModuleCatalog);

            if (!_useDefaultConfiguration) return;

            // Prism's default registrations also cover its region navigation types (navigation
            // service, journal, journal entry, content loader), but none of them are registered
            // here.
            RegisterTypeIfMissing(typeof(IServiceLocator), typeof(UnityServiceLocatorAdapter), true);
            RegisterTypeIfMissing(typeof(IModuleInitializer), typeof(ModuleInitializer), true);
            RegisterTypeIfMissing(typeof(IModuleManager), typeof(ModuleManager), true);
            RegisterTypeIfMissing(typeof(RegionAdapterMappings), typeof(RegionAdapterMappings), true);
            RegisterTypeIfMissing(typeof(IRegionManager), typeof(RegionManager), true);
            RegisterTypeIfMissing(typeof(IEventAggregator), typeof(EventAggregator), true);
            RegisterTypeIfMissing(typeof(IRegionViewRegistry), typeof(RegionViewRegistry), true);
            RegisterTypeIfMissing(typeof(IRegionBehaviorFactory), typeof(RegionBehaviorFactory), true);
        }

        protected override void ConfigureServiceLocator()
        {
            ServiceLocator.SetLocatorProvider(() => Container.Resolve<IServiceLocator>());
        }

        /// <summary>Registers fromType to toType unless the container already has a registration for fromType.</summary>
        protected void RegisterTypeIfMissing(Type fromType, Type toType, bool registerAsSingleton)
        {
            if (fromType == null) throw new ArgumentNullException(nameof(fromType));
            if (toType == null) throw new ArgumentNullException(nameof(toType));
            if (Container.IsRegistered(fromType))
            {
                Logger.Log($"Type {fromType.Name} was already registered by the application; skipping.", Category.Debug, Priority.Low);
            }
            else if (registerAsSingleton)
            {
                Container.RegisterType(fromType, toType, new ContainerControlledLifetimeManager());
            }
            else
            {
                Container.RegisterType(fromType, toType);
            }
        }
    }

    /// <summary>The service locator over the Unity container.</summary>
    public class UnityServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly IUnityContainer _unityContainer;

        public UnityServiceLocatorAdapter(IUnityContainer unityContainer)
        {
            _unityContainer = unityContainer;
        }

        protected override object DoGetInstance(Type serviceType, string key) => _unityContainer.Resolve(serviceType, key);

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => _unityContainer.ResolveAll(serviceType);
    }
}
