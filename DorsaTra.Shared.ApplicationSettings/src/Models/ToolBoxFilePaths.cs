/*
 * Resolves the working folders the program reads and writes, each backed by one entry in
 * Settings.Default. Reading a folder property first checks that the stored directory exists. If it
 * does not, the getter overwrites the entry with a fixed default, saves the settings at once and
 * logs the change, so a plain read can write settings. Setters only change the in-memory entry,
 * and all but the license file's setter skip saving. The logger is looked up from the service
 * locator on first use and then cached for the object's lifetime.
 */
namespace DorsaTra.Shared.ApplicationSettings.Models
{
    #region Using Statements
    using System.IO;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Properties;
    using DorsaTra.Utilities.Logging;
    using DorsaTra.Utilities.Logging.Interfaces;
    using Microsoft.Practices.ServiceLocation;
    #endregion

    public class ToolBoxFilePaths : IFilePaths
    {
        #region Private Fields
        /// <summary>
        /// Cached logger; stays null until the Logger property first gets a non-null instance from
        /// the service locator.
        /// </summary>
        private IAppLogger _logger;
        #endregion

        #region Public Fields
        /// <summary>
        /// Gets or sets the file path for all application files.
        /// </summary>
        public string ApplicationPath
        {
            // Directory.Exists also returns false for a null, empty or unreachable path, so any of
            // these makes this read replace the stored folder.
            get
            {
                // If the directory doesn't exist, then restore the default directory.
                if (!Directory.Exists(Settings.Default.ApplicationFilePath))
                {
                    // The old value is captured before it is overwritten so the log message can
                    // name it; the other folder getters log only the new path.
                    string previousPath = Settings.Default.ApplicationFilePath;
                    Settings.Default.ApplicationFilePath = "C:\\Users\\Public\\Documents\\Northwind Drive Systems\\ENR-G-RITER™\\Applications";
                    // Saved straight away so the fallback is persisted even if nothing else saves
                    // the settings later.
                    Settings.Default.Save();

                    // The null-conditional call means a missing logger only skips the message; the
                    // reset and save still happen.
                    Logger?.Info(LogTypes.Data, "File Paths", $"The Applications file path has been set to " +
                                                             $"'{Settings.Default.ApplicationFilePath}' because the previous path " +
                                                             $"'{previousPath}' is no longer valid.");
                }

                return Settings.Default.ApplicationFilePath;
            }
            set
            {
                // Stored without checking that the folder exists and without saving; a missing
                // folder is only replaced on the next read.
                Settings.Default.ApplicationFilePath = value;
            }
        }

        /// <summary>
        /// Gets or sets the file path for recovery files.
        /// </summary>
        public string RecoveryFilePath
        {
            get
            {
                // If the directory doesn't exist, then restore the default directory.
                if (!Directory.Exists(Settings.Default.RecoveryFilePath))
                {
                    // The fallback is the same string the applications folder uses, so both can
                    // end up pointing at one folder.
                    Settings.Default.RecoveryFilePath = "C:\\Users\\Public\\Documents\\Northwind Drive Systems\\ENR-G-RITER™\\Applications";
                    Settings.Default.Save();

                    Logger?.Info(LogTypes.Data, "File Paths", $"The recovery file path has been set to " +
                                                                 $"{Settings.Default.RecoveryFilePath} because the " +
                                                                 $"previous path was invalid.");
                }

                return Settings.Default.RecoveryFilePath;
            }
            set
            {
                Settings.Default.RecoveryFilePath = value;
            }
        }

        /// <summary>
        /// Gets or sets the file path for the license file.
        /// </summary>
        public string LicenseFileFullName
        {
            get
            {
                // Unlike the folder getters, nothing is checked here: the stored value is returned
                // as is, even if that file does not exist.
                return Settings.Default.LicenseFilePath;
            }
            set
            {
                Settings.Default.LicenseFilePath = value;
                // The only setter in this class that saves immediately; every other setter leaves
                // its change in memory until some later save.
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Gets or sets the file path for label files.
        /// </summary>
        public string LabelDataFilePath
        {
            get
            {
                // If the directory doesn't exist, then restore the default directory.
                if (!Directory.Exists(Settings.Default.LabelDataFilePath))
                {
                    Settings.Default.LabelDataFilePath = "C:\\Users\\Public\\Documents\\Northwind Drive Systems\\ENR-G-RITER™\\Applications";
                    Settings.Default.Save();

                    Logger?.Info(LogTypes.Data, "File Paths", $"The label file path has been set to " +
                                                                 $"{Settings.Default.LabelDataFilePath} because the " +
                                                                 $"previous path was invalid.");
                }
                return Settings.Default.LabelDataFilePath;
            }
            set
            {
                Settings.Default.LabelDataFilePath = value;
            }
        }

        /// <summary>
        /// Gets or sets the file path for diagnostics files.
        /// </summary>
        public string DiagnosticsDataFilePath
        {
            // Backed by the setting named BlakBoxDataFileBath, and its fallback is a separate
            // folder from the one the applications, recovery and label getters use.
            get
            {
                // If the directory doesn't exist, then restore the default directory.
                if (!Directory.Exists(Settings.Default.BlakBoxDataFileBath))
                {
                    Settings.Default.BlakBoxDataFileBath = "C:\\Users\\Public\\Documents\\Northwind Drive Systems\\ENR-G-RITER™\\Diagnostic Data";
                    Settings.Default.Save();

                    Logger?.Info(LogTypes.Data, "File Paths", $"The diagnostics file path has been set to " +
                                                                 $"{Settings.Default.BlakBoxDataFileBath} because " +
                                                                 $"the previous path was invalid.");
                }
                return Settings.Default.BlakBoxDataFileBath;
            }
            set
            {
                Settings.Default.BlakBoxDataFileBath = value;
            }
        }

        /// <summary>
        /// Gets or sets the file path for airflow sessions files.
        /// </summary>
        public string AFSessionsFilePath
        {
            get
            {
                // If the directory doesn't exist, then restore the default directory.
                if (!Directory.Exists(Settings.Default.AFSessionsFilePath))
                {
                    Settings.Default.AFSessionsFilePath = "C:\\Users\\Public\\Documents\\Northwind Drive Systems\\ENR-G-RITER™\\AirflowSessions";
                    Settings.Default.Save();

                    Logger?.Info(LogTypes.Data, "File Paths", $"The airflow sessions file path has been set to " +
                                                                 $"{Settings.Default.AFSessionsFilePath} because the " +
                                                                 $"previous path was invalid.");
                }
                return Settings.Default.AFSessionsFilePath;
            }
            set
            {
                Settings.Default.AFSessionsFilePath = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not to include subdirectories when file logging is enabled.
        /// </summary>
        public bool IncludeSubdirectories
        {
            // Plain pass-through, with no fallback and no save.
            get
            {
                return Settings.Default.IncludeSubdirectories;
            }
            set
            {
                Settings.Default.IncludeSubdirectories = value;
            }
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Gets the logging service.
        /// </summary>
        private IAppLogger Logger
        {
            // The lookup runs only while the cache is empty, so if the locator returns null it is
            // asked again on every later access.
            get
            {
                if (_logger == null)
                {
                    _logger = ServiceLocator.Current.GetInstance<IAppLogger>();
                }

                return _logger;
            }
        }
        #endregion
    }
}
