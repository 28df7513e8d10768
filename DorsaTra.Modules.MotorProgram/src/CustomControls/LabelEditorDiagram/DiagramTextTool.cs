/*
 * Tool that places a text shape in the drawn rectangle with sample text in Arial 9 black, plain
 * style, and String content type. A new text element shows these values until the user edits them.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls.Diagrams;
using Telerik.Windows.Diagrams.Core;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;

namespace DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram
{
    internal class DiagramTextTool : CustomToolBase
    {
        public DiagramTextTool(string name)
            : base(name)
        {
            this.Name = name;
        }

        protected override void AddShape()
        {
            // ContentType is String rather than Empty, so the assignments in this initialiser let
            // the shape build its text content.
            var shape = new CustomDiagramTextBlockShape
            {
                ContentText = "ABC 123456789",
                FontFamily = new FontFamily("Arial"),
                FontSize = 9.0,
                ForegroundC = "Black",
                Bold = false,
                Italic = false,
                ContentType = ZALVOLORContentType.String,
                BContent = false,
                Padding = new Thickness(0, 0, 0, 0),
                Width = this._rectangleTransformed.Value.Width,
                Height = this._rectangleTransformed.Value.Height,
                Position = this._rectangleTransformed.Value.TopLeft()

            };

            Graph.AddShape(shape);
        }
    }
}
