/*
 * Checks that a value, taken as text, is a whole number within an inclusive range, for properties
 * bound to text boxes. IsValid converts the value to a string, parses it with the invariant
 * culture, and compares the result with the constructor's bounds (fractional bounds rounded inward).
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace DorsaTra.ValidationAttributes
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class IntegerTextRangeValidationAttribute : RangeAttribute
    {
        private readonly int _minimum;
        private readonly int _maximum;

        public IntegerTextRangeValidationAttribute(int minimum, int maximum)
            : base(minimum, maximum)
        {
            _minimum = minimum;
            _maximum = maximum;
        }

        public IntegerTextRangeValidationAttribute(double minimum, double maximum)
            : base(minimum, maximum)
        {
            _minimum = (int)Math.Ceiling(minimum);
            _maximum = (int)Math.Floor(maximum);
        }

        public IntegerTextRangeValidationAttribute(Type type, string minimum, string maximum)
            : base(type, minimum, maximum)
        {
            _minimum = (int)Math.Ceiling(Convert.ToDouble(minimum, CultureInfo.InvariantCulture));
            _maximum = (int)Math.Floor(Convert.ToDouble(maximum, CultureInfo.InvariantCulture));
        }

        public override bool IsValid(object value)
        {
            int result;
            // A null value converts to an empty string and fails. With bounds 1 and 6000, "6000"
            // passes while "6001" and "1.5" fail.
            return Int32.TryParse(Convert.ToString(value), NumberStyles.Integer, CultureInfo.InvariantCulture, out result)
                   && (result >= _minimum && result <= _maximum);
        }
    }
}
