/*
 * Names of the theme folder, its ordering file, and the app-settings keys that SetTheme reads for
 * Palette colours and fonts.
 */
namespace DorsaTra.Shared.Resources
{
    internal static class Constants
    {
        /// <summary>
        /// Relative to the application base directory, with a Windows path separator.
        /// </summary>
        public const string THEMES_PATH = "Styles\\Themes";
        /// <summary>
        /// Expected in every theme folder; SetTheme fails for a folder without it.
        /// </summary>
        public const string THEME_FILES_ORDER_FILE_NAME = "ThemeFilesOrder.json";

        /// <summary>
        /// Colour keys; their values must be text ColorConverter accepts, such as #AARRGGBB.
        /// </summary>
        public const string PALETTE_ACCENTCOLOR = "AccentColor";
        public const string PALETTE_MAIN_COLOR = "MainColor";
        public const string PALETTE_MEDIUM_COLOR = "MediumColor";
        public const string PALETTE_HIGH_COLOR = "HighColor";
        public const string PALETTE_LOW_COLOR = "LowColor";
        public const string PALETTE_INVERTED_COLOR = "InvertedColor";
        public const string PALETTE_INVERTED_FOREGROUND_COLOR = "InvertedForegroundColor";
        public const string PALETTE_MAIN_FOREGROUND_COLOR = "MainForegroundColor";
        public const string PALETTE_EFFECT_HIGH_COLOR = "EffectHighColor";
        public const string PALETTE_EFFECT_LOW_COLOR = "EffectLowColor";
        public const string PALETTE_FONT_FAMILY = "FontFamily";
        public const string PALETTE_FONT_FAMILY_LIGHT = "FontFamilyLight";
        public const string PALETTE_FONT_FAMILY_STRONG = "FontFamilyStrong";


        /// <summary>
        /// Size keys are read as double.
        /// </summary>
        public const string PALETTE_FONT_SIZE_S = "FontSizeS";
        public const string PALETTE_FONT_SIZE = "FontSize";
        public const string PALETTE_FONT_SIZE_L = "FontSizeL";
        public const string PALETTE_FONT_SIZE_XL = "FontSizeXL";
        public const string PALETTE_FONT_SIZE_XXL = "FontSizeXXL";

    }
}
