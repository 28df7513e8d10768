/*
 * Base attribute for Lab Editor values; on its own it accepts every value. Subclasses read the
 * allowed range or the data type from properties of the object being validated. They find these by
 * name through reflection on ValidationContext.ObjectType and read them from ObjectInstance.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace DorsaTra.Modules.MotorProgram.ValidationAttributes
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class LabEditorValueValidationAttribute : ValidationAttribute
    {
        /// <summary>
        /// These names must match public properties on the validated type. A renamed property makes
        /// the lookup return null, and the subclasses then reject every value.
        /// </summary>
        private const string INTERNAL_MIN_PROPERTY_NAME = "Internal_Min_Value";
        private const string INTERNAL_MAX_PROPERTY_NAME = "Internal_Max_Value";
        private const string DATA_TYPE_PROPERTY_NAME = "DataType";

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            return null;
        }

        protected long? GetInternalMinValue(ValidationContext validationContext)
        {
            return GetInternalValue(validationContext, INTERNAL_MIN_PROPERTY_NAME);
        }

        protected long? GetInternalMaxValue(ValidationContext validationContext)
        {
            return GetInternalValue(validationContext, INTERNAL_MAX_PROPERTY_NAME);
        } 
        
        /// <summary>
        /// Returns null only when the type has no DataType property. Otherwise the value is cast
        /// straight to MemoryDataType.
        /// </summary>
        protected MemoryDataType? GetParameterDataType(ValidationContext validationContext)
        {
            var property = validationContext.ObjectType.GetProperty(DATA_TYPE_PROPERTY_NAME);
            if(property == null)
            {
                return null;
            }
            
            return (MemoryDataType)property.GetValue(validationContext.ObjectInstance, null);
        }

        /// <summary>
        /// Shared lookup for both bounds.
        /// </summary>
        private long? GetInternalValue(ValidationContext validationContext, string propertyName)
        {
            var property = validationContext.ObjectType.GetProperty(propertyName);
            if(property == null)
            {
                return null;
            }

            // Convert.ToInt64 turns a null property value into 0, not null, so such a bound reads
            // as zero. A value that can't be converted throws.
            return Convert.ToInt64(property.GetValue(validationContext.ObjectInstance, null));
        }
    }
}
