// Doubles for the services the program's shell supplies (settings, dialogs, help, licence) and for the
// WPF dispatcher seam (IMiscellaneous: the program runs "UI operations" on Application.Current's
// dispatcher, which Mono lacks; here they run on the calling thread).
using System;
using System.Collections.Generic;
using System.IO;
using DorsaTra.Common;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.ApplicationSettings.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Utilities.Miscellaneous;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using Prism.Interactivity.InteractionRequest;

namespace Tools.Tests
{
    /// <summary>
    /// One object serves as the settings service and five of its sub-settings at once. The
    /// constructor points CommInterface, SystemSettings, UserProfile, SerialLogger and
    /// MiscellaneousSettings back at this instance, so ToolsHarness.Settings.LogsFolder and
    /// SystemSettings.LogsFolder are the same value. The other sub-settings stay null until
    /// assigned.
    /// </summary>
    internal sealed class SettingsDouble : IApplicationSettingsService, ICommInterface, ISystemSettings, IUserProfile,
        ISerialLogger, IMiscellaneousSettingsBase
    {
        public SettingsDouble()
        {
            // This wiring happens in the constructor, so any consumer that reads a sub-setting
            // through the service already gets this object.
            CommInterface = this; SystemSettings = this; UserProfile = this; SerialLogger = this; MiscellaneousSettings = this;
            // The connection test warns about an old serial box firmware with a dialog; silenced as a user would.
            SilenceSerialBoxOldFirmwareNotification = true;
        }

        // ICommInterface
        public CommInterfaceEnum SelectedCommInterfaceType { get; set; }
        /// <summary>
        /// Set to true in the constructor; false is only the property default.
        /// </summary>
        public bool SilenceSerialBoxOldFirmwareNotification { get; set; }
        // ISystemSettings
        public string HelpFilePath { get; set; }
        public string ApplicationDataFolder { get; set; }
        public string UpdatesFolder { get; set; }
        /// <summary>
        /// MiscModulesTests points this at a folder that does not exist in order to test the
        /// missing-folder log.
        /// </summary>
        public string LogsFolder { get; set; }
        public string ArchivedInstallersFolder { get; set; }
        /// <summary>
        /// Zero unless a test sets it.
        /// </summary>
        public int DevUnitMaxChartWidthInMilliseconds { get; set; }
        // IUserProfile
        public UserProfileTypes UserProfileSelection { get; set; } = UserProfileTypes.Engineer;
        // ISerialLogger
        public int CacheLength => 1000;
        /// <summary>
        /// Both serial-log sizes are fixed at 1000 and cannot be set.
        /// </summary>
        public int CountOfDisplayedLogs => 1000;
        // IMiscellaneousSettingsBase
        public bool CheckUpdatesAutomatically { get; set; }
        public bool NotifyOfNfcDeviceProximity { get; set; }
        public bool NfcDeviceBatchCount { get; set; }
        public int NfcMotorDetectTimeout { get; set; }
        public bool AllowMultipleInstances { get; set; }
        public LanguageEnum Language { get; set; }
        public bool AutoConnectOnStartup { get; set; }
        public bool TransparentModeEnabled { get; set; }
        public bool ShowProgramConfigCharts { get; set; }
        public bool DeleteAldazaLogsOnDownload { get; set; }
        public bool AllowAldazaFileLoad { get; set; }

        public IFilePaths FilePaths { get; set; }
        public IPrinting Printing { get; set; }
        public IMiscellaneousSettingsBase MiscellaneousSettings { get; set; }
        public ILookAndFeel LookAndFeel { get; set; }
        public ISystemSettings SystemSettings { get; set; }
        public ISerialLogger SerialLogger { get; set; }
        public IUserProfile UserProfile { get; set; }
        public ISoftwareUpdater SoftwareUpdater { get; set; }
        /// <summary>
        /// Get-only with no initializer, so it is always null.
        /// </summary>
        public IBreadcrumbs Breadcrumbs { get; }
        public IValuesAndStatistics ValuesAndStatistics { get; set; }
        public IAppearance Appearance { get; set; }
        public ICommInterface CommInterface { get; set; }
        public IFileUpload FileUploadFileUpload { get; set; }
        /// <summary>
        /// Does nothing: changes live only in this instance and are never written anywhere.
        /// </summary>
        public void SaveApplicationSettings() { }
    }

    /// <summary>Answers every question with yes, records the dialogs, and "saves" to the file SaveTo names.</summary>
    internal sealed class InteractivityDouble : IInteractivityService
    {
        /// <summary>
        /// Records errors, messages, infos and warnings as "error: ", "message: ", "info: " and
        /// "warning: " plus the message text. Confirmations, notifications and file or folder
        /// dialogs leave no entry.
        /// </summary>
        public readonly List<string> Dialogs = new List<string>();
        /// <summary>
        /// When SaveTo is null, both save dialogs act as cancelled: false from the ref overload and
        /// a null stream from the other.
        /// </summary>
        public string SaveTo;

        public void ErrorDialog(string message, string title) => Dialogs.Add("error: " + message);
        public void MessageDialog(string message, string title, string extraInformation = null, MessageType messageType = MessageType.Information) => Dialogs.Add("message: " + message);
        public bool InfoDialog(string message, string title) { Dialogs.Add("info: " + message); return true; }
        public bool WarningDialog(string message, string title, bool allowCancel = false) { Dialogs.Add("warning: " + message); return true; }
        public bool ConfirmationDialog(string message, string title) => true;
        public bool? ConfirmationDialogWithCancel(string message, string title) => true;
        public bool? CreateNewApplicationDialog(string message, string title) => true;
        /// <summary>
        /// Every notification gets the same id, 1, and HideNotification ignores ids, so nothing
        /// tracks which notifications are open.
        /// </summary>
        public int ShowNotification(string message) => 1;
        public void HideNotification(int notificationId) { }
        /// <summary>
        /// Always cancelled, with an empty array rather than null, so callers can enumerate
        /// fileNames safely.
        /// </summary>
        public bool OpenFileDialog(out string[] fileNames, bool multiselect, string title = null, string fileName = null, string fileExtension = null, string filter = null, string initialDirectory = null, Action<string> reportConsoleMessage = null) { fileNames = new string[0]; return false; }
        /// <summary>
        /// Writes SaveTo into fileName even when it is null, and reports success only when a path
        /// was given.
        /// </summary>
        public bool SaveFileDialog(ref string fileName, string defaultFileName, string fileExtension, string filter, string initialDirectory = null) { fileName = SaveTo; return SaveTo != null; }
        /// <summary>
        /// File.Create creates the file or truncates an existing one. The caller owns the returned
        /// stream and must dispose it before the file is read, as PwmTests does after power-off.
        /// </summary>
        public Stream SaveFileDialog(string defaultFileName = null, string fileExtension = null, string filter = null, string initialDirectory = null, Action<string> reportConsoleMessage = null) => SaveTo == null ? null : File.Create(SaveTo);
        /// <summary>
        /// Always cancelled, with a null path.
        /// </summary>
        public bool OpenFolderDialog(string initialPath, out string selectedPath) { selectedPath = null; return false; }
        public void ShowRecoveryWindow(IInteractionRequestAware viewModel, INotification notification) { }
        public void ShowMotorPromptWindow(IInteractionRequestAware viewModel, INotification notification) { }
        public void ShowToastNotification(object viewModel) { }
    }

    /// <summary>
    /// Every help call does nothing, so no viewer opens during a test.
    /// </summary>
    internal sealed class HelpDouble : IHelpService
    {
        public void OpenHelp() { }
        public void OpenHelp(string pageUrl) { }
        public void OpenHelp(string helpFilePath, string pageUrl) { }
    }

    /// <summary>UI operations run at once on the calling thread (the program queues them on the WPF dispatcher).</summary>
    internal sealed class MiscellaneousDouble : IMiscellaneous
    {
        /// <summary>
        /// BeginStart calls Start directly, without queuing, so whatever Start does happens on the
        /// caller's thread. CanAccess is always true, so callers never try to marshal to another
        /// thread.
        /// </summary>
        private sealed class InlineOperation : Operation, IAsyncUIOperation, IAsyncOperation
        {
            public bool CanAccess => true;
            public void BeginStart() => Start();
        }

        /// <summary>
        /// Attaches the three handlers to a new operation. The completed and aborted handlers
        /// default to null, and adding null to an event changes nothing.
        /// </summary>
        private static InlineOperation Make(EventHandler<OperationEventArgs> onStarted, EventHandler<OperationEventArgs> onCompleted, EventHandler<OperationEventArgs> onAborted)
        {
            var operation = new InlineOperation();
            operation.Started += onStarted;
            operation.Completed += onCompleted;
            operation.Aborted += onAborted;
            return operation;
        }

        /// <summary>
        /// All three factories return the same inline operation and ignore the parameters
        /// dictionary.
        /// </summary>
        public IAsyncUIOperation AsyncUIOperation(EventHandler<OperationEventArgs> onStarted, EventHandler<OperationEventArgs> onCompleted = null, EventHandler<OperationEventArgs> onAborted = null, IDictionary<string, object> parameters = null) => Make(onStarted, onCompleted, onAborted);
        public IAsyncOperation AsyncOperation(EventHandler<OperationEventArgs> onStarted, EventHandler<OperationEventArgs> onCompleted = null, EventHandler<OperationEventArgs> onAborted = null, IDictionary<string, object> parameters = null) => Make(onStarted, onCompleted, onAborted);
        public IOperation Operation(EventHandler<OperationEventArgs> onStarted, EventHandler<OperationEventArgs> onCompleted = null, EventHandler<OperationEventArgs> onAborted = null, IDictionary<string, object> parameters = null) => Make(onStarted, onCompleted, onAborted);
        /// <summary>
        /// Shutdown and restart do nothing, so a code path that asks for them does not end the test
        /// process.
        /// </summary>
        public void ShutdownApplication() { }
        public void RestartApplication() { }
    }
}
