/*
 * Code-behind for the tools-menu entry that opens the development unit panel. One constructor only
 * builds the XAML content, and the other also passes the injected menu item view model to the
 * UserControlViewBase base.
 */
using DorsaTra.Modules.DevelopmentUnitAndAnalyzer.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.DevelopmentUnitAndAnalyzer.Presentation.Views
{
    /// <summary>
    /// Interaction logic for DevelopmentUnitAndAnalyzerNavigationMenuItemView.xaml
    /// </summary>
    public partial class DevelopmentUnitAndAnalyzerNavigationMenuItemView : UserControlViewBase
    {
        public DevelopmentUnitAndAnalyzerNavigationMenuItemView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only this overload gives the view a view model; the parameterless one leaves it without
        /// one.
        /// </summary>
        public DevelopmentUnitAndAnalyzerNavigationMenuItemView(DevelopmentUnitAndAnalyzerNavigationMenuItemViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
