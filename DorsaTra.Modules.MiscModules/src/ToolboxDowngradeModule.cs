/*
 * Makes the toolbox rollback tool a Prism module that records construction and initialization with
 * the tracker. Once initialized, it places its rollback menu item view in the "UtilitiesRegion"
 * region.
 */
using DorsaTra.Modules.MiscModules.Presentation.Views;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using Prism.Modularity;
using static DorsaTra.Modules.MiscModules.Constants;

namespace DorsaTra.Modules.MiscModules
{
    /// <summary>
    /// The attribute, base and tracker all use "ToolboxRollbackModule", so catalog and tracker
    /// entries carry that name rather than the class name.
    /// </summary>
    [Module(ModuleName = TOOLBOX_DOWNGRADE_MODULE_NAME)]
    public class ToolboxDowngradeModule : ModuleBase
    {
        public ToolboxDowngradeModule(INavigationService navigationService, IModuleTracker moduleTracker)
            : base(TOOLBOX_DOWNGRADE_MODULE_NAME, navigationService, moduleTracker)
        {
            ModuleTracker.RecordModuleConstructed(TOOLBOX_DOWNGRADE_MODULE_NAME);
        }

        protected override void OnInitialization()
        {
            ModuleTracker.RecordModuleInitialized(TOOLBOX_DOWNGRADE_MODULE_NAME);

            NavigationService.RegisterViewWithRegion("UtilitiesRegion", typeof(ToolboxRollbackNavigationMenuItemView));
        }
    }
}
