// Stands in for Prism 6 (Prism.Modularity.IModuleManager / ModuleManager / IModuleInitializer): builds
// each catalogued module through the service locator (so the container injects its constructor) and
// calls its Initialize, dependencies first, every module once, in catalog order.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.ServiceLocation;
using Prism.Logging;

namespace Prism.Modularity
{
    public interface IModuleManager
    {
        /// <summary>Initializes every catalogued module not yet started.</summary>
        void Run();
    }

    public interface IModuleInitializer
    {
        void Initialize(ModuleInfo moduleInfo);
    }

    public class ModuleInitializer : IModuleInitializer
    {
        private readonly IServiceLocator _serviceLocator;
        private readonly ILoggerFacade _loggerFacade;

        public ModuleInitializer(IServiceLocator serviceLocator, ILoggerFacade loggerFacade)
        {
            _serviceLocator = serviceLocator ?? throw new ArgumentNullException(nameof(serviceLocator));
            _loggerFacade = loggerFacade ?? throw new ArgumentNullException(nameof(loggerFacade));
        }

        public void Initialize(ModuleInfo moduleInfo)
        {
            if (moduleInfo == null) throw new ArgumentNullException(nameof(moduleInfo));
            try
            {
                Type moduleType = Type.GetType(moduleInfo.ModuleType, true);
                var module = (IModule)_serviceLocator.GetInstance(moduleType);
                module.Initialize();
            }
            catch (Exception ex)
            {
                _loggerFacade.Log($"An exception occurred while initializing module '{moduleInfo.ModuleName}': {ex}", Category.Exception, Priority.High);
                throw new ModuleInitializeException(moduleInfo.ModuleName, ex);
            }
        }
    }

    public class ModuleManager : IModuleManager
    {
        private readonly IModuleInitializer _moduleInitializer;
        private readonly IModuleCatalog _moduleCatalog;

        /// <summary>
        /// The logger is neither checked nor kept in this stub, while Prism's module manager throws
        /// ArgumentNullException for a null logger and writes to it.
        /// </summary>
        public ModuleManager(IModuleInitializer moduleInitializer, IModuleCatalog moduleCatalog, ILoggerFacade loggerFacade)
        {
            _moduleInitializer = moduleInitializer ?? throw new ArgumentNullException(nameof(moduleInitializer));
            _moduleCatalog = moduleCatalog ?? throw new ArgumentNullException(nameof(moduleCatalog));
        }

        public void Run()
        {
            // Every catalogued module is initialized here, while Prism's Run starts only modules
            // marked WhenAvailable and leaves on-demand ones for LoadModule.
            foreach (ModuleInfo moduleInfo in _moduleCatalog.Modules)
            {
                InitializeWithDependencies(moduleInfo, new HashSet<ModuleInfo>());
            }
        }

        private void InitializeWithDependencies(ModuleInfo moduleInfo, HashSet<ModuleInfo> path)
        {
            if (moduleInfo.State != ModuleState.NotStarted) return;
            // A cycle throws InvalidOperationException only once Run reaches it, while Prism finds
            // cycles when it validates the catalog and throws CyclicDependencyFoundException.
            if (!path.Add(moduleInfo))
                throw new InvalidOperationException($"Module '{moduleInfo.ModuleName}' depends on itself through its dependencies.");
            foreach (ModuleInfo dependency in _moduleCatalog.GetDependentModules(moduleInfo).ToList())
            {
                InitializeWithDependencies(dependency, path);
            }
            moduleInfo.State = ModuleState.Initializing;
            _moduleInitializer.Initialize(moduleInfo);
            moduleInfo.State = ModuleState.Initialized;
        }
    }

    public class ModuleInitializeException : Exception
    {
        public ModuleInitializeException(string moduleName, Exception innerException)
            : base($"Module '{moduleName}' could not be initialized: {innerException?.Message}", innerException)
        {
        }
    }
}
