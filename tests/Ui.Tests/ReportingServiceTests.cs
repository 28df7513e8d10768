/*
 * Builds a one-text-box Telerik report in memory and saves it through ReportingService over a file
 * already filled with 100000 'x' characters. It then checks that the file starts with the PDF
 * header, holds the report's text and keeps none of the old content.
 */
using System.IO;
using System.Text;
using Telerik.Reporting;
using Xunit;

namespace Ui.Tests
{
    /// <summary>Saving a report (e.g. the advanced diagnostics report) writes it as a PDF file.</summary>
    public class ReportingServiceTests
    {
        [Fact]
        public void Save_WritesTheRenderedPdf_ReplacingAnExistingFile()
        {
            var report = new Report();
            var detail = new DetailSection();
            detail.Items.Add(new TextBox { Value = "Motor diagnostics" });
            report.Items.Add(detail);
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pdf");
            // The 'x' filler lets the later "xxxx" check show that Save replaced the file instead
            // of writing over only its start.
            File.WriteAllText(file, new string('x', 100000));

            try
            {
                new DorsaTra.Shared.ReportingService.ReportingService().Save(new InstanceReportSource { ReportDocument = report }, file);

                var text = Encoding.ASCII.GetString(File.ReadAllBytes(file));
                Assert.StartsWith("%PDF", text);
                Assert.Contains("Motor diagnostics", text);
                Assert.DoesNotContain("xxxx", text);
            }
            finally
            {
                // Runs even when an assertion fails, so no temporary file is left behind.
                File.Delete(file);
            }
        }
    }
}
