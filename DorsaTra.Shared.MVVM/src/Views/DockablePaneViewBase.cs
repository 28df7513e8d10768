/*
 * A view base for dockable panes that chains the region content view constructors and disposes its
 * own handle before the base class does.
 */
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using System;
using System.Runtime.InteropServices;

namespace DorsaTra.Shared.MVVM.Views
{
    public abstract class DockablePaneViewBase : RegionContentViewBase
    {
		private readonly SafeHandle _handle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

		public DockablePaneViewBase()
		    : base()
        {
        }

        public DockablePaneViewBase(IViewModel viewModel)
            : base(viewModel)
        {
        }

        private bool _disposed;

		/// <summary>
		/// Only the first call does work. The handle is released only when disposing is true, and
		/// the base Dispose always follows.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_disposed) return;
			if (disposing)
			{
				_handle.Dispose();
			}
			_disposed = true;
		    base.Dispose(disposing);
		}
	}
}
