/*
 * Exception deriving directly from ExceptionBase, not MotorProgramException, so handlers for
 * MotorProgramException miss it; its three constructors simply pass their arguments to the base.
 */
using System;
using DorsaTra.Utilities.ExceptionHandling;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions
{
    public class LabelEditorException : ExceptionBase
    {
        public LabelEditorException()
        {
        }

        public LabelEditorException(string message)
            : base(message)
        {
        }

        public LabelEditorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
