using System;
using System.IO;

namespace Syvetix.GSUtils
{
    /// <summary>
    /// Appends timestamped lines to the connector's log file beside the program. Never throws.
    /// </summary>
    public static class Logger
    {
        public static readonly string LogFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SL_GOConnector.log");
        static readonly object logLock = new object();

        public static void WriteToLog(string message)
        {
            try
            {
                lock (logLock)
                {
                    File.AppendAllText(LogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + message + Environment.NewLine);
                }
            }
            catch (Exception)
            {
                // A log that can't be written must not break the screen that logs.
            }
        }

        public static void WriteToLog(string message, Exception ex)
        {
            WriteToLog(message + Environment.NewLine + ex);
        }
    }
}
