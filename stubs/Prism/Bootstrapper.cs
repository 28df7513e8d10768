// Stands in for Prism 6 (Prism.Bootstrapper): the start-up sequence of a Prism program, with the hooks a
// program's bootstrapper overrides; Prism.Unity.UnityBootstrapper runs them in order.
using System.Windows;
using Microsoft.Practices.ServiceLocation;
using Prism.Logging;
using Prism.Modularity;
using Prism.Regions;

namespace Prism
{
    public abstract class Bootstrapper
    {
        protected ILoggerFacade Logger { get; set; }

        protected IModuleCatalog ModuleCatalog { get; set; }

        protected DependencyObject Shell { get; set; }

        public void Run()
        {
            Run(true);
        }

        public abstract void Run(bool runWithDefaultConfiguration);

        protected virtual ILoggerFacade CreateLogger() => new TextLogger();

        protected virtual IModuleCatalog CreateModuleCatalog() => new ModuleCatalog();

        protected virtual void ConfigureModuleCatalog()
        {
        }

        protected abstract void ConfigureServiceLocator();

        /// <summary>Maps host control types to the region adapters that make their regions.</summary>
        protected virtual RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            RegionAdapterMappings regionAdapterMappings = ServiceLocator.Current.GetInstance<RegionAdapterMappings>();
            if (regionAdapterMappings != null)
            {
                regionAdapterMappings.RegisterMapping(typeof(System.Windows.Controls.ContentControl), ServiceLocator.Current.GetInstance<ContentControlRegionAdapter>());
                regionAdapterMappings.RegisterMapping(typeof(System.Windows.Controls.ItemsControl), ServiceLocator.Current.GetInstance<ItemsControlRegionAdapter>());
            }
            return regionAdapterMappings;
        }

        /// <summary>The behaviors every adapted region gets; none by default.</summary>
        protected virtual IRegionBehaviorFactory ConfigureDefaultRegionBehaviors()
        {
            return ServiceLocator.Current.GetInstance<IRegionBehaviorFactory>();
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        /// <summary>Builds and initializes the catalogued modules.</summary>
        protected virtual void InitializeModules()
        {
            IModuleManager manager = ServiceLocator.Current.GetInstance<IModuleManager>();
            manager.Run();
        }
    }
}
