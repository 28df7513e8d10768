/*
 * Holds one log record: timestamp, module, message, severity, kind and an optional exception. The
 * shorter constructor stamps the record with local DateTime.Now and chains to the full one. The
 * exception is never set by a constructor, only through its property.
 */
using System;

namespace DorsaTra.Utilities.Logging
{
    public class LogEntity
    {
        public LogEntity()
        {

        }

        public LogEntity(string message, string moduleName, LogLevels level = LogLevels.Info,
            LogTypes type = LogTypes.System) : this(message, moduleName, DateTime.Now, level, type)
        {

        }

        public LogEntity(string message, string moduleName, DateTime dateTime, LogLevels level = LogLevels.Info,
            LogTypes type = LogTypes.System)
        {
            Message = message;
            ModuleName = moduleName;
            Level = level;
            Type = type;
            DateTime = dateTime;
        }

        public DateTime DateTime { get; set; }

        public string ModuleName { get; set; }
        public string Message { get; set; }
        public LogLevels Level { get; set; }
        public LogTypes Type { get; set; }
        public Exception Exception { get; set; }
    }

    /// <summary>
    /// Ordered from most to least severe: Fatal is 0 and Verbose is 6, so a smaller value means a
    /// more serious record.
    /// </summary>
    public enum LogLevels
    {
        Fatal,
        Error,
        Warn,
        Info,
        Debug,
        Trace,
        Verbose
    }

    public enum LogTypes
    {
        System,
        User
    }
}
