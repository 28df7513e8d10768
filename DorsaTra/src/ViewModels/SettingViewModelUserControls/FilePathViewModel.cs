/*
 * Backs the settings page where the user chooses the application data folder, the recovery, label
 * data, diagnostics and AF sessions folders, and the licence file. Two Prism commands take a
 * SettingsFilePaths value from the view. Each reads the matching path property to open a folder or
 * file dialog at that location, then writes the user's choice back into the same property. The
 * dialog, settings and restart services are fetched from the service locator on first use, unless
 * a caller assigns them first through the setters. Changing the licence file also writes the new
 * path into the stored application settings, and can restart the application once the user
 * confirms.
 */
using System;

using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

using DorsaTra.Models;
using DorsaTra.Properties;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Utilities.Miscellaneous.Interfaces;

using Microsoft.Practices.ServiceLocation;

using Prism.Commands;

namespace DorsaTra.ViewModels.SettingViewModelUserControls
{
    /// <summary>
    /// Only the ApplicationPath setter raises IsDirty. The other path properties notify the view
    /// but leave the dirty flag alone.
    /// </summary>
    public class FilePathViewModel : ViewModelBase
    {
        #region Fields

        private IInteractivityService _interactivityService;

        private IMiscellaneous _miscellaneous;

        private IApplicationSettingsService _applicationSettingsService;

        private string _applicationPath;

        private string _recoveryFilePath;

        private string _licenseFileFullName;

        private string _labelDataFilePath;

        private string _afSessionsFilePath;

        private string _diagnosticsDataFilePath;

        #endregion

        #region Constructor

        /// <summary>
        /// Both commands take a nullable enum, so a missing command parameter arrives as null and
        /// the handlers ignore it.
        /// </summary>
        public FilePathViewModel()
        {
            this.OpenFolderCommand = new DelegateCommand<SettingsFilePaths?>(this.OnOpenFolderCommand);
            this.OpenFileCommand = new DelegateCommand<SettingsFilePaths?>(this.OnOpenFileCommand);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The service is fetched on the first read and cached. A value assigned through the setter
        /// replaces it, and assigning null makes the next read fetch it again. Miscellaneous and
        /// ApplicationSettingsService below follow the same rule.
        /// </summary>
        public IInteractivityService InteractivityService
        {
            get
            {
                return this._interactivityService ?? (this._interactivityService = ServiceLocator.Current.GetInstance<IInteractivityService>());
            }

            set
            {
                this._interactivityService = value;
            }
        }

        public IMiscellaneous Miscellaneous
        {
            get
            {
                return this._miscellaneous ?? (this._miscellaneous = ServiceLocator.Current.GetInstance<IMiscellaneous>());
            }

            set
            {
                this._miscellaneous = value;
            }
        }

        public IApplicationSettingsService ApplicationSettingsService
        {
            get
            {
                return this._applicationSettingsService ?? (this._applicationSettingsService = ServiceLocator.Current.GetInstance<IApplicationSettingsService>());
            }

            set
            {
                this._applicationSettingsService = value;
            }
        }

        public string ApplicationPath
        {
            get
            {
                return this._applicationPath;
            }

            set
            {
                // The first assignment onto a null or empty field, as when the page is loaded,
                // does not mark the page dirty. Every later assignment does, even one that repeats
                // the current value.
                if (!string.IsNullOrEmpty(this._applicationPath))
                {
                    this.IsDirty = true;
                }

                this.SetProperty(ref this._applicationPath, value);
            }
        }

        public string RecoveryFilePath
        {
            get
            {
                return this._recoveryFilePath;
            }

            set
            {
                this.SetProperty(ref this._recoveryFilePath, value);
            }
        }

        public string LicenseFileFullName
        {
            get
            {
                return this._licenseFileFullName;
            }

            set
            {
                this.SetProperty(ref this._licenseFileFullName, value);
            }
        }

        public string LabelDataFilePath
        {
            get
            {
                return this._labelDataFilePath;
            }

            set
            {
                this.SetProperty(ref this._labelDataFilePath, value);
            }
        }

        public string AFSessionsFilePath
        {
            get
            {
                return this._afSessionsFilePath;
            }

            set
            {
                this.SetProperty(ref this._afSessionsFilePath, value);
            }
        }

        public string DiagnosticsDataFilePath
        {
            get
            {
                return this._diagnosticsDataFilePath;
            }

            set
            {
                this.SetProperty(ref this._diagnosticsDataFilePath, value);
            }
        }

        public DelegateCommand<SettingsFilePaths?> OpenFolderCommand { get; set; }

        public DelegateCommand<SettingsFilePaths?> OpenFileCommand { get; set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Maps pathType to the property it edits twice: once to start the folder dialog at the
        /// current folder, and once to store the choice. A value with no case here, such as
        /// LicensePath, still opens the dialog with no starting folder, but the selection is not
        /// stored.
        /// </summary>
        private void OnOpenFolderCommand(SettingsFilePaths? pathType)
        {
            if (!pathType.HasValue)
            {
                return;
            }

            var currentPath = string.Empty;

            if (pathType.HasValue)
            {
                switch (pathType.Value)
                {
                    case SettingsFilePaths.FilePath:
                        currentPath = this.ApplicationPath;
                        break;
                    case SettingsFilePaths.RecoveryFile:
                        currentPath = this.RecoveryFilePath;
                        break;
                    case SettingsFilePaths.LabelData:
                        currentPath = this.LabelDataFilePath;
                        break;
                    case SettingsFilePaths.BlakBoxData:
                        currentPath = this.DiagnosticsDataFilePath;
                        break;
                    case SettingsFilePaths.AFSessionsFilePath:
                        currentPath = this.AFSessionsFilePath;
                        break;
                }
            }

            string selectedPath;
            // A cancelled dialog or an empty selection leaves every path unchanged.
            if (!this.InteractivityService.OpenFolderDialog(currentPath, out selectedPath)
                || string.IsNullOrEmpty(selectedPath))
            {
                return;
            }

            if (pathType.HasValue)
            {
                switch (pathType.Value)
                {
                    case SettingsFilePaths.FilePath:
                        this.ApplicationPath = selectedPath;
                        break;
                    case SettingsFilePaths.RecoveryFile:
                        this.RecoveryFilePath = selectedPath;
                        break;
                    case SettingsFilePaths.LabelData:
                        this.LabelDataFilePath = selectedPath;
                        break;
                    case SettingsFilePaths.BlakBoxData:
                        this.DiagnosticsDataFilePath = selectedPath;
                        break;
                    case SettingsFilePaths.AFSessionsFilePath:
                        this.AFSessionsFilePath = selectedPath;
                        break;
                }
            }
        }

        private void OnOpenFileCommand(SettingsFilePaths? pathType)
        {
            if (!pathType.HasValue)
            {
                return;
            }

            // The starting folder comes from the stored settings, not from LicenseFileFullName on
            // this page. For example, a stored "C:\Lic\site.lic" opens the dialog in "C:\Lic". An
            // empty setting, or a value with no directory part, opens the dialog with no starting
            // folder.
            string initialPath = !string.IsNullOrEmpty(this.ApplicationSettingsService.FilePaths.LicenseFileFullName) && !string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(this.ApplicationSettingsService.FilePaths.LicenseFileFullName)) ? System.IO.Path.GetDirectoryName(this.ApplicationSettingsService.FilePaths.LicenseFileFullName) : string.Empty;
            string[] selectedPath;
            // Only the first returned file is used. A false result, an empty array or an empty
            // first entry ends the command.
            if (!this.InteractivityService.OpenFileDialog(out selectedPath, false, null, null, null, Resources.LICENSE_FILE_FILTER, initialPath)
                || selectedPath.Length < 1 || string.IsNullOrEmpty(selectedPath[0]))
            {
                return;
            }

            if (pathType.HasValue)
            {
                // Only LicensePath is handled. Any other value opens the dialog and then discards
                // the choice.
                if (pathType.Value == SettingsFilePaths.LicensePath)
                {
                    // Picking the file already shown ends the command without a prompt or a
                    // restart. The comparison ignores case under the current culture.
                    if (string.Equals(
                        this.LicenseFileFullName,
                        selectedPath[0],
                        StringComparison.CurrentCultureIgnoreCase))
                    {
                        return;
                    }

                    // The three-way answer decides what follows. Null leaves everything unchanged,
                    // false stores the new file without restarting, and true stores it and
                    // restarts.
                    bool? result = this.InteractivityService.ConfirmationDialogWithCancel(
                        Resources.Msg_LicenseChange_Body,
                        Resources.Msg_LicenseChange_Title);

                    if (result == null)
                    {
                        return;
                    }

                    // One chained assignment writes the selection into both the stored settings
                    // and this page's property. It runs before the restart decision, so a "no
                    // restart" answer still keeps the new licence path in the settings service.
                    this.ApplicationSettingsService.FilePaths.LicenseFileFullName = this.LicenseFileFullName = selectedPath[0];

                    if (result == false)
                    {
                        return;
                    }

                    this.Miscellaneous.RestartApplication();
                }
            }
        }

        #endregion
    }
}
