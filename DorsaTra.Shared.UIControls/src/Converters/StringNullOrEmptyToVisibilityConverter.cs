/*
 * Collapses an element when the bound value is null, empty or not a string, and shows it
 * otherwise, so whitespace counts as text. ConvertBack always returns null.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace DorsaTra.Shared.UIControls.Converters
{
    public class StringNullOrEmptyToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return String.IsNullOrEmpty(value as string) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
