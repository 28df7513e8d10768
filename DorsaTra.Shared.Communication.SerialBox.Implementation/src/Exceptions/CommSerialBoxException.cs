/*
 * Thrown by CommSerialBox when a box command cannot be made, for example on a closed serial port.
 */
using System;
using DorsaTra.Utilities.ExceptionHandling;

namespace DorsaTra.Shared.Communication.SerialBox.Implementation
{
    public class CommSerialBoxException : ExceptionBase
    {
        public CommSerialBoxException()
        {
        }

        public CommSerialBoxException(string message) : base(message)
        {
        }

        public CommSerialBoxException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
