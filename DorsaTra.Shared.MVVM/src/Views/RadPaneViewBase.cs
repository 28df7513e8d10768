/*
 * A RadPane base that acts as a view. It turns off the context menu and floating, applies the
 * shared pane style, and copies the pin state and header from a dockable pane view model. For
 * region content it binds IsActive two-way to the view model.
 */
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using DorsaTra.Shared.MVVM.Views.Interfaces;
using System.Windows;
using System.Windows.Data;
using Telerik.Windows.Controls;
using DorsaTra.Shared.Navigation.Interfaces;

namespace DorsaTra.Shared.MVVM.Views
{
	public abstract class RadPaneViewBase : RadPane, IView
	{
		private IViewModel _viewModel;

		public RadPaneViewBase()
		{
			// A null template removes the pane's context menu, and CanFloat false keeps it docked,
			// whatever the view model's CanFloat says.
			ContextMenuTemplate = null;
			CanFloat = false;
			SetResourceReference(StyleProperty, MVVM.Constants.PANE_DEFAULT_STAYLE);
		}

		public RadPaneViewBase(IViewModel viewModel)
			: this()
		{
			ViewModel = viewModel;
			var paneModel = viewModel as IDockablePaneViewModel;
			if (paneModel != null)
			{
				// IsPinned and Header are copied once, so later changes on the view model do not
				// update the pane.
				IsPinned = paneModel.IsPinned;
				Header = paneModel.Header;
			}

			if (viewModel is IRegionContent)
			{
				var isActiveBinding = new Binding
				{
					Path = new PropertyPath("IsActive"),
					Mode = BindingMode.TwoWay,
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				};

				// This binding resolves against the DataContext set by the ViewModel setter above,
				// so that assignment must come first.
				SetBinding(IsActiveProperty, isActiveBinding);
			}
		}

		/// <summary>
		/// Assigning here also sets the DataContext, so the binding follows the new view model.
		/// </summary>
		public IViewModel ViewModel
		{
			get { return _viewModel; }
			set
			{
				_viewModel = value;
				DataContext = value;
			}
		}
	}
}
