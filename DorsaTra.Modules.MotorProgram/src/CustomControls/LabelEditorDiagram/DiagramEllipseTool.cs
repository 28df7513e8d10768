/*
 * Tool that places an ellipse shape in the drawn rectangle, using the shared drawing behaviour of
 * CustomToolBase.
 */
using System.Windows;
using Telerik.Windows.Controls.Diagrams;
using Telerik.Windows.Diagrams.Core;

namespace DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram
{
    public class DiagramEllipseTool : CustomToolBase
    {
        public DiagramEllipseTool(string name)
            : base(name)
        {
            this.Name = name;
        }

        protected override void AddShape()
        {
            // The ellipse outline comes from this Geometry; CustomDiagramEllipseShape itself only
            // sets colours.
            var shape = new CustomDiagramEllipseShape()
            {
                Width = this._rectangleTransformed.Value.Width,
                Height = this._rectangleTransformed.Value.Height,
                Position = this._rectangleTransformed.Value.TopLeft(),
                Geometry = ShapeFactory.GetShapeGeometry(CommonShapeType.EllipseShape)
            };

            Graph.AddShape(shape);
        }
    }
}
