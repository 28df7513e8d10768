/*
 * Tool that opens a file dialog when a drag finishes and places a picture shape, filled with the
 * chosen JPEG or PNG, in the drawn rectangle. BrowseAndGetImage reads the whole file into memory
 * and decodes it from there. It returns null when the dialog is cancelled or the file cannot be
 * read or decoded.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Microsoft.Practices.ServiceLocation;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Telerik.Windows.Diagrams.Core;
using DorsaTra.Modules.MotorProgram.Properties;

namespace DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram
{
    internal class DiagramImageTool : CustomToolBase
    {
        public DiagramImageTool(string name)
            : base(name)
        {
            this.Name = name;
        }

        protected override void AddShape()
        {
            // The dialog runs before the shape exists. If it is cancelled or the file cannot be
            // loaded, the shape is still added with an empty Image.
            var bitmap = BrowseAndGetImage();
            var shape = new CustomDiagramImageShape
            {
                Width = this._rectangleTransformed.Value.Width,
                Height = this._rectangleTransformed.Value.Height,
                Position = this._rectangleTransformed.Value.TopLeft()
            };

            // The cast reaches the Image that the CustomDiagramImageShape constructor put in
            // Content.
            if (bitmap != null)
            {
                (((System.Windows.Controls.ContentControl)shape).Content as System.Windows.Controls.Image).Source = bitmap;
            }

            Graph.AddShape(shape);
        }

        private BitmapImage BrowseAndGetImage()
        {
            var dlg = new OpenFileDialog
            {
                Title = Resources.BrowseImageDialogTitle,
                Filter = "All supported graphics|*.jpg;*.jpeg;*.png|" +
                         "JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg|" +
                         "Portable Network Graphic (*.png)|*.png"
            };

            var result = dlg.ShowDialog();

            if (result.HasValue && result.Value)
            {
                // The file's bytes are read in full first, so the bitmap does not hold the file
                // open.
                try
                {
                    var buffer = File.ReadAllBytes(dlg.FileName);
                    var bitmapImage = new BitmapImage();
                    using (var ms = new MemoryStream(buffer))
                    {
                        ms.Position = 0;
                        bitmapImage.BeginInit();
                        bitmapImage.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                        // OnLoad decodes the picture during EndInit, so the stream can be disposed
                        // when the using block ends while the bitmap stays usable.
                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapImage.UriSource = null;
                        bitmapImage.StreamSource = ms;
                        bitmapImage.EndInit();
                    }

                    return bitmapImage;
                }
                catch (Exception ex)
                {
                    // A file that cannot be read or decoded is reported and treated like a cancel.
                    ServiceLocator.Current.GetInstance<IAppLogger>().Error(LogTypes.Notification, Resources.LOGGING_MODULE_NAME, "Cannot load the image '" + dlg.FileName + "'.", ex, string.Empty);
                }
            }

            return null;
        }
    }
}
