/*
 * Sets the column layout used both to read existing log files and to write new rows, so both sides
 * see the same header.
 */
using CsvHelper.Configuration;
using MELVAVEL.Shared.Communication.Nfc.Base;
using DorsaTra.Common;

namespace DorsaTra.Modules.MotorProgram.NfcDeviceLogExport
{
    /// <summary>
    /// Class to define the CSV write map for NFC Device Log
    /// </summary>
    public class NfcDeviceLogWriterMap : ClassMap<NfcDeviceLog>
    {
        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="NfcDeviceLogWriterMap"/> class.
        /// </summary>
        public NfcDeviceLogWriterMap()
        {
            Map(m => m.DownloadTime).Index(0, -1);
            Map(m => m.MotorSerialNumber).Index(1, -1);
            // StatusCode is written through CsvHelperEnumConverter for NfcDeviceLogCode instead of
            // the default enum conversion.
            Map(m => m.StatusCode).TypeConverter<CsvHelperEnumConverter<NfcDeviceLogCode>>().Index(2, -1);
            Map(m => m.ProgramIdentifier).Index(3, -1);
        }

        #endregion
    }
}
