/*
 * Backs the docked output pane. A logger callback feeds entries into LogEntities and trims the
 * oldest ones so the list stays within the LOGGER_MAX_SIZE setting, and every change to the list
 * recounts the severity totals. FilteredLogEntities is that collection's default view, filtered by
 * three severity flags and the search text. Each flag or search change refreshes the view, and the
 * view's own change events drive HasLogs. ShowAll and the three flags update each other through
 * ShowAllEnable, while commands clear the list, save the visible rows to text, zip the logs folder
 * for e-mail on a background task, and open help.
 */
namespace DorsaTra.Modules.Output.Presentation
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows.Data;
    using System.Windows.Input;
    using MELVAVEL.Shared.ApplicationSettings.Base;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using DorsaTra.Shared.EmailService;
    using DorsaTra.Shared.EmailService.Interfaces;
    using DorsaTra.Shared.HelpService.Interfaces;
    using DorsaTra.Shared.Interactivity.Interfaces;
    using DorsaTra.Shared.ModulesCommunication;
    using DorsaTra.Shared.ModulesCommunication.Events;
    using DorsaTra.Shared.ModulesCommunication.Events.Args;
    using DorsaTra.Shared.ModulesCommunication.Interfaces;
    using DorsaTra.Shared.MVVM.Commands;
    using DorsaTra.Shared.MVVM.ViewModels;
    using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
    using DorsaTra.Shared.MVVM.Resources;
    using DorsaTra.Shared.Resources.Helpers;
    using DorsaTra.Utilities.Logging;
    using DorsaTra.Utilities.Logging.Interfaces;
    using DorsaTra.Utilities.Miscellaneous;
    using DorsaTra.Utilities.Miscellaneous.Interfaces;
    using Microsoft.Practices.ServiceLocation;
    using Prism.Mvvm;
    using DorsaTra.Shared.Resources;
    using SmartFormat;
    using LogLevels = DorsaTra.Utilities.Logging.LogLevels;
    using Settings = Properties.Settings;
    using Resources = Properties.Resources;

    /// <summary>
    /// The user cannot close this pane, but it can float and be pinned. It starts pinned and is
    /// pinned again whenever panels are restored to their defaults.
    /// </summary>
    public class OutputViewModel : DockablePaneViewModelBase
    {
        #region Fields

        /// <summary>
        /// Its Callback is pointed at LoggerCallback in the constructor, and that is the only way
        /// entries reach LogEntities.
        /// </summary>
        private readonly ICallbackLogger _logger;

        private readonly IInteractivityService _interactivityService;

        private readonly IMiscellaneous _miscellaneous;
        private readonly IHelpService _helpService;
        private readonly IApplicationSettingsServiceBase _applicationSettingsService;

        #endregion Fields

        #region FieldsAndProperties

        /// <summary>
        /// Applied at construction and again each time the restore-panel-defaults event arrives.
        /// </summary>
        private const bool DEFAULT_ISPINNED_STATE = true;
        private const string SAVE_EXTENSION = ".txt";
        private const string SAVE_FILTER = "Text Files (*.txt)|*.txt|All Files (*.*)|*.*";
        /// <summary>
        /// Formatted with the current time into the suggested file name: "Output_" followed by
        /// year, month, day, hour, minute and second, with no separators.
        /// </summary>
        private const string SAVE_FILE_NAME = "Output_{0:yyyyMMddHHmmss}";

        /// <summary>
        /// One saved line per row: timestamp, the level as collapsed by LogLevelToUserLogLevel,
        /// module name and message, joined by bars, with a tab after the level and after the
        /// module.
        /// </summary>
        private const string SAVE_LOG_FORMAT = "{0:yyyy-MM-dd HH:mm:ss} | {1}\t| {2}\t| {3}";

        /// <summary>
        /// User-scoped setting that defaults to 1000. It is read again on every pass of
        /// LoggerCallback's trim loop, so a changed value applies from the next entry on.
        /// </summary>
        private static int LOGGER_MAX_SIZE
        {
            get
            {
                return Settings.Default.LOGGER_MAX_SIZE;
            }
        }

        /// <summary>
        /// ShowAllEnable keeps this equal to "not all three severity flags are on". After the
        /// constructor it is false, with all three flags on.
        /// </summary>
        private bool _showAll = true;
        private bool _showInfo;
        private bool _showWarning;
        private bool _showError;

        /// <summary>
        /// These are counts over the whole LogEntities list, not over the filtered view, and
        /// RecalculateCounters sets all four together.
        /// </summary>
        private int _countAll;
        private int _countInfo;
        private int _countWarning;
        private int _countError;
        private bool _hasLogs;
        private string _searchContent;

        private ICommand _clearContent;
        private ICommand _saveContent;
        private ICommand _emailLogs;
        private ICommand _helpCommand;

        #endregion FieldsAndProperties

        #region Properties

        public override DockingState Position
        {
            get
            {
                return DockingState.Dockable;
            }
        }

        public override string Header
        {
            get
            {
                return Resources.OutputPanelTitle;
            }
        }

        public override DockingInnerState? InnerDockPosition
        {
            get
            {
                return null;
            }
        }

        public override string SerializationTag
        {
            get
            {
                // WARNING: Do Not CHANGE THIS VALUE.
                return "Output";
            }
        }

        public override bool CanFloat
        {
            get
            {
                return true;
            }
        }

        public override float OrderIndex
        {
            get
            {
                return -100;
            }
        }

        public override bool CanUserClose
        {
            get
            {
                return false;
            }
        }

        public override bool CanUserPin
        {
            get
            {
                return true;
            }
        }

        public override bool HideOnClose
        {
            get
            {
                return false;
            }
        }

        public ObservableCollection<LogEntity> LogEntities { get; set; }
        public ICollectionView FilteredLogEntities { get; set; }

        /// <summary>
        /// Trace of the constructor's ShowAll = false: ShowInfo = true makes ShowAllEnable set
        /// ShowAll back to true because Warning is still off, and ShowWarning = true leaves it
        /// unchanged. ShowError = true then sets it to false again, and that nested pass re-sets
        /// the three flags without any further change.
        /// </summary>
        public bool ShowAll
        {
            get
            {
                return _showAll;
            }
            set
            {
                SetProperty(ref _showAll, value);
                UpdateFilter();

                // Setting true only refreshes the filter and leaves the flags alone. Setting false
                // turns all three flags on, and the equality guard in ShowAllEnable ends the
                // mutual calls once ShowAll matches.
                if (value)
                {
                    return;
                }

                ShowInfo = true;
                ShowWarning = true;
                ShowError = true;
            }
        }

        /// <summary>
        /// Each severity setter refreshes the filter first, then lets ShowAllEnable bring ShowAll
        /// back in line with the three flags.
        /// </summary>
        public bool ShowInfo
        {
            get
            {
                return _showInfo;
            }
            set
            {
                SetProperty(ref _showInfo, value);
                UpdateFilter();
                ShowAllEnable();
            }
        }

        public bool ShowWarning
        {
            get
            {
                return _showWarning;
            }
            set
            {
                SetProperty(ref _showWarning, value);
                UpdateFilter();
                ShowAllEnable();
            }
        }

        public bool ShowError
        {
            get
            {
                return _showError;
            }
            set
            {
                SetProperty(ref _showError, value);
                UpdateFilter();
                ShowAllEnable();
            }
        }

        public int CountAll
        {
            get
            {
                return _countAll;
            }
            set
            {
                SetProperty(ref _countAll, value);
            }
        }

        public int CountInfo
        {
            get
            {
                return _countInfo;
            }
            set
            {
                SetProperty(ref _countInfo, value);
            }
        }

        public int CountWarning
        {
            get
            {
                return _countWarning;
            }
            set
            {
                SetProperty(ref _countWarning, value);
            }
        }

        public int CountError
        {
            get
            {
                return _countError;
            }
            set
            {
                SetProperty(ref _countError, value);
            }
        }

        public bool HasLogs
        {
            get
            {
                return _hasLogs;
            }
            set
            {
                SetProperty(ref _hasLogs, value);
            }
        }

        public string SearchContent
        {
            get
            {
                return _searchContent;
            }
            set
            {
                // An empty string is stored as null. Whitespace-only text is kept, but
                // FilterLogEntities ignores it because it tests IsNullOrWhiteSpace.
                SetProperty(ref _searchContent, (value.Length == 0 ? null : value));
                UpdateFilter();
            }
        }

        public ICommand ClearContent
        {
            get
            {
                // Each command is created on its first get and can be replaced through the setter.
                return _clearContent ?? (_clearContent = new Command(OnContentClear));
            }
            set
            {
                _clearContent = value;
            }
        }

        public ICommand SaveContent
        {
            get
            {
                return _saveContent ?? (_saveContent = new Command(OnContentSave));
            }
            set
            {
                _saveContent = value;
            }
        }

        public ICommand EmailLogs
        {
            get
            {
                return _emailLogs ?? (_emailLogs = new Command(OnEmailLogs));
            }
            set
            {
                _emailLogs = value;
            }
        }

        public ICommand HelpCommand
        {
            get
            {
                return _helpCommand ?? (_helpCommand = new Command(HelpCommandExecute));
            }
            set
            {
                _helpCommand = value;
            }
        }

        private void HelpCommandExecute()
        {
            _helpService.OpenHelp(Resource.OutputHelpPageUrl);
        }

        #endregion Properties

        #region Delegate

        /// <summary>
        /// ShowAll becomes false exactly when Info, Warning and Error are all on, and true
        /// otherwise. The early return skips the assignment when nothing changes, which stops
        /// ShowAll's setter and the flag setters from calling each other without end.
        /// </summary>
        private void ShowAllEnable()
        {
            bool val = !(ShowWarning && ShowError && ShowInfo);
            if (val == ShowAll)
            {
                return;
            }
            ShowAll = val;
        }

        #endregion Delegate

        #region ConstructorsAndLifecycle

        public OutputViewModel(ICallbackLogger logger, IInteractivityService interactivityService, IMiscellaneous miscellaneous, IApplicationSettingsServiceBase applicationSettingsService, ICommunicationService communicationService, IHelpService helpService)
        {
            // Resources.Culture is static, so every later lookup through this Resources class,
            // including Header, uses the configured language.
            Resources.Culture = new System.Globalization.CultureInfo(MELVAVEL.Shared.ApplicationSettings.Base.Constants.Languages.GetCode(applicationSettingsService.MiscellaneousSettings.Language));

            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            this._logger = logger;

            if (interactivityService == null)
            {
                throw new ArgumentNullException("interactivityService");
            }

            this._interactivityService = interactivityService;

            if (miscellaneous == null)
            {
                throw new ArgumentNullException("miscellaneous");
            }
            this._miscellaneous = miscellaneous;

            if (applicationSettingsService == null)
            {
                throw new ArgumentNullException("applicationSettingsService");
            }
            this._applicationSettingsService = applicationSettingsService;

            if (helpService == null)
            {
                throw new ArgumentNullException("helpService");
            }
            this._helpService = helpService;

            // communicationService is only checked here and used for the subscription at the end;
            // it is not stored.
            if (communicationService == null)
            {
                throw new ArgumentNullException("communicationService");
            }

            IsPinned = DEFAULT_ISPINNED_STATE;

            // The collection and its handlers exist before the filter is assigned, and the flags
            // are set before the callback is attached. The callback is in place before saved logs
            // are replayed.
            this.LogEntities = new ObservableCollection<LogEntity>();
            this.LogEntities.CollectionChanged += this.LogEntities_CollectionChanged;

            // GetDefaultView returns the view WPF shares for this collection, so this filter
            // applies to every binding on LogEntities' default view. HasLogs is driven by this
            // view's change events, not by those of the source list.
            this.FilteredLogEntities = CollectionViewSource.GetDefaultView(this.LogEntities);
            this.FilteredLogEntities.CollectionChanged += this.FilteredLogEntities_CollectionChanged;
            this.FilteredLogEntities.Filter = this.FilterLogEntities;

            this.ShowAll = false;

            _logger.Callback = this.LoggerCallback;
            _logger.ReplaySavedLogs();

            communicationService.SubscribeToEvent<RestoreApplicationPanelsDefaultsEvent>(HandleRestoreApplicationPanelsDefaultsEvent);
        }
        #endregion ConstructorsAndLifecycle

        #region Private Methods

        private object _synchObject = new Object();

        /// <summary>
        /// Trims before adding: while the list holds LOGGER_MAX_SIZE or more entries, the oldest
        /// entry at index 0 is removed, leaving room for one more. With the default of 1000 and
        /// 1000 entries, one removal gives 999 and the add brings the count back to 1000.
        /// </summary>
        private void LoggerCallback(LogEntity logEntity)
        {
            if (logEntity == null)
            {
                return;
            }

            // The trim and the add are passed to AsyncUIOperation as a delegate and started with
            // BeginStart, rather than done here, so the list changes only on the UI thread and
            // each trim counts the entries added before it. Both lock on the same object.
            this._miscellaneous.AsyncUIOperation((e, f) =>
            {
                while(this.LogEntities.Count >= LOGGER_MAX_SIZE)
                {
                    if (this.LogEntities.Count > 0)
                    {
                        lock (_synchObject)
                        {
                            this.LogEntities.RemoveAt(0);
                        }
                    }
                }

                lock (_synchObject)
                {
                    this.LogEntities.Add(logEntity);
                }
            },
            null, null, null).BeginStart();
        }

        /// <summary>
        /// Every change to the list runs three LINQ passes over the whole list, which holds at most
        /// LOGGER_MAX_SIZE entries.
        /// </summary>
        private void RecalculateCounters()
        {
            CountAll = this.LogEntities.Count;
            CountInfo = this.LogEntities.Count(IsInfo);
            CountWarning = this.LogEntities.Count(IsWarning);
            CountError = this.LogEntities.Count(IsError);
        }

        /// <summary>
        /// Info also covers Debug and Trace, and Error also covers Exception. These three
        /// predicates drive the counters, the filter and LogLevelToUserLogLevel alike.
        /// </summary>
        private static bool IsInfo(LogEntity logEntity)
        {
            return logEntity.Level == LogLevels.Info || logEntity.Level == LogLevels.Debug || logEntity.Level == LogLevels.Trace;
        }

        private static bool IsWarning(LogEntity logEntity)
        {
            return logEntity.Level == LogLevels.Warning;
        }

        private static bool IsError(LogEntity logEntity)
        {
            return logEntity.Level == LogLevels.Error || logEntity.Level == LogLevels.Exception;
        }

        /// <summary>
        /// Collapses levels to the three shown to users: Debug and Trace become Info, and Exception
        /// becomes Error. Any level that matches none of the predicates also falls back to Info.
        /// </summary>
        private static LogLevels LogLevelToUserLogLevel(LogEntity logEntity)
        {
            if (IsInfo(logEntity))
            {
                return LogLevels.Info;
            }
            if (IsWarning(logEntity))
            {
                return LogLevels.Warning;
            }
            if (IsError(logEntity))
            {
                return LogLevels.Error;
            }

            return LogLevels.Info;
        }

        /// <summary>
        /// Move is the only action left out, since reordering does not change any count.
        /// </summary>
        private void LogEntities_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    this.RecalculateCounters();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// HasLogs follows the filtered view, so it is false when entries exist but all are hidden.
        /// The Save button is bound to it and is disabled in that case.
        /// </summary>
        void FilteredLogEntities_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    this.HasLogs = !this.FilteredLogEntities.IsEmpty;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clearing raises Reset, which zeroes the counters and, through the view, sets HasLogs to
        /// false.
        /// </summary>
        private void OnContentClear()
        {
            this.LogEntities.Clear();
        }

        /// <summary>
        /// Does nothing when the view is empty or the dialog returns null. Otherwise it writes only
        /// the rows that the current flags and search let through, in view order, one
        /// SAVE_LOG_FORMAT line each.
        /// </summary>
        private void OnContentSave()
        {
            if (this.FilteredLogEntities.IsEmpty)
            {
                return;
            }

            using (var file = this._interactivityService.SaveFileDialog(
                    string.Format(SAVE_FILE_NAME, DateTime.Now),
                    SAVE_EXTENSION,
                    SAVE_FILTER))
            {
                if (file == null)
                {
                    return;
                }

                using (var sw = new StreamWriter(file))
                {
                    foreach (var entity in this.FilteredLogEntities)
                    {
                        // The level is the collapsed one, so a Debug entry is saved as Info and an
                        // Exception entry as Error.
                        sw.WriteLine(SAVE_LOG_FORMAT,
                            ((LogEntity)entity).DateTime,
                            LogLevelToUserLogLevel((LogEntity)entity),
                            ((LogEntity)entity).ModuleName,
                            ((LogEntity)entity).Message);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool task and resolves its logger, interactivity and e-mail services
        /// through ServiceLocator. If the logs folder does not exist, nothing happens. Otherwise
        /// the whole folder is zipped into the temp folder and passed as the only attachment.
        /// </summary>
        private void OnEmailLogs()
        {
            Task.Run(() =>
            {
                var logger = ServiceLocator.Current.GetInstance<IAppLogger>();
                var interactivityService = ServiceLocator.Current.GetInstance<Shared.Interactivity.Interfaces.IInteractivityService>();
                // Stays -1 unless the notification is shown. The finally block hides whatever id
                // it holds.
                int notificationId = -1;

                try
                {
                    var logsDir = this._applicationSettingsService.SystemSettings.LogsFolder;
                    if (Directory.Exists(logsDir))
                    {
                        var dt = DateTime.Now;
                        // The name carries the year plus zero-padded month, day, hour and minute,
                        // so two requests in the same minute share one name. The old file is
                        // deleted first because ZipFile.CreateFromDirectory fails when the
                        // destination already exists.
                        var emailsFilename = string.Format("{0}-{1}-{2}-{3}-{4}-Logs.zip",
                            dt.Year, dt.Month.ToString("00"), dt.Day.ToString("00"), dt.Hour.ToString("00"), dt.Minute.ToString("00"));
                        var emailsFile = Path.Combine(Path.GetTempPath(), emailsFilename);
                        if (File.Exists(emailsFile))
                        {
                            File.Delete(emailsFile);
                        }
                        // show notification
                        notificationId = interactivityService.ShowNotification("Generating logs archive, please wait...");
                        ZipFile.CreateFromDirectory(logsDir, emailsFile);
                        IEmailService emailService = ServiceLocator.Current.GetInstance<IEmailService>();
                        // The subject is the resource text followed by Major.Minor.Revision of the
                        // entry assembly's version; the Build number is not included.
                        var version = Assembly.GetEntryAssembly().GetName().Version;
                        EmailSendResult result = emailService.SendingEmail(string.Empty, string.Format("{0} {1}.{2}.{3}",
                            ApplicationResourcesHelper.GetString("LogsEmailSubject"),
                            version.Major, version.Minor, version.Revision),
                            new System.Collections.Generic.List<string>() { emailsFile });
                        // When no mail application is found, an error is logged with the archive's
                        // path, and the temp folder holding the archive is opened with
                        // Process.Start.
                        if (result == EmailSendResult.EmailApplicationNotFound)
                        {
                            logger.Log(LogTypes.All, LogLevels.Error, 
                                Resources.LOGGING_MODULE_NAME, "Could not generate an email message. The generated file is '" + emailsFile + "'.");
                            Process.Start(Path.GetDirectoryName(emailsFile));
                        }
                    }
                }
                catch (Exception err)
                {
                    // The error is logged twice: a short message to all targets, then the same
                    // message together with the exception to the file log only.
                    logger.Log(LogTypes.All, LogLevels.Error, Resources.LOGGING_MODULE_NAME, "An error was encountered while archiving the log files.");
                    logger.Log(LogTypes.File, LogLevels.Error, Resources.LOGGING_MODULE_NAME, "An error was encountered while archiving the log files.", err);
                }
                finally
                {
                    interactivityService.HideNotification(notificationId);
                }
            });
        }

        /// <summary>
        /// An entry passes when the flag for its own category is on and, if the search text is not
        /// blank, its lowercased message contains the lowercased, trimmed search text. Each "ShowX
        /// &amp;&amp; ShowX == IsX" term reduces to ShowX &amp;&amp; IsX. Example: with only
        /// Warning on and the search " Disk ", a Warning "Disk full" passes and an Error "Disk
        /// full" does not.
        /// </summary>
        private bool FilterLogEntities(object item)
        {
            var logEntity = item as LogEntity;
            if (logEntity == null)
            {
                return false;
            }
            return (this.ShowError && this.ShowError == IsError(logEntity)
                || this.ShowWarning && this.ShowWarning == IsWarning(logEntity)
                || this.ShowInfo && this.ShowInfo == IsInfo(logEntity))
                && (string.IsNullOrWhiteSpace(this.SearchContent) || logEntity.Message.ToLower().Contains(this.SearchContent.ToLower().Trim()));
        }

        /// <summary>
        /// Refresh re-runs FilterLogEntities over every entry. Each flag and search setter calls
        /// it, so a single ShowAll = false can refresh the view several times.
        /// </summary>
        private void UpdateFilter()
        {
            this.FilteredLogEntities.Refresh();
        }

        #endregion Private Methods

        #region Methods
        /// <summary>
        /// Restoring panel defaults only re-pins this pane; the filters and the list are kept.
        /// </summary>
        private void HandleRestoreApplicationPanelsDefaultsEvent(object param)
        {
            IsPinned = DEFAULT_ISPINNED_STATE;
        }
        #endregion Methods
    }
}
