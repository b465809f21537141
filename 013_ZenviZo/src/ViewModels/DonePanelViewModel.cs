/*
 * Text for the final panel after an update attempt, chosen by the ExitCode passed in. When
 * Model.ForcePair is set, every outcome gets the update-available header and success gets the
 * update-success message. A failure builds a generic message, adds a reason for a missing receiver
 * or for too many receivers, and then appends a body with a support hyperlink that is parsed as
 * XAML.
 */
using System.Security;
using ZenviZo.Models;

namespace ZenviZo.ViewModels
{
	public class DonePanelViewModel : PanelViewModelBase
	{
		public DonePanelViewModel(ConnectedDevices model, ProductID pid, ExitCode exitCode) : base(model, pid) 
		{
			ExitCode = exitCode;
		}

		public ExitCode ExitCode { get; private set; }

		public override string HeaderText
		{
			get
			{
				// In every branch ForcePair overrides the title for the specific outcome.
				if (ExitCode == ExitCode.Success)
				{
					return StringsExtension.GetString(Model.ForcePair ? "Panel_Title_UpdateAvailable" : "DonePanel_Title_Success");
				}
				else if (ExitCode == ExitCode.SuccessUpToDate)				
				{
					return StringsExtension.GetString(Model.ForcePair ? "Panel_Title_UpdateAvailable" : "DonePanel_Title_UpToDate");
				}
				else
				{
					return StringsExtension.GetString(Model.ForcePair ? "Panel_Title_UpdateAvailable" : "DonePanel_Title_Failure");
				}
			}
		}

		public override string Message
		{
			get
			{
				string msg;
				
				if (ExitCode == ExitCode.Success)
				{
					if (Model.ForcePair)
					{
						return string.Format(StringsExtension.GetString("DonePanel_Message_UpdateSuccess"), ProductName);
					}

					// The firmware version comes from the first device in Model as BCD: 0x0123
					// becomes "1.23".
					string firmwareVersion = ConvertBcdToVersionString(Model[0].FirmwareBcd);
					return string.Format(StringsExtension.GetString("DonePanel_Message_Success"), ProductName, firmwareVersion);
				}
				else if (ExitCode == ExitCode.SuccessUpToDate)
				{
					if (Model.ForcePair)
					{
						return string.Format(StringsExtension.GetString("DonePanel_Message_UpdateSuccess"), ProductName);
					}

					return StringsExtension.GetString("DonePanel_Message_UpToDate");
				}
				else
				{
					// Specialized message for some errors.
					msg = string.Format(StringsExtension.GetString("DonePanel_Message_Failure_Generic"), ProductName);

					if (ExitCode == ExitCode.ErrorReceiverNotFound)
					{
						msg += StringsExtension.GetString("DonePanel_Message_Failure_ReceiverNotFound");
					}
					else if (ExitCode == ExitCode.ErrorMultipleReceivers)
					{
						// The receiver named in the count error depends on ForcePairState: the
						// KBP_C668 name for KBP, otherwise the UR name.
						if (Model.ForcePairState == Models.ForcePairState.KBP)
						{
							string devicename = ProductIDHelper.GetProductNameFromPID(ProductID.KBP_C668);
							msg += string.Format(StringsExtension.GetString("DonePanel_Message_Failure_ReceiverCount"), devicename);
						}
						else
						{
							string devicename = ProductIDHelper.GetProductNameFromPID(ProductID.UR);
							msg += string.Format(StringsExtension.GetString("DonePanel_Message_Failure_ReceiverCount"), devicename);
						}
					}
				}

				// Common error message.
				string text = StringsExtension.GetString("DonePanel_Message_Failure_Hyperlink1");
				// The '&amp;' escapes mean this string is parsed as XAML markup; the campaign
				// suffix is the product ID as four hex digits, e.g. 0x00AB gives
				// "FwUpdateFailed_00AB".
				string hyperlink = "<Hyperlink Foreground=\"#00AAE6\" Command=\"{Binding OpenURL}\" CommandParameter=\"http://www.dravano.com/support/?" +
					"utm_source=obviRoWinCore&amp;utm_medium=" + DriverVersion +
					string.Format("&amp;utm_campaign=FwUpdateFailed_{0:X4}\">{1}</Hyperlink>", (ushort)ProductID, text);
				// Only failures get here, because both success branches return earlier.
				msg += string.Format(StringsExtension.GetString("DonePanel_Message_Failure_Body"), ProductName, hyperlink);
				return msg;
			}
		}

		private string DriverVersion
		{
			get
			{
				string version;
				// Reads the installed version from HKLM. It is null when the key or value is
				// missing, and string concatenation then turns it into an empty utm_medium value.
				using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\dravaNo\obviRoWare"))
				{
					version = key?.GetValue("Version")?.ToString();
				}
				return version;
			}
		}
	}
}
