// Stands in for Prism 6 (Prism.Modularity.ModuleInfo / ModuleState): what the catalog knows of one
// module: its name, its type (assembly-qualified name) and how far it got.
using System.Collections.ObjectModel;

namespace Prism.Modularity
{
    public enum ModuleState
    {
        NotStarted,
        Initializing,
        Initialized
    }

    public class ModuleInfo
    {
        public ModuleInfo()
        {
        }

        public ModuleInfo(string name, string type, params string[] dependsOn)
        {
            ModuleName = name;
            ModuleType = type;
            if (dependsOn != null)
            {
                foreach (string dependency in dependsOn) DependsOn.Add(dependency);
            }
        }

        public string ModuleName { get; set; }

        /// <summary>The module's assembly-qualified type name.</summary>
        public string ModuleType { get; set; }

        /// <summary>Names of modules to initialize before this one.</summary>
        public Collection<string> DependsOn { get; } = new Collection<string>();

        public ModuleState State { get; set; } = ModuleState.NotStarted;

        public override string ToString() => ModuleName;
    }
}
