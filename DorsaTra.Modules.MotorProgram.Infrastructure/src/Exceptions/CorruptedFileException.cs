/*
 * Exception deriving from MotorProgramException, so a handler catching MotorProgramException also
 * catches it; each constructor only forwards message and inner exception to the base.
 */
using System;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions
{
    public class CorruptedFileException : MotorProgramException
    {
        public CorruptedFileException()
        {
        }

        public CorruptedFileException(string message) : base(message)
        {
        }

        public CorruptedFileException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
