/*
 * Lists numeric error codes of the device, written in decimal with hex beside each.
 */
namespace MELVAVEL.Shared.Comm.Nfc.Aldaza.Implementation
{
    public enum AldazaErrorCode
    {
        NFC_ERR_INVALID_PASSWORD    = 12,       //0x0C
        NFC_ERR_BLOCK_LOCKED        = 14,       //0x0E
}
}
