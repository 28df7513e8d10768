/*
 * Dialog content for chart export options that takes its view model through the base constructor;
 * both buttons only close the hosting window.
 */
using System.Windows;
using System.Windows.Controls;
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.Shared.UIControls.PerformanceChartControl.ViewModels;

namespace DorsaTra.Shared.UIControls.PerformanceChartControl
{
    /// <summary>
    /// Interaction logic for Chart Export Output Options View.
    /// </summary>
    public partial class ChartExportOptionsView : UserControlViewBase
    {
        public ChartExportOptionsView(ChartExportOptionsViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }


        /// <summary>
        /// When the view is not inside a window, nothing is closed.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this)?.Close();
        }
    }
}
