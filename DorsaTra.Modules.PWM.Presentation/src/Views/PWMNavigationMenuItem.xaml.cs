/*
 * Code-behind for the module's navigation menu entry. Both constructors load the XAML layout, and
 * the second first hands its view model to the base class.
 */
using DorsaTra.Modules.PWM.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.PWM.Presentation.Views
{
    /// <summary>
    /// Interaction logic for PWMNavigationMenuItem.xaml
    /// </summary>
    public partial class PWMNavigationMenuItem : UserControlViewBase
    {
        public PWMNavigationMenuItem()
        {
            this.InitializeComponent();
        }

        public PWMNavigationMenuItem(PWMNavigationMenuItemViewModel viewModel)
            : base(viewModel)
        {
            this.InitializeComponent();
        }
    }
}
