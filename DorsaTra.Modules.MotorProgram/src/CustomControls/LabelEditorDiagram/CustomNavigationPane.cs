/*
 * Navigation pane whose fit button is rewired so that a click sets zoom to 1 and then calls
 * ResetViewport to fit the view to the current drawing.
 */
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Diagrams.Extensions;

namespace DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram
{
    /// <summary>
    ///  Custom Fit Button to fit View Box to Diagram Graphics (initial or modified)
    /// </summary>
    public class CustomNavigationPane : RadDiagramNavigationPane
    {
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The first RadButton in the template is taken as the fit button. Its Command is
            // cleared so that only the click handler runs.
            _autofitButton = this.FindChildByType<RadButton>();
            _autofitButton.Command = null;
            _autofitButton.Click += autofitButton_Click;

        }
        void autofitButton_Click(object sender, RoutedEventArgs e)
        {
            Diagram.Zoom = 1;
            Diagram.ResetViewport(true);
        }

        private RadButton _autofitButton;
    }
}
