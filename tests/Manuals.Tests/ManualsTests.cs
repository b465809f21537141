using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The manuals program garvaRia, started as a user starts it (mono home/garvaRia.exe) on the display the
// test run is wrapped in, over a driver state that the obviRoService stand-in writes for the devices named,
// in a HOME of its own. The manual it hands to the system shows in Mono's process trace.
public class ManualsTests
{
	static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));
	static readonly string HomeDirectory = Path.Combine(Root, "home");

	sealed class Run : IDisposable
	{
		readonly string home = Path.Combine(Path.GetTempPath(), "garvaRia-" + Guid.NewGuid().ToString("N"));
		readonly StringBuilder output = new StringBuilder();
		readonly Process process;

		public Run(string devices, string args = "")
		{
			Directory.CreateDirectory(home);
			Mono("obviRoService.exe", devices).WaitForExit();
			process = Mono("garvaRia.exe", args);
		}

		Process Mono(string exe, string args)
		{
			var info = new ProcessStartInfo("mono", $"\"{Path.Combine(HomeDirectory, exe)}\" {args}")
			{
				UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
			};
			info.EnvironmentVariables["HOME"] = home;
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			info.EnvironmentVariables["MONO_TRACE_LISTENER"] = "Console.Out";
			info.EnvironmentVariables["MONO_LOG_LEVEL"] = "debug";
			info.EnvironmentVariables["MONO_LOG_MASK"] = "io-layer-process";
			var p = new Process { StartInfo = info };
			p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			p.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			p.Start();
			p.BeginOutputReadLine();
			p.BeginErrorReadLine();
			return p;
		}

		static bool WaitFor(Func<bool> condition, int seconds = 20)
		{
			for (int i = 0; i < seconds * 10; i++, Thread.Sleep(100))
				if (condition()) return true;
			return false;
		}

		static string Tool(string name, string args)
		{
			var p = Process.Start(new ProcessStartInfo(name, args) { UseShellExecute = false, RedirectStandardOutput = true });
			string text = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return text;
		}

		public bool Exited(int seconds) => WaitFor(() => process.HasExited, seconds);

		public string Output { get { lock (output) return output.ToString(); } }

		/// <summary>Mono's trace of the file the program asked the system to open.</summary>
		public bool Opened(string manual) => WaitFor(() => Output.Contains($"Exec prog [{Path.Combine(HomeDirectory, "en-US", manual)}]"));

		/// <summary>A window or control of this display with that text (Mono names the X windows after it).</summary>
		public bool Shows(string text) => WaitFor(() => Tool("xwininfo", "-root -tree").Contains($"\"{text}\""));

		public void Click(string window, int x, int y)
		{
			string id = null;
			Assert.True(WaitFor(() => (id = Tool("xdotool", $"search --name \"^{window}$\"").Trim()).Length > 0), window);
			Tool("xdotool", $"mousemove --window {id.Split('\n')[0]} {x} {y} click 1");
		}

		public void Dispose()
		{
			if (!process.HasExited) process.Kill();
			process.WaitForExit();
			Directory.Delete(home, true);
		}
	}

	[Fact]
	public void StartShowsTheDevicesOfTheDriverState()
	{
		using var run = new Run("c62e c652");
		Assert.True(run.Shows("Wireless 3D Mouse manual"));
		run.Click("dravaNo Documentation", 80, 108);
		Assert.True(run.Shows("Flyout"));
	}

	[Fact]
	public void WithOneDeviceItsManualOpensAtOnce()
	{
		using var run = new Run("c652");
		Assert.True(run.Opened("UniversalReceiver.chm"), run.Output);
	}

	[Fact]
	public void ChoosingADeviceOpensItsManual()
	{
		using var run = new Run("c62e c652");
		Assert.True(run.Shows("Wireless 3D Mouse manual"));
		run.Click("dravaNo Documentation", 80, 108);
		run.Click("Flyout", 340, 100);
		Assert.True(run.Shows("Universal Receiver manual"));
		run.Click("dravaNo Documentation", 60, 222);
		Assert.True(run.Opened("UniversalReceiver.chm"), run.Output);
	}

	[Fact]
	public void ProductIdOpensThatDevicesManual()
	{
		using var run = new Run("c62e c652", "productid=c652");
		Assert.True(run.Shows("Universal Receiver manual"));
		run.Click("dravaNo Documentation", 60, 222);
		Assert.True(run.Opened("UniversalReceiver.chm"), run.Output);
	}

	[Fact]
	public void ShutdownWithoutARunningCopyEndsAtOnce()
	{
		using var run = new Run("c62e c652", "-shutdown");
		Assert.True(run.Exited(20));
		Assert.Contains("Got '-shutdown' arg, but there is no another instance running", run.Output);
	}

	// Mono's named mutexes are per process and the desktop stand-in has no other windows, so a second start
	// can't find the first here: the message it posts (Program.cs) is handed to the running panel directly.
	[Fact]
	public void RunningCopyTakesTheProductIdASecondStartPosts()
	{
		string data = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "garvaRia-" + Guid.NewGuid().ToString("N"))).FullName;
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", data);
		var driver = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(HomeDirectory, "obviRoService.exe")}\" c62e c652") { UseShellExecute = false });
		driver.WaitForExit();

		Assembly garvaRia = Assembly.LoadFrom(Path.Combine(HomeDirectory, "garvaRia.exe"));
		var panel = (Form)Activator.CreateInstance(garvaRia.GetType("BriteZa.Manuals.ManualsPanel"));
		object viewModel = garvaRia.GetType("BriteZa.Manuals.App").GetProperty("ViewModel", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		PropertyInfo product = viewModel.GetType().GetProperty("Product");
		Assert.Equal("c62e", product.GetValue(viewModel));

		var register = Assembly.LoadFrom(Path.Combine(HomeDirectory, "BriteZa.dll")).GetType("BriteZa.Win32.User32.NativeMethods").GetMethod("RegisterWindowMessage");
		int message = (int)register.Invoke(null, new object[] { "BriteZa.Manuals.ProductID" });
		object[] args = { Message.Create(panel.Handle, message, new IntPtr(0xc652), IntPtr.Zero) };
		typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel, args);

		Assert.Equal("c652", product.GetValue(viewModel));
	}
}
