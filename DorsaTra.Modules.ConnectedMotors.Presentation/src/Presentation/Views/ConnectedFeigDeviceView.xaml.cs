/*
 * Code-behind for the pane whose markup holds only the test-connection and read-from-motor
 * buttons. It just builds those controls.
 */
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.Modules.ConnectedMotors.Presentation.ViewModels;

namespace DorsaTra.Modules.ConnectedMotors.Presentation.Views
{
    /// <summary>
    /// Interaction logic for ConnectedFeigDeviceView.xaml
    /// </summary>
    public partial class ConnectedFeigDeviceView : RadPaneViewBase
    {
        public ConnectedFeigDeviceView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the view model to the RadPaneViewBase constructor, which runs before
        /// InitializeComponent.
        /// </summary>
        public ConnectedFeigDeviceView(ConnectedFeigDeviceViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }


    }
}
