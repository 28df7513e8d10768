/*
 * Turns an inch value into a WPF Thickness that puts the whole distance on one side only, for
 * margin bindings. PixelConversions.FromInchToDip converts the value to device-independent units,
 * and the converter parameter names the side. Conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows;

using DorsaTra.Common.Helpers;

namespace DorsaTra.Modules.MotorProgram.Converters
{
    public class IntegerToMarginConverter : System.Windows.Data.IValueConverter
    {
        private const string TOP_MARGIN = "Top";
        private const string RIGHT_MARGIN = "Right";
        private const string LEFT_MARGIN = "Left";

        public object Convert(object value, Type targetType, object parameter,
                              CultureInfo culture)
        {
            // The unboxing cast needs a boxed double. An int, a string or a null value throws
            // here.
            double marginValue = PixelConversions.FromInchToDip((double)value);
            string marginDirection = parameter.ToString();

            // Matching is exact and case-sensitive. Any other parameter text, such as "Bottom" or
            // "top", falls through to a bottom margin. A null parameter has already failed at
            // ToString above.
            return marginDirection.Equals(TOP_MARGIN)
                       ? new Thickness(0, marginValue, 0, 0)
                       : marginDirection.Equals(RIGHT_MARGIN)
                             ? new Thickness(0, 0, marginValue, 0)
                             : marginDirection.Equals(LEFT_MARGIN)
                                   ? new Thickness(marginValue, 0, 0, 0)
                                   : new Thickness(0, 0, 0, marginValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
