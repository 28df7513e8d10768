/*
 * Prism module that passes its name and services to ModuleBase, records its construction and
 * initialization with the tracker, then registers OutputView for "ContentRegion".
 */
using DorsaTra.Modules.Output.Presentation.Views;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using Prism.Modularity;

namespace DorsaTra.Modules.Output
{
    [Module(ModuleName = "OutputModule")]
    public class OutputModule : ModuleBase
    {
        public OutputModule(INavigationService navigationService,
                              IModuleTracker moduleTracker)
            : base("OutputModule", navigationService, moduleTracker)
        {
            // The base constructor has already run by this point, so ModuleTracker is available
            // here.
            ModuleTracker.RecordModuleConstructed("OutputModule");
        }

        protected override void OnInitialization()
        {
            ModuleTracker.RecordModuleInitialized("OutputModule");

            // Only the view type is passed here.
            NavigationService.RegisterViewWithRegion("ContentRegion", typeof(OutputView));

            DependenciesSetup();
        }

        private static void DependenciesSetup()
        {

        }
    }
}
