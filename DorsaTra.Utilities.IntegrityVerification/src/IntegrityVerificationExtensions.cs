/*
 * The callers write the check bytes straight into their frame (ref buffer[i]); overloads cannot
 * differ from the interface's out form by ref alone, so this extension passes them through.
 */
namespace DorsaTra.Utilities.IntegrityVerification
{
    public static class IntegrityVerificationExtensions
    {
        public static bool ComputeChecksum(this IIntegrityVerification integrityVerification, byte[] byteArray,
            int endOffset, ref byte checksumLowByte, ref byte checksumHighByte)
        {
            return integrityVerification.ComputeChecksum(byteArray, endOffset, out checksumLowByte, out checksumHighByte);
        }
    }
}
