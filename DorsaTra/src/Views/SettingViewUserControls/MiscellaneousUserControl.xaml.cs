/*
 * Miscellaneous settings page; the parameterless constructor news up a MiscellaneousViewModel and
 * chains to the constructor that passes it to the base and loads the XAML.
 */
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.ViewModels.SettingViewModelUserControls;

namespace DorsaTra.Views.SettingViewUserControls
{
    /// <summary>
    /// Interaction logic for MiscellaneousUserControl.xaml
    /// </summary>
    public partial class MiscellaneousUserControl : UserControlViewBase
    {
        public MiscellaneousUserControl() : this(new MiscellaneousViewModel())
        {
        }
        public MiscellaneousUserControl(MiscellaneousViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
