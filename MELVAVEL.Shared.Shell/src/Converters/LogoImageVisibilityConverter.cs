/*
 * Shows an element only when the bound value's text is non-empty. Null or an empty string
 * collapses the element so it takes no space, while whitespace such as " " still makes it visible.
 * Binding back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace MELVAVEL.Shared.Shell.Converters
{
    public class LogoImageVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (value != null && !string.IsNullOrEmpty(value.ToString()))
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
