/*
 * File path settings page with two constructors: both load the XAML, and the second one first
 * passes a FilePathViewModel to the base view.
 */
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.ViewModels.SettingViewModelUserControls;

namespace DorsaTra.Views.SettingViewUserControls
{
    /// <summary>
    /// Interaction logic for FilePathUserControl.xaml
    /// </summary>
    public partial class FilePathUserControl : UserControlViewBase
    {
        public FilePathUserControl()
        {
            InitializeComponent();
        }

        public FilePathUserControl(FilePathViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
