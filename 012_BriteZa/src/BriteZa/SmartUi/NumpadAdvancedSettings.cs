/*
 * Advanced settings window for keypad devices that edits five extra keys in the global
 * configuration. The constructor sets up the designer controls and rebinds the Defaults button. It
 * then builds a two-column grid of key images with flyout command buttons, records each pair in
 * ButtonData, and calls UpdateViewFromProfileAsync. The window closes itself when the device
 * changes to one that is not a keypad, and it saves restored defaults at once.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
	class NumpadAdvancedSettings : DeviceButtonEditor
	{
		#region Inner classes and structs.

		/// <summary>
		/// Pairs a key identifier with the image shown beside its command button.
		/// </summary>
		struct Key
		{
			public string V3DKID;
			public Image Label;
		}

		#endregion Inner classes and structs.

		#region Fields, private.

		IContainer components = null;
		NoPaddingLabel DeviceName;
		Label KeyConfigurationLabel;
		Label KeyConfigurationLabelUnderline;

		/// <summary>
		/// Order here sets grid position: the first half fills the left column and the rest the
		/// right.
		/// </summary>
		readonly IList<Key> buttons = new ReadOnlyCollection<Key>(new Key[]
		{
																			new Key { V3DKID = "V3DX_NP_EQUALS", Label = Resource.SmartUI_OtherKey_Equals },
																			new Key { V3DKID = "V3DX_NP_OPENPAREN", Label = Resource.SmartUI_OtherKey_OpenParenthesis },
																			new Key { V3DKID = "V3DX_NP_CLOSEPAREN", Label = Resource.SmartUI_OtherKey_CloseParenthesis },
																			new Key { V3DKID = "V3DX_NP_BACKSPACE", Label = Resource.SmartUI_OtherKey_Backspace },
																			new Key { V3DKID = "V3DX_NP_DELETE", Label = Resource.SmartUI_OtherKey_DELETE }
		});


		#endregion Fields

		#region Constructors.

		public NumpadAdvancedSettings()
		{
			ClientSize = new Size(552, 356);

			InitializeComponent();

			Configuration = ConfigurationType.Global;

			SuspendLayout();

			WindowName.Text = EmbeddedResources.GetString("AdvancedSettings");
			DeviceName.Text = DeviceHelper.GetProductName(App.ViewModel.Product);
            // Any existing Visible binding is removed first, since a control cannot hold two
            // bindings for the same property.
            System.Windows.Forms.Binding b = DefaultsButton.DataBindings["Visible"];

            if (b != null)
            {
                DefaultsButton.DataBindings.Remove(b);
            }

            // One-way binding with formatting enabled, so the Format handler can invert the flag:
            // the Defaults button shows only when the current settings are not the defaults.
            b = new System.Windows.Forms.Binding("Visible", App.ViewModel, "IsDefaultSettingsCfg", true, DataSourceUpdateMode.Never);

            b.Format += (sender, e) =>
            {

                e.Value = !((bool)e.Value);
                return;

            };

            DefaultsButton.DataBindings.Add(b);

			ResumeLayout(false);

			// ButtonData is built before UpdateViewFromProfileAsync is called.
			ConstructLayout();

			UpdateViewFromProfileAsync();
		}

		#endregion Constructors.

		#region Methods, public.

		public static bool SupportsDevice(string deviceId)
		{
			return DeviceHelper.IsKeypadDevice(deviceId);
		}

		#endregion Methods, public.

		#region Methods, protected.

		protected override void RestoreDefaults()
		{
			base.RestoreDefaults();

			// Don't wait for timer for save to happen
			// Save now so user can test settings straight away
			UserButtonsDoc.Save();
		}

		protected override void OnDeviceChanged(DeviceChangedEventArgs eventArgs)
		{
			base.OnDeviceChanged(eventArgs);

			// Numpad isn't a Wireless device so only need to check it's current device, which done in base class.
			string deviceId = DeviceHelper.ConvertPIDToDeviceID(eventArgs.ProductId);

			if(!SupportsDevice(deviceId))
			{
				Close(DialogResult.None);
			}
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{

				components?.Dispose();

			}
			base.Dispose(disposing);
		}

		#endregion Methods, protected.

		#region Methods, private.

		void ConstructLayout()
		{
			SuspendLayout();

			// A rebuild first removes the controls of the previous layout so they are not left on
			// the form.
			if (ButtonData != null)
			{
				for (int i = 0; i < ButtonData.Length; ++i)
				{
					Controls.Remove(ButtonData[i].NameLabel);
					Controls.Remove(ButtonData[i].CommandButton);
				}
			}

			// Adapt this layout to support the number of devices that can have keypad button definitions.
			ButtonData = new UIButtonData[buttons.Count];

			int left = KeyConfigurationLabelUnderline.Left;

			// At most two columns; the outer loop goes on only while keys remain.
			for (int columnIndex = 0, buttonIndex = 0; columnIndex < 2 && buttonIndex < buttons.Count; columnIndex++)
			{
				// Example: the underline bottom is 141 + 1 = 142, so rows start at 162 and step by
				// 34.
				int top = KeyConfigurationLabelUnderline.Bottom + 20;

				// Rows per column are half the key count rounded up: with five keys, column 0
				// takes keys 0 to 2 and column 1 takes keys 3 and 4, because buttonIndex carries
				// over between columns.
				for (int rowIndex = 0; rowIndex < (buttons.Count + 1) / 2 && buttonIndex < buttons.Count; ++buttonIndex, ++rowIndex)
				{
					Key key = buttons[buttonIndex];

					PictureBox buttonLabel = new PictureBox
					{
						Image = key.Label,
						Location = new Point(left, top),
						Size = new Size(40, 28)
					};

					buttonLabel.MouseDown += BaseEditor_MouseDown;

					// Tag holds the index into ButtonData and buttons; the button is disabled when
					// the editor is read-only.
					FlyoutButton commandButton = new FlyoutButton
					{
						Tag = buttonIndex,
						BackColor = Color.White,
						Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, (byte)(0)),
						Size = new Size(180, 28),
						TabStop = false,
						TextAlign = ContentAlignment.MiddleLeft,
						UseVisualStyleBackColor = true,
						Enabled = !ReadOnly,
						Location = new Point(buttonLabel.Right + 10, buttonLabel.Top),
					};

					commandButton.FlatAppearance.MouseOverBackColor = Color.White;
					commandButton.FlatAppearance.MouseDownBackColor = Color.White;
					commandButton.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
					commandButton.Click += CommandButton_Click;

					Controls.Add(buttonLabel);
					Controls.Add(commandButton);

					// ButtonID is looked up for the current device from the key identifier.
					ButtonData[buttonIndex] = new UIButtonData
					{
						ButtonID = DeviceHelper.GetDeviceButtonID(App.ViewModel.Device, key.V3DKID),
						CommandButton = commandButton,
						DeviceID = App.ViewModel.Device,
						Modified = false,
						NameLabel = buttonLabel,
						V3DKID = key.V3DKID,
					};

					// Next row
					top += 34;
				}

				// The next column starts 260 pixels to the right.
				left += 260;
			}

			// Update the width that was set in the forms designer at design time.
			KeyConfigurationLabelUnderline.Width = ButtonData[0].CommandButton.Location.X + ButtonData[0].CommandButton.Width - ButtonData[0].NameLabel.Left;

			ResumeLayout(false);

			PerformLayout();
		}

		void InitializeComponent()
		{
			DeviceName = new NoPaddingLabel();
			KeyConfigurationLabel = new Label();
			KeyConfigurationLabelUnderline = new Label();
			SuspendLayout();

			// DeviceName
			DeviceName.AutoEllipsis = true;
			DeviceName.AutoSize = true;
			DeviceName.BackColor = Color.White;
			DeviceName.Font = new Font("Tahoma", 18F, FontStyle.Regular, GraphicsUnit.Pixel, (byte)(0));
			DeviceName.Location = new Point(31, 57);
			DeviceName.Margin = new Padding(0);
			DeviceName.MaximumSize = new Size(0, 24);
			DeviceName.MinimumSize = new Size(0, 24);
			DeviceName.Name = "DeviceName";
			DeviceName.Text = "Device Name";
			DeviceName.TextAlign = ContentAlignment.MiddleLeft;

			// KeyConfigurationLabel
			KeyConfigurationLabel.BackColor = Color.FromArgb(250, 250, 250);
			KeyConfigurationLabel.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, (byte)(0));
			KeyConfigurationLabel.ForeColor = Color.FromArgb(77, 77, 77);
			KeyConfigurationLabel.Location = new Point(31, 111);
			KeyConfigurationLabel.Name = "KeyConfigurationLabel";
			KeyConfigurationLabel.Size = new Size(210, 25);
			KeyConfigurationLabel.TabIndex = 31;
			KeyConfigurationLabel.Text = "Key Configuration";
			KeyConfigurationLabel.TextAlign = ContentAlignment.MiddleLeft;
			KeyConfigurationLabel.MouseDown += BaseEditor_MouseDown;

			// KeyConfigurationLabelUnderline
			KeyConfigurationLabelUnderline.BackColor = Color.FromArgb(217, 217, 217);
			KeyConfigurationLabelUnderline.Location = new Point(31, 141);
			KeyConfigurationLabelUnderline.Name = "KeyConfigurationLabelUnderline";
			KeyConfigurationLabelUnderline.Size = new Size(230, 1);
			KeyConfigurationLabelUnderline.TabIndex = 68;
			KeyConfigurationLabelUnderline.MouseDown += BaseEditor_MouseDown;

			// NumpadAdvancedSettings
			Controls.Add(DeviceName);
			Controls.Add(KeyConfigurationLabel);
			Controls.Add(KeyConfigurationLabelUnderline);
			Name = "NumpadAdvancedSettings";
			Text = "Advanced Settings";
			ResumeLayout(false);
		}
		#endregion Methods, private.
	}
}
