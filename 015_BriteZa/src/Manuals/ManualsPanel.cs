/*
 * Shows a borderless window for picking an input device and opening that device's local help file.
 * The shared ViewModel drives the window: DeviceListChanged switches between a plain name label
 * and a switch button, and Product changes rerun UpdateCurrentDevice, which works out the manual
 * path. With fewer than two devices, OnLoad opens the manual at once and closes, and OnShown then
 * hides the form instead of showing it. A registered window message from a second launch sets
 * Product, which refreshes the view through PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using BriteZa.SmartUi;

namespace BriteZa.Manuals
{
	public class ManualsPanel : SingleBorderPanel
	{
		private readonly DeviceFlyoutForm deviceSelectionFlyout;
		private System.ComponentModel.IContainer components = null;
		private FlatButton OK;
		internal NoPaddingLabel Title;
		internal NoPaddingLabel DeviceNameLabel;
		private FlyoutButton SwitchDevice;
		private FlatButton MinimizeBtn;
		private FlatButton CloseButton;
		private PictureBoxEx CurrentDevicePicture;
		private NoPaddingLabel DocumentationLabel;
		private System.Windows.Forms.LinkLabel DeviceManualLabel;
		private System.Windows.Forms.ToolTip toolTip;
		/// <summary>
		/// This initial path is replaced by UpdateCurrentDevice before ShowManual can use it.
		/// </summary>
		private string localDeviceManual = App.HomeDirectory + "\\en-us\\3dxware.chm";

		public ManualsPanel()
		{
			InitializeComponent();

			deviceSelectionFlyout = new DeviceFlyoutForm();
			deviceSelectionFlyout.DeviceSelected += DeviceSelected;

			OK.Text = EmbeddedResources.GetString("CloseStr");
			DocumentationLabel.Text = EmbeddedResources.GetString("Documentation");
			// Sizes the button to its text plus 60 px and keeps a 31 px right margin: text 40 px
			// wide gives a 100 px button at Width - 131.
			OK.Width = OK.MeasureText().Width + 60;
			OK.Location = new Point(Width - OK.Width - 31, OK.Location.Y);
			Title.Text = EmbeddedResources.GetString("Manuals");
			// Lets the title use all the space up to the device picture so AutoEllipsis cuts it
			// there.
			Title.Width = CurrentDevicePicture.Left - Title.Left;

			// NoActivate is added only while TopMost is switched on and off, which raises the
			// window in z-order; the original extended style is then restored.
			int style = Win32.User32.NativeMethods.GetWindowLong(Handle, Win32.GWL.ExStyle);
			Win32.User32.NativeMethods.SetWindowLong(
				Handle,
				Win32.GWL.ExStyle,
				style | (int)Win32.WindowExStyles.NoActivate);
			TopMost = true;
			TopMost = false;
			Win32.User32.NativeMethods.SetWindowLong(Handle, Win32.GWL.ExStyle, style);

			App.ViewModel.DeviceListChanged += ViewModel_DeviceListChanged;
			App.ViewModel.PropertyChanged += ViewModel_PropertyChanged;
		}

		#region Overridden Methods

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// With zero or one device there is nothing to choose, so the current product's manual
			// opens directly. DialogResult is set first so that OnShown hides the closing form
			// rather than showing it.
			if (App.ViewModel.Devices.Count <= 1)
			{
				DialogResult = DialogResult.Cancel;

				UpdateCurrentDevice();
				ShowManual();

				Close();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			BaseMouseDown(this, e);
		}

		protected override void OnShown(EventArgs e)
		{
			// A result already set means OnLoad closed the panel, so it is hidden instead of being
			// shown.
			if (DialogResult != System.Windows.Forms.DialogResult.None)
			{
				Hide();
				return;
			}

			base.OnShown(e);

			UpdateCurrentDevice();
		}

		protected override void WndProc(ref Message m)
		{
			// A second start posts its product id (Program.cs) through this registered message.
			if (m.Msg == Win32.User32.NativeMethods.RegisterWindowMessage("BriteZa.Manuals.ProductID"))
			{
				// WParam carries the product id as a number, which DeviceSelectProductID turns
				// back into hex text.
				DeviceSelectProductID(m.WParam);
			}

			base.WndProc(ref m);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				// The ViewModel is static and outlives the form, so the handlers must be removed
				// here or they would keep updating disposed controls.
				App.ViewModel.DeviceListChanged -= ViewModel_DeviceListChanged;
				App.ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Private Methods

		private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			if (args.PropertyName == nameof(App.ViewModel.Product))
			{
				UpdateCurrentDevice();
			}
		}

		private void ViewModel_DeviceListChanged(object sender, EventArgs args)
		{
			// A null device list counts as zero devices.
			int currentDevicesCount = App.ViewModel.Devices?.Count ?? 0;

			// With no devices both controls are hidden. With one, the name is shown as a label.
			// With several, the switch button appears and the flyout list is refilled.
			if (currentDevicesCount == 0)
			{
				DeviceNameLabel.Visible = false;
				SwitchDevice.Visible = false;
				deviceSelectionFlyout.Hide();
			}
			else if (currentDevicesCount == 1)
			{
				DeviceNameLabel.Visible = true;
				SwitchDevice.Visible = false;
				deviceSelectionFlyout.Hide();
			}
			else
			{
				DeviceNameLabel.Visible = false;
				SwitchDevice.Visible = true;
				deviceSelectionFlyout.FillDeviceList(App.ViewModel.Devices);
			}
		}

		#endregion

		#region Events

		private void OK_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void MinimizeBtn_Click(object sender, EventArgs e)
		{
			Minimize();
		}

		private void CurrentDevicePicture_Click(object sender, EventArgs e)
		{
			// Puts the flyout 10 px right of the switch button, roughly level with its middle, and
			// passes it through CheckScreenEdges with the flyout size.
			deviceSelectionFlyout.Location = ExtensionMethods.CheckScreenEdges(
				this,
				this.PointToScreen(
					new Point(
						SwitchDevice.Right + 10,
						SwitchDevice.Top + (SwitchDevice.Height / 2) - 13)),
				deviceSelectionFlyout.Size);

			// Preselects the current product so the open list shows it.
			deviceSelectionFlyout.SelectedItem = App.ViewModel.Product;
			deviceSelectionFlyout.Show(this);
		}

		private void DeviceSelected(object sender, DeviceSelectEventArgs e)
		{
			deviceSelectionFlyout.Hide();

			App.ViewModel.Product = e.Node.PID;
		}

		private void DeviceSelectProductID(IntPtr productID)
		{
			deviceSelectionFlyout.Hide();

			// x4 gives lowercase hex padded to four digits, so WParam 0x2A becomes "002a", which
			// matches the form Program parses.
			App.ViewModel.Product = productID.ToString("x4");
		}

		/// <summary>
		/// Both hover handlers cast the sender to Label and only change its text colour, black on
		/// enter and grey on leave.
		/// </summary>
		private void TextLink_MouseEnter(object sender, EventArgs e)
		{
			(sender as System.Windows.Forms.Label).ForeColor = Color.FromArgb(0, 0, 0);
		}

		private void TextLink_MouseLeave(object sender, EventArgs e)
		{
			(sender as System.Windows.Forms.Label).ForeColor = Color.FromArgb(0x80, 0x80, 0x80);
		}

		/// <summary>
		/// Looks for the manual under HomeDirectory\&lt;culture&gt;\ and then under
		/// HomeDirectory\en-US\. For culture de-DE and manual m.chm it tries ...\de-DE\m.chm and
		/// then ...\en-US\m.chm. If neither exists, the link is disabled and a warning is shown.
		/// </summary>
		private void UpdateCurrentDevice()
		{
			DeviceNameLabel.Text = DeviceHelper.GetProductName(App.ViewModel.Product);
			SwitchDevice.OwnerDrawText = DeviceNameLabel.Text;
			CurrentDevicePicture.BackgroundImage = DeviceHelper.GetProductPicture(App.ViewModel.Product);
			DeviceManualLabel.Text = string.Format(EmbeddedResources.GetString("DeviceManual"), DeviceNameLabel.Text);
			DeviceManualLabel.Enabled = true;
			DocumentationLabel.Text = EmbeddedResources.GetString("Documentation");
			localDeviceManual = Path.Combine(App.HomeDirectory,
				EmbeddedResources.Culture,
				DeviceHelper.GetProductManual(App.ViewModel.Product));

			if (!File.Exists(localDeviceManual))
			{
				localDeviceManual = Path.Combine(App.HomeDirectory,
					"en-US",
					DeviceHelper.GetProductManual(App.ViewModel.Product));

				if (!File.Exists(localDeviceManual))
				{
					// No Manual Found
					DeviceManualLabel.Enabled = false;
					using (WarningPanel wp = new WarningPanel(WarningPanel.WarningPanelButtons.OK)
					{
						Text = EmbeddedResources.GetString("NoManualFound")
					})
					{
						// Before the form is visible (the OnLoad path), the warning is owned by
						// the form's Owner instead.
						wp.ShowDialog(Visible ? this : Owner);
					}
				}
			}
		}

		private void ShowManual()
		{
			if (File.Exists(localDeviceManual))
			{
				// Passing the file path starts whatever program is associated with the file type.
				Process.Start(localDeviceManual);
			}
		}

		private void DeviceManualLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ShowManual();
		}

		#endregion Events

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			OK = new FlatButton();
			Title = new NoPaddingLabel();
			DeviceNameLabel = new NoPaddingLabel();
			SwitchDevice = new FlyoutButton();
			MinimizeBtn = new FlatButton();
			CloseButton = new FlatButton();
			CurrentDevicePicture = new PictureBoxEx();
			DocumentationLabel = new NoPaddingLabel();
			DeviceManualLabel = new System.Windows.Forms.LinkLabel();
			toolTip = new System.Windows.Forms.ToolTip(components);
			((System.ComponentModel.ISupportInitialize)(CurrentDevicePicture)).BeginInit();
			SuspendLayout();
			// 
			// OK
			// 
			OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			OK.BackColor = Color.White;
			OK.BackgroundImageLayout = ImageLayout.None;
			OK.FlatAppearance.BorderColor = Color.FromArgb(0xD9, 0xD9, 0xD9);
			OK.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			OK.ForeColor = Color.Black;
			OK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			OK.Location = new System.Drawing.Point(381, 307);
			OK.Name = "OK";
			OK.Size = new System.Drawing.Size(60, 28);
			OK.TabIndex = 2;
			OK.Text = "Close";
			OK.UseVisualStyleBackColor = false;
			OK.Click += OK_Click;
			// 
			// Title
			// 
			Title.AutoEllipsis = true;
			Title.BackColor = Color.White;
			Title.Font = new Font("Tahoma", 18F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			Title.ForeColor = Color.Black;
			Title.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			Title.Location = new System.Drawing.Point(31, 36);
			Title.Name = "Title";
			Title.Size = new System.Drawing.Size(238, 25);
			Title.TabIndex = 6;
			Title.Text = "3D mouse supported application not found";
			Title.MouseDown += BaseMouseDown;
			// 
			// DeviceNameLabel
			// 
			DeviceNameLabel.BackColor = Color.Transparent;
			DeviceNameLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			DeviceNameLabel.ForeColor = Color.Black;
			DeviceNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			DeviceNameLabel.Location = new System.Drawing.Point(31, 94);
			DeviceNameLabel.Name = "DeviceNameLabel";
			DeviceNameLabel.Size = new System.Drawing.Size(195, 28);
			DeviceNameLabel.TabIndex = 18;
			DeviceNameLabel.MouseDown += BaseMouseDown;
			// 
			// SwitchDevice
			// 
			SwitchDevice.BackColor = Color.White;
			SwitchDevice.FlatAppearance.BorderColor = Color.FromArgb(0xD9, 0xD9, 0xD9);
			SwitchDevice.FlatAppearance.MouseDownBackColor = Color.White;
			SwitchDevice.FlatAppearance.MouseOverBackColor = Color.White;
			SwitchDevice.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			SwitchDevice.Location = new System.Drawing.Point(31, 94);
			SwitchDevice.Name = "SwitchDevice";
			SwitchDevice.OwnerDrawText = null;
			SwitchDevice.ShowIcon = false;
			SwitchDevice.Size = new System.Drawing.Size(195, 28);
			SwitchDevice.SplitImageSeparatorVisible = false;
			SwitchDevice.TabIndex = 19;
			SwitchDevice.TextAlign = ContentAlignment.MiddleLeft;
			SwitchDevice.UseVisualStyleBackColor = true;
			SwitchDevice.Click += CurrentDevicePicture_Click;
			// 
			// MinimizeBtn
			// 
			MinimizeBtn.BackColor = Color.Transparent;
			MinimizeBtn.FlatAppearance.BorderSize = 0;
			MinimizeBtn.FlatAppearance.MouseOverImage = SmartUi.Resource.SmartUI_BTN_Min_hover;
			MinimizeBtn.Image = SmartUi.Resource.SmartUI_BTN_Min;
			MinimizeBtn.Location = new System.Drawing.Point(413, 5);
			MinimizeBtn.Name = "MinimizeBtn";
			MinimizeBtn.Size = new System.Drawing.Size(29, 22);
			MinimizeBtn.TabIndex = 21;
			MinimizeBtn.UseVisualStyleBackColor = false;
			MinimizeBtn.Click += MinimizeBtn_Click;
			// 
			// CloseButton
			// 
			CloseButton.BackColor = Color.Transparent;
			CloseButton.FlatAppearance.BorderSize = 0;
			CloseButton.FlatAppearance.MouseOverImage = SmartUi.Resource.SmartUI_BTN_Close_hover;
			CloseButton.Image = SmartUi.Resource.SmartUI_BTN_Close;
			CloseButton.Location = new System.Drawing.Point(442, 5);
			CloseButton.Name = "CloseButton";
			CloseButton.Size = new System.Drawing.Size(29, 22);
			CloseButton.TabIndex = 22;
			CloseButton.UseVisualStyleBackColor = false;
			CloseButton.Click += OK_Click;
			// 
			// CurrentDevicePicture
			// 
			CurrentDevicePicture.BackColor = Color.Transparent;
			CurrentDevicePicture.BackgroundImageLayout = ImageLayout.Zoom;
			CurrentDevicePicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			CurrentDevicePicture.Location = new System.Drawing.Point(256, 41);
			CurrentDevicePicture.Name = "CurrentDevicePicture";
			CurrentDevicePicture.Size = new System.Drawing.Size(200, 120);
			CurrentDevicePicture.TabIndex = 27;
			CurrentDevicePicture.TabStop = false;
			CurrentDevicePicture.MouseDown += BaseMouseDown;
			// 
			// DocumentationLabel
			// 
			DocumentationLabel.Font = new Font("Tahoma", 14.25F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
			DocumentationLabel.ForeColor = Color.FromArgb(0x4D, 0x4D, 0x4D);
			DocumentationLabel.Location = new System.Drawing.Point(31, 185);
			DocumentationLabel.Name = "DocumentationLabel";
			DocumentationLabel.Size = new System.Drawing.Size(395, 20);
			DocumentationLabel.TabIndex = 37;
			DocumentationLabel.Text = "DocumentationLabel";
			DocumentationLabel.TextAlign = ContentAlignment.MiddleLeft;
			DocumentationLabel.MouseDown += BaseMouseDown;
			// 
			// DeviceManualLabel
			// 
			DeviceManualLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
			DeviceManualLabel.ForeColor = Color.FromArgb(0, 170, 230);
			DeviceManualLabel.ImageAlign = ContentAlignment.MiddleLeft;
			DeviceManualLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			DeviceManualLabel.LinkColor = Color.FromArgb(0, 170, 230);
			DeviceManualLabel.Location = new System.Drawing.Point(28, 212);
			DeviceManualLabel.Name = "DeviceManualLabel";
			DeviceManualLabel.Padding = new System.Windows.Forms.Padding(0);
			DeviceManualLabel.Size = new System.Drawing.Size(395, 20);
			DeviceManualLabel.TabIndex = 38;
			DeviceManualLabel.Text = "DeviceManualLabel";
			DeviceManualLabel.MouseDown += BaseMouseDown;
			DeviceManualLabel.LinkClicked += DeviceManualLabel_LinkClicked;
			// 
			// toolTip
			// 
			toolTip.ShowAlways = true;
			// 
			// ManualsPanel
			// 
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			BackColor = Color.FromArgb(250, 250, 250);
			BackgroundImage = SmartUi.Resource.SmartUI_BG_Manuals;
			BackgroundImageLayout = ImageLayout.Center;
			ClientSize = new System.Drawing.Size(470, 350);
			ControlBox = false;
			Controls.Add(CurrentDevicePicture);
			Controls.Add(Title);
			Controls.Add(DocumentationLabel);
			Controls.Add(DeviceManualLabel);
			Controls.Add(OK);
			Controls.Add(CloseButton);
			Controls.Add(MinimizeBtn);
			Controls.Add(SwitchDevice);
			Controls.Add(DeviceNameLabel);
			DoubleBuffered = true;
			FormBorderStyle = FormBorderStyle.None;
			Icon = SmartUi.Resource.Install_3dxicon;
			Name = "ManualsPanel";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "dravaNo Documentation";
			((System.ComponentModel.ISupportInitialize)(CurrentDevicePicture)).EndInit();
			ResumeLayout(false);
		}

		#endregion Windows Form Designer generated code
	}
}
