/*
 * Converts images to and from Base64 text, the form in which logos, splash screens (LookAndFeelViewModel settings)
 * and label-editor images are stored: encoded as PNG; decoded into a frozen BitmapImage.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DorsaTra.Shared.UIControls.Helpers
{
    public static class ImageHelper
    {
        /// <summary>Base64 of the PNG encoding of the image.</summary>
        public static string ImageSourceToBase64String(this ImageSource imageSource)
        {
            var bitmapSource = imageSource as BitmapSource;
            if (bitmapSource == null)
            {
                return string.Empty;
            }

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>Base64 of the image file's bytes; empty when the file does not exist.</summary>
        public static string ImageSourceToBase64String(string imageFilePath)
        {
            return File.Exists(imageFilePath) ? Convert.ToBase64String(File.ReadAllBytes(imageFilePath)) : string.Empty;
        }

        public static BitmapImage ImageBase64StringToBitmapImage(string base64String)
        {
            var bitmapImage = new BitmapImage();
            using (var stream = new MemoryStream(Convert.FromBase64String(base64String)))
            {
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = stream;
                bitmapImage.EndInit();
            }
            bitmapImage.Freeze();
            return bitmapImage;
        }
    }
}
