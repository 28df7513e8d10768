/*
 * Defines a picture shape whose content is a WPF Image, and stores the picture inside the saved
 * design as a Base64 string through ImageHelper. Serialize writes the current image source under
 * ImageContent. Deserialize rebuilds an Image from that string and replaces the content with it.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using DorsaTra.Shared.UIControls.Helpers;
using Brushes = System.Windows.Media.Brushes;

namespace DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram
{
    internal class CustomDiagramImageShape : RadDiagramShape
    {
        public CustomDiagramImageShape()
        {
            this.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            this.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;

            this.IsConnectorsManipulationEnabled = false;

            this.Background = Brushes.Transparent;
            this.BorderBrush = Application.Current.Resources["DiagramShapeBorderColor"] as System.Windows.Media.Brush;

            // The empty Image is created here so DiagramImageTool can set its Source after
            // construction.
            var image = new System.Windows.Controls.Image();
            this.Content = image;
            IsConnectorsManipulationEnabled = false;
            Padding = new System.Windows.Thickness(0);
            this.RenderTransformOrigin = new Point(0, 0);
        }

        public override Telerik.Windows.Diagrams.Core.SerializationInfo Serialize()
        {
            var info = base.Serialize();

            var imageContent = this.Content as System.Windows.Controls.Image;
            if (imageContent != null)
            {
                // Written only while the content is still an Image.
                info["ImageContent"] = ImageHelper.ImageSourceToBase64String(imageContent.Source);
            }

            return info;
        }

        public override void Deserialize(Telerik.Windows.Diagrams.Core.SerializationInfo info)
        {
            base.Deserialize(info);

            // A design without ImageContent keeps the empty Image created by the constructor.
            if (info["ImageContent"] != null)
            {
                var imageContent = ImageHelper.ImageBase64StringToBitmapImage(info["ImageContent"].ToString());

                var image = new System.Windows.Controls.Image
                {
                    Source = imageContent
                };

                this.Content = image;
            }
        }

    }
}
