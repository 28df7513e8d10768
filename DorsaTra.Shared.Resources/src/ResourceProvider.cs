/*
 * Finds theme folders under the application's base directory and switches the running WPF
 * application to one of them. SetTheme reads the chosen folder's file-order JSON, merges each
 * listed XAML file into the application resources, and sets the Telerik Palette colours and fonts
 * from app settings. It then records the theme name for GetCurrentTheme and finally assigns a
 * fixed set of colours on top.
 */
using DorsaTra.Shared.Resources;
using DorsaTra.Shared.Resources.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Helpers;
using Newtonsoft.Json;
using Telerik.Windows.Controls.Windows8TouchPalette;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace DorsaTra.Shared.Resources
{
    /// <summary>
    /// Theme state lives in this instance, so GetCurrentTheme only reflects SetTheme calls made
    /// through the same object.
    /// </summary>
    public class ResourceProvider : IResourceProvider
    {
        #region Private members

        private readonly string _applicationPath;
        /// <summary>
        /// Null until SetTheme has got past the font settings.
        /// </summary>
        private string ApplicationCurrentTheme { get; set; }
        private readonly Dictionary<string, ResourceDictionary> _resourceDictionary = new Dictionary<string, ResourceDictionary>();

        #endregion
        #region Constructor

        public ResourceProvider()
        {
            // Theme paths are built from the executable's base directory, so they do not depend on
            // the process working directory.
            _applicationPath = AppDomain.CurrentDomain.BaseDirectory;
            // The result is discarded; the call makes construction fail when the Styles\Themes
            // folder does not exist.
            ListSystemThemes();
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Returns one entry per immediate subfolder, by folder name only, which is the form
        /// SetTheme expects; loose files in the themes folder are ignored.
        /// </summary>
        public List<string> ListSystemThemes()
        {
            return new DirectoryInfo(Path.Combine(_applicationPath, Constants.THEMES_PATH)).GetDirectories().Select(folder => folder.Name).ToList();
        }

        public void SetTheme(string themeName)
        {
            // Done before merging so the clear cannot touch the new theme's files.
            Application.Current.Resources.Clear();
            // Only the files an earlier call merged are removed; the dictionaries that modules
            // merged stay.
            foreach (ResourceDictionary themeDictionary in _resourceDictionary.Values)
            {
                Application.Current.Resources.MergedDictionaries.Remove(themeDictionary);
            }
            _resourceDictionary.Clear();
            List<string> themeFilesOrder;
            // For theme "Dark" this opens <base>\Styles\Themes\Dark\ThemeFilesOrder.json; an
            // unknown theme name makes the reader throw after the resources were already cleared
            // and before anything is merged.
            using (var sr = new StreamReader(Path.Combine(_applicationPath, Constants.THEMES_PATH, themeName, Constants.THEME_FILES_ORDER_FILE_NAME)))
            {
                themeFilesOrder = JsonConvert.DeserializeObject<ThemeFilesOrder>(sr.ReadToEnd()).DefaultFilesOrder;
            }
            // Files are merged in the listed order, in front of the modules' dictionaries as on the
            // first call; when two files define the same key, WPF lookup finds the one merged later.
            var position = 0;
            foreach (string xamlFile in themeFilesOrder)
            {
                // Each name is resolved inside the theme folder and turned into an absolute file
                // URI.
                var themeDictionary = new ResourceDictionary { Source = new Uri(Path.Combine(_applicationPath, Constants.THEMES_PATH, themeName, xamlFile)) };
                Application.Current.Resources.MergedDictionaries.Insert(position++, themeDictionary);
                _resourceDictionary[xamlFile] = themeDictionary;
            }
            // Each colour is set only when its setting converts; otherwise the Palette keeps its
            // previous value.
            if (GetColorFromAppSettingsKey(Constants.PALETTE_ACCENTCOLOR, out Color accentColor))
                Palette.AccentColor = accentColor;
            if (GetColorFromAppSettingsKey(Constants.PALETTE_MAIN_COLOR, out Color mainColor))
                Palette.MainColor = mainColor;
            if (GetColorFromAppSettingsKey(Constants.PALETTE_MEDIUM_COLOR, out Color mediumColor))
                Palette.MediumColor = mediumColor;
            if (GetColorFromAppSettingsKey(Constants.PALETTE_HIGH_COLOR, out Color highColor))
                Palette.HighColor = highColor;
            if (GetColorFromAppSettingsKey(Constants.PALETTE_LOW_COLOR, out Color lowColor))
                Palette.LowColor = lowColor;
            if (GetColorFromAppSettingsKey(Constants.PALETTE_INVERTED_COLOR, out Color invColor))
                Palette.InvertedColor = invColor;
            if (GetColorFromAppSettingsKey(Constants.PALETTE_INVERTED_FOREGROUND_COLOR, out Color invFColor))
                Palette.InvertedForegroundColor = invFColor;
            if (GetColorFromAppSettingsKey(Constants.PALETTE_MAIN_FOREGROUND_COLOR, out Color mainFColor))
                Palette.MainForegroundColor = mainFColor;
            if (GetColorFromAppSettingsKey(Constants.PALETTE_EFFECT_HIGH_COLOR, out Color effectHighColor))
                Palette.EffectHighColor = effectHighColor;
            if (GetColorFromAppSettingsKey(Constants.PALETTE_EFFECT_LOW_COLOR, out Color effectLowColor))
                Palette.EffectLowColor = effectLowColor;


            Palette.FontFamily = new FontFamily(AppSettingsHelper.GetValue<string>(Constants.PALETTE_FONT_FAMILY));
            Palette.FontFamilyLight = new FontFamily(AppSettingsHelper.GetValue<string>(Constants.PALETTE_FONT_FAMILY_LIGHT));
            Palette.FontFamilyStrong = new FontFamily(AppSettingsHelper.GetValue<string>(Constants.PALETTE_FONT_FAMILY_STRONG));
            Palette.FontSizeS = AppSettingsHelper.GetValue<double>(Constants.PALETTE_FONT_SIZE_S);
            Palette.FontSize = AppSettingsHelper.GetValue<double>(Constants.PALETTE_FONT_SIZE);
            Palette.FontSizeL = AppSettingsHelper.GetValue<double>(Constants.PALETTE_FONT_SIZE_L);
            Palette.FontSizeXL = AppSettingsHelper.GetValue<double>(Constants.PALETTE_FONT_SIZE_XL);
            Palette.FontSizeXXL = AppSettingsHelper.GetValue<double>(Constants.PALETTE_FONT_SIZE_XXL);


            // Recorded only after all settings have been applied, so an exception above leaves the
            // previous name reported.
            ApplicationCurrentTheme = themeName;


            // These assignments run after the settings values, so these ten colours are the ones
            // left in Palette when SetTheme returns.
            Palette.AccentColor = (Color)ColorConverter.ConvertFromString("#002F6C");
            Palette.MainColor = (Color)ColorConverter.ConvertFromString("#FFFFFFFF");
            Palette.MediumColor = (Color)ColorConverter.ConvertFromString("#FFCCCCCC");
            Palette.HighColor = (Color)ColorConverter.ConvertFromString("#FF767676");
            Palette.LowColor = (Color)ColorConverter.ConvertFromString("#FFE9E9E9");

            Palette.InvertedColor = (Color)ColorConverter.ConvertFromString("#FF000000");
            Palette.InvertedForegroundColor = (Color)ColorConverter.ConvertFromString("#FFFFFFFF");
            Palette.MainForegroundColor = (Color)ColorConverter.ConvertFromString("#FF000000");

            Palette.EffectHighColor = (Color)ColorConverter.ConvertFromString("#FFFFFFFF");
            Palette.EffectLowColor = (Color)ColorConverter.ConvertFromString("#FFE1E1E1");

        }

        /// <summary>
        /// Returns null before the first SetTheme that reaches the name assignment.
        /// </summary>
        public string GetCurrentTheme()
        {
            return ApplicationCurrentTheme;
        }

        /// <summary>
        /// Returns false only when ColorConverter yields null for the setting's text; text that is
        /// not a valid colour makes ConvertFromString throw instead, and that exception propagates
        /// out of SetTheme.
        /// </summary>
        private bool GetColorFromAppSettingsKey(string key, out Color color)
        {
            var colorValue = ColorConverter.ConvertFromString(AppSettingsHelper.GetValue<string>(key));
            if (colorValue == null)
            {
                color = default(Color);
                return false;
            }
            color = (Color) colorValue;
            return true;
        }

        #endregion
    }
}
