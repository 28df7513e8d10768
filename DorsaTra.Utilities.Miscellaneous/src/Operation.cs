/*
 * A base operation that raises Started and then Completed, synchronously on the calling thread.
 * While it runs, it is tracked in a static list shared by every kind of operation. Each raise
 * calls the event's handlers first and then the matching virtual hook. Derived types reuse these
 * raise methods and the list from other threads.
 */
using System;
using System.Collections.Generic;
using DorsaTra.Utilities.Miscellaneous.Implementation;
using DorsaTra.Utilities.Miscellaneous.Interfaces;

namespace DorsaTra.Utilities.Miscellaneous
{
    internal delegate void UIDelegate();

    public class Operation : IOperation
    {
        /// <summary>
        /// This list is shared by all instances and subclasses. Operations are added on Start and
        /// removed after Completed or on Abort.
        /// </summary>
        internal static List<Operation> RunningOperations = new List<Operation>();

        public event EventHandler<OperationEventArgs> Started;
        public event EventHandler<OperationEventArgs> Completed;
        public event EventHandler<OperationEventArgs> Aborted;

        public IDictionary<string, object> Parameters { get; set; }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnCompleted()
        {
        }

        public virtual void Start()
        {
            lock (RunningOperations)
                RunningOperations.Add(this);

            try
            {
                RaiseStartedEvent();
                RaiseCompletedEvent();
            }
            finally
            {
                // This step runs even if a handler throws, so the operation leaves the list.
                lock (RunningOperations)
                    RunningOperations.Remove(this);
            }
        }

        protected virtual void OnAborted()
        {
        }

        public virtual void Abort()
        {
            RaiseAbortedEvent();
            lock (RunningOperations)
                RunningOperations.Remove(this);
        }

        protected void RaiseStartedEvent()
        {
            RaiseEvent(Started);
            OnStart();
        }

        protected void RaiseAbortedEvent()
        {
            RaiseEvent(Aborted);
            OnAborted();
        }

        protected void RaiseCompletedEvent()
        {
            RaiseEvent(Completed);
            OnCompleted();
        }

        private void RaiseEvent(EventHandler<OperationEventArgs> eventHandler)
        {
            // The handler arrives as a parameter, so the null check and the call use the same
            // snapshot of the event.
            if (eventHandler != null)
                eventHandler(this, new OperationEventArgs(this));
        }
    }
}
