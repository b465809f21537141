namespace BriteZa
{
	public partial class FocusAppProfile
	{
		/// <summary>
		/// The server profile of the focused application; its changes trigger a reread. The
		/// profile it replaces is unsubscribed and released.
		/// </summary>
		private ProfileServer.DeviceProfile ActiveProfile
		{
			get
			{
				return activeProfile;
			}
			set
			{
				if (activeProfile != null)
				{
					activeProfile.ProfileChanged -= Profile_ProfileChanged;
					activeProfile.ReleaseComObject();
				}

				activeProfile = value;

				if (activeProfile != null)
				{
					activeProfile.ProfileChanged += Profile_ProfileChanged;
				}
			}
		}
	}
}
