/*
 * Factory contract for synchronous, asynchronous and UI-asynchronous operations, plus application
 * shutdown and restart. Each factory takes a required Started handler, optional Completed and
 * Aborted handlers and an optional parameter dictionary. These match the events and Parameters of
 * IOperation.
 */
using System;
using System.Collections.Generic;

namespace DorsaTra.Utilities.Miscellaneous.Interfaces
{
    public interface IMiscellaneous
    {
        IAsyncUIOperation AsyncUIOperation(EventHandler<OperationEventArgs> onStarted,
            EventHandler<OperationEventArgs> onCompleted = null,
            EventHandler<OperationEventArgs> onAborted = null,
            IDictionary<string, object> parameters = null);

        IAsyncOperation AsyncOperation(EventHandler<OperationEventArgs> onStarted,
            EventHandler<OperationEventArgs> onCompleted = null,
            EventHandler<OperationEventArgs> onAborted = null,
            IDictionary<string, object> parameters = null);

        IOperation Operation(EventHandler<OperationEventArgs> onStarted,
            EventHandler<OperationEventArgs> onCompleted = null,
            EventHandler<OperationEventArgs> onAborted = null,
            IDictionary<string, object> parameters = null);

        void ShutdownApplication();
        void RestartApplication();
    }
}
