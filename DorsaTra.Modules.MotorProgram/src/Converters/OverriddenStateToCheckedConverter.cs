/*
 * Reports whether any override flag is set on a lab parameter, as a bool for a checkbox binding.
 * Conversion is one-way.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using DorsaTra.Modules.MotorProgram.Enums;

namespace DorsaTra.Modules.MotorProgram.Converters
{
    public class OverriddenStateToCheckedConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                              CultureInfo culture)
        {
            // A null value, or one that isn't a LabParameterOverrides, becomes null through as and
            // then the zero default, which gives false. Any non-zero value gives true, even one
            // with no named member.
            return (value as LabParameterOverrides?).GetValueOrDefault() != default(LabParameterOverrides);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
