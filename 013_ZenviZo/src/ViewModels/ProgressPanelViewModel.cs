/*
 * Progress panel shown during a firmware update. At construction it subscribes to the first
 * device's Progress event, then copies each reported percentage into Progress, which notifies the
 * view, and logs any message that is not empty. The header and alert texts depend on
 * Model.ForcePair and Model.ForcePairState.
 */
using ZenviZo.Models;

namespace ZenviZo.ViewModels
{
	public class ProgressPanelViewModel : PanelViewModelBase
	{
		private double progress;

		public ProgressPanelViewModel(ConnectedDevices model, ProductID pid, int progressMax = 100)
			: base(model, pid)
		{
			Progress = 0.0;
			ProgressMax = progressMax;

			// Subscribe to device progress
			Model[0].Progress += OnProgressChanged;
		}

		public override string HeaderText
		{
			get
			{
				return StringsExtension.GetString(Model.ForcePair ? "Panel_Title_UpdateAvailable" : "ProgressPanel_UpdateInProgress");
			}
		}

		public override string AlertText
		{
			get
			{
				string text = null;

				// The alert names the devices that must stay connected: ProductName alone for
				// None, plus the UR or KBP_C668 name, or both for Any. Any other state gives null.
				switch (Model.ForcePairState)
				{
					case ForcePairState.None:
						text = string.Format(StringsExtension.GetString("Alert_DoNotDisconnect"), ProductName);
						break;
					case ForcePairState.UR:
						text = string.Format(StringsExtension.GetString("Alert_DoNotDisconnect_TwoDevices"), ProductName, ProductIDHelper.GetProductNameFromPID(ProductID.UR));
						break;
					case ForcePairState.KBP:
						text = string.Format(StringsExtension.GetString("Alert_DoNotDisconnect_TwoDevices"), ProductName, ProductIDHelper.GetProductNameFromPID(ProductID.KBP_C668));
						break;
					case ForcePairState.Any:
						text = string.Format(StringsExtension.GetString("Alert_DoNotDisconnect_ThreeDevices"), ProductName, ProductIDHelper.GetProductNameFromPID(ProductID.UR), ProductIDHelper.GetProductNameFromPID(ProductID.KBP_C668));
						break;
				}

				return text;
			}
		}

		public override string Message { get { return string.Format(StringsExtension.GetString("ProgressPanel_Updating"), ProductName); } }

		public double Progress
		{
			get { return progress; }
			set
			{
				// PropertyChanged fires only on a real change, so repeated identical percentages
				// cause no view updates.
				if (progress != value)
				{
					progress = value;
					OnPropertyChanged(nameof(Progress));
				}
			}
		}

		public int ProgressMax { get; private set; }

		private void OnProgressChanged(object sender, DeviceSnapshot.ProgressArgs args)
		{
			Progress = args.Percent;
			if (args.Message.Length > 0)
			{
				Log.Message($"Firmware update message at {args.Percent}%: {args.Message}");
			}
		}
	}
}
