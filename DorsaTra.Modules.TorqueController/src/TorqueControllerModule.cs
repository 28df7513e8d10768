/*
 * Passes one shared module name and the injected services to ModuleBase, then records construction
 * with the tracker. On initialization it records that step before adding the menu item view to
 * "ToolsRegion", so the tracker already shows initialization if the registration throws.
 */
using DorsaTra.Modules.TorqueController.Presentation.Views;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using Prism.Modularity;


namespace DorsaTra.Modules.TorqueController
{
    /// <summary>
    /// The attribute name and both tracker records share Constants.MODULE_NAME, so they always
    /// match.
    /// </summary>
    [Module(ModuleName = Constants.MODULE_NAME)]
    public class TorqueControllerModule : ModuleBase
    {
        public TorqueControllerModule(INavigationService navigationService, IModuleTracker moduleTracker)
            : base(Constants.MODULE_NAME, navigationService, moduleTracker)
        {
            ModuleTracker.RecordModuleConstructed(Constants.MODULE_NAME);
        }

        protected override void OnInitialization()
        {
            ModuleTracker.RecordModuleInitialized(Constants.MODULE_NAME);

            // Register view this module provides
            NavigationService.RegisterViewWithRegionOrActive("ToolsRegion", typeof(TorqueControllerNavigationMenuItemView));
        }
    }
}
