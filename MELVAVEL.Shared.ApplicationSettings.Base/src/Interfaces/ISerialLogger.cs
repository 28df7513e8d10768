/*
 * Declares read-only sizes for the serial logger's cache and its displayed log count.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base.Interfaces
{
  /// <summary>
  /// Both are get-only, so callers cannot resize them.
  /// </summary>
  public interface ISerialLogger
  {
    /// <summary>
    /// Gets the length of the logging cache used by the serial logger
    /// </summary>
    int CacheLength { get; }

    /// <summary>
    /// Gets the number of logs to be displayed in the serial logger
    /// </summary>
    int CountOfDisplayedLogs { get; }
  }
}
