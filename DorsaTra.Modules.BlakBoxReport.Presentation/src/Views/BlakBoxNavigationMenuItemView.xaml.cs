/*
 * Code-behind for the BlaKBox tools-menu entry.
 */
using DorsaTra.Modules.BlakBoxReport.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.BlakBoxReport.Presentation.Views
{
    public partial class BlakBoxNavigationMenuItemView : UserControlViewBase
    {
        /// <summary>
        /// Calls only InitializeComponent and passes no view model to the base class.
        /// </summary>
        public BlakBoxNavigationMenuItemView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base constructor receives the view model before InitializeComponent loads the XAML.
        /// </summary>
        public BlakBoxNavigationMenuItemView(BlakBoxNavigationMenuItemViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
