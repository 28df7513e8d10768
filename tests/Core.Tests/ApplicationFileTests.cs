/*
 * Exercises the motor program service on application files. Each test builds its own CoreHarness
 * with a fresh application folder, so files never carry over between tests. The container behind
 * the harness is static, however, so the settings, shared variables and per-thread services such
 * as the motor type cache do carry over. Files are written through the harness's Service and read
 * back in three ways: the service's loaders, the MotorTypes tree and an ApplicationFilesWatcher
 * event. SaveApplication has to come before AddProgramData, which looks the application up by
 * name.
 */
using System;
using System.IO;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base.Models;
using Microsoft.Practices.ServiceLocation;
using Xunit;

namespace Core.Tests
{
    /// <summary>
    /// On the file side: an application is saved with its programs, listed and opened
    /// again; programs are renamed, copied and deleted; the rules the service checks refuse what
    /// they should.
    /// </summary>
    public class ApplicationFileTests
    {
        /// <summary>
        /// The application is saved first, and each program is then added by application name.
        /// Every program gets the notes "notes of &lt;name&gt;" and part number "4711" from
        /// CoreHarness.NewProgram.
        /// </summary>
        private static void SaveApplicationWithPrograms(CoreHarness harness, string applicationName, params string[] programNames)
        {
            Assert.True(harness.Service.SaveApplication(CoreHarness.NewApplication(applicationName)));
            foreach (var programName in programNames)
            {
                Assert.True(harness.Service.AddProgramData(CoreHarness.NewProgram(programName, "notes of " + programName), applicationName));
            }
        }

        [Fact]
        public void ApplicationWithTwoProgramsIsSavedListedAndOpenedAgain()
        {
            var harness = new CoreHarness();
            SaveApplicationWithPrograms(harness, "Pump", "Low speed", "High speed");

            Assert.Equal(new[] { "Pump" }, harness.Service.GetAllApplicationNames());
            // The application tree: the files cached by motor type, then this type's branch.
            harness.MotorTypes.ClearLoadedApplications();
            harness.MotorTypes.LoadAllApplications(out var corrupted);
            Assert.Empty(corrupted);
            var listed = harness.MotorTypes.GetPreservedApplications(harness.RegisteredMotor).Single();
            Assert.Equal("Pump", listed.Name);
            // Sorted, because the order of the listed programs is not asserted.
            Assert.Equal(new[] { "High speed", "Low speed" }, listed.Programs.Select(p => p.Name).OrderBy(n => n));

            Assert.True(harness.Service.GetProgramWithApplicationData<ApplicationDataModel, ProgramConfigurationModel>(
                harness.FileOf("Pump"), "High speed", out var application, out var program));
            Assert.Equal("Pump", application.Name);
            Assert.Equal("notes of Pump", application.Notes);
            Assert.Equal("notes of High speed", program.Notes);
            // "4711" is the part number that CoreHarness.NewProgram sets.
            Assert.Equal("4711", program.PartNumber);
            Assert.True(program.Validate());
        }

        [Fact]
        public void ApplicationsInARelativeFolderAreListed()
        {
            var harness = new CoreHarness();
            // The folder is created relative to the current directory, and Name gives only its
            // last segment. ApplicationPath therefore receives a relative path, which the service
            // has to resolve against the current directory.
            var folder = Directory.CreateDirectory("Applications-" + Guid.NewGuid().ToString("N")).Name;
            try
            {
                // This is the same settings object the harness set its own folder on. The relative
                // folder replaces that folder until the next harness sets one.
                ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>().FilePaths.ApplicationPath = folder;
                SaveApplicationWithPrograms(harness, "Pump");

                Assert.Equal(new[] { "Pump" }, harness.Service.GetAllApplicationNames());
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ProgramNameWithAccentsIsListedAsWritten()
        {
            var harness = new CoreHarness();
            // The accented name is "Vitesse élevée". It must come back from the tree exactly as
            // written.
            SaveApplicationWithPrograms(harness, "Pump", "Vitesse \u00e9lev\u00e9e");

            harness.MotorTypes.ClearLoadedApplications();
            harness.MotorTypes.LoadAllApplications(out _);
            Assert.Equal("Vitesse \u00e9lev\u00e9e", harness.MotorTypes.GetPreservedApplications(harness.RegisteredMotor).Single().Programs.Single().Name);
        }

        [Fact]
        public void SavingAnApplicationFileIsReportedToTheApplicationList()
        {
            var harness = new CoreHarness();
            // A BlockingCollection takes the names added by the event callback on another thread.
            // TryTake then waits with a timeout until a name arrives.
            var changed = new System.Collections.Concurrent.BlockingCollection<string>();
            harness.CommunicationService.SubscribeToEvent<ApplicationFolderContentChangedEvent, ApplicationFolderContentChangedEventArgs>(
                args => changed.Add(args.ApplicationName), true);
            // Two file patterns are passed, separated by '|'. The name the watcher reports
            // includes the extension, as the assertion below shows.
            var watcher = new ApplicationFilesWatcher(harness.ApplicationFolder, "*.MELVAVEL_Application|*.X13_Application");
            try
            {
                SaveApplicationWithPrograms(harness, "Pump");
                // Waits up to 10000 ms. If no change is reported, TryTake returns false and the
                // test fails.
                Assert.True(changed.TryTake(out var name, 10000));
                Assert.Equal("Pump.MELVAVEL_Application", name);
            }
            finally
            {
                // Stopped in finally, so the watcher cannot report files from later tests.
                watcher.Stop();
            }
        }

        [Fact]
        public void ProgramIsRenamedCopiedAndDeleted()
        {
            var harness = new CoreHarness();
            SaveApplicationWithPrograms(harness, "Pump", "Low speed");
            SaveApplicationWithPrograms(harness, "Fan");

            // "Low speed" becomes "Quiet", and the name actually given is returned in newName.
            Assert.True(harness.Service.RenameProgram("Low speed", "Pump", "Quiet", out var newName));
            Assert.Equal("Quiet", newName);

            Assert.True(harness.Service.LoadApplication(new FileInfo(harness.FileOf("Pump")), out var pump));
            Assert.True(harness.Service.LoadApplication(new FileInfo(harness.FileOf("Fan")), out var fan));
            // CopiedWorkItem in the shared variables serves as the clipboard that both paste calls
            // read.
            harness.SharedVariables.CopiedWorkItem = new CopiedWorkItem { CopiedItem = pump.Programs.Single(), WorkItemType = WorkItemType.Program };
            // Fan has no program named Quiet, so the copy keeps its name there.
            Assert.True(harness.Service.ProgramPastedToApplication(fan));
            // Pasted back into Pump, where Quiet already exists, the copy is renamed; the
            // assertions below expect "Quiet Copy-11".
            Assert.True(harness.Service.PasteCopiedProgram(pump));

            // Deleting only marks the program. It stays in the file with the Deleted status, which
            // is why the active programs are filtered below.
            Assert.True(harness.Service.MarkProgramAsDeleted("Quiet", "Pump", "tester", DateTime.Now));

            // Both files are loaded again, so the assertions read what the files now hold after
            // the paste and the delete.
            Assert.True(harness.Service.LoadApplication(new FileInfo(harness.FileOf("Pump")), out pump));
            Assert.True(harness.Service.LoadApplication(new FileInfo(harness.FileOf("Fan")), out fan));
            Assert.Equal(new[] { "Quiet" }, fan.Programs.Select(p => p.Name));
            Assert.Equal(new[] { "Quiet Copy-11" }, pump.Programs.Where(p => p.IsActive).Select(p => p.Name));
            Assert.Equal(MotorProgramPublicationStatus.Deleted, pump.Programs.Single(p => p.Name == "Quiet").Status);
            Assert.True(harness.Service.GetProgramWithApplicationData<ApplicationDataModel, ProgramConfigurationModel>(
                harness.FileOf("Fan"), "Quiet", out _, out var copied));
            // The pasted program keeps the notes it had before the rename, because renaming does
            // not touch them.
            Assert.Equal("notes of Low speed", copied.Notes);
        }

        [Fact]
        public void ProgramNameAlreadyInUseIsRefused()
        {
            var harness = new CoreHarness();
            SaveApplicationWithPrograms(harness, "Pump", "Low speed");

            // "low speed" differs only in case from the existing "Low speed", yet it is refused,
            // so the name check ignores case.
            Assert.Throws<SaveProgramException>(() =>
                harness.Service.AddProgramData(CoreHarness.NewProgram("low speed", "second"), "Pump"));

            Assert.True(harness.Service.GetProgramWithApplicationData<ApplicationDataModel, ProgramConfigurationModel>(
                harness.FileOf("Pump"), "Low speed", out _, out var program));
            // The refused add leaves the existing program and its notes untouched.
            Assert.Equal("notes of Low speed", program.Notes);
        }

        [Fact]
        public void RotationSetOnAProgramWithoutMemoryIsKept()
        {
            // Built without a harness, so no file or service takes part.
            var program = CoreHarness.NewProgram("Fan", "notes of Fan");

            program.DirectionOfRotation = RotationDirection.CCW;

            Assert.Equal("CCW", program.SerializedRotationDirection);
        }

        [Fact]
        public void ApplicationsOfAnotherCustomerAreListedOnlyForInternalUse()
        {
            var harness = new CoreHarness();
            // "Other Customer" is not the licence's customer (CoreHarness.Customer), so this
            // application is hidden from the normal listing.
            Assert.True(harness.Service.SaveApplication(CoreHarness.NewApplication("Theirs", "Other Customer")));
            SaveApplicationWithPrograms(harness, "Ours");

            Assert.Equal(new[] { "Ours" }, harness.Service.GetAllApplicationNames());

            // This harness registers its internal-use licence in the shared container, replacing
            // the previous one. It also gets a fresh folder, which is why only "Theirs" is listed
            // and not "Ours".
            var internalHarness = new CoreHarness(internalUse: true);
            Assert.True(internalHarness.Service.SaveApplication(CoreHarness.NewApplication("Theirs", "Other Customer")));
            Assert.Equal(new[] { "Theirs" }, internalHarness.Service.GetAllApplicationNames());
        }
    }
}
