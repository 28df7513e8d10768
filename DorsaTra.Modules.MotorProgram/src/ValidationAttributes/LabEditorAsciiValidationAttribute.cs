/*
 * Checks a parameter's text as ASCII for the data type read from the DataType property of the
 * object being validated, using the base class's reflection helper.
 */
using DorsaTra.Modules.MotorProgram.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace DorsaTra.Modules.MotorProgram.ValidationAttributes
{
    public class LabEditorAsciiValidationAttribute : LabEditorValueValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            MemoryDataType? dataType = GetParameterDataType(validationContext);
            // If the object has no DataType property, the value fails outright; otherwise the
            // helper decides for that type.
            if (!dataType.HasValue || !LabEditorParameterHelper.IsValidAscii(Convert.ToString(value), dataType.Value))
            {
                return new ValidationResult(FormatErrorMessage(validationContext.DisplayName));
            }
            // A null result means success in DataAnnotations.
            return null;
        }
    }
}
