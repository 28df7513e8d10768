/*
 * Properties pane view that gives its PropertiesViewModel both to the RadPaneViewBase constructor
 * and to DataContext, so its XAML bindings resolve against it.
 */
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.MotorProgram.Views
{
    /// <summary>
    /// Interaction logic for PropertiesView.xaml
    /// </summary>
    public partial class PropertiesView : RadPaneViewBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        public PropertiesView(PropertiesViewModel  viewModel) : base(viewModel)
        {
            // Builds the XAML tree before DataContext is assigned.
            InitializeComponent();

            // Set data context
            DataContext = viewModel;
        }
    }
}
