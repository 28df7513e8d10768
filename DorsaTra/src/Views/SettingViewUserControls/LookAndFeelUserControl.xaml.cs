/*
 * Look-and-feel settings page: both constructors load the XAML, and the second one first hands a
 * LookAndFeelViewModel to the base view.
 */
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.ViewModels.SettingViewModelUserControls;

namespace DorsaTra.Views.SettingViewUserControls
{
    /// <summary>
    /// Interaction logic for LookAndFeelUserControl.xaml
    /// </summary>
    public partial class LookAndFeelUserControl : UserControlViewBase
    {
        public LookAndFeelUserControl()
        {
            InitializeComponent();
        }

        public LookAndFeelUserControl(LookAndFeelViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
