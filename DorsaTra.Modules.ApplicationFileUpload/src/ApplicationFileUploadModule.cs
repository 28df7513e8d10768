/*
 * Prism module that records its construction and initialization with the shared module tracker
 * under one name, then puts the file-upload menu item view into the "ToolsRegion" during
 * initialization.
 */
using Prism.Modularity;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Modules.ApplicationFileUpload.Presentation;
using DorsaTra.Modules.ApplicationFileUpload.Presentation.ViewModels;
using DorsaTra.Modules.ApplicationFileUpload.Presentation.Views;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;

namespace DorsaTra.Modules.ApplicationFileUpload;

[Module(ModuleName = "ApplicationFileUploadModule")]
public class ApplicationFileUploadModule : ModuleBase
{
    /// <summary>
    /// Same string as the Module attribute's ModuleName, so tracker records carry the name Prism
    /// lists the module under.
    /// </summary>
    private const string MODULE_NAME = "ApplicationFileUploadModule";
    
    public ApplicationFileUploadModule(
        INavigationService navigationService,
        IModuleTracker moduleTracker) 
        : base(MODULE_NAME, navigationService, moduleTracker)
    {
        // The base constructor has already run, so the base's ModuleTracker can be used here.
        ModuleTracker.RecordModuleConstructed(MODULE_NAME);
    }

    protected override void OnInitialization()
    {
        ModuleTracker.RecordModuleInitialized(MODULE_NAME);

        // The two trees take the file lists from events the menu command publishes before the upload
        // dialog exists, so one instance of each is made now and the dialog gets these.
        var container = ServiceLocator.Current.GetInstance<IUnityContainer>();
        container.RegisterInstance(container.Resolve<LocalTreeViewModel>());
        container.RegisterInstance(container.Resolve<RemoteTreeViewModel>());
        
        // Register navigation menu item view with the tools region
        NavigationService.RegisterViewWithRegion("ToolsRegion", typeof(FileUploadNavigationMenuItemView));
    }
}
