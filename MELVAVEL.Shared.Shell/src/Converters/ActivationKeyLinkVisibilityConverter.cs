/*
 * Shows an element when the bound value is true. When the value is null or false it hides the
 * element but keeps its layout space, and a non-bool value throws InvalidCastException. Conversion
 * works one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace MELVAVEL.Shared.Shell.Converters
{
    public class ActivationKeyLinkVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (value != null && (bool) value)
            {
                return Visibility.Visible;
            }

            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
