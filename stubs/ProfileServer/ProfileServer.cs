// STAND-IN for the driver's COM profile server (type library "ProfileServer", CLSID
// A4231B76-79DD-4E1E-84EB-5684D74768E6), which only the installed driver provides. It serves the
// application profiles (root element AppCfg) found in the Cfg folders, <Home Directory>/Cfg and
// %APPDATA%/dravaNo/obviRoWare/Cfg (the user's copy wins), and takes the active profile of each
// device from the driver state file %LOCALAPPDATA%/dravaNo/obviRoWare/obviRoServiceState.xml
// (/DriverState/DeviceTypeList/Device[ID]/CfgProperties/ID, AppInfo/CurrentButtonBank,
// AppInfo/HashCode). Product IDs are mapped to device IDs by the BaseCfg's
// Devices/Device[ProductID]/ID. StateChanged is raised when the state file is written, a
// profile's ProfileChanged when its file is written. Only the members the programs call exist.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace BriteZa.ProfileServer
{
	public delegate void StateChangedEventHandler();
	public delegate void ProfileChangedEventHandler();

	/// <summary>
	/// With CoClass, C# turns new Manager() into a cast of new ManagerClass(), so this stub builds
	/// the managed class in process; an imported type library would instead activate the registered
	/// COM class through its CLSID.
	/// </summary>
	[ComImport, Guid("6C1E4B3A-93D2-4F0A-9B58-2E7F1C0D5A41"), CoClass(typeof(ManagerClass))]
	public interface Manager
	{
		Appcfgs Appcfgs { get; }
		/// <summary>The Appcfg with this ID, else the active DeviceProfile of this product.</summary>
		dynamic this[string id] { get; }
		Appcfg get_ActiveAppProfile(string device);
		event StateChangedEventHandler StateChanged;
	}

	public interface Appcfgs : IEnumerable { }
	public interface Assignments : IEnumerable, IDisposable { }
	public interface ControlBanks : IEnumerable { }
	public interface Controls : IEnumerable { }

	public interface Appcfg : IDisposable
	{
		string Id { get; }
		ControlBanks this[string device] { get; }
		DeviceProfile this[string device, string buttonBank] { get; }
		Controls get_Controls(string device, string buttonBank);
	}

	public interface DeviceProfile : IDisposable
	{
		string Id { get; }
		string Title { get; }
		int HashCode { get; }
		/// <summary>The application image as an IStream, or null.</summary>
		object this[int size] { get; }
		Assignments ButtonAssignments { get; }
		Assignments MenuAssignments(string menuId);
		event ProfileChangedEventHandler ProfileChanged;
	}

	public interface Button : IDisposable
	{
		string V3DK { get; }
		string Text { get; }
		string ActionID { get; }
		object this[int size] { get; }
	}

	public interface ControlBank
	{
		string Id { get; }
		string Name { get; }
		bool Default { get; }
	}

	public interface ControlInfo
	{
		string Name { get; }
		string ActionID { get; }
		object this[int size] { get; }
	}

	class Items : List<object>, Appcfgs, Assignments, ControlBanks, Controls
	{
		public Items(IEnumerable<object> items) : base(items) { }
		public void Dispose() { }
	}

	public class ManagerClass : Manager
	{
		static readonly string LocalDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dravaNo", "obviRoWare");
		readonly FileSystemWatcher stateWatcher;
		StateChangedEventHandler stateChanged;

		public ManagerClass()
		{
			Directory.CreateDirectory(LocalDir);
			stateWatcher = new FileSystemWatcher(LocalDir, "obviRoServiceState.xml");
			stateWatcher.Changed += (s, e) => stateChanged?.Invoke();
			stateWatcher.Created += (s, e) => stateChanged?.Invoke();
		}

		public event StateChangedEventHandler StateChanged
		{
			add { stateChanged += value; stateWatcher.EnableRaisingEvents = true; }
			remove
			{
				stateChanged -= value;
				// A finalizer may unsubscribe after the watcher was finalized itself.
				try { stateWatcher.EnableRaisingEvents = stateChanged != null; } catch (ObjectDisposedException) { }
			}
		}

		static IEnumerable<string> CfgDirs()
		{
			yield return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dravaNo", "obviRoWare", "Cfg");
			string home = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare", "Home Directory", null) as string;
			if (home != null) { yield return Path.Combine(home, "Cfg"); }
		}

		/// <summary>Every readable Cfg file, the user's folder first.</summary>
		static IEnumerable<CfgFile> CfgFiles()
		{
			foreach (string dir in CfgDirs().Where(Directory.Exists))
			{
				foreach (string file in Directory.GetFiles(dir, "*.xml").OrderBy(f => f))
				{
					var doc = new XmlDocument();
					try { doc.Load(file); } catch (Exception) { continue; }
					yield return new CfgFile(file, doc);
				}
			}
		}

		internal static List<AppcfgClass> LoadAppcfgs()
		{
			var list = new List<AppcfgClass>();
			foreach (CfgFile cfg in CfgFiles().Where(c => c.Doc.DocumentElement.Name == "AppCfg"))
			{
				string id = cfg.Doc.SelectSingleNode("/*/CfgProperties/ID")?.InnerText;
				if (id != null && !list.Any(a => a.Id == id)) { list.Add(new AppcfgClass(id, cfg)); }
			}
			return list;
		}

		/// <summary>The device ID of a product ID (hex), or the argument when it is none.</summary>
		internal static string DeviceId(string device)
		{
			foreach (CfgFile cfg in CfgFiles().Where(c => c.Doc.DocumentElement.Name == "BaseCfg"))
			{
				XmlNode id = cfg.Doc.SelectSingleNode($"//Devices/Device[ProductID='{device}']/ID");
				if (id != null) { return id.InnerText; }
			}
			return device;
		}

		static XmlNode StateOf(string deviceId)
		{
			var doc = new XmlDocument();
			try { doc.Load(Path.Combine(LocalDir, "obviRoServiceState.xml")); } catch (Exception) { return null; }
			return doc.SelectSingleNode($"/DriverState/DeviceTypeList/Device[ID='{deviceId}'][CfgProperties/ID]");
		}

		public Appcfgs Appcfgs => new Items(LoadAppcfgs());

		public dynamic this[string id]
		{
			get
			{
				AppcfgClass appcfg = LoadAppcfgs().FirstOrDefault(a => a.Id == id);
				if (appcfg != null) { return appcfg; }

				string deviceId = DeviceId(id);
				XmlNode state = StateOf(deviceId);
				appcfg = LoadAppcfgs().FirstOrDefault(a => a.Id == state?.SelectSingleNode("CfgProperties/ID").InnerText);
				if (appcfg == null) { return null; }
				int.TryParse(state.SelectSingleNode("AppInfo/HashCode")?.InnerText, out int hash);
				return new DeviceProfileClass(appcfg.Cfg, deviceId, state.SelectSingleNode("AppInfo/CurrentButtonBank")?.InnerText ?? "Default", hash);
			}
		}

		public Appcfg get_ActiveAppProfile(string device)
		{
			XmlNode state = StateOf(DeviceId(device));
			return LoadAppcfgs().FirstOrDefault(a => a.Id == state?.SelectSingleNode("CfgProperties/ID").InnerText);
		}
	}

	class CfgFile
	{
		public CfgFile(string path, XmlDocument doc) { Path = path; Doc = doc; }
		public string Path { get; }
		public XmlDocument Doc { get; }
	}

	class AppcfgClass : Appcfg
	{
		public AppcfgClass(string id, CfgFile cfg) { Id = id; Cfg = cfg; }
		public string Id { get; }
		public CfgFile Cfg { get; }

		public ControlBanks this[string device] =>
			new Items(Cfg.Doc.SelectNodes($"/*/Devices/Device[ID='{ManagerClass.DeviceId(device)}']/ButtonBank[ID]").Cast<XmlNode>()
				.Select(b => new ControlBankClass(b["ID"].InnerText, b["Name"]?.InnerText ?? b["ID"].InnerText)));

		public DeviceProfile this[string device, string buttonBank] => new DeviceProfileClass(Cfg, ManagerClass.DeviceId(device), buttonBank, 0);

		public Controls get_Controls(string device, string buttonBank) =>
			new Items(new DeviceProfileClass(Cfg, ManagerClass.DeviceId(device), buttonBank, 0).Buttons("Devices/Device[ID='{0}']/ButtonBank[ID='{1}']/Button"));

		public void Dispose() { }
	}

	class ControlBankClass : ControlBank
	{
		public ControlBankClass(string id, string name) { Id = id; Name = name; }
		public string Id { get; }
		public string Name { get; }
		public bool Default => Id == "Default";
	}

	/// <summary>The buttons of one device and bank of an application profile.</summary>
	class DeviceProfileClass : DeviceProfile
	{
		readonly CfgFile cfg;
		readonly string deviceId, bank;
		FileSystemWatcher watcher;
		ProfileChangedEventHandler profileChanged;

		public DeviceProfileClass(CfgFile cfg, string deviceId, string bank, int hashCode)
		{
			this.cfg = cfg; this.deviceId = deviceId; this.bank = bank; HashCode = hashCode;
		}

		XmlElement Root => cfg.Doc.DocumentElement;
		public string Id => Root.SelectSingleNode("CfgProperties/ID")?.InnerText;
		public string Title => Root.SelectSingleNode("CfgProperties/Name")?.InnerText;
		public int HashCode { get; }
		public object this[int size] => ImageStream.Of(Root.SelectSingleNode("AppInfo/Image/Data"));

		public Assignments ButtonAssignments => new Items(Buttons("Devices/Device[ID='{0}']/ButtonBank[ID='{1}']/Button"));

		public Assignments MenuAssignments(string menuId) => new Items(Buttons("Menus/Menu[ID='{2}']/Button", menuId));

		/// <summary>Input/ActionID is the button's key, Output/ActionID its action, whose
		/// ButtonAction gives the name and image.</summary>
		internal IEnumerable<object> Buttons(string query, string menuId = null)
		{
			foreach (XmlNode button in Root.SelectNodes(string.Format(query, deviceId, bank, menuId)))
			{
				string actionId = button.SelectSingleNode("Output/ActionID")?.InnerText;
				XmlNode action = Root.SelectSingleNode($"ButtonActions/ButtonAction[ID='{actionId}']");
				yield return new ButtonClass(button.SelectSingleNode("Input/ActionID")?.InnerText ?? "V3DK_INVALID",
					action?["Name"]?.InnerText ?? button["Name"]?.InnerText ?? actionId, actionId, action?.SelectSingleNode("Image/Data"));
			}
		}

		public event ProfileChangedEventHandler ProfileChanged
		{
			add
			{
				if (watcher == null)
				{
					watcher = new FileSystemWatcher(Path.GetDirectoryName(cfg.Path), Path.GetFileName(cfg.Path));
					watcher.Changed += (s, e) => profileChanged?.Invoke();
					watcher.EnableRaisingEvents = true;
				}
				profileChanged += value;
			}
			remove { profileChanged -= value; }
		}

		public void Dispose() => watcher?.Dispose();
	}

	class ButtonClass : Button, ControlInfo
	{
		readonly XmlNode image;
		public ButtonClass(string v3dk, string text, string actionId, XmlNode image) { V3DK = v3dk; Text = text; ActionID = actionId; this.image = image; }
		public string V3DK { get; }
		public string Text { get; }
		public string Name => Text;
		public string ActionID { get; }
		public object this[int size] => ImageStream.Of(image);
		public void Dispose() { }
	}

	/// <summary>An IStream over the base64 image data of a profile.</summary>
	class ImageStream : ComTypes.IStream
	{
		readonly MemoryStream stream;
		ImageStream(byte[] data) { stream = new MemoryStream(data); }

		public static object Of(XmlNode data) => data == null ? null : new ImageStream(Convert.FromBase64String(data.InnerText));

		public void Read(byte[] pv, int cb, IntPtr pcbRead)
		{
			int n = stream.Read(pv, 0, cb);
			if (pcbRead != IntPtr.Zero) { Marshal.WriteInt32(pcbRead, n); }
		}

		public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
		{
			long position = stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
			if (plibNewPosition != IntPtr.Zero) { Marshal.WriteInt64(plibNewPosition, position); }
		}

		/// <summary>
		/// Stat fills only the size and the type and ignores grfStatFlag; under the IStream
		/// contract, the name, times and other STATSTG fields are filled as well.
		/// </summary>
		public void Stat(out ComTypes.STATSTG pstatstg, int grfStatFlag) => pstatstg = new ComTypes.STATSTG { cbSize = stream.Length, type = 2 };

		public void Write(byte[] pv, int cb, IntPtr pcbWritten) => throw new COMException("read-only", unchecked((int)0x80030005));
		public void SetSize(long libNewSize) => throw new COMException("read-only", unchecked((int)0x80030005));
		public void Commit(int grfCommitFlags) { }
		/// <summary>
		/// Clone and CopyTo throw NotImplementedException in this stub; under the IStream contract,
		/// Clone gives a second stream over the same data with its own seek pointer, and CopyTo
		/// copies bytes into another stream.
		/// </summary>
		public void Clone(out ComTypes.IStream ppstm) => throw new NotImplementedException();
		public void CopyTo(ComTypes.IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) => throw new NotImplementedException();
		public void LockRegion(long libOffset, long cb, int dwLockType) { }
		public void UnlockRegion(long libOffset, long cb, int dwLockType) { }
		public void Revert() { }
	}
}
