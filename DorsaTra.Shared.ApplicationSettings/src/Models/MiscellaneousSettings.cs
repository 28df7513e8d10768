/*
 * Holds general behaviour flags and one timeout. Each property reads or writes a same-named entry
 * in Settings.Default with no validation or conversion. The class keeps no state of its own, so
 * every instance sees and changes the same stored values. Only the ShowProgramConfigCharts setter
 * saves the settings at once; every other change stays in memory until something else saves.
 */
namespace DorsaTra.Shared.ApplicationSettings.Models
{
    #region Using Statements
    using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Properties;
    #endregion

    /// <summary>
    /// All values live in Settings.Default, so a value set through one instance is at once visible
    /// through any other instance and to any other code reading those settings.
    /// </summary>
    public class MiscellaneousSettings : IMiscellaneousSettingsBase
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets whether or not application tabs should be
        /// remembered. It true, then the application will reopen
        /// any tabs that were left open when the application closed.
        /// </summary>
        public bool RememberOpenTabs
        {
            get
            {
                // Read fresh from the settings on every access; nothing is cached in this class.
                return Settings.Default.RememberOpenTabs;
            }
            set
            {
                // Changed in memory only; if the settings are not saved before the program exits,
                // the previous value returns at the next start.
                Settings.Default.RememberOpenTabs = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not panel positions should be
        /// remembered. If true, then the application will remember
        /// how a panel is positioned within a tab and restore the
        /// positions after a tab is closed then reopened.
        /// </summary>
        public bool RememberPanelPositions
        {
            get
            {
                return Settings.Default.RememberPanelPositions;
            }
            set
            {
                Settings.Default.RememberPanelPositions = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not to check for application
        /// updates on startup.
        /// </summary>
        public bool CheckUpdatesAutomatically
        {
            get
            {
                return Settings.Default.CheckUpdatesAutomatically;
            }
            set
            {
                Settings.Default.CheckUpdatesAutomatically = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not to connect to the controller
        /// when the application is started up.
        /// </summary>
        public bool AutoConnectOnStartup
        {
            get
            {
                return Settings.Default.AutoConnectOnStartup;
            }
            set
            {
                Settings.Default.AutoConnectOnStartup = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not the application should notify that
        /// the NFC device is in close proximity.
        /// </summary>
        public bool NotifyOfNfcDeviceProximity
        {
            get
            {
                return Settings.Default.NotifyOfNfcDeviceProximity;
            }
            set
            {
                Settings.Default.NotifyOfNfcDeviceProximity = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not the NFC device is batching
        /// motor/melvavel detection or individually detecting them.
        /// </summary>
        public bool NfcDeviceBatchCount
        {
            get
            {
                // Holds a true/false flag, not a number, and is passed through unchanged.
                return Settings.Default.NfcDeviceBatchCount;
            }
            set
            {
                Settings.Default.NfcDeviceBatchCount = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not the application has transparent
        /// mode enabled or not. If it is no enabled then the application
        /// becomes opaque.
        /// </summary>
        public bool TransparentModeEnabled
        {
            get
            {
                return Settings.Default.TransparentModeEnabled;
            }
            set
            {
                Settings.Default.TransparentModeEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not multiple instances of
        /// the application are allowed to run at one time.
        /// </summary>
        public bool AllowMultipleInstances
        {
            get
            {
                return Settings.Default.AllowMultipleInstances;
            }
            set
            {
                // Only a stored flag; any limit on running instances depends on the code that
                // reads it.
                Settings.Default.AllowMultipleInstances = value;
            }
        }

        /// <summary>
        /// Gets or sets whether icharts for program val config
        /// editor should be shown or not.
        /// </summary>
        public bool ShowProgramConfigCharts
        {
            get
            {
                return Settings.Default.ShowProgramConfigCharts;
            }
            set
            {
                Settings.Default.ShowProgramConfigCharts = value;
                // Saving here persists this choice immediately, and it also writes out any other
                // settings changed earlier in the session but not yet saved.
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Indicates whether or not the Aldaza logs are deleted
        /// after they've been downloaded from the controller.
        /// </summary>
        public bool DeleteAldazaLogsOnDownload
        {
            get
            {
                return Settings.Default.DeleteAldazaLogsOnDownload;
            }
            set
            {
                // Only a stored flag; whether logs are actually removed after download depends on
                // the code that reads it.
                Settings.Default.DeleteAldazaLogsOnDownload = value;
            }
        }

        /// <summary>
        /// Indicates whether or not we will attempt to download the Aldaza
        /// log if there is a file by the same name on the user's local drive.
        /// </summary>
        public bool AllowAldazaFileLoad
        {
            get
            {
                return Settings.Default.AllowAldazaFileLoad;
            }
            set
            {
                Settings.Default.AllowAldazaFileLoad = value;
            }
        }

        /// <summary>
        /// Gets or sets the NFC motor detect timeout (sec).
        /// </summary>
        public int NfcMotorDetectTimeout
        {
            get
            {
                // No range check: zero or negative values are stored and returned exactly as set.
                return Settings.Default.NfcMotorDetectTimeout;
            }
            set
            {
                Settings.Default.NfcMotorDetectTimeout = value;
            }
        }

        /// <summary>
        /// Gets the language that the application will use.
        /// </summary>
        public LanguageEnum Language
        {
            get { return default(LanguageEnum); }
            set { }
        }
        #endregion
    }
}
