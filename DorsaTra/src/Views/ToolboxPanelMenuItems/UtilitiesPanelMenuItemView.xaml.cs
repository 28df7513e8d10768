/*
 * Menu entry view for the utilities panel, taking an optional view model and reporting a fixed
 * position through IOrder.
 */
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.ViewModels.ToolboxPanelMenuItemsViewModels;

namespace DorsaTra.Views.ToolboxPanelMenuItems
{
    /// <summary>
    /// Interaction logic for UtilitiesPanelMenuItemView.xaml
    /// </summary>
    public partial class UtilitiesPanelMenuItemView : UserControlViewBase, IOrder
    {
        public UtilitiesPanelMenuItemView()
        {
            InitializeComponent();
        }

        public UtilitiesPanelMenuItemView(UtilitiesPanelMenuItemViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fixed at 2, against 1 for ToolsPanelMenuItemView, which sets the relative position of
        /// the two entries.
        /// </summary>
        public float OrderIndex
        {
            get { return 2; }
        }
    }
}
