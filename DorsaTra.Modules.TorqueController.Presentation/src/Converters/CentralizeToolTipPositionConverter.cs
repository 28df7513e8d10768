/*
 * Moves a bound double back by half the size passed as a string parameter, which centres a tooltip
 * on that point; for example, 200 with "50" gives 175.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace DorsaTra.Modules.TorqueController.Presentation.Converters
{
    public class CentralizeToolTipPositionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double? clientSize = value as double?;
            double minSize = System.Convert.ToDouble((parameter as string));

            // If the value is not a double, the result is null, because lifted subtraction passes
            // the null through.
            return clientSize - (minSize / 2);
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
