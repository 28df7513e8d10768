/*
 * Code-behind for the docked log pane. It is built either bare or with a SerialLogViewModel handed
 * to RadPaneViewBase, and only the view-model constructor turns floating on.
 */
using DorsaTra.Modules.SerialLog.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.SerialLog.Presentation.Views
{
    /// <summary>
    /// Interaction logic for SerialLogView.xaml
    /// </summary>
    public partial class SerialLogView : RadPaneViewBase
    {
        public SerialLogView()
        {
            InitializeComponent();
        }

        public SerialLogView(SerialLogViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
            CanFloat = true;
        }
    }
}
