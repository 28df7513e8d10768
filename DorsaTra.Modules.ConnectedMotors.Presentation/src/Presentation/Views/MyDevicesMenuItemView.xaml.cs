/*
 * Code-behind for a UserControlViewBase whose markup declares no child controls, so
 * InitializeComponent only loads that empty markup.
 */
using DorsaTra.Modules.ConnectedMotors.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.ConnectedMotors.Presentation.Views
{
    /// <summary>
    /// Interaction logic for MyDevicesMenuItemView.xaml
    /// </summary>
    public partial class MyDevicesMenuItemView : UserControlViewBase
    {
        public MyDevicesMenuItemView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model goes to the UserControlViewBase constructor before the markup loads.
        /// </summary>
        public MyDevicesMenuItemView(MyDevicesMenuItemViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();

        }

    }
}
