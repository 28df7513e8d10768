/*
 * One checksummed area of the tag that the Aldaza device keeps: its slot index, start address and
 * length in bytes.
 */
namespace MELVAVEL.Shared.Communication.Nfc.Base
{
    public class NfcChecksumArea
    {
        public byte Index { get; set; }

        public ushort StartAddress { get; set; }

        public int Length { get; set; }
    }
}
