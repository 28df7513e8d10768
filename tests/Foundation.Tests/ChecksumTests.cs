/*
 * Checks FletcherChecksum.IsChecksumValid: a four-byte frame carrying its check bytes passes, and
 * the same frame with its second byte changed fails.
 */
using DorsaTra.Utilities.IntegrityVerification.Implementation;
using Xunit;

namespace Foundation.Tests
{
    public class ChecksumTests
    {
        [Fact]
        public void MotorFrameWithItsFletcherBytesIsAcceptedAndAChangedOneRefused()
        {
            var checksum = new FletcherChecksum();

            Assert.True(checksum.IsChecksumValid(new byte[] { 0x49, 0x04, 0x1C, 0x96 }));
            Assert.False(checksum.IsChecksumValid(new byte[] { 0x49, 0x05, 0x1C, 0x96 }));
        }
    }
}
