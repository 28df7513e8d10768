/*
 * Runs the Started and Completed notifications on the dispatcher taken from the current WPF
 * application. It can block until they finish, or queue them and return. Exceptions from Completed
 * handlers are swallowed, but exceptions from Started handlers reach the caller. On every path,
 * including a throwing Started handler, the operation is then removed from the shared running list.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using DorsaTra.Utilities.Miscellaneous.Interfaces;

namespace DorsaTra.Utilities.Miscellaneous
{
    public class AsyncUIOperation : Operation, IAsyncUIOperation
    {
        private static readonly Dispatcher _dispatcher;

        /// <summary>
        /// The dispatcher is captured once for the whole type, so Application.Current must exist
        /// before this class is first used.
        /// </summary>
        static AsyncUIOperation()
        {
            _dispatcher = Application.Current.Dispatcher;
        }

        public bool CanAccess => _dispatcher.CheckAccess();

        public void BeginStart()
        {
            lock (RunningOperations)
                RunningOperations.Add(this);

            // Already on the dispatcher thread, so the handlers run inline and finish before
            // BeginStart returns.
            if (CanAccess)
            {
                RunHandlers();
                return;
            }

            _dispatcher.BeginInvoke((Action) RunHandlers);
        }

        public override void Start()
        {
            lock (RunningOperations)
                RunningOperations.Add(this);
            // Invoke blocks the caller until the handlers have run on the dispatcher thread.
            _dispatcher.Invoke(RunHandlers);
        }

        private void RunHandlers()
        {
            try
            {
                RaiseStartedEvent();
                try
                {
                    RaiseCompletedEvent();
                }
                catch
                {
                    // ignored
                }
            }
            finally
            {
                // Also after a Started handler throws, so the operation leaves the list.
                lock (RunningOperations)
                    RunningOperations.Remove(this);
            }
        }
    }
}
