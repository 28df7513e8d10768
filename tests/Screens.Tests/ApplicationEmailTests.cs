/*
 * The "send by e-mail" action on an application in the list hands its application file to the e-mail
 * service (the program's EmailService, with a recorder standing in for the desktop's xdg-open) for
 * the addresses in the metadata of the configuration logic registered under the motor's product name.
 */
using System;
using System.Diagnostics;
using System.IO;
using DorsaTra.Common;
using DorsaTra.Modules.ApplicationList.Presentation.ViewModels;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Shared.EmailService;
using DorsaTra.Shared.EmailService.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using Microsoft.Practices.Unity;
using Moq;
using Xunit;

namespace Screens.Tests
{
    public class ApplicationEmailTests
    {
        [Fact]
        public void SendEmailHandsTheApplicationFileToTheMetadataAddresses()
        {
            var harness = new ScreensHarness();
            // Writes Pump's application file into this harness's own folder; its bytes are read
            // again at the end to check the attachment.
            Assert.True(harness.Service.SaveApplication(new ApplicationDataModel(harness.Motor) { Name = "Pump", Customer = ScreensHarness.Customer }));
            var metadata = new MetadataConfiguration();
            // The two addresses are added with ids 0 and 1 in this order, and the To line asserted
            // below lists them in the same order, joined by a comma and a space.
            metadata.Emails.Add(new IdValueText { Id = 0, Value = "service@example.com" });
            metadata.Emails.Add(new IdValueText { Id = 1, Value = "lab@example.com" });
            var logic = new Mock<IConfigurationBusinessLogic>();
            logic.Setup(l => l.GetMetadataConfiguration()).Returns(metadata);
            // The mock is registered under the name of the motor's MotorTypeEnum, the key the
            // header says the logic is found by; it returns the metadata built above.
            harness.Container.RegisterInstance(harness.Motor.MotorTypeEnum.ToString(), logic.Object);
            // ContainerControlledLifetimeManager makes the container hand out one EmailService
            // instance for every resolve of IEmailService.
            harness.Container.RegisterType<IEmailService, EmailService>(new ContainerControlledLifetimeManager());

            // The desktop's mail program: a recorder that keeps the message it is handed.
            string bin = Directory.CreateDirectory(Path.Combine(harness.ApplicationFolder, "bin")).FullName;
            string record = Path.Combine(bin, "message.eml");
            // The recorder copies its first argument, the file it is opened with, to message.eml
            // in the same bin folder.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\ncp \"$1\" '" + record + "'\n");
            // chmod +x makes the script runnable; WaitForExit holds the test until the mode is
            // set, before anything tries to start it.
            Process.Start(new ProcessStartInfo("/bin/chmod", "+x \"" + Path.Combine(bin, "xdg-open") + "\"") { UseShellExecute = false }).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // bin goes first in PATH, so a search for xdg-open finds the recorder before any
            // installed one.
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
            try
            {
                // The override supplies a mock INavigationService for this resolve only; the view
                // model's other dependencies come from the container.
                var application = harness.Container.Resolve<MotorApplicationInformationViewModel>(
                    new DependencyOverride<INavigationService>(new Mock<INavigationService>().Object));
                application.MotorApplication = new MotorApplicationInformation
                {
                    Name = "Pump", FilePath = harness.FileOf("Pump"), MotorTypeId = ScreensHarness.MotorTypeId, MotorType = harness.Motor
                };

                application.SendEmailCommand.Execute(null);
            }
            finally
            {
                // PATH is process-wide, so it is restored in finally even if the command throws,
                // keeping later process starts in this run from finding the recorder.
                Environment.SetEnvironmentVariable("PATH", path);
            }

            // ReadAllText throws if the recorder never ran, which fails the test.
            string message = File.ReadAllText(record);
            Assert.Contains("To: service@example.com, lab@example.com\r\n", message);
            // Only the first 40 Base64 characters are compared, right after the blank line that
            // ends the attachment part's headers; 40 characters encode the file's first 30 bytes.
            Assert.Contains("Content-Disposition: attachment; filename=\"Pump.MELVAVEL_Application\"\r\n\r\n"
                + Convert.ToBase64String(File.ReadAllBytes(harness.FileOf("Pump"))).Substring(0, 40), message);
        }
    }
}
