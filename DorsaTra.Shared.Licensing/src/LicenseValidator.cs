/*
 * Start-up licence check. The program may run only when the provider loaded a valid licence, or an
 * expired one still in its nag period. Otherwise the user is told why (no licence file, a file
 * that cannot be read, a file of another format version, an expired licence, or no uses left) and
 * may pick another licence file: its path is stored in the settings, a new provider loads it (the
 * caller's reference is replaced) and the check repeats. Declining or cancelling fails the check,
 * and the caller ends the start.
 */
namespace DorsaTra.Shared.Licensing
{
    using System;
    using System.IO;
    using DorsaTra.Shared.Interactivity.Interfaces;
    using DorsaTra.Shared.Licensing.Interfaces;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

    public static class LicenseValidator
    {
        private const string LICENSE_TITLE = "License Not Valid";
        private const string LICENSE_FILE_FILTER = "License Files (*.lic)|*.lic|All Files (*.*)|*.*";

        public static bool IsLicenseValid(ref ILicenseProvider licenseProvider, IApplicationSettingsServiceBase applicationSettingsService, IInteractivityService interactivityService)
        {
            while (licenseProvider.LicenseStatus != LicenseState.FileIsValid && licenseProvider.LicenseStatus != LicenseState.UsingNag)
            {
                string[] selectedFiles;
                if (!interactivityService.ConfirmationDialog(GetReason(licenseProvider) + Environment.NewLine + Environment.NewLine + "Would you like to select a license file?", LICENSE_TITLE)
                    || !interactivityService.OpenFileDialog(out selectedFiles, false, null, null, null, LICENSE_FILE_FILTER, null)
                    || selectedFiles == null || selectedFiles.Length < 1 || string.IsNullOrEmpty(selectedFiles[0]))
                {
                    return false;
                }

                applicationSettingsService.FilePaths.LicenseFileFullName = selectedFiles[0];
                licenseProvider = new LicenseProvider(applicationSettingsService);
            }

            return true;
        }

        private static string GetReason(ILicenseProvider licenseProvider)
        {
            switch (licenseProvider.LicenseStatus)
            {
                case LicenseState.FileIncorrect:
                    return $"The license file '{licenseProvider.FullFilename}' is not of this version of the software.";
                case LicenseState.FileExpired:
                    return "Your license to use this software has expired.";
                case LicenseState.FileMaxTriesExceeded:
                    return "Your license to use this software has expired and may no longer be used.";
                case LicenseState.FileIsFound:
                    if (File.Exists(licenseProvider.FullFilename))
                    {
                        return $"The license file '{licenseProvider.FullFilename}' could not be read.";
                    }

                    return $"The license file '{licenseProvider.FullFilename}' was not found.";
                default:
                    return "No license file was found.";
            }
        }
    }
}
