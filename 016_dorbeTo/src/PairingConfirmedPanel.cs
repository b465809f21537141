/*
 * Confirms that a device of the given type was paired, showing its name in a centered message and
 * its image from DevicePanel.GetDeviceImage. The title-bar close asks a yes/no question before
 * closing all panels. The bottom button either closes this window and its owner and re-shows
 * OverviewPanel.Instance, or closes all panels when run with AddDevice or for a receiver whose
 * IsDR is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace _dorbeTo
{
    public class PairingConfirmedPanel : SingleBorderPanel
    {
        private IContainer components;
        private NoSelectButton CloseBtn;
        private NoSelectButton MinimizeBtn;
        private Label AppName;
        private Label TitleLbl;
        private NoSelectButton ContinueBtn;
        private TransparentLabel PressLbl;
        private PictureBox DeviceImg;

        public PairingConfirmedPanel(DeviceType confirmedDeviceType)
        {
            InitializeComponent();

            AppName.Text = EmbeddedResources.GetString("PairingAppName");
            TitleLbl.Text = EmbeddedResources.GetString("PairingConfirmedPanelName");
            ContinueBtn.Text = EmbeddedResources.GetString("Close");

            // Clearing first and inserting through SelectedText after setting SelectionAlignment
            // lets the centering apply to the new text; the DevicePaired format receives the
            // device name.
            PressLbl.Clear();
            PressLbl.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            PressLbl.SelectedText = string.Format(EmbeddedResources.GetString("DevicePaired"), DeviceInfo.GetDeviceName(confirmedDeviceType));

            ContinueBtn.Width = ContinueBtn.MeasureText().Width + 56;
            // Button width is the text width plus 56 px, with its right edge 29 px inside the
            // window.
            ContinueBtn.Left = this.Width - ContinueBtn.Width - 29;


            DeviceImg.Image = DevicePanel.GetDeviceImage(confirmedDeviceType);

        }

        private void PairingConfirmedPanel_MouseDown(object sender, MouseEventArgs e)
        {
            BaseMouseDown(sender, e);
        }

        private void MinimizeBtn_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        protected override void CloseBtn_Click(object sender, EventArgs e)
        {
            if(AlertPanel.Show(EmbeddedResources.GetString("AskClose"), AlertPanelButtons.YesNo) == DialogResult.Yes)
            {
                CloseAllPanels();
            }
        }

        private void ContinueBtn_Click(object sender, EventArgs e)
        {
            // Control returns to the overview window, placed by MeasureLocation, only outside
            // AddDevice mode and for a receiver without IsDR.
            if (!CmdLineArgs.AddDevice && !OverviewPanel.Instance.Receiver.IsDR)
            {
                Close();
                Owner.Close();

                OverviewPanel.Instance.Location = MeasureLocation(OverviewPanel.Instance);
                OverviewPanel.Instance.Show();
            }
            else
            {
                CloseAllPanels();
            }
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
            ContinueBtn = new NoSelectButton();
            TitleLbl = new System.Windows.Forms.Label();
            AppName = new System.Windows.Forms.Label();
            MinimizeBtn = new _dorbeTo.NoSelectButton();
            CloseBtn = new _dorbeTo.NoSelectButton();
            PressLbl = new _dorbeTo.TransparentLabel();
            DeviceImg = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)DeviceImg).BeginInit();
            SuspendLayout();
            // 
            // ContinueBtn
            // 
            ContinueBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            ContinueBtn.BackColor = System.Drawing.Color.White;
            ContinueBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(217, 217, 217);
            ContinueBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ContinueBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            ContinueBtn.HoverImage = null;
            ContinueBtn.Location = new System.Drawing.Point(599, 444);
            ContinueBtn.Name = "CloseButton";
            ContinueBtn.Size = new System.Drawing.Size(105, 28);
            ContinueBtn.TabIndex = 2;
            ContinueBtn.TabStop = false;
            ContinueBtn.Text = "Close";
            ContinueBtn.UseVisualStyleBackColor = false;
            ContinueBtn.Click += new System.EventHandler(ContinueBtn_Click);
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
            TitleLbl.Text = "Pairing Confirmed";
            TitleLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            TitleLbl.MouseDown += new System.Windows.Forms.MouseEventHandler(PairingConfirmedPanel_MouseDown);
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
            AppName.MouseDown += new System.Windows.Forms.MouseEventHandler(PairingConfirmedPanel_MouseDown);
            // 
            // MinimizeBtn
            // 
            MinimizeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            MinimizeBtn.BackColor = System.Drawing.Color.Transparent;
            MinimizeBtn.FlatAppearance.BorderSize = 0;
            MinimizeBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            MinimizeBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            MinimizeBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            MinimizeBtn.HoverImage = Properties.Resources.SmartUI_BTN_Min_hover;
            MinimizeBtn.Image = Properties.Resources.SmartUI_BTN_Min;
            MinimizeBtn.Location = new System.Drawing.Point(675, 4);
            MinimizeBtn.Margin = new System.Windows.Forms.Padding(0);
            MinimizeBtn.Name = "MinimizeBtn";
            MinimizeBtn.Size = new System.Drawing.Size(29, 22);
            MinimizeBtn.TabIndex = 3;
            MinimizeBtn.TabStop = false;
            MinimizeBtn.UseVisualStyleBackColor = false;
            MinimizeBtn.Click += new System.EventHandler(MinimizeBtn_Click);
            // 
            // CloseBtn
            // 
            CloseBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            CloseBtn.BackColor = System.Drawing.Color.Transparent;
            CloseBtn.FlatAppearance.BorderSize = 0;
            CloseBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            CloseBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            CloseBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            CloseBtn.HoverImage = Properties.Resources.SmartUI_BTN_Close_hover;
            CloseBtn.Image = Properties.Resources.SmartUI_BTN_Close;
            CloseBtn.Location = new System.Drawing.Point(704, 4);
            CloseBtn.Margin = new System.Windows.Forms.Padding(0);
            CloseBtn.Name = "CloseBtn";
            CloseBtn.Size = new System.Drawing.Size(29, 22);
            CloseBtn.TabIndex = 4;
            CloseBtn.TabStop = false;
            CloseBtn.UseVisualStyleBackColor = false;
            CloseBtn.Click += new System.EventHandler(CloseBtn_Click);
            // 
            // PressLbl
            // 
            PressLbl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            PressLbl.Cursor = System.Windows.Forms.Cursors.Default;
            PressLbl.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            PressLbl.Location = new System.Drawing.Point(31, 314);
            PressLbl.Name = "PressLbl";
            PressLbl.ReadOnly = true;
            PressLbl.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            PressLbl.Size = new System.Drawing.Size(674, 20);
            PressLbl.TabIndex = 27;
            PressLbl.TabStop = false;
            PressLbl.Text = "If the bar above does not move when you touch the sensor cap, please press \"Back\" " +
    "to restart the pairing process.";
            PressLbl.MouseDown += new System.Windows.Forms.MouseEventHandler(PairingConfirmedPanel_MouseDown);
            // 
            // DeviceImg
            // 
            DeviceImg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            DeviceImg.BackColor = System.Drawing.Color.Transparent;
            DeviceImg.Location = new System.Drawing.Point(268, 181);
            DeviceImg.Name = "DeviceImg";
            DeviceImg.Size = new System.Drawing.Size(200, 120);
            DeviceImg.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            DeviceImg.TabIndex = 28;
            DeviceImg.TabStop = false;
            DeviceImg.MouseDown += new System.Windows.Forms.MouseEventHandler(PairingConfirmedPanel_MouseDown);
            // 
            // PairingConfirmedPanel
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            BackColor = System.Drawing.Color.FromArgb(250, 243, 245);
            BackgroundImage = Properties.Resources.SmartUI_BG_Pairing;
            BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            ClientSize = new System.Drawing.Size(734, 490);
            Controls.Add(DeviceImg);
            Controls.Add(PressLbl);
            Controls.Add(ContinueBtn);
            Controls.Add(TitleLbl);
            Controls.Add(AppName);
            Controls.Add(MinimizeBtn);
            Controls.Add(CloseBtn);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Icon = Properties.Resources._3dxicon;
            MaximizeBox = false;
            Name = "PairingConfirmedPanel";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "dravaNo Pairing";
            MouseDown += new System.Windows.Forms.MouseEventHandler(PairingConfirmedPanel_MouseDown);
            ((System.ComponentModel.ISupportInitialize)DeviceImg).EndInit();
            ResumeLayout(false);
        }
    }
}
