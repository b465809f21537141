/*
 * Reads the install home directory from a machine-wide registry value and creates the shared
 * ViewModel, both in the static constructor. The panel and the program read them through these
 * static properties.
 */
using System.IO;
using System.Windows.Forms;
using BriteZa.SmartUi;
using SU = BriteZa.SmartUi;

namespace BriteZa.Manuals
{
	static class App
	{
		internal static ViewModel ViewModel { get; private set; }

		internal static string HomeDirectory { get; private set; }

		static App()
		{
			string regKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare";
			// GetValue returns null here both when the key is missing and when the value is
			// missing, so either case leads to the error branch.
			object value = Microsoft.Win32.Registry.GetValue(regKey, "Home Directory", null);

			if (value != null)
			{
				HomeDirectory = value.ToString();
			}
			else
			{
				MessageBox.Show(string.Format(EmbeddedResources.GetString("RegKeyNotFound"), regKey), EmbeddedResources.GetString("Error"));
				Application.Exit();
			}

			ViewModel = new ViewModel();
		}
	}
}
