/*
 * Base for profiles that publish ProfileData through the ProfileChanged event. Setting Data raises
 * the event only when the reference changes. While EnableRaisingEvents is false, the notification
 * is dropped but remembered. Turning events back on then raises one event carrying the current
 * Data.
 */
using System;

namespace BriteZa
{
	public abstract class ProfileBase : IDisposable
	{
		protected ProfileBase() : this(new ProfileManager())
		{ }

		protected ProfileBase(ProfileManager manager)
		{
			ProfileManager = manager;
		}

		public event EventHandler<ProfileChangedEventArgs> ProfileChanged
		{
			add
			{
				// Null handlers are ignored.
				if (value != null)
				{
					profileChanged += value;
				}
			}
			remove
			{
				profileChanged -= value;
			}
		}
		private EventHandler<ProfileChangedEventArgs> profileChanged = null;

		ProfileData deviceData = null;
		ProfileManager manager = null;

		bool disposed = false;
		bool missedEvents = false;
		bool enableRaisingEvents = false;

		public bool EnableRaisingEvents
		{
			get
			{
				return enableRaisingEvents;
			}
			set
			{
				if (enableRaisingEvents != value)
				{
					enableRaisingEvents = value;

					if (value && missedEvents)
					{
						OnProfileChanged(new ProfileChangedEventArgs(deviceData));
					}
				}
			}
		}

		public ProfileData Data
		{
			get
			{
				return deviceData;
			}
			protected set
			{
				// Uses reference comparison, so assigning an equal but distinct instance still
				// raises the event.
				if ((object)deviceData != (object)value)
				{
					deviceData = value;

					OnProfileChanged(new ProfileChangedEventArgs(value));
				}
			}
		}

		public ProfileManager ProfileManager
		{
			get
			{
				return manager;
			}
			private set
			{
				manager = value;
			}
		}

		#region IDisposable Support
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected void OnProfileChanged(ProfileChangedEventArgs args)
		{
			// Only the latest call decides this flag, so a raise while events are enabled clears
			// it.
			missedEvents = !EnableRaisingEvents;
			if (!EnableRaisingEvents) { return; }

			profileChanged?.Invoke(this, args);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				// The manager is disposed on both paths. Its reference is cleared only when
				// disposing is true.
				manager.Dispose();
				if (disposing)
				{
					manager = null;
				}

				disposed = true;
			}
		}
		#endregion
	}
}
