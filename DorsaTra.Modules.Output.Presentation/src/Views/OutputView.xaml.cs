/*
 * Code-behind for the output pane: both constructors only load the XAML, and the second one also
 * passes the OutputViewModel to the RadPaneViewBase base constructor.
 */
using DorsaTra.Modules.Output.Presentation;
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using DorsaTra.Shared.MVVM.Views;
using System.Windows;
using System.Windows.Controls;

namespace DorsaTra.Modules.Output.Presentation.Views
{
    /// <summary>
    /// Interaction logic for OutputView.xaml
    /// </summary>
    public partial class OutputView : RadPaneViewBase
    {
        public OutputView()
        {
            InitializeComponent();
        }

        public OutputView(OutputViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
