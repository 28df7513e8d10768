/*
 * Accepts hexadecimal text only when the helper parses it inside the minimum and maximum read by
 * reflection from the validated object's Internal_Min_Value and Internal_Max_Value properties.
 */
using DorsaTra.Modules.MotorProgram.Helpers;
using System;
using System.ComponentModel.DataAnnotations;

namespace DorsaTra.Modules.MotorProgram.ValidationAttributes
{
    public class LabEditorHexValidationAttribute : LabEditorValueValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            long? minValue = GetInternalMinValue(validationContext);
            long? maxValue = GetInternalMaxValue(validationContext);
            long numeric;
            // A missing bound on either side fails the value, whatever its text.
            if (minValue.HasValue && maxValue.HasValue && LabEditorParameterHelper.TryParseHex(Convert.ToString(value), minValue.Value, maxValue.Value, out numeric))
            {
                return null;
            }
            // The message format gets the minimum as {0} and the maximum as {1}. A null bound is
            // written as empty text.
            return new ValidationResult(string.Format(this.ErrorMessageString, minValue, maxValue));
        }
    }
}
