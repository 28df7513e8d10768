/*
 * User profile settings page; both constructors load the XAML, and the one taking a
 * UserProfileViewModel also hands it to the base view.
 */
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.ViewModels.SettingViewModelUserControls;

namespace DorsaTra.Views.SettingViewUserControls
{
    /// <summary>
    /// Interaction logic for UserProfileUserControl.xaml
    /// </summary>
    public partial class UserProfileUserControl : UserControlViewBase
    {
        #region Constructors
        public UserProfileUserControl()
        {
            this.InitializeComponent();
        }
        public UserProfileUserControl(UserProfileViewModel viewModel)
            : base(viewModel)
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
