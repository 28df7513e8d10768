/*
 * Code-behind for the navigation menu item: the parameterless constructor only loads the XAML,
 * while the other passes a SerialLogNavigationMenuItemViewModel to the base class before loading
 * it.
 */
using DorsaTra.Modules.SerialLog.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.SerialLog.Presentation.Views
{
    /// <summary>
	/// Interaction logic for SerialLogNavigationMenuItemView.xaml
	/// </summary>
	public partial class SerialLogNavigationMenuItemView : UserControlViewBase
    {
        public SerialLogNavigationMenuItemView()
        {
            InitializeComponent();
        }

        public SerialLogNavigationMenuItemView(SerialLogNavigationMenuItemViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
