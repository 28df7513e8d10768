/*
 * Defines the module's exception type, which derives from ExceptionBase and hands the message and
 * inner exception to it through three constructors.
 */
using DorsaTra.Utilities.ExceptionHandling;
using System;

namespace DorsaTra.Modules.ApplicationList.Infrastructure.Exceptions
{
    public class ApplicationListException : ExceptionBase
    {
        public ApplicationListException() { }
        public ApplicationListException(string message)
            : base(message) { }
        public ApplicationListException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
