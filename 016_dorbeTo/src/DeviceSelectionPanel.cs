/*
 * Lets the user pick which kind of device to pair, offering device types chosen from the receiver
 * held by OverviewPanel.Instance. The constructor sizes the window and builds one DevicePanel tile
 * per type, and each tile is wired to a handler that passes the chosen type to
 * OverviewPanel.Instance.ShowPairingPanel. Tiles are deselected whenever the window becomes
 * visible, and Close and Back share one handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace _dorbeTo
{
    public class DeviceSelectionPanel : SingleBorderPanel
    {
        private IContainer components;
        private NoSelectButton CloseBtn;
        private NoSelectButton MinimizeBtn;
        private Label AppName;
        private Label TitleLbl;
        private TransparentLabel PressLbl;
        private NoSelectButton BackBtn;
        private List<DevicePanel> _devices = new List<DevicePanel>();

        public DeviceSelectionPanel()
        {
            InitializeComponent();

            DeviceType[] deviceTypes;
            // Get receiver
            var receiver = OverviewPanel.Instance.Receiver;

            if (receiver.IsIntegratedReceiver)
            {
                BackgroundImage = Properties.Resources.SmartUI_BG_DeviceSelection;
                Size = BackgroundImage.Size;

                // An integrated receiver offers all four types at the background image's width
                // only while fewer than MaxSlotCount - 1 devices are connected or a keyboard is
                // among them. Otherwise it offers only NP in a 543 px wide window. Example:
                // MaxSlotCount 4 with 3 non-keyboard devices gives 3 < 3, which is false, so only
                // NP is offered.
                if (receiver.ConnectedDevices.Count < receiver.MaxSlotCount - 1 || receiver.ConnectedDevices.Exists(d => d.IsKeyboard))
                {
                    Width = BackgroundImage.Width;
                    deviceTypes = new DeviceType[] { DeviceType.SMPW, DeviceType.SMW, DeviceType.CM, DeviceType.NP };
                }
                else
                {
                    Width = 543;
                    deviceTypes = new DeviceType[] { DeviceType.NP };
                }
            }
            else
            {
                deviceTypes = new DeviceType[] { DeviceType.SMPW, DeviceType.SMW, DeviceType.CM };
            }

            AppName.Text = EmbeddedResources.GetString("PairingAppName");
            TitleLbl.Text = EmbeddedResources.GetString("DeviceSelection");

            PressLbl.Text = EmbeddedResources.GetString("SelectDevice");
            PressLbl.Width = Width - 60;
            PressLbl.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Center;

            // Dynamically creates buttons
            var location = new Point(31, 183);
            for (int i = 0; i < deviceTypes.Length; i++)
            {
                var button = new DevicePanel(deviceTypes[i]);
                button.Selectable = true;
                // Tiles sit 226 px apart starting at x 31, so four tiles land at x 31, 257, 483
                // and 709.
                button.Location = location + new Size(226 * i, 0);
                button.TabIndex = i + 1;
                button.TabStop = false;

                button.DeviceClicked += Mouse_DeviceClicked;
                _devices.Add(button);
                Controls.Add(button);
            }

            //back btn
            BackBtn.Text = EmbeddedResources.GetString("Back");
            BackBtn.Width = BackBtn.MeasureText().Width + 56;
            // Back grows with its localized text plus 56 px and keeps its right edge 29 px inside
            // the window: text 40 px wide in a 736 px window gives width 96 at left 611.
            BackBtn.Left = Width - BackBtn.Width - 29;
        }



        private void DeviceSelectionPanel_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                foreach (var d in _devices)
                {
                    d.DeselectDevice();
                }
            }
        }

        private void DeviceSelectionPanel_MouseDown(object sender, MouseEventArgs e)
        {
            BaseMouseDown(sender, e);
        }

        private void MinimizeBtn_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Also handles Back. Without the AddDevice argument it closes this window and re-shows the
        /// owner at the position MeasureLocation computes; with it, every panel is closed.
        /// </summary>
        protected override void CloseBtn_Click(object sender, EventArgs e)
        {
            if (!CmdLineArgs.AddDevice)
            {
                Close();
                Owner.Location = MeasureLocation(Owner);
                Owner.Show();
            }
            else
            {
                CloseAllPanels();
            }
        }

        private void Mouse_DeviceClicked(object sender, EventArgs e)
        {
            var btn = sender as DevicePanel;
            // The tile is deselected before this window and the tile's type are handed to
            // ShowPairingPanel.
            btn.DeselectDevice();

            OverviewPanel.Instance.ShowPairingPanel(this, btn.DeviceType);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            TitleLbl = new System.Windows.Forms.Label();
            AppName = new System.Windows.Forms.Label();
            MinimizeBtn = new _dorbeTo.NoSelectButton();
            CloseBtn = new _dorbeTo.NoSelectButton();
            PressLbl = new _dorbeTo.TransparentLabel();
            BackBtn = new _dorbeTo.NoSelectButton();
            SuspendLayout();
            // 
            // TitleLbl
            // 
            TitleLbl.BackColor = System.Drawing.Color.Transparent;
            TitleLbl.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            TitleLbl.ForeColor = System.Drawing.Color.Black;
            TitleLbl.Location = new System.Drawing.Point(31, 58);
            TitleLbl.Name = "TitleLbl";
            TitleLbl.Size = new System.Drawing.Size(560, 25);
            TitleLbl.TabIndex = 19;
            TitleLbl.Text = "Device Selection";
            TitleLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            TitleLbl.MouseDown += new System.Windows.Forms.MouseEventHandler(DeviceSelectionPanel_MouseDown);
            // 
            // AppName
            // 
            AppName.BackColor = System.Drawing.Color.Transparent;
            AppName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            AppName.ForeColor = System.Drawing.Color.FromArgb(113, 113, 113);
            AppName.Location = new System.Drawing.Point(31, 36);
            AppName.Name = "AppName";
            AppName.Size = new System.Drawing.Size(560, 20);
            AppName.TabIndex = 3;
            AppName.Text = "dravaNo Pairing";
            AppName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            AppName.MouseDown += new System.Windows.Forms.MouseEventHandler(DeviceSelectionPanel_MouseDown);
            // 
            // MinimizeBtn
            // 
            MinimizeBtn.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            MinimizeBtn.BackColor = System.Drawing.Color.Transparent;
            MinimizeBtn.FlatAppearance.BorderSize = 0;
            MinimizeBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            MinimizeBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            MinimizeBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            MinimizeBtn.HoverImage = Properties.Resources.SmartUI_BTN_Min_hover;
            MinimizeBtn.Image = Properties.Resources.SmartUI_BTN_Min;
            MinimizeBtn.Location = new System.Drawing.Point(678, 5);
            MinimizeBtn.Margin = new System.Windows.Forms.Padding(0);
            MinimizeBtn.Name = "MinimizeBtn";
            MinimizeBtn.Size = new System.Drawing.Size(29, 22);
            MinimizeBtn.TabIndex = 6;
            MinimizeBtn.TabStop = false;
            MinimizeBtn.UseVisualStyleBackColor = false;
            MinimizeBtn.Click += new System.EventHandler(MinimizeBtn_Click);
            // 
            // CloseBtn
            // 
            CloseBtn.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            CloseBtn.BackColor = System.Drawing.Color.Transparent;
            CloseBtn.FlatAppearance.BorderSize = 0;
            CloseBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            CloseBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            CloseBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            CloseBtn.HoverImage = Properties.Resources.SmartUI_BTN_Close_hover;
            CloseBtn.Image = Properties.Resources.SmartUI_BTN_Close;
            CloseBtn.Location = new System.Drawing.Point(707, 5);
            CloseBtn.Margin = new System.Windows.Forms.Padding(0);
            CloseBtn.Name = "CloseBtn";
            CloseBtn.Size = new System.Drawing.Size(29, 22);
            CloseBtn.TabIndex = 7;
            CloseBtn.TabStop = false;
            CloseBtn.UseVisualStyleBackColor = false;
            CloseBtn.Click += new System.EventHandler(CloseBtn_Click);
            // 
            // PressLbl
            // 
            PressLbl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            PressLbl.Cursor = System.Windows.Forms.Cursors.Default;
            PressLbl.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            PressLbl.Location = new System.Drawing.Point(31, 129);
            PressLbl.Name = "PressLbl";
            PressLbl.ReadOnly = true;
            PressLbl.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            PressLbl.Size = new System.Drawing.Size(676, 20);
            PressLbl.TabIndex = 27;
            PressLbl.TabStop = false;
            PressLbl.Text = "Select the device you want to add";
            PressLbl.MouseDown += new System.Windows.Forms.MouseEventHandler(DeviceSelectionPanel_MouseDown);
            // 
            // BackBtn
            // 
            BackBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            BackBtn.BackColor = System.Drawing.Color.White;
            BackBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(217, 217, 217);
            BackBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BackBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            BackBtn.HoverImage = null;
            BackBtn.Location = new System.Drawing.Point(601, 446);
            BackBtn.Name = "BackBtn";
            BackBtn.Size = new System.Drawing.Size(105, 28);
            BackBtn.TabIndex = 4;
            BackBtn.TabStop = false;
            BackBtn.Text = "Back";
            BackBtn.UseVisualStyleBackColor = false;
            BackBtn.Click += new System.EventHandler(CloseBtn_Click);
            // 
            // DeviceSelectionPanel
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            BackColor = System.Drawing.Color.FromArgb(250, 243, 245);
            BackgroundImage = Properties.Resources.SmartUI_BG_Pairing;
            BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            ClientSize = new System.Drawing.Size(736, 492);
            Controls.Add(BackBtn);
            Controls.Add(PressLbl);
            Controls.Add(TitleLbl);
            Controls.Add(AppName);
            Controls.Add(MinimizeBtn);
            Controls.Add(CloseBtn);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Icon = Properties.Resources._3dxicon;
            MaximizeBox = false;
            Name = "DeviceSelectionPanel";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "dravaNo Pairing";
            VisibleChanged += new System.EventHandler(DeviceSelectionPanel_VisibleChanged);
            MouseDown += new System.Windows.Forms.MouseEventHandler(DeviceSelectionPanel_MouseDown);
            ResumeLayout(false);
        }
    }
}
