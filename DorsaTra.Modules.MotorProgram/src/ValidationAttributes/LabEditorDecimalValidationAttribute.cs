/*
 * Parses a decimal text value and accepts it only within the Internal_Min_Value and
 * Internal_Max_Value properties that the base class reads from the validated object.
 */
using DorsaTra.Modules.MotorProgram.Helpers;
using System;
using System.ComponentModel.DataAnnotations;

namespace DorsaTra.Modules.MotorProgram.ValidationAttributes
{
    public class LabEditorDecimalValidationAttribute : LabEditorValueValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            long? minValue = GetInternalMinValue(validationContext);
            long? maxValue = GetInternalMaxValue(validationContext);
            long numeric;
            // Both bounds must be present, and the parsed number is thrown away.
            if (minValue.HasValue && maxValue.HasValue && LabEditorParameterHelper.TryParseDec(Convert.ToString(value), minValue.Value, maxValue.Value, out numeric))
            {
                return null;
            }
            // In the error message, {0} is the minimum and {1} is the maximum. A missing bound
            // formats as empty text.
            return new ValidationResult(string.Format(this.ErrorMessageString, minValue, maxValue));
        }
    }
}
