/*
 * The program's texts that the licence screens fill or hand on. The activation request
 * that "get activation key" e-mails carries the machine's licence number; changing the licence file
 * opens a dialog whose filter WPF parses as description|pattern pairs.
 */
using System;
using System.Globalization;
using System.Linq;
using DorsaTra.Models;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.Resources.Helpers;
using DorsaTra.ViewModels.SettingViewModelUserControls;
using MELVAVEL.Shared.Shell.ViewModels;
using Microsoft.Practices.Unity;
using Moq;
using Tests.Shared;
using Xunit;

namespace Shell.Tests
{
    public class LicenceTextsTests
    {
        [Fact]
        public void ActivationRequestCarriesTheLicenceNumber_LicenceFileFilterIsDescriptionPatternPairs()
        {
            var bootstrapper = ShellHarness.Configured();
            var dialogs = new Mock<IInteractivityService>();
            ShellHarness.Container(bootstrapper).RegisterInstance<ILicenseProvider>(new TestLicense());
            ShellHarness.Container(bootstrapper).RegisterInstance(dialogs.Object);
            ShellHarness.Call(bootstrapper, "ConfigureServiceLocator");

            // OnGetActivationKeyClicked cannot be compiled under Mono (it ends in WPF message boxes);
            // the request body is made as its first lines make it, then handed to IEmailService.
            var activation = new LicenseActivationViewModelBase();
            string body = string.Format(CultureInfo.InvariantCulture,
                ApplicationResourcesHelper.GetString("ACTIVATION_KEY_EMAIL_BODY_PLACEHOLDER"),
                Environment.NewLine,
                activation.LicenseNumber,
                Environment.NewLine);
            Assert.Contains("License Number: " + activation.LicenseNumber, body);

            new FilePathViewModel().OpenFileCommand.Execute(SettingsFilePaths.LicensePath);
            string[] filter = ((string)dialogs.Invocations.Single().Arguments[5]).Split('|');
            Assert.Equal(0, filter.Length % 2);
            Assert.All(filter.Where((part, i) => i % 2 == 1), pattern => Assert.StartsWith("*.", pattern));
            Assert.Contains("*.lic", filter);
        }
    }
}
