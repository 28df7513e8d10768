/*
 * Exception deriving from MotorProgramException, so catching that base also catches it;
 * constructors only forward message and inner exception.
 */
using System;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions
{
    public class SaveProgramException : MotorProgramException
    {
        public SaveProgramException()
        {
        }

        public SaveProgramException(string message) : base(message)
        {
        }

        public SaveProgramException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
