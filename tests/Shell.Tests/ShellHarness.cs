using System;
using System.IO;
using System.Reflection;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ReportingService.Interfaces;
using DorsaTra.Shared.Resources.Interfaces;
using Prism.Logging;
using Prism.Modularity;
using Microsoft.Practices.Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Shell.Tests
{
    /// <summary>
    /// Builds the program's Bootstrapper without running it (Run needs WPF): the steps Prism runs
    /// before ConfigureContainer (logger, module catalog, container) are set as Run sets them, and
    /// the user's data folders and the documents folder point at a fresh temporary folder first.
    /// </summary>
    internal static class ShellHarness
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "Shell.Tests-" + Guid.NewGuid().ToString("N"));

        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        static ShellHarness()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("HOME", Folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Folder, ".local", "share"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, ".config"));
            Environment.SetEnvironmentVariable("LOCALAPPDATA", Path.Combine(Folder, "AppData", "Local"));
            Environment.SetEnvironmentVariable("APPDATA", Path.Combine(Folder, "AppData", "Roaming"));
            Environment.SetEnvironmentVariable("DORSATRA_DOCUMENTS", Path.Combine(Folder, "Documents"));
        }

        /// <summary>
        /// Services whose implementations hold WPF types (which Mono lacks, so even registering the
        /// type fails). They are registered first, without an implementation; RegisterTypeIfMissing
        /// then leaves them as they are, as it leaves any registration made before it.
        /// </summary>
        private static readonly Type[] WpfServices = { typeof(IInteractivityService), typeof(IResourceProvider), typeof(IReportingService) };

        /// <summary>A bootstrapper after Prism's steps up to and including ConfigureContainer.</summary>
        public static DorsaTra.Bootstrapper Configured()
        {
            var bootstrapper = new DorsaTra.Bootstrapper();
            var container = new UnityContainer();
            foreach (Type service in WpfServices)
            {
                container.RegisterType(service, new InjectionFactory(c => null));
            }
            Set(bootstrapper, "Logger", new TextLogger());
            Set(bootstrapper, "ModuleCatalog", new ModuleCatalog());
            Set(bootstrapper, "Container", container);
            Call(bootstrapper, "ConfigureContainer");
            return bootstrapper;
        }

        public static IUnityContainer Container(DorsaTra.Bootstrapper bootstrapper) => (IUnityContainer)Get(bootstrapper, "Container");

        public static object Call(object target, string method) => Find(target.GetType(), t => t.GetMethod(method, Flags | BindingFlags.DeclaredOnly)).Invoke(target, null);

        private static object Get(object target, string property) => Find(target.GetType(), t => t.GetProperty(property, Flags | BindingFlags.DeclaredOnly)).GetValue(target);

        private static void Set(object target, string property, object value) => Find(target.GetType(), t => t.GetProperty(property, Flags | BindingFlags.DeclaredOnly)).SetValue(target, value);

        private static T Find<T>(Type type, Func<Type, T> lookup) where T : class
        {
            for (; type != null; type = type.BaseType)
            {
                T member = lookup(type);
                if (member != null) return member;
            }
            throw new MissingMemberException();
        }
    }
}
