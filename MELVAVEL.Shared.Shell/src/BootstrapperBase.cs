/*
 * Added (missing): the shared base of the program's bootstrapper, on Prism's Unity bootstrapper.
 * It holds the licence provider, logger and module initialization handler the program's
 * bootstrapper sets, maps the shell's region host controls to their adapters, subscribes the panel
 * and shutdown handlers, registers the panels before the modules, and after Prism has built the
 * modules runs the module initialization stages, shows the shell and announces it (BootstrapperCompletedEvent,
 * ShellLoadedEvent). After Shutdown no module is initialized and no shell is shown.
 */
using System.Windows;
using System.Windows.Controls;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.Shell.Regions;
using Microsoft.Practices.Unity;
using Prism.Regions;
using Prism.Unity;
using Telerik.Windows.Controls;

namespace MELVAVEL.Shared.Shell
{
    public abstract class BootstrapperBase : UnityBootstrapper
    {
        /// <summary>A field, because LicenseValidator.IsLicenseValid takes it by reference.</summary>
        protected ILicenseProvider LicenseProvider;

        private bool _isShuttingDown;

        protected IAppLogger AppLogger { get; set; }

        protected IModuleInitializationHandler ModuleInitializationHandler { get; set; }

        protected override RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            RegionAdapterMappings mappings = base.ConfigureRegionAdapterMappings();
            if (mappings != null)
            {
                mappings.RegisterMapping(typeof(StackPanel), Container.Resolve<StackPanelRegionAdapter>());
                mappings.RegisterMapping(typeof(Grid), Container.Resolve<GridRegionAdapter>());
                mappings.RegisterMapping(typeof(RadContextMenu), Container.Resolve<ContextMenuRegionAdapter>());
                mappings.RegisterMapping(typeof(RadTabControl), Container.Resolve<TabControlRegionAdapter>());
                mappings.RegisterMapping(typeof(RadToolBar), Container.Resolve<ToolBarRegionAdapter>());
                mappings.RegisterMapping(typeof(RadDocking), Container.Resolve<DockingRegionAdapter>());
            }
            return mappings;
        }

        protected override void InitializeShell()
        {
            base.InitializeShell();

            ICommunicationService communicationService = Container.Resolve<ICommunicationService>();
            communicationService.SubscribeToEvent<ApplicationPanelViewStateChangedEvent, ApplicationPanelViewStateChangedEventArgs>(HandleApplicationPanelVisibilityChanged, true);
            communicationService.SubscribeToEvent<RestoreApplicationPanelsDefaultsEvent>(HandleRestoreApplicationPanelsDefaultsEvent, true);
            communicationService.SubscribeToEvent<ApplicationShutdownEvent>(HandleApplicationShutdownEvent, true);
        }

        protected override void InitializeModules()
        {
            if (_isShuttingDown) return;

            PreModuleRegistration();
            base.InitializeModules();
            ModuleInitializationHandler?.Initialize();

            ICommunicationService communicationService = Container.Resolve<ICommunicationService>();
            communicationService.PublishEvent<BootstrapperCompletedEvent>();
            (Shell as RadWindow)?.Show();
            // The shell's regions (its toolbar among them) exist from here on.
            communicationService.PublishEvent<ShellLoadedEvent>();
        }

        /// <summary>Ends the program; the run stops before any module is initialized.</summary>
        protected void Shutdown()
        {
            _isShuttingDown = true;
            Application.Current?.Shutdown();
        }

        /// <summary>Invoked before the modules are initialized; views registered here come first in their regions.</summary>
        protected virtual void PreModuleRegistration()
        {
        }

        protected virtual void SetDefaultTheme()
        {
        }

        protected virtual void HandleApplicationPanelVisibilityChanged(ApplicationPanelViewStateChangedEventArgs args)
        {
        }

        protected virtual void HandleRestoreApplicationPanelsDefaultsEvent(object param)
        {
        }

        protected virtual void HandleApplicationShutdownEvent(object param)
        {
        }
    }
}
