/*
 * Keeps Data in step with the server profile whose id matches ProductID. Server state changes and
 * ProductID changes both go through Manager_StateChanged, which looks up the profile and starts a
 * read. Overlapping triggers are folded together through changeCount and readingFile, so only one
 * read runs at a time. Data is published only by a read that no later change overlapped.
 */
using System;
using System.Threading;
using Comp = System.Collections.Specialized;

namespace BriteZa
{
	public partial class FocusAppProfile : DeviceProfile
	{
		public FocusAppProfile()
		{
			if (ProfileManager != null)
			{
				ProfileManager.EnableRaisingEvents = false;
				ProfileManager.StateChanged += Manager_StateChanged;
				ProfileManager.EnableRaisingEvents = true;
			}
		}

		#region DeviceProfile implementation
		string productId = "0";
		public override string ProductID
		{
			get
			{
				return productId;
			}
			set
			{
				if(productId != value)
				{
					productId = value;
					ActiveProfile = null;

					try
					{
						// The refresh is skipped while events are paused, and any failure during
						// it is swallowed.
						if (ProfileManager.EnableRaisingEvents)
						{
							Manager_StateChanged(ProfileManager, EventArgs.Empty);
						}
					}
					catch (Exception)
					{ }
				}
			}
		}

		bool disposed = false;
		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				ProfileManager.StateChanged -= Manager_StateChanged;
				ActiveProfile = null;

				disposed = true;
				base.Dispose(disposing);
			}
		}
		#endregion

		private ProfileServer.DeviceProfile activeProfile = null;

		private int changeCount;
		private int readingFile;

		private void ReadActiveProfile()
		{
			ProfileData deviceData = null;
			ProfileServer.DeviceProfile profile = null;

			// Starting one below the current count guarantees a first pass. For example, if
			// changeCount is 3, count starts at 2 and a read runs with count set to 3. If a change
			// bumps changeCount to 4 during that read, Data is not set and the loop reads again.
			for (int count = Interlocked.CompareExchange(ref changeCount, 0, 0) - 1; count < Interlocked.CompareExchange(ref changeCount, 0, 0);)
			{
				if (Interlocked.Exchange(ref readingFile, 1) != 0) { return; }
				try
				{
					count = Interlocked.CompareExchange(ref changeCount, 0, 0);
					try
					{
						profile = ProfileManager.Manager[ProductID];
						Read(profile, out deviceData);
					}
					finally
					{
						// The COM reference is released even if Read throws.
						profile?.ReleaseComObject();
						profile = null;
					}

					if (count == Interlocked.CompareExchange(ref changeCount, 0, 0))
					{
						Data = deviceData;
					}
				}
				finally
				{
					Interlocked.Exchange(ref readingFile, 0);
				}
			}
		}

		private void Manager_StateChanged(object sender, EventArgs e)
		{
			ProfileServer.DeviceProfile profile = null;
			try
			{
				profile = this.ProfileManager.Manager[ProductID];
			}
			catch (Exception)
			{
				return;
			}

			ActiveProfile = profile;

			Profile_ProfileChanged();
		}

		private void Profile_ProfileChanged()
		{
			// The increment comes before the busy check, so a read already running sees it and
			// loops.
			Interlocked.Increment(ref changeCount);
			if (Interlocked.CompareExchange(ref readingFile, 0, 0) != 0) { return; }
			try
			{
				ReadActiveProfile();
			}
			catch (Exception)
			{
			}
		}
	}
}
