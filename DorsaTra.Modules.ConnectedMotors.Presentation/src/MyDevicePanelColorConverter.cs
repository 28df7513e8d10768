/*
 * Maps a MyDeviceState to a panel brush: serial box, Aldaza and FEIG connections give yellow,
 * motor connection or tag in proximity give green, and anything else gives light gray.
 * ProvideValue returns the instance, so XAML can use it inline, and ConvertBack throws, so only
 * one-way bindings work.
 */
using System;
using System.Windows.Markup;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;

namespace DorsaTra.Modules.ConnectedMotors
{
    public class MyDevicePanelColorConverter : MarkupExtension, IValueConverter
    {
        private static readonly Brush _noConnectionColor;
        private static readonly Brush _sbConnectedColor;
        private static readonly Brush _motorConnectedColor;

        /// <summary>
        /// Brushes are built once, and every binding shares the same instances.
        /// </summary>
        static MyDevicePanelColorConverter()
        {
            _noConnectionColor = new SolidColorBrush(Colors.LightGray);
            _sbConnectedColor = new SolidColorBrush(Color.FromArgb(255, 255, 204, 051));
            _motorConnectedColor = new SolidColorBrush(Color.FromArgb(255, 102, 255, 102));
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing needs a boxed MyDeviceState, and a null value throws here instead of
            // reaching the gray default.
            switch ((MyDeviceState)value)
            {
                case MyDeviceState.SERIAL_BOX_CONNECTION:
                case MyDeviceState.ALDAZA_CONNECTION:
                case MyDeviceState.FEIG_CONNECTION:
                    return _sbConnectedColor;
                case MyDeviceState.MOTOR_CONNECTION:
                case MyDeviceState.TAG_IN_PROXIMITY:
                    return _motorConnectedColor;
                case MyDeviceState.NO_CONNECTION:
                // Enum values with no case here also get the no-connection brush.
                default:
                    return _noConnectionColor;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("MyDevicePanelColorConverter.ConvertBack not implemented");
        }
    }
}
