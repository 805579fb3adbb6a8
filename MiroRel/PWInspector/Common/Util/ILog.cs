using System;

namespace PWInspector.Common.Util
{
    public enum LoggingLevelType
    {
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// A log of events and errors, each written with the add-in version set last.
    /// </summary>
    public interface ILog
    {
        void LogEntry(LoggingLevelType msgLevel, string msg);

        void LogEntry(Exception e);

        void LogEntry(string msg, Exception e);

        void SetVersion(string version);
    }
}
