/*
 * Holds one lab parameter whose default value is edited as decimal or hex text, keeping both forms
 * and an ASCII rendering in step. The decimal setter is the single point of acceptance: it
 * range-checks, derives hex and ASCII, normalizes the stored text and marks the parameter
 * overridden when the number changed. The hex setter validates its own text, then hands the number
 * to the decimal setter. Rejected input is kept as typed for validation, while the last accepted
 * value is remembered for the override comparison.
 */
using System;
using System.ComponentModel.DataAnnotations;
using DorsaTra.Modules.MotorProgram.Enums;
using DorsaTra.Modules.MotorProgram.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Properties;
using DorsaTra.Modules.MotorProgram.ValidationAttributes;
using DorsaTra.Shared.MVVM.ViewModels;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.MotorProgram.ViewModels
{
    public class LabEditorParameterViewModel : ViewModelBase
    {
        #region Properties

        public Int32 Id { get; set; }
        public String Parameter { get; set; }
        public String Parameter_Size { get; set; }
        public MemoryDataType ParameterType { get; set; }

        /// <summary>
        /// Holds the decimal text from before the first rejected entry in a row, or null once an
        /// entry is accepted; later rejections do not overwrite it.
        /// </summary>
        private String _lastAcceptedParameter_Default;
        [LabEditorDecimalValidation(ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "LabEditor_InValid_ValidationMessage")]
        [Required(ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "LabEditor_Required_ValidationMessage")]
        public String Parameter_Default
        {
            get
            {
                return _parameter_Default;
            }
            set
            {
                // In read-only mode the incoming text is discarded, the stored value stays as it
                // was and ParameterDefaultPropertyChanged is not raised.
                if (this.IsReadOnly)
                {
                    SetProperty(ref _parameter_Default, _parameter_Default);
                    return;
                }
                // we need to clean the input
                value = value.Trim();
                // try to parse the dec
                long defaultOut;
                // Parsing uses the parameter's internal range, so an out-of-range number fails
                // here just like non-numeric text.
                if (!LabEditorParameterHelper.TryParseDec(value, this.Internal_Min_Value, this.Internal_Max_Value, out defaultOut))
                {
                    // we failed, stop and save everything off.
                    if (this._lastAcceptedParameter_Default == null)
                        this._lastAcceptedParameter_Default = this._parameter_Default;
                    // The rejected text is stored as typed so the validation attribute can flag
                    // it, and listeners are still told.
                    SetProperty(ref _parameter_Default, value);
                    // fire off the event
                    if (this.ParameterDefaultPropertyChanged != null)
                        this.ParameterDefaultPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Parameter_Default"));
                    return;
                }

                // we need to also update the fields
                string hex = global::DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.HEXConverter.ValueAsHex(this.ParameterType, value);
                // The converters receive the trimmed input and ParameterType; a null result leaves
                // the previous hex or ASCII text in place.
                if (hex != null)
                    SetProperty(ref _parameter_Default_Hex, hex);
                string ascii = global::DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.AsciiConverter.ValueAsAscii(this.ParameterType, value);
                if (ascii != null)
                    SetProperty(ref _parameter_Default_Ascii, ascii);

                // Compares with the pending last accepted text if any, else with the stored text.
                // E.g. stored "10", user types "abc" (rejected, "10" kept), then "12": "12"
                // differs from "10", so Overridden becomes InMemoryOverridden; typing "10" instead
                // leaves it unchanged. This setter never resets Overridden.
                if ((String.IsNullOrEmpty(this._lastAcceptedParameter_Default) && defaultOut.ToString() != this._parameter_Default) || (!String.IsNullOrEmpty(this._lastAcceptedParameter_Default) && defaultOut.ToString() != this._lastAcceptedParameter_Default))
                    this.Overridden = LabParameterOverrides.InMemoryOverridden;
                this._lastAcceptedParameter_Default = null;
                // Stores the parsed number's text rather than the typed text, so the stored value
                // is always in the number's own formatting.
                SetProperty(ref _parameter_Default, defaultOut.ToString());
                if (this.ParameterDefaultPropertyChanged != null)
                    this.ParameterDefaultPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Parameter_Default"));
            }
        }

        private String _lastAcceptedParameter_Default_Hex;
        [LabEditorHexValidation(ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "LabEditor_InValid_ValidationMessage")]
        [Required(ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "LabEditor_Required_ValidationMessage")]
        public String Parameter_Default_Hex
        {
            get
            {
                return _parameter_Default_Hex;
            }
            // No read-only check here; a valid value still passes through Parameter_Default, which
            // discards it in read-only mode and leaves the hex text unchanged.
            set
            {
                // we need to clean the input
                value = value.Trim();
                // try to parse the hex
                long hexOut;
                if (!LabEditorParameterHelper.TryParseHex(value, this.Internal_Min_Value, this.Internal_Max_Value, out hexOut))
                {
                    // we failed, stop and save everything off.
                    if (this._lastAcceptedParameter_Default_Hex == null)
                        this._lastAcceptedParameter_Default_Hex = this._parameter_Default_Hex;
                    // Rejected hex text is stored as typed without touching the decimal value or
                    // raising ParameterDefaultPropertyChanged.
                    SetProperty(ref _parameter_Default_Hex, value);
                    return;
                }

                // all that we need to do is to set the dec version, it will do the rest.
                if (this._lastAcceptedParameter_Default_Hex == null || (this._lastAcceptedParameter_Default_Hex != value) || hexOut.ToString() != this._parameter_Default)
                    Parameter_Default = hexOut.ToString();
                else
                    SetProperty(ref _parameter_Default_Hex, value);
                // Above, a valid value that differs from the last accepted hex, or with none
                // pending, goes through Parameter_Default, which rewrites this field in the
                // converter's format and applies the override check. Returning to the exact last
                // accepted hex while the decimal still matches it only stores it. Clearing ends the
                // rejected run either way.
                this._lastAcceptedParameter_Default_Hex = null;
            }
        }

        public String Parameter_Default_Ascii
        {
            get
            {
                return _parameter_Default_Ascii;
            }
            set
            {
                // Stored and notified only; an ASCII edit is not parsed back into the decimal or
                // hex values.
                SetProperty(ref _parameter_Default_Ascii, value);

            }
        }

        public global::DorsaTra.Modules.MotorProgram.Enums.LabParameterOverrides Overridden
        {
            get
            {
                return _overridden;
            }
            set
            {
                SetProperty(ref _overridden, value);
            }
        }

        public Int16 Offset_Dec { get; set; }
        public Int64 Internal_Min_Value { get; set; }
        public Int64 Internal_Max_Value { get; set; }
        public String Units { get; set; }
        public String Parameter_Description { get; set; }
        private string _parameter_Default;
        private string _parameter_Default_Hex;
        private string _parameter_Default_Ascii;
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                this.SetProperty(ref _isReadOnly, value);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised by the decimal setter after both accepted and rejected entries, besides the
        /// normal notification; hex rejections do not raise it.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler ParameterDefaultPropertyChanged;

        #endregion Events

        private LabParameterOverrides _overridden;
        private bool _isReadOnly;

        #region ctors

        public LabEditorParameterViewModel()
            : base()
        {
        }

        #endregion ctors
    }
}
