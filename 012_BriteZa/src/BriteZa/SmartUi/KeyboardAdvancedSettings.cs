/*
 * Runs the keyboard advanced-settings dialog for the device that is current when it opens. The
 * constructor lays out the controls and binds four media-key buttons to ButtonData. It loads the
 * repeat sliders from SystemInformation and the check boxes from the global XML settings, then
 * subscribes to system and document change events, which Dispose detaches. Check box changes go
 * through SetUserGlobalSettingValue, which stores only values that differ from the inherited or
 * default value. Slider changes go straight to SystemParametersInfo. RestoreDefaults resets both
 * the system repeat values and the stored key settings.
 */
namespace BriteZa.SmartUi
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml;

	using Microsoft.Win32;
	using Res = Resource;
	using static BriteZa.SmartUi.ExtensionMethods;
	using BriteZa.Win32;


	/// <summary>
	/// Advanced keyboard settings dialog. Media key assignments go through ButtonData, the
	/// disable/print-screen options are stored under the device in the user global document, and
	/// the repeat sliders write straight to the system settings.
	/// </summary>
	internal class KeyboardAdvancedSettings : DeviceButtonEditor
	{
		/// <summary>
		/// Device ID captured once in the constructor. Every settings query, every ButtonData entry
		/// and the device-change check use it, so the dialog never switches to another device while
		/// open.
		/// </summary>
		private readonly string device;
		/// <summary>
		/// True while the form's KeyDown handler is attached. Mouse down, deactivation and Return
		/// all clear it through ChangeKeyboardInputMode.
		/// </summary>
		private bool keyboardInput;
		private System.ComponentModel.IContainer components;

		public KeyboardAdvancedSettings()
		{
			BackgroundImage = Res.KeyboardAdvancedSettingsBack;
			ClientSize = new Size(682, 516);
			InitializeComponent();
			// Set before LoadFlyout, which passes this value to FillFlyoutForm.
			Configuration = ConfigurationType.Global;

			device = App.ViewModel.Device;

			ButtonData = new[]
			{
				new UIButtonData { Modified = false, DeviceID = device, V3DKID = "V3DX_VOLUME_MUTE",        NameLabel = MuteSpeakersKeyLabel, CommandButton =  MuteSpeakersKey },
				new UIButtonData { Modified = false, DeviceID = device, V3DKID = "V3DX_VOLUME_DOWN",        NameLabel = VolumeDownKeyLabel,   CommandButton =  VolumeDownKey   },
				new UIButtonData { Modified = false, DeviceID = device, V3DKID = "V3DX_VOLUME_UP",          NameLabel = VolumeUpKeyLabel,     CommandButton =  VolumeUpKey     },
				new UIButtonData { Modified = false, DeviceID = device, V3DKID = "V3DX_MICROPHONE_MUTE",    NameLabel = MuteMicKeyLabel,      CommandButton =  MuteMicKey      }
			};

			for (int i = 0; i < ButtonData.Length; i++)
			{
				// Button IDs are resolved from DeviceID and V3DKID after the array is built. Keep
				// the array order matching the Tag indices.
				ButtonData[i].ButtonID = DeviceHelper.GetDeviceButtonID(ButtonData[i].DeviceID, ButtonData[i].V3DKID);
				// Tag holds the index into ButtonData, so a shared click handler can find the
				// entry for the pressed button.
				ButtonData[i].CommandButton.Tag = i;
			}

			// Needed for dragging the window around
			MuteSpeakersKeyLabel.MouseDown += BaseEditor_MouseDown;
			VolumeDownKeyLabel.MouseDown += BaseEditor_MouseDown;
			VolumeUpKeyLabel.MouseDown += BaseEditor_MouseDown;
			MuteMicKeyLabel.MouseDown += BaseEditor_MouseDown;

			// Layout stays suspended while the texts and slider values below are set, and is
			// resumed once at the end.
			SuspendLayout();

			// Any Visible binding is removed first; otherwise the binding could override the
			// forced Visible = true below.
			var visiBinding = DefaultsButton.DataBindings["Visible"];
			if (visiBinding != null)
				DefaultsButton.DataBindings.Remove(visiBinding);

			DefaultsButton.Visible = true;

			// The designer texts set in InitializeComponent are replaced here with localized
			// strings from EmbeddedResources.
			WindowName.Text = EmbeddedResources.GetString("AdvancedSettings");
			DeviceName.Text = DeviceHelper.GetProductName(App.ViewModel.Product);
			MediaKeysLabel.Text = EmbeddedResources.GetString("MediaKeys");
			DisabledKeysLabel.Text = EmbeddedResources.GetString("DisabledKeys");
			CapsLockKeyLabel.Text = EmbeddedResources.GetString("CapsLockKey");
			WindowsKeyLabel.Text = EmbeddedResources.GetString("WindowsKey");
			InsertKeyLabel.Text = EmbeddedResources.GetString("InsertKey");
			SpeedLabel.Text = EmbeddedResources.GetString("Speed");
			RepeatDelayLabel.Text = EmbeddedResources.GetString("RepeatDelay");
			RepeatRateLabel.Text = EmbeddedResources.GetString("RepeatRate");
			TestRepeatRateText.Text = EmbeddedResources.GetString("ClickHereToTestRepeatRate");

			// Setting Value raises ValueChanged, which writes the same value back through
			// SystemParametersInfo.
			RepeatDelaySlider.Value = SystemInformation.KeyboardDelay;
			RepeatRateSlider.Value = SystemInformation.KeyboardSpeed;

			ExtrasLabel.Text = EmbeddedResources.GetString("Extras");
			UsePrintKeyLabel.Text= EmbeddedResources.GetString("UsePrintKeyForSnipping");

			ResumeLayout(false);
			PerformLayout();

			// Both handlers are detached in Dispose. The events outlive this form, so the handlers
			// must be removed there.
			SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
			XMLDocs.UserGlobalChanged += XMLDocs_UserGlobalChanged;
			ReadKeyValues();
			LoadFlyout();
			UpdateViewFromProfileAsync();
		}

		/// <summary>
		/// Calls the base reset, then sets the system keyboard delay and speed, then removes the
		/// four stored key settings for the device and its base ID and saves the documents.
		/// </summary>
		protected override void RestoreDefaults()
		{
			base.RestoreDefaults();

			// 1 and 31 are the same values the designer gives the delay and rate sliders.
			NativeMethods.SystemParametersInfo(SPI.SetKeyboardDelay, 1, IntPtr.Zero, SPIF.UpdateINIFile | SPIF.SendChange);
			NativeMethods.SystemParametersInfo(SPI.SetKeyboardSpeed, 31, IntPtr.Zero, SPIF.UpdateINIFile | SPIF.SendChange);

			// Matches the four key settings on both the device and its base device ID, so
			// restoring defaults also clears values the device would inherit.
			var query = $"/Global/Devices/Device[ID='{device}' or ID='{DeviceHelper.GetBaseDeviceID(device)}']/Settings/*[self::DisableCapsLockKey or self::DisableWindowsKey or self::DisableInsertKey or self::CapturePrintScreenKey]";

			bool saveBoth = false;
			using (var settingNodes = XMLDocs.UserGlobal.SelectNodes(query))
			{
				if (settingNodes != null)
				{
					// Walking from the last match to the first keeps the indices still to be
					// visited valid, even if the list shrinks as nodes are pruned.
					for (int i = settingNodes.Count - 1; i >= 0; i--)
						settingNodes[i].Prune();
					// UserButtonsDoc and UserGlobal may be the same document. The second save
					// happens only when they differ and nodes were pruned.
					saveBoth = !ReferenceEquals(UserButtonsDoc, XMLDocs.UserGlobal);
				}
				// UserButtonsDoc is saved even when no setting matched.
				UserButtonsDoc.Save();
				if (saveBoth)
					XMLDocs.UserGlobal.Save();
			}
		}

		protected override void OnDeviceChanged(DeviceChangedEventArgs eventArgs)
		{
			// A device change for a different product closes the dialog, because every setting
			// here is keyed to the device captured at construction.
			if (DeviceHelper.ConvertDeviceIDToPID(device) != eventArgs.ProductId)
			{
				Close(DialogResult.OK);
				return;
			}
			base.OnDeviceChanged(eventArgs);
		}

		protected override void BaseEditor_MouseDown(object sender, MouseEventArgs e)
		{
			// Any click that starts a drag first leaves keyboard input mode.
			if (keyboardInput)
				ChangeKeyboardInputMode(false);
			base.BaseEditor_MouseDown(sender, e);
		}

		protected override void Dispose(bool disposing)
		{
			// The event handlers are detached only on the disposing path, that is from Dispose()
			// and not from finalization.
			if (disposing)
			{
				SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
				XMLDocs.UserGlobalChanged -= XMLDocs_UserGlobalChanged;
				components?.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Fills the command flyout for the global configuration set in the constructor, with the
		/// name "Default".
		/// </summary>
		private void LoadFlyout() => CommandsFlyout.FillFlyoutForm(Configuration, "Default");

		/// <summary>
		/// Switching away from the form ends keyboard input mode, the same way a mouse down does.
		/// </summary>
		private void KeyboardAdvancedSettings_Deactivate(object sender, EventArgs e)
		{
			if (keyboardInput)
				ChangeKeyboardInputMode(false);
		}

		/// <summary>
		/// Return is neither a digit, a keypad digit nor Backspace, so it is the only key that
		/// passes all four tests. It is therefore the one key that leaves keyboard input mode;
		/// every other key is ignored here.
		/// </summary>
		private void ScoutAdvancedSettings_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if ((e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9)
				&& (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9)
				&& (e.KeyCode != Keys.Back)
				&& (e.KeyCode == Keys.Return))
			{
				ChangeKeyboardInputMode(false);
			}

		}

		/// <summary>
		/// Clicking the text label toggles the box. That raises CheckedChanged, which stores the
		/// new value.
		/// </summary>
		private void DisableCapsLockKeyLabel_Click(object sender, EventArgs e) => DisableCapsLockKey.Checked = !DisableCapsLockKey.Checked;

		private void DisableCapsLockKey_CheckedChanged(object sender, EventArgs e)
		{
			string value = DisableCapsLockKey.Checked.ToXmlString();
			// The query includes the inherited device, so the comparison is made against the
			// effective value, whether the device's own or inherited.
			var setting = MakeSettingQueryString(nameof(DisableCapsLockKey));
			// ReadKeyValues sets Checked programmatically, which raises this event. Returning when
			// the stored value already matches avoids rewriting and resaving the document. A
			// missing node counts as "false".
			if (value == (XMLDocs.SelectSingleGlobalNode(setting)?.InnerText ?? "false"))
				return;
			SetUserGlobalSettingValue(nameof(DisableCapsLockKey), value, "false");
		}

		/// <summary>
		/// The Windows key, Print Screen and Insert pairs below follow the Caps Lock pattern: the
		/// label toggles the box, and CheckedChanged compares the value and stores it only if it
		/// changed.
		/// </summary>
		private void DisableWindowsKeyLabel_Click(object sender, EventArgs e) => DisableWindowsKey.Checked = !DisableWindowsKey.Checked;

		private void DisableWindowsKey_CheckedChanged(object sender, EventArgs e)
		{
			string value = DisableWindowsKey.Checked.ToXmlString();
			var setting = MakeSettingQueryString(nameof(DisableWindowsKey));
			if (value == (XMLDocs.SelectSingleGlobalNode(setting)?.InnerText ?? "false"))
				return;
			SetUserGlobalSettingValue(nameof(DisableWindowsKey), value, "false");
		}

		private void UsePrintKeyLabel_Click(object sender, EventArgs e) => CapturePrintScreenKey.Checked = !CapturePrintScreenKey.Checked;

		private void CapturePrintScreenKey_CheckedChanged(object sender, EventArgs e)
		{
			string value = CapturePrintScreenKey.Checked.ToXmlString();
			var setting = MakeSettingQueryString(nameof(CapturePrintScreenKey));
			if (value == (XMLDocs.SelectSingleGlobalNode(setting)?.InnerText ?? "false"))
				return;
			SetUserGlobalSettingValue(nameof(CapturePrintScreenKey), value, "false");
		}

		private void DisableInsertKeyLabel_Click(object sender, EventArgs e) => DisableInsertKey.Checked = !DisableInsertKey.Checked;

		private void DisableInsertKey_CheckedChanged(object sender, EventArgs e)
		{
			string value = DisableInsertKey.Checked.ToXmlString();
			var setting = MakeSettingQueryString(nameof(DisableInsertKey));
			if (value == (XMLDocs.SelectSingleGlobalNode(setting)?.InnerText ?? "false"))
				return;
			SetUserGlobalSettingValue(nameof(DisableInsertKey), value, "false");
		}

		private void TestRepeatRateText_MouseEnter(object sender, EventArgs e) => TestRepeatRateText.ForeColor = Color.Black;

		private void TestRepeatRateText_MouseLeave(object sender, EventArgs e)
		{
			TestRepeatRateText.Enabled = false;
			TestRepeatRateText.ForeColor = Color.LightGray;
			TestRepeatRateText.Enabled = true;
		}

		private void TestRepeatRateText_Leave(object sender, EventArgs e)
		{
			TestRepeatRateText.Text = EmbeddedResources.GetString("ClickHereToTestRepeatRate");
			TestRepeatRateText.ForeColor = Color.LightGray;
		}

		/// <summary>
		/// Clears the prompt so keys held down in the box show only the repeated characters. Leave
		/// restores the prompt.
		/// </summary>
		private void TestRepeatRateText_Click(object sender, EventArgs e) => TestRepeatRateText.Text = string.Empty;

		/// <summary>
		/// Both sliders pass their values straight to SystemParametersInfo with UpdateINIFile and
		/// SendChange, so the change is written to the user profile and broadcast. The slider
		/// ranges, 0 to 3 for delay and 0 to 31 for rate, match what these two settings accept.
		/// </summary>
		private void RepeatDelaySlider_SliderValueChanged(object sender, EventArgs e) => NativeMethods.SystemParametersInfo(SPI.SetKeyboardDelay, RepeatDelaySlider.Value, IntPtr.Zero, SPIF.UpdateINIFile | SPIF.SendChange);

		private void RepeatRateSlider_SliderValueChanged(object sender, EventArgs e) => NativeMethods.SystemParametersInfo(SPI.SetKeyboardSpeed, RepeatRateSlider.Value, IntPtr.Zero, SPIF.UpdateINIFile | SPIF.SendChange);

		/// <summary>
		/// Tracks whether the form's KeyDown handler is attached, so it is added once and removed
		/// on mouse down or deactivation.
		/// </summary>
		private void ChangeKeyboardInputMode(bool enableInput)
		{

			keyboardInput = enableInput;
			if (enableInput)
			{
				KeyDown += ScoutAdvancedSettings_KeyDown;
				// Clearing the active control lets key presses reach the form's KeyDown handler
				// rather than a focused child.
				ActiveControl = null;
			}
			else
				KeyDown -= ScoutAdvancedSettings_KeyDown;
		}

		/// <summary>
		/// Reloads the four check boxes whenever the user global document reports a change made
		/// elsewhere.
		/// </summary>
		private void XMLDocs_UserGlobalChanged(object sender, EventArgs e)
		{
			ReadKeyValues();
		}

		private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
		{
			// Needed for situations where the user changes their repeat rate (not using telraNo) and wants to see the result.
			if (e.Category == UserPreferenceCategory.Keyboard)
			{
				// These assignments also raise ValueChanged and resend the values just read from
				// the system.
				RepeatDelaySlider.Value = SystemInformation.KeyboardDelay;
				RepeatRateSlider.Value = SystemInformation.KeyboardSpeed;
			}
		}

		/// <summary>
		/// Fills every {0} in the generic query with one setting name. For example,
		/// DisableInsertKey gives /Global/Devices/Device[ID='…']/Settings/DisableInsertKey, plus
		/// the inherited branch when there is one.
		/// </summary>
		private string MakeSettingQueryString(string setting) => string.Format(MakeGenericSettingQueryString(), setting);

		private string MakeGenericSettingQueryString()
		{
			string query;

			// {0} is kept as a literal placeholder so the same query can be formatted once per
			// setting name.
			var settingsPath = $"/Global/Devices/Device[ID='{device}']/Settings/" + "{0}";

			var inheritsDeviceID = XMLDocs.BaseCfg.DocumentElement.SelectSingleNode($"/*/Devices/Device[ID='{device}']/InheritsFromID")?.InnerText;
			if (string.IsNullOrEmpty(inheritsDeviceID))                                                 // The device doesn't have an inherited device
				query = settingsPath;
			else
			{   // This device inherits from another, so check both
				// Union of the device's own setting and the inherited device's setting. The
				// inherited one matches only when the device has none, so the device's value wins.
				// For device A inheriting from B, setting X resolves to A's X if present,
				// otherwise B's X.
				var inheritancePath = $"/Global/Devices/Device[ID='{inheritsDeviceID}']/Settings/" + "{0}[not(" + settingsPath + ")]";
				// The {0} inside the nested settingsPath is filled by the same string.Format call
				// as the other one, so both branches always name the same setting.
				query = settingsPath + " | " + inheritancePath;
			}
			return query;
		}

		/// <summary>
		/// Runs at construction and on every UserGlobalChanged event. Assigning Checked raises the
		/// CheckedChanged handlers, which return without saving because the values already match
		/// the document.
		/// </summary>
		private void ReadKeyValues()
		{
			var query = MakeGenericSettingQueryString();

			// bool.Parse accepts only "True"/"False" in any case and throws on other text in the
			// node. A missing node reads as false.
			DisableCapsLockKey.Checked = bool.Parse(XMLDocs.SelectSingleGlobalNode(string.Format(query, nameof(DisableCapsLockKey)))?.InnerText ?? bool.FalseString);
			DisableWindowsKey.Checked = bool.Parse(XMLDocs.SelectSingleGlobalNode(string.Format(query, nameof(DisableWindowsKey)))?.InnerText ?? bool.FalseString);
			DisableInsertKey.Checked = bool.Parse(XMLDocs.SelectSingleGlobalNode(string.Format(query, nameof(DisableInsertKey)))?.InnerText ?? bool.FalseString);
			CapturePrintScreenKey.Checked = bool.Parse(XMLDocs.SelectSingleGlobalNode(string.Format(query, nameof(CapturePrintScreenKey)))?.InnerText ?? bool.FalseString);
		}

		private void SetUserGlobalSettingValue(string setting, string value, string defaultValue)
		{
			// Detached while this method edits and saves the document, so a change event raised by
			// its own save does not run ReadKeyValues and reset the check boxes mid-update. It is
			// re-attached at the end; an exception before then leaves it detached.
			XMLDocs.UserGlobalChanged -= XMLDocs_UserGlobalChanged;

			var query = MakeSettingQueryString(setting);
			var seSetting = XMLDocs.UserGlobal.SelectSingleNode(query);
			// The user's own value for this device is removed first. What the lookup finds
			// afterwards is then the inherited or base value, so the next test compares against
			// what would apply without an override.
			seSetting?.Prune();

			// A node is written only when the new value differs from that fallback. The user
			// document then holds only real overrides. For example, unticking a box whose fallback
			// is "false" just deletes the node.
			if (value != (XMLDocs.SelectSingleGlobalNode(query)?.InnerText ?? defaultValue))
			{
				// The device element is created on first use, and Settings/setting is appended
				// under it.
				var node = XMLDocs.UserGlobal.SelectSingleNode($"/Global/Devices/Device[ID='{device}']") ?? XMLDocs.UserGlobal.AppendDeviceNode(device);
				node.AppendChild("Settings/" + setting).InnerText = value;
			}

			// Saves whenever this method runs, including when the only change was the prune or
			// when nothing changed at all.
			XMLDocs.UserGlobal.Save();
			XMLDocs.UserGlobalChanged += XMLDocs_UserGlobalChanged;
		}

		/// <summary>
		/// All four media-key buttons share the base editor's CommandButton_Click. These wrappers
		/// only forward to it.
		/// </summary>
		private void MuteSpeakersKey_Click(object sender, EventArgs e) => CommandButton_Click(sender, e);

		private void VolumeDownKey_Click(object sender, EventArgs e) => CommandButton_Click(sender, e);

		private void VolumeUpKey_Click(object sender, EventArgs e) => CommandButton_Click(sender, e);

		private void MuteMicKey_Click(object sender, EventArgs e) => CommandButton_Click(sender, e);

		/// <summary>
		/// Creates the controls, sets their positions, fonts and colours, wires their events and
		/// adds them to Controls. Each slider's Value is set before its ValueChanged handler is
		/// attached, so the designer defaults of 31 and 1 do not reach SystemParametersInfo here.
		/// </summary>
		private void InitializeComponent()
		{
			this.DeviceName = new NoPaddingLabel();
			this.MuteSpeakersKeyLabel = new System.Windows.Forms.PictureBox();
			this.MuteSpeakersKey = new FlyoutButton();
			this.VolumeDownKeyLabel = new System.Windows.Forms.PictureBox();
			this.VolumeDownKey = new FlyoutButton();
			this.VolumeUpKeyLabel = new System.Windows.Forms.PictureBox();
			this.VolumeUpKey = new FlyoutButton();
			this.MuteMicKeyLabel = new System.Windows.Forms.PictureBox();
			this.MuteMicKey = new FlyoutButton();
			this.MediaKeysLabel = new System.Windows.Forms.Label();
			this.MediaKeysUnderline = new System.Windows.Forms.Label();
			this.ExtrasLabel = new System.Windows.Forms.Label();
			this.ExtrasUnderline = new System.Windows.Forms.Label();
			this.SpeedLabel = new System.Windows.Forms.Label();
			this.SpeedUnderline = new System.Windows.Forms.Label();
			this.RepeatRateLabel = new System.Windows.Forms.Label();
			this.RepeatRateSlider = new FlatTrackBar();
			this.DisableCapsLockKey = new FlatCheckBox();
			this.DisabledKeysLabel = new System.Windows.Forms.Label();
			this.DisabledKeysUnderline = new System.Windows.Forms.Label();
			this.CapsLockKeyLabel = new System.Windows.Forms.Label();
			this.DisableWindowsKey = new FlatCheckBox();
			this.WindowsKeyLabel = new System.Windows.Forms.Label();
			this.DisableInsertKey = new FlatCheckBox();
			this.InsertKeyLabel = new System.Windows.Forms.Label();
			this.RepeatDelayLabel = new System.Windows.Forms.Label();
			this.RepeatDelaySlider =  new FlatTrackBar();
			this.TestRepeatRateText = new FlatTextBox();
			this.CapturePrintScreenKey = new FlatCheckBox();
			this.UsePrintKeyLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.MuteSpeakersKeyLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.VolumeDownKeyLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.VolumeUpKeyLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.MuteMicKeyLabel)).BeginInit();
			this.SuspendLayout();
			this.DeviceName.AutoEllipsis = true;
			this.DeviceName.AutoSize = true;
			this.DeviceName.BackColor = System.Drawing.Color.White;
			this.DeviceName.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.DeviceName.Location = new System.Drawing.Point(31, 57);
			this.DeviceName.Margin = new System.Windows.Forms.Padding(0);
			this.DeviceName.MaximumSize = new System.Drawing.Size(0, 24);
			this.DeviceName.MinimumSize = new System.Drawing.Size(0, 24);
			this.DeviceName.Name = "DeviceName";
			this.DeviceName.Text = "Device Name";
			this.DeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// MuteSpeakersKeyLabel
			// 
			this.MuteSpeakersKeyLabel.Image = global::BriteZa.SmartUi.Resource.SmartUI_MediaKey_Volume_Mute;
			this.MuteSpeakersKeyLabel.Location = new System.Drawing.Point(31, 158);
			this.MuteSpeakersKeyLabel.Name = "MuteSpeakersKeyLabel";
			this.MuteSpeakersKeyLabel.Size = new System.Drawing.Size(40, 28);
			this.MuteSpeakersKeyLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
			// 
			// MuteSpeakersKey
			// 
			this.MuteSpeakersKey.BackColor = System.Drawing.Color.White;
			this.MuteSpeakersKey.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
			this.MuteSpeakersKey.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
			this.MuteSpeakersKey.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
			this.MuteSpeakersKey.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.MuteSpeakersKey.Location = new System.Drawing.Point(81, 158);
			this.MuteSpeakersKey.Name = "MuteSpeakersKey";
			this.MuteSpeakersKey.Size = new System.Drawing.Size(180, 28);
			this.MuteSpeakersKey.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.MuteSpeakersKey.UseVisualStyleBackColor = true;
			this.MuteSpeakersKey.Click += new System.EventHandler(this.MuteSpeakersKey_Click);
			this.MuteSpeakersKey.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
			// 
			// VolumeDownKeyLabel
			// 
			this.VolumeDownKeyLabel.Image = global::BriteZa.SmartUi.Resource.SmartUI_MediaKey_Volume_Down;
			this.VolumeDownKeyLabel.Location = new System.Drawing.Point(31, 192);
			this.VolumeDownKeyLabel.Name = "VolumeDownKeyLabel";
			this.VolumeDownKeyLabel.Size = new System.Drawing.Size(40, 28);
			this.VolumeDownKeyLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
			// 
			// VolumeDownKey
			// 
			this.VolumeDownKey.BackColor = System.Drawing.Color.White;
			this.VolumeDownKey.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
			this.VolumeDownKey.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
			this.VolumeDownKey.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
			this.VolumeDownKey.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.VolumeDownKey.Location = new System.Drawing.Point(81, 192);
			this.VolumeDownKey.Name = "VolumeDownKey";
			this.VolumeDownKey.Size = new System.Drawing.Size(180, 28);
			this.VolumeDownKey.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.VolumeDownKey.UseVisualStyleBackColor = true;
			this.VolumeDownKey.Click += new System.EventHandler(this.VolumeDownKey_Click);
			this.VolumeDownKey.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
			// 
			// VolumeUpKeyLabel
			// 
			this.VolumeUpKeyLabel.Image = global::BriteZa.SmartUi.Resource.SmartUI_MediaKey_Volume_Up;
			this.VolumeUpKeyLabel.Location = new System.Drawing.Point(31, 226);
			this.VolumeUpKeyLabel.Name = "VolumeUpKeyLabel";
			this.VolumeUpKeyLabel.Size = new System.Drawing.Size(40, 28);
			this.VolumeUpKeyLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
			// 
			// VolumeUpKey
			// 
			this.VolumeUpKey.BackColor = System.Drawing.Color.White;
			this.VolumeUpKey.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
			this.VolumeUpKey.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
			this.VolumeUpKey.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
			this.VolumeUpKey.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.VolumeUpKey.Location = new System.Drawing.Point(81, 226);
			this.VolumeUpKey.Name = "VolumeUpKey";
			this.VolumeUpKey.Size = new System.Drawing.Size(180, 28);
			this.VolumeUpKey.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.VolumeUpKey.UseVisualStyleBackColor = true;
			this.VolumeUpKey.Click += new System.EventHandler(this.VolumeUpKey_Click);
			this.VolumeUpKey.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
			// 
			// MuteMicKeyLabel
			//  
			this.MuteMicKeyLabel.Image = global::BriteZa.SmartUi.Resource.SmartUI_MediaKey_Mic_Mute;
			this.MuteMicKeyLabel.Location = new System.Drawing.Point(31, 260);
			this.MuteMicKeyLabel.Name = "MuteMicKeyLabel";
			this.MuteMicKeyLabel.Size = new System.Drawing.Size(40, 28);
			this.MuteMicKeyLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
			// 
			// MuteMicKey
			// 
			this.MuteMicKey.BackColor = System.Drawing.Color.White;
			this.MuteMicKey.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
			this.MuteMicKey.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
			this.MuteMicKey.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
			this.MuteMicKey.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.MuteMicKey.Location = new System.Drawing.Point(81, 260);
			this.MuteMicKey.Name = "MuteMicKey";
			this.MuteMicKey.Size = new System.Drawing.Size(180, 28);
			this.MuteMicKey.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.MuteMicKey.UseVisualStyleBackColor = true;
			this.MuteMicKey.Click += new System.EventHandler(this.MuteMicKey_Click);
			this.MuteMicKey.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
			// 
			// MediaKeysLabel 
			// 
			this.MediaKeysLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.MediaKeysLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.MediaKeysLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.MediaKeysLabel.Location = new System.Drawing.Point(31, 111);
			this.MediaKeysLabel.Name = "MediaKeysLabel";
			this.MediaKeysLabel.Size = new System.Drawing.Size(210, 25);
			this.MediaKeysLabel.TabIndex = 31;
			this.MediaKeysLabel.Text = "Media Keys";
			this.MediaKeysLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.MediaKeysLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
			// 
			// MediaKeysUnderline
			// 
			this.MediaKeysUnderline.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
			this.MediaKeysUnderline.Location = new System.Drawing.Point(31, 141);
			this.MediaKeysUnderline.Name = "MediaKeysUnderline";
			this.MediaKeysUnderline.Size = new System.Drawing.Size(230, 1);
			this.MediaKeysUnderline.TabIndex = 68;
			this.MediaKeysUnderline.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
			// 
			// DisabledKeysLabel 
			// 
			this.DisabledKeysLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.DisabledKeysLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.DisabledKeysLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.DisabledKeysLabel.Location = new System.Drawing.Point(31, 307);
			this.DisabledKeysLabel.Name = "DisabledKeysLabel";
			this.DisabledKeysLabel.Size = new System.Drawing.Size(210, 25);
			this.DisabledKeysLabel.TabIndex = 31;
			this.DisabledKeysLabel.Text = "Disabled Keys";
			this.DisabledKeysLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.DisabledKeysLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
			// 
			// DisabledKeysUnderline
			// 
			this.DisabledKeysUnderline.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
			this.DisabledKeysUnderline.Location = new System.Drawing.Point(31, 337);
			this.DisabledKeysUnderline.Name = "DisabledKeysUnderline";
			this.DisabledKeysUnderline.Size = new System.Drawing.Size(230, 1);
			this.DisabledKeysUnderline.TabIndex = 68;
			this.DisabledKeysUnderline.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
			// 
			// SpeedLabel 
			// 
			this.SpeedLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.SpeedLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.SpeedLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.SpeedLabel.Location = new System.Drawing.Point(310, 111);
			this.SpeedLabel.Name = "SpeedLabel";
			this.SpeedLabel.Size = new System.Drawing.Size(150, 25);
			this.SpeedLabel.TabIndex = 61;
			this.SpeedLabel.Text = "Speed";
			this.SpeedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.SpeedLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
			// 
			// SpeedUnderline
			// 
			this.SpeedUnderline.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
			this.SpeedUnderline.Location = new System.Drawing.Point(310, 141);
			this.SpeedUnderline.Name = "SpeedUnderline";
			this.SpeedUnderline.Size = new System.Drawing.Size(150, 1);
			this.SpeedUnderline.TabIndex = 69;
			this.SpeedUnderline.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
			// 
			// ExtrasLabel 
			// 
			this.ExtrasLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.ExtrasLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.ExtrasLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.ExtrasLabel.Location = new System.Drawing.Point(310, 307);
			this.ExtrasLabel.Name = "ExtrasLabel";
			this.ExtrasLabel.Size = new System.Drawing.Size(150, 25);
			this.ExtrasLabel.TabIndex = 61;
			this.ExtrasLabel.Text = "Extras";
			this.ExtrasLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ExtrasLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
			// 
			// ExtrasUnderline
			// 
			this.ExtrasUnderline.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
			this.ExtrasUnderline.Location = new System.Drawing.Point(310, 337);
			this.ExtrasUnderline.Name = "ExtrasUnderline";
			this.ExtrasUnderline.Size = new System.Drawing.Size(150, 1);
			this.ExtrasUnderline.TabIndex = 69;
			this.ExtrasUnderline.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
			// 
			// RepeatRateLabel 
			// 
			this.RepeatRateLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.RepeatRateLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.RepeatRateLabel.ForeColor = System.Drawing.Color.Black;
			this.RepeatRateLabel.Location = new System.Drawing.Point(310, 204);
			this.RepeatRateLabel.Name = "RepeatRateLabel";
			this.RepeatRateLabel.Size = new System.Drawing.Size(108, 28);
			this.RepeatRateLabel.TabIndex = 60;
			this.RepeatRateLabel.Text = "Repeat Rate";
			this.RepeatRateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// RepeatRateSlider
			// 
			this.RepeatRateSlider.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.RepeatRateSlider.Location = new System.Drawing.Point(424, 210);
			this.RepeatRateSlider.Maximum = 31;
			this.RepeatRateSlider.Minimum = 0;
			this.RepeatRateSlider.Name = "RepeatRateSlider";
			this.RepeatRateSlider.RightToLeftLayout = false;
			this.RepeatRateSlider.Size = new System.Drawing.Size(200, 42);
			this.RepeatRateSlider.TabIndex = 61;
			this.RepeatRateSlider.Value = 31;
			this.RepeatRateSlider.ValueChanged += new System.EventHandler(this.RepeatRateSlider_SliderValueChanged);
			// 
			// DisableCapsLockKey
			// 
			this.DisableCapsLockKey.Location = new System.Drawing.Point(31, 357);
			this.DisableCapsLockKey.Name = "DisableCapsLockKey";
			this.DisableCapsLockKey.Size = new System.Drawing.Size(14, 14);
			this.DisableCapsLockKey.TabIndex = 60;
			this.DisableCapsLockKey.UseVisualStyleBackColor = true;
			this.DisableCapsLockKey.CheckedChanged += new System.EventHandler(this.DisableCapsLockKey_CheckedChanged);
			// 
			// CapsLockKeyLabel 
			// 
			this.CapsLockKeyLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.CapsLockKeyLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.CapsLockKeyLabel.ForeColor = System.Drawing.Color.Black;
			this.CapsLockKeyLabel.Location = new System.Drawing.Point(55, 357);
			this.CapsLockKeyLabel.Name = "CapsLockKeyLabel";
			this.CapsLockKeyLabel.Size = new System.Drawing.Size(186, 14);
			this.CapsLockKeyLabel.TabIndex = 55;
			this.CapsLockKeyLabel.Text = "Disable Caps Lock Key";
			this.CapsLockKeyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.CapsLockKeyLabel.Click += new System.EventHandler(this.DisableCapsLockKeyLabel_Click);
			// 
			// DisableWindowsKey
			// 
			this.DisableWindowsKey.Location = new System.Drawing.Point(31, 379);
			this.DisableWindowsKey.Name = "DisableWindowsKey";
			this.DisableWindowsKey.Size = new System.Drawing.Size(14, 14);
			this.DisableWindowsKey.TabIndex = 56;
			this.DisableWindowsKey.UseVisualStyleBackColor = true;
			this.DisableWindowsKey.CheckedChanged += new System.EventHandler(this.DisableWindowsKey_CheckedChanged);
			// 
			// WindowsKeyLabel 
			// 
			this.WindowsKeyLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.WindowsKeyLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.WindowsKeyLabel.ForeColor = System.Drawing.Color.Black;
			this.WindowsKeyLabel.Location = new System.Drawing.Point(55, 379);
			this.WindowsKeyLabel.Name = "WindowsKeyLabel";
			this.WindowsKeyLabel.Size = new System.Drawing.Size(186, 14);
			this.WindowsKeyLabel.TabIndex = 56;
			this.WindowsKeyLabel.Text = "Disable Windows Key";
			this.WindowsKeyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.WindowsKeyLabel.Click += new System.EventHandler(this.DisableWindowsKeyLabel_Click);
			// 
			// DisableInsertKey
			// 
			this.DisableInsertKey.Location = new System.Drawing.Point(31, 401);
			this.DisableInsertKey.Name = "DisableInsertKey";
			this.DisableInsertKey.Size = new System.Drawing.Size(14, 14);
			this.DisableInsertKey.TabIndex = 57;
			this.DisableInsertKey.UseVisualStyleBackColor = true;
			this.DisableInsertKey.CheckedChanged += new System.EventHandler(this.DisableInsertKey_CheckedChanged);
			// 
			// InsertKeyLabel
			// 
			this.InsertKeyLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.InsertKeyLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.InsertKeyLabel.ForeColor = System.Drawing.Color.Black;
			this.InsertKeyLabel.Location = new System.Drawing.Point(55, 401);
			this.InsertKeyLabel.Name = "InsertKeyLabel";
			this.InsertKeyLabel.Size = new System.Drawing.Size(186, 14);
			this.InsertKeyLabel.TabIndex = 57;
			this.InsertKeyLabel.Text = "Disable Insert Key";
			this.InsertKeyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.InsertKeyLabel.Click += new System.EventHandler(this.DisableInsertKeyLabel_Click);
			// 
			// RepeatDelayLabel 
			//                             
			this.RepeatDelayLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.RepeatDelayLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.RepeatDelayLabel.ForeColor = System.Drawing.Color.Black;
			this.RepeatDelayLabel.Location = new System.Drawing.Point(310, 158);
			this.RepeatDelayLabel.Name = "RepeatDelayLabel";
			this.RepeatDelayLabel.Size = new System.Drawing.Size(108, 28);
			this.RepeatDelayLabel.TabIndex = 58;
			this.RepeatDelayLabel.Text = "Repeat Delay";
			this.RepeatDelayLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// RepeatDelaySlider 
			//
			this.RepeatDelaySlider.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.RepeatDelaySlider.Location = new System.Drawing.Point(423, 164);
			this.RepeatDelaySlider.Maximum = 3;
			this.RepeatDelaySlider.Minimum = 0;
			this.RepeatDelaySlider.Name = "RepeatDelaySlider";
			this.RepeatDelaySlider.RightToLeftLayout = true;
			this.RepeatDelaySlider.Size = new System.Drawing.Size(200, 40);
			this.RepeatDelaySlider.TabIndex = 59;
			this.RepeatDelaySlider.Value = 1;
			this.RepeatDelaySlider.ValueChanged += new System.EventHandler(this.RepeatDelaySlider_SliderValueChanged);
			// 
			// TestRepeatRateText
			// 
			this.TestRepeatRateText.BackColor = System.Drawing.Color.White;
			this.TestRepeatRateText.BorderColor = Color.Gray_xD9;
			this.TestRepeatRateText.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.TestRepeatRateText.ForeColor = System.Drawing.Color.LightGray;
			this.TestRepeatRateText.Location = new System.Drawing.Point(313, 262);
			this.TestRepeatRateText.Name = "TestRepeatRateText";
			this.TestRepeatRateText.Size = new System.Drawing.Size(310, 0);
			this.TestRepeatRateText.TabIndex = 4;
			this.TestRepeatRateText.TabStop = false;
			this.TestRepeatRateText.Text = "Click here and hold down a key to test repeat rate";
			this.TestRepeatRateText.Click += new System.EventHandler(this.TestRepeatRateText_Click);
			this.TestRepeatRateText.Leave += new System.EventHandler(this.TestRepeatRateText_Leave);
			this.TestRepeatRateText.MouseEnter += new System.EventHandler(this.TestRepeatRateText_MouseEnter);
			this.TestRepeatRateText.MouseLeave += new System.EventHandler(this.TestRepeatRateText_MouseLeave);
			//
			// CapturePrintScreenKey
			//             
			this.CapturePrintScreenKey.Location = new System.Drawing.Point(310, 357);
			this.CapturePrintScreenKey.Name = "CapturePrintScreenKey";
			this.CapturePrintScreenKey.Size = new System.Drawing.Size(14, 14);
			this.CapturePrintScreenKey.UseVisualStyleBackColor = true;
			this.CapturePrintScreenKey.CheckedChanged += new System.EventHandler(this.CapturePrintScreenKey_CheckedChanged);
			// 
			// UsePrintKeyLabel 
			// 
			this.UsePrintKeyLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
			this.UsePrintKeyLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.UsePrintKeyLabel.ForeColor = System.Drawing.Color.Black;
			this.UsePrintKeyLabel.Location = new System.Drawing.Point(334, 350);
			this.UsePrintKeyLabel.Name = "UsePrintKeyLabel";
			this.UsePrintKeyLabel.Size = new System.Drawing.Size(289, 28);
			this.UsePrintKeyLabel.Text = "Use Print key to open screen snipping, n\'est pas, si vous plait.";
			this.UsePrintKeyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.UsePrintKeyLabel.Click += new System.EventHandler(this.UsePrintKeyLabel_Click);
			// 
			// KeyboardAdvancedSettings
			// 
			this.Controls.Add(this.DeviceName);
			this.Controls.Add(this.MuteSpeakersKeyLabel);
			this.Controls.Add(this.VolumeDownKeyLabel);
			this.Controls.Add(this.VolumeUpKeyLabel);
			this.Controls.Add(this.MuteMicKeyLabel);
			this.Controls.Add(this.MuteSpeakersKey);
			this.Controls.Add(this.VolumeDownKey);
			this.Controls.Add(this.VolumeUpKey);
			this.Controls.Add(this.MuteMicKey);
			this.Controls.Add(this.MediaKeysLabel);
			this.Controls.Add(this.MediaKeysUnderline);
			this.Controls.Add(this.ExtrasLabel);
			this.Controls.Add(this.ExtrasUnderline);
			this.Controls.Add(this.CapturePrintScreenKey);
			this.Controls.Add(this.UsePrintKeyLabel);
			this.Controls.Add(this.SpeedLabel);
			this.Controls.Add(this.SpeedUnderline);
			this.Controls.Add(this.DisabledKeysLabel);
			this.Controls.Add(this.DisabledKeysUnderline);
			this.Controls.Add(this.DisableCapsLockKey);
			this.Controls.Add(this.CapsLockKeyLabel);
			this.Controls.Add(this.DisableWindowsKey);
			this.Controls.Add(this.WindowsKeyLabel);
			this.Controls.Add(this.DisableInsertKey);
			this.Controls.Add(this.InsertKeyLabel);
			this.Controls.Add(this.RepeatDelayLabel);
			this.Controls.Add(this.RepeatDelaySlider);
			this.Controls.Add(this.RepeatRateLabel);
			this.Controls.Add(this.RepeatRateSlider);
			this.Controls.Add(this.TestRepeatRateText);
			this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.Name = "KeyboardAdvancedSettings";
			this.Text = "Advanced Settings";
			this.Deactivate += new System.EventHandler(this.KeyboardAdvancedSettings_Deactivate);
			((System.ComponentModel.ISupportInitialize)(this.MuteSpeakersKeyLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.VolumeDownKeyLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.VolumeUpKeyLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.MuteMicKeyLabel)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Shows the product name that the constructor sets from the current view model.
		/// </summary>
		private NoPaddingLabel DeviceName;

		private System.Windows.Forms.Label MediaKeysLabel;
		private System.Windows.Forms.Label MediaKeysUnderline;
		private System.Windows.Forms.Label SpeedLabel;
		private System.Windows.Forms.Label SpeedUnderline;
		private System.Windows.Forms.Label ExtrasLabel;
		private System.Windows.Forms.Label ExtrasUnderline;

		/// <summary>
		/// The check box names match the XML setting elements they store, because the handlers and
		/// ReadKeyValues pass nameof of each box as the setting name. Renaming a box changes which
		/// setting it reads and writes.
		/// </summary>
		private FlatCheckBox DisableCapsLockKey;
		private System.Windows.Forms.Label CapsLockKeyLabel;
		private FlatCheckBox CapturePrintScreenKey;
		private System.Windows.Forms.Label UsePrintKeyLabel;
		private FlatCheckBox DisableWindowsKey;
		private System.Windows.Forms.Label WindowsKeyLabel;
		private FlatCheckBox DisableInsertKey;
		private System.Windows.Forms.Label DisabledKeysLabel;
		private System.Windows.Forms.Label DisabledKeysUnderline;
		private System.Windows.Forms.Label InsertKeyLabel;

		private System.Windows.Forms.Label RepeatDelayLabel;
		private FlatTrackBar RepeatDelaySlider;
		private System.Windows.Forms.Label RepeatRateLabel;
		private FlatTrackBar RepeatRateSlider;
		private FlatTextBox TestRepeatRateText;


		/// <summary>
		/// The picture labels and buttons below are paired in ButtonData as NameLabel and
		/// CommandButton, in the order used for the Tag indices.
		/// </summary>
		private System.Windows.Forms.PictureBox MuteSpeakersKeyLabel;
		private System.Windows.Forms.PictureBox VolumeDownKeyLabel;
		private System.Windows.Forms.PictureBox VolumeUpKeyLabel;
		private System.Windows.Forms.PictureBox MuteMicKeyLabel;
		private FlyoutButton MuteSpeakersKey;
		private FlyoutButton VolumeDownKey;
		private FlyoutButton VolumeUpKey;
		private FlyoutButton MuteMicKey;
	}
}
