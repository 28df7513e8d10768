/*
 * Keeps the serial log pane's list of entries. Entries arrive from SerialLogEvent publications
 * and, if the log service supports caching, from a cache replay. Both paths go through
 * AddCollectionViewSource, which trims the list to the configured count and applies the command
 * and kind filters before appending. Order in the constructor matters: collections and the
 * subscription come first, then the cap, then the replay.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Common.Interfaces;
using DorsaTra.Shared.MVVM.Resources;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialLog.Enums;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Models;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Utilities.Miscellaneous;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Prism.Commands;
using System.IO;

namespace DorsaTra.Modules.SerialLog.Presentation.ViewModels
{
    public class SerialLogViewModel : DockablePaneViewModelBase
    {
        private readonly IAppLogger _logger;
        private readonly ICommunicationService _communicationService;
        readonly IMiscellaneous _miscellaneous;
        private readonly IApplicationSettingsService _applicationSettingsService;
        private readonly IHelpService _helpService;
        private readonly ISerialLogService _serialLogService;

		/// <summary>
		/// Read once at construction from the SerialLogger settings, so changing the setting later
		/// does not resize an open pane.
		/// </summary>
		private readonly int _maxDisplayedLogs;
        
        private const bool DEFAULT_ISPINNED_STATE = true;

        public SerialLogViewModel(IAppLogger logger
            , ICommunicationService communicationService
            , IMiscellaneous miscellaneous
            , IApplicationSettingsService applicationSettingsService
            , IHelpService helpService
            , ISerialLogService serialLogService)
        {
            if (logger == null) throw new ArgumentNullException(nameof(logger));
            if (communicationService == null) throw new ArgumentNullException(nameof(communicationService));
            if (miscellaneous == null) throw new ArgumentNullException(nameof(miscellaneous));
            if (applicationSettingsService == null) throw new ArgumentNullException(nameof(applicationSettingsService));
            if (helpService == null) throw new ArgumentNullException(nameof(helpService));

            _miscellaneous = miscellaneous;
            _communicationService = communicationService;
            _logger = logger;
            _applicationSettingsService = applicationSettingsService;
            _helpService = helpService;
            _serialLogService = serialLogService;

            IsPinned = DEFAULT_ISPINNED_STATE;

			// Must run before SetupCache, because the replay adds to SerialLogEntities and checks
			// SelectedSerialLogCommands, and both are created here.
			Intialize();
            _maxDisplayedLogs = _applicationSettingsService.SerialLogger.CountOfDisplayedLogs;
            SetupCache();
        }

        public ObservableCollection<SerialLogEntity> SerialLogEntities { get; set; }
        /// <summary>
        /// This is the default view of SerialLogEntities, so it reflects every add, trim and clear
        /// made on that collection.
        /// </summary>
        public ICollectionView FilteredSerialLogEntities { get; set; }

        private bool _infoFilter;

        public bool InfoFilter
        {
            get { return _infoFilter; }
            set { SetProperty(ref _infoFilter, value); }
        }

        private bool _sentFilter;

        public bool SentFilter
        {
            get { return _sentFilter; }
            set { SetProperty(ref _sentFilter, value); }
        }

        private bool _recievedFilter;

        public bool RecievedFilter
        {
            get { return _recievedFilter; }
            set { SetProperty(ref _recievedFilter, value); }
        }

        private string _searchContent;

        public string SearchContent
        {
            get { return _searchContent; }
            set
            {
                // An empty search string is stored as null, so a cleared box and an unset one look
                // the same to bindings.
                SetProperty(ref _searchContent, value.Length == 0 ? null : value);
            }
        }
        
        public ICollection<EnumItem<SerialLogCommandType>> SerialLogCommandTypes { get; set; }

        /// <summary>
        /// An empty collection means no command filter. Once it holds any value, only entries whose
        /// command type is in it are kept.
        /// </summary>
        public ObservableCollection<SerialLogCommandType> SelectedSerialLogCommands { get; set; }


        public override DockingState Position
        {
            get { return DockingState.RightDocked; }
        }

        public override string Header
        {
            get { return Resources.SerialLogPanelTitle; }
        }

        public override DockingInnerState? InnerDockPosition
        {
            get { return null; }
        }

        public override string SerializationTag
        {
            // A fixed tag, independent of the localized Header, lets a saved docking layout find
            // this pane in any language.
            get { return "Serial Log"; }
        }

        public override bool CanFloat
        {
            get { return true; }
        }

        public override float OrderIndex { get { return ButtonsOrder.Utilities.SerialLog; } }

        public override void OnRemoving()
        {  
        }

        private void SetupCache()
        {
            // Services without caching support skip this step, and the pane then shows only
            // entries published after it was built.
            if (!(_serialLogService is ICacheableService<SerialLogEntity> cacheableService)) return;

            // Marks the cache as having a consumer, then feeds cached entries through the same
            // trim-and-filter path as live ones.
            cacheableService.IsCacheConsumerPlugged = true;
            cacheableService.FetchCached(AddCollectionViewSource);
        }

        private void Intialize()
		{
            SelectedSerialLogCommands = new ObservableCollection<SerialLogCommandType>();

            SerialLogCommandTypes = EnumItem<SerialLogCommandType>.ToList();

            SerialLogEntities = new ObservableCollection<SerialLogEntity>();
			
			FilteredSerialLogEntities = CollectionViewSource.GetDefaultView(SerialLogEntities);

            _communicationService.SubscribeToEvent<SerialLogEvent, SerialLogEventArgs>(HandleSerialLogEvent);
        }

        /// <summary>
        /// Every published SerialLogEvent lands here, and its entity is handed to
        /// AddCollectionViewSource.
        /// </summary>
        private void HandleSerialLogEvent(SerialLogEventArgs obj)
        {
            var receivedMessage = obj.SerialLogEntity;

            AddCollectionViewSource(receivedMessage);
        }

        private void AddCollectionViewSource(SerialLogEntity serialLogEntity)
        {
            // All checks and list changes for one entry run inside the operation given to
            // AsyncUIOperation and started with BeginStart. Filter flags are read when it runs.
            _miscellaneous.AsyncUIOperation((s, o) =>
            {
                // Trimming happens before filtering, so a rejected entry still drops the oldest
                // one when the list is full. With a cap of 3 and 3 entries, one is removed and the
                // new entry brings the count back to 3. A cap of 0 empties the list, and Count !=
                // 0 stops the loop there.
                while (SerialLogEntities.Count >= _maxDisplayedLogs && SerialLogEntities.Count != 0)
                {
                    SerialLogEntities.RemoveAt(0);
                }

                // When any command is selected, an entry with no command type, or with one outside
                // the selection, is dropped.
                if (SelectedSerialLogCommands.Any() &&
                    (!serialLogEntity.SerialLogCommandType.HasValue ||
                     !SelectedSerialLogCommands.Contains(serialLogEntity.SerialLogCommandType.Value)))
                    return;

                // An entry passes when its kind matches any set kind flag, so with no flag set every kind passes.
                // Entries are tested once, on arrival; toggling a flag later leaves entries
                // already listed unchanged.
                if (InfoFilter || SentFilter || RecievedFilter)
                {
                    if (!((InfoFilter && serialLogEntity.SerialLogType == SerialLogType.Info) ||
                          (SentFilter && serialLogEntity.SerialLogType == SerialLogType.Sent) ||
                          (RecievedFilter && serialLogEntity.SerialLogType == SerialLogType.Received)))
                        return;
                }

                // After appending, ClearContent re-checks its condition, so the clear button
                // enables once the list has entries.
                SerialLogEntities.Add(serialLogEntity);

                ClearContent.RaiseCanExecuteChanged();

            }).BeginStart();
        }

        private Command _clearContent;

        private const string SAVE_EXTENSION = ".txt";
        private const string SAVE_FILTER = "Text Files (*.txt)|*.txt|All Files (*.*)|*.*";
        private const string SAVE_FILE_NAME = "SerialLog_{0:yyyyMMddHHmmss}";
        private const string SAVE_LOG_FORMAT = "{0:yyyy-MM-dd HH:mm:ss.fff} | {1}\t| {2}\t| {3}";

        /// <summary>
        /// Writes the listed entries (already trimmed and filtered on arrival), oldest first, one
        /// SAVE_LOG_FORMAT line each, to the file the save dialog returns; nothing when the list is
        /// empty or the dialog is cancelled.
        /// </summary>
        private void OnContentSave() 
        { 
            if (SerialLogEntities.Count == 0)
            {
                return;
            }

            var interactivityService = ServiceLocator.Current.GetInstance<IInteractivityService>();
            using (var file = interactivityService.SaveFileDialog(string.Format(SAVE_FILE_NAME, DateTime.Now), SAVE_EXTENSION, SAVE_FILTER))
            {
                if (file == null)
                {
                    return;
                }

                using (var sw = new StreamWriter(file))
                {
                    foreach (var entity in SerialLogEntities.ToList())
                    {
                        sw.WriteLine(SAVE_LOG_FORMAT, entity.DateTime, entity.SerialLogType, entity.SerialLogCommandType, entity.Message);
                    }
                }
            }
        }

        private void OnContentClear()
        {
            SerialLogEntities.Clear();
        }

        public Command ClearContent
        {
            get
            {
                // The command is created on first read and can run only while SerialLogEntities
                // holds at least one entry.
                return _clearContent ??
                       (_clearContent = new Command(OnContentClear, () => SerialLogEntities.Count > 0));
            }
            set { _clearContent = value; }
        }

        private ICommand _saveContent;

        public ICommand SaveContent
        {
            get { return _saveContent ?? (_saveContent = new Command(OnContentSave)); }
            set { _saveContent = value; }
        }

        private ICommand _helpCommand;

        public ICommand HelpCommand
        {
            get { return _helpCommand ?? (_helpCommand = new Command(HelpCommandExecute)); }
            set { _helpCommand = value; }
        }

        private void HelpCommandExecute()
        {
            // The page address comes from the shared Resource class, not this module's Resources.
            _helpService.OpenHelp(Resource.SerialLogHelpPageUrl);
        }
    }
}
