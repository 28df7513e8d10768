/*
 * Contract for an operation that is begun with Start and stopped with Abort, with Started,
 * Completed and Aborted events. Parameters holds named inputs as object values.
 */
using System;
using System.Collections.Generic;

namespace DorsaTra.Utilities.Miscellaneous.Interfaces
{
    public interface IOperation
    {
        event EventHandler<OperationEventArgs> Started;
        event EventHandler<OperationEventArgs> Completed;
        event EventHandler<OperationEventArgs> Aborted;

        IDictionary<string, object> Parameters { get; set; }

        void Start();
        void Abort();
    }
}
