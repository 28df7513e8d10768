/*
 * Drives the software rollback button. A click scans the archived-installers folder for files
 * whose product name marks them as this tool, and keeps those with a lower version than the
 * running entry assembly. It shows them in the picker dialog raised through
 * OpenToolboxRollbackArchiveRequest and asks for confirmation. It then starts the chosen installer
 * and shuts the application down. Found installers are stored in _archivedInstallers keyed by
 * their file version string, and that key is what the dialog lists and returns. IsAllowed follows
 * the user profile, and IsChecked follows the utilities navigation event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Modules.MiscModules.Presentation.Notifications;
using DorsaTra.Modules.MiscModules.Presentation.Properties;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Prism.Interactivity.InteractionRequest;

namespace DorsaTra.Modules.MiscModules.Presentation.ViewModels
{
    /// <annotation keyId="2.1.MIS.VLI.TBD"/>
    public class ToolboxDowngradeNavigationMenuItemViewModel : ViewModelBase, IOrder
    {
        private readonly IAppLogger _logger;
        private readonly IInteractivityService _interactivityService;
        private readonly IApplicationSettingsServiceBase _applicationSettingsService;
        /// <summary>
        /// Maps a FileVersion string to the full installer path. Entries are added on each rollback
        /// click and never removed here, so ones found earlier stay listed; a repeated version
        /// string keeps the last path written.
        /// </summary>
        private readonly Dictionary<string, string> _archivedInstallers = new Dictionary<string, string>();

        private bool _isChecked;
        private bool _isAllowed;

        public ToolboxDowngradeNavigationMenuItemViewModel(ICommunicationService communicationService, IAppLogger logger,
            IInteractivityService interactivityService, IApplicationSettingsServiceBase applicationSettingsService)
        {
            // Each dependency is checked before use. communicationService is only needed for the
            // subscriptions below, so it is not stored.
            if (communicationService == null) throw new ArgumentNullException("communicationService");
            if (logger == null) throw new ArgumentNullException("logger");
            _logger = logger;
            if (interactivityService == null) throw new ArgumentNullException("interactivityService");
            _interactivityService = interactivityService;
            if (applicationSettingsService == null) throw new ArgumentNullException("applicationSettingsService");
            _applicationSettingsService = applicationSettingsService;

            ToolboxRollbackCommand = new Command(ToolboxRollback);

            OpenToolboxRollbackArchiveRequest = new InteractionRequest<Confirmation>();

            // IsChecked is true only while the active utilities menu is SoftwareRollback.
            communicationService.SubscribeToEvent<UtilitiesNavigationStateEvent, UtilitiesNavigationStateEventArgs>(
                arg => { IsChecked = (arg.UtilitiesMenu == UtilitiesMenu.ToolboxDowngrade) && arg.IsActive; });
            // Later profile changes keep IsAllowed up to date; the constructor's own call sets it
            // from the current profile right away.
            communicationService.SubscribeToEvent<UserProfileChangedEvent, UserProfileChangedEventArgs>(OnUserProfileChanged);

            //To Make sure IsAllowed publisher is invoked
            OnUserProfileChanged(new UserProfileChangedEventArgs(_applicationSettingsService.UserProfile.UserProfileSelection));

        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is check.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is check; otherwise, <c>false</c>.
        /// </value>
        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is allowed.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is allowed; otherwise, <c>false</c>.
        /// </value>
        public bool IsAllowed
        {
            get { return _isAllowed; }
            set { SetProperty(ref _isAllowed, value); }
        }

        /// <summary>
        /// Builds a fresh list of the dictionary keys on each read, in enumeration order. The
        /// picker maps its selected index back into this same list, so the string it returns is a
        /// key of _archivedInstallers.
        /// </summary>
        public IList<string> InstallerVersions
        {
            get
            {
                var archivedInstallerVersions = new List<string>();
                foreach (var archivedInstaller in _archivedInstallers)
                {
                    archivedInstallerVersions.Add(archivedInstaller.Key);
                }
                return archivedInstallerVersions; 
            }
        }

        /// <summary>
        /// Raised with an OpenArchiveNotification; the dialog side writes the chosen version into
        /// Content and sets Confirmed.
        /// </summary>
        public InteractionRequest<Confirmation> OpenToolboxRollbackArchiveRequest { get; }

        /// <summary>
        ///     Gets the Toolbox rollback.
        /// </summary>
        public ICommand ToolboxRollbackCommand { get; private set; }

        /// <summary>
        ///     Gets the Order Index.
        /// </summary>
        public float OrderIndex
        {
            get { return ButtonsOrder.Utilities.SoftwareRollback; }
        }

        /// <summary>
        /// The callback writes into the captured local, and the method returns whatever that local
        /// holds once Raise returns. It stays empty unless the dialog came back confirmed.
        /// </summary>
        private string RaiseArchiveSelectionScreen(IDictionary<string, string> archivedInstallers)
        {
            var selectedInstaller = string.Empty;
            OpenToolboxRollbackArchiveRequest.Raise(
                new OpenArchiveNotification
                {
                    Title = Resources.Title_ToolboxRollback,
                    InstallerVersions = InstallerVersions,
                }, returned =>
                {
                    if (returned != null && returned.Confirmed)
                    {
                        // Content is the raw version string, or empty when OK was pressed with
                        // nothing selected; the caller checks the length.
                        selectedInstaller = returned.Content.ToString();
                    }
                });
            return selectedInstaller;
        }

        /// <summary>
        ///     This method handles rolling back the ENR•G•RITER® software
        ///     to the previous version.
        /// </summary>
        private void ToolboxRollback()
        {
            // When the folder does not exist, no scan happens.
            if (Directory.Exists(_applicationSettingsService.SystemSettings.ArchivedInstallersFolder))
            {
                DirectoryInfo directory = new DirectoryInfo(_applicationSettingsService.SystemSettings.ArchivedInstallersFolder);

                // Get all files in the archived installers folder
                IEnumerable<FileInfo> allFiles = directory.EnumerateFiles("*.*");

                // Obtain all files that are pertinent to ENR•G•RITER®
                IEnumerable<FileInfo> enrgFiles = allFiles
                    .Where(x => FileVersionInfo.GetVersionInfo(x.FullName).ProductName != null &&
                                FileVersionInfo.GetVersionInfo(x.FullName).ProductName.Contains("ENR-G-RITER™"));

                // Get current version to compare with archived versions
                Version currentVersion = Assembly.GetEntryAssembly().GetName().Version;
                var currentVersionWithoutBuild = new Version(currentVersion.Major, currentVersion.Minor, currentVersion.Build);

                // enrgFiles is lazy, so the version info filter runs file by file during this
                // loop. Files whose ProductName is null or lacks the product text never reach the
                // body.
                foreach (FileInfo file in enrgFiles)
                {
                    FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(file.FullName);
                    currentVersion = new Version(fileInfo.FileMajorPart, fileInfo.FileMinorPart, fileInfo.FileBuildPart);
                    if (currentVersion < currentVersionWithoutBuild)
                    {
                        _archivedInstallers[FileVersionInfo.GetVersionInfo(file.FullName).FileVersion] = file.FullName;
                    }
                }
            }

            // The user gets an info dialog and nothing else happens.
            if (!_archivedInstallers.Any())
            {
                _interactivityService.InfoDialog(Resources.Msg_NoInstallersFound, Resources.Title_ToolboxRollback);
                return;
            }

            string selectedInstaller = RaiseArchiveSelectionScreen(_archivedInstallers);
            // An empty selection means the dialog was cancelled or nothing was picked; a declined
            // confirmation also stops here, without a message.
            if (selectedInstaller.Length > 0
                && _interactivityService.ConfirmationDialog(
                    "You have selected '" + selectedInstaller + "' as the version you want to rollback to." + Environment.NewLine +
                    Environment.NewLine + "Are you sure you want to proceed with the rollback?",
                    Resources.Title_ProceedWithRollback))
            {
                // The file is checked again because it can disappear between the scan and this
                // point.
                if (File.Exists(_archivedInstallers[selectedInstaller]))
                {
                    //NOTE: Once this opens, stop all procesess associated to this MELVAVEL Toolbox application.
                    Process.Start(_archivedInstallers[selectedInstaller]);
                    // Process.Start returns without waiting for the installer, so the shutdown
                    // follows immediately.
                    Application.Current.Shutdown();
                }
                else
                {
                    string errorMessage =
                        "Cannot rollback the current ENR∙G∙RITER™ installation. File '" + _archivedInstallers[selectedInstaller] +
                        "' no longer exists.";
                    // The same message goes to the tracking log and to the error dialog. The entry
                    // stays in the dictionary, so it is offered again on the next click.
                    _logger.Log(LogTypes.Tracking, Utilities.Logging.LogLevels.Error, Resources.Title_ToolboxRollback, errorMessage, null, string.Empty);
                    _interactivityService.ErrorDialog(errorMessage, Resources.Title_FileNotFound);
                }
            }
        }

        private void OnUserProfileChanged(UserProfileChangedEventArgs args)
        {
            // Null args or a null profile type fall back to Engineer, which allows the rollback
            // button.
            var userProfileType = args?.UserProfileType ?? UserProfileTypes.Engineer;

            // Only the Engineer profile enables rollback; every other profile disables it.
            IsAllowed = userProfileType == UserProfileTypes.Engineer;
        }
    }
}
