/*
 * Checksum service the communication code takes from the service locator; FletcherChecksum
 * implements it. Each compute method writes the two check bytes for bytes 0..endOffset.
 */
namespace DorsaTra.Utilities.IntegrityVerification
{
    public interface IIntegrityVerification
    {
        bool IsChecksumValid(byte[] byteArray);

        bool ComputeChecksum(byte[] byteArray, int endOffset, out byte checksumLowByte, out byte checksumHighByte);

        bool ComputeChecksumPCI1(byte[] byteArray, int endOffset, out byte checksumLowByte, out byte checksumHighByte);

        bool ComputeChecksumPCI(byte[] byteArray, int endOffset, out byte checksumLowByte, out byte checksumHighByte);
    }
}
