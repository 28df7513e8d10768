/*
 * Programs reach the list through the real service and event path: SaveFromEditor writes the
 * application file and adds a program, then publishes ProgramSavedEvent, which the application
 * list module built by ScreensHarness picks up and adds under harness.Motor. Every test builds its
 * own harness and so writes into a fresh application folder, but Motor is static in
 * ScreensHarness, so applications listed by one test remain in Motor.Applications for later tests
 * in the run.
 */
using System.IO;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.ApplicationList.Presentation.ViewModels;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.Unity;
using Xunit;

namespace Screens.Tests
{
    /// <summary>
    /// A program saved from the editor appears under its motor type in the application
    /// list (ApplicationListModule), unless the motor's module refuses it; the editor's
    /// application data refuses names the application file cannot have; copying a program node
    /// copies the program under a new id and leaves the original as it was.
    /// </summary>
    public class ApplicationListTests
    {
        /// <summary>
        /// Saves the application file through the motor program service, then announces it as
        /// MotorProgramViewModel.PublishProgramSavedEvent does after a save.
        /// </summary>
        private static void SaveFromEditor(ScreensHarness harness, string applicationName, string programName)
        {
            // Customer is the licence double's customer, ScreensHarness.Customer.
            var application = new ApplicationDataModel(harness.Motor) { Name = applicationName, Customer = ScreensHarness.Customer };
            var program = new ProgramConfigurationModel();
            program.Initialize();
            program.Name = programName;
            program.PartNumber = "4711";
            Assert.True(harness.Service.SaveApplication(application));
            // AddProgramData finds the application by its name, so the application is saved first.
            Assert.True(harness.Service.AddProgramData(program, applicationName));

            // The event's program info reuses the saved program's id and publication status, and
            // its FilePath points at the file just written.
            var programInfo = new MotorProgramInformation
            {
                Id = program.Id,
                Name = programName,
                Status = program.PublicationStatus,
                Application = new MotorApplicationInformation
                {
                    Name = applicationName,
                    MotorTypeId = application.MotorProductType,
                    FilePath = harness.FileOf(applicationName)
                }
            };
            // Linking the program into its application's Programs makes the event describe an
            // application holding exactly this one program.
            programInfo.Application.Programs.Add(programInfo);
            harness.CommunicationService.PublishEvent<ProgramSavedEvent, ProgramSavedEventArgs>(new ProgramSavedEventArgs { ProgramInformation = programInfo });
        }

        [Fact]
        public void SavedProgramIsListedUnderItsMotorType()
        {
            var harness = new ScreensHarness();

            SaveFromEditor(harness, "Pump", "Low speed");

            Assert.True(File.Exists(harness.FileOf("Pump")));
            // Single fails the test if no application named Pump is listed, or more than one.
            var listed = harness.Motor.Applications.Single(a => a.Name == "Pump");
            Assert.Equal(new[] { "Low speed" }, listed.Programs.Select(p => p.Name));
            Assert.Equal(harness.FileOf("Pump"), listed.FilePath);
        }

        [Fact]
        public void ProgramRefusedByItsMotorModuleIsLeftOutOfTheList()
        {
            var harness = new ScreensHarness();
            // A motor module refuses this program (MotorProgramLoadingEvent, ApplicationsHelper.ProgramIsValid).
            using (harness.CommunicationService.SubscribeToEvent<MotorProgramLoadingEvent, MotorProgramLoadingEventArgs>(
                args => args.Cancel = args.ProgramName == "Hidden", true))
            {
                SaveFromEditor(harness, "Fan", "Hidden");
            }

            // The application Fan is still listed; only its refused program is left out, so its
            // Programs is empty.
            Assert.Empty(harness.Motor.Applications.Single(a => a.Name == "Fan").Programs);
        }

        [Fact]
        public void CopyingAProgramNode_CopiesTheProgram_AndLeavesTheOriginalsId()
        {
            var harness = new ScreensHarness();
            var original = new MotorProgramInformation
            {
                Id = "program-1",
                Name = "Low speed",
                Application = new MotorApplicationInformation { Name = "Pump", MotorTypeId = ScreensHarness.MotorTypeId }
            };
            var node = new MotorProgramInformationViewModel(original, null, harness.Service, harness.CommunicationService,
                harness.Container.Resolve<IAppLogger>());

            node.CopyCommand.Execute();

            // CopyCommand places the copy in SharedVariables.CopiedWorkItem.CopiedItem, which must
            // be a MotorProgramInformation.
            var copied = Assert.IsType<MotorProgramInformation>(harness.SharedVariables.CopiedWorkItem.CopiedItem);
            Assert.NotSame(original, copied);
            Assert.Equal("program-1", original.Id);
            // The copy gets a new id while the original keeps program-1.
            Assert.NotEqual("program-1", copied.Id);
            Assert.Equal("Low speed", copied.Name);
            // The copy keeps the same Application object rather than a copy of it.
            Assert.Same(original.Application, copied.Application);
        }

        [Theory]
        [InlineData("Pump 2", true)]
        [InlineData("Pump#2", false)]
        [InlineData(null, false)] // with the application folder, longer than a 260-character path
        public void EditorAcceptsOnlyApplicationNamesAFileCanHave(string applicationName, bool valid)
        {
            var harness = new ScreensHarness();
            var program = new ProgramConfigurationModel();
            program.Initialize();
            var editor = new ApplicationDataViewModel(new ApplicationDataModel(harness.Motor), program, harness.CommunicationService)
            {
                ApplicationName = applicationName ?? new string('P', 261 - harness.ApplicationFolder.Length),
                ProgramName = "Low speed",
                PartNumber = "4711"
            };

            // Validate fills IsValid, which is read on the next line.
            editor.Validate();

            Assert.Equal(valid, editor.IsValid);
        }
    }
}
