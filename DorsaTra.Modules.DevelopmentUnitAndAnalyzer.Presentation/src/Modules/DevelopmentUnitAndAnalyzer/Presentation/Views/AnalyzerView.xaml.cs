/*
 * Code-behind for the analyzer side pane. It passes the injected AnalyzerViewModel to the
 * RadPaneViewBase base, builds the XAML content and sends help button clicks to the view model.
 */
using System.Windows;
using DorsaTra.Shared.MVVM.Views;

// ReSharper disable once CheckNamespace

namespace DorsaTra.Modules.DevelopmentUnitAndAnalyzer.Presentation.Views
{
  /// <summary>
  /// Interaction logic for AnalyzerView.xaml.
  /// </summary>
  public partial class AnalyzerView : RadPaneViewBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="AnalyzerView"/> class.
    /// </summary>
    /// <param name="viewModel">The view model.</param>
    public AnalyzerView(DorsaTra.ViewModels.AnalyzerViewModel viewModel)
        : base(viewModel)
    {
      InitializeComponent();
    }

    /// <summary>
    /// Forwards the help button click to the view model's help action through the ViewModel exposed
    /// by the base view.
    /// </summary>
    private void btnHelp_Click(object sender, RoutedEventArgs e)
    {
      (ViewModel as DorsaTra.ViewModels.AnalyzerViewModel).HelpCommandExecute();
    }
  }
}
