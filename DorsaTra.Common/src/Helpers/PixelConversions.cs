/*
 * Converts inches to WPF device-independent units (96 per inch).
 */
namespace DorsaTra.Common.Helpers
{
    public static class PixelConversions
    {
        public const double DipsPerInch = 96.0;

        public static double FromInchToDip(double inches)
        {
            return inches * DipsPerInch;
        }
    }
}
