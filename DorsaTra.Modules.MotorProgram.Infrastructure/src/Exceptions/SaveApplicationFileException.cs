/*
 * Exception deriving from MotorProgramException, so a MotorProgramException handler also catches
 * it; the constructors do nothing but pass message and inner exception along.
 */
using System;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions
{
    public class SaveApplicationFileException : MotorProgramException
    {
        public SaveApplicationFileException()
        {
        }

        public SaveApplicationFileException(string message) : base(message)
        {
        }

        public SaveApplicationFileException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
