/*
 * Writes timestamped lines to a single log file under the user's local application data folder.
 * Init creates the folder if needed, clears read-only and hidden flags on an existing file, then
 * truncates it to empty, so it should run before the first message. Message appends one line per
 * call and silently drops any write failure.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace BriteZa.SmartUi {
    public static class Log {
		
		static string logFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"dravaNo\obviRoWare\telraNo.log");
		public static void Init()
        {
			string dirName = Path.GetDirectoryName(logFileName);
			if(!string.IsNullOrEmpty(dirName) && !Directory.Exists(dirName))
            {
				Directory.CreateDirectory(dirName);
            }

			var logFile = new FileInfo(logFileName);
			if(logFile.Exists)
				logFile.Attributes &= ~(FileAttributes.ReadOnly | FileAttributes.Hidden);
			File.Create(logFileName).Close();
        }

		/// <summary>
		/// Message written from a pool thread, so the caller does not wait for the file.
		/// </summary>
		public static System.Threading.Tasks.Task MessageAsync(string msg) => System.Threading.Tasks.Task.Run(() => Message(msg));

		public static void Message(string msg, bool callerInfo = false)
		{
			string finalMessage;
			
			if (callerInfo)
			{
				// Frame 1 is the method that called Message; without debug symbols the file name
				// comes back empty and the line number as 0.
				var frame = new StackFrame(1, true);
				finalMessage = $"{DateTime.Now}, {Path.GetFileName(frame.GetFileName())}, Line {frame.GetFileLineNumber()}: {msg}{Environment.NewLine}";
			}
			else
				finalMessage = $"{DateTime.Now}: {msg}{Environment.NewLine}";

			try
			{
				File.AppendAllText(logFileName, finalMessage);
			}
			catch
			{
			}
		}

	}
}
