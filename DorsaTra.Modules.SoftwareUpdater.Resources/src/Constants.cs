/*
 * Holds the updater's fixed settings (message display time, update storage table, container and
 * partition names, and a timestamp format) along with resource keys. Each key's value is its own
 * name, so a key can be passed to Resources.ResourceManager.GetString to fetch the localized text.
 */
namespace DorsaTra.Modules.SoftwareUpdater.Resources
{
    public class Constants
    {
        #region PUBLIC CONSTANTS

        public const int MAX_TIME_MSG_DISPLAYED_TO_USER = 1300;   // in msec = 1.3 sec
        /// <summary>
        /// The table, container and partition names are fixed, so every client reads and writes the
        /// same update storage locations.
        /// </summary>
        public const string SW_UPDATES_TABLE_NAME = "updatesmetadata";
        public const string SW_UPDATES_CONTAINER_NAME = "updatesblob";
        public const string UPDATES_PARTITION_KEY = "Updates";
        /// <summary>
        /// Uses underscores instead of spaces and colons, so a formatted time can go into a file
        /// name. Zero-padded, 24-hour fields also make these strings sort in time order.
        /// </summary>
        public const string DATE_TIME_FORMAT = "yyyy-MM-dd_HH_mm_ss";

        /// <summary>
        /// Each value below is identical to the constant's own name, because it is the key looked
        /// up in the resource file.
        /// </summary>
        public const string LOGGING_MODULE_NAME = "LOGGING_MODULE_NAME";
        public const string MSG_CREATE_UPDATES_FOLDER_ERROR = "MSG_CREATE_UPDATES_FOLDER_ERROR";

        public const string MSG_DOWNLOADING_LATEST_TOOLBOX_SW = "MSG_DOWNLOADING_LATEST_TOOLBOX_SW";
        public const string MSG_GET_ARCHIVED_INSTALLER_DOWNLOAD_PATH_ERROR = "MSG_GET_ARCHIVED_INSTALLER_DOWNLOAD_PATH_ERROR";
        public const string MSG_GET_ARCHIVED_INSTALLER_FILE_NAME_ERROR = "MSG_GET_ARCHIVED_INSTALLER_FILE_NAME_ERROR";
        public const string MSG_INSTALER_WILL_RUN_AT_SHUTDOWN = "MSG_INSTALER_WILL_RUN_AT_SHUTDOWN";
        public const string MSG_INSTALLER_NEEDS_TO_RUN_MANUALLY = "MSG_INSTALLER_NEEDS_TO_RUN_MANUALLY";
        public const string MSG_PROBLEM_WITH_SOFTWARE_UPDATE_CHECK_TERSE = "MSG_PROBLEM_WITH_SOFTWARE_UPDATE_CHECK_TERSE";
        public const string MSG_SW_UPDATE_CHECK_FAILED = "MSG_SW_UPDATE_CHECK_FAILED";
        public const string MSG_SW_UPDATE_CHECK_VERSION_ERROR = "MSG_SW_UPDATE_CHECK_VERSION_ERROR";
        public const string MSG_SW_UPDATE_DETAILS = "MSG_SW_UPDATE_DETAILS";
        public const string MSG_TOOLBOX_DOWNLOAD_FAILURE = "MSG_TOOLBOX_DOWNLOAD_FAILURE";

        public const string MSG_TOOLBOX_INCORRECT_VERSION = "MSG_TOOLBOX_INCORRECT_VERSION";
        public const string MSG_TOOLBOX_UPDATE_DOWNLOADED = "MSG_TOOLBOX_UPDATE_DOWNLOADED";
        public const string MSG_TOOLBOX_VERSION_MATCH = "MSG_TOOLBOX_VERSION_MATCH";
        public const string MSG_UPDATES_AVAILABLE_DOWNLOAD_DEFERRED = "MSG_UPDATES_AVAILABLE_DOWNLOAD_DEFERRED";
        public const string MSG_WAIT_FOR_SW_UPDATE_CHECK = "MSG_WAIT_FOR_SW_UPDATE_CHECK";

        public const string TITLE_COULD_NOT_OBTAIN_TOOLBOX_UPDATES = "TITLE_COULD_NOT_OBTAIN_TOOLBOX_UPDATES";
        public const string TITLE_NO_UPDATES_AVAILABLE = "TITLE_NO_UPDATES_AVAILABLE";
        public const string TITLE_TOOLBOX_DOWNLOAD_FAILURE = "TITLE_TOOLBOX_DOWNLOAD_FAILURE";
        public const string TITLE_TOOLBOX_UPDATES_AVAILABLE = "TITLE_TOOLBOX_UPDATES_AVAILABLE";
        public const string TITLE_TOOLBOX_UPDATE_DOWNLOADED = "TITLE_TOOLBOX_UPDATE_DOWNLOADED";

        #endregion PUBLIC CONSTANTS
    }
}
