/*
 * Writes diagnostic text to a fixed log file under the user's local application data folder. Init
 * creates that file's folder, which must already exist before Message can append.
 */
using System;
using System.IO;

namespace NotificationServer_Local
{
    public static class Log
    {
        private static readonly string logFileName = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\dravaNo\obviRoWare\zalviNex.log";

        public static void Init()
        {
            if (!Directory.Exists(Path.GetDirectoryName(logFileName)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(logFileName));
            }
        }

        public static void Message(string msg)
        {
            // Text is appended exactly as given, with no newline added, so callers end each entry
            // themselves.
            File.AppendAllText(logFileName, msg);
        }
    }
}
