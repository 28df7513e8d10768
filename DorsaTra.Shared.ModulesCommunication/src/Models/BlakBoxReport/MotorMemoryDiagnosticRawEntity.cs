/*
 * Bindable entry for raw motor memory contents: a parameter name, its value, the text shown for it
 * and an optional description. Every setter goes through SetProperty, so a bound grid updates
 * whenever any of the four fields changes.
 */
using System;

namespace DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport
{
    /// <summary>
    /// Entity class for holding info about raw contents of motor memory
    /// </summary>
    public class MotorMemoryDiagnosticRawEntity : Common.Models.ModelBindableBase
    {
        /// <summary>
        /// Layout parameter, value and description backing fields
        /// </summary>
        private string _parameter;
        private object _value;
        private string _displayValue;
        private string _description;



        /// <summary>
        /// Initializes a new instance of the <see cref="MotorMemoryDiagnosticRawEntity"/> class.
        /// </summary>
        public MotorMemoryDiagnosticRawEntity()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MotorMemoryDiagnosticRawEntity"/> class.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The value.</param>
        /// <param name="description">The description.</param>
        public MotorMemoryDiagnosticRawEntity(string parameter, object value, string description = null)
        {
            Parameter = parameter;
            Value = value;
            // Convert.ToString turns a null value into an empty string and formats numbers with
            // the current culture. Description stays null when it is not passed.
            DisplayValue = Convert.ToString(value);
            Description = description;
        }

        /// <summary>
        /// A call with three arguments, such as (name, value, "text"), binds to the first
        /// constructor, because that one needs no default filled in, so "text" becomes Description.
        /// To set DisplayValue, pass four arguments or name displayValue explicitly.
        /// </summary>
        public MotorMemoryDiagnosticRawEntity(string parameter, object value, string displayValue, string description = null)
        {
            Parameter = parameter;
            Value = value;
            DisplayValue = displayValue;
            Description = description;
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

        /// <summary>
        /// Optional free text for the entry. It is null unless a constructor is given one or it is
        /// set later.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value, () => Description); }
        }
    }
}
