/*
 * Result codes of the NFC reader managers. The Aldaza manager, the Feig manager, NfcCommManager and
 * their callers name the same result in several ways, so each such name is an alias of one value.
 */
namespace MELVAVEL.Shared.Communication.Nfc.Base
{
    public enum NfcCommManagerCodes
    {
        /// <summary>
        /// The operation succeeded (Aldaza returns NO_ERROR, Feig Success, NfcCommManager probes
        /// until Ok).
        /// </summary>
        Ok = 0,
        Success = Ok,
        SUCCESS = Ok,
        NO_ERROR = Ok,
        NO_ERROR_DETECTED = Ok,
        NoErrors = Ok,
        NFC_COMM_BASE_No_Error = Ok,

        /// <summary>
        /// NfcCommManager: the probe timed out before any read, or an exception was caught.
        /// </summary>
        Error,

        /// <summary>
        /// The selected reader type does not offer the operation.
        /// </summary>
        NotYetSupported,

        /// <summary>
        /// The reader could not be reached (the Aldaza port does not open or answer the scan, no Feig
        /// reader opens); callers report it as "unable to detect a connected NFC device".
        /// </summary>
        NO_TAG_DETECTED,
        TagNotPresent = NO_TAG_DETECTED,
        ALDAZA_CONTROL_CANNOT_UNBLOCK = NO_TAG_DETECTED,
        CouldNotOpenFeig = NO_TAG_DETECTED,

        /// <summary>
        /// The reader gave no or an unexpected reply to a request.
        /// </summary>
        COMMUNICATION_ERROR,
        CommunicationError = COMMUNICATION_ERROR,

        /// <summary>
        /// The Feig reader read or wrote no tag data.
        /// </summary>
        FailedReadData,

        /// <summary>
        /// The Aldaza data could not be processed (no tag on a fast read, an exception in the logs).
        /// </summary>
        MEMORY_ERROR,

        /// <summary>
        /// A program could not be split into NFC data sections.
        /// </summary>
        NfcSegmentationFailed
    }
}
