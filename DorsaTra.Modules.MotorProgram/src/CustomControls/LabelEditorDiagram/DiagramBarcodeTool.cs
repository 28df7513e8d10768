/*
 * Tool that places a barcode shape in the drawn rectangle, starting with sample text, the
 * Barcode128 symbology and String content, resizable and with no padding.
 */
using System.Windows;
using Telerik.Windows.Diagrams.Core;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;

namespace DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram
{
    internal class DiagramBarcodeTool : CustomToolBase
    {
        public DiagramBarcodeTool(string name)
            : base(name)
        {
            this.Name = name;
        }

        protected override void AddShape()
        {
            // Setting a non-Empty Symbology here is what lets the shape build its barcode as soon
            // as it is created.
            var shape = new CustomDiagramBarcodeShape
            {
                Text = "ABC 123456789",
                Symbology = ZALVOLORSymbologies.Barcode128,
                ContentType = ZALVOLORContentType.String,
                CanResize = true,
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
