/*
 * Docking pane for utilities, parallel to ToolsView: the parameterless constructor only loads the
 * XAML, while the other first hands a UtilitiesViewModel to the RadPaneViewBase base.
 */
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.ViewModels;

namespace DorsaTra.Views
{
    /// <summary>
    /// Interaction logic for UtilitiesView.xaml
    /// </summary>
    public partial class UtilitiesView : RadPaneViewBase
    {
        #region Constructors

        public UtilitiesView()
        {
            InitializeComponent();
        }

        public UtilitiesView(UtilitiesViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }

        #endregion
    }
}
