/*
 * Tool that places a rectangle shape with the themed border and fill over the area the user drags
 * out. Sizing, minimum size and placement all come from CustomToolBase.
 */
using System.Windows;
using Telerik.Windows.Controls.Diagrams;
using Telerik.Windows.Diagrams.Core;

namespace DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram
{
    public class DiagramRectangleTool : CustomToolBase
    {
        public DiagramRectangleTool(string name)
            : base(name)
        {
            this.Name = name;
        }

        protected override void AddShape()
        {
            var shape = new CustomDiagramRectangleShape()
            {
                Width = this._rectangleTransformed.Value.Width,
                Height = this._rectangleTransformed.Value.Height,
                Position = this._rectangleTransformed.Value.TopLeft()
            };

            Graph.AddShape(shape);
        }
    }
}
