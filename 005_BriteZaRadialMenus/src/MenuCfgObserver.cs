using System;
using System.IO;

namespace BriteZa.RadialMenus
{
	/// <summary>
	/// The menu configuration that is read again whenever MenuCfg.xml in <see cref="MenuCfg.GetDir"/>
	/// is written, so an open menu follows a changed configuration.
	/// </summary>
	public class MenuCfgObserver : MenuCfg
	{
		private readonly FileSystemWatcher watcher;

		public MenuCfgObserver()
		{
			string directory = string.Empty;
			GetDir(ref directory, true);

			watcher = new FileSystemWatcher(directory, "MenuCfg.xml");
			watcher.Changed += Watcher_Changed;
			watcher.Created += Watcher_Changed;
			watcher.EnableRaisingEvents = true;
		}

		private void Watcher_Changed(object sender, FileSystemEventArgs e)
		{
			// A file still being written fails to read; the data stays as it was.
			try
			{
				Read();
			}
			catch (Exception)
			{
			}
		}
	}
}
