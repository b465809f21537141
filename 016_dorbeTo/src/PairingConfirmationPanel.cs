/*
 * Shows a pairing confirmation form that waits for input from a newly paired device before the
 * user may continue. The constructor starts tracking the device through OverviewPanel and
 * subscribes to its data event. It also localises the text, picks an image for the device type and
 * sizes the buttons. For mice and keyboards it registers raw input so WM_INPUT reaches WndProc,
 * which hands each message to the device context. Each data value goes to CheckConfirmation, which
 * moves the progress bar and enables Continue. Back, Continue and confirmed Close all stop
 * tracking every device before leaving.
 */
namespace _dorbeTo
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class PairingConfirmationPanel : SingleBorderPanel
    {
        private IntPtr _deviceHandle = IntPtr.Zero;
        private DeviceContext _device;
        /// <summary>
        /// Divides non-mouse values to scale the bar: a value of 175 fills half, 190 of the 380
        /// pixels.
        /// </summary>
        private const float MaximumAxisValue = 350f;

        public PairingConfirmationPanel(DevicePathEx devicePath)
        {
            this.InitializeComponent();

            // The tracked context is kept in _device and is read by every handler below.
            _device = OverviewPanel.Instance.StartTracking(devicePath);
            _device.OnDataReceived += CheckConfirmation;

            var message = String.Empty;
            // The message is picked by whether the device is a mouse, and any "{0}" in it becomes
            // the device's name.
            message = EmbeddedResources.GetString(_device.IsMouse ? "MoveMouse" : "MoveSensor");
            message = message.Replace("{0}", DeviceInfo.GetDeviceName(_device.Type));

            AppName.Text = EmbeddedResources.GetString("PairingAppName");
            TitleLbl.Text = EmbeddedResources.GetString("PairingConfirmation");
            MoveSensorLbl.Text = message;
            BackBtn.Text = EmbeddedResources.GetString("Back");
            ContinueBtn.Text = EmbeddedResources.GetString("Continue");

            this.PressLbl.Clear();
            this.PressLbl.SelectionAlignment = HorizontalAlignment.Center;
            // After Clear, setting SelectedText inserts the text with the centred alignment just
            // chosen.
            this.PressLbl.SelectedText = EmbeddedResources.GetString(_device.IsMouse ? "MousePressBack" : "PressBack");

            // Load all the device confirmation images we have
            if (_device.Type == DeviceType.CMCW)
            {
                DeviceConfirmationImg.Image = Properties.Resources.SmartUI_pairingconfirmation_Euclid7;
            }
            else if (_device.Type == DeviceType.CMPW)
            {
                DeviceConfirmationImg.Image = Properties.Resources.SmartUI_pairingconfirmation_Euclid3;
            }
            else if (_device.Type == DeviceType.CMPWL)
            {
                DeviceConfirmationImg.Image = Properties.Resources.SmartUI_pairingconfirmation_Euclid6;
            }
            else if (_device.Type == DeviceType.CMW)
            {
                DeviceConfirmationImg.Image = Properties.Resources.SmartUI_pairingconfirmation_cmw;
            }
            else if (!_device.IsMouse)
            {
                DeviceConfirmationImg.Image = Properties.Resources.SmartUI_pairingconfirmation_cap;
            }
            else
            {
                // Any mouse type not matched above makes the constructor throw, so the form is
                // never built.
                throw new NotImplementedException("Unsupported device type " + _device.Type.ToString());
            }
            // Resize and Re-position button for translation
            ContinueBtn.Width = ContinueBtn.MeasureText().Width + 56;    // 28px padding
            ContinueBtn.Left = this.Width - ContinueBtn.Width - 29;
            BackBtn.Width = BackBtn.MeasureText().Width + 56;            // 28px padding
            BackBtn.Left = ContinueBtn.Left - BackBtn.Width - 10; // 10px spacing

            if (_device.IsMouse || _device.IsKeyboard)
            {
                // Entry 0 asks for the generic desktop page's keyboard or mouse usage, and entry 1
                // for the consumer control page. Because the count is 2 only for keyboards, entry
                // 1 is registered only then. RIDEV_INPUTSINK delivers input even when this window
                // is not in the foreground.
                NativeMethods.RawInputDevice[] rid = new NativeMethods.RawInputDevice[2];
                rid[0].usUsagePage = 0x01;
                rid[0].usUsage = _device.IsKeyboard ? (ushort)0x06 : (ushort)0x02;
                rid[0].dwFlags = NativeMethods.WRI.RawInputDevice.RIDEV_INPUTSINK;
                rid[0].hwndTarget = Handle;
                rid[1].usUsagePage = 0x0C;
                rid[1].usUsage = 0x0001;
                rid[1].dwFlags = NativeMethods.WRI.RawInputDevice.RIDEV_INPUTSINK;
                rid[1].hwndTarget = Handle;
                uint numberOfDevices = (uint)(_device.IsKeyboard ? 2 : 1);
                if (NativeMethods.RegisterRawInputDevices(rid, numberOfDevices, (uint)System.Runtime.InteropServices.Marshal.SizeOf(rid[0])) == false)
                {
                    Log.WriteLine("Failed to register raw input device(s).");
                    throw new ApplicationException("Failed to register raw input device(s).");
                }
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Only WM_INPUT messages are dispatched, and only once a device exists. Every message
            // still reaches the base handler.
            if (DeviceContext.GetWmInputMessage(ref m) && _device != null)
            {
                _device.DispatchWmInputMessage();
            }
            base.WndProc(ref m);
        }

        void DeviceConfirmationImg_VisibleChanged(object sender, EventArgs e)
        {
            // Checks the form's own visibility: each time it is shown, the bar empties and
            // Continue is disabled until new input arrives.
            if (this.Visible)
            {
                ProgressBar.Width = 0;
                ContinueBtn.Enabled = false;                
            }
        }

        void MainPanel_MouseDown(object sender, MouseEventArgs e)
        {
            BaseMouseDown(sender, e);
        }

        void MinimizeBtn_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        protected override void CloseBtn_Click(object sender, EventArgs e)
        {
            // The form closes only if the user answers Yes.
            if (AlertPanel.Show(EmbeddedResources.GetString("AskClose"), AlertPanelButtons.YesNo) != DialogResult.Yes)
                return;
            
            OverviewPanel.Instance.StopTrackingAll();
            CloseAllPanels();
        }

        void BackBtn_Click(object sender, EventArgs e)
        {
            OverviewPanel.Instance.StopTrackingAll();
            
            Close();
            // The owner is repositioned before it is shown again after this form closes.
            Owner.Location = MeasureLocation(Owner);
            Owner.Show();
        }

        void ContinueBtn_Click(object sender, EventArgs e)
        {
            OverviewPanel.Instance.StopTrackingAll();
            // Tracking stops before the next dialog opens, passing it the device type.
            this.ShowDialog<PairingConfirmedPanel, DeviceType>(_device.Type);
        }

        void CheckConfirmation(int value)
        {
            if (this.InvokeRequired)
            {
                // Invoke runs the same method on the UI thread and waits for it. The return keeps
                // the caller's thread from touching controls.
                this.Invoke(new Action(() => { CheckConfirmation(value); }));
                return;
            }

            if (_device.IsMouse || _device.IsKeyboard)
            {
                // For mice and keyboards, any event confirms. The bar then grows by each value and
                // stops at its 380 px maximum width.
                if (ContinueBtn.Enabled == false)
                {
                    ConfirmPairing();
                }

                ProgressBar.Width = Math.Min(ProgressBar.Width + value, ProgressBar.MaximumSize.Width);
            }
            else
            {
                // Confirm pairing if value is more than 1%
                if (ContinueBtn.Enabled == false && value > 3.5f)
                {
                    ConfirmPairing();
                }

                // The bar is set rather than added to: a value of 35 gives 0.1 × 380 = 38 px, and
                // any value of 350 or more fills it.
                ProgressBar.Width = (int)(Math.Min(value / MaximumAxisValue, 1F) * ProgressBar.MaximumSize.Width);
            }
        }

        void ConfirmPairing()
        {
            BackBtn.Enabled = false;
            // Once Continue is enabled, the checks in CheckConfirmation stop ConfirmPairing from
            // running again.
            ContinueBtn.Enabled = true;
            if (TabMode) { this.SelectNextControl(BackBtn, true, true, true, true); }            
            this.PressLbl.Rtf = EmbeddedResources.GetString("PairingConfirmed");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ProgressBar sits exactly over ProgressBarImg and starts at width 0. Since earlier added
        /// controls sit higher in z-order, the coloured bar draws over its background image.
        /// </summary>
        void InitializeComponent()
        {
            this.DeviceConfirmationImg = new System.Windows.Forms.PictureBox();
            this.ContinueBtn = new _dorbeTo.NoSelectButton();
            this.TitleLbl = new System.Windows.Forms.Label();
            this.AppName = new System.Windows.Forms.Label();
            this.MinimizeBtn = new _dorbeTo.NoSelectButton();
            this.CloseBtn = new _dorbeTo.NoSelectButton();
            this.PressLbl = new _dorbeTo.TransparentLabel();
            this.BackBtn = new _dorbeTo.NoSelectButton();
            this.MoveSensorLbl = new System.Windows.Forms.Label();
            this.ProgressBarImg = new System.Windows.Forms.PictureBox();
            this.ProgressBar = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.DeviceConfirmationImg)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProgressBarImg)).BeginInit();
            this.SuspendLayout();
            // 
            // DeviceConfirmationImg
            // 
            this.DeviceConfirmationImg.BackColor = System.Drawing.Color.Transparent;
            this.DeviceConfirmationImg.Image = global::_dorbeTo.Properties.Resources.SmartUI_pairingconfirmation_cap;
            this.DeviceConfirmationImg.Location = new System.Drawing.Point(219, 179);
            this.DeviceConfirmationImg.Name = "DeviceConfirmationImg";
            this.DeviceConfirmationImg.Size = new System.Drawing.Size(300, 140);
            this.DeviceConfirmationImg.TabIndex = 25;
            this.DeviceConfirmationImg.TabStop = false;
            this.DeviceConfirmationImg.VisibleChanged += new System.EventHandler(this.DeviceConfirmationImg_VisibleChanged);
            this.DeviceConfirmationImg.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // ContinueBtn
            // 
            this.ContinueBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ContinueBtn.BackColor = System.Drawing.Color.White;
            this.ContinueBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.ContinueBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ContinueBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.ContinueBtn.HoverImage = null;
            this.ContinueBtn.Location = new System.Drawing.Point(599, 447);
            this.ContinueBtn.Name = "ContinueBtn";
            this.ContinueBtn.Size = new System.Drawing.Size(105, 28);
            this.ContinueBtn.TabIndex = 2;
            this.ContinueBtn.TabStop = false;
            this.ContinueBtn.Text = "Continue";
            this.ContinueBtn.UseVisualStyleBackColor = false;
            this.ContinueBtn.Click += new System.EventHandler(this.ContinueBtn_Click);
            // 
            // TitleLbl
            // 
            this.TitleLbl.BackColor = System.Drawing.Color.Transparent;
            this.TitleLbl.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.TitleLbl.ForeColor = System.Drawing.Color.Black;
            this.TitleLbl.Location = new System.Drawing.Point(31, 58);
            this.TitleLbl.Name = "TitleLbl";
            this.TitleLbl.Size = new System.Drawing.Size(460, 25);
            this.TitleLbl.TabIndex = 19;
            this.TitleLbl.Text = "Pairing Confirmation";
            this.TitleLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.TitleLbl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // AppName
            // 
            this.AppName.BackColor = System.Drawing.Color.Transparent;
            this.AppName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.AppName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(113)))), ((int)(((byte)(113)))));
            this.AppName.Location = new System.Drawing.Point(31, 36);
            this.AppName.Name = "AppName";
            this.AppName.Size = new System.Drawing.Size(460, 20);
            this.AppName.TabIndex = 3;
            this.AppName.Text = "dravaNo Pairing";
            this.AppName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.AppName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // MinimizeBtn
            // 
            this.MinimizeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.MinimizeBtn.BackColor = System.Drawing.Color.Transparent;
            this.MinimizeBtn.FlatAppearance.BorderSize = 0;
            this.MinimizeBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.MinimizeBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.MinimizeBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.MinimizeBtn.HoverImage = global::_dorbeTo.Properties.Resources.SmartUI_BTN_Min_hover;
            this.MinimizeBtn.Image = global::_dorbeTo.Properties.Resources.SmartUI_BTN_Min;
            this.MinimizeBtn.Location = new System.Drawing.Point(676, 4);
            this.MinimizeBtn.Margin = new System.Windows.Forms.Padding(0);
            this.MinimizeBtn.Name = "MinimizeBtn";
            this.MinimizeBtn.Size = new System.Drawing.Size(29, 22);
            this.MinimizeBtn.TabIndex = 3;
            this.MinimizeBtn.TabStop = false;
            this.MinimizeBtn.UseVisualStyleBackColor = false;
            this.MinimizeBtn.Click += new System.EventHandler(this.MinimizeBtn_Click);
            // 
            // CloseBtn
            // 
            this.CloseBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseBtn.BackColor = System.Drawing.Color.Transparent;
            this.CloseBtn.FlatAppearance.BorderSize = 0;
            this.CloseBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.CloseBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.CloseBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CloseBtn.HoverImage = global::_dorbeTo.Properties.Resources.SmartUI_BTN_Close_hover;
            this.CloseBtn.Image = global::_dorbeTo.Properties.Resources.SmartUI_BTN_Close;
            this.CloseBtn.Location = new System.Drawing.Point(705, 4);
            this.CloseBtn.Margin = new System.Windows.Forms.Padding(0);
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.Size = new System.Drawing.Size(29, 22);
            this.CloseBtn.TabIndex = 4;
            this.CloseBtn.TabStop = false;
            this.CloseBtn.UseVisualStyleBackColor = false;
            this.CloseBtn.Click += new System.EventHandler(this.CloseBtn_Click);
            // 
            // PressLbl
            // 
            this.PressLbl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.PressLbl.Cursor = System.Windows.Forms.Cursors.Default;
            this.PressLbl.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.PressLbl.Location = new System.Drawing.Point(31, 375);
            this.PressLbl.Name = "PressLbl";
            this.PressLbl.ReadOnly = true;
            this.PressLbl.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.PressLbl.Size = new System.Drawing.Size(674, 40);
            this.PressLbl.TabIndex = 27;
            this.PressLbl.TabStop = false;
            this.PressLbl.Text = "If the bar above does not move when you touch the sensor cap, please press \"Back\" " +
    "to restart the pairing process.";
            this.PressLbl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // BackBtn
            // 
            this.BackBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BackBtn.BackColor = System.Drawing.Color.White;
            this.BackBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.BackBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BackBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.BackBtn.HoverImage = null;
            this.BackBtn.Location = new System.Drawing.Point(488, 447);
            this.BackBtn.Name = "BackBtn";
            this.BackBtn.Size = new System.Drawing.Size(105, 28);
            this.BackBtn.TabIndex = 1;
            this.BackBtn.TabStop = false;
            this.BackBtn.Text = "Back";
            this.BackBtn.UseVisualStyleBackColor = false;
            this.BackBtn.Click += new System.EventHandler(this.BackBtn_Click);
            // 
            // MoveSensorLbl
            // 
            this.MoveSensorLbl.BackColor = System.Drawing.Color.Transparent;
            this.MoveSensorLbl.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.MoveSensorLbl.ForeColor = System.Drawing.Color.Black;
            this.MoveSensorLbl.Location = new System.Drawing.Point(31, 129);
            this.MoveSensorLbl.Name = "MoveSensorLbl";
            this.MoveSensorLbl.Size = new System.Drawing.Size(674, 40);
            this.MoveSensorLbl.TabIndex = 32;
            this.MoveSensorLbl.Text = "To confirm the correct pairing of your SpaceMouse, please move the sensor cap.";
            this.MoveSensorLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.MoveSensorLbl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // ProgressBarImg
            // 
            this.ProgressBarImg.BackColor = System.Drawing.Color.Transparent;
            this.ProgressBarImg.Image = global::_dorbeTo.Properties.Resources.SmartUI_pairingconfirmation_progress_bar_bg;
            this.ProgressBarImg.Location = new System.Drawing.Point(178, 324);
            this.ProgressBarImg.Name = "ProgressBarImg";
            this.ProgressBarImg.Size = new System.Drawing.Size(380, 20);
            this.ProgressBarImg.TabIndex = 33;
            this.ProgressBarImg.TabStop = false;
            this.ProgressBarImg.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // ProgressBar
            // 
            this.ProgressBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(170)))), ((int)(((byte)(230)))));
            this.ProgressBar.Location = new System.Drawing.Point(178, 324);
            this.ProgressBar.MaximumSize = new System.Drawing.Size(380, 20);
            this.ProgressBar.Name = "ProgressBar";
            this.ProgressBar.Size = new System.Drawing.Size(0, 20);
            this.ProgressBar.TabIndex = 34;
            this.ProgressBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // PairingConfirmationPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(243)))), ((int)(((byte)(245)))));
            this.BackgroundImage = global::_dorbeTo.Properties.Resources.SmartUI_BG_Pairing;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(734, 490);
            this.Controls.Add(this.PressLbl);
            this.Controls.Add(this.ProgressBar);
            this.Controls.Add(this.ProgressBarImg);
            this.Controls.Add(this.MoveSensorLbl);
            this.Controls.Add(this.BackBtn);
            this.Controls.Add(this.DeviceConfirmationImg);
            this.Controls.Add(this.ContinueBtn);
            this.Controls.Add(this.TitleLbl);
            this.Controls.Add(this.AppName);
            this.Controls.Add(this.MinimizeBtn);
            this.Controls.Add(this.CloseBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = global::_dorbeTo.Properties.Resources._3dxicon;
            this.MaximizeBox = false;
            this.Name = "PairingConfirmationPanel";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "dravaNo Pairing";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.DeviceConfirmationImg)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProgressBarImg)).EndInit();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private NoSelectButton CloseBtn;
        private NoSelectButton MinimizeBtn;
        private System.Windows.Forms.Label AppName;
        private System.Windows.Forms.Label TitleLbl;
        private NoSelectButton ContinueBtn;
        private System.Windows.Forms.PictureBox DeviceConfirmationImg;
        private TransparentLabel PressLbl;
        private NoSelectButton BackBtn;
        private System.Windows.Forms.Label MoveSensorLbl;
        private System.Windows.Forms.PictureBox ProgressBarImg;
        private System.Windows.Forms.Panel ProgressBar;
    }
}
