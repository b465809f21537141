/*
 * Keeps one log file under the user's local application data folder: Init creates its folder,
 * clears blocking attributes and empties it, and Message appends timestamped lines. Until Init has
 * created the folder, Message fails and drops its text without error.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace _telraNo
{
    public static class Log
    {
        static string logFileName = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            @"dravaNo\obviRoWare\telraNo.log");

        public static void Init()
        {
            string logFilePath = Path.GetDirectoryName(logFileName);
            if (!string.IsNullOrEmpty(logFilePath) && !Directory.Exists(logFilePath))
            {
                Directory.CreateDirectory(logFilePath);
            }

            FileInfo fi = new FileInfo(logFileName);
            if (fi.Exists)
                fi.Attributes &= ~(FileAttributes.ReadOnly | FileAttributes.Hidden);

            // Truncates any existing log, and Close releases the handle so appends can open the
            // file.
            File.Create(logFileName).Close();
        }

        public static void Message(string msg, bool callerInfo = false)
        {
            string message;

            if (callerInfo)
            {
                // Frame 1 is the method that called Message; its file name and line number come
                // only from available debug symbols.
                var method = new StackFrame(1, true);
                message = string.Format("{0}, {1}, Line {2}: {3}", DateTime.Now, Path.GetFileName(method.GetFileName()), method.GetFileLineNumber(), msg + Environment.NewLine);
            }
            else
            {
                message = string.Format("{0}: {1}", DateTime.Now, msg + Environment.NewLine);
            }

            try
            {
                // Every exception is swallowed, so logging never fails the caller.
                File.AppendAllText(logFileName, message);
            }
            catch
            {
            }
        }
    }
}
