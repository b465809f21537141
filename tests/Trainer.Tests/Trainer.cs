/*
 * Sets up Form1 so tests can drive it. The constructor sets the working folder and the device
 * environment, clears the Progress registry value and optionally seeds it, then starts a 50 ms
 * timer that answers modal dialogs before Form1 is built and shown. Tests read private fields and
 * fire handlers by reflection, feed device lines through Device, and pump messages so the form
 * reacts. Dispose presets the answers for the closing dialogs, then removes the registry key and
 * the input file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using _3DDemo;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts Form1 with the device stand-in reading a fresh input file, in home/ (where the media
/// files are), answers every dialog it opens and records the dialogs' types.
/// </summary>
public sealed class Trainer : IDisposable
{
	public const string Key = @"Software\dravaNo\lanvaVel";
	public readonly Form1 Form;
	public readonly List<string> Dialogs = new List<string>();
	public readonly Dictionary<string, DialogResult> Answers = new Dictionary<string, DialogResult>();
	readonly string input = Path.GetTempFileName();
	readonly System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer { Interval = 50 };

	public Trainer(bool show3Dx4 = false, string machineProgress = null, string userProgress = null, string deviceType = "SpaceMouse")
	{
		Environment.CurrentDirectory = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../home"));
		Environment.SetEnvironmentVariable("OBVIRO_DEVICE", input);
		Environment.SetEnvironmentVariable("OBVIRO_DEVICE_TYPE", deviceType);
		// Passing false means a missing key raises no error, so every trainer starts without
		// Progress left over from an earlier one.
		Registry.CurrentUser.DeleteSubKeyTree(Key, false);
		Registry.LocalMachine.DeleteSubKeyTree(Key, false);
		if (machineProgress != null)
			Registry.LocalMachine.CreateSubKey(Key).SetValue("Progress", machineProgress);
		if (userProgress != null)
			Registry.CurrentUser.CreateSubKey(Key).SetValue("Progress", userProgress);
		answerer.Tick += delegate
		{
			// ToList takes a snapshot because setting DialogResult closes the dialog and changes
			// OpenForms. Timer ticks still fire while a dialog's own modal loop runs.
			foreach (Form d in Application.OpenForms.Cast<Form>().Where(f => f != Form && f.Visible && f.Modal).ToList())
			{
				string name = d.GetType().Name;
				Dialogs.Add(name);
				// A dialog with no entry in Answers gets its accept button's result, as if the
				// user pressed Enter.
				d.DialogResult = Answers.ContainsKey(name) ? Answers[name] : ((Button)d.AcceptButton).DialogResult;
			}
		};
		// The timer starts before Form1 exists, so dialogs opened while the form is built or shown
		// are answered too.
		answerer.Start();
		Form = new Form1(show3Dx4);
		Form.Show();
		Pump(300);
	}

	public static void Pump(int ms)
	{
		// With 300 ms this runs DoEvents about 30 times, once per 10 ms sleep.
		for (DateTime end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; Thread.Sleep(10))
			Application.DoEvents();
	}

	public T Get<T>(string field) => (T)typeof(Form1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);

	public void Call(string method, object sender = null) =>
		typeof(Form1).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { sender, EventArgs.Empty });

	public void Click(string control)
	{
		object c = Get<object>(control);
		// Any control that is not a MenuItem is cast to Button.
		if (c is MenuItem m) m.PerformClick(); else ((Button)c).PerformClick();
		Pump(200);
	}

	public void Tab(int index)
	{
		Get<TabControl>("tabControl1").SelectedIndex = index;
		Pump(200);
	}

	/// <summary>Lines for the device stand-in: "motion X Y Z A B C", "button", "zero".</summary>
	public void Device(int ms, params string[] lines)
	{
		File.AppendAllLines(input, lines);
		Pump(ms);
	}

	/// <summary>
	/// Null when the key or the value is absent.
	/// </summary>
	public string Progress(RegistryKey root) => root.OpenSubKey(Key)?.GetValue("Progress")?.ToString();

	public void Dispose()
	{
		if (!Form.IsDisposed)
		{
			// Set before Close so the closing dialogs get these replies rather than their accept
			// buttons' results.
			Answers["Form3Dx5"] = Answers["Form3Dx5a"] = Answers["Form3Dx6"] = DialogResult.Yes;
			Answers["EvalEnd"] = Answers["EvalComplete"] = DialogResult.No;
			Form.Close();
			Form.Dispose();
		}
		answerer.Dispose();
		Registry.CurrentUser.DeleteSubKeyTree(Key, false);
		Registry.LocalMachine.DeleteSubKeyTree(Key, false);
		File.Delete(input);
	}
}
