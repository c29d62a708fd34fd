/*
 * Appends lines of timestamp, level and message to one log file in the temp directory. A static
 * lock serialises writes from all Logger instances in the process, and PersistentAppBase reads the
 * same path to show the logs.
 */
using System;
using System.IO;

namespace telverio.helper
{
    public class Logger : ILogger
    {
        public static readonly string LogFile = Path.Combine(Path.GetTempPath(), "telverio.helper.log");
        private static readonly object Sync = new object();

        public void Info(string message) => Write("INFO", message);

        public void Fatal(string message) => Write("FATAL", message);

        public void FatalException(string message, Exception exception) => Write("FATAL", message + Environment.NewLine + exception);

        private static void Write(string level, string message)
        {
            lock (Sync)
            {
                File.AppendAllText(LogFile, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level} {message}{Environment.NewLine}");
            }
        }
    }
}
