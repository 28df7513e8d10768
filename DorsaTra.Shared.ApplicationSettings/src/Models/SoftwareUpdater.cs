/*
 * Exposes the read-only names and storage account the software updater uses, read from the
 * application-scoped entries of Settings.Default on every access.
 */
namespace DorsaTra.Shared.ApplicationSettings.Models
{
    #region Using Statements
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Properties;
    #endregion

    /// <summary>
    /// Each property re-reads Settings.Default on every access and nothing is cached or checked
    /// here, so a reloaded configuration shows through at once to whoever holds an instance.
    /// </summary>
    public class SoftwareUpdater : ISoftwareUpdater
    {
        public string ExecutableInstallerFilename => Settings.Default.ExecutableInstallerFilename;

        public string ArchivedInstallerFilename => Settings.Default.ArchivedInstallerFilename;

        public string ReleaseNotesFilename => Settings.Default.ReleaseNotesFilename;

        /// <summary>
        /// The default is not a bare name: it is one string holding an account name followed by
        /// semicolon-separated blob and table endpoint entries on the local machine.
        /// </summary>
        public string AccountName => Settings.Default.AccountName;

        public string AccountKey => Settings.Default.AccountKey;

        public string UpdatesRowKey => Settings.Default.UpdatesRowKey;

        public string DownloadedReleaseNotesFileNamePrefix => Settings.Default.DownloadedReleaseNotesFileNamePrefix;

        /// <summary>
        /// Differs from ExecutableInstallerFilename only by a leading '*', so code comparing the
        /// two with plain equality finds no match.
        /// </summary>
        public string InstallerFileName => Settings.Default.InstallerFileName;

        public bool ShowUpdateButtonInToolbar => Settings.Default.ShowUpdateButtonInToolbar;
    }
}
