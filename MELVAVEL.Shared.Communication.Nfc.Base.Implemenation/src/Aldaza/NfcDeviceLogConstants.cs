/*
 * Gives the fixed byte positions of fields in a log message read from the NFC device, and that
 * message's length, as get-only static properties.
 */
namespace MELVAVEL.Shared.Comm.Nfc.Aldaza.Implementation
{
    internal static class NfcDeviceLogConstants
    {
        /// <summary>
        /// Offset of the Log Status field in a log message
        /// </summary>
        public static int LOG_STATUS_OFFSET
        {
            get { return 25; }
        }

        /// <summary>
        /// Offset of the device Serial Number in a log message.
        /// </summary>
        public static int SERIAL_NUMBER_OFFSET
        {
            get { return 5; }
        }

        /// <summary>
        /// Offset of the device's GUID in a log message.
        /// </summary>
        public static int GUID_OFFSET
        {
            // From here to the status offset 25 is 16 bytes, the size of a GUID, leaving 4 bytes
            // after the serial number offset 5.
            get { return 9; }
        }

        /// <summary>
        /// Length of a message with logs from the NFC device.
        /// </summary>
        public static int READ_LOG_MESSAGE_LENGTH
        {
            get { return 28; }
        }

     
    }
}
