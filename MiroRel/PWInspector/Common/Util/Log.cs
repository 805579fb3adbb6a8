/*
 * Writes each entry as one appended text line. Every overload ends in the level-and-message
 * LogEntry, which formats the line and appends it under a lock. SetVersion supplies the version
 * stamped on later lines.
 */
using System;
using System.IO;

namespace PWInspector.Common.Util
{
    /// <summary>
    /// Appends one line per entry to FileName: time, level, add-in version and message; an
    /// exception adds its full text.
    /// </summary>
    public class Log : ILog
    {
        /// <summary>
        /// Serializes appends made through this instance only, so concurrent entries do not
        /// interleave in the file.
        /// </summary>
        private readonly object fileLock = new object();

        public string FileName { get; set; }

        public string Version { get; private set; }

        public void LogEntry(LoggingLevelType msgLevel, string msg)
        {
            // Version stays null until SetVersion is called, and then formats as empty brackets
            // "[]".
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] [{2}] {3}{4}",
                DateTime.Now, msgLevel, Version, msg, Environment.NewLine);
            lock (fileLock)
            {
                File.AppendAllText(FileName, line);
            }
        }

        public void LogEntry(Exception e)
        {
            LogEntry(LoggingLevelType.Error, e.ToString());
        }

        public void LogEntry(string msg, Exception e)
        {
            LogEntry(LoggingLevelType.Error, msg + Environment.NewLine + e);
        }

        public void SetVersion(string version)
        {
            Version = version;
        }
    }
}
