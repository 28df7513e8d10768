/*
 * Reports that a setting's text could not be converted to a target type, keeping the raw value and
 * type for the message.
 */
using DorsaTra.Utilities.ExceptionHandling;
using System;

namespace DorsaTra.Utilities.Miscellaneous.Exceptions
{
    public class ValueConvertException : ExceptionBase
    {
        internal ValueConvertException(string value, Type targetType, Exception innerExeption) : base(null, innerExeption)
        {
            this.Value = value;
            this.TargetType = targetType;
        }

        /// <summary>
        /// The settings reader sets this after construction, because the converter that throws does
        /// not know the key.
        /// </summary>
        public string Key { get; internal set; }

        public string Value { get; }

        public Type TargetType { get; }

        public override string Message
        {
            get { return $"Failed to convert {Value} to the type \"{TargetType.Name}\". See inner exception for details."; }
        }
    }
}
