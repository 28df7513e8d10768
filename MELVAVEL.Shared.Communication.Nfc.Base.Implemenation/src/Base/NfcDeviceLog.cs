/*
 * One entry of the log the Aldaza device keeps of the motors it programmed, as downloaded and
 * exported to CSV.
 */
namespace MELVAVEL.Shared.Communication.Nfc.Base
{
    public class NfcDeviceLog
    {
        public string DownloadTime { get; set; }

        public NfcDeviceLogCode StatusCode { get; set; }

        public string MotorSerialNumber { get; set; }

        public string ProgramIdentifier { get; set; }
    }
}
