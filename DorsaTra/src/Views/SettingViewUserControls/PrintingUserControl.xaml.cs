/*
 * Printing settings page; either constructor loads the XAML, and only the one taking a
 * PrintingViewModel also supplies a view model to the base view.
 */
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.ViewModels.SettingViewModelUserControls;

namespace DorsaTra.Views.SettingViewUserControls
{
    /// <summary>
    /// Interaction logic for PrintingUserControl.xaml
    /// </summary>
    public partial class PrintingUserControl : UserControlViewBase
    {
        #region Constructors
        public PrintingUserControl()
        {
            this.InitializeComponent();
        }
        public PrintingUserControl(PrintingViewModel viewModel)
            : base(viewModel)
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
