/*
 * A RadDocumentPane base that acts as a view. It applies the shared pane style and takes its
 * header from the view model. When the view model takes part in region content, it binds the
 * pane's activation two-way to that view model.
 */
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using DorsaTra.Shared.MVVM.Views.Interfaces;
using System.Windows;
using System.Windows.Data;
using Telerik.Windows.Controls;
using DorsaTra.Shared.Navigation.Interfaces;
using Telerik.Windows.Controls.Docking;

namespace DorsaTra.Shared.MVVM.Views
{
	public abstract class RadDocumentPaneViewBase : RadDocumentPane, IView
	{
		private IViewModel _viewModel;

		public RadDocumentPaneViewBase()
		{
			// A resource reference, not a fixed Style, so the style is applied when the keyed
			// resource exists and changes if the resource is replaced.
			SetResourceReference(StyleProperty, MVVM.Constants.PANE_DEFAULT_STAYLE);
		}

		public RadDocumentPaneViewBase(IViewModel viewModel)
			: this()
		{
			// This must come before the binding below: the binding has no Source, so it resolves
			// against the DataContext that this setter assigns.
			ViewModel = viewModel;
			var paneModel = viewModel as IDockableContentPaneViewModel;
			if (paneModel != null)
			{
				// The header is copied once; later changes to paneModel.Header do not reach the
				// pane.
				Header = paneModel.Header;
			}

			// With the TwoWay binding and the PropertyChanged trigger, the view model's IsActive
			// is updated as soon as the pane is activated or deactivated, and the reverse also
			// holds.
			if (viewModel is IRegionContent)
			{
				var isActiveBinding = new Binding
				{
					Path = new System.Windows.PropertyPath("IsActive"),
					Mode = BindingMode.TwoWay,
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				};

				SetBinding(RadPane.IsActiveProperty, isActiveBinding);
			}
		}

        private void RadDocumentPaneViewBase_PreviewClose(object sender, StateChangeEventArgs e)
        {
        }

        /// <summary>
        /// Setting the view model also replaces the DataContext, so bindings follow the new
        /// instance.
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
