/*
 * Declares where the tool reads and writes its files: application, recovery, license, label,
 * diagnostics and session data, and whether loads from a folder also search its subfolders.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base.Interfaces
{
  public interface IFilePaths
  {
    /// <summary>
    /// Gets or sets the application path
    /// </summary>
    string ApplicationPath { get; set; }

    /// <summary>
    /// Gets or sets the recovery file path
    /// </summary>
    string RecoveryFilePath { get; set; }

    /// <summary>
    /// Gets or sets the file name and path to the license file
    /// </summary>
    string LicenseFileFullName { get; set; }

    /// <summary>
    /// Gets or sets the file path to where the label data is kept
    /// </summary>
    string LabelDataFilePath { get; set; }

    /// <summary>
    /// Gets or sets the file path to where the diagnostics data is kept
    /// </summary>
    string DiagnosticsDataFilePath { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether file locations will sub-directories for file loads
    /// </summary>
    bool IncludeSubdirectories { get; set; }


        /// <summary>
        /// Holds the path for AF sessions files; as with the other paths, nothing here checks that
        /// it exists.
        /// </summary>
        string AFSessionsFilePath { get; set; }
  }
}
