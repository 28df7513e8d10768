/*
 * Base class for the seven other exceptions here that derive from it, letting one catch handle
 * them all; it derives from ExceptionBase and only forwards its arguments.
 */
using System;
using DorsaTra.Utilities.ExceptionHandling;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions
{
    public class MotorProgramException : ExceptionBase
    {
        public MotorProgramException()
        {
        }

        public MotorProgramException(string message) : base(message)
        {
        }

        public MotorProgramException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
