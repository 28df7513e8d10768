/*
 * Writes NFC device logs to a CSV file, appending when the file already exists. It first opens any
 * existing file with a CsvReader using the same class map to decide whether a header row is
 * needed, then writes with a CsvWriter. Failures in either phase are caught instead of thrown.
 */
using System.Collections.Generic;
using System.IO;
using CsvHelper;
using MELVAVEL.Shared.Communication.Nfc.Base;

namespace DorsaTra.Modules.MotorProgram.NfcDeviceLogExport
{
    /// <summary>
    /// Class to export the NFC Device Log to a CSV file
    /// </summary>
    class NfcDeviceLogger
    {
        #region public methods

        /// <summary>
        /// Exports the NFC Device Log to a CSV file
        /// </summary>
        /// <param name="logs">The NFC Device logs to export</param>
        /// <param name="filename">Name of file to export log to</param>
        /// <returns>True if the export was successful</returns>
        public static bool Log(IList<NfcDeviceLog> logs, string filename)
        {
            // Stays false unless ReadHeader on the existing file returns true; while false, a
            // header row is written before the records.
            bool writeHeader = false;
            bool append = true;
            try
            {
                if (File.Exists(filename))
                {
                    using (CsvReader reader = new CsvReader(new StreamReader(filename)))
                    {
                        reader.Configuration.RegisterClassMap(new NfcDeviceLogWriterMap());
                        reader.Read();
                        writeHeader = reader.ReadHeader();
                        reader.Dispose();
                    }
                }
            }
            catch (System.Exception)
            {
                // If the existing file cannot be read, it is overwritten instead of appended to,
                // and a header is written.
                append = false;
            }
            try
            {
                using (TextWriter textWriter = new StreamWriter(filename, append))
                {
                    CsvWriter writer = new CsvWriter(textWriter);
                    NfcDeviceLogWriterMap nfcDeviceLogWriterMap = new NfcDeviceLogWriterMap();
                    writer.Configuration.RegisterClassMap(nfcDeviceLogWriterMap);

                    if (!writeHeader)
                    {
                        writer.WriteHeader<NfcDeviceLog>();
                        writer.NextRecord();
                    }

                    // NextRecord ends each row's line. With an empty list only the header, if
                    // needed, is written, and true is still returned.
                    foreach (var row in logs)
                    {
                        writer.WriteRecord(row);
                        writer.NextRecord();
                    }
                    writer.Flush();

                    return true;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
