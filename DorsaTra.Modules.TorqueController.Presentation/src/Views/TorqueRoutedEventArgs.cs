/*
 * Routed event arguments carrying one double, which the progress bar fills with its current value
 * in seconds.
 */
using System.Windows;

namespace DorsaTra.Modules.TorqueController.Presentation.Views
{
    public class TorqueRoutedEventArgs : RoutedEventArgs
    {
        public double Param { get; set; }

        public TorqueRoutedEventArgs(RoutedEvent routedEvent, double param)
            : base(routedEvent)
        {
            Param = param;
        }
    }
}
