/*
 * Contract of the reporting service: shows a report in a modal viewer window, or renders an
 * instance report to a PDF file.
 */
namespace DorsaTra.Shared.ReportingService.Interfaces
{
    public interface IReportingService
    {
        void ShowReport(Telerik.Reporting.ReportSource reportSource);

        void Save(Telerik.Reporting.InstanceReportSource reportSource, string filename);
    }
}
