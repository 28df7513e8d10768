/*
 * Declares an internal exception derived from ExceptionBase, so only code inside this assembly can
 * throw it or catch it by its own type.
 */
namespace DorsaTra.Shared.Communication.SerialBox.Exceptions
{
    using DorsaTra.Utilities.ExceptionHandling;
    using System;

    internal class DevelopmentUnitTestException : ExceptionBase
    {
        public DevelopmentUnitTestException()
        {
        }

        public DevelopmentUnitTestException(string message) : base(message)
        {
        }

        public DevelopmentUnitTestException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
