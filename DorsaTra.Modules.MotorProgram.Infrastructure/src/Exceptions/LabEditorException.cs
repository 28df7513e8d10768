/*
 * Exception deriving directly from ExceptionBase rather than MotorProgramException, so a catch
 * block for MotorProgramException does not catch it; constructors only forward to the base.
 */
using System;
using DorsaTra.Utilities.ExceptionHandling;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions
{
    public class LabEditorException : ExceptionBase
    {
        public LabEditorException()
        {
        }

        public LabEditorException(string message)
            : base(message)
        {
        }

        public LabEditorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
