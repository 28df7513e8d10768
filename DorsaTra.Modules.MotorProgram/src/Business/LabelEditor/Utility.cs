/*
 * Static helpers that convert images and strings to and from base64 and normalize rectangles that
 * have negative sizes. Encode and Decode define the label file format: text is stored as base64 of
 * its UTF-8 bytes, and Decode reverses exactly that.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;


namespace DorsaTra.Modules.MotorProgram.Business.LabelEditor
{
    public class Utility
    {

        /// <summary>
        /// returns Image as base64
        /// </summary>
        /// <param name="ImageBitmap"></param>
        /// <returns></returns>
        
        public static string ImageToBase64(Bitmap ImageBitmap)
        {
            string base64String = String.Empty;
            try
            {
                // The bitmap is saved as PNG, and any failure, including a null bitmap, leaves the
                // empty string as the result.
                MemoryStream ms = new MemoryStream();
                ImageBitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                base64String = Convert.ToBase64String(ms.ToArray());
                ms.Close();
            }
            catch (Exception ex)
            {

            }

            return base64String;
        }
        /// <summary>
        /// returns Image from base64
        /// </summary>
        /// <param name="Base64"></param>
        /// <returns></returns>
        public static Bitmap ImageFromBase64(string Base64)
        {
            try
            {
                // Invalid base64 or unreadable image data is caught and gives null, while a
                // successful decode is copied into a new Bitmap.
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream(Convert.FromBase64String(Base64)))
                using (Image img = Image.FromStream(ms))
                {
                    return new Bitmap(img);
                }
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// normalize rectangle
        /// </summary>
        /// <param name="Rect"></param>
        /// <returns></returns>
        public static System.Drawing.Rectangle NormalizeRectangle(System.Drawing.Rectangle Rect)
        {
            System.Drawing.Rectangle ret = Rect;

            // Corners are recomputed only when a size is negative; for example, X = 10 with Width
            // = -4 becomes X = 6 with Width = 4. A positive size on the other axis stays as it
            // was, because Min(X, X + W) is then X.
            if (Rect.Width < 0 || Rect.Height < 0)
            {
                ret.X = Math.Min(Rect.X, Rect.X + Rect.Width);
                ret.Width = Math.Abs(Rect.Width);
                ret.Y = Math.Min(Rect.Y, Rect.Y + Rect.Height);
                ret.Height = Math.Abs(Rect.Height);
            }
            return ret;
        }


        /// <summary>
        /// Encode string
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string Encode(string s)
        {
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(s));
        }
        /// <summary>
        /// Decode string
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string Decode(string s)
        {
            // Throws FormatException for text that is not valid base64, and callers such as Import
            // catch it.
            byte[] b = Convert.FromBase64String(s);
            return System.Text.Encoding.UTF8.GetString(b);
        }

    }
}
