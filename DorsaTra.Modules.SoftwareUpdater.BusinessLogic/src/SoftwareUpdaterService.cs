/*
 * Checks an Azure Storage table for the newest published version, compares it with the running
 * assembly's version and, if the user agrees, downloads a zipped installer from blob storage into
 * the local updates folder. CheckToolboxUpdate drives the flow: it gets the remote version,
 * downloads the release notes, shows the result through the interactivity service, and may hand
 * off to DownloadToolboxInstallerAsync. Storage handles, folder paths and the current version are
 * computed on first use and cached in fields. An empty version or file name string is the failure
 * signal passed between the steps, and user-facing work is wrapped in AsyncUIOperation delegates.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.SoftwareUpdater.Infrastructure;
using DorsaTra.Modules.SoftwareUpdater.Infrastructure.Models;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Resources.Helpers;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.WindowsAzure.Storage.Table;

namespace DorsaTra.Modules.SoftwareUpdater.BusinessLogic
{
    public class SoftwareUpdaterService : ISoftwareUpdaterService
    {
        /// <summary>
        /// Static, so every instance shares one logger and each new instance replaces it.
        /// </summary>
        private static IAppLogger _logger;
        private readonly IInteractivityService _interactivityService;
        private readonly IMiscellaneous _miscellaneous;
        private readonly IApplicationSettingsServiceBase _applicationSettingsService;
        private readonly string _archivedInstallerFilename;
        private readonly string _accountName;
        private readonly string _accountKey;
        private readonly string _executableInstallerFilename;
        private readonly string _releaseNotesFilename;

        /// <summary>
        /// Cached by StorageAccount; stays null until the first storage call.
        /// </summary>
        private CloudStorageAccount _cloudStorageAccount;
        private string _archivedInstallerDownloadPath;
        private string _archivedInstallerFullFilename;
        private Version _currentVersion;

        public SoftwareUpdaterService(IAppLogger logger, IInteractivityService interactivityService, IMiscellaneous miscellaneous, IApplicationSettingsServiceBase applicationSettingsService)
        {
            _applicationSettingsService = applicationSettingsService;
            _interactivityService = interactivityService;
            _logger = logger;
            _miscellaneous = miscellaneous;

            var updaterSettings = _applicationSettingsService.SoftwareUpdater;
            _archivedInstallerFilename = updaterSettings.ArchivedInstallerFilename;
            _accountName = updaterSettings.AccountName;
            _accountKey = updaterSettings.AccountKey;
            _executableInstallerFilename = updaterSettings.ExecutableInstallerFilename;
            _releaseNotesFilename = updaterSettings.ReleaseNotesFilename;
        }

        #region Azure Storage

        /// <summary>
        /// Builds an HTTPS connection string from the configured account name and key and parses it
        /// once. A malformed setting makes Parse throw on every access, because nothing is cached
        /// until parsing succeeds.
        /// </summary>
        private CloudStorageAccount StorageAccount
        {
            get
            {
                if (_cloudStorageAccount == null)
                {
                    string connectionString = string.Format(CultureInfo.InvariantCulture, "DefaultEndpointsProtocol=https;AccountName={0};AccountKey={1}", _accountName, _accountKey);
                    _cloudStorageAccount = CloudStorageAccount.Parse(connectionString);
                }

                return _cloudStorageAccount;
            }
        }

        /// <summary>
        /// The table name is fixed. Only a reference is built here; no request goes to the service
        /// until an operation is executed on it.
        /// </summary>
        private CloudTable GetTableReference()
        {
            if (StorageAccount != null)
            {
                CloudTableClient tableClient = StorageAccount.CreateCloudTableClient();
                return tableClient.GetTableReference("updatesmetadata");
            }

            return null;
        }

        /// <summary>
        /// The blob container holding both the zipped installer and the release notes. Only a
        /// reference is built here, so this performs no network call.
        /// </summary>
        private CloudBlobContainer GetBlobContainerReference()
        {
            if (StorageAccount != null)
            {
                CloudBlobClient blobClient = StorageAccount.CreateCloudBlobClient();
                return blobClient.GetContainerReference("updatesblob");
            }

            return null;
        }

        #endregion

        #region Parameters

        /// <summary>
        /// The unzipped installer is expected directly inside the updates folder, under the
        /// configured executable name.
        /// </summary>
        public string ExecutableInstallerFullFilename
        {
            get { return Path.Combine(ArchivedInstallerDownloadPath, _executableInstallerFilename); }
        }

        /// <summary>
        /// Reads the updates folder from settings on first access and creates it if needed. A
        /// creation failure is only logged, and the path is still cached and returned, so later
        /// file operations on it fail instead.
        /// </summary>
        private string ArchivedInstallerDownloadPath
        {
            get
            {
                if (_archivedInstallerDownloadPath == null)
                {
                    _archivedInstallerDownloadPath = _applicationSettingsService.SystemSettings.UpdatesFolder;

                    // make sure the local downloads directory exists
                    if (!Directory.Exists(_applicationSettingsService.SystemSettings.UpdatesFolder))
                    {
                        try
                        {
                            Directory.CreateDirectory(_applicationSettingsService.SystemSettings.UpdatesFolder);
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(LogTypes.Badge, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), string.Format(ApplicationResourcesHelper.GetString("MSG_CREATE_UPDATES_FOLDER_ERROR"), _applicationSettingsService.SystemSettings.ApplicationDataFolder), ex);
                        }
                    }
                }

                return _archivedInstallerDownloadPath;
            }
        }

        /// <summary>
        /// Stays null, and is recomputed on every access, while either the download folder or the
        /// configured archive name is missing. Callers treat null as "cannot download".
        /// </summary>
        private string ArchivedInstallerFullFilename
        {
            get
            {
                if (_archivedInstallerFullFilename == null)
                {
                    if (ArchivedInstallerDownloadPath == null)
                    {
                        _logger.Log(LogTypes.Code, LogLevels.None, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), ApplicationResourcesHelper.GetString("MSG_GET_ARCHIVED_INSTALLER_DOWNLOAD_PATH_ERROR"));
                    }
                    else
                    {
                        if (_archivedInstallerFilename == null)
                        {
                            _logger.Log(LogTypes.Code, LogLevels.None, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), ApplicationResourcesHelper.GetString("MSG_GET_ARCHIVED_INSTALLER_FILE_NAME_ERROR"));
                        }
                        else
                        {
                            _archivedInstallerFullFilename = Path.Combine(ArchivedInstallerDownloadPath, _archivedInstallerFilename);
                        }
                    }
                }

                return _archivedInstallerFullFilename;
            }
        }

        /// <summary>
        /// Every access builds a new name from the current time, in the form prefix-YYYY-MM-DD
        /// HH.mm.ss.html under the temp folder. Callers must read it once and keep the value.
        /// </summary>
        private string DownloadedReleaseNotesFullFilename
        {
            get
            {
                var timeNow = DateTime.Now;
                return Path.Combine(Path.GetTempPath(), _applicationSettingsService.SoftwareUpdater.DownloadedReleaseNotesFileNamePrefix + "-" + timeNow.Year.ToString("D4") + "-" + timeNow.Month.ToString("D2") + "-" + timeNow.Day.ToString("D2") + " " + timeNow.Hour.ToString("D2") + "." + timeNow.Minute.ToString("D2") + "." + timeNow.Second.ToString("D2") + ".html");
            }
        }

        /// <summary>
        /// The adjusted assembly version is cached after the first success. A failure is logged and
        /// rethrown without caching, so the next access tries again.
        /// </summary>
        private Version CurrentVersion
        {
            get
            {
                Version result;

                try
                {
                    result = _currentVersion ?? (_currentVersion = AssemblyHelper.GetAdjustedVersion());
                }
                catch (Exception ex)
                {
                    _logger.Error(LogTypes.Code, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), "Couldn't create 'Version' object", ex);
                    throw;
                }

                return result;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// True only when automatic checks are enabled and the stored last-check time parses and
        /// falls on an earlier calendar day than today. If no time is stored, or it cannot be
        /// parsed, this returns false.
        /// </summary>
        public bool ShouldAutomaticUpdateCheckOccur()
        {
            DateTime lastCheck;
            // Parsed with the invariant culture to match how CheckForToolboxSoftwareUpdateAsync
            // writes the value.
            bool timeWasParsed = DateTime.TryParse(_applicationSettingsService.Breadcrumbs.ToolboxSoftwareUpdateCheckTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastCheck);
            bool result = _applicationSettingsService.MiscellaneousSettings.CheckUpdatesAutomatically && timeWasParsed
                      && (lastCheck.Date != DateTime.Now.Date);

            return result;
        }

        /// <summary>
        /// Compares all version components. For example, "2.1.0" against a current 2.0.5 gives
        /// true, and an equal or older version gives false. A string that Version cannot parse,
        /// such as "", is logged twice and rethrown, and only shows an error dialog when
        /// displayUserError is set.
        /// </summary>
        public bool IsNewerSoftware(string newToolboxVersion, bool displayUserError = false)
        {
            bool result;
            try
            {
                if (new Version(newToolboxVersion).CompareTo(CurrentVersion) > 0)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(LogTypes.Badge, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), ApplicationResourcesHelper.GetString("MSG_TOOLBOX_INCORRECT_VERSION"), ex);
                _logger.Error(LogTypes.Code, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), "Invalid version string in cloud storage. Version = " + newToolboxVersion, ex);
                if (displayUserError)
                {
                    _miscellaneous.AsyncUIOperation(delegate
                    {
                        _interactivityService.ErrorDialog(ApplicationResourcesHelper.GetString("MSG_SW_UPDATE_CHECK_VERSION_ERROR"), ApplicationResourcesHelper.GetString("TITLE_COULD_NOT_OBTAIN_TOOLBOX_UPDATES"));
                    }).Start();
                }
                throw;
            }

            return result;
        }

        /// <summary>
        /// Returns true only when the user accepts the update and then agrees in the post-download
        /// dialog. Every failure path, a matching version and a deferred update return false.
        /// </summary>
        public async Task<bool> CheckToolboxUpdate()
        {
            bool doDownloadUpdate = false;

            // get the downloaded version from the cloud storage account
            DateTime timeThen = DateTime.Now;

            // The notification ID must be kept so that each exit path can hide the same
            // notification.
            int notificationID = _interactivityService.ShowNotification(ApplicationResourcesHelper.GetString("MSG_WAIT_FOR_SW_UPDATE_CHECK"));

            // An empty result means the metadata could not be read. Release notes are skipped in
            // that case, and the failure dialog is shown further down.
            string newToolboxVersion = await CheckForToolboxSoftwareUpdateAsync();

            string releaseNotesFilename = string.Empty;
            if (!string.IsNullOrEmpty(newToolboxVersion))
            {
                // A non-empty result is a temp file path, which is later opened with
                // Process.Start.
                releaseNotesFilename = await GetListOfChangesAsync();

                if (string.IsNullOrEmpty(releaseNotesFilename))
                {
                    _interactivityService.HideNotification(notificationID);
                    // Blocks for 200 ms after hiding the notification and before showing a dialog.
                    // The same pause is used further down.
                    Task.Delay(200).Wait();

                    _logger.Log(LogTypes.Badge, LogLevels.None, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), "There was a problem with the download of the update Release Notes.");

                    _interactivityService.ErrorDialog("There was a problem with the download of the update Release Notes.", "Could not Retrieve Release Notes");
                    return false; // false because we're exitting the update process here.
                }

                //make the check appear to take its time, for at least 1.3 seconds, adjusted for release notes download time
                var checkTimeMilliseconds = 1300 - (int)((DateTime.Now - timeThen).TotalMilliseconds);
                // Pads the check to about 1.3 s in total. For example, if 450 ms have already
                // passed, it waits 850 ms more. It does not wait if the time is already over 1300
                // ms.
                if (checkTimeMilliseconds > 0)
                {
                    Task.Delay(checkTimeMilliseconds).Wait();
                }
            }

            _interactivityService.HideNotification(notificationID);

            Task.Delay(200).Wait();

            // Chooses between the failure dialog, the "versions match" info dialog, and the
            // release notes plus confirmation. Only a confirmation sets doDownloadUpdate.
            _miscellaneous.AsyncUIOperation(delegate
            {
                if (newToolboxVersion.Length == 0)
                {
                    _logger.Log(LogTypes.Badge, LogLevels.None, Resources.Resources.LOGGING_MODULE_NAME, Resources.Resources.MSG_PROBLEM_WITH_SOFTWARE_UPDATE_CHECK_TERSE);
                    _interactivityService.ErrorDialog(Resources.Resources.MSG_SW_UPDATE_CHECK_FAILED, Resources.Resources.TITLE_COULD_NOT_OBTAIN_TOOLBOX_UPDATES);
                }
                else
                {
                    if (IsNewerSoftware(newToolboxVersion))
                    {
                        // Opens the downloaded HTML notes through the shell's default handler.
                        Process.Start(releaseNotesFilename);
                        // The format string receives the current and new version texts, then a
                        // double newline and a single newline for layout.
                        var message = string.Format(CultureInfo.CurrentCulture, ApplicationResourcesHelper.GetString("MSG_SW_UPDATE_DETAILS"), "Version " + AssemblyHelper.GetVersionString(AssemblyHelper.AssemblyName.Version), "Version " + AssemblyHelper.GetVersionString(new Version(newToolboxVersion)), Environment.NewLine + Environment.NewLine, Environment.NewLine);

                        if (_interactivityService.ConfirmationDialog(message, ApplicationResourcesHelper.GetString("TITLE_TOOLBOX_UPDATES_AVAILABLE")))
                        {
                            doDownloadUpdate = true;
                        }
                        else
                        {
                            _logger.Log(LogTypes.Badge, LogLevels.Info, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), ApplicationResourcesHelper.GetString("MSG_UPDATES_AVAILABLE_DOWNLOAD_DEFERRED"));
                        }
                    }
                    else
                    {
                        _logger.Log(LogTypes.Badge, LogLevels.Info, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), ApplicationResourcesHelper.GetString("MSG_TOOLBOX_VERSION_MATCH"));
                        _interactivityService.InfoDialog(ApplicationResourcesHelper.GetString("MSG_TOOLBOX_VERSION_MATCH"), ApplicationResourcesHelper.GetString("TITLE_NO_UPDATES_AVAILABLE"));
                    }
                }

            }).Start();

            if (doDownloadUpdate)
            {
                // A null result means the download failed, and the dialog for that has already
                // been shown, so the method falls through to false.
                bool? executeInstaller = await DownloadToolboxInstallerAsync(newToolboxVersion);
                if (executeInstaller != null)
                {
                    return (bool)executeInstaller;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null when the download fails. Otherwise it returns executeInstaller, which is
        /// assigned from the user's answer inside the confirmation delegate. Either way, it opens
        /// the updates folder in the shell after a successful download.
        /// </summary>
        public async Task<bool?> DownloadToolboxInstallerAsync(string newToolboxVersion)
        {
            bool? executeInstaller;

            int notificationID = _interactivityService.ShowNotification(ApplicationResourcesHelper.GetString("MSG_DOWNLOADING_LATEST_TOOLBOX_SW"));

            bool updateDownloaded = await DownloadLatestToolboxInstallerAsync();

            _interactivityService.HideNotification(notificationID);

            // The text is built before the outcome is known because it is the default for the
            // success path. new Version throws if newToolboxVersion cannot be parsed.
            string message = string.Format(CultureInfo.CurrentUICulture, ApplicationResourcesHelper.GetString("MSG_TOOLBOX_UPDATE_DOWNLOADED"), AssemblyHelper.GetVersionString(new Version(newToolboxVersion)), Environment.NewLine, Environment.NewLine);
            var title = ApplicationResourcesHelper.GetString("TITLE_TOOLBOX_UPDATE_DOWNLOADED");

            if (!updateDownloaded)
            {
                title = ApplicationResourcesHelper.GetString("TITLE_TOOLBOX_DOWNLOAD_FAILURE");
                message = ApplicationResourcesHelper.GetString("MSG_TOOLBOX_DOWNLOAD_FAILURE");
                _interactivityService.ErrorDialog(message, title);
                _logger.Log(LogTypes.Badge, LogLevels.None, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), ApplicationResourcesHelper.GetString("MSG_TOOLBOX_DOWNLOAD_FAILURE"));

                return null;
            }

            executeInstaller = null;

            _miscellaneous.AsyncUIOperation(delegate
            {
                bool userSelection;

                userSelection = _interactivityService.ConfirmationDialog(message, title);

                executeInstaller = userSelection;

                if (userSelection)
                {
                    _logger.Info(LogTypes.Badge, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), ApplicationResourcesHelper.GetString("MSG_INSTALER_WILL_RUN_AT_SHUTDOWN"));
                }
                else
                {
                    _logger.Info(LogTypes.Badge, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), ApplicationResourcesHelper.GetString("MSG_INSTALLER_NEEDS_TO_RUN_MANUALLY"));
                }

            }).Start();

            // Passing a folder path to Process.Start opens it in the shell's file browser.
            Process.Start(ArchivedInstallerDownloadPath);

            return executeInstaller;
        }

        /// <summary>
        /// Reads the single entity with partition key "Updates" and the configured row key. A
        /// missing entity, a different result type or any exception yields an empty string, which
        /// callers treat as failure.
        /// </summary>
        private async Task<string> GetLatestToolboxSoftwareVersionAsync(CloudTable table)
        {
            try
            {
                TableOperation retrieveOperation = TableOperation.Retrieve<UpdatesEntity>("Updates", _applicationSettingsService.SoftwareUpdater.UpdatesRowKey);
                TableResult result = await table.ExecuteAsync(retrieveOperation);

                if (result.Result is UpdatesEntity)
                {
                    return ((UpdatesEntity)result.Result).Version;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(LogTypes.Code, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), "Exception encountered while reading the toolbox update metadata", ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the remote version string, or an empty string if the table reference or the read
        /// fails.
        /// </summary>
        public async Task<string> CheckForToolboxSoftwareUpdateAsync()
        {
            var toolboxVersion = string.Empty;
            CloudTable table = GetTableReference();
            if (table == null)
            {
                _logger.Log(LogTypes.Code, LogLevels.None, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), "ENR∙G∙RITER™ update: could not obtain the metadata reference");
                return toolboxVersion;
            }

            // The check time is saved before the query runs. That means a failed query still stops
            // ShouldAutomaticUpdateCheckOccur from returning true again on the same day.
            _applicationSettingsService.Breadcrumbs.ToolboxSoftwareUpdateCheckTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            _applicationSettingsService.SaveApplicationSettings();

            toolboxVersion = await GetLatestToolboxSoftwareVersionAsync(table);
            if (toolboxVersion.Length == 0)
            {
                _logger.Log(LogTypes.Code, LogLevels.None, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), "ENR∙G∙RITER™ update: could not retrieve the latest TB SW version");
                return toolboxVersion;
            }

            _logger.Log(LogTypes.Code, LogLevels.Info, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), "Latest EnergyProgrammer™ version is " + toolboxVersion);

            return toolboxVersion;
        }

        /// <summary>
        /// The archive is downloaded under a ".downloading" suffix. Then any existing installer is
        /// moved to the archive folder, the zip is extracted into the updates folder, and the
        /// temporary zip is deleted. Returns false only when the target file name cannot be
        /// determined. On any other error it deletes the partial download and rethrows.
        /// </summary>
        private async Task<bool> GetLatestToolboxSoftwareAsync(CloudBlobContainer container)
        {
            string filename = string.Empty;
            try
            {
                if (ArchivedInstallerFullFilename == null)
                {
                    return false;
                }

                filename = ArchivedInstallerFullFilename + ".downloading";

                await container.GetBlockBlobReference(_archivedInstallerFilename).DownloadToFileAsync(filename, FileMode.Create);

                //archive the existing executable if it exists
                if (!Directory.Exists(_applicationSettingsService.SystemSettings.ArchivedInstallersFolder))
                {
                    Directory.CreateDirectory(_applicationSettingsService.SystemSettings.ArchivedInstallersFolder);
                }

                if (File.Exists(ExecutableInstallerFullFilename))
                {
                    var currentInstallerVersion = FileVersionInfo.GetVersionInfo(ExecutableInstallerFullFilename).FileVersion;
                    File.Move(ExecutableInstallerFullFilename, Path.Combine(_applicationSettingsService.SystemSettings.ArchivedInstallersFolder, currentInstallerVersion + "-" + DateTime.Now.ToString("yyyy-MM-dd_HH_mm_ss") + "-" + _executableInstallerFilename));
                    MaintainInstallersArchive();
                }

                //we need to overwrite the existing files because there's no intelligence with what's in the zip file. We know the contents, just not the version number.

                using (var archive = ZipFile.OpenRead(filename))
                {
                    try
                    {
                        // Extracting onto a file that already exists throws. The existing copy of
                        // the first entry is removed beforehand, and no other entries are checked.
                        if (File.Exists(Path.Combine(ArchivedInstallerDownloadPath, archive.Entries[0].FullName)))
                        {
                            File.Delete(Path.Combine(ArchivedInstallerDownloadPath, archive.Entries[0].FullName));
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(LogTypes.Code, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), "An exception occured while deleting the existing unzipped file during sw update. Ex: " + ex, "");
                    }
                }

                ZipFile.ExtractToDirectory(filename, ArchivedInstallerDownloadPath);
                File.Delete(filename);
            }
            catch (Exception ex)
            {
                _logger.Error(LogTypes.Code, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), "Exception encountered during the download and save of the software update.", ex);
                try
                {
                    // Cleanup errors are swallowed so that the rethrow below carries the original
                    // exception.
                    if (File.Exists(filename))
                    {
                        File.Delete(filename);
                    }
                }
                catch
                {
                }
                throw;
            }

            return true;
        }

        /// <summary>
        /// Downloads the release notes blob to a new time-stamped temp file and returns its path.
        /// On any exception it returns an empty string, which CheckToolboxUpdate treats as a
        /// failure.
        /// </summary>
        public async Task<string> GetListOfChangesAsync()
        {
            // Read once, because each access to the property builds a new time-based name.
            var fileName = DownloadedReleaseNotesFullFilename;

            try
            {
                var container = GetBlobContainerReference();
                await container.GetBlockBlobReference(_releaseNotesFilename).DownloadToFileAsync(fileName, FileMode.Create);
            }
            catch (Exception ex)
            {
                _logger.Error(LogTypes.Code, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), "Exception encountered during the download of the ENR∙G∙RITER™ Release Notes.", ex);
                return string.Empty;
            }
            return fileName;
        }

        /// <summary>
        /// Keeps the ten newest matching files by last write time and deletes the rest. With 13
        /// files, Skip(10).Take(3) deletes the three oldest. With 10 or fewer files, Skip leaves
        /// nothing to delete. Errors are logged and not propagated.
        /// </summary>
        private void MaintainInstallersArchive()
        {
            try
            {
                //the intent here is to sort by file date/time, newest first, then remove all remaining files after the 10th.
                DirectoryInfo dInfo = new DirectoryInfo(_applicationSettingsService.SystemSettings.ArchivedInstallersFolder);
                // The query is lazy, so it is enumerated again by Any, Count and ToArray below.
                var files = dInfo.EnumerateFiles(_applicationSettingsService.SoftwareUpdater.InstallerFileName).OrderByDescending(x => x.LastWriteTime);

                if (files.Any())
                {
                    var filesToRemove = files.Skip(10).Take(files.Count() - 10).ToArray();
                    foreach (FileInfo file in filesToRemove)
                    {
                        file.Delete();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(LogTypes.Code, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), "Exception encountered while deleting files from installer archive.", ex);
            }
        }

        /// <summary>
        /// Turns every failure into false: a missing container reference is logged, and exceptions
        /// from GetLatestToolboxSoftwareAsync are caught here after that method has already logged
        /// them.
        /// </summary>
        private async Task<bool> DownloadLatestToolboxInstallerAsync()
        {
            bool updateDownloaded = false;
            CloudBlobContainer container = GetBlobContainerReference();
            if (container == null)
            {
                _logger.Log(LogTypes.Code, LogLevels.None, ApplicationResourcesHelper.GetString("LOGGING_MODULE_NAME"), "Could not obtain the blob container reference");
                return updateDownloaded;
            }

            try
            {
                updateDownloaded = await GetLatestToolboxSoftwareAsync(container);
            }
            catch (Exception)
            {
            }

            return updateDownloaded;
        }

        #endregion
    }
}
