using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BriteZa.SmartUi;
using Microsoft.Win32;
using Xunit;

// The settings program as Program.Main sets it up (012 SmartUi/Program.cs:269-313): the seeded Home
// Directory, per-user folders of this process (XDG homes), the state the driver stand-in writes for a
// wireless 3D mouse with 80% battery, a universal receiver with a firmware update, a 2D mouse and
// a 3D mouse with a display from the installed data, the string
// table and the view model.
public sealed class Env
{
	const string Key = @"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\";
	public static readonly string Home = Registry.GetValue(Key + "obviRoWare", "Home Directory", "").ToString();
	public static readonly string Root = Path.Combine(Path.GetTempPath(), "SettingsProgram" + Guid.NewGuid().ToString("N"));
	public static readonly string UserCfg = Path.Combine(Root, "config", "dravaNo", "obviRoWare", "Cfg");
	public static readonly string Record = Path.Combine(Root, "started");

	public Env()
	{
		Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
		Process.Start(new ProcessStartInfo("mono", $"\"{Home}obviRoService.exe\" c62e,battery=80 c652,firmware-update c650 c633 update=10.9.0") { UseShellExecute = false }).WaitForExit();
		EmbeddedResources.ResourceDirectory = Path.Combine(Home, @"Cfg\");
		EmbeddedResources.Culture = XMLDocs.SelectSingleGlobalNode("//Settings/Culture")?.InnerText;
		App.ViewModel = new ViewModel();
	}

	// A program that only records how it was started.
	public static void Script(string path)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, $"#!/bin/sh\necho \"$0 $*\" >> \"{Record}\"\n");
		Process.Start("chmod", $"+x \"{path}\"").WaitForExit();
	}

	public static string Started(string program)
	{
		for (int i = 0; i < 100 && !(File.Exists(Record) && File.ReadAllText(Record).Contains(program)); i++) Pump(100);
		return File.ReadAllLines(Record).LastOrDefault(line => line.Contains(program));
	}

	// Runs a private member of the program's own code, as the click on its control does.
	public static object Call(object target, string method, params object[] args) =>
		target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
			.Invoke(target, args);

	public static T Field<T>(object target, string name) =>
		(T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

	public static void Pump(int ms)
	{
		var watch = Stopwatch.StartNew();
		while (watch.ElapsedMilliseconds < ms) { Application.DoEvents(); Thread.Sleep(10); }
	}

	// Answers the next window that opens modally, from inside its loop, as the user would.
	public static void Answer(Func<Form, bool> match, Action<Form> answer)
	{
		var timer = new System.Windows.Forms.Timer { Interval = 100 };
		timer.Tick += (s, e) =>
		{
			Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
			if (form == null) return;
			timer.Dispose();
			answer(form);
		};
		timer.Start();
	}

	// Mono's file dialog: the file name is typed and Open/Save pressed.
	public static void AnswerFileDialog(string fileName) => Answer(f => f.GetType().Name == "DialogForm", dialog =>
	{
		dialog.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && !c.Text.Contains("*")).Text = fileName;
		dialog.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
	});
}

[CollectionDefinition("telraNo")]
public class EnvCollection : ICollectionFixture<Env> { }
