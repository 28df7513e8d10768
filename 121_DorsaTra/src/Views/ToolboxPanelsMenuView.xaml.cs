/*
 * Menu view listing the toolbox panels; the constructor taking a ToolBoxPanelsMenuViewModel gives
 * it to the base view and loads the XAML.
 */
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.ViewModels;

namespace DorsaTra.Views
{
    /// <summary>
    /// Interaction logic for ToolboxPanelsMenuView.xaml
    /// </summary>
    public partial class ToolBoxPanelsMenuView : UserControlViewBase
    {
        public ToolBoxPanelsMenuView() : base() { }
        public ToolBoxPanelsMenuView(ToolBoxPanelsMenuViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
