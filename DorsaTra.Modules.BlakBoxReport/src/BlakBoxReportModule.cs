/*
 * Plugs the report into the host when Prism loads the module. The constructor records construction
 * with the shared tracker. OnInitialization records initialization, adds the menu item view to the
 * tools region, merges the report templates into the application resources and registers the
 * service with Unity. The one name constant links the attribute, the base class and the tracker
 * calls.
 */
using DorsaTra.Modules.BlakBoxReport.BusinessLogic;
using DorsaTra.Modules.BlakBoxReport.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Modules.BlakBoxReport.Presentation.Views;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Modularity;
using System;
using System.Windows;

namespace DorsaTra.Modules.BlakBoxReport
{
    /// <summary>
    /// Module definition for the Blak box report module.
    /// </summary>
    [Module(ModuleName = Constants.MODULE_NAME)]
    public class BlakBoxReportModule : ModuleBase
    {
        /// <summary>
        /// Initialization constructor
        /// </summary>
        /// <param name="navigationService"></param>
        /// <param name="moduleTracker"></param>
        public BlakBoxReportModule(INavigationService navigationService, IModuleTracker moduleTracker)
            : base(Constants.MODULE_NAME, navigationService, moduleTracker)
        {
            ModuleTracker.RecordModuleConstructed(Constants.MODULE_NAME);
        }

        /// <summary>
        /// Module initialization routine.
        /// </summary>
        protected override void OnInitialization()
        {
            ModuleTracker.RecordModuleInitialized(Constants.MODULE_NAME);

            // Adds the menu item view to the region named ToolsRegion through the navigation
            // service.
            NavigationService.RegisterViewWithRegion("ToolsRegion", typeof(BlakBoxNavigationMenuItemView));

            // Pack URI to the templates XAML compiled into the Presentation assembly.
            Uri uriTemplates = new Uri("pack://application:,,,/DorsaTra.Modules.BlakBoxReport.Presentation;component/Templates/BlakBoxTemplates.xaml",
                                       UriKind.RelativeOrAbsolute);
            // Merged at application level, so any view in the application can find the templates.
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = uriTemplates });

            DependenciesSetup();
        }

        /// <summary>
        /// Any types for Unity to register.
        /// </summary>
        private static void DependenciesSetup()
        {
            // Maps the interface to BlakBoxReportService with Unity's default lifetime, so each
            // resolve creates a new instance.
            ServiceLocator.Current.GetInstance<IUnityContainer>().RegisterType(typeof(IBlakBoxReportService), typeof(BlakBoxReportService));
        }
    }
}
