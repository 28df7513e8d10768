/*
 * Makes the log-folder link a Prism module that records construction and initialization with the
 * tracker under LINK_TO_LOG_MODULE_NAME. On initialization it adds its menu item view to the
 * "UtilitiesRegion" region.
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
    /// Prism knows this module by the attribute's name, "LinkToLogModule", not by the class name
    /// LinkToLogFolderModule.
    /// </summary>
    [Module(ModuleName = LINK_TO_LOG_MODULE_NAME)]
    public class LinkToLogFolderModule : ModuleBase
    {
        public LinkToLogFolderModule(INavigationService navigationService, IModuleTracker moduleTracker)
            : base(LINK_TO_LOG_MODULE_NAME, navigationService, moduleTracker)
        {
            ModuleTracker.RecordModuleConstructed(LINK_TO_LOG_MODULE_NAME);
        }

        protected override void OnInitialization()
        {
            ModuleTracker.RecordModuleInitialized(LINK_TO_LOG_MODULE_NAME);

            NavigationService.RegisterViewWithRegion("UtilitiesRegion", typeof(LinkToLogNavigationMenuItemView));
        }
    }
}
