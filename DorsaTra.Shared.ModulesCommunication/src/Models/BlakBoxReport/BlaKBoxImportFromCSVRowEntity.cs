/*
 * Holds one row read from a CSV import of motor memory data: firmware, motor group, serial number
 * and raw bytes. All four are kept as plain strings, with no parsing or checks.
 */
namespace DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport
{
    /// <summary>
    /// All four properties start null. The class does not derive from the bindable base, so setting
    /// them raises no change notifications.
    /// </summary>
    public class BlaKBoxImportFromCSVRowEntity
    {
        /// <summary>
        /// Gets or sets the firmware.
        /// </summary>
        /// <value>
        /// The firmware.
        /// </value>
        public string Firmware { get; set; }

        /// <summary>
        /// Gets or sets the motor group.
        /// </summary>
        /// <value>
        /// The motor group.
        /// </value>
        public string MotorGroup { get; set; }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>
        /// The serial number.
        /// </value>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the raw bytes.
        /// </summary>
        /// <value>
        /// The raw bytes.
        /// </value>
        public string RawBytes { get; set; }
    }
}
