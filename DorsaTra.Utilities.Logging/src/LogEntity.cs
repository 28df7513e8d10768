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
        Verbose,

        // Other names the callers use for the same seven severities.
        Emergency = Fatal,
        Critical = Fatal,
        Exception = Error,
        ExceptionHandled = Error,
        ERR1 = Error,
        Failure = Error,
        MajorError = Error,
        Severe = Error,
        Major = Error,
        High = Error,
        Warning = Warn,
        WARN = Warn,
        Important = Warn,
        Required = Warn,
        Medium = Warn,
        Mid = Warn,
        Information = Info,
        Informational = Info,
        Normal = Info,
        Messages = Info,
        Level1 = Info,
        LEVEL_1 = Info,
        Minor = Debug,
        Low = Debug,
        Level2 = Debug,
        LEVEL_2 = Debug,
        Level3 = Trace,
        Detailed = Trace,
        LEVEL_4 = Verbose,
        None = Verbose
    }

    public enum LogTypes
    {
        System,
        User,
        File,
        Debug,
        Error,
        ServiceTool,
        Message,
        Trace,
        Internal,
        Client,
        All,
        AirflowConstantCalc,
        Console,
        Ui,
        Communication,
        Application,
        ErrorDialog,
        Diagnostic,
        MotorProgram,
        Exception,
        Code,
        ModuleEvents,
        Messages,
        ErrorAndStatus,
        Log,
        BlakBox,
        Other,
        ModuleEventsHD,
        Badge,
        SystemLog,
        Notification,
        Low,
        Information,
        Hmi,
        Info,
        Transaction,
        Program,
        Exceptions,
        DownloadToMotor,
        Data,
        ApplicationGlobal,
        Warning,
        TraceFile,
        Scada,
        Module,
        FileAndStatus,
        Tracking,
        Status,
        Jobs,
        FlatFile,
        Failure,
        Database,
        CommandLine,
        FileOnly,
        Both,
        SendToFile,
        None,
        Informative,
        Human,
        External,
        ApplicationLog,
        Toolbox,
        SaveLog,
        Operation,
        MainLogger,
        Local,
        FriendlyError,
        FileAndInternalBuffer,
        Fatal,
        ExceptionTracing,
        DataTransmission,
        CommunicationInfo,
        ApplicationTracking,
        API,
        ERROR = Error,
        APPLICATION = Application,
        WARNING = Warning
    }
}
