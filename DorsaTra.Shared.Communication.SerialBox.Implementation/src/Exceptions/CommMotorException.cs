/*
 * Thrown by CommMotor when a motor request cannot be made, for example on a closed serial port.
 */
using System;
using DorsaTra.Utilities.ExceptionHandling;

namespace DorsaTra.Shared.Communication.SerialBox.Implementation
{
    public class CommMotorException : ExceptionBase
    {
        public CommMotorException()
        {
        }

        public CommMotorException(string message) : base(message)
        {
        }

        public CommMotorException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
