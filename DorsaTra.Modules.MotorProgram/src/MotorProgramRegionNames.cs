/*
 * Holds the module's UI region names as string constants, so code that fills a region and code
 * that looks it up use identical keys.
 */
namespace DorsaTra.Modules.MotorProgram
{
    public static class MotorProgramRegionNames
    {
        #region Fields

        public const string CONFIGURATION_REGION = "ConfigurationRegion";
        public const string TABS_REGION = "TabsRegion";
        public const string TOOLBAR_REGION = "ToolbarRegion";
        public const string CONTENT_REGION = "ContentRegion";

        #endregion Fields
    }
}
