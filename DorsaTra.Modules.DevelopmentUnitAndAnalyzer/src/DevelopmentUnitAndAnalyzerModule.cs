/*
 * Shows the development unit and analyzer tools-menu entry, and registers AnalyzerView as a
 * container singleton, once any registered motor's product type passes the virtual dev box license
 * check. The check runs at initialization and again on every change to the shared motor list. A
 * flag stops later list changes from repeating a registration that has already succeeded.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using DorsaTra.Common;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using System;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Modularity;
using DorsaTra.Modules.DevelopmentUnitAndAnalyzer.Presentation.Views;

namespace DorsaTra.Modules.DevelopmentUnitAndAnalyzer
{
    [Module(ModuleName = Constants.MODULE_NAME)]
    public class DevelopmentUnitAndAnalyzerModule : DorsaTra.Shared.Modularity.ModuleBase
    {
        #region Fields
        private readonly ILicenseProvider _licenseProvider;
        private readonly ISharedVariablesService _sharedVariablesService;
        /// <summary>
        /// Becomes true after the first successful registration and is never cleared, so the
        /// collection-change handler stops retrying from then on.
        /// </summary>
        private bool _registedWithRegion;
        #endregion

        public DevelopmentUnitAndAnalyzerModule(INavigationService navigationService,
            IModuleTracker moduleTracker,
            ILicenseProvider licenseProvider,
            ISharedVariablesService sharedVariablesService)
            : base(Constants.MODULE_NAME, navigationService, moduleTracker)
        {
            if (licenseProvider == null)
            {
                throw new ArgumentNullException(nameof(licenseProvider));
            }

            _licenseProvider = licenseProvider;

            if (sharedVariablesService == null)
            {
                throw new ArgumentNullException(nameof(sharedVariablesService));
            }

            _sharedVariablesService = sharedVariablesService;
            // Subscribing here, in the constructor, means motor-list changes that happen before
            // initialization also trigger a registration attempt.
            _sharedVariablesService.RegisteredMotors.CollectionChanged += RegisterdMotors_CollectionChanged;


            ModuleTracker.RecordModuleConstructed(Constants.MODULE_NAME);
        }

        void RegisterdMotors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_registedWithRegion)
            {
                return;
            }

            RegisterWithRegion();
        }

        protected override void OnInitialization()
        {
            ModuleTracker.RecordModuleInitialized(Constants.MODULE_NAME);

            if (!_registedWithRegion)
            {
                RegisterWithRegion();
            }
        }

        void RegisterWithRegion()
        {
            // Any stops at the first motor whose TypeIdentifier, cast to ProductTypes, is
            // supported; an empty list registers nothing and leaves the flag false, so a later
            // change retries.
            if (_sharedVariablesService.RegisteredMotors.Any(registerdMotor => _licenseProvider.IsVirtualDevBoxSupported((ProductTypes)registerdMotor.TypeIdentifier)))
            {
                NavigationService.RegisterViewWithRegion("ToolsRegion", typeof(DevelopmentUnitAndAnalyzerNavigationMenuItemView));

                // ContainerControlledLifetimeManager makes the container return one shared
                // AnalyzerView instance on every resolve.
                ServiceLocator.Current.GetInstance<IUnityContainer>().RegisterType<AnalyzerView>(new ContainerControlledLifetimeManager());

                _registedWithRegion = true;
            }
        }
    }
}
