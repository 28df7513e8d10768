/*
 * A view base for dockable content panes that only chains the region content view constructors and
 * adds its own guarded disposal step.
 */
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using System;
using System.Runtime.InteropServices;

namespace DorsaTra.Shared.MVVM.Views
{
    public abstract class DockableContentPaneViewBase : RegionContentViewBase
    {
		private readonly SafeHandle _handle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

		public DockableContentPaneViewBase()
		    : base()
        {
        }

        public DockableContentPaneViewBase(IViewModel viewModel)
            : base(viewModel)
        {
        }

        private bool _disposed;

		/// <summary>
		/// The _disposed flag makes repeated calls do nothing. The base disposal still runs after
		/// this class's own handle is released.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_disposed) return;
			if (disposing)
			{
				_handle.Dispose();
			}
		    _disposed = true;
			// Call base class implementation.
			base.Dispose(disposing);
		}
	}
}
