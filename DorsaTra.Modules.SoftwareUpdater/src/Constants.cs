/*
 * Holds the name used for the module attribute and tracking.
 */
namespace DorsaTra.Modules.SoftwareUpdater
{
    public static class Constants
    {
        public const string MODULE_NAME = "SoftwareUpdaterModule";
    }
}
