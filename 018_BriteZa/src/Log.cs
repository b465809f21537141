using System;
using System.Diagnostics;
using System.IO;

namespace BriteZa
{
	/// <summary>
	/// Process log in the user's obviRoWare folder, named after the program; messages always go to
	/// the trace output and, with log set, are also appended to the file.
	/// </summary>
	public static class Log
	{
		static readonly string logFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dravaNo", "obviRoWare", Process.GetCurrentProcess().ProcessName + ".log");

		/// <summary>
		/// Starts an empty log file; returns false when it cannot be created.
		/// </summary>
		public static bool Init()
		{
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(logFileName));
				File.Create(logFileName).Close();
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static void Message(string msg, bool log = false)
		{
			string finalMessage = $"{DateTime.Now}: {msg}";
			Trace.WriteLine(finalMessage);

			if (!log) { return; }

			// Logging failures are swallowed so a locked or missing log never breaks the caller.
			try
			{
				File.AppendAllText(logFileName, finalMessage + Environment.NewLine);
			}
			catch
			{
			}
		}
	}
}
