/*
 * Parses colour text, such as a name or hex code, into a new SolidColorBrush and falls back to
 * Wheat for null. Text that ColorConverter cannot parse throws instead of falling back, and
 * converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace DorsaTra.Shared.UIControls.Converters
{
    public class StringToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString(value.ToString()));
            }

            return Brushes.Wheat;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
