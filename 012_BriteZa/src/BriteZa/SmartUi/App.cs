/*
 * Holds application-wide static state: the device profile, main window and view model, which other
 * code sets, and the home directory, which is read once from the registry when the class is first
 * used.
 */
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace BriteZa.SmartUi
{
	static class App
	{
		internal static DeviceProfile Profile { get; set; } = null;
		internal static string HomeDirectory { get; } = GetHomeDirectory();
		internal static Form MainWindow { get; set; } = null;
		internal static ViewModel ViewModel { get; set; } = null;

		private static string GetHomeDirectory()
		{
			const string KEY = @"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\jaldeNo";

			object regValue = Registry.GetValue(KEY, "Home Directory", null);
			// When the value is missing, the user sees an error naming the key, the application is
			// asked to exit, and HomeDirectory stays null.
			if (regValue != null)
			{
				return regValue.ToString();
			}
			else
			{
				MessageBox.Show(string.Format(EmbeddedResources.GetString("RegKeyNotFound"), KEY), EmbeddedResources.GetString("Error"));
				Application.Exit();
				return null;
			}
		}
	}
}
