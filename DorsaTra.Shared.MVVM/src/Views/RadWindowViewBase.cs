/*
 * A RadWindow base that acts as a view and holds its view model as DataContext. Its handlers can
 * make the enclosing WPF Window show in the taskbar and keep the two window states equal in both
 * directions. It also implements the standard dispose pattern for its own handle.
 */
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using DorsaTra.Shared.MVVM.Views.Interfaces;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using Telerik.Windows.Controls;

namespace DorsaTra.Shared.MVVM.Views
{
	public class RadWindowViewBase : RadWindow, IView, IDisposable
	{
		public RadWindowViewBase()
			: base()
		{
			this.Opened += TaskbarRadWindow_Opened;
			this.Closed += TaskbarRadWindow_Closed;
			this.WindowStateChanged += TaskbarRadWindow_WindowStateChanged;
		}

		public RadWindowViewBase(IViewModel viewModel)
			: this()
		{
			ViewModel = viewModel;
		}

        /// <summary>
        /// Detaching StateChanged stops the host window from updating this instance after it has
        /// closed.
        /// </summary>
        void TaskbarRadWindow_Closed(object sender, WindowClosedEventArgs e)
        {
            if (window != null)
            {
                window.StateChanged -= window_StateChanged;
            }
        }

        /// <summary>
        /// ParentOfType finds the WPF Window that hosts this RadWindow. If none is found, the
        /// taskbar and state syncing are skipped.
        /// </summary>
        private void TaskbarRadWindow_Opened(object sender, RoutedEventArgs e)
        {
            window = this.ParentOfType<Window>();
            if (window != null)
            {
                window.ShowInTaskbar = true;
                window.StateChanged += window_StateChanged;
            }
        }

        /// <summary>
        /// Copies the host's state into this window. This relies on the Opened handler having
        /// stored the host in window.
        /// </summary>
        private void window_StateChanged(object sender, EventArgs e)
        {
            this.WindowState = this.window.WindowState;
        }

        /// <summary>
        /// Copies the state the other way. Before the window has opened, or without a host, window
        /// is null and nothing is copied.
        /// </summary>
        private void TaskbarRadWindow_WindowStateChanged(object sender, EventArgs e)
        {
            if (window != null)
            {
                this.window.WindowState = this.WindowState;
            }
        }

        private IViewModel _viewModel;

        /// <summary>
        /// The host window found when the window opens; it stays null until then.
        /// </summary>
        Window window;

		public IViewModel ViewModel
		{
			get { return _viewModel; }
			set
			{
				_viewModel = value;
				DataContext = value;
			}
		}


		private readonly SafeHandle _handle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

		private bool _disposed;

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Derived classes can override this and should call it so that the handle is released
		/// once.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
				return;

			if (disposing)
			{
				_handle.Dispose();
			}
		    _disposed = true;
		}
	}
}
