/*
 * Exception deriving from MotorProgramException, so a handler for that base type also catches it;
 * the constructors only hand message and inner exception to the base.
 */
using System;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions
{
    public class MotorCommunicationException : MotorProgramException
    {
        public MotorCommunicationException()
        {
        }

        public MotorCommunicationException(string message) : base(message)
        {
        }

        public MotorCommunicationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

}
