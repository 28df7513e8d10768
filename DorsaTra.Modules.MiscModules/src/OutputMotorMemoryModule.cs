/*
 * Makes the output-motor-memory tool a Prism module that records its construction and
 * initialization with the module tracker. Only when initialized does it register its menu item
 * view in the "UtilitiesRegion" region.
 */
using DorsaTra.Modules.MiscModules.Presentation.Views;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using Prism.Modularity;
using static DorsaTra.Modules.MiscModules.Constants;

namespace DorsaTra.Modules.MiscModules
{
    [Module(ModuleName = OUTPUT_MOTOR_MEMORY_MODULE_NAME)]
    public class OutputMotorMemoryModule : ModuleBase
    {
        public OutputMotorMemoryModule(INavigationService navigationService, IModuleTracker moduleTracker)
            : base(OUTPUT_MOTOR_MEMORY_MODULE_NAME, navigationService, moduleTracker)
        {
            ModuleTracker.RecordModuleConstructed(OUTPUT_MOTOR_MEMORY_MODULE_NAME);
        }

        protected override void OnInitialization()
        {
            // This record is written before registration, so it remains even if registering the
            // view fails.
            ModuleTracker.RecordModuleInitialized(OUTPUT_MOTOR_MEMORY_MODULE_NAME);

            NavigationService.RegisterViewWithRegion("UtilitiesRegion", typeof(OutputMotorMemoryNavigationMenuItemView));
        }
    }
}
