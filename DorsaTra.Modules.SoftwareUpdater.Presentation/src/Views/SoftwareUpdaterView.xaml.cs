/*
 * Code-behind for the update notice, whose only logic stops mouse releases inside the notice panel
 * from travelling on to the window that hosts it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DorsaTra.Modules.SoftwareUpdater.Presentation.Views
{
    /// <summary>
    /// Interaction logic for SoftwareUpdaterView.xaml
    /// </summary>
    public partial class SoftwareUpdaterView
    {
        public SoftwareUpdaterView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Handles 'PreviewMouseUp' event for the StackPanel (anywhere the user clicks on the Software updater notification, besides the buttons)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks>This eats up the button click event, so it will not propagate all the way back to main window, which would close the software updater window</remarks>
        private void StackPanel_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // PreviewMouseUp tunnels from the root down, so marking it handled here means ordinary
            // handlers for the bubbling MouseUp on this panel and its ancestors are not invoked;
            // only handlers registered with handledEventsToo still run.
            e.Handled = true;
        }
    }
}
