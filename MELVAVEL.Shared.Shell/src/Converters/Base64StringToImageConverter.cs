/*
 * Turns a bound Base64 string into a bitmap image through ImageHelper, using the value's ToString.
 * A null value yields no image, and ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DorsaTra.Shared.UIControls.Helpers;

namespace MELVAVEL.Shared.Shell.Converters
{
    public class Base64StringToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            return ImageHelper.ImageBase64StringToBitmapImage(value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
