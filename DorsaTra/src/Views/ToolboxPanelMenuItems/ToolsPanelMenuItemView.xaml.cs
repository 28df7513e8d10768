/*
 * Menu entry view for the tools panel; besides loading its XAML it exposes a constant ordering
 * value through IOrder.
 */
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.ViewModels.ToolboxPanelMenuItemsViewModels;

namespace DorsaTra.Views.ToolboxPanelMenuItems
{
    /// <summary>
    /// Interaction logic for ToolsPanelMenuItemView.xaml
    /// </summary>
    public partial class ToolsPanelMenuItemView : UserControlViewBase, IOrder
    {
        public ToolsPanelMenuItemView()
        {
            InitializeComponent();
        }

        public ToolsPanelMenuItemView(ToolPanelMenuItemViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fixed at 1, one less than UtilitiesPanelMenuItemView's 2, so the two entries always
        /// compare in the same order.
        /// </summary>
        public float OrderIndex
        {
            get { return 1; }
        }


    }
}
