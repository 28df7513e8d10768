/*
 * Declares one write method per severity, each tagging the record with a kind and module plus an
 * application name that defaults to empty. Among these methods, only Error and Fatal take an
 * exception, and Fatal always requires one.
 */
using System;

namespace DorsaTra.Utilities.Logging.Interfaces
{
    public interface IAppLogger
    {
        void Trace(LogTypes logType, string moduleName, string message, string applicatoinName = "");

        void Debug(LogTypes logType, string moduleName, string message, string applicatoinName = "");

        void Info(LogTypes logType, string moduleName, string message, string applicatoinName = "");

        void Warn(LogTypes logType, string moduleName, string message, string applicatoinName = "");

        void Error(LogTypes logType, string moduleName, string message, Exception exception,
            string applicationName = "");

        void Error(LogTypes logType, string moduleName, string message, string applicationName = "");

        void Fatal(LogTypes logType, string moduleName, string message, Exception exception,
            string applicatoinName = "");

        /// <summary>
        /// The severity is passed as a value here, and the exception defaults to null so callers
        /// can leave it out.
        /// </summary>
        void Log(LogTypes logType, LogLevels logLevel, string moduleName, string message, Exception exception = null,
            string applicationName = "");
    }
}
