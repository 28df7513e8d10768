/*
 * Reports each loading stage of the diagnostics module to the tracker, then puts its menu entry
 * view into the "ToolsRegion" region and merges its screen templates into application-wide
 * resources. The constructor passes the name and both services to ModuleBase, and the
 * ModuleTracker and NavigationService properties used here are inherited from it.
 */
using System;
using System.Windows;
using DorsaTra.Modules.AdvancedDiagnostics.Presentation.Views;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using Prism.Modularity;

namespace DorsaTra.Modules.AdvancedDiagnostics
{
    /// <summary>
    /// Advanced Diagnostics Module that registers its navigation menu item in the tools region
    /// and loads its UI templates.
    /// </summary>
    [Module(ModuleName = "AdvancedDiagnosticsModule")]
    public class AdvancedDiagnosticsModule : ModuleBase
    {
        /// <summary>
        /// The Module attribute repeats this name as a literal, so both must change together.
        /// </summary>
        private const string MODULE_NAME = "AdvancedDiagnosticsModule";

        /// <summary>
        /// Initializes a new instance of the AdvancedDiagnosticsModule class.
        /// </summary>
        /// <param name="navigationService">Navigation service for placing the module into an appropriate view</param>
        /// <param name="moduleTracker">Service for tracking module loading progress</param>
        public AdvancedDiagnosticsModule(
            INavigationService navigationService,
            IModuleTracker moduleTracker)
            : base(MODULE_NAME, navigationService, moduleTracker)
        {
            // Construction and initialization are recorded separately, so the tracker sees two
            // distinct stages.
            ModuleTracker.RecordModuleConstructed(MODULE_NAME);
        }

        protected override void OnInitialization()
        {
            ModuleTracker.RecordModuleInitialized(MODULE_NAME);

            // Register the navigation menu item view in the Tools Region
            NavigationService.RegisterViewWithRegion("ToolsRegion", typeof(AdvancedDiagnosticsNavigationMenuItemView));

            // Load the UI templates dictionary
            Uri uri = new Uri("pack://application:,,,/DorsaTra.Modules.AdvancedDiagnostics.Presentation;component/Templates/AdvancedDiagnosticsTemplates.xaml", UriKind.RelativeOrAbsolute);
            // Needs Application.Current to be set, and each call adds another dictionary, so
            // initializing twice merges the templates twice.
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = uri });
        }
    }
}
