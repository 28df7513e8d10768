/*
 * Computes Fletcher-style running sums over a byte buffer and turns them into two check bytes. The
 * low sum adds up the bytes, and the high sum adds up the successive low sums, each reduced modulo
 * 255. IsChecksumValid recomputes the pair over every byte except the last two and compares it
 * with the stored pair. The three compute methods return a pair for bytes 0 through endOffset
 * inclusive. The methods share no state, so any call order works.
 */
namespace DorsaTra.Utilities.IntegrityVerification.Implementation
{
    using System;

    public class FletcherChecksum : IIntegrityVerification
    {
        public bool IsChecksumValid(byte[] byteArray)
        {
            // The length guard throws before any indexing, so arrays of fewer than four bytes
            // never reach the sums.
            if (byteArray.Length < 4)
            {
                throw new ArgumentException("The array must have at least 4 elements");
            }

            // The final two bytes hold the stored pair, low byte then high byte, and the loop
            // below leaves them out.
            byte storedChecksumLowByte = byteArray[byteArray.Length - 2];
            byte storedChecksumHighByte = byteArray[byteArray.Length - 1];
            int checksumLowByte = 0;
            int checksumHighByte = 0;
            for (int i = 0; i < byteArray.Length - 2; i++)
            {
                checksumLowByte += byteArray[i];

                checksumLowByte %= 255;
                checksumHighByte += checksumLowByte;

                checksumHighByte %= 255;
            }

            // Worked example: data bytes 1, 2 give a low sum of 3 and a high sum of 4. The low
            // check byte is then 255 - 7 = 248, and the high check byte is 255 - ((3 + 248) % 255)
            // = 4, so the array 1, 2, 248, 4 passes. The high byte uses the low check byte, so the
            // two lines must stay in this order.
            byte checksumLow = (byte)(255 - ((checksumLowByte + checksumHighByte) % 255));
            byte checksumHigh = (byte)(255 - ((checksumLowByte + checksumLow) % 255));

            if ((storedChecksumLowByte == checksumLow) && (storedChecksumHighByte == checksumHigh))
            {
                return true;
            }

            return false;
        }

        public bool ComputeChecksum(byte[] byteArray, int endOffset, out byte checksumLowByte, out byte checksumHighByte)
        {
            if (byteArray.Length < 4)
            {
                throw new ArgumentException("The array must have at least 4 elements");
            }

            checksumLowByte = 0;
            checksumHighByte = 0;
            int checksumLowTemp = 0;
            int checksumHighTemp = 0;

            // endOffset is inclusive, so passing Length - 3 sums the same bytes IsChecksumValid
            // does; the method always returns true.
            for (int i = 0; i <= endOffset; i++)
            {
                checksumLowTemp += byteArray[i];
                checksumLowTemp %= 255;
                checksumHighTemp += checksumLowTemp;
                checksumHighTemp %= 255;
            }

            checksumLowByte = (byte)(255 - ((checksumLowTemp + checksumHighTemp) % 255));
            checksumHighByte = (byte)(255 - ((checksumLowTemp + checksumLowByte) % 255));

            return true;
        }

        public bool ComputeChecksumPCI1(byte[] byteArray, int endOffset, out byte checksumLowByte, out byte checksumHighByte)
        {
            //// this algorithm derived from http://en.wikipedia.org/wiki/PCI_configuration_space

            if (byteArray.Length < 4)
            {
                throw new ArgumentException("The array must have at least 4 elements");
            }

            checksumLowByte = 0;
            checksumHighByte = 0;
            // Both sums start at 0xff and grow without a modulo. After the loop, one fold adds
            // bits 8 and up onto the low byte, and the cast then keeps only the low eight bits.
            int checksumLowTemp = 0xff;
            int checksumHighTemp = 0xff;

            for (int i = 0; i <= endOffset; i++)
            {
                checksumLowTemp += byteArray[i];
                checksumHighTemp = checksumLowTemp + checksumHighTemp;
            }

            checksumLowTemp = (checksumLowTemp & 0xff) + (checksumLowTemp >> 8);
            checksumHighTemp = (checksumHighTemp & 0xff) + (checksumHighTemp >> 8);

            checksumLowByte = (byte)checksumLowTemp;
            checksumHighByte = (byte)checksumHighTemp;

            return true;
        }

        public bool ComputeChecksumPCI(byte[] byteArray, int endOffset, out byte checksumLowByte, out byte checksumHighByte)
        {
            //// this algorithm derived from http://en.wikipedia.org/wiki/PCI_configuration_space
            if (byteArray.Length < 4)
            {
                throw new ArgumentException("The array must have at least 4 elements");
            }

            checksumLowByte = 0;
            checksumHighByte = 0;

            int checksumLowByteTemp = 0;
            int checksumHighByteTemp = 0;

            for (int i = 0; i <= endOffset; i++)
            {
                checksumLowByteTemp = (checksumLowByteTemp + byteArray[i]) % 255;
                checksumHighByteTemp = (checksumHighByteTemp + checksumLowByteTemp) % 255;
            }

            // These are the same running sums as ComputeChecksum, but masking with 0xff replaces
            // the modulo 255. The results differ whenever an added pair reaches 255, for example
            // 255 - 255 = 0 here versus 255 - 0 = 255 there.
            checksumLowByte = (byte)(255 - ((checksumLowByteTemp + checksumHighByteTemp) & 0xff));
            checksumHighByte = (byte)(255 - ((checksumLowByteTemp + checksumLowByte) & 0xff));

            return true;
        }
    }
}
