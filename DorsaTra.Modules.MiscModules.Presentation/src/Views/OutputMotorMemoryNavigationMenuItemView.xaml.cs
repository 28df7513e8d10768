/*
 * Code-behind for the motor memory output menu item. The parameterless constructor only loads the
 * XAML; the other one first hands OutputMotorMemoryMenuItemViewModel to the UserControlViewBase
 * constructor.
 */
using System.Windows;
using DorsaTra.Modules.MiscModules.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.MiscModules.Presentation.Views
{
    /// <annotation keyId="2.1.MIS.VAN.OMM"/>
    public partial class OutputMotorMemoryNavigationMenuItemView : UserControlViewBase
    {
        public OutputMotorMemoryNavigationMenuItemView()
        {
            InitializeComponent();
        }

        public OutputMotorMemoryNavigationMenuItemView(OutputMotorMemoryMenuItemViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
