/*
 * Drives the Link to Log utilities button. Its command opens the configured logs folder through
 * the shell, or, when the folder is missing, writes an error to the tracking log without showing a
 * dialog. The checked state follows UtilitiesNavigationStateEvent, which the constructor
 * subscribes to, so the button shows as selected only while that event reports this menu as the
 * active one.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Modules.MiscModules.Presentation.ViewModels
{
    /// <annotation keyId="2.1.MIS.VLI.LTL"/>
    public class LinkToLogNavigationMenuItemViewModel : ViewModelBase, IOrder
    {
        private readonly IAppLogger _logger;
        private readonly IApplicationSettingsServiceBase _applicationSettingsService;

        private bool _isChecked;

        public LinkToLogNavigationMenuItemViewModel(ICommunicationService communicationService, IAppLogger logger,
            IApplicationSettingsServiceBase applicationSettingsService)
        {
            LinkToLogCommand = new Command(LinkToLog);

            _logger = logger;
            _applicationSettingsService = applicationSettingsService;

            // Every navigation event sets IsChecked: true only when the event names LinkToLog and
            // is active, so selecting another utility unchecks this one.
            communicationService.SubscribeToEvent<UtilitiesNavigationStateEvent, UtilitiesNavigationStateEventArgs>(
                arg => { IsChecked = (arg.UtilitiesMenu == UtilitiesMenu.LinkToLog) && arg.IsActive; });
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is check.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is check; otherwise, <c>false</c>.
        /// </value>
        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }

        /// <summary>
        /// Gets the Link to Log command.
        /// </summary>
        public ICommand LinkToLogCommand { get; private set; }

        /// <summary>
        /// Gets the Order Index.
        /// </summary>
        public float OrderIndex
        {
            get { return ButtonsOrder.Utilities.LinkToLog; }
        }

        /// <summary>
        /// Creates a link to log.
        /// </summary>
        private void LinkToLog()
        {
            // The path is read on every click, so a change to the system settings applies to the
            // next click without recreating the view model.
            var logsFolder = _applicationSettingsService.SystemSettings.LogsFolder;

            if (Directory.Exists(logsFolder))
            {
                // Process.Start with a directory path goes through the shell, which opens the
                // folder in a file browser window.
                Process.Start(logsFolder);
            }
            else
            {
                // The missing folder is only recorded in the tracking log, together with its path;
                // no dialog is raised.
                _logger.Log(LogTypes.Tracking, LogLevels.Error, "Link to Log",
                    string.Format(@"Cannot open logs folder. Folder '{0}' does not exist.", logsFolder), null, string.Empty);
            }
        }
    }
}
