/*
 * Bindable parameter/value pair for diagnostic info lists, with a separate display string so a
 * value can be shown as text other than its default form. Every setter goes through SetProperty,
 * so bound views are told when any of the three fields changes.
 */
using System;

namespace DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport
{
    public class MotorMemoryDiagnosticInfoEntity : Common.Models.ModelBindableBase
    {
        /// <summary>
        /// Parameter and value backing fields
        /// </summary>
        private string _parameter;
        private object _value;
        private string _displayValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="MotorMemoryDiagnosticInfoEntity"/> class.
        /// </summary>
        public MotorMemoryDiagnosticInfoEntity()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MotorMemoryDiagnosticInfoEntity"/> class.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The value.</param>
        public MotorMemoryDiagnosticInfoEntity(string parameter, object value)
        {
            Parameter = parameter;
            Value = value;
            // Convert.ToString gives an empty string for a null value and formats numbers with the
            // current culture, so 1.5 may show as "1,5" on some systems.
            DisplayValue = Convert.ToString(value);
        }
        /// <summary>
        /// Use this overload when the shown text must differ from the value, for example a number
        /// with its unit appended. DisplayValue is taken as given and may be null.
        /// </summary>
        public MotorMemoryDiagnosticInfoEntity(string parameter, object value, string displayValue)
        {
            Parameter = parameter;
            Value = value;
            DisplayValue = displayValue;
        }

        /// <summary>
        /// Gets or sets the parameter.
        /// </summary>
        /// <value>
        /// The parameter.
        /// </value>
        public string Parameter
        {
            get { return _parameter; }
            set { SetProperty(ref _parameter, value, () => Parameter); }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public object Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value, () => Value); }
        }

        /// <summary>
        /// Gets or sets the value formatted as string.
        /// </summary>
        /// <value>
        /// The value formatted as string.
        /// </value>
        public string DisplayValue
        {
            get { return _displayValue; }
            set { SetProperty(ref _displayValue, value, () => DisplayValue); }
        }
    }
}
