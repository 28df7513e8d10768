/*
 * Code-behind for the module's navigation menu entry, with a parameterless constructor and one
 * that passes the supplied view model to the base view before loading the XAML.
 */
using System.Windows;
using DorsaTra.Modules.AirflowCharacterization.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.AirflowCharacterization.Presentation.Views
{
    public partial class AirflowCharacterizationNavigationMenuItemView : UserControlViewBase
    {
		public AirflowCharacterizationNavigationMenuItemView()
        {
            InitializeComponent();
        }

        public AirflowCharacterizationNavigationMenuItemView(
			AirflowCharacterizationNavigationMenuItemViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
