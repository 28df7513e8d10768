/*
 * Prism module that checks and stores the licence provider, then records its construction with the
 * tracker. OnInitialization records initialisation first, so that entry is written for every
 * licence. Only then does it add the menu view and register the shared view model, and only for
 * internal-use licences.
 */
using System;

using Prism.Modularity;

using DorsaTra.Modules.SerialLog.Presentation.ViewModels;
using DorsaTra.Modules.SerialLog.Presentation.Views;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;

using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;

namespace DorsaTra.Modules.SerialLog
{
    [Module(ModuleName = Constants.MODULE_NAME)]
    public class SerialLogModule : ModuleBase
    {
        private readonly ILicenseProvider _licenseProvider;

        public SerialLogModule(
            INavigationService navigationService,
            ILicenseProvider licenseProvider,
            IModuleTracker moduleTracker) : base(Constants.MODULE_NAME, navigationService, moduleTracker)
        {
            // Failing here means OnInitialization can read _licenseProvider without a null check.
            if (licenseProvider == null)
            {
                throw new ArgumentNullException("licenseProvider");
            }

            _licenseProvider = licenseProvider;

            // This is recorded only after the licence check passes, so a null provider leaves no
            // construction entry.
            ModuleTracker.RecordModuleConstructed(Constants.MODULE_NAME);
        }

        protected override void OnInitialization()
        {
            ModuleTracker.RecordModuleInitialized(Constants.MODULE_NAME);

            if (_licenseProvider.IsInternalUse)
            {
                NavigationService.RegisterViewWithRegion("UtilitiesRegion",
                    typeof(SerialLogNavigationMenuItemView));

                DependenciesSetup();
            }
        }

        private static void DependenciesSetup()
        {
            // The container-controlled lifetime makes every resolve return one SerialLogViewModel;
            // otherwise Unity builds a new one each time.
            ServiceLocator.Current.GetInstance<IUnityContainer>()
                .RegisterType<SerialLogViewModel>(new ContainerControlledLifetimeManager());
        }
    }
}
