/*
 * Code-behind for the advanced diagnostics tools-menu entry.
 */
using DorsaTra.Modules.AdvancedDiagnostics.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.AdvancedDiagnostics.Presentation.Views
{
    public partial class AdvancedDiagnosticsNavigationMenuItemView : UserControlViewBase
    {
        /// <summary>
        /// Parameterless form lets XAML or a designer create the entry without a view model.
        /// </summary>
        public AdvancedDiagnosticsNavigationMenuItemView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Form the container can call with the view model, which goes to the base class.
        /// </summary>
        public AdvancedDiagnosticsNavigationMenuItemView(AdvancedDiagnosticsNavigationMenuItemViewModel viewModel) : base(viewModel)
        {
            // Each constructor loads the markup itself, since neither chains to the other.
            InitializeComponent();
        }
    }
}
