/*
 * Runs the Started and then the Completed notifications on a new dedicated thread. The operation
 * stays in the shared running list until both are done. Abort removes it, stops that thread and
 * raises Aborted.
 */
using System.Threading;
using DorsaTra.Utilities.Miscellaneous.Interfaces;

namespace DorsaTra.Utilities.Miscellaneous
{
    public class AsyncOperation : Operation, IAsyncOperation
    {
        private Thread _thread;

        public override void Start()
        {
            lock (RunningOperations)
                RunningOperations.Add(this);
            // Handlers run on this new thread, not on the caller's thread.
            _thread = new Thread(() =>
            {
                try
                {
                    RaiseStartedEvent();
                    RaiseCompletedEvent();
                }
                catch
                {
                    // ignored
                }
                finally
                {
                    lock (RunningOperations)
                        RunningOperations.Remove(this);
                }
            });
            _thread.Start();
        }

        public override void Abort()
        {
            try
            {
                lock (RunningOperations)
                    RunningOperations.Remove(this);
                _thread?.Abort();
                RaiseAbortedEvent();
            }
            catch
            {
                // ignored
            }
        }
    }
}
