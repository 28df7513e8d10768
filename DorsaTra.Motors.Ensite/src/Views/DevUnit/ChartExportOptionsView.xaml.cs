/*
 * A thin view over a chart export options view model; the parameterless constructor supplies a
 * fresh view model and chains to the other, so both paths run InitializeComponent.
 */
using DorsaTra.Shared.UIControls.PerformanceChartControl.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Motors.Ensite.Views.DevUnit
{
    /// <summary>
    /// Interaction logic for ChartExportOptionsView.xaml
    /// </summary>
    public partial class ChartExportOptionsView : UserControlViewBase
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public ChartExportOptionsView() :this(new ChartExportOptionsViewModel())
        {
        }

        /// <summary>
        /// gets an instance of the chart export options view with the provided view model
        /// </summary>
        /// <param name="viewModel">view model to be associated with this view</param>
        public ChartExportOptionsView(ChartExportOptionsViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
