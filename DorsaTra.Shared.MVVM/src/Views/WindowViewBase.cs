/*
 * A WPF Window base that acts as a view. Its view model is also set as the DataContext, and it
 * releases its own handle through the standard dispose pattern.
 */
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using DorsaTra.Shared.MVVM.Views.Interfaces;
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace DorsaTra.Shared.MVVM.Views
{
	public abstract class WindowViewBase : Window, IView, IDisposable
	{
		public WindowViewBase()
			: base()
		{

		}

		public WindowViewBase(IViewModel viewModel)
			: this()	
		{
			this.ViewModel = viewModel;
		}

		private IViewModel _viewModel;		

		/// <summary>
		/// The setter also sets the DataContext, so window bindings resolve against the view model.
		/// </summary>
		public IViewModel ViewModel
		{
			get { return _viewModel; }
			set
			{
				_viewModel = value;
				this.DataContext = value;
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
		/// The _disposed guard keeps the handle from being released twice.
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
