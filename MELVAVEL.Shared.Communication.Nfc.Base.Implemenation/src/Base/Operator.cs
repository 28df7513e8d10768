/*
 * Comparison operations of an Aldaza read-verify rule (AldazaVerification.Op). 0x07 compares the
 * masked tag byte with Value0 for equality, as the Ensite family's MPT check writes it.
 */
namespace MELVAVEL.Shared.Communication.Nfc.Base
{
    public enum Operator : byte
    {
        MPT000x_Equals = 0x07
    }
}
