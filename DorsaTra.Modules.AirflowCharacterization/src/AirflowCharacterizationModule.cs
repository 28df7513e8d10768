/*
 * Adds the airflow characterization tool to the toolbox. At startup it records construction and
 * initialization with the module tracker, puts the tool's menu item view in "ToolsRegion", and
 * registers its views and view models as transient types in the Unity container. A handler on the
 * shared registered-motors collection runs the same registration, unless a flag shows it is
 * already done.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using DorsaTra.Common;
using DorsaTra.Modules.AirflowCharacterization.Presentation.ViewModels;
using DorsaTra.Modules.AirflowCharacterization.Presentation.Views;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Modularity;
using System;
using System.Collections.Specialized;

namespace DorsaTra.Modules.AirflowCharacterization
{
    [Module(ModuleName = Constants.MODULE_NAME)]
    public class AirflowCharacterizationModule : ModuleBase
    {
        private readonly ILicenseProvider _licenseProvider;
        private readonly ISharedVariablesService _sharedVariablesService;
        /// <summary>
        /// Set once RegisterWithRegion has run, so later motor collection changes do not repeat it.
        /// </summary>
        private bool _registedWithRegion = false;

        public AirflowCharacterizationModule(
            INavigationService navigationService,
            IModuleTracker moduleTracker,
            ILicenseProvider licenseProvider,
            ISharedVariablesService sharedVariablesService) : base(Constants.MODULE_NAME, navigationService, moduleTracker)
        {
            _licenseProvider = licenseProvider ?? throw new ArgumentNullException("licenseProvider");
            _sharedVariablesService = sharedVariablesService ?? throw new ArgumentNullException("sharedVariablesService");
            // Any add, remove or reset of the motors collection can trigger registration, even
            // before initialization.
            _sharedVariablesService.RegisteredMotors.CollectionChanged += RegisterdMotors_CollectionChanged;

            ModuleTracker.RecordModuleConstructed(Constants.MODULE_NAME);
        }

        private void RegisterdMotors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_registedWithRegion) return;

            RegisterWithRegion();
        }

        protected override void OnInitialization()
        {
            ModuleTracker.RecordModuleInitialized(Constants.MODULE_NAME);
            // Skipped when a motor change has already registered, so the menu entry is added once.
            if (!_registedWithRegion)
            {
                RegisterWithRegion();
            }
        }

        private void RegisterWithRegion()
        {
            NavigationService.RegisterViewWithRegion("ToolsRegion", typeof(AirflowCharacterizationNavigationMenuItemView));
            // With a transient lifetime, each resolve gives a new instance.
            ServiceLocator.Current.GetInstance<IUnityContainer>().RegisterType(typeof(AirflowCharacterizationViewModel), new TransientLifetimeManager());
            ServiceLocator.Current.GetInstance<IUnityContainer>().RegisterType(typeof(ConstantCalcViewModel), new TransientLifetimeManager());
            ServiceLocator.Current.GetInstance<IUnityContainer>().RegisterType(typeof(AirflowCharacterizationView), new TransientLifetimeManager());
            ServiceLocator.Current.GetInstance<IUnityContainer>().RegisterType(typeof(ConstantCalcView), new TransientLifetimeManager());
            _registedWithRegion = true;
        }
    }
}
