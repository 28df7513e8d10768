/*
 * Base drawing tool for the label editor. A press records the start point, each move turns the
 * start and the pointer into a rectangle shown as the selection band, and a release creates a
 * shape from that rectangle. Subclasses only override AddShape, which reads _rectangleTransformed
 * while it still holds the final rectangle.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Diagrams.Core;

namespace DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram
{
    public class CustomToolBase : ToolBase, IMouseListener
    {
        /// <summary>
        /// Smallest size of a drawn shape; a smaller drag is widened to this.
        /// </summary>
        private const double MIN_WIDTH = 20;
        private const double MIN_HEIGHT = 20;

        protected Point _startPoint;
        protected Rect? _rectangleTransformed;
        protected bool _canDraw;

        public CustomToolBase(string name)
            : base(name)
        {
            this.Name = name;
            this.Cursor = Cursors.Cross;
        }

        public virtual bool MouseDoubleClick(PointerArgs e)
        {
            return false;
        }

        public virtual bool MouseDown(PointerArgs e)
        {
            if (!this.IsActive)
                return false;
            this._startPoint = e.TransformedPoint;
            this._canDraw = true;
            return true;
        }

        public virtual bool MouseMove(PointerArgs e)
        {
            if (!this.IsActive || !this._canDraw)
                return false;
            this.SetRect(e);
            this.Graph.UpdateRectSelection(this._rectangleTransformed.Value);
            return true;
        }

        public virtual bool MouseUp(PointerArgs e)
        {
            if (!this.IsActive || !this._canDraw)
                return false;
            // A click with no move has no rectangle yet, so one is built from the release point.
            // Start and end then coincide, giving a 20×20 square centred on the click, e.g. a
            // click at (100,100) gives Rect(90,90,20,20).
            if (!this._rectangleTransformed.HasValue)
                this.SetRect(e);
            this._canDraw = false;
            this.AddShape();
            this.Graph.UpdateRectSelection(Rect.Empty);
            // Cleared after AddShape so the next drag does not start from a stale rectangle.
            this._rectangleTransformed = new Rect?();
            return false;
        }

        protected virtual void AddShape()
        {
            var shape = new RadDiagramShape
            {
                Width = this._rectangleTransformed.Value.Width,
                Height = this._rectangleTransformed.Value.Height,
                Position = this._rectangleTransformed.Value.TopLeft()
            };

            Graph.AddShape(shape);
        }

        /// <summary>
        /// Normalises the drag so it works in any direction, and enforces the minimum size by
        /// pulling the short side back by half of the minimum. Example: start (100,50) and pointer
        /// (105,120) give width 5, raised to 20 with x moved from 100 to 90, and height 70 at y 50,
        /// so Rect(90,50,20,70).
        /// </summary>
        private void SetRect(PointerArgs e)
        {
            var width = Math.Abs(_startPoint.X - e.TransformedPoint.X);
            var height = Math.Abs(_startPoint.Y - e.TransformedPoint.Y);
            var x = Math.Min(_startPoint.X, e.TransformedPoint.X);
            var y = Math.Min(_startPoint.Y, e.TransformedPoint.Y);

            if (width < MIN_WIDTH)
            {
                width = MIN_WIDTH;
                x -= Math.Round(MIN_WIDTH / 2);
            }

            if (height < MIN_HEIGHT)
            {
                height = MIN_HEIGHT;
                y -= Math.Round(MIN_HEIGHT / 2);
            }

            _rectangleTransformed = new Rect(x, y, width, height);
        }
    }
}
