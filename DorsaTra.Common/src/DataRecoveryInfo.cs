/*
 * A plain holder for a single serial number string.
 */
namespace DorsaTra.Common
{
    public class DataRecoveryInfo
    {
        public string SerialNumber { get; set; }
    }
}
