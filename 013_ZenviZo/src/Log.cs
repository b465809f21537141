using System;
using System.IO;

namespace ZenviZo
{
	public static class Log
	{
		static readonly string LogFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"dravaNo\obviRoWare\dradaRia.log");

		/// <summary>
		/// Unlike Message, this lets an access failure escape so startup fails visibly.
		/// </summary>
		public static void Init()
		{
			// Make sure log directory exists (creates it if it doesn't)
			if (!Directory.Exists(Path.GetDirectoryName(LogFileName)))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(LogFileName));
			}

			// Make sure the log file is writable (eg. if marked read-only)
			try
			{
				FileInfo fi = new FileInfo(LogFileName);
				if (fi.Exists)
					fi.Attributes &= ~FileAttributes.ReadOnly;

				// Opening for write proves the file can be written and creates it if absent.
				File.OpenWrite(LogFileName).Close();
			}
			catch (UnauthorizedAccessException)
			{
				// Unable to write to log, so propagate exception
				throw;
			}
		}

		/// <summary>
		/// Never throws, so logging can be called from any error path.
		/// </summary>
		public static void Message(string msg)
		{
			try
			{
				File.AppendAllText(LogFileName, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}: {msg}{Environment.NewLine}");
			}
			catch
			{
				// Unable to write to log - not much we can do here
			}
		}
	}
}
