/*
 * Holds two fixed string tags, visible only inside this assembly, that name the module as a whole
 * and its analyzer part.
 */
namespace DorsaTra.Modules.DevelopmentUnitAndAnalyzer.Presentation
{
    /// <summary>
    /// This class defines all of the Constant Values used throughout this project
    /// </summary>
    internal static class Constants
    {
        public const string DEVELOPMENT_UNIT_ANALYZER_SERIALIZATION_TAG = "DevelopmentUnitAndAnalyzer";
        public const string ANALYZER_SERIALIZATION_TAG = "Analyzer";
    }
}
