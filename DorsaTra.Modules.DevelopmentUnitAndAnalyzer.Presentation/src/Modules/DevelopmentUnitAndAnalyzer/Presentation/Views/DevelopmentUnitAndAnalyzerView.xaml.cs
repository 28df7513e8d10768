/*
 * Code-behind for the development unit document pane. One constructor only builds the XAML
 * content, and the other also passes the injected view model to the RadDocumentPaneViewBase base.
 */
using DorsaTra.Modules.DevelopmentUnitAndAnalyzer.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

// ReSharper disable once CheckNamespace
namespace DorsaTra.Modules.DevelopmentUnitAndAnalyzer.Presentation.Views
{
    /// <summary>
    /// Interaction logic for DevelopmentUnitAndAnalyzerView.xaml
    /// </summary>
    public partial class DevelopmentUnitAndAnalyzerView : RadDocumentPaneViewBase
    {
        public DevelopmentUnitAndAnalyzerView()
        {
            // Both constructors stop the pane from floating. Neither constructor calls the other,
            // so the setting has to appear in each one.
            CanFloat = false;
            InitializeComponent();
        }

        public DevelopmentUnitAndAnalyzerView(DevelopmentUnitAndAnalyzerViewModel viewModel) : base(viewModel)
        {
            CanFloat = false;
            InitializeComponent();
        }
    }
}
