/*
 * Wraps an unexpected failure that occurred while reading a setting. It keeps the key and builds
 * its message from it, while the inner exception carries the cause.
 */
using DorsaTra.Utilities.ExceptionHandling;
using System;

namespace DorsaTra.Utilities.Miscellaneous.Exceptions
{
    public class GetValueException : ExceptionBase
    {
        internal GetValueException(string key, Exception innerException) : base(null, innerException)
        {
            this.Key = key;
        }

        public string Key { get; private set; }

        public override string Message
        {
            get { return $"An unexpected exception occured while getting a value for the key \"{Key}\". See inner exception for details."; }
        }
    }
}
