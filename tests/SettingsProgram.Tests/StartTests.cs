using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using BriteZa.SmartUi;
using Xunit;

// The start of the settings program (012 SmartUi/Program.cs): its switches and -shutdown.
[Collection("telraNo")]
public class StartTests
{
	static readonly Type Program = typeof(BriteZa.SmartUi.ViewModel).Assembly.GetType("BriteZa.SmartUi.Program");
	static readonly Type Args = typeof(BriteZa.SmartUi.ViewModel).Assembly.GetType("BriteZa.SmartUi.CmdLineArgs");

	static object Arg(string name) => Args.GetProperty(name).GetValue(null);

	[Fact]
	public void SwitchesAreReadCaseInsensitively()
	{
		// "-form" takes the next argument only when it names a form; "nonsense" is skipped as an
		// unknown switch and "productid=" is read in lower case.
		Program.GetMethod("ParseCmdLineArgs", BindingFlags.NonPublic | BindingFlags.Static)
			.Invoke(null, new object[] { new[] { "-EDIT", "-form", "nonsense", "-Form", "about", "ProductID=C62E", "-enablesaveasdefault" } });

		Assert.True((bool)Arg("Edit"));
		Assert.True((bool)Arg("SaveAsDefault"));
		Assert.False((bool)Arg("Shutdown"));
		Assert.Equal("About", Arg("Form").ToString());
		Assert.Equal("c62e", Arg("ProductID"));
		foreach (var name in new[] { "Edit", "SaveAsDefault" }) Args.GetProperty(name).SetValue(null, false);
		Args.GetProperty("Form").SetValue(null, Enum.ToObject(Args.GetNestedType("Forms"), 0));
		Args.GetProperty("ProductID").SetValue(null, "");
	}

	[Fact]
	public void ProfileLookupSkipsAListedFileThatIsGone()
	{
		// a dangling link is listed like a file that was removed after the listing
		string dir = Path.Combine(Path.GetTempPath(), "find" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Process.Start("ln", $"-s \"{Path.Combine(dir, "missing")}\" \"{Path.Combine(dir, "gone.xml")}\"").WaitForExit();
		var find = System.Threading.Tasks.Task.Run(() => XMLDocs.Find<System.Xml.XmlDocument>(dir, "/Global"));
		Assert.True(find.Wait(10000));
		Assert.Null(find.Result);
	}

	[Fact]
	public void ShutdownWithoutRunningCopyEndsAtOnce()
	{
		// Started as a user does (mono telraNo.exe -shutdown in the Home Directory), with its own
		// log folder.
		string data = Path.Combine(Path.GetTempPath(), "telraNo" + Guid.NewGuid().ToString("N"));
		string home = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare", "Home Directory", "").ToString();
		string exe = Path.Combine(home, "telraNo.exe");
		var start = new ProcessStartInfo("mono", $"\"{exe}\" -shutdown") { UseShellExecute = false, WorkingDirectory = home };
		start.EnvironmentVariables["XDG_DATA_HOME"] = data;
		start.EnvironmentVariables["MONO_IOMAP"] = "all";
		using (var process = Process.Start(start))
		{
			Assert.True(process.WaitForExit(60000));
		}

		string log = File.ReadAllText(Path.Combine(data, "dravaNo", "obviRoWare", "telraNo.log"));
		Assert.Contains("no another instance running", log);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void StartShowsTheChosenDeviceInEditModeWithSaveAsDefault()
	{
		// Started as a user does; it starts the driver stand-in itself (no driver window), which keeps
		// the state written for the collection (Env), where c652 is the universal receiver. The
		// user's Global.xml is one that telraNo saved before: the start watches its folder.
		XMLDocs.SaveUserGlobalDocument();
		Env.Pump(500); // the windows of panels closed before are gone from the display
		var start = new ProcessStartInfo("mono", $"\"{Env.Home}telraNo.exe\" -edit -enablesaveasdefault productid=c652") { UseShellExecute = false, WorkingDirectory = Env.Home };
		start.EnvironmentVariables["MONO_IOMAP"] = "all";
		using (var process = Process.Start(start))
		{
			try
			{
				Assert.True(Shows("Add device"));
				Assert.True(Shows("Save as default"));
				Assert.False(Shows("Speed", 1));
			}
			finally
			{
				process.Kill();
			}
		}
	}

	// A visible window (Mono names each control's X window after its text) on the test's display.
	static bool Shows(string text, int seconds = 30)
	{
		for (int i = 0; i < seconds * 4; i++, System.Threading.Thread.Sleep(250))
		{
			var search = Process.Start(new ProcessStartInfo("xdotool", $"search --onlyvisible --name \"^{text}$\"") { UseShellExecute = false, RedirectStandardOutput = true });
			string found = search.StandardOutput.ReadToEnd();
			search.WaitForExit();
			if (found.Trim().Length > 0) return true;
		}
		return false;
	}

	[Fact]
	public void RunningPanelTakesTheProductIdASecondStartPosts()
	{
		// Mono's named mutexes are per process and the win32 stand-in has no other windows, so a
		// second start can't find the first here: the message it posts (Program.cs) is handed to the
		// running panel's WndProc directly.
		App.ViewModel.Product = "c62e";
		using (var panel = new MainPanel())
		{
			panel.Show();
			Env.Pump(300);
			int id = BriteZa.Win32.User32.NativeMethods.RegisterWindowMessage("BriteZa.SmartUI.ProductID");
			var message = System.Windows.Forms.Message.Create(panel.Handle, id, BriteZa.Win32.User32.NativeMethods.MakeWParam(0xc652, 0), IntPtr.Zero);
			Env.Call(panel, "WndProc", message);
			Assert.Equal("c652", App.ViewModel.Product);
		}
	}
}
