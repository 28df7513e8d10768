/*
 * Common base of the application's own exception types: carries a message and an optional inner
 * exception, nothing more.
 */
using System;

namespace DorsaTra.Utilities.ExceptionHandling
{
    public class ExceptionBase : Exception
    {
        public ExceptionBase()
        {
        }

        public ExceptionBase(string message) : base(message)
        {
        }

        public ExceptionBase(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
