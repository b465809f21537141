/*
 * Event arguments that carry the ProfileData snapshot, which may be null.
 */
using System;

namespace BriteZa
{
	public class ProfileChangedEventArgs : EventArgs
	{
		public ProfileChangedEventArgs(ProfileData data)
		{
			Data = data;
		}
		public ProfileData Data { get; private set; }
	}
}
