/*
 * Writes one diagnostic snapshot of a motor memory model as a comma-separated row and reads such
 * rows back. ExportToCSV builds an optional header line and a data line by walking the same model
 * in the same order, so both lines share one column layout. That layout is six fixed fields, then
 * every diagnostic group that has an export delegate, then the raw parameters, then the raw bytes.
 * ImportFromCSV treats the first line as a header and picks its fields by fixed position, so it
 * depends on that layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorsaTra.Modules.BlakBoxReport.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.ModulesCommunication.Models;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;

namespace DorsaTra.Modules.BlakBoxReport.BusinessLogic
{
    public class BlakBoxReportService : IBlakBoxReportService
    {
        /// <summary>
        /// Fields are joined without quoting, so import relies on no written value containing this
        /// character.
        /// </summary>
        const char EXPORT_IMPORT_DELIMITER = ',';

        const string DIAGNOSTIC_DATE = "Diagnostic Date";
        const string DIAGNOSTIC_TIME = "Diagnostic Time";
        const string MOTOR_GROUP = "Motor Group";
        const string MOTOR_SERIAL_NUMBER = "Motor Serial Number";
        const string MOTOR_FIRMWARE_VERSION = "Motor Firmware Version";
        const string BLAK_BOX_TYPE = "Blak Box Type";

        readonly IApplicationSettingsService _applicationSettingsService;

        public BlakBoxReportService(IApplicationSettingsService applicationSettingsService)
        {
            if (applicationSettingsService == null)
            {
                throw new ArgumentNullException("applicationSettingsService");
            }

            _applicationSettingsService = applicationSettingsService;
        }

        #region Public Methods

        public bool ExportToCSV(MotorMemoryDiagnosticModel model, string fileName, bool append)
        {
            var exportedContent = string.Empty;
            // When appending, no header is written, and nothing checks that the existing file's
            // header fits this model's columns.
            if (!append)
            {
                exportedContent = this.ExportedHeaderLine(EXPORT_IMPORT_DELIMITER, model) + Environment.NewLine;
            }

            exportedContent = exportedContent + this.ExportedDataLine(EXPORT_IMPORT_DELIMITER, model) + Environment.NewLine;

            // With append false the file is overwritten or created; with true the text goes at its
            // end. Failures throw, so the method returns true whenever it returns at all.
            using (var fileWriter = new StreamWriter(fileName, append))
            {
                fileWriter.Write(exportedContent);
                fileWriter.Close();
            }
            
            return true;
        }

        private string ExportedDataLine(char delimiter, MotorMemoryDiagnosticModel model)
        {
            var result = string.Empty;
                        
            // Date and time come from the clock at export, in current-culture short date and long
            // time formats, not from the model.
            var exportTime = DateTime.Now;
            result = result + exportTime.ToShortDateString() + delimiter.ToString();

            result = result + exportTime.ToLongTimeString() + delimiter.ToString();

            result = result + model.Group + delimiter.ToString();

            result = result + model.SerialNumberBase36 + delimiter.ToString();

            result = result + model.FirmwareVersion + delimiter.ToString();

            result = result + model.BlakBoxType.ToString() + delimiter.ToString();


            // Group order and the delegate filter must match ExportedHeaderLine so that each value
            // lands under its header.
            foreach (var diagnosticGroup in model.DiagnosticsInfo)
            {
                if (diagnosticGroup.ExportDelegate != null)
                {
                    result += this.GetGroupHeaderOrData(diagnosticGroup, delimiter, false);
                }
            }

            foreach (var rawData in model.RawData)
            {
                // A null value becomes an empty field through the null-conditional operator.
                result = result + rawData.Value?.ToString() + delimiter.ToString();
            }

            // The header ends with a delimiter, leaving an empty last column. The raw bytes fill
            // that column here without a trailing delimiter, so both lines have the same field
            // count.
            result += model.RawBytes;

            return result;
        }

        private string ExportedHeaderLine(char delimiter, MotorMemoryDiagnosticModel model)
        {
            var result = string.Empty;

            string groupHeader = string.Empty;

            result = result + DIAGNOSTIC_DATE + delimiter.ToString();

            result = result + DIAGNOSTIC_TIME + delimiter.ToString();

            result = result + MOTOR_GROUP + delimiter.ToString();

            result = result + MOTOR_SERIAL_NUMBER + delimiter.ToString();

            result = result + MOTOR_FIRMWARE_VERSION + delimiter.ToString();

            result = result + BLAK_BOX_TYPE + delimiter.ToString();

            foreach (var dataGroup in model.DiagnosticsInfo)
            {
                if (dataGroup.ExportDelegate != null)
                {
                    result += this.GetGroupHeaderOrData(dataGroup, delimiter);
                }
            }

            foreach (var rawData in model.RawData)
            {
                result = result + rawData.Parameter + delimiter.ToString();
            }

            return result;
        }

        /// <summary>
        /// Header mode prefixes each key with GroupPrefix. Data mode casts each value to string,
        /// which throws if the delegate yields another type. Every entry is followed by the
        /// delimiter.
        /// </summary>
        private string GetGroupHeaderOrData(MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> group, char delimiter, bool headers = true)
        {
            var result = string.Empty;

            foreach (var data in group.ExportDelegate(group.ColumnNames, group.Rows))
            {
                var exportedData = string.Empty;
                if(headers)
                {
                    exportedData =  group.GroupPrefix + data.Key;
                }
                else
                {
                    exportedData = (string)data.Value;
                }

                result = result + exportedData + delimiter.ToString();
            }

            return result;
        }

        public List<BlaKBoxImportFromCSVRowEntity> ImportFromCSV(string fileName, out byte blakBoxType)
        {
            var importResult = new List<BlaKBoxImportFromCSVRowEntity>();

            using (StreamReader reader = new StreamReader(fileName))
            {
                // The first line is read only to skip the header. On an empty or header-only file
                // the loop never runs, so the result is an empty list with box type 0.
                string scannedLine = reader.ReadLine();
                scannedLine = reader.ReadLine();
                blakBoxType = 0;
                while (scannedLine != null)
                {
                    var entityObj = new BlaKBoxImportFromCSVRowEntity();
                    // A row with fewer than six fields throws when the fixed indexes are read.
                    var parts = scannedLine.Split(EXPORT_IMPORT_DELIMITER);
                    entityObj.MotorGroup = parts[2];
                    entityObj.SerialNumber = parts[3];
                    entityObj.Firmware = parts[4];
                    // The box type comes from the first row, or from a later row if earlier ones
                    // parsed to 0. byte.Parse throws on non-numeric text or values above 255.
                    if(blakBoxType == 0)
                    {
                        blakBoxType = byte.Parse(parts[5]);
                    }
                    // The last field holds the raw bytes, matching where ExportedDataLine writes
                    // them.
                    entityObj.RawBytes = parts[parts.Length - 1];

                    importResult.Add(entityObj);
                    scannedLine = reader.ReadLine();
                }
            }

            return importResult;
        }

        #endregion
    }
}
