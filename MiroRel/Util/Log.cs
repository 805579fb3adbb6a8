/*
 * Static logging facade that forwards every call to one ILog instance. Callers may set that
 * instance explicitly; otherwise it is created on first use as the common library's file log,
 * writing Log.txt into Config's RLFolder.
 */
#region

using System;
using PWInspector.Common.Util;

#endregion

namespace MiroRel.Util
{
    public class Log
    {
        private static readonly object obj = new object();

        private static ILog _log = null;
        #region Methods

        public static void SetImplementation(ILog log)
        {
            _log = log;
        }

        public static void SetDefaultImplementation()
        {
            _log = GetDefaultImplementation();
        }

        public static void LogEntry(LoggingLevelType msgLevel, string msg)
        {
            Instance.LogEntry(msgLevel, msg);
        }

        public static void LogEntry(Exception e)
        {
            Instance.LogEntry(e);
        }

        public static void LogEntry(string msg, Exception e)
        {
            Instance.LogEntry(msg, e);
        }
        #endregion

        #region PrivateMethods

        /// <summary>
        /// Runs the action and logs any exception instead of rethrowing, so the caller continues as
        /// if it had succeeded.
        /// </summary>
        public static void LogIfFails(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogEntry(e);
            }
        }
        #endregion

        #region properties

        private static ILog Instance
        {
            get
            {
                // The lock keeps concurrent first calls from each building their own default
                // logger.
                lock (obj)
                {
                    if (_log != null)
                    {
                        return _log;
                    }

                    _log = GetDefaultImplementation();
                }

                return _log;
            }
        }

        private static ILog GetDefaultImplementation()
        {
            // Constructing Config creates RLFolder when it can, so the log file's folder normally
            // exists.
            var config = new Config();
            return new PWInspector.Common.Util.Log() { FileName = config.RLFolder + "Log.txt" };
        }

        #endregion
        public static void SetVersion(string rLIVersion)
        {
            Instance.SetVersion(rLIVersion);
        }
    }
}
