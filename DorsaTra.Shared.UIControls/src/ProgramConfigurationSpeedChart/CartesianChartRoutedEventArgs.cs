/*
 * Arguments of the DynamicCartesianChart's draggable-item routed events: the bar that was pressed
 * or moved (null for mouse up and leave).
 */
using System.Windows;

namespace DorsaTra.Shared.UIControls.ProgramConfigurationSpeedChart
{
    public class CartesianChartRoutedEventArgs : RoutedEventArgs
    {
        public CartesianChartRoutedEventArgs(RoutedEvent routedEvent, ChartDraggableItem draggableItem)
            : base(routedEvent)
        {
            DraggableItem = draggableItem;
        }

        public ChartDraggableItem DraggableItem { get; }
    }
}
