/*
 * Holds the module name used by the attribute, base class and tracker.
 */
namespace DorsaTra.Modules.BlakBoxReport
{
    /// <summary>
    /// Constants
    /// </summary>
    internal static class Constants
    {
        public const string MODULE_NAME = "BlaKBoxReportModule";
    };
}
