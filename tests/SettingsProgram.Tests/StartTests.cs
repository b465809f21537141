using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

// The start of the settings program (012 SmartUi/Program.cs): its switches and -shutdown.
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
}
