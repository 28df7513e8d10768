/*
 * Carries the operation that raised an event, so Started, Completed and Aborted handlers can reach
 * the operation itself.
 */
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using System;

namespace DorsaTra.Utilities.Miscellaneous
{
    public class OperationEventArgs : EventArgs
    {
        public IOperation Operation { get; private set; }

        public OperationEventArgs(IOperation operation)
        {
            this.Operation = operation;
        }
    }
}
