/*
 * Declares the handler signature for routed events that carry TorqueRoutedEventArgs.
 */
namespace DorsaTra.Modules.TorqueController.Presentation.Views
{
    public delegate void TorqueRoutedEventHandler(object sender, TorqueRoutedEventArgs e);
}
