/*
 * Code-behind for the update item view; it takes the same view model type as the toolbar view,
 * passes it to UserControlViewBase and loads the XAML.
 */
namespace DorsaTra.Modules.SoftwareUpdater.Presentation.Views
{
    using DorsaTra.Modules.SoftwareUpdater.Presentation.ViewModels;
    using DorsaTra.Shared.MVVM.Views;

    /// <summary>
    /// Interaction logic for CheckSoftwareUpdateItemView.xaml
    /// </summary>
    public partial class CheckSoftwareUpdateItemView : UserControlViewBase
    {
        /// <summary>
        /// Forwards null as the view model so the view can also be created by XAML without an
        /// argument.
        /// </summary>
        public CheckSoftwareUpdateItemView()
            : this(null)
        {
        }

        public CheckSoftwareUpdateItemView(CheckSoftwareUpdateItemViewModel viewModel)
            : base(viewModel)
        {
            this.InitializeComponent();
        }
    }
}
