/*
 * Checks that HelpService opens the configured help file at a given page, using a recorder script
 * named by MONO_HELP_VIEWER as the viewer. Also provides the TestFolder helpers and settings fakes
 * that the service tests share. TestFolder makes unique temporary folders, writes executable shell
 * scripts into them and waits for the file a script writes. FakeSettings carries only what the
 * help test fills in: SystemSettings with a relative HelpFilePath.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DorsaTra.Shared.HelpService;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using Xunit;

namespace Services.Tests
{
    public class HelpServiceTests
    {
        /// <summary>
        /// Mono's Windows Forms help starts the program named by MONO_HELP_VIEWER with
        /// "file::/page"; a recorder script stands in for the viewer.
        /// </summary>
        [Fact]
        public void HelpRequestOpensTheSettingsHelpFileAtThePage()
        {
            var folder = TestFolder.Create();
            var record = Path.Combine(folder, "viewer-args.txt");
            // printf '%s' with "$*" records all arguments joined by spaces, with no trailing
            // newline.
            var viewer = TestFolder.Script(folder, "viewer", "printf '%s' \"$*\" > '" + record + "'");
            var settings = new FakeSettings { SystemSettings = new FakeSystemSettings { HelpFilePath = "DorsaTra.chm" } };
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);

            new HelpService(settings).OpenHelp(@"html\application\labEditor.html");

            // The relative HelpFilePath is expected to be resolved against the application base
            // directory: base directory, then the file name, then "::/" and the page.
            Assert.Equal(AppDomain.CurrentDomain.BaseDirectory + @"DorsaTra.chm::/html\application\labEditor.html", TestFolder.WaitForText(record));
        }
    }

    internal static class TestFolder
    {
        public static string Create()
        {
            // The "N" format gives 32 hex digits with no hyphens, so every call makes a new
            // folder.
            var folder = Path.Combine(Path.GetTempPath(), "services-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string Script(string folder, string name, string body)
        {
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            // Waiting for chmod to exit makes the script executable before the path is returned.
            // The path is wrapped in double quotes inside the argument string.
            Process.Start(new ProcessStartInfo("/bin/chmod", "+x \"" + path + "\"") { UseShellExecute = false }).WaitForExit();
            return path;
        }

        public static string WaitForText(string path)
        {
            // Polls up to 100 times at 100 ms, about ten seconds, for the file to appear. The
            // extra sleep gives the writer time to finish. If the file never appears, ReadAllText
            // throws, and Trim drops the newline that echo adds.
            for (var i = 0; i < 100 && !File.Exists(path); i++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(100);
            return File.ReadAllText(path).Trim();
        }
    }

    internal class FakeSettings : IApplicationSettingsServiceBase
    {
        public IFilePaths FilePaths { get; set; }
        public IPrinting Printing { get; set; }
        public IMiscellaneousSettingsBase MiscellaneousSettings { get; set; }
        public ILookAndFeel LookAndFeel { get; set; }
        public ISystemSettings SystemSettings { get; set; }
        public ISerialLogger SerialLogger { get; set; }
        public IUserProfile UserProfile { get; set; }
        public ISoftwareUpdater SoftwareUpdater { get; set; }
        public IBreadcrumbs Breadcrumbs { get; }
        public IValuesAndStatistics ValuesAndStatistics { get; set; }
        public IAppearance Appearance { get; set; }
        public ICommInterface CommInterface { get; set; }
        public void SaveApplicationSettings() { }
    }

    internal class FakeSystemSettings : ISystemSettings
    {
        public string HelpFilePath { get; set; }
        public string ApplicationDataFolder { get; set; }
        public string UpdatesFolder { get; set; }
        public string LogsFolder { get; set; }
        public string ArchivedInstallersFolder { get; set; }
        public int DevUnitMaxChartWidthInMilliseconds { get; set; }
    }
}
