/*
 * Lists how modules are found and whether they download with the application or in the background.
 */
using System.Windows;

namespace DorsaTra.Shared.Modularity
{
    public enum DiscoveryMethod
    {
        ApplicationReference,
        XamlManifest,
        ConfigurationManifest,
        DirectorySweep
    }

    public enum DownloadTiming
    {
        WithApplication,
        InBackground
    }
}
