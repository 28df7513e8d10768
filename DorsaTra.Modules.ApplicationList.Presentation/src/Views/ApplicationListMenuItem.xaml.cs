/*
 * View-menu entry that shows or hides the applications panel; its view model is the data context.
 */
using DorsaTra.Modules.ApplicationList.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.ApplicationList.Presentation.Views
{
    public partial class ApplicationListMenuItem : UserControlViewBase
    {
        public ApplicationListMenuItem(ApplicationListMenuItemViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
