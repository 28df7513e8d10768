/*
 * Diagram ellipse shape that takes its border and fill brushes from the application resources,
 * disables connector editing and pivots render transforms on its top-left corner.
 */
using System.Windows;
using Telerik.Windows.Controls;

namespace DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram
{
    internal class CustomDiagramEllipseShape : RadDiagramShape
    {
        public CustomDiagramEllipseShape()
        {
            this.BorderBrush = Application.Current.Resources["DiagramShapeBorderColor"] as System.Windows.Media.Brush;
            this.Background = Application.Current.Resources["RectangleDiagramShapeBackground"] as System.Windows.Media.Brush;
            this.IsConnectorsManipulationEnabled = false;

            this.RenderTransformOrigin = new Point(0, 0);
        }
    }
}
