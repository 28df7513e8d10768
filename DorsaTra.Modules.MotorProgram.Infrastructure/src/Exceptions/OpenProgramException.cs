/*
 * Exception deriving from MotorProgramException, so catching that base also catches it;
 * constructors only forward message and inner exception.
 */
using System;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions
{
    public class OpenProgramException : MotorProgramException
    {
        public OpenProgramException()
        {
        }

        public OpenProgramException(string message) : base(message)
        {
        }

        public OpenProgramException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
