/*
 * Code-behind for the rollback menu item. Its view model type is
 * ToolboxDowngradeNavigationMenuItemViewModel. The parameterless constructor only loads the XAML;
 * the other one first passes that view model to UserControlViewBase.
 */
using System.Windows;
using DorsaTra.Modules.MiscModules.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.MiscModules.Presentation.Views
{
    /// <annotation keyId="2.1.MIS.VAN.TBD"/>
    public partial class ToolboxRollbackNavigationMenuItemView : UserControlViewBase
    {
        public ToolboxRollbackNavigationMenuItemView()
        {
            InitializeComponent();
        }

        public ToolboxRollbackNavigationMenuItemView(ToolboxDowngradeNavigationMenuItemViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
