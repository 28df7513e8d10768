/*
 * Runs the modules' start-up stages in order. While Prism initialises each ModuleBase, the module
 * registers one callback per stage here; Initialize then runs every PreInitialization callback,
 * then every Initialization callback, and so on up to StartUp (where each module flags itself
 * loaded), and finally calls InitializationCompleted. A module that registers after that (loaded
 * on demand) has its callbacks run at once, in the order it registers them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorsaTra.Shared.Modularity.Interfaces;
using Prism.Modularity;

namespace DorsaTra.Shared.Modularity
{
    public class ModuleInitializationHandler : IModuleInitializationHandler
    {
        private readonly object _sync = new object();
        private readonly Dictionary<ModuleInitializationStage, List<Action>> _stageActions =
            Enum.GetValues(typeof(ModuleInitializationStage)).Cast<ModuleInitializationStage>()
                .ToDictionary(stage => stage, stage => new List<Action>());
        private readonly List<string> _loadedModules = new List<string>();
        private bool _initialized;

        /// <summary>
        /// The catalog of the modules that register here.
        /// </summary>
        public ModuleInitializationHandler(IModuleCatalog moduleCatalog)
        {
            ModuleCatalog = moduleCatalog ?? throw new ArgumentNullException(nameof(moduleCatalog));
        }

        public IModuleCatalog ModuleCatalog { get; }

        public Action InitializationCompleted { get; set; }

        public void RegisterForStage(Action action, ModuleInitializationStage stage)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));

            lock (_sync)
            {
                if (!_initialized)
                {
                    _stageActions[stage].Add(action);
                    return;
                }
            }

            action();
        }

        public void Initialize()
        {
            foreach (ModuleInitializationStage stage in Enum.GetValues(typeof(ModuleInitializationStage)))
            {
                List<Action> actions;
                lock (_sync)
                {
                    actions = _stageActions[stage].ToList();
                    _stageActions[stage].Clear();
                }

                foreach (var action in actions)
                {
                    action();
                }
            }

            lock (_sync)
            {
                _initialized = true;
            }

            InitializationCompleted?.Invoke();
        }

        public void FlagModuleAsLoaded(string moduleName)
        {
            lock (_sync)
            {
                if (!_loadedModules.Contains(moduleName))
                {
                    _loadedModules.Add(moduleName);
                }
            }
        }
    }
}
