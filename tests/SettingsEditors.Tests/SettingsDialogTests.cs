/*
 * Tests the settings dialogs by building each one against the shared App.ViewModel, showing it
 * without a modal loop, and changing its controls directly so that their change handlers write to
 * the user's Global.xml or DefaultApplication.xml. Most facts then open a second instance of the
 * same dialog to check that the value is read back from disk. Some facts put back values that
 * other runs rely on, such as mouse acceleration and the Windows key.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using BriteZa.SmartUi;
using Xunit;

// The settings dialogs the main panel opens (MainPanel.cs:550 AdvancedSettings_Click, :706 LCD
// settings, :717 touch center, :932 manuals). They are shown through Form_ExStyle.ShowModal's WPF
// frame, which Mono does not pump; here they are shown without it and driven through their own
// handlers, as a click on their controls runs them.
[Collection("telraNo")]
public class SettingsDialogTests
{
	/// <summary>
	/// Shows the form and pumps messages for 1.5 seconds so that its load handling runs before the
	/// test reads the controls. The caller disposes the form.
	/// </summary>
	static T Open<T>(Func<T> make) where T : Form
	{
		T dialog = make();
		dialog.Show();
		Env.Pump(1500);
		return dialog;
	}

	/// <summary>
	/// Controls are private fields, read by name through reflection; a wrong name throws
	/// MissingMemberException from Env.
	/// </summary>
	static CheckBox Box(object dialog, string name) => (CheckBox)Env.Get(dialog, name);

	[Fact]
	public void AdvancedSettingsOf3DMouseSwitchTheLEDs()
	{
		using (var dialog = Open(() => new AdvancedSettings(App.ViewModel)))
		{
			// The starting state depends on earlier runs, so the test flips whatever is there
			// instead of assuming a value.
			bool on = Box(dialog, "LEDsEnabled").Checked;
			Box(dialog, "LEDsEnabled").Checked = !on;
			// Global.xml stores booleans in lower case, hence the ToLower on bool's True or False.
			Assert.Equal((!on).ToString().ToLower(), Env.Text("Global.xml", "/Global/Settings/LEDsEnabled"));
			using (var again = Open(() => new AdvancedSettings(App.ViewModel)))
				Assert.Equal(!on, Box(again, "LEDsEnabled").Checked);
		}
	}

	[Fact]
	public void AdvancedSettingsGiveUpOnASettingsFileThatIsGone()
	{
		using (var dialog = Open(() => new AdvancedSettings(App.ViewModel)))
		{
			// the file the lookup found is removed before a change event reads it
			typeof(AdvancedSettings).GetField("appSettingsExtFile", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dialog, Path.Combine(Env.Root, "gone.xml"));
			// The handler runs on a pool thread, and the test only requires it to return within
			// five seconds when its file no longer exists.
			var read = Task.Run(() => Env.Call(dialog, "ReadAppSettingsExtFile"));
			Assert.True(read.Wait(5000));
		}
	}

	[Fact]
	public void SwapOfTheMiddleButtonTurnsOnOverAnUnswappedEntryAndOffAgain()
	{
		string device = DeviceHelper.ConvertPIDToDeviceID("c650");
		// A device node is added in memory to XMLDocs.UserGlobal with a button map that sends
		// HIDButton_2 to itself, which the Mouse reads as not swapped.
		XmlElement map = (XmlElement)XMLDocs.UserGlobal.AppendDeviceNode(device).AppendChild(XMLDocs.UserGlobal.CreateElement("ButtonMap"));
		map.InnerXml = "<Button><Input><ActionID>HIDButton_2</ActionID></Input><Output><ActionID>HIDButton_2</ActionID></Output></Button>";
		// The finally removes every Device node with this ID, so the added map does not carry over
		// into other tests that share the global document.
		try
		{
			var mouse = new Mouse();
			mouse.Read(device);
			Assert.False(mouse.SwapRight);
			mouse.SwapRight = true;
			// Turning the swap on and straight off again must leave no swapped entry behind, which
			// a freshly read Mouse then checks.
			mouse.SwapRight = false;
			var again = new Mouse();
			again.Read(device);
			Assert.False(again.SwapRight);
		}
		finally { foreach (XmlNode n in XMLDocs.UserGlobal.SelectNodes($"//Devices/Device[ID='{device}']")) n.ParentNode.RemoveChild(n); }
	}

	[Fact]
	public void MouseAdvancedSettingsSetTheSystemMouseAndTheWheelInertia()
	{
		using (var dialog = Open(() => new EuclidAdvancedSettings(App.ViewModel)))
		{
			// Expected checked on opening; the test sets it back to checked at the end so that
			// later runs start from the same state.
			Assert.Equal(CheckState.Checked, Box(dialog, "MouseAcceleration").CheckState);
			Box(dialog, "MouseAcceleration").Checked = false;
			Box(dialog, "EnableInertia").Checked = !Box(dialog, "EnableInertia").Checked;
			bool inertia = Box(dialog, "EnableInertia").Checked;
			// Inertia is looked up as MouseWheelInertia anywhere under a Settings element, in
			// lower case.
			Assert.Equal(inertia.ToString().ToLower(), Env.Text("Global.xml", "//Settings/MouseWheelInertia"));
			using (var again = Open(() => new EuclidAdvancedSettings(App.ViewModel)))
			{
				// A second dialog reads acceleration back as unchecked, so the setting was
				// persisted and not only held by the first dialog.
				Assert.Equal(CheckState.Unchecked, Box(again, "MouseAcceleration").CheckState);
				Assert.Equal(inertia, Box(again, "EnableInertia").Checked);
			}
			Box(dialog, "MouseAcceleration").Checked = true;
		}
	}

	[Fact]
	public void KeyboardAdvancedSettingsKeepTheWindowsKeyOff()
	{
		// its test box (FlatTextBox) paints with WPF colours, so the dialog is not shown
		using (var dialog = new KeyboardAdvancedSettings())
		{
			// Checking the box writes DisableWindowsKey under the selected device's Settings in
			// Global.xml.
			Box(dialog, "DisableWindowsKey").Checked = true;
			Assert.Equal("true", Env.Text("Global.xml", $"/Global/Devices/Device[ID='{App.ViewModel.Device}']/Settings/DisableWindowsKey"));
			using (var again = new KeyboardAdvancedSettings())
				Assert.True(Box(again, "DisableWindowsKey").Checked);
			Box(dialog, "DisableWindowsKey").Checked = false;
		}
		// After unchecking, no DisableWindowsKey element remains anywhere, so off is stored by
		// removing the element rather than by writing false.
		Assert.Null(Env.Text("Global.xml", "//Settings/DisableWindowsKey"));
	}

	[Fact]
	public void LcdSettingsStoreTheTextSizeThatDiffersFromTheDefault()
	{
		using (var dialog = Open(() => new LCDSettings(App.ViewModel)))
		{
			var large = (RadioButton)Env.Get(dialog, "Large");
			var small = (RadioButton)Env.Get(dialog, "Small");
			(large.Checked ? small : large).Checked = true;
			string size = large.Checked ? "Large" : "Small";
			// The chosen radio button's name is expected verbatim as TextSize for the current
			// device.
			Assert.Equal(size, Env.Text("Global.xml", $"//Devices/Device[ID='{App.ViewModel.Device}']/Settings/TextSize"));
			using (var again = Open(() => new LCDSettings(App.ViewModel)))
				Assert.True(((RadioButton)Env.Get(again, size)).Checked);
		}
	}

	[Fact]
	public void TouchCenterButtonKeepsTheActionPickedForIt()
	{
		using (var dialog = Open(() => new TouchCenterEditor(App.ViewModel)))
		{
			// ButtonData holds the touch center buttons. FlyoutActive is set by hand because the
			// click handler is invoked directly rather than through the control.
			var buttons = (UIButtonData[])Env.Get(dialog, "ButtonData");
			buttons[0].CommandButton.FlyoutActive = true;
			Env.Call(dialog, "FlyoutButton_Click", buttons[0].CommandButton, EventArgs.Empty);
			// Picks Macro_Hello from the action choice the handler opened; the macro comes from
			// the DefaultApplication.xml that Env writes.
			ButtonEditorTests.Pick(dialog, "Macro_Hello");
		}
		// Read after the dialog is disposed, so the assertions see what the pick saved.
		var user = Env.User("DefaultApplication.xml");
		// The control is stored with the ID TouchCenter_ plus the action ID, both in the device's
		// ControlBank and in ControlInfos, where it is linked to Macro_Hello.
		Assert.NotNull(user.SelectSingleNode($"//Devices/Device[ID='{App.ViewModel.Device}']/ControlBank/Control[ID='TouchCenter_Macro_Hello']"));
		Assert.Equal("Macro_Hello", user.SelectSingleNode("//ControlInfos/ControlInfo[ID='TouchCenter_Macro_Hello']/ActionID").InnerText);
	}

	[Fact]
	public void ManualsOpenTheManualOfTheOnlyDevice()
	{
		using (var dialog = new BriteZa.Manuals.ManualsPanel())
		{
			dialog.Show();
			Env.Pump(500);
			// with one device the manual is opened at once and the panel closes
			Assert.Equal(Path.Combine(Env.Home, "en-US", "WirelessMouse.chm"), Env.Get(dialog, "localDeviceManual"));
			// Cancel is the result the panel is left with once it has opened the manual itself.
			Assert.Equal(DialogResult.Cancel, dialog.DialogResult);
		}
	}
}
