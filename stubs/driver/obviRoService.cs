// STAND-IN for the driver service obviRoService.exe, which only the installed driver provides (the
// settings program starts it when the driver window is missing, 012 SmartUi/Program.cs). The real
// service talks to the devices and writes what it sees to
// %LOCALAPPDATA%\dravaNo\obviRoWare\obviRoServiceState.xml, which the programs read (015 SmartUi
// ServiceState, 012 ViewModel/DeviceHelper/AboutBox, the ProfileServer stand-in). This one has no
// devices: the connected ones are named on its command line or in OBVIRO_DEVICES, one token each,
//   <pid>[,battery=<percent>][,charging][,firmware-update][,force-pair]
// plus focus=<executable> (the program in front: its application profile is the active one, else
// the ID_Default... profile) and update=<version> (a newer driver offered by the update check).
// It writes the state for them from the installed Cfg files and exits. Started without devices
// while a state file exists, it keeps that state, as a running service would; with none it
// reports one c62e. It also makes the driver's folders: the user's and the machine-wide Cfg.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Win32;

static class ObviRoService
{
	const string Key = @"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare";

	static int Main(string[] args)
	{
		string local = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dravaNo", "obviRoWare");
		string userCfg = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dravaNo", "obviRoWare", "Cfg");
		string statePath = Path.Combine(local, "obviRoServiceState.xml");
		Directory.CreateDirectory(local);
		Directory.CreateDirectory(userCfg);
		// The driver's folder for the applications' extension files (the settings program lists it).
		Directory.CreateDirectory(Path.Combine(local, "Cfg", "Ext"));
		// The machine-wide profile folder, where "save as default" writes; only an administrator may create it.
		try { Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "dravaNo", "obviRoWare", "Cfg")); }
		catch (UnauthorizedAccessException) { }

		string[] tokens = (args.Length > 0 ? string.Join(" ", args) : Environment.GetEnvironmentVariable("OBVIRO_DEVICES") ?? string.Empty)
			.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (tokens.Length == 0 && File.Exists(statePath)) { return 0; }

		string home = Registry.GetValue(Key, "Home Directory", null) as string;
		if (home == null) { Console.Error.WriteLine($"{Key} \"Home Directory\" is not set"); return 1; }
		string version = Registry.GetValue(Key, "Version", null) as string ?? string.Empty;
		var baseCfg = new XmlDocument();
		baseCfg.Load(Path.Combine(home, "Cfg", "Base.xml"));

		string focus = Value(tokens, "focus=");
		string update = Value(tokens, "update=");
		List<string[]> devices = tokens.Where(t => !t.Contains('=') || t.Contains(',')).Select(t => t.Split(',')).ToList();
		if (devices.Count == 0) { devices.Add(new[] { "c62e" }); }

		var (appcfg, appcfgPath) = ActiveProfile(new[] { userCfg, Path.Combine(home, "Cfg") }, focus);
		string profileId = appcfg.SelectSingleNode("/AppCfg/CfgProperties/ID").InnerText;
		string profileName = appcfg.SelectSingleNode("/AppCfg/CfgProperties/Name")?.InnerText ?? profileId;

		var state = new XmlDocument();
		XmlElement root = state.CreateElement("DriverState");
		root.SetAttribute("FormatVersion", "1.0");
		state.AppendChild(root);
		Add(root, "_obviRoWinCoreInfo/Version", version);
		Add(root, "_obviRoWareInfo/Version", version);
		XmlElement updateInfo = Add(root, "SoftwareUpdateInfo");
		bool newer = update != null && Version.TryParse(update, out Version offered) && Version.TryParse(version, out Version installed) && offered > installed;
		Add(updateInfo, "Status", newer ? "Status_UpdateAvailable" : "Status_UpToDate");
		if (newer) { Add(updateInfo, "AvailableVersion", update); }
		Add(updateInfo, "CheckForUpdatesMessage", "obviRoService.CheckForUpdates");
		XmlElement infoList = Add(root, "DeviceInfoList");
		XmlElement typeList = Add(root, "DeviceTypeList");

		foreach (string[] device in devices)
		{
			string pid = device[0].ToLowerInvariant();
			XmlNode known = baseCfg.SelectSingleNode($"/BaseCfg/Devices/Device[ProductID='{pid}']");
			if (known == null) { Console.Error.WriteLine($"Product {pid} is not in Base.xml"); return 1; }
			string id = known["ID"].InnerText;
			if (root["LastInput"] == null) { Add(root, "LastInput/DeviceID", id); }

			XmlElement info = Add(infoList, "Device");
			Add(info, "ProductID", pid);
			Add(info, "Name", known["Name"]?.InnerText ?? pid);
			Add(info, "ShowInGUI", "true");

			XmlElement node = Add(typeList, "Device");
			Add(node, "ID", id);
			Add(node, "CfgProperties/ID", profileId);
			XmlElement app = Add(node, "AppInfo");
			Add(app, "ApplicationName", appcfg.SelectSingleNode("/AppCfg/AppInfo/Signature/Name")?.InnerText ?? profileName);
			Add(app, "CurrentButtonBank", appcfg.SelectSingleNode($"/AppCfg/Devices/Device[ID='{id}']/ButtonBank/ID")?.InnerText ?? "Default");
			Add(app, "CurrentAxisBank", "Default");
			Add(app, "HashCode", File.ReadAllText(appcfgPath).GetHashCode().ToString());
			// Where and as what the settings program creates the user's copy of the active profile.
			XmlElement create = Add(app, "CreateCfgInfo");
			Add(create, "Filename", Path.Combine(userCfg, Path.GetFileName(appcfgPath)));
			Add(create, "CfgProperties/ID", profileId);
			Add(create["CfgProperties"], "Name", profileName);
			Add(create["CfgProperties"], "InheritsFromID", profileId);

			bool charging = device.Contains("charging");
			XmlNodeList links = known.SelectNodes("Connections/Connection/DevConnection");
			bool wireless = links.Cast<XmlNode>().Any(l => l.InnerText != "SI_CONNECTION_USB");
			XmlElement connections = Add(node, "Connections");
			foreach (XmlNode link in links)
			{
				XmlElement connection = Add(connections, "Connection");
				Add(connection, "DevConnection", link.InnerText);
				// A wireless device is seen over its radio link; its cable is plugged only while it charges.
				Add(connection, "ActiveState", link.InnerText != "SI_CONNECTION_USB" ? "SI_ACTIVESTATE_PAIREDANDSEENDATA"
					: !wireless || charging ? "SI_ACTIVESTATE_USBCONNECTED" : "SI_ACTIVESTATE_USBDISCONNECTED");
			}
			string battery = Value(device, "battery=");
			if (wireless && battery != null)
			{
				Add(node, "Battery/Life", battery);
				Add(node["Battery"], "Charging", charging ? "true" : "false");
			}
			if (device.Contains("firmware-update")) { Add(node, "FirmwareUpgradeAvailable"); }
			if (device.Contains("force-pair")) { Add(node, "NeedsForcePair"); }
		}

		// Written in place (the programs watch the file for writes); an unchanged state is not rewritten.
		string text = state.OuterXml;
		if (!File.Exists(statePath) || File.ReadAllText(statePath) != text) { File.WriteAllText(statePath, text); }
		return 0;
	}

	static string Value(IEnumerable<string> tokens, string prefix) =>
		tokens.FirstOrDefault(t => t.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))?.Substring(prefix.Length);

	/// <summary>The application profile (user's folder first) whose executable is the focused one, else the default one.</summary>
	static (XmlDocument, string) ActiveProfile(string[] dirs, string focus)
	{
		var profiles = new List<(XmlDocument, string)>();
		foreach (string file in dirs.Where(Directory.Exists).SelectMany(d => Directory.GetFiles(d, "*.xml").OrderBy(f => f)))
		{
			var doc = new XmlDocument();
			try { doc.Load(file); } catch (XmlException) { continue; }
			if (doc.DocumentElement.Name == "AppCfg" && doc.SelectSingleNode("/AppCfg/CfgProperties/ID") != null) { profiles.Add((doc, file)); }
		}
		foreach (var p in profiles)
		{
			if (focus != null && string.Equals(p.Item1.SelectSingleNode("/AppCfg/AppInfo/Signature/ExecutableName")?.InnerText, focus, StringComparison.OrdinalIgnoreCase)) { return p; }
		}
		return profiles.First(p => p.Item1.SelectSingleNode("/AppCfg/CfgProperties/ID").InnerText.StartsWith("ID_Default"));
	}

	/// <summary>Appends the elements of a path such as "Battery/Life" (the last one new) and sets its text.</summary>
	static XmlElement Add(XmlNode parent, string path, string text = null)
	{
		string[] names = path.Split('/');
		for (int i = 0; i < names.Length; i++)
		{
			XmlElement child = i < names.Length - 1 ? parent[names[i]] : null;
			parent = child ?? parent.AppendChild(parent.OwnerDocument.CreateElement(names[i]));
		}
		if (text != null) { parent.InnerText = text; }
		return (XmlElement)parent;
	}
}
