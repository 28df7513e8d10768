/*
 * Runs LicenseValidator against a real LicenseProvider, with licence paths under the temporary
 * test home and scripted answers. It checks three refusals: an empty licence path, a missing file
 * followed by an unreadable pick, and a wrong activation key that stays refused after being
 * stored.
 */
using System.IO;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Licensing;
using DorsaTra.Shared.Licensing.Interfaces;
using Xunit;

namespace Settings.Tests
{
    public class LicenseTests
    {
        [Fact]
        public void StartWithoutLicenseFileIsRefused()
        {
            TestHome.Ensure();
            var settings = new ApplicationSettingsService();
            settings.FilePaths.LicenseFileFullName = string.Empty;
            ILicenseProvider provider = new LicenseProvider(settings);
            var interactivity = new FakeInteractivityService();

            // With no queued answers the single question is answered no, so validation stops after
            // one prompt.
            Assert.False(LicenseValidator.IsLicenseValid(ref provider, settings, interactivity));
            Assert.Equal(LicenseState.FileNotFound, provider.LicenseStatus);
            Assert.False(provider.IsInternalUse);
            Assert.Empty(provider.SupportedProducts);
            Assert.Single(interactivity.Questions);
        }

        [Fact]
        public void MissingAndUnreadableLicenseFilesPickedInsteadAreRefused()
        {
            TestHome.Ensure();
            var missingFile = Path.Combine(TestHome.Folder, "missing.lic");
            var unreadableFile = Path.Combine(TestHome.Folder, "unreadable.lic");
            File.WriteAllText(unreadableFile, "not a license");
            var settings = new ApplicationSettingsService();
            settings.FilePaths.LicenseFileFullName = missingFile;
            ILicenseProvider provider = new LicenseProvider(settings);
            // The first answer picks the unreadable file after the not-found question. The null
            // answers the second, could-not-be-read question with no.
            var interactivity = new FakeInteractivityService(unreadableFile, null);

            Assert.False(LicenseValidator.IsLicenseValid(ref provider, settings, interactivity));

            Assert.Equal(2, interactivity.Questions.Count);
            Assert.Contains("was not found", interactivity.Questions[0]);
            Assert.Contains("could not be read", interactivity.Questions[1]);
            // The provider is passed by ref, so these checks read whichever provider the validator
            // left behind. That provider carries the picked path, which is also written back to
            // the settings.
            Assert.Equal(unreadableFile, provider.FullFilename);
            Assert.Equal(unreadableFile, settings.FilePaths.LicenseFileFullName);
        }

        [Fact]
        public void WrongActivationKeyIsRefusedAndNotAcceptedOnceStored()
        {
            TestHome.Ensure();
            var wrongKey = new string('A', 43) + "=";

            Assert.False(ActivationKeyValidator.IsActivationKeyValid(wrongKey));
            Assert.True(ActivationKeyValidator.SaveActivationKey(wrongKey));
            // The parameterless overload checks the stored key: storing succeeds, yet the key is
            // still refused.
            Assert.False(ActivationKeyValidator.IsActivationKeyValid());
        }
    }
}
