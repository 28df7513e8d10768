/*
 * Loggers that pass each record to Callback and can replay saved records.
 */
using System;

namespace DorsaTra.Utilities.Logging.Interfaces
{
    public interface ICallbackLogger
    {
        Action<LogEntity> Callback { get; set; }
        void ReplaySavedLogs();
    }
}
