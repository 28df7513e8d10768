/*
 * The About box's view model (AboutViewModelBase, as AboutView.xaml creates it) shows the
 * licence's customer and NDA details and the program version once the shell's about request hands
 * it its notification.
 */
using System;
using DorsaTra.Common.Helpers;
using DorsaTra.Shared.Licensing.Interfaces;
using MELVAVEL.Shared.Shell.Notifications;
using MELVAVEL.Shared.Shell.ViewModels;
using Microsoft.Practices.Unity;
using Tests.Shared;
using Xunit;

namespace Shell.Tests
{
    public class AboutBoxTests
    {
        [Fact]
        public void AboutBoxShowsTheLicenceDetailsAndTheProgramVersion()
        {
            var bootstrapper = ShellHarness.Configured();
            ShellHarness.Container(bootstrapper).RegisterInstance<ILicenseProvider>(new TestLicense());
            ShellHarness.Call(bootstrapper, "ConfigureServiceLocator");

            var about = new AboutViewModelBase { Notification = new OpenAboutNotification() };

            Assert.Equal("Version " + AssemblyHelper.GetVersionString(AssemblyHelper.AssemblyName.Version), about.Version);
            Assert.Equal(TestLicense.Customer, about.CustomerName);
            Assert.Equal(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("TST")), about.CustomerCode);
            Assert.Equal("N/A", about.NDA_Agreement_Duration_In_Years);
        }
    }
}
