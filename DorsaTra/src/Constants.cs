/*
 * Shared names and limits: docking group names, view serialization tags and order indexes, the
 * time-slew maximum, resource keys and the icon path.
 */
namespace DorsaTra
{
    internal static class Constants
    {
        public const string LEFT_RAD_PANE_GROUP_NAME = "LeftGroup";
        public const string RIGHT_RAD_PANE_GROUP_NAME = "RightGroup";

        public const string BOTTOM_RAD_PANE_GROUP_NAME = "BottomGroup";

        /// <summary>
        /// The value is a key name, not a file name.
        /// </summary>
        public const string DOCKING_LAYOUT_FILE_NAME = "DockingLayoutFileName";

        public const string DOCUMENT_HOST_GROUP = "DocumentHostGroup";

        public const string UTILITIES_VIEW_SERIALIZATION_TAG = "Utilities";

        public const string OUTPUT_VIEW_SERIALIZATION_TAG = "Output";

        public const string Tools_VIEW_SERIALIZATION_TAG = "Tools";

        /// <summary>
        /// The order indexes are floats and all distinct: Output -100, Tools 20, Utilities 30.
        /// </summary>
        public const float TOOLS_VIEW_ORDER_INDEX = 20;

        public const float UTILITIES_VIEW_ORDER_INDEX = 30;

        public const float OUTPUT_VIEW_ORDER_INDEX = -100;

        //Time Slew
        public const int MaximumTimeSlew = 6000;
        /// <summary>
        /// Each of these values equals its constant's name, so it acts as a key rather than as
        /// text.
        /// </summary>
        public const string TimeSlewRangeValidationMessage = "TimeSlewRangeValidationMessage";
        public const string BackgroundImage = "BackgroundImage";
        public const string LogoImage = "LogoImage";
        /// <summary>
        /// Verbatim string, so the backslash is a path separator rather than an escape.
        /// </summary>
        public const string APPLICATION_ICON = @"Images\appIcon.ico";
    }
}
