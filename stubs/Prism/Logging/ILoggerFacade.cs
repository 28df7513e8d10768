// Stands in for Prism 6 (Prism.Logging): the logger the bootstrapper and the module manager write to.
using System;
using System.Diagnostics;
using System.Globalization;

namespace Prism.Logging
{
    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    public enum Priority
    {
        None,
        High,
        Medium,
        Low
    }

    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }

    /// <summary>The bootstrapper's default logger: one line per message on the trace listeners.</summary>
    public class TextLogger : ILoggerFacade
    {
        public void Log(string message, Category category, Priority priority)
        {
            Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1}. Priority: {2}. Timestamp:{3:u}.",
                category.ToString().ToUpper(CultureInfo.InvariantCulture), message, priority, DateTime.Now));
        }
    }
}
