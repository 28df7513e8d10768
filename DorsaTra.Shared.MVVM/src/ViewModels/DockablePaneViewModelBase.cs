/*
 * A base for view models of dockable tool panes. It declares where the pane starts docked, its
 * header and its serialization tag. It keeps a change-notifying pin state and gives defaults for
 * the close, pin and inner dock options.
 */
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using System;
using System.Runtime.InteropServices;

namespace DorsaTra.Shared.MVVM.ViewModels
{
	/// <summary>
	/// RadPaneViewBase reads Header and IsPinned from this type when the view is built.
	/// </summary>
	public abstract class DockablePaneViewModelBase : RegionContentViewModelBase, IDockablePaneViewModel
	{
		/// <summary>
		/// Start position of docking.
		/// </summary>
		public abstract DockingState Position { get; }
		/// <summary>
		/// Gets the header.
		/// </summary>
		/// <value>
		/// The header.
		/// </value>
		public abstract string Header { get; }

		/// <summary>
		/// Each derived pane must supply this tag.
		/// </summary>
		public abstract string SerializationTag { get; }

		private bool _isPinned;

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="DockablePaneViewModelBase"/> is pinned.
		/// </summary>
		/// <value>
		///   <c>true</c> if pinned; otherwise, <c>false</c>.
		/// </value>
		public virtual bool IsPinned
		{
			get { return _isPinned; }
			// SetProperty raises PropertyChanged only when the value actually changes. The pane
			// view copies the value only when it is built.
			set { SetProperty(ref _isPinned, value); }
		}

		/// <summary>
		/// Gets the inner dock position.
		/// </summary>
		/// <value>
		/// The inner dock position.
		/// </value>
        /// <remarks>
        /// This should be set to anything except DockingInnerState.Center
        /// </remarks>
		public virtual DockingInnerState? InnerDockPosition => null;

		/// <summary>
		/// Gets a value indicating whether this pane can float.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance can float; otherwise, <c>false</c>.
		/// </value>
		public abstract bool CanFloat { get; }
		/// <summary>
		/// Gets a value indicating whether this instance can user close.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance can user close; otherwise, <c>false</c>.
		/// </value>
		public virtual bool CanUserClose => true;
		/// <summary>
		/// Gets a value indicating whether this instance can user pin.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance can user pin; otherwise, <c>false</c>.
		/// </value>
		public virtual bool CanUserPin => true;

		/// <summary>
		/// This is a separate handle from the ones the base classes hold, and each class releases
		/// its own.
		/// </summary>
		private readonly SafeHandle _handle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

		protected DockablePaneViewModelBase()
			: base()
		{
		}

        private bool _disposed;

		/// <summary>
		/// Releases this handle once, then passes the call to the region content base.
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
