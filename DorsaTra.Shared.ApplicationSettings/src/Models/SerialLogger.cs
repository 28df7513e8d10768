/*
 * Exposes two read-only integer settings for the serial log, read fresh from Settings.Default on
 * every access; this class offers no way to change them.
 */
namespace DorsaTra.Shared.ApplicationSettings.Models
{
    #region Using Statements
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Properties;
    #endregion

    public class SerialLogger : ISerialLogger
    {
        /// <inheritdoc />
        public int CacheLength => Settings.Default.SerialLogCacheLength;

        /// <inheritdoc />
        public int CountOfDisplayedLogs => Settings.Default.CountOfDisplayedSerialLogs;
    }
}
