/*
 * Holds the module name used by the Module attribute and the tracker calls.
 */
namespace DorsaTra.Modules.DevelopmentUnitAndAnalyzer
{
    internal static class Constants
    {
        public const string MODULE_NAME = "DevelopmentUnitAndAnalyzerModule";
    }
}
