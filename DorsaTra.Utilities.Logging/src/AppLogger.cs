/*
 * The application's logger, registered once for both IAppLogger and ICallbackLogger. Every record
 * is appended to the day's file ENR-G-RITER.yyyy-MM-dd.log in FilePaths.LogsFolder (the files
 * the Bootstrapper purges after 45 days) and handed to Callback (the Output panel). Records made
 * while no callback is set are kept, up to MaxSavedLogs, until ReplaySavedLogs passes them on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using DorsaTra.Common;
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Utilities.Logging
{
    /// <summary>
    /// Every level method funnels into Log, which builds a LogEntity, appends it to the day's file
    /// and reads Callback under one lock, so file writes from several threads are serialized and a
    /// record cannot be buffered after another thread has already replayed the buffer. The callback
    /// itself runs outside the lock, so a slow handler holds up only its own caller. Set Callback
    /// before calling ReplaySavedLogs; records logged after Callback is set go straight through, so
    /// they can reach the handler before older replayed ones.
    /// </summary>
    public class AppLogger : IAppLogger, ICallbackLogger
    {
        /// <summary>
        /// When the buffer is full, each new record drops the oldest one, so it holds the most
        /// recent 1000 records.
        /// </summary>
        public const int MaxSavedLogs = 1000;

        private readonly object _sync = new object();
        /// <summary>
        /// Read and changed only while holding _sync.
        /// </summary>
        private readonly List<LogEntity> _savedLogs = new List<LogEntity>();

        public Action<LogEntity> Callback { get; set; }

        /// <summary>
        /// The invariant culture keeps the digits and separators of the file name the same whatever
        /// the machine's current culture is.
        /// </summary>
        public static string LogFileFullName(DateTime date)
        {
            return Path.Combine(FilePaths.LogsFolder, "ENR-G-RITER." + date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ".log");
        }

        /// <summary>
        /// The buffer is copied and cleared under the lock, then replayed outside it. If Callback
        /// is still null, the copied records are dropped and are not buffered again.
        /// </summary>
        public void ReplaySavedLogs()
        {
            List<LogEntity> saved;
            lock (_sync)
            {
                saved = new List<LogEntity>(_savedLogs);
                _savedLogs.Clear();
            }

            var callback = Callback;
            foreach (var entity in saved)
            {
                callback?.Invoke(entity);
            }
        }

        public void Trace(LogTypes logType, string moduleName, string message, string applicatoinName = "")
        {
            Log(logType, LogLevels.Trace, moduleName, message, null, applicatoinName);
        }

        public void Debug(LogTypes logType, string moduleName, string message, string applicatoinName = "")
        {
            Log(logType, LogLevels.Debug, moduleName, message, null, applicatoinName);
        }

        public void Info(LogTypes logType, string moduleName, string message, string applicatoinName = "")
        {
            Log(logType, LogLevels.Info, moduleName, message, null, applicatoinName);
        }

        public void Warn(LogTypes logType, string moduleName, string message, string applicatoinName = "")
        {
            Log(logType, LogLevels.Warn, moduleName, message, null, applicatoinName);
        }

        public void Error(LogTypes logType, string moduleName, string message, Exception exception, string applicationName = "")
        {
            Log(logType, LogLevels.Error, moduleName, message, exception, applicationName);
        }

        public void Error(LogTypes logType, string moduleName, string message, string applicationName = "")
        {
            Log(logType, LogLevels.Error, moduleName, message, null, applicationName);
        }

        public void Fatal(LogTypes logType, string moduleName, string message, Exception exception, string applicatoinName = "")
        {
            Log(logType, LogLevels.Fatal, moduleName, message, exception, applicatoinName);
        }

        public void Log(LogTypes logType, LogLevels logLevel, string moduleName, string message, Exception exception = null,
            string applicationName = "")
        {
            var entity = new LogEntity(message, moduleName, logLevel, logType) { Exception = exception };
            Action<LogEntity> callback;

            lock (_sync)
            {
                // Writing inside the lock keeps lines from different threads from mixing in the
                // file.
                WriteToFile(entity, applicationName);
                callback = Callback;
                if (callback == null)
                {
                    if (_savedLogs.Count >= MaxSavedLogs)
                    {
                        _savedLogs.RemoveAt(0);
                    }
                    _savedLogs.Add(entity);
                    return;
                }
            }

            // Here Callback was non-null when read under the lock, so the local copy cannot be
            // null even if another thread clears the property.
            callback(entity);
        }

        private static void WriteToFile(LogEntity entity, string applicationName)
        {
            // One tab-separated line per record: time, level, type, module, application, message.
            // Any exception text follows on its own lines.
            var line = string.Join("\t",
                entity.DateTime.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
                entity.Level, entity.Type, entity.ModuleName, applicationName, entity.Message);
            if (entity.Exception != null)
            {
                line += Environment.NewLine + entity.Exception;
            }

            // Only IO and access errors are caught here; any other exception passes to whoever
            // called the logging method.
            try
            {
                Directory.CreateDirectory(FilePaths.LogsFolder);
                File.AppendAllText(LogFileFullName(entity.DateTime), line + Environment.NewLine);
            }
            catch (IOException)
            {
                // A log file that cannot be written must not stop the program.
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
