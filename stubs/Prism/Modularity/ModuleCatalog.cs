// Stands in for Prism 6 (Prism.Modularity.IModuleCatalog / ModuleCatalog): the ordered list of modules
// the program will initialize.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Modularity
{
    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }

        void AddModule(ModuleInfo moduleInfo);

        /// <summary>The modules that must come before the given one, as listed in its DependsOn.</summary>
        IEnumerable<ModuleInfo> GetDependentModules(ModuleInfo moduleInfo);
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> _modules = new List<ModuleInfo>();

        public IEnumerable<ModuleInfo> Modules
        {
            get
            {
                lock (_modules)
                {
                    return _modules.ToList();
                }
            }
        }

        void IModuleCatalog.AddModule(ModuleInfo moduleInfo) => AddModule(moduleInfo);

        /// <summary>
        /// A second module with the same name throws InvalidOperationException here at once, while
        /// Prism's catalog accepts it and reports the duplicate only when the catalog is validated.
        /// </summary>
        public virtual ModuleCatalog AddModule(ModuleInfo moduleInfo)
        {
            if (moduleInfo == null) throw new ArgumentNullException(nameof(moduleInfo));
            lock (_modules)
            {
                if (_modules.Any(m => m.ModuleName == moduleInfo.ModuleName))
                    throw new InvalidOperationException($"A module named '{moduleInfo.ModuleName}' is already in the catalog.");
                _modules.Add(moduleInfo);
            }
            return this;
        }

        public virtual IEnumerable<ModuleInfo> GetDependentModules(ModuleInfo moduleInfo)
        {
            if (moduleInfo == null) throw new ArgumentNullException(nameof(moduleInfo));
            List<ModuleInfo> modules = Modules.ToList();
            foreach (string name in moduleInfo.DependsOn)
            {
                ModuleInfo dependency = modules.FirstOrDefault(m => m.ModuleName == name);
                if (dependency == null)
                    throw new InvalidOperationException($"Module '{moduleInfo.ModuleName}' depends on '{name}', which is not in the catalog.");
                yield return dependency;
            }
        }
    }
}
