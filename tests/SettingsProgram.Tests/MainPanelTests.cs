/*
 * Tests the main panel against the device state the Env fixture sets up: four devices, one at 80%
 * battery and a receiver with a firmware update offered. Each fact builds a fresh panel through
 * Panel for the product it needs, calls the panel's private handlers through Env.Call, and checks
 * controls, files under Env.UserCfg, an exported archive, or command lines recorded by shell
 * scripts. Answers to modal dialogs are queued with Env.Answer before the handler that opens them,
 * because that handler does not return until the dialog closes.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriteZa.SmartUi;
using Xunit;

// The main panel's jobs (012 SmartUi/MainPanel.cs) over the driver stand-in's state, through the
// handlers its controls call. Dialogs shown with ShowDialog are answered from inside their loop; those
// shown with Form_ExStyle.ShowModal (WPF's Dispatcher.PushFrame, which Mono does not pump) are not opened.
[Collection("telraNo")]
public class MainPanelTests
{
	static MainPanel Panel(string product = "c62e")
	{
		// The product is set before the panel is built so that the panel loads that device's data;
		// 300 ms of pumping lets its first layout and handlers run.
		App.ViewModel.Product = product;
		var panel = new MainPanel();
		panel.Show();
		Env.Pump(300);
		return panel;
	}

	/// <summary>
	/// Reads a user file as raw text so assertions can match exact serialized elements.
	/// </summary>
	static string UserFile(string name) => File.ReadAllText(Path.Combine(Env.UserCfg, name));

	[Fact]
	public void PanelShowsTheDriversDeviceAndSwitchesToAnother()
	{
		using (MainPanel panel = Panel())
		{
			var battery = Env.Field<PictureBox>(panel, "BatteryStatus");
			var switchDevice = Env.Field<FlyoutButton>(panel, "SwitchDevice");
			Assert.True(battery.Visible);
			// The battery level is shown only as tooltip text, formatted as a percentage.
			Assert.Equal("80%", Env.Field<ToolTip>(panel, "toolTip").GetToolTip(battery));
			Assert.True(switchDevice.Visible);
			Assert.Equal("Wireless 3D Mouse", switchDevice.OwnerDrawText);
			Assert.NotNull(Env.Field<PictureBoxEx>(panel, "CurrentDevicePicture").BackgroundImage);

			// Clicking the device picture opens the device flyout; the sender passed is the
			// SwitchDevice button.
			Env.Call(panel, "CurrentDevicePicture_Click", switchDevice, EventArgs.Empty);
			var flyout = Env.Field<DeviceFlyoutForm>(panel, "deviceSelectionFlyout");
			Assert.True(flyout.Visible);
			// The flyout keeps one DeviceNode per device, and Single also checks that the receiver
			// is listed exactly once.
			DeviceNode receiver = Env.Field<System.Collections.Generic.List<DeviceNode>>(flyout, "devices").Single(d => d.PID == "c652");
			Env.Call(receiver, "OnClick", EventArgs.Empty);

			Assert.False(flyout.Visible);
			Assert.Equal("c652", App.ViewModel.Product);
			Assert.Equal("Universal Receiver", switchDevice.OwnerDrawText);
			// For the receiver, AddDevice is shown while the speed slider and the battery are
			// hidden, and the update icon shows the update offered for it.
			Assert.True(Env.Field<FlatButton>(panel, "AddDevice").Visible);
			Assert.False(Env.Field<SpeedSliderControl>(panel, "OverallScale").Visible);
			Assert.False(battery.Visible);
			Assert.True(Env.Field<PictureBox>(panel, "UpdateAvailableIcon").Visible);

			// The installed 2D mouse opens its advanced settings, the 3D mouse with a display its LCD settings.
			foreach (var (product, button) in new[] { ("c650", "AdvancedSettings"), ("c633", "LCDSettings") })
			{
				// The flyout is reopened on each round, because picking a device closes it.
				Env.Call(panel, "CurrentDevicePicture_Click", switchDevice, EventArgs.Empty);
				Env.Call(Env.Field<System.Collections.Generic.List<DeviceNode>>(flyout, "devices").Single(d => d.PID == product), "OnClick", EventArgs.Empty);
				Assert.Equal(product, App.ViewModel.Product);
				Assert.True(Env.Field<FlatButton>(panel, button).Visible && Env.Field<FlatButton>(panel, button).Enabled);
			}
		}
	}

	[Fact]
	public void SpeedIsSavedToTheUsersProfileAndAsDefault()
	{
		// The machine-wide profile in the common application data folder, which SaveAsDefault
		// writes. It is deleted afterwards so it cannot affect other facts.
		string machineCfg = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "dravaNo", "obviRoWare", "Cfg", "DefaultApplication.xml");
		using (MainPanel panel = Panel())
		{
			var slider = Env.Field<SpeedSliderControl>(panel, "OverallScale");
			slider.Value = 5;
			// The handler is called explicitly after setting Value, so the save runs whether or
			// not the control raises its own event.
			Env.Call(panel, "SpeedSlider_ValueChanged", slider, EventArgs.Empty);

			// The profile stores the slider position converted by SliderData.PositionToValue,
			// written with two decimals in the invariant culture, so a locale with a decimal comma
			// does not change the expected text.
			string scale = SliderData.PositionToValue(5).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
			Assert.Contains($"<OverallScale>{scale}</OverallScale>", UserFile("DefaultApplication.xml"));

			try
			{
				Env.Call(panel, "SaveAsDefault_Click", null, EventArgs.Empty);
				Assert.Contains($"<OverallScale>{scale}</OverallScale>", File.ReadAllText(machineCfg));
			}
			finally
			{
				File.Delete(machineCfg);
			}
		}
	}

	[Fact]
	public void ExportedSettingsAreImportedBack()
	{
		string archive = Path.Combine(Env.Root, "settings.3dxz");
		using (MainPanel panel = Panel())
		{
			var slider = Env.Field<SpeedSliderControl>(panel, "OverallScale");
			slider.Value = -3;
			Env.Call(panel, "SpeedSlider_ValueChanged", slider, EventArgs.Empty);
			string exported = UserFile("DefaultApplication.xml");

			// Both answers are registered before the call because the export handler blocks inside
			// each dialog's loop. Each timer waits until its own kind of window is visible.
			Env.Answer(f => f is SettingsFileSelectionPanel, f => Env.Call(f, "ContinueButton_Click", null, EventArgs.Empty));
			Env.AnswerFileDialog(archive);
			Env.Call(panel, "SettingsFlyoutForm_SettingSelected", panel, new SettingSelectedEventArgs("Export"));
			using (ZipArchive zip = ZipFile.OpenRead(archive))
			{
				Assert.Contains("DefaultApplication.xml", zip.Entries.Select(e => e.Name));
				// version.in records the core version, the same 10.8.0 that the About test reads.
				Assert.Contains("obviRoWinCore: 10.8.0", new StreamReader(zip.GetEntry("version.in").Open()).ReadToEnd());
			}

			// Deleting the file first makes the equality check prove that the import restored it
			// from the archive.
			File.Delete(Path.Combine(Env.UserCfg, "DefaultApplication.xml"));
			Env.AnswerFileDialog(archive);
			Env.Answer(f => f is SettingsFileSelectionPanel, f => Env.Call(f, "ContinueButton_Click", null, EventArgs.Empty));
			Env.Call(panel, "SettingsFlyoutForm_SettingSelected", panel, new SettingSelectedEventArgs("Import"));
			// The imported file must match the exported text character for character.
			Assert.Equal(exported, UserFile("DefaultApplication.xml"));
		}
	}

	[Fact]
	public void ResetDeletesTheUsersSettingsOnlyWhenConfirmed()
	{
		using (MainPanel panel = Panel())
		{
			var slider = Env.Field<SpeedSliderControl>(panel, "OverallScale");
			slider.Value = 2;
			Env.Call(panel, "SpeedSlider_ValueChanged", slider, EventArgs.Empty);

			// Cancel is set from inside the warning's loop, so Reset must leave the user's file in
			// place.
			Env.Answer(f => f is WarningPanel, f => f.DialogResult = DialogResult.Cancel);
			Env.Call(panel, "SettingsFlyoutForm_SettingSelected", panel, new SettingSelectedEventArgs("Reset"));
			Assert.True(File.Exists(Path.Combine(Env.UserCfg, "DefaultApplication.xml")));

			// the close button in the corner cancels too
			Env.Answer(f => f is WarningPanel, f => Env.Call(Env.Field<NoSelectButton>(f, "CloseButton"), "OnClick", EventArgs.Empty));
			// The close button's OnClick is invoked on the button itself, as a mouse click would.
			Env.Call(panel, "SettingsFlyoutForm_SettingSelected", panel, new SettingSelectedEventArgs("Reset"));
			Assert.True(File.Exists(Path.Combine(Env.UserCfg, "DefaultApplication.xml")));

			Env.Answer(f => f is WarningPanel, f => f.DialogResult = DialogResult.OK);
			Env.Call(panel, "SettingsFlyoutForm_SettingSelected", panel, new SettingSelectedEventArgs("Reset"));
			// Once confirmed, every file in the user Cfg folder is removed, not only the profile
			// that was changed.
			Assert.Empty(Directory.GetFiles(Env.UserCfg));
		}
	}

	[Fact]
	public void AboutShowsVersionsDevicesAndTheOfferedUpdate()
	{
		// The panel's About entry shows this box with ShowModal; it is read here unshown.
		using (var about = new AboutBox())
		{
			// The box has its labels filled once constructed, so it can be read without being
			// shown.
			Assert.Equal("10.8.0", Env.Field<Control>(about, "_obviRoWareVer").Text);
			Assert.Equal("An update is available:", Env.Field<Control>(about, "UpdateStatusLabel").Text);
			Assert.Equal("10.9.0", Env.Field<Control>(about, "UpdateLink").Text);
			// Device names appear as labels in the order the devices are listed; empty labels are
			// ignored.
			Assert.Equal(new[] { "Wireless 3D Mouse", "Universal Receiver", "Wireless 2D Mouse", "3D Mouse with Display" },
				Env.Field<Control>(about, "DevicePanel").Controls.OfType<Label>().Select(l => l.Text).Where(t => t != ""));

			// Only checking the box is expected to write AutoCheckForUpdates to Global.xml.
			Env.Field<CheckBox>(about, "UpdateCheckBox").Checked = true;
			Assert.Contains("<AutoCheckForUpdates>true</AutoCheckForUpdates>", UserFile("Global.xml"));
		}
	}

	[Fact]
	public void PairingAndFirmwareUpdateStartTheirProgramsWithDeviceAndLanguage()
	{
		// Recording stand-ins in place of dorbeTo and obviRoDFU.exe in the Home Directory.
		PropertyInfo home = typeof(App).GetProperty("HomeDirectory", BindingFlags.Static | BindingFlags.NonPublic);
		// HomeDirectory is changed through its backing field, found by name.
		FieldInfo homeField = typeof(App).GetField("<HomeDirectory>k__BackingField", BindingFlags.Static | BindingFlags.NonPublic);
		// The installed value is kept so that the finally can put it back for the other facts.
		string installed = (string)home.GetValue(null);
		string stand = Path.Combine(Env.Root, "home");
		Env.Script(Path.Combine(stand, "dorbeTo"));
		Env.Script(Path.Combine(stand, "obviRoDFU.exe"));
		// A trailing slash is added because program names are appended to the directory directly,
		// as Env does with Home.
		homeField.SetValue(null, stand + "/");
		try
		{
			using (MainPanel panel = Panel("c652"))
			{
				Env.Call(panel, "AddDevice_Click", null, EventArgs.Empty);
				// The panel is expected to disable itself while the pairing program runs; the pump
				// gives time for the program's exit to be noticed before Enabled is checked again.
				Assert.False(panel.Enabled);
				// The script records its path and arguments, so the line ends with the program,
				// the product ID, adddevice and the two-letter language.
				Assert.EndsWith("dorbeTo c652 adddevice en", Env.Started("dorbeTo"));
				Env.Pump(500);
				Assert.True(panel.Enabled);

				Env.Call(panel, "AdvancedSettings_Click", null, EventArgs.Empty);
				// Waits for a line with exactly these arguments, because the earlier adddevice
				// line also contains dorbeTo.
				Assert.EndsWith("dorbeTo c652 en", Env.Started("dorbeTo c652 en"));
				Env.Pump(500);

				Env.Call(panel, "UpdateAvailable_Click", null, EventArgs.Empty);
				// The firmware updater gets the product as -pid and the full culture name, unlike
				// the two-letter language passed to the pairing program.
				Assert.EndsWith("obviRoDFU.exe -pid c652 -culture en-US", Env.Started("obviRoDFU"));
			}
		}
		finally
		{
			// Restores the installed Home Directory even when an assertion fails.
			homeField.SetValue(null, installed);
		}
	}
}
