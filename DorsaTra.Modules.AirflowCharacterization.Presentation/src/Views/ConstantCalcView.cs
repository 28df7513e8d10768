/*
 * Hosts the constant calculator pane around the view model passed in at construction, and routes
 * the help button click to that view model's help action.
 */
using System.Windows;

using DorsaTra.Modules.AirflowCharacterization.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

using Telerik.Windows.Controls;

namespace DorsaTra.Modules.AirflowCharacterization.Presentation.Views
{
	/// <summary>
	/// Interaction logic for ConstantCalcView.xaml
	/// </summary>
	public partial class ConstantCalcView : RadPaneViewBase
	{
		public ConstantCalcView(ConstantCalcViewModel viewModel)
			: base(viewModel)
		{
			InitializeComponent();
		}
        /// <summary>
        /// Casts ViewModel back to ConstantCalcViewModel, so it relies on the view model still
        /// being the one the constructor received.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            (ViewModel as ConstantCalcViewModel).HelpCommandExecute();
        }
    }
}
