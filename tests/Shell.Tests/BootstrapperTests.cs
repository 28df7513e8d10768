/*
 * Checks the shell bootstrapper's start-up work on a configured instance: the services its
 * container resolves, applying a profile file left after installation, and purging old log files.
 * Bootstrapper methods are invoked by name through ShellHarness.Call. Settings and services are
 * read back from the same bootstrapper's container.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using DorsaTra.Common;
using DorsaTra.Motors.Common;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Nfc.Base;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using Microsoft.Practices.Unity;
using Xunit;

namespace Shell.Tests
{
    public class BootstrapperTests
    {
        [Fact]
        public void ConfigureContainer_ResolvesTheServicesTheModulesUse_OneSettingsObjectAndNoLicence()
        {
            var container = ShellHarness.Container(ShellHarness.Configured());

            Assert.NotNull(container.Resolve<IAppLogger>());
            Assert.NotNull(container.Resolve<ICommunicationService>());
            Assert.NotNull(container.Resolve<ISharedVariablesService>());
            Assert.NotNull(container.Resolve<IModuleTracker>());
            Assert.NotNull(container.Resolve<IModuleInitializationHandler>());
            Assert.NotNull(container.Resolve<IIntegrityVerification>());
            Assert.NotNull(container.Resolve<IProgrammingLog>());
            Assert.NotNull(container.Resolve<ISerialLogService>());
            Assert.NotNull(container.Resolve<INfcCommManager>());
            Assert.NotNull(container.Resolve<IAdvancedDiagnosticsService>());
            // Two resolves returning the same object show the comm manager is a single instance.
            // The next line shows one settings object serves both settings interfaces.
            Assert.Same(container.Resolve<ICommManager>(), container.Resolve<ICommManager>());
            Assert.Same(container.Resolve<IApplicationSettingsService>(), container.Resolve<IApplicationSettingsServiceBase>());

            // No licence file: the real provider is registered and grants nothing.
            var licence = container.Resolve<ILicenseProvider>();
            Assert.False(licence.IsInternalUse);
            Assert.False(licence.IsAppAndProgramFunctionsSupported(ProductTypes.EonPlus));
        }

        [Fact]
        public void HandleStartAfterInstall_AppliesTheProfileFileOnceAndDeletesIt()
        {
            var bootstrapper = ShellHarness.Configured();
            var settings = ShellHarness.Container(bootstrapper).Resolve<IApplicationSettingsService>();
            // The profile file sits in the machine-wide application data folder, under the folder
            // name taken from the settings.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), settings.SystemSettings.ApplicationDataFolder);
            // Remembers whether the test made the folder, so cleanup removes only a folder it
            // created, and only when it is left empty.
            bool createdFolder = !Directory.Exists(folder);
            string profileFile = Path.Combine(folder, "ToolboxProfile.xml");
            try
            {
                Directory.CreateDirectory(folder);
                // Starting from Engineer means a switch to Technician can only come from the
                // file's "tech" entry.
                settings.UserProfile.UserProfileSelection = UserProfileTypes.Engineer;
                new XDocument(new XElement("xml", new XElement("profile", "tech"))).Save(profileFile);

                ShellHarness.Call(bootstrapper, "HandleStartAfterInstall");

                Assert.Equal(UserProfileTypes.Technician, settings.UserProfile.UserProfileSelection);
                // The "once" in the test name rests on this check: the file must be gone after it
                // is applied.
                Assert.False(File.Exists(profileFile));
            }
            finally
            {
                if (File.Exists(profileFile)) File.Delete(profileFile);
                if (createdFolder && Directory.Exists(folder) && !Directory.EnumerateFileSystemEntries(folder).Any()) Directory.Delete(folder);
            }
        }

        [Fact]
        public void PurgeOldLogFiles_DeletesOnlyLogFilesOlderThan45Days()
        {
            var bootstrapper = ShellHarness.Configured();
            string logs = FilePaths.LogsFolder;
            Directory.CreateDirectory(Path.Combine(logs, "sub"));
            // The ages straddle the 45-day cutoff: 46 days old goes, 44 days stays. Age must come
            // from the last write time, since both names carry old dates yet only one file is
            // expected to go.
            string oldLog = Touch(Path.Combine(logs, "ENR-G-RITER.2020-01-01.log"), 46);
            string recentLog = Touch(Path.Combine(logs, "ENR-G-RITER.2020-02-01.log"), 44);
            // A file without the expected name prefix and a matching file in a subfolder are both
            // far past the cutoff. Both must survive, so only matching files at the top of the
            // logs folder are purged.
            string oldOther = Touch(Path.Combine(logs, "other.2020-01-01.log"), 100);
            string oldInSub = Touch(Path.Combine(logs, "sub", "ENR-G-RITER.2020-01-01.log"), 100);

            ShellHarness.Call(bootstrapper, "PurgeOldLogFiles");

            // The purge runs in the background.
            for (int i = 0; i < 100 && File.Exists(oldLog); i++) Thread.Sleep(50);
            Assert.False(File.Exists(oldLog));
            Assert.True(File.Exists(recentLog));
            Assert.True(File.Exists(oldOther));
            Assert.True(File.Exists(oldInSub));
        }

        /// <summary>
        /// Writes a small file and backdates its last write time by the given number of days from
        /// now.
        /// </summary>
        private static string Touch(string path, int daysOld)
        {
            File.WriteAllText(path, "log");
            File.SetLastWriteTime(path, DateTime.Now.AddDays(-daysOld));
            return path;
        }
    }
}
