/*
 * Status of an Aldaza device log entry: the entry's status byte taken as a number.
 */
namespace MELVAVEL.Shared.Communication.Nfc.Base
{
    public enum NfcDeviceLogCode
    {
        /// <summary>
        /// The status byte could not be read as a code; outside the byte range of real codes.
        /// </summary>
        DEVICE_LOG_UNKNOWN = -1
    }
}
