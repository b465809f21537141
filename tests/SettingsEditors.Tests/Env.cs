using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using BriteZa.SmartUi;
using Microsoft.Win32;
using Xunit;

// The settings program as Program.Main sets it up (012 SmartUi/Program.cs:171-194): the seeded
// Home Directory with the installed Cfg, a per-user folder of this process (XDG homes) that holds
// one macro of the user, the driver stand-in's state for one c62e, the string table and the view
// model with the device selected.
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
		Directory.CreateDirectory(UserCfg);
		// where the driver puts the applications' extension files
		Directory.CreateDirectory(Path.Combine(Root, "data", "dravaNo", "obviRoWare", "Cfg", "Ext"));
		File.WriteAllText(Path.Combine(UserCfg, "DefaultApplication.xml"),
			"<AppCfg Default=\"false\"><CfgProperties><ID>ID_Default_Application</ID><Name>Default application</Name><InheritsFromID>ID_Default_Application</InheritsFromID></CfgProperties><Settings/>" +
			"<ButtonActions><ButtonAction Type=\"Sequence\"><ID>Macro_Hello</ID><Name>Hello</Name><Sequence><Text>hello</Text></Sequence></ButtonAction></ButtonActions></AppCfg>");
		Process.Start(new ProcessStartInfo("mono", Home + "obviRoService.exe c62e") { UseShellExecute = false }).WaitForExit();
		EmbeddedResources.ResourceDirectory = Path.Combine(Home, @"Cfg\");
		EmbeddedResources.Culture = XMLDocs.SelectSingleGlobalNode("//Settings/Culture")?.InnerText;
		App.ViewModel = new ViewModel();
		App.ViewModel.Product = "c62e";
	}

	static MemberInfo Member(Type type, string name, Type[] args)
	{
		const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly;
		for (; type != null; type = type.BaseType)
		{
			MemberInfo m = args == null ? (MemberInfo)type.GetField(name, all) ?? type.GetProperty(name, all) : type.GetMethod(name, all, null, args, null);
			if (m != null) return m;
		}
		throw new MissingMemberException(name);
	}

	// Runs a handler of the program's own code, as the click or key on its control does.
	public static object Call(object target, string method, params object[] args) =>
		((MethodInfo)Member(target.GetType(), method, args.Select(a => a.GetType()).ToArray())).Invoke(target, args);

	public static object Get(object target, string name) =>
		Member(target.GetType(), name, null) is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)Member(target.GetType(), name, null)).GetValue(target);

	public static void Pump(int ms, Func<bool> done = null)
	{
		for (var sw = Stopwatch.StartNew(); sw.ElapsedMilliseconds < ms && !(done?.Invoke() ?? false); Thread.Sleep(10))
			Application.DoEvents();
	}

	public static XmlDocument User(string file)
	{
		var doc = new XmlDocument();
		doc.Load(Path.Combine(UserCfg, file));
		return doc;
	}

	public static string Text(string file, string xpath) => User(file).SelectSingleNode(xpath)?.InnerText;
}

[CollectionDefinition("telraNo")]
public class EnvCollection : ICollectionFixture<Env> { }
