/*
 * Menu view listing the toolbox panels; both constructors load the XAML, and the one taking a
 * ToolBoxPanelsMenuViewModel first gives it to the base view.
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
        public ToolBoxPanelsMenuView() : base()
        {
            InitializeComponent();
        }
        public ToolBoxPanelsMenuView(ToolBoxPanelsMenuViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
