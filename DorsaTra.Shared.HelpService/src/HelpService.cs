/*
 * Opens a help file through Windows Forms help, with the shorter overloads passing empty strings
 * to the two-argument one. A missing file path falls back to the system settings path, and the
 * path is always prefixed with the application's base directory.
 */
using System;
using System.Windows.Forms;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;

namespace DorsaTra.Shared.HelpService
{
    public class HelpService : IHelpService
    {
        private readonly IApplicationSettingsServiceBase _applicationSettingsService;

        public HelpService(IApplicationSettingsServiceBase applicationSettingsService)
        {
            if (applicationSettingsService == null)
            {
                throw (new ArgumentNullException(nameof(applicationSettingsService)));
            }

            _applicationSettingsService = applicationSettingsService;
        }

        public void OpenHelp()
        {
            OpenHelp(string.Empty, string.Empty);
        }

        public void OpenHelp(string pageUrl)
        {
            OpenHelp(string.Empty, pageUrl);
        }

        public void OpenHelp(string helpFilePath, string pageUrl)
        {
            // Whitespace-only paths count as missing too.
            if (string.IsNullOrWhiteSpace(helpFilePath))
            {
                helpFilePath = _applicationSettingsService.SystemSettings.HelpFilePath;
            }

            // Plain concatenation, so even a rooted path gets prefixed.
            helpFilePath = AppDomain.CurrentDomain.BaseDirectory + helpFilePath;

            // A null parent means no owning control.
            Help.ShowHelp(null, helpFilePath, pageUrl);
        }
    }
}
