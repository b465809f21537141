// STAND-IN for MWMPlug, the driver's sink that runs a profile action (button press or release)
// for a device context; only the installed driver provides it. This one logs each action it is
// given, one line per call, to the trace output and to %LOCALAPPDATA%/dravaNo/obviRoWare/MWMPlug.log.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace BriteZa
{
	public static class MWMPlug
	{
		static readonly string LogFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dravaNo", "obviRoWare", "MWMPlug.log");
		static readonly object Lock = new object();

		public static void InvokeAction(int deviceContext, string actionId, bool press)
		{
			InvokeAction(deviceContext, actionId, null, press);
		}

		public static void InvokeAction(int deviceContext, string actionId, string arguments, bool press)
		{
			string line = $"{DateTime.Now:O} context={deviceContext} action={actionId} {(press ? "press" : "release")}{(arguments != null ? " args=" + arguments : "")}";
			Trace.WriteLine("MWMPlug: " + line);
			lock (Lock)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
				File.AppendAllText(LogFile, line + Environment.NewLine);
			}
		}

		public static Task InvokeActionAsync(int deviceContext, string actionId, bool press)
		{
			return Task.Run(() => InvokeAction(deviceContext, actionId, press));
		}
	}
}
