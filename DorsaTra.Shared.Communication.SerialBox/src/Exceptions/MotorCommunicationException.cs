/*
 * Declares a public exception derived from ExceptionBase; its constructors add no state and hand
 * any message and inner exception unchanged to the base class.
 */
namespace DorsaTra.Shared.Communication.SerialBox.Exceptions
{
    using DorsaTra.Utilities.ExceptionHandling;
    using System;

    public class MotorCommunicationException : ExceptionBase
    {
        public MotorCommunicationException()
        {
        }

        public MotorCommunicationException(string message) : base(message)
        {
        }

        public MotorCommunicationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
