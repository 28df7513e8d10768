/*
 * Holds the shared string keys for the shell's screen regions, so code that registers views and
 * code that navigates use the same region name.
 */
namespace DorsaTra.Shared.Navigation
{
    public static class RegionNames
    {
        public const string CONTENT_REGION = "ContentRegion";
        public const string TOOLS_REGION = "ToolsRegion";
        public const string UTILITIES_REGION = "UtilitiesRegion";
        public const string STATUS_BAR_REGION = "StatusBarRegion";
        public const string VIEW_MENU_REGION = "ViewMenuRegion";
        public const string PROPERTIES_REGION = "PropertiesRegion";
        public const string RIGHT_SIDE_PAN_REGION = "RightSidePanRegion";
        public const string SHELLVIEWTOOLBAR_REGION = "ShellViewToolBarRegion";
        /// <summary>
        /// As a static field rather than a const, its value is read at run time instead of being
        /// copied into callers.
        /// </summary>
        public static string APPLICATION_LIST_TOOLBAR_REGION = "ApplicationListToolBarRegion";
    }
}
