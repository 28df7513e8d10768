/*
 * Implements the dispose pattern: Dispose and the finalizer both call the virtual Dispose(bool),
 * whose flag makes every later call return early.
 */
using System;

namespace DorsaTra.Modules.ApplicationList.Infrastructure.Abstract
{
    public class DisposableBase : IDisposable
    {
        private bool disposed = false;

        public void Dispose()
        {
            this.Dispose(true);
            // Skips finalization once the object has been disposed explicitly.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            this.disposed = true;
        }

        ~DisposableBase()
        {
            this.Dispose(false);
        }
    }
}
