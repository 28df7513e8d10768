/*
 * Code-behind for a pane laid out like ConnectedMotorsView, with a port combo box and two buttons.
 * It only builds those controls.
 */
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.Modules.ConnectedMotors.Presentation.ViewModels;

namespace DorsaTra.Modules.ConnectedMotors.Presentation.Views
{
    /// <summary>
    /// Interaction logic for ConnectedAldazaDeviceView.xaml
    /// </summary>
    public partial class ConnectedAldazaDeviceView : RadPaneViewBase
    {
        public ConnectedAldazaDeviceView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base constructor gets the view model first, then InitializeComponent builds the
        /// controls.
        /// </summary>
        public ConnectedAldazaDeviceView(ConnectedAldazaDeviceViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
