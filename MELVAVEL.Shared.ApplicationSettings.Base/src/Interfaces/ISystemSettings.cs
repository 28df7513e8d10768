/*
 * Declares read-only system locations: the help file and the app data, updates, logs and archived
 * installers folders, plus the maximum width of the dev unit live chart.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base.Interfaces
{
  /// <summary>
  /// All members are get-only. The chart width is a time span in milliseconds, so 10000 shows ten
  /// seconds of data across the chart.
  /// </summary>
  public interface ISystemSettings
  {
    /// <summary>
    /// Gets the file path to the help file to be used for MELVAVEL Toolbox help 
    /// </summary>
    string HelpFilePath { get; }

    /// <summary>
    /// Gets the path to the folder where the app's local data is kept
    /// </summary>
    string ApplicationDataFolder { get; }

    /// <summary>
    /// Gets the local path to where updates are stored
    /// </summary>
    string UpdatesFolder { get; }

    /// <summary>
    /// Gets the local path to where logs are stored
    /// </summary>
    string LogsFolder { get; }

    /// <summary>
    /// Gets the local path to where subdirectory of archived installers are stored
    /// </summary>
    string ArchivedInstallersFolder { get; }

    /// <summary>
    /// Gets the value indicating the max width in milliseconds that'll be used on the dev unit live chart
    /// </summary>
    int DevUnitMaxChartWidthInMilliseconds { get; }
  }
}
