// Stands in for Prism 6 (Prism.Modularity.IModule / ModuleAttribute): a module the module manager builds
// through the container and initializes once.
using System;

namespace Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    /// <summary>Names a module class.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }
    }
}
