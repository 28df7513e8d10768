/*
 * Appearance settings page; when built without arguments it creates its own AppearanceViewModel
 * with new, so each instance holds a separate view model rather than one from the container.
 */
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.ViewModels.SettingViewModelUserControls;

namespace DorsaTra.Views.SettingViewUserControls
{
    /// <summary>
    /// Interaction logic for AppearanceUserControl.xaml
    /// </summary>
    public partial class AppearanceUserControl : UserControlViewBase
    {
        public AppearanceUserControl() : this(new AppearanceViewModel())
        {

        }
        public AppearanceUserControl(AppearanceViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
