/*
 * Gives plug-in modules a common base. The constructor checks and keeps the module name and shared
 * services. Initialize then hands the initialization handler four callbacks, one per start-up
 * stage. Derived modules do their work in the three virtual stage hooks, and the StartUp callback
 * always reports the module as loaded under its name. Disposal follows the standard pattern.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Win32.SafeHandles;
using Prism.Modularity;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;

namespace DorsaTra.Shared.Modularity
{
    public abstract class ModuleBase : IModule, IDisposable
    {
        #region Variables

        //handle for disposing
        private readonly SafeHandle _handle = new SafeFileHandle(IntPtr.Zero, true);

        //Shared services
        protected readonly IModuleTracker ModuleTracker;
        protected readonly INavigationService NavigationService;

        //private module handler
        private IModuleInitializationHandler _initializationHandler;

        //name of the module, should be unique
        protected string ModuleName;

        //whether it is disposed
        private bool _disposed = false;
        #endregion
        #region Constructor
        /// <summary>
        /// Checks come before any assignment. A blank name such as "  " throws
        /// ArgumentNullException just as null does, so ModuleName is never empty or whitespace.
        /// </summary>
        protected ModuleBase(string moduleName, INavigationService navigationService, IModuleTracker moduleTracker)
        {
            if (string.IsNullOrWhiteSpace(moduleName)) throw new ArgumentNullException(nameof(moduleName));
            if (moduleTracker == null) throw new ArgumentNullException(nameof(moduleTracker));
            if (navigationService == null) throw new ArgumentNullException(nameof(navigationService));

            ModuleName = moduleName;
            ModuleTracker = moduleTracker;
            NavigationService = navigationService;
        }
        #endregion

        public void Initialize()
        {
            // The handler comes from the global service locator, so the locator must be configured
            // before Initialize runs. The same instance is kept for OnStartUp.
            _initializationHandler = ServiceLocator.Current.GetInstance<IModuleInitializationHandler>();
            _initializationHandler.RegisterForStage(OnPreInitialization, ModuleInitializationStage.PreInitialization);
            _initializationHandler.RegisterForStage(OnInitialization, ModuleInitializationStage.Initialization);
            _initializationHandler.RegisterForStage(OnPostInitialization, ModuleInitializationStage.PostInitialization);
            _initializationHandler.RegisterForStage(OnStartUp, ModuleInitializationStage.StartUp);
        }

        /// <summary>
        /// The default hooks do nothing, so a derived module overrides only the stages it needs.
        /// </summary>
        protected virtual void OnPreInitialization()
        {

        }
        protected virtual void OnInitialization()
        {

        }
        protected virtual void OnPostInitialization()
        {

        }

        /// <summary>
        /// This callback can't be overridden, so every module reports itself loaded by name through
        /// the handler.
        /// </summary>
        private void OnStartUp()
        {
            _initializationHandler.FlagModuleAsLoaded(ModuleName);
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag turns repeated Dispose calls into no-ops.
            if (_disposed) return;
            if (disposing)
            {
                _handle.Dispose();
            }
            _disposed = true;
        }
        #endregion
    }

}
