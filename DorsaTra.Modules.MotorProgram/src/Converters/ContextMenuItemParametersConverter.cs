/*
 * Multi-value converter that passes the bound values on as a shallow copy of the array; converting
 * back always throws NotSupportedException.
 */
using System.Windows.Data;
using System;
using System.Globalization;

namespace DorsaTra.Modules.MotorProgram.Converters
{    
    public class ContextMenuItemParametersConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.Clone();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
