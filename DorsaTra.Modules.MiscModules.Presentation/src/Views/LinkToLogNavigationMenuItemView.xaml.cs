/*
 * Code-behind for the logs-folder menu item. The parameterless constructor only loads the XAML;
 * the other one first passes LinkToLogNavigationMenuItemViewModel to the UserControlViewBase
 * constructor.
 */
using System.Windows;
using DorsaTra.Modules.MiscModules.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.MiscModules.Presentation.Views
{
    /// <annotation keyId="2.1.MIS.VAN.LTL"/>
    public partial class LinkToLogNavigationMenuItemView : UserControlViewBase
    {
        public LinkToLogNavigationMenuItemView()
        {
            InitializeComponent();
        }

        public LinkToLogNavigationMenuItemView(LinkToLogNavigationMenuItemViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
