/*
 * Runs the Started and Completed notifications on the dispatcher taken from the current WPF
 * application. It can block until they finish, or queue them and return. Exceptions from Completed
 * handlers are swallowed, but exceptions from Started handlers reach the caller. On every path
 * that finishes, the operation is then removed from the shared running list.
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
            RunningOperations.Add(this);

            // Already on the dispatcher thread, so the handlers run inline and finish before
            // BeginStart returns.
            if (CanAccess)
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
                RunningOperations.Remove(this);
                return;
            }

            _dispatcher.BeginInvoke((Action) (() =>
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

                RunningOperations.Remove(this);

            }));
        }

        public override void Start()
        {
            RunningOperations.Add(this);
            // Invoke blocks the caller until the handlers have run on the dispatcher thread.
            _dispatcher.Invoke(() =>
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
                RunningOperations.Remove(this);
            });
        }
    }
}
