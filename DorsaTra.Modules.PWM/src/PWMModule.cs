/*
 * Watches the shared registered-motors collection and, on each change, checks whether any
 * registered motor's type identifier, cast to ProductTypes, is licensed for PWM control. The first
 * time one is, it registers the PWMNavigationMenuItem view with "ToolsRegion" and sets a flag so
 * later changes do nothing. The constructor validates its services, subscribes to the collection,
 * and records construction with the module tracker. Initialization only records itself with the
 * tracker.
 */
using System;
using System.Collections.Specialized;
using System.Linq;

using Prism.Modularity;

using MELVAVEL.Shared.ApplicationSettings.Base;
using DorsaTra.Common;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Modules.PWM.Presentation.Views;

namespace DorsaTra.Modules.PWM
{
    [Module(ModuleName = "PWM Module")]
    public class PWMModule : ModuleBase
    {
        #region Constructor
        public PWMModule(INavigationService navigationService, IModuleTracker moduleTracker, ILicenseProvider licenseProvider, 
                         ISharedVariablesService sharedVariablesService)
            : base("PWM Module", navigationService, moduleTracker)
        {
            // Both services are checked before the event subscription, so the handler never runs
            // against a missing service.
            if (licenseProvider == null)
            {
                throw new ArgumentNullException("licenseProvider");
            }
            _licenseProvider = licenseProvider;

            if (sharedVariablesService == null)
            {
                throw new ArgumentNullException("sharedVariablesService");
            }
            _sharedVariablesService = sharedVariablesService;

            // Every change kind (add, remove or reset) reaches the handler, which ignores the
            // event arguments.
            _sharedVariablesService.RegisteredMotors.CollectionChanged += RegisterdMotors_CollectionChanged;

            ModuleTracker.RecordModuleConstructed("PWM Module");
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Adds the view to the Tools navgiation region when new motors are registered.
        /// </summary>
        private void RegisterdMotors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The flag stops the view from being registered with the region twice.
            if (_registedWithRegion)
            {
                return;
            }

            RegisterWithRegion();
        }
        #endregion

        #region Overrides
        protected override void OnInitialization()
        {
            ModuleTracker.RecordModuleInitialized("PWM Module");
        }
        #endregion

        #region Private Methods
        private void RegisterWithRegion()
        {
            // This scans the whole collection, so a supported motor added earlier still counts; if
            // none is supported, the flag stays false and the next change retries.
            if (_sharedVariablesService.RegisteredMotors.Any(registerdMotor => _licenseProvider.IsPWMControllerSupported((ProductTypes)registerdMotor.TypeIdentifier)))
            {
                NavigationService.RegisterViewWithRegion("ToolsRegion", typeof(PWMNavigationMenuItem));
                _registedWithRegion = true;
            }
        }
        #endregion

        #region Member Declarations
        private readonly ILicenseProvider _licenseProvider;
        private readonly ISharedVariablesService _sharedVariablesService;

        /// <summary>
        /// Set only in RegisterWithRegion and never reset.
        /// </summary>
        private bool _registedWithRegion = false;
        #endregion
    }
}
