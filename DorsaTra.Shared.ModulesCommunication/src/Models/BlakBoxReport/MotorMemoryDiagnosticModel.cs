/*
 * Holds the contents of one motor memory diagnostic report. These are identity strings (serial
 * number, group, firmware, horsepower), a memory type byte, the raw byte string, grid groups of
 * values and a flat list of raw entries. Both collections start empty and notify bindings when
 * replaced, so views can bind before any data arrives.
 */
using System.Collections.ObjectModel;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;

namespace DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport
{
    public class MotorMemoryDiagnosticModel : DorsaTra.Common.Models.ModelBindableBase
    {
        private ObservableCollection<MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>> _diagnosticsInfo;
        private ObservableCollection<MotorMemoryDiagnosticRawEntity> _rawData;



        public MotorMemoryDiagnosticModel()
        {
            // Assigned through the properties rather than the fields, so each assignment also goes
            // through SetProperty and its change notification.
            DiagnosticsInfo = new ObservableCollection<MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>>();
            RawData = new ObservableCollection<MotorMemoryDiagnosticRawEntity>();
            // Group defaults to "n/a", so a report whose group is never set shows that text
            // instead of a blank. The other strings stay null and BlakBoxType stays 0 until set.
            Group = "n/a";
        }



        /// <summary>
        /// Gets the serial number base36.
        /// </summary>
        /// <value>
        /// The serial number base36.
        /// </value>
        public string SerialNumberBase36 { get; set; }

        /// <summary>
        /// Gets or sets the group.
        /// </summary>
        /// <value>
        /// The group.
        /// </value>
        public string Group { get; set; }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        /// <value>
        /// The firmware version.
        /// </value>
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// Horse power of the motor
        /// </summary>
        public string HorsePower { get; set; }

        /// <summary>
        /// BlakBox memory version
        /// </summary>
        public byte BlakBoxType { get; set; }

        /// <summary>
        /// The raw bytes string to input them in development tools
        /// </summary>
        public string RawBytes { get; set; }

        /// <summary>
        /// Gets or sets the model properties.
        /// </summary>
        /// <value>
        /// The model properties.
        /// </value>
        public ObservableCollection<MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>> DiagnosticsInfo
        {
            get { return _diagnosticsInfo; }
            set { SetProperty(ref _diagnosticsInfo, value, () => DiagnosticsInfo); }
        }

        /// <summary>
        /// Gets or sets the raw data.
        /// </summary>
        /// <value>
        /// The raw data.
        /// </value>
        public ObservableCollection<MotorMemoryDiagnosticRawEntity> RawData
        {
            get { return _rawData; }
            set { SetProperty(ref _rawData, value, () => RawData); }
        }
    }
}
