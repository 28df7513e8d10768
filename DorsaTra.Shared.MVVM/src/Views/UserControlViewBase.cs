/*
 * A UserControl base that acts as a view and keeps its view model and DataContext in step in both
 * directions. The DataContext property hides the base one, so assigning an IViewModel through it
 * also updates ViewModel. Disposal follows the standard pattern with a guard against repeated
 * calls.
 */
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using DorsaTra.Shared.MVVM.Views.Interfaces;
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace DorsaTra.Shared.MVVM.Views
{
    public abstract class UserControlViewBase : UserControl, IView, IDisposable
    {
        private IViewModel _viewModel;

        public UserControlViewBase()
            :base()
        {
        }

        public UserControlViewBase(IViewModel viewModel)
            :this()
        {
            this.ViewModel = viewModel;
        }

        /// <summary>
        /// The setter goes through the hiding DataContext below, which sets _viewModel a second
        /// time to the same value.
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

        /// <summary>
        /// This hides the base property and does not override it, so it runs only when code assigns
        /// through this type. Bindings and assignments through a FrameworkElement reference set the
        /// base DataContext and leave _viewModel unchanged.
        /// </summary>
        public new object DataContext
        {
            get
            {
                return base.DataContext;
            }
            set {
                base.DataContext = value;
                var viewModel = value as IViewModel;
                // A value that is not an IViewModel, including null, changes DataContext but keeps
                // the previous view model.
                if (viewModel != null)
                {
                    _viewModel = viewModel;
                }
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
		/// Only the first call releases the handle; later calls return at once.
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
