using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BriteZa
{
	/// <summary>
	/// A chosen application profile (ProfileID) of a device, read for one button bank; used when a
	/// profile is edited rather than followed by focus. Each change rereads it before notifying.
	/// </summary>
	public class AppProfile : DeviceProfile, INotifyPropertyChanged
	{
		string productId = "0";
		string profileId;
		string buttonBankId;
		Dictionary<string, string> buttonBanks = new Dictionary<string, string>();

		public event PropertyChangedEventHandler PropertyChanged;

		public override string ProductID
		{
			get => productId;
			set => SetAndRead(ref productId, value);
		}

		public string ProfileID
		{
			get => profileId;
			set => SetAndRead(ref profileId, value);
		}

		public string ButtonBankID
		{
			get => buttonBankId;
			set => SetAndRead(ref buttonBankId, value);
		}

		/// <summary>
		/// The button banks of the profile for the device, by ID with their names.
		/// </summary>
		public Dictionary<string, string> ButtonBanks
		{
			get => buttonBanks;
			private set
			{
				buttonBanks = value;
				OnPropertyChanged();
			}
		}

		protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		private void SetAndRead(ref string field, string value, [CallerMemberName] string propertyName = null)
		{
			if (field != value)
			{
				field = value;
				ReadProfile();
				OnPropertyChanged(propertyName);
			}
		}

		private void ReadProfile()
		{
			ProfileData data = null;
			var banks = new Dictionary<string, string>();
			ProfileServer.Appcfg appcfg = null;
			ProfileServer.DeviceProfile profile = null;
			try
			{
				if (!string.IsNullOrEmpty(ProfileID))
				{
					appcfg = ProfileManager.Manager[ProfileID];
					if (appcfg != null)
					{
						foreach (ProfileServer.ControlBank bank in appcfg[ProductID])
						{
							banks[bank.Id] = bank.Name;
							bank.ReleaseComObject();
						}
						profile = appcfg[ProductID, ButtonBankID ?? string.Empty];
						Read(profile, out data);
					}
				}
			}
			catch (COMException)
			{
			}
			finally
			{
				profile?.ReleaseComObject();
				appcfg?.ReleaseComObject();
			}

			Data = data;
			ButtonBanks = banks;
		}
	}
}
