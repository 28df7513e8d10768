using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.SoftwareUpdater.BusinessLogic;
using DorsaTra.Shared.ApplicationSettings;
using Xunit;

namespace Updater.Tests
{
    public class SoftwareUpdaterTests
    {
        /// <summary>The row the updater reads (the UpdatesRowKey setting).</summary>
        private const string UpdatesRowKey = "ENR-G-RITER";

        /// <summary>As the module's timer and toast run it: a newer stored version is found, and
        /// "download" fetches its installer archive and unpacks it into the updates folder.</summary>
        [Fact]
        public async Task NewerStoredVersionIsFoundAndItsInstallerDownloadedAndUnpacked()
        {
            var newer = new Version(AssemblyHelper.GetAdjustedVersion().Major + 1, 0, 0, 0).ToString();
            using (var services = new FakeServices())
            {
                services.StoreUpdatesEntity(UpdatesRowKey, newer);
                using (var archive = ZipFile.Open(services.Blob("ENR-G-RITER_Setup.zip"), ZipArchiveMode.Create))
                using (var writer = new StreamWriter(archive.CreateEntry("ENR-G-RITER_Setup.exe").Open()))
                {
                    writer.Write("installer " + newer);
                }

                var interactivity = new FakeInteractivityService();
                var service = CreateService(interactivity);

                var version = await service.CheckForToolboxSoftwareUpdateAsync();
                Assert.Equal(newer, version);
                Assert.True(service.IsNewerSoftware(version));

                // The service ends by opening the updates folder on the desktop (Process.Start), which
                // Mono cannot do without a desktop opener; the download is complete by then.
                var opening = await Record.ExceptionAsync(() => service.DownloadToolboxInstallerAsync(version));
                Assert.True(opening == null || opening is Win32Exception, opening?.ToString());

                Assert.Empty(interactivity.Errors);
                Assert.Equal("installer " + newer, File.ReadAllText(service.ExecutableInstallerFullFilename));
                Assert.Equal(new[] { "ENR-G-RITER_Setup.exe" }, Directory.GetFiles(Path.GetDirectoryName(service.ExecutableInstallerFullFilename)).Select(Path.GetFileName));
            }
        }

        /// <summary>The same version as the running program is no update: the user is told so and
        /// nothing is downloaded.</summary>
        [Fact]
        public async Task NoUpdateIsFoundWhenTheStoredVersionIsNotNewer()
        {
            using (var services = new FakeServices())
            {
                services.StoreUpdatesEntity(UpdatesRowKey, AssemblyHelper.GetAdjustedVersion().ToString());
                File.WriteAllText(services.Blob("ReleaseNotes.html"), "<html>What is new</html>");

                var interactivity = new FakeInteractivityService();
                var service = CreateService(interactivity);

                Assert.False(await service.CheckToolboxUpdate());

                Assert.Empty(interactivity.Errors);
                Assert.Single(interactivity.Dialogs);
                Assert.StartsWith(DorsaTra.Shared.Resources.Helpers.ApplicationResourcesHelper.GetString("TITLE_NO_UPDATES_AVAILABLE"), interactivity.Dialogs[0]);
                Assert.False(File.Exists(service.ExecutableInstallerFullFilename));
            }
        }

        /// <summary>Builds the service as the module does, over fresh documents (updates) folders.</summary>
        private static SoftwareUpdaterService CreateService(FakeInteractivityService interactivity)
        {
            TestHome.Ensure();
            Environment.SetEnvironmentVariable("DORSATRA_DOCUMENTS", Path.Combine(TestHome.Folder, "Documents-" + Guid.NewGuid().ToString("N")));
            return new SoftwareUpdaterService(new MemoryLogger(), interactivity, new InlineMiscellaneous(), new ApplicationSettingsService());
        }
    }
}
