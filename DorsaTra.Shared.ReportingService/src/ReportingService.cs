/*
 * Shows a report source in a modal window whose view model holds that source, and renders an
 * instance report source to PDF bytes written to a file. ShowReport blocks until the window
 * closes, and Save returns only after the file is written.
 */
using DorsaTra.Shared.ReportingService.Interfaces;
using DorsaTra.Shared.ReportingService.ViewModels;
using DorsaTra.Shared.ReportingService.Views;
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using Telerik.Reporting.Processing;

namespace DorsaTra.Shared.ReportingService
{
    public class ReportingService : IReportingService
    {
        public void ShowReport(Telerik.Reporting.ReportSource reportSource)
        {
            using (var window = new PrintReportWindowView(new PrintReportWindowViewModel { ReportSource = reportSource }))
            {
                window.Header = "Report";
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                try
                {
                    // The first window in the application's collection becomes the owner, so
                    // CenterOwner places the dialog over it. The cast throws inside the try if
                    // that window is not a ContentControl.
                    window.Owner = (ContentControl)Application.Current.Windows[0];
                    window.ShowDialog();
                }
                catch (Exception)
                {
                    // On any failure the window is closed and the same exception is rethrown,
                    // after which the using block disposes the window.
                    window.Close();
                    throw;
                }
            }
        }

        public void Save(Telerik.Reporting.InstanceReportSource reportSource, string filename)
        {            
            var reportProcessor = new Telerik.Reporting.Processing.ReportProcessor();
            Telerik.Reporting.InstanceReportSource instanceReportSource = new Telerik.Reporting.InstanceReportSource();
            instanceReportSource.ReportDocument = reportSource.ReportDocument;
            // Renders the passed source as PDF with no device settings.
            RenderingResult result = reportProcessor.RenderReport("PDF", reportSource, null);

            // FileMode.Create overwrites any existing file at that path.
            using (FileStream fs = new FileStream(filename, FileMode.Create))
            {
                fs.Write(result.DocumentBytes, 0, result.DocumentBytes.Length);
            }
        }
    }
}
