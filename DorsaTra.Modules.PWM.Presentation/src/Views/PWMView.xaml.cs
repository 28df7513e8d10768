/*
 * Code-behind for the docked document pane, whose layout comes from its XAML markup.
 */
using DorsaTra.Modules.PWM.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.PWM.Presentation.Views
{
    /// <summary>
    /// Interaction logic for PWMView.xaml
    /// </summary>
    public partial class PWMView : RadDocumentPaneViewBase
    {
        public PWMView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The view model goes to the base constructor, which runs before InitializeComponent loads
        /// the markup.
        /// </summary>
        public PWMView(PWMViewModel viewModel)
            : base(viewModel)
        {
            this.InitializeComponent();
        }
    }
}
