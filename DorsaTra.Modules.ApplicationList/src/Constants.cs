/*
 * Supplies the module name passed to the base class and the module tracker.
 */
namespace DorsaTra.Modules.ApplicationList
{
    public static class Constants
    {
        public const string MODULE_NAME = "ApplicationListModule";
    }
}
