/*
 * Contract of the BlaKBox report service (named by the module, which maps it to BlakBoxReportService,
 * and by the report view model): one diagnostic snapshot exported as a CSV row (with a header line
 * unless appending), and CSV rows read back together with the BlaKBox type of the file.
 */
using System.Collections.Generic;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;

namespace DorsaTra.Modules.BlakBoxReport.Infrastructure.BusinessLogic.Interfaces
{
    public interface IBlakBoxReportService
    {
        bool ExportToCSV(MotorMemoryDiagnosticModel model, string fileName, bool append);

        List<BlaKBoxImportFromCSVRowEntity> ImportFromCSV(string fileName, out byte blakBoxType);
    }
}
