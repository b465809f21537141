using System;
using System.IO;
using System.Threading;
using System.Xml;

namespace BriteZa
{
	/// <summary>
	/// Carries the document read after its file changed; null when the file is gone or unreadable
	/// and no empty document replaces it.
	/// </summary>
	public class XmlFileChangedEventArgs<T> : EventArgs where T : XmlDocument
	{
		public XmlFileChangedEventArgs(T document)
		{
			Document = document;
		}

		public T Document { get; private set; }
	}

	/// <summary>
	/// Watches XML files in a folder and raises Changed with the file read anew as a T.
	/// </summary>
	public class XmlFileWatcher<T> : IDisposable where T : XmlDocument, new()
	{
		private readonly FileSystemWatcher watcher = new FileSystemWatcher { Filter = "*.xml" };

		public XmlFileWatcher()
		{
			watcher.Changed += Watcher_Changed;
			watcher.Created += Watcher_Changed;
			watcher.Deleted += Watcher_Changed;
			watcher.Renamed += Watcher_Changed;
		}

		public event EventHandler<XmlFileChangedEventArgs<T>> Changed;

		public string Path
		{
			get => watcher.Path;
			set => watcher.Path = value;
		}

		public string Filter
		{
			get => watcher.Filter;
			set => watcher.Filter = value;
		}

		public bool EnableRaisingEvents
		{
			get => watcher.EnableRaisingEvents;
			set => watcher.EnableRaisingEvents = value;
		}

		/// <summary>
		/// The document handed on when the file cannot be read.
		/// </summary>
		protected virtual T CreateEmptyDocument()
		{
			return new T();
		}

		protected virtual void OnChanged(XmlFileChangedEventArgs<T> e)
		{
			Changed?.Invoke(this, e);
		}

		private void Watcher_Changed(object sender, FileSystemEventArgs e)
		{
			OnChanged(new XmlFileChangedEventArgs<T>(Read(e.FullPath)));
		}

		/// <summary>
		/// Retries while the writer still holds the file or has not finished it.
		/// </summary>
		private T Read(string fullPath)
		{
			for (int i = 0; i < 10 && File.Exists(fullPath); i++)
			{
				try
				{
					T document = new T();
					document.Load(fullPath);
					if (document is XmlProfile profile)
					{
						profile.Path = fullPath;
					}
					return document;
				}
				catch (Exception e) when (e is IOException || e is XmlException) // still being written
				{
					Thread.Sleep(50);
				}
			}
			return CreateEmptyDocument();
		}

		public void Dispose()
		{
			watcher.Dispose();
		}
	}
}
