/*
 * Wraps the profile server's Manager object and forwards its state changes as a StateChanged
 * event, which fires only while EnableRaisingEvents is true.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Comp = System.Collections.Specialized;

namespace BriteZa
{
	public partial class ProfileManager : IDisposable
	{
		private readonly ProfileServer.Manager manager = new ProfileServer.Manager();

		private EventHandler stateChanged;

		public ProfileManager()
		{
		}

		~ProfileManager()
		{
			// Runs Dispose(false) when Dispose was never called.
			Dispose(false);
		}

		public ProfileServer.Manager Manager
		{
			get
			{
				return manager;
			}
		}

		/// <summary>
		/// Builds a new list of configuration ids on every read. Every COM object it touches is
		/// released, even when an Add throws.
		/// </summary>
		public List<string> Appcfgs
		{
			get
			{
				List<string> list = new List<string>();
				ProfileServer.Appcfgs cfgs = null;
				try
				{
					cfgs = manager.Appcfgs;
					foreach (ProfileServer.Appcfg cfg in cfgs)
					{
						try
						{
							list.Add(cfg.Id);
						}
						finally
						{
							cfg?.ReleaseComObject();
						}
					}
				}
				finally
				{
					cfgs?.ReleaseComObject();
				}

				return list;
			}
		}

		public bool EnableRaisingEvents { get; set; }

		#region IDisposable Support
		bool disposed = false;

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected void OnStateChanged(EventArgs args)
		{
			// Changes are dropped, not queued, while events are disabled.
			if (!EnableRaisingEvents) { return; }

			stateChanged?.Invoke(this, args);
		}
		#endregion

		private void Server_StateChanged()
		{
			OnStateChanged(EventArgs.Empty);
		}
	}
}
