/*
 * Builds a severity button's caption from five bound values, in order: ShowAll, the category
 * count, the visible and hidden format strings, and the category's own flag.
 */
namespace DorsaTra.Modules.Output.Presentation.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using SmartFormat;

    public class OutputLogCounterConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Count() >= 5)
            {
                // A first value that is not a bool, such as DependencyProperty.UnsetValue before
                // bindings resolve, yields null. Example: with ShowAll false, ShowError false and
                // 3 errors, the hidden format is filled with 3.
                if (values[0].GetType() != typeof(bool))
                {
                    return null;
                }
                var showAll = System.Convert.ToBoolean(values[0]);
                var visibleValue = System.Convert.ToInt32(values[1]);
                var visibleFormat = System.Convert.ToString(values[2]);
                var hiddenFormat = System.Convert.ToString(values[3]);
                var showInvisible = System.Convert.ToBoolean(values[4]);

                return Smart.Format(showAll || showInvisible ? visibleFormat : hiddenFormat, visibleValue);
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
