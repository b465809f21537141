/*
 * Shows a borderless window that opens the help manual for the device currently selected in the
 * app's view model. When several devices are present, the user can switch devices from a flyout
 * list. The constructor builds and localizes the controls and subscribes to view-model events,
 * which Dispose removes again. UpdateCurrentDevice refreshes the device name, picture and manual
 * path, and ShowManual opens that path. With zero or one device, OnLoad opens the manual and
 * closes at once, and OnShown then hides the window instead of showing it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using BriteZa;
using BriteZa.SmartUi;
using BriteZa.Win32;
using BriteZa.Win32.User32;
using NativeMethods = BriteZa.Win32.User32.NativeMethods;
using Point = System.Drawing.Point;


namespace BriteZa.Manuals
{
    public class ManualsPanel : SingleBorderPanel
    {
        readonly DeviceFlyoutForm deviceSelectionFlyout;
        IContainer components;
        FlatButton OK;
        internal NoPaddingLabel Title;
        internal NoPaddingLabel DeviceNameLabel;
        FlyoutButton SwitchDevice;
        FlatButton MinimizeBtn;
        FlatButton CloseButton;
        PictureBoxEx CurrentDevicePicture;
        NoPaddingLabel DocumentationLabel;
        LinkLabel DeviceManualLabel;
        ToolTip toolTip;
        /// <summary>
        /// Starting manual path; UpdateCurrentDevice replaces it with a culture or English path,
        /// and ShowManual reads it.
        /// </summary>
        string localDeviceManual = App.HomeDirectory + "\\en-us\\jaldeno.chm";

        public ManualsPanel()
        {
            InitializeComponent();
            deviceSelectionFlyout = new DeviceFlyoutForm();
            deviceSelectionFlyout.DeviceSelected += DeviceSelected;

            OK.Text = EmbeddedResources.GetString("CloseStr");
            DocumentationLabel.Text = EmbeddedResources.GetString("Documentation");
            //Resize the ok button to fit text
            OK.Width = OK.MeasureText().Width + 60;
            // Keeps the resized button 31 pixels from the right edge; a 470-wide form and a
            // 100-wide button give X = 339.
            OK.Location = new Point(Width - OK.Width - 31, OK.Location.Y);
            Title.Text = EmbeddedResources.GetString("Manuals");
            // Stretches the title up to the picture's left edge; with the designer layout that is
            // 256 - 31 = 225 pixels.
            Title.Width = CurrentDevicePicture.Left - Title.Left;
            
            // Reading Handle forces the window handle to exist; WS_EX_NOACTIVATE is added only
            // around the TopMost toggle, which raises the window without activating it, and the
            // original style is then restored.
            int windowStyle = NativeMethods.GetWindowLong(Handle, GWL.ExStyle);
            NativeMethods.SetWindowLong(Handle, GWL.ExStyle, windowStyle | BriteZa.SmartUi.NativeMethods.WS_EX_NOACTIVATE);
            TopMost = true;
            TopMost = false;
            NativeMethods.SetWindowLong(Handle, GWL.ExStyle, windowStyle);

            App.ViewModel.DeviceListChanged += ViewModel_DeviceListChanged;
            App.ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            //if App.ViewModel.Devices count is 0 or 1 we should launch the manual immediately
            if(App.ViewModel.Devices.Count <= 1)
            {
                // OnShown checks for this non-None result and hides the window instead of showing
                // it.
                DialogResult = DialogResult.Cancel;
                UpdateCurrentDevice();
                ShowManual();
                Close();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            BaseMouseDown(this,e);
        }

        protected override void OnShown(EventArgs e)
        {
            // A result is already set only when OnLoad has opened the manual and closed the form.
            if (DialogResult != DialogResult.None)
            {
                Hide();
                return;
            }
            base.OnShown(e);
            UpdateCurrentDevice();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                // App.ViewModel keeps references to these handlers, so without unsubscribing it
                // would keep this disposed form reachable.
                App.ViewModel.DeviceListChanged -= ViewModel_DeviceListChanged;
                App.ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }
            base.Dispose(disposing);
        }

        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            switch(args.PropertyName)
            {
                case "Product":
                    UpdateCurrentDevice();
                    break;
            }
        }

        void ViewModel_DeviceListChanged(object sender, EventArgs args)
        {
            // A null device list is treated as zero devices.
            int devices = App.ViewModel.Devices?.Count ?? 0;

            switch (devices)
            {
                case 0:
                    DeviceNameLabel.Visible = false;
                    SwitchDevice.Visible = false;
                    deviceSelectionFlyout.Hide();
                    break;
                case 1:
                    DeviceNameLabel.Visible = true;
                    SwitchDevice.Visible = false;
                    deviceSelectionFlyout.Hide();
                    break;
                // With two or more devices, the switch button replaces the name label in the same
                // spot, and the flyout list is refilled.
                default:
                    DeviceNameLabel.Visible = false;
                    SwitchDevice.Visible = true;
                    deviceSelectionFlyout.FillDeviceList(App.ViewModel.Devices);
                    break;
            }
        }

        void OK_Click(object sender, EventArgs e)
        {
            Close();
        }

        void MinimizeBtn_Click(object sender, EventArgs e)
        {
            Minimize();
        }
        
        void CurrentDevicePicture_Click(object sender, EventArgs e)
        {
            // Anchors the flyout 10 pixels right of SwitchDevice, near its vertical middle; with
            // Right 226, Top 94 and Height 28 the client point is (236, 95), then converted to
            // screen coordinates and passed through CheckScreenEdges.
            deviceSelectionFlyout.Location = this.CheckScreenEdges(this.PointToScreen(new Point(SwitchDevice.Right + 10, SwitchDevice.Top + (SwitchDevice.Height / 2) - 13)), deviceSelectionFlyout.Size);
            deviceSelectionFlyout.SelectedItem = App.ViewModel.Product;
            deviceSelectionFlyout.Show(this);
        }

        void DeviceSelected(object sender, DeviceSelectEventArgs e)
        {
            deviceSelectionFlyout.Hide();
            App.ViewModel.Product = e.Node.PID;
        }

        void DeviceSelectProductID(IntPtr productID)
        {
            deviceSelectionFlyout.Hide();
            // Formats the handle value as at least four lowercase hex digits, so 0x1a becomes
            // "001a".
            App.ViewModel.Product = productID.ToString("x4");
        }

        void TextLink_MouseEnter(object sender, EventArgs e)
        {
            (sender as Label).ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
        }

        void TextLink_MouseLeave(object sender, EventArgs e)
        {
            (sender as Label).ForeColor = System.Drawing.Color.FromArgb(128, 128, 128);
        }

        void UpdateCurrentDevice()
        {
            DeviceNameLabel.Text = DeviceHelper.GetProductName(App.ViewModel.Product);
            SwitchDevice.OwnerDrawText = DeviceNameLabel.Text;
            CurrentDevicePicture.BackgroundImage = DeviceHelper.GetProductPicture(App.ViewModel.Product);
            DeviceManualLabel.Text = string.Format(EmbeddedResources.GetString("DeviceManual"), DeviceNameLabel.Text);
            DeviceManualLabel.Enabled = true;
            DocumentationLabel.Text = EmbeddedResources.GetString("Documentation");

            // First try to find the manual on the installed language
            localDeviceManual = Path.Combine(App.HomeDirectory, EmbeddedResources.Culture, DeviceHelper.GetProductManual(App.ViewModel.Product));
            // The manual is looked up first in the current culture's folder, then under en-US.
            if (!File.Exists(localDeviceManual))
            {
                // If the manual isn't available on the installed language, try to find the English version
                localDeviceManual = Path.Combine(App.HomeDirectory, "en-US", DeviceHelper.GetProductManual(App.ViewModel.Product));
                if (!File.Exists(localDeviceManual))
                {
                    // With no manual in either folder the link is disabled and a modal warning is
                    // shown, owned by this window if visible, otherwise by its owner.
                    DeviceManualLabel.Enabled = false;
                   
                    using (var helpDialog = new WarningPanel(WarningPanel.WarningPanelButtons.OK))
                    {
                        helpDialog.Text = EmbeddedResources.GetString("NoManualFound");
                        helpDialog.ShowDialog(Visible ? this : Owner);
                    }
                }
            }
        }

        void ShowManual()
        {
            // A missing manual is skipped silently; Process.Start opens the file with its
            // associated program.
            if (File.Exists(localDeviceManual))
            {
                Process.Start(localDeviceManual);
            }
        }

        private void DeviceManualLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowManual();
        }

        /// <summary>
        /// SwitchDevice and DeviceNameLabel share one position and size, and the device-list
        /// handler makes only one visible; OK and CloseButton both call OK_Click.
        /// </summary>
        void InitializeComponent()
        {
            components = new Container();
            OK = new FlatButton();
            Title = new NoPaddingLabel();
            DeviceNameLabel = new NoPaddingLabel();
            SwitchDevice = new FlyoutButton();
            MinimizeBtn = new FlatButton();
            CloseButton = new FlatButton();
            CurrentDevicePicture = new PictureBoxEx();
            DocumentationLabel = new NoPaddingLabel();
            DeviceManualLabel = new LinkLabel();
            toolTip = new ToolTip(components);
            ((ISupportInitialize)CurrentDevicePicture).BeginInit();
            SuspendLayout();
            // 
            // OK
            // 
            OK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            OK.BackColor = Color.White;
            OK.BackgroundImageLayout = ImageLayout.None;
            OK.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            OK.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            OK.ForeColor = Color.Black;
            OK.ImeMode = ImeMode.NoControl;
            OK.Location = new Point(381, 307);
            OK.Name = "OK";
            OK.Size = new Size(60, 28);
            OK.TabIndex = 2;
            OK.Text = "Close";
            OK.UseVisualStyleBackColor = false;
            OK.Click += OK_Click;
            // 
            // Title
            // 
            Title.AutoEllipsis = true;
            Title.BackColor = Color.White;
            Title.Font = new Font("Tahoma", 18F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            Title.ForeColor = Color.Black;
            Title.ImeMode = ImeMode.NoControl;
            Title.Location = new Point(31, 36);
            Title.Name = "Title";
            Title.Size = new Size(238, 25);
            Title.TabIndex = 6;
            Title.Text = "3D mouse supported application not found";
            Title.MouseDown += BaseMouseDown;
            // 
            // DeviceNameLabel
            // 
            DeviceNameLabel.BackColor = Color.Transparent;
            DeviceNameLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            DeviceNameLabel.ForeColor = Color.Black;
            DeviceNameLabel.ImeMode = ImeMode.NoControl;
            DeviceNameLabel.Location = new Point(31, 94);
            DeviceNameLabel.Name = "DeviceNameLabel";
            DeviceNameLabel.Size = new Size(195, 28);
            DeviceNameLabel.TabIndex = 18;
            DeviceNameLabel.MouseDown += BaseMouseDown;
            // 
            // SwitchDevice
            // 
            SwitchDevice.BackColor = Color.White;
            SwitchDevice.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            SwitchDevice.FlatAppearance.MouseDownBackColor = Color.White;
            SwitchDevice.FlatAppearance.MouseOverBackColor = Color.White;
            SwitchDevice.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            SwitchDevice.Location = new Point(31, 94);
            SwitchDevice.Name = "SwitchDevice";
            SwitchDevice.OwnerDrawText = null;
            SwitchDevice.ShowIcon = false;
            SwitchDevice.Size = new Size(195, 28);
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
            MinimizeBtn.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Min_hover;
            MinimizeBtn.Image = Resource.SmartUI_BTN_Min;
            MinimizeBtn.Location = new Point(413, 5);
            MinimizeBtn.Name = "MinimizeBtn";
            MinimizeBtn.Size = new Size(29, 22);
            MinimizeBtn.TabIndex = 21;
            MinimizeBtn.UseVisualStyleBackColor = false;
            MinimizeBtn.Click += MinimizeBtn_Click;
            // 
            // CloseButton
            // 
            CloseButton.BackColor = Color.Transparent;
            CloseButton.FlatAppearance.BorderSize = 0;
            CloseButton.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Close_hover;
            CloseButton.Image = Resource.SmartUI_BTN_Close;
            CloseButton.Location = new Point(442, 5);
            CloseButton.Name = "CloseButton";
            CloseButton.Size = new Size(29, 22);
            CloseButton.TabIndex = 22;
            CloseButton.UseVisualStyleBackColor = false;
            CloseButton.Click += OK_Click;
            // 
            // CurrentDevicePicture
            // 
            CurrentDevicePicture.BackColor = Color.Transparent;
            CurrentDevicePicture.BackgroundImageLayout = ImageLayout.Zoom;
            CurrentDevicePicture.ImeMode = ImeMode.NoControl;
            CurrentDevicePicture.Location = new Point(256, 41);
            CurrentDevicePicture.Name = "CurrentDevicePicture";
            CurrentDevicePicture.Size = new Size(200, 120);
            CurrentDevicePicture.TabIndex = 27;
            CurrentDevicePicture.TabStop = false;
            CurrentDevicePicture.MouseDown += BaseMouseDown;
            // 
            // DocumentationLabel
            // 
            DocumentationLabel.Font = new Font("Tahoma", 14.25F, FontStyle.Regular, GraphicsUnit.Pixel, 204);
            DocumentationLabel.ForeColor = Color.FromArgb(77, 77, 77);
            DocumentationLabel.Location = new Point(31, 185);
            DocumentationLabel.Name = "DocumentationLabel";
            DocumentationLabel.Size = new Size(395, 20);
            DocumentationLabel.TabIndex = 37;
            DocumentationLabel.Text = "DocumentationLabel";
            DocumentationLabel.TextAlign = ContentAlignment.MiddleLeft;
            DocumentationLabel.MouseDown += BaseMouseDown;
            // 
            // DeviceManualLabel
            // 
            DeviceManualLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 204);
            DeviceManualLabel.ForeColor = Color.FromArgb(0, 170, 230);
            DeviceManualLabel.ImageAlign = ContentAlignment.MiddleLeft;
            DeviceManualLabel.LinkBehavior = LinkBehavior.HoverUnderline;
            DeviceManualLabel.LinkColor = Color.FromArgb(0, 170, 230);
            DeviceManualLabel.Location = new Point(28, 212);
            DeviceManualLabel.Name = "DeviceManualLabel";
            DeviceManualLabel.Padding = new Padding(0);
            DeviceManualLabel.Size = new Size(395, 20);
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
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(250, 250, 250);
            BackgroundImage = Resource.SmartUI_BG_Manuals;
            BackgroundImageLayout = ImageLayout.Center;
            ClientSize = new Size(470, 350);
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
            Icon = Resource.Install_3dxicon;
            Name = "ManualsPanel";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "dravaNo Documentation";
            ((ISupportInitialize)CurrentDevicePicture).EndInit();
            ResumeLayout(false);
        }
    }
}
