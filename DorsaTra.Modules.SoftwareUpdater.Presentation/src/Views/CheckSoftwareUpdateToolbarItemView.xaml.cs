/*
 * Code-behind for the toolbar button view that hands its CheckSoftwareUpdateItemViewModel to
 * UserControlViewBase and then loads the XAML.
 */
namespace DorsaTra.Modules.SoftwareUpdater.Presentation.Views
{
    using DorsaTra.Modules.SoftwareUpdater.Presentation.ViewModels;
    using DorsaTra.Shared.MVVM.Views;

    /// <summary>
    /// Interaction logic for CheckSoftwareUpdateToolbarItemView.xaml
    /// </summary>
    public partial class CheckSoftwareUpdateToolbarItemView : UserControlViewBase
    {
        /// <summary>
        /// XAML and the designer need a parameterless constructor, so this one forwards null as the
        /// view model.
        /// </summary>
        public CheckSoftwareUpdateToolbarItemView()
            : this(null)
        {
        }

        public CheckSoftwareUpdateToolbarItemView(CheckSoftwareUpdateItemViewModel viewModel)
            : base(viewModel)
        {
            this.InitializeComponent();
        }
    }
}
