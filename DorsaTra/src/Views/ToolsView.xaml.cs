/*
 * Docking pane for tools: one constructor just loads the XAML, the other also passes a
 * ToolsViewModel to the RadPaneViewBase base.
 */
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.ViewModels;

namespace DorsaTra.Views
{
    /// <summary>
    /// Interaction logic for ToolsView.xaml
    /// </summary>
    public partial class ToolsView : RadPaneViewBase
    {
        #region Constructors

        public ToolsView()
        {
            InitializeComponent();
        }

        public ToolsView(ToolsViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }

        #endregion

    }
}
