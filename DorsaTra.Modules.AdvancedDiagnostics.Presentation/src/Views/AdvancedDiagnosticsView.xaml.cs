/*
 * Code-behind for the advanced diagnostics wizard pane.
 */
using DorsaTra.Modules.AdvancedDiagnostics.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.AdvancedDiagnostics.Presentation.Views
{
    public partial class AdvancedDiagnosticsView : RadDocumentPaneViewBase
    {
        /// <summary>
        /// Parameterless form lets XAML or a designer build the pane without its view model.
        /// </summary>
        public AdvancedDiagnosticsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Form taking the wizard's view model, passed on to the base pane.
        /// </summary>
        public AdvancedDiagnosticsView(AdvancedDiagnosticsViewModel viewModel) : base(viewModel)
        {
            // Loads the markup here too, since this constructor doesn't chain to the other.
            InitializeComponent();
        }
    }
}
