/*
 * Added (missing; used by the software updater, the shell and the output module):
 * looks up a text of the application's own resources, DorsaTra.Properties.Resources (the DorsaTra assembly's
 * Properties/Resources.resx, whose keys are the ones callers pass). They are read from the loaded
 * assembly that carries them, which is the program's exe; a key the resources lack gives null.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace DorsaTra.Shared.Resources.Helpers
{
    public static class ApplicationResourcesHelper
    {
        private const string APPLICATION_RESOURCES = "DorsaTra.Properties.Resources";

        private static ResourceManager _resourceManager;

        private static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                {
                    var assembly = AppDomain.CurrentDomain.GetAssemblies()
                                       .FirstOrDefault(a => !a.IsDynamic && a.GetManifestResourceNames().Contains(APPLICATION_RESOURCES + ".resources"))
                                   ?? Assembly.GetEntryAssembly();
                    _resourceManager = new ResourceManager(APPLICATION_RESOURCES, assembly);
                }

                return _resourceManager;
            }
        }

        public static string GetString(string key)
        {
            return ResourceManager.GetString(key);
        }
    }
}
