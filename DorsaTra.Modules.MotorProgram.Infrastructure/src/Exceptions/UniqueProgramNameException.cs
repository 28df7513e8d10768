/*
 * Exception deriving from MotorProgramException, so a handler for that base type catches it too;
 * each constructor just forwards message and inner exception to the base.
 */
using System;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions
{
    public class UniqueProgramNameException : MotorProgramException
    {
        public UniqueProgramNameException()
        {
        }

        public UniqueProgramNameException(string message)
            : base(message)
        {
        }

        public UniqueProgramNameException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
