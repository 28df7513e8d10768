/*
 * Code-behind for the BlaKBox report pane.
 */
using DorsaTra.Modules.BlakBoxReport.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.BlakBoxReport.Presentation.Views
{
    public partial class BlakBoxReportView : RadDocumentPaneViewBase
    {
        /// <summary>
        /// Calls only InitializeComponent and passes no view model to the base pane class.
        /// </summary>
        public BlakBoxReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model reaches the base pane before InitializeComponent runs.
        /// </summary>
        public BlakBoxReportView(BlakBoxReportViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
