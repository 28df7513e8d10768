/*
 * Changes several settings on one ApplicationSettingsService, saves them, and reads them back
 * through a fresh service in a second application domain. That way the values must survive in the
 * settings file rather than in memory. Reader runs across the domain boundary and returns six
 * values as one pipe-separated string, so a single comparison checks them all.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using DorsaTra.Shared.ApplicationSettings;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using Xunit;

namespace Settings.Tests
{
    public class ApplicationSettingsServiceTests
    {
        /// <summary>
        /// Reads the settings through a new ApplicationSettingsService in a fresh application
        /// domain, so the values come from the saved settings file, not from this domain's memory
        /// (the domain gets this one's name, which the settings file's folder is named after).
        /// </summary>
        public class Reader : MarshalByRefObject
        {
            /// <summary>
            /// Values are joined in a fixed order, with the enum written as its number and the
            /// statistics list as comma-separated names, to match the expected string below.
            /// </summary>
            public string Read()
            {
                var service = new ApplicationSettingsService();
                return string.Join("|",
                    service.Printing.LabelPrinter,
                    (int)service.CommInterface.SelectedCommInterfaceType,
                    string.Join(",", service.ValuesAndStatistics.PerformanceMonitorStatistics),
                    service.FilePaths.ApplicationPath,
                    service.DevUnitMaxChartWidthInMilliseconds,
                    service.CommInterface.SilenceSerialBoxOldFirmwareNotification);
            }
        }

        [Fact]
        public void ChangedSettingsAreSavedAndReadBackByANewService()
        {
            // Touching TestHome runs its static constructor, which moves the user data folders to
            // a temporary home before the service reads any settings.
            TestHome.Ensure();
            var applicationsFolder = Directory.CreateDirectory(Path.Combine(TestHome.Folder, "Applications")).FullName;

            var service = new ApplicationSettingsService();
            service.Printing.LabelPrinter = "Label Printer 2";
            service.CommInterface.SelectedCommInterfaceType = CommInterfaceEnum.Aldaza;
            service.ValuesAndStatistics.PerformanceMonitorStatistics = new ObservableCollection<PerformanceMonitoringStatistics> { PerformanceMonitoringStatistics.Maximum, PerformanceMonitoringStatistics.LastRead };
            service.FilePaths.ApplicationPath = applicationsFolder;
            service.DevUnitMaxChartWidthInMilliseconds = 20000;
            service.SaveApplicationSettings();

            var domain = AppDomain.CreateDomain(AppDomain.CurrentDomain.FriendlyName, null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var reader = (Reader)domain.CreateInstanceAndUnwrap(typeof(Reader).Assembly.FullName, typeof(Reader).FullName);
                // The last field, SilenceSerialBoxOldFirmwareNotification, is never set here and
                // is expected to read back as False.
                Assert.Equal($"Label Printer 2|{(int)CommInterfaceEnum.Aldaza}|Maximum,LastRead|{applicationsFolder}|20000|False", reader.Read());
            }
            finally
            {
                // Unloading in finally discards the second domain even when the assertion fails.
                AppDomain.Unload(domain);
            }
        }
    }
}
