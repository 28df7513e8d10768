/*
 * Lists the command codes of the device protocol; each is cast to a byte, sent right after the
 * 0x02 prefix, and compared against the second byte of a reply.
 */
namespace MELVAVEL.Shared.Comm.Nfc.Aldaza.Implementation
{
    /// <summary>
    /// The enum has an int base, but BuildRequest casts each value to one byte, so codes must stay
    /// within 0x00 to 0xFF.
    /// </summary>
    public enum AldazaCommCommand
    {
        /// <summary>
        /// Codes are not contiguous, so a new command needs the exact code the device expects, not
        /// the next free number.
        /// </summary>
        CMD_BEEP                = 0x01,
        CMD_READ_NFC_DATA       = 0x07,
        CMD_WRITE_NFC_DATA      = 0x09,
        CMD_GET_STATUS          = 0x0B,
        CMD_GET_ENTRY_COUNT     = 0x0F,
        CMD_GET_ENTRY           = 0x10,
        CMD_CLEAR_ENTRY         = 0x11,
        CMD_START_LOAD_FILE     = 0x16,
        CMD_END_LOAD_FILE       = 0x17,
        CMD_LOAD_FILE           = 0x18,
        CMD_CLEAR_FILE          = 0x19,
        CMD_SET_TOUT            = 0x1F,     //manual p.17: Set EEPROM access timeout
        CMD_SCAN                = 0x23,
        CMD_BEEP_MODE           = 0x24,

        /// <summary>
        /// Set Aldaza read-verify values in device ram
        /// </summary>
        CMD_SET_VERIF_VALUES    = 0x26,

        /// <summary>
        /// Write to NFC data memory, with masking
        /// </summary>
        CMD_MASK_WRITE          = 0x27,

        /// <summary>
        /// Aldaza Add a check area
        /// </summary>
        CMD_ADD_CHECK_AREA      = 0x28,

        /// <summary>
        /// Aldaza Delete a check area
        /// </summary>
        CMD_DEL_CHECK_AREA      = 0x29,

        /// <summary>
        /// Aldaza: Start an NFC operation
        /// </summary>
        CMD_START_NFC_OP        = 0x2B,
        /// <summary>
        /// Aldaza: End the current NFC operation
        /// </summary>
        CMD_END_NFC_OP          = 0x2C,
        /// <summary>
        /// Aldaza: Configure the M24LR ram with a passwor dand password cfg word
        /// </summary>
        CMD_M24LR_SET_PASSWORD  = 0x2D
    }
}
