/*
 * Data of the advanced diagnostics report: one details table per report section (executive
 * summary, connectivity, motor type, motor info, production trace, breadcrumbs, motor run) and the
 * last section's table. The report's ObjectDataSource calls GetReportModel with the model passed as
 * its "reportModel" parameter.
 */
using System.Collections.Generic;
using System.Data;

namespace DorsaTra.Modules.AdvancedDiagnostics.Presentation.Models
{
    public class AdvancedDiagnosticsReportModel
    {
        public DataView DataView { get; set; }

        public List<AdvancedDiagnosticsDetailsTable> DiagnosticDetailsList { get; set; } = new List<AdvancedDiagnosticsDetailsTable>();

        public static List<AdvancedDiagnosticsReportModel> GetReportModel(AdvancedDiagnosticsReportModel reportModel)
        {
            return new List<AdvancedDiagnosticsReportModel> { reportModel };
        }
    }

    /// <summary>
    /// One report section: its header and its table.
    /// </summary>
    public class AdvancedDiagnosticsDetailsTable
    {
        public string GroupHeaderName { get; set; }

        public DataView AdvancedDiagnosticsDetails { get; set; }
    }
}
