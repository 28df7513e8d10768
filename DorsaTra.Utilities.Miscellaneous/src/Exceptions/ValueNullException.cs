/*
 * Reports a setting key that has no entry in the application configuration and names that key in
 * its message.
 */
using DorsaTra.Utilities.ExceptionHandling;

namespace DorsaTra.Utilities.Miscellaneous.Exceptions
{
    public class ValueNullException : ExceptionBase
    {
        internal ValueNullException(string key)
        {
            this.Key = key;
        }

        public string Key { get; }

        public override string Message
        {
            get { return $"Failed to get a value for the key \"{Key}\" in the App.config file."; }
        }
    }
}
