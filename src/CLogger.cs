/*
 * Writes timestamped lines to one log file beside the program, through a single instance that is
 * created lazily. Creation and every append take the same lock, so appends from several threads in
 * one process never interleave.
 */
using System;
using System.IO;

namespace MouseUpdater
{
    public enum eLogLevel
    {
        LEVEL_EXCESSIVE = 1,
        LEVEL_ERROR = 2
    }

    /// <summary>
    /// Appends timestamped lines to MouseUpdater.log beside the program.
    /// </summary>
    public class CLogger
    {
        private static CLogger instance = null;
        private static readonly object padlock = new object();
        private readonly string logPath;

        private CLogger()
        {
            logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MouseUpdater.log");
        }

        public static CLogger getInstance()
        {
            // Taking the lock before the null check keeps two threads from each creating an
            // instance.
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new CLogger();
                }
                return instance;
            }
        }

        public void writeLog(string text, eLogLevel level = eLogLevel.LEVEL_EXCESSIVE)
        {
            lock (padlock)
            {
                // The level is written by its enum name, so a line reads like "2024-01-31
                // 12:00:00.123 [LEVEL_EXCESSIVE] text"; the log test matches this exact shape.
                File.AppendAllText(logPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + text + Environment.NewLine);
            }
        }
    }
}
