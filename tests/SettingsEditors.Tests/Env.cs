using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BriteZa.SmartUi;
using Microsoft.Win32;
using Xunit;

// The settings program as Program.Main sets it up (012 SmartUi/Program.cs:171-194): the seeded
// Home Directory with the installed Cfg, a per-user folder of this process (XDG homes), the driver
// stand-in's state for one c62e, the string table and the view model with the device selected.
public sealed class Env
{
	const string Key = @"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\";
	public static readonly string Home = Registry.GetValue(Key + "obviRoWare", "Home Directory", "").ToString();
	public static readonly string Root = Path.Combine(Path.GetTempPath(), "SettingsEditors" + Guid.NewGuid().ToString("N"));
	public static readonly string UserCfg = Path.Combine(Root, "config", "dravaNo", "obviRoWare", "Cfg");

	public Env()
	{
		Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
		if (Registry.GetValue(Key + "jaldeNo", "Home Directory", null) == null)
			Registry.SetValue(Key + "jaldeNo", "Home Directory", Home);
		Process.Start(new ProcessStartInfo("mono", Home + "obviRoService.exe c62e") { UseShellExecute = false }).WaitForExit();
		EmbeddedResources.ResourceDirectory = Path.Combine(Home, @"Cfg\");
		EmbeddedResources.Culture = XMLDocs.SelectSingleGlobalNode("//Settings/Culture")?.InnerText;
		App.ViewModel = new ViewModel();
		App.ViewModel.Product = "c62e";
	}

	// Runs a private handler of the program's own code, as the click on its control does.
	public static object Call(object target, string method, params object[] args) =>
		target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.FlattenHierarchy)
			.Invoke(target, args);

	public static string UserFile(string name) => File.ReadAllText(Path.Combine(UserCfg, name));
}

[CollectionDefinition("telraNo")]
public class EnvCollection : ICollectionFixture<Env> { }
