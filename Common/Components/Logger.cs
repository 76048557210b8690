/*
 * Appends a time-stamped line to log.txt in the data folder, creating the folder first if it is
 * missing. The overload that takes an exception writes the message, a colon and the exception's
 * ToString(), which includes its stack trace.
 */
using System;
using System.IO;
using LiteBlog.Components;

namespace LiteBlog.Common.Components
{
    /// <summary>Writes a line with the time into log.txt in the data folder.</summary>
    public static class Logger
    {
        /// <summary>
        /// There is one lock object for the whole app domain, so lines from concurrent requests are
        /// written one at a time.
        /// </summary>
        private static readonly object Lock = new object();

        public static void Log(string message)
        {
            lock (Lock)
            {
                Directory.CreateDirectory(ConfigComp.DataFolder);
                // The stamp comes from the machine's clock, not the settings' time zone, and uses
                // a 24-hour clock.
                File.AppendAllText(Path.Combine(ConfigComp.DataFolder, "log.txt"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
        }

        public static void Log(string message, Exception exception)
        {
            Log(message + ": " + exception);
        }
    }
}
