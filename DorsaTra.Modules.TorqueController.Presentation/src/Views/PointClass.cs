/*
 * Holds one recorded pause: its value in seconds and the marker's X position.
 */
namespace DorsaTra.Modules.TorqueController.Presentation.Views
{
    public class PointClass
    {
        public double Value { get; set; }
        public double X { get; set; }
    }
}
