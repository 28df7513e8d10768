/*
 * A base for view models of dockable content panes. It requires a header and a serialization tag,
 * lets closing go ahead by default, and adds its own disposal step before the region content base.
 */
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using System;
using System.Runtime.InteropServices;

namespace DorsaTra.Shared.MVVM.ViewModels
{
	public abstract class DockableContentPaneViewModelBase : RegionContentViewModelBase, IDockableContentPaneViewModel, IRequestClose
	{
		public abstract string Header { get; set; }

		public abstract string SerializationTag { get; }

		private readonly SafeHandle _handle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

		protected DockableContentPaneViewModelBase()
			: base()
		{
		}

        private bool _disposed;

		/// <summary>
		/// Releases this class's handle once, then always passes the call on to the base classes.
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

	    /// <summary>
	    /// Returning true lets the close continue; overrides can return false to refuse it.
	    /// </summary>
	    public virtual bool OnClosing()
	    {
	        return true;
	    }
	}
}
