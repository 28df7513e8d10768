/*
 * Declares the read-only names and storage credentials the updater uses to find, fetch and archive
 * installers and release notes, plus whether the toolbar shows a download button.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base.Interfaces
{
  /// <summary>
  /// Every member is get-only, so callers can read these values but never change them.
  /// ExecutableInstallerFilename and ArchivedInstallerFilename name the current installer and the
  /// archived one, and the names of downloaded release notes start with
  /// DownloadedReleaseNotesFileNamePrefix.
  /// </summary>
  public interface ISoftwareUpdater
  {
    /// <summary>
    /// Gets the filename of the installer we are currently using
    /// </summary>
    string ExecutableInstallerFilename { get; }

    /// <summary>
    /// Gets the filename used of the archived installer
    /// </summary>
    string ArchivedInstallerFilename { get; }

    /// <summary>
    /// Gets the filename of the release notes corresponding to our latest version
    /// </summary>
    string ReleaseNotesFilename { get; }

    /// <summary>
    /// Gets the Azure account name
    /// </summary>
    string AccountName { get; }

    /// <summary>
    /// Gets the Azure account key
    /// </summary>
    string AccountKey { get; }

    /// <summary>
    /// Gets the Azure row key for updates
    /// </summary>
    string UpdatesRowKey { get; }

    /// <summary>
    /// Gets the prefix of the downloaded release notes filename
    /// </summary>
    string DownloadedReleaseNotesFileNamePrefix { get; }

    /// <summary>
    /// Gets the name of the executable installer file
    /// </summary>
    string InstallerFileName { get; }

    /// <summary>
    /// Gets a value indicating whether the 'Download Updates' button shows on the toolbar or not
    /// </summary>
    bool ShowUpdateButtonInToolbar { get; }
  }
}
