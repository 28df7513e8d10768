/*
 * Holds the header texts for the five tap columns of the program report.
 */
namespace DorsaTra.Motors.Outdoor460.Models
{
    public class TapHeader
    {
        public string Tap1 { get; set; }
        public string Tap2 { get; set; }
        public string Tap3 { get; set; }
        public string Tap4 { get; set; }
        public string Tap5 { get; set; }
    }
}
