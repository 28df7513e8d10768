/*
 * Maps each supported language to its culture name, so the stored language setting can be turned
 * into a culture code.
 */
using System.Collections.Generic;
using System.Globalization;

namespace MELVAVEL.Shared.ApplicationSettings.Base.Constants
{
    public class Languages
    {
        private static readonly Dictionary<Enums.LanguageEnum, string> _codes = new Dictionary<Enums.LanguageEnum, string>()
        {
            { Enums.LanguageEnum.English, CultureInfo.GetCultureInfo("en-US").Name },
            { Enums.LanguageEnum.Spanish, CultureInfo.GetCultureInfo("es-MX").Name },
        };

        public static string GetCode(Enums.LanguageEnum languageEnum = Enums.LanguageEnum.English)
        {
            if (_codes.TryGetValue(languageEnum, out string result))
            {
                return result;
            }
            // Any value missing from the table, including an undefined cast, falls back to en-US
            // instead of failing.
            return CultureInfo.GetCultureInfo("en-US").Name;
        }
    }
}
