/*
 * Settings of DorsaTra.Shared.ApplicationSettings, written in the shape the settings designer
 * generates (the Settings.settings file and its designer output were not in the repository). Every
 * value the settings models read is here; values with a setter in the models are user-scoped, so
 * Save() writes them to the user's user.config, and the get-only ones are application-scoped (they
 * can be overridden in the program's .exe.config). Folder values start empty, so the folder getters
 * fall back to their own defaults. The updater's storage account points at a storage emulator on
 * 127.0.0.1 (its documented development account) until the real account is configured.
 */
namespace DorsaTra.Shared.ApplicationSettings.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Built once, when the class is first used. Synchronized wraps the instance so its indexer
        /// may be used from several threads. Every model shown reads this one object, so a value
        /// set through Printing is visible to other readers before any Save().
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// Hands out the same wrapped instance on each call. A separately constructed Settings
        /// would hold its own in-memory values, and unsaved changes made on one would not appear on
        /// the other.
        /// </summary>
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// User scope plus an empty default: until a path is stored, readers get an empty string,
        /// not null. The indexer key must equal the property name, because ApplicationSettingsBase
        /// finds its SettingsProperty by that name.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ApplicationFilePath
        {
            get
            {
                // The first indexer read loads every value from configuration. An absent entry
                // takes the DefaultSettingValue text converted to the property type, and the cast
                // then unboxes or casts that object.
                return ((string)(this["ApplicationFilePath"]));
            }
            set
            {
                // Setting raises the base class's SettingChanging event, which a handler can
                // cancel, and then PropertyChanged. The value is kept in memory only.
                this["ApplicationFilePath"] = value;
            }
        }

        /// <summary>
        /// Same pattern as ApplicationFilePath: a per-user string that starts empty and is
        /// persisted only when Save() runs on the shared instance.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecoveryFilePath
        {
            get
            {
                return ((string)(this["RecoveryFilePath"]));
            }
            set
            {
                this["RecoveryFilePath"] = value;
            }
        }

        /// <summary>
        /// Empty until set. Printing does not expose this entry, so it is changed only by code that
        /// reaches Settings directly.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LabelDataFilePath
        {
            get
            {
                return ((string)(this["LabelDataFilePath"]));
            }
            set
            {
                this["LabelDataFilePath"] = value;
            }
        }

        /// <summary>
        /// The property name and the indexer key are spelled identically and must stay so. Renaming
        /// only one breaks the lookup, and renaming both leaves values stored under the old key
        /// behind in user.config.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BlakBoxDataFileBath
        {
            get
            {
                return ((string)(this["BlakBoxDataFileBath"]));
            }
            set
            {
                this["BlakBoxDataFileBath"] = value;
            }
        }

        /// <summary>
        /// Another empty-default per-user path. Because the default is the empty string, callers
        /// can test for "not configured" with string.IsNullOrEmpty rather than a null check.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AFSessionsFilePath
        {
            get
            {
                return ((string)(this["AFSessionsFilePath"]));
            }
            set
            {
                this["AFSessionsFilePath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DistributorApplicationFilePath
        {
            get
            {
                return ((string)(this["DistributorApplicationFilePath"]));
            }
            set
            {
                this["DistributorApplicationFilePath"] = value;
            }
        }

        /// <summary>
        /// Stores only a path string. Nothing here checks that the file exists or that the text is
        /// a valid path.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LicenseFilePath
        {
            get
            {
                return ((string)(this["LicenseFilePath"]));
            }
            set
            {
                this["LicenseFilePath"] = value;
            }
        }

        /// <summary>
        /// A free-form string with an empty default. Any structure inside it is parsed by the code
        /// that reads it, not here.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PerformanceMonitorStatistics
        {
            get
            {
                return ((string)(this["PerformanceMonitorStatistics"]));
            }
            set
            {
                this["PerformanceMonitorStatistics"] = value;
            }
        }

        /// <summary>
        /// The text "False" is converted to the bool false on first load. A hand-edited user.config
        /// with text the bool converter cannot parse leaves the default in place.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludeSubdirectories
        {
            get
            {
                return ((bool)(this["IncludeSubdirectories"]));
            }
            set
            {
                this["IncludeSubdirectories"] = value;
            }
        }

        /// <summary>
        /// Defaults to true, so the feature is on for a user with no stored value. Setting false
        /// takes effect in memory immediately but survives a restart only after Save().
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool RememberOpenTabs
        {
            get
            {
                return ((bool)(this["RememberOpenTabs"]));
            }
            set
            {
                this["RememberOpenTabs"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool RememberPanelPositions
        {
            get
            {
                return ((bool)(this["RememberPanelPositions"]));
            }
            set
            {
                this["RememberPanelPositions"] = value;
            }
        }

        /// <summary>
        /// Defaults to true. Reading and writing this entry has no side effects beyond the change
        /// events of the base class.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CheckUpdatesAutomatically
        {
            get
            {
                return ((bool)(this["CheckUpdatesAutomatically"]));
            }
            set
            {
                this["CheckUpdatesAutomatically"] = value;
            }
        }

        /// <summary>
        /// Off by default. As with every user-scoped entry, the stored value belongs to the current
        /// Windows user and does not affect other users.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoConnectOnStartup
        {
            get
            {
                return ((bool)(this["AutoConnectOnStartup"]));
            }
            set
            {
                this["AutoConnectOnStartup"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool NotifyOfNfcDeviceProximity
        {
            get
            {
                return ((bool)(this["NotifyOfNfcDeviceProximity"]));
            }
            set
            {
                this["NotifyOfNfcDeviceProximity"] = value;
            }
        }

        /// <summary>
        /// Declared as bool, so the getter's cast needs the stored object to be a bool. The default
        /// "False" yields false.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool NfcDeviceBatchCount
        {
            get
            {
                return ((bool)(this["NfcDeviceBatchCount"]));
            }
            set
            {
                this["NfcDeviceBatchCount"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TransparentModeEnabled
        {
            get
            {
                return ((bool)(this["TransparentModeEnabled"]));
            }
            set
            {
                this["TransparentModeEnabled"] = value;
            }
        }

        /// <summary>
        /// Off by default. Only the flag is stored; nothing in this class counts or limits running
        /// processes.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AllowMultipleInstances
        {
            get
            {
                return ((bool)(this["AllowMultipleInstances"]));
            }
            set
            {
                this["AllowMultipleInstances"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowProgramConfigCharts
        {
            get
            {
                return ((bool)(this["ShowProgramConfigCharts"]));
            }
            set
            {
                this["ShowProgramConfigCharts"] = value;
            }
        }

        /// <summary>
        /// Off by default. The name is used as it stands, as both property and key.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DeleteAldazaLogsOnDownload
        {
            get
            {
                return ((bool)(this["DeleteAldazaLogsOnDownload"]));
            }
            set
            {
                this["DeleteAldazaLogsOnDownload"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AllowAldazaFileLoad
        {
            get
            {
                return ((bool)(this["AllowAldazaFileLoad"]));
            }
            set
            {
                this["AllowAldazaFileLoad"] = value;
            }
        }

        /// <summary>
        /// Defaults to true and is stored per user like the others; what acts on it lies outside
        /// this class.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UpdateSettings
        {
            get
            {
                return ((bool)(this["UpdateSettings"]));
            }
            set
            {
                this["UpdateSettings"] = value;
            }
        }

        /// <summary>
        /// The text "5000" becomes the int 5000. No minimum, maximum or sign check is made, so zero
        /// or negative values are stored as given.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5000")]
        public int NfcMotorDetectTimeout
        {
            get
            {
                return ((int)(this["NfcMotorDetectTimeout"]));
            }
            set
            {
                this["NfcMotorDetectTimeout"] = value;
            }
        }

        /// <summary>
        /// The default of 10000 milliseconds equals 10 seconds. SystemSettings passes this value
        /// through read-only, yet the setter here still lets direct users of Settings change it.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10000")]
        public int DevUnitMaxChartWidthInMilliseconds
        {
            // Returns the stored int, or 10000 when the user has never changed it.
            get
            {
                return ((int)(this["DevUnitMaxChartWidthInMilliseconds"]));
            }
            set
            {
                this["DevUnitMaxChartWidthInMilliseconds"] = value;
            }
        }

        /// <summary>
        /// Integer selection defaulting to 0. Any mapping from numbers to units is done by the
        /// caller; this class accepts any int.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TorqueDemandUnits
        {
            get
            {
                return ((int)(this["TorqueDemandUnits"]));
            }
            set
            {
                this["TorqueDemandUnits"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int AirflowDemandUnits
        {
            get
            {
                return ((int)(this["AirflowDemandUnits"]));
            }
            set
            {
                this["AirflowDemandUnits"] = value;
            }
        }

        /// <summary>
        /// The text "1000" becomes the int 1000. The unit is not fixed by this class.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public int TorqueControllerDefaultSlewTime
        {
            get
            {
                return ((int)(this["TorqueControllerDefaultSlewTime"]));
            }
            set
            {
                this["TorqueControllerDefaultSlewTime"] = value;
            }
        }

        /// <summary>
        /// Key and property name match character for character, as the lookup requires. Keep them
        /// matched when editing either one.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TorqueControlleTapsCount
        {
            get
            {
                return ((int)(this["TorqueControlleTapsCount"]));
            }
            set
            {
                this["TorqueControlleTapsCount"] = value;
            }
        }

        /// <summary>
        /// Selection indexes such as this start at 0. Nothing here checks that the stored number is
        /// within the range the caller expects.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int UserProfileSelection
        {
            get
            {
                return ((int)(this["UserProfileSelection"]));
            }
            set
            {
                this["UserProfileSelection"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int UploadDestination
        {
            get
            {
                return ((int)(this["UploadDestination"]));
            }
            set
            {
                this["UploadDestination"] = value;
            }
        }

        /// <summary>
        /// Defaults to 0, like SynchronizationFrequency below. Both are plain ints, with no
        /// coupling enforced between them.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SynchronizationMode
        {
            get
            {
                return ((int)(this["SynchronizationMode"]));
            }
            set
            {
                this["SynchronizationMode"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SynchronizationFrequency
        {
            get
            {
                return ((int)(this["SynchronizationFrequency"]));
            }
            set
            {
                this["SynchronizationFrequency"] = value;
            }
        }

        /// <summary>
        /// First of the five entries wrapped by Printing. An empty default means no printer has
        /// been chosen yet.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LabelPrinter
        {
            get
            {
                return ((string)(this["LabelPrinter"]));
            }
            set
            {
                this["LabelPrinter"] = value;
            }
        }

        /// <summary>
        /// Default 0 means no shift. The int type allows negative values, and no range is enforced
        /// here.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PrintLabelHorizontalShift
        {
            get
            {
                return ((int)(this["PrintLabelHorizontalShift"]));
            }
            set
            {
                this["PrintLabelHorizontalShift"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PrintLabelVerticalShift
        {
            get
            {
                return ((int)(this["PrintLabelVerticalShift"]));
            }
            set
            {
                this["PrintLabelVerticalShift"] = value;
            }
        }

        /// <summary>
        /// The integer code defaults to 0. Which label each number selects is decided outside this
        /// class.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PrintLabelType
        {
            get
            {
                return ((int)(this["PrintLabelType"]));
            }
            set
            {
                this["PrintLabelType"] = value;
            }
        }

        /// <summary>
        /// Empty until a file is chosen. Printing's setter writes here but does not call Save().
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PrintToFileFilename
        {
            get
            {
                return ((string)(this["PrintToFileFilename"]));
            }
            set
            {
                this["PrintToFileFilename"] = value;
            }
        }

        /// <summary>
        /// Display preferences from here on mostly default to true, so a new user sees every
        /// element until it is switched off.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowMotorImageInApplicationsTreeTab
        {
            get
            {
                return ((bool)(this["ShowMotorImageInApplicationsTreeTab"]));
            }
            set
            {
                this["ShowMotorImageInApplicationsTreeTab"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowMotorImageInApplicationsEditForm
        {
            get
            {
                return ((bool)(this["ShowMotorImageInApplicationsEditForm"]));
            }
            set
            {
                this["ShowMotorImageInApplicationsEditForm"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowProgramDetailsOnProgramsTreeMouseHover
        {
            get
            {
                return ((bool)(this["ShowProgramDetailsOnProgramsTreeMouseHover"]));
            }
            set
            {
                this["ShowProgramDetailsOnProgramsTreeMouseHover"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowProgramStatusInProgramTree
        {
            get
            {
                return ((bool)(this["ShowProgramStatusInProgramTree"]));
            }
            set
            {
                this["ShowProgramStatusInProgramTree"] = value;
            }
        }

        /// <summary>
        /// Off by default, as is the archived-programs entry that follows.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowDeletedProgramsInProgramsTree
        {
            get
            {
                return ((bool)(this["ShowDeletedProgramsInProgramsTree"]));
            }
            set
            {
                this["ShowDeletedProgramsInProgramsTree"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowArchivedProgramsInProgramsTree
        {
            get
            {
                return ((bool)(this["ShowArchivedProgramsInProgramsTree"]));
            }
            set
            {
                this["ShowArchivedProgramsInProgramsTree"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowOnScreenHelpMessage
        {
            get
            {
                return ((bool)(this["ShowOnScreenHelpMessage"]));
            }
            set
            {
                this["ShowOnScreenHelpMessage"] = value;
            }
        }

        /// <summary>
        /// Image paths start empty. A reader has to handle the empty case before opening a file.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LogoImagePath
        {
            get
            {
                return ((string)(this["LogoImagePath"]));
            }
            set
            {
                this["LogoImagePath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SplashScreenImagePath
        {
            get
            {
                return ((string)(this["SplashScreenImagePath"]));
            }
            set
            {
                this["SplashScreenImagePath"] = value;
            }
        }

        /// <summary>
        /// The default is a theme name given as text. No list of allowed names is checked, so any
        /// string can be stored.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Windows8Touch")]
        public string PreferredTheme
        {
            get
            {
                return ((string)(this["PreferredTheme"]));
            }
            set
            {
                this["PreferredTheme"] = value;
            }
        }

        /// <summary>
        /// Integer selector defaulting to 0. Its meaning is given by the code that reads it.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SelectedCommInterfaceType
        {
            get
            {
                return ((int)(this["SelectedCommInterfaceType"]));
            }
            set
            {
                this["SelectedCommInterfaceType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SilenceSerialBoxOldFirmwareNotification
        {
            get
            {
                return ((bool)(this["SilenceSerialBoxOldFirmwareNotification"]));
            }
            set
            {
                this["SilenceSerialBoxOldFirmwareNotification"] = value;
            }
        }

        /// <summary>
        /// Stored as a string, not a DateTime, so formatting and parsing belong to the caller. An
        /// empty default means no check time has been recorded yet.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ToolboxSoftwareUpdateCheckTime
        {
            get
            {
                return ((string)(this["ToolboxSoftwareUpdateCheckTime"]));
            }
            set
            {
                this["ToolboxSoftwareUpdateCheckTime"] = value;
            }
        }

        /// <summary>
        /// The default text parses to DateTime.MinValue, so any comparison against a later moment
        /// finds the stored time older.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0001-01-01T00:00:00")]
        public global::System.DateTime FileUploadSyncCheckTime
        {
            get
            {
                // Unboxes the stored DateTime. Its Kind comes from how the value was written or
                // parsed, and nothing here converts between local time and UTC.
                return ((global::System.DateTime)(this["FileUploadSyncCheckTime"]));
            }
            set
            {
                this["FileUploadSyncCheckTime"] = value;
            }
        }

        /// <summary>
        /// Application scope and no setter: the value comes from the program's config or the 1024
        /// default. Save() writes only user-scoped entries, so it never changes this one.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1024")]
        public int SerialLogCacheLength
        {
            get
            {
                return ((int)(this["SerialLogCacheLength"]));
            }
        }

        /// <summary>
        /// Read-only count defaulting to 1000. It is independent of SerialLogCacheLength, and
        /// nothing here relates the two.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public int CountOfDisplayedSerialLogs
        {
            get
            {
                return ((int)(this["CountOfDisplayedSerialLogs"]));
            }
        }

        /// <summary>
        /// The default is a bare file name, not a rooted path. The reader resolves it, and
        /// SystemSettings returns it unchanged.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Help.chm")]
        public string HelpFilePath
        {
            get
            {
                return ((string)(this["HelpFilePath"]));
            }
        }

        /// <summary>
        /// Executable installer name. ArchivedInstallerFilename below is the same name with a .zip
        /// extension.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ENR-G-RITER_Setup.exe")]
        public string ExecutableInstallerFilename
        {
            get
            {
                return ((string)(this["ExecutableInstallerFilename"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ENR-G-RITER_Setup.zip")]
        public string ArchivedInstallerFilename
        {
            get
            {
                return ((string)(this["ArchivedInstallerFilename"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ReleaseNotes.html")]
        public string ReleaseNotesFilename
        {
            get
            {
                return ((string)(this["ReleaseNotesFilename"]));
            }
        }

        /// <summary>
        /// Read-only, so a user cannot replace it at runtime through this class.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("devstoreaccount1;BlobEndpoint=http://127.0.0.1:10000/devstoreaccount1;TableEndpoint=http://127.0.0.1:10002/devstoreaccount1")]
        public string AccountName
        {
            get
            {
                return ((string)(this["AccountName"]));
            }
        }

        /// <summary>
        /// Returned exactly as stored, with no decoding in this class. SoftwareUpdater passes it
        /// through unchanged.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==")]
        public string AccountKey
        {
            get
            {
                return ((string)(this["AccountKey"]));
            }
        }

        /// <summary>
        /// Fixed text used by the updater as a row key. The program's config can replace it;
        /// nothing in this class can.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ENR-G-RITER")]
        public string UpdatesRowKey
        {
            get
            {
                return ((string)(this["UpdatesRowKey"]));
            }
        }

        /// <summary>
        /// A prefix only. The full downloaded file name is put together by the caller.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ReleaseNotes")]
        public string DownloadedReleaseNotesFileNamePrefix
        {
            get
            {
                return ((string)(this["DownloadedReleaseNotesFileNamePrefix"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("*ENR-G-RITER_Setup.exe")]
        public string InstallerFileName
        {
            // Returns the pattern-like name with its leading '*' intact. Callers see exactly the
            // stored text.
            get
            {
                return ((string)(this["InstallerFileName"]));
            }
        }

        /// <summary>
        /// Defaults to true and is application-scoped, so a user's Save() cannot turn the toolbar
        /// button off; only the program's config can.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowUpdateButtonInToolbar
        {
            get
            {
                // Last of the read-only entries, cast straight to bool from the loaded value.
                return ((bool)(this["ShowUpdateButtonInToolbar"]));
            }
        }
    }
}
