/*
 * Shows an element only when both of two bound values read as true, and collapses it otherwise.
 * Conversion is one-way.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DorsaTra.Modules.MotorProgram.Converters
{
    public class MultiBoolToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter,
                              CultureInfo culture)
        {
            // Only the first two values are read, and each is read as text that must parse as True
            // or False in any letter case. Other text throws FormatException, a null element
            // throws, and fewer than two values throws.
            var x = bool.Parse(values[0].ToString());
            var y = bool.Parse(values[1].ToString());

            return x && y ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
                                    CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
