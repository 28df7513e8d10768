/*
 * Exception deriving from MotorProgramException, so catching that base type also catches it; the
 * constructors add nothing beyond passing message and inner exception upward.
 */
using System;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions
{
    public class CorruptedMetadataException : MotorProgramException
    {
        public CorruptedMetadataException()
        {
        }

        public CorruptedMetadataException(string message) : base(message)
        {
        }

        public CorruptedMetadataException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
