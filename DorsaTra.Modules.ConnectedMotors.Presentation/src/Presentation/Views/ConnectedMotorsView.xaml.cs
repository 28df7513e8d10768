/*
 * Code-behind for the pane with a port combo box plus test-connection and read-from-motor buttons.
 * It only builds those controls.
 */
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.Modules.ConnectedMotors.Presentation.ViewModels;
using System.Windows.Controls;
using System.Windows;

namespace DorsaTra.Modules.ConnectedMotors.Presentation.Views
{
    /// <summary>
    /// Interaction logic for ConnectedMotorsView.xaml
    /// </summary>
    public partial class ConnectedMotorsView : RadPaneViewBase
    {
        public ConnectedMotorsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model reaches RadPaneViewBase before InitializeComponent creates the controls.
        /// </summary>
        public ConnectedMotorsView(ConnectedMotorsViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
