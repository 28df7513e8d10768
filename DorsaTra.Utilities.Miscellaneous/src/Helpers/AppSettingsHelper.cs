/*
 * Reads one application setting by key and converts its text to the requested type. GetValue looks
 * up the raw string and hands it to ConvertValue. When canThrowException is false, a missing or
 * unconvertible value quietly yields the caller's default, or the type's default when none is
 * given. When it is true, typed exceptions are raised instead, and conversion failures are tagged
 * with the key before they are rethrown.
 */
using DorsaTra.Utilities.Miscellaneous.Exceptions;
using System;
using System.Configuration;

namespace DorsaTra.Utilities.Miscellaneous.Helpers
{
    public class AppSettingsHelper
    {
        /// <summary>
        /// A missing or unconvertible value returns getDefaultValue() when supplied, otherwise
        /// default(TResult), for example 0 for int or null for string, unless canThrowException is
        /// true.
        /// </summary>
        public static TResult GetValue<TResult>(string key, Func<TResult> getDefaultValue = null, bool canThrowException = false)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }

            var result = default(TResult);
            var appConfigValue = ConfigurationManager.AppSettings[key];

            try
            {
                if (appConfigValue == null)
                {
                    if (canThrowException)
                    {
                        throw new ValueNullException(key);
                    }

                    result = getDefaultValue != null ? getDefaultValue() : default(TResult);
                }
                else
                {
                    result = ConvertValue<TResult>(appConfigValue, canThrowException || getDefaultValue != null);
                }
            }
            catch (ValueNullException)
            {
                throw;
            }
            catch (ValueConvertException ex)
            {
                if (!canThrowException)
                {
                    return getDefaultValue();
                }
                // ConvertValue does not know the key, so it is attached here before the same
                // exception object is rethrown.
                ex.Key = key;
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped with the key only when throwing is allowed;
                // otherwise the default result is returned.
                if (canThrowException)
                {
                    throw new GetValueException(key, ex);
                }
            }

            return result;
        }

        private static TResult ConvertValue<TResult>(string value, bool canThrowException)
        {
            try
            {
                // Convert.ChangeType parses the text, so "42" becomes the int 42, while "abc" for
                // int throws and is handled below.
                return (TResult)Convert.ChangeType(value, typeof(TResult));
            }
            catch (Exception ex)
            {
                if (canThrowException)
                {
                    throw new ValueConvertException(value, typeof(TResult), ex);
                }

                return default(TResult);
            }
        }
    }
}
