/*
 * One run of tag memory: the byte address where it starts and its bytes. Reads fill Data in place,
 * writes send it.
 */
namespace MELVAVEL.Shared.Communication.Nfc.Base
{
    public class NfcDataSectionEntry
    {
        public uint Address { get; set; }

        public byte[] Data { get; set; }
    }
}
