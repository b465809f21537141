namespace _telraNo {
    partial class AboutBox {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.OK = new NoSelectButton();
            this.Copyright = new System.Windows.Forms.Label();
            this.CloseButton = new NoSelectButton();
            this.WindowName = new System.Windows.Forms.Label();
            this._obviRoWareVerLabel = new System.Windows.Forms.Label();
            this._obviRoWinCoreVerLabel = new System.Windows.Forms.Label();
            this.DevicesLabel = new System.Windows.Forms.Label();
            this._obviRoWareVer = new System.Windows.Forms.Label();
            this._obviRoWinCoreVer = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.DevicePanel = new System.Windows.Forms.Panel();
            this.customScrollBar1 = new CustomScrollBar();
            this.UpdateCheckBox = new FlatCheckBox();
            this.UpdateCheckLabel = new NoPaddingLabel();
            this.VersionsLabel = new System.Windows.Forms.Label();
            this.CheckUpdateBtn = new NoSelectButton();
            this.UpdateStatusLabel = new System.Windows.Forms.Label();
            this.UpdateLink = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // OK
            // 
            this.OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OK.BackColor = System.Drawing.Color.White;
            this.OK.CommandImage = null;
            this.OK.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(217, 217, 217);
            this.OK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.OK.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.OK.HoverImage = null;
            this.OK.Location = new System.Drawing.Point(331, 465);
            this.OK.Name = "OK";
            this.OK.OwnerDrawText = null;
            this.OK.RegularImage = null;
            this.OK.Size = new System.Drawing.Size(90, 28);
            this.OK.TabIndex = 13;
            this.OK.Text = "Close";
            this.OK.UseVisualStyleBackColor = false;
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // Copyright
            // 
            this.Copyright.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.Copyright.BackColor = System.Drawing.Color.Transparent;
            this.Copyright.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Copyright.ForeColor = System.Drawing.Color.Gray;
            this.Copyright.Location = new System.Drawing.Point(31, 423);
            this.Copyright.Name = "Copyright";
            this.Copyright.Size = new System.Drawing.Size(390, 14);
            this.Copyright.TabIndex = 15;
            this.Copyright.Text = "© 2013-2016 dravaNo. All rights reserved.";
            this.Copyright.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.Copyright.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.CloseButton.CommandImage = null;
            this.CloseButton.FlatAppearance.BorderSize = 0;
            this.CloseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CloseButton.HoverImage = Resource.SmartUI_BTN_Close_hover;
            this.CloseButton.Image = Resource.SmartUI_BTN_Close;
            this.CloseButton.Location = new System.Drawing.Point(422, 5);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.OwnerDrawText = null;
            this.CloseButton.RegularImage = Resource.SmartUI_BTN_Close;
            this.CloseButton.Size = new System.Drawing.Size(29, 22);
            this.CloseButton.TabIndex = 51;
            this.CloseButton.UseVisualStyleBackColor = false;
            this.CloseButton.Click += new System.EventHandler(this.OK_Click);
            // 
            // WindowName
            // 
            this.WindowName.BackColor = System.Drawing.Color.Transparent;
            this.WindowName.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.WindowName.ForeColor = System.Drawing.Color.Black;
            this.WindowName.Location = new System.Drawing.Point(31, 53);
            this.WindowName.Name = "WindowName";
            this.WindowName.Size = new System.Drawing.Size(360, 25);
            this.WindowName.TabIndex = 52;
            this.WindowName.Text = "About obviRoWare";
            this.WindowName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.WindowName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
            // 
            // _obviRoWareVerLabel
            // 
            this._obviRoWareVerLabel.BackColor = System.Drawing.Color.Transparent;
            this._obviRoWareVerLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this._obviRoWareVerLabel.ForeColor = System.Drawing.Color.FromArgb(126, 126, 126);
            this._obviRoWareVerLabel.Location = new System.Drawing.Point(31, 146);
            this._obviRoWareVerLabel.Name = "_obviRoWareVerLabel";
            this._obviRoWareVerLabel.Size = new System.Drawing.Size(100, 14);
            this._obviRoWareVerLabel.TabIndex = 53;
            this._obviRoWareVerLabel.Text = "obviRoWare";
            this._obviRoWareVerLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
            // 
            // _obviRoWinCoreVerLabel
            // 
            this._obviRoWinCoreVerLabel.BackColor = System.Drawing.Color.Transparent;
            this._obviRoWinCoreVerLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this._obviRoWinCoreVerLabel.ForeColor = System.Drawing.Color.FromArgb(126, 126, 126);
            this._obviRoWinCoreVerLabel.Location = new System.Drawing.Point(31, 165);
            this._obviRoWinCoreVerLabel.Name = "_obviRoWinCoreVerLabel";
            this._obviRoWinCoreVerLabel.Size = new System.Drawing.Size(100, 14);
            this._obviRoWinCoreVerLabel.TabIndex = 54;
            this._obviRoWinCoreVerLabel.Text = "obviRoWinCore";
            this._obviRoWinCoreVerLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
            // 
            // DevicesLabel
            // 
            this.DevicesLabel.BackColor = System.Drawing.Color.Transparent;
            this.DevicesLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.DevicesLabel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            this.DevicesLabel.Location = new System.Drawing.Point(31, 288);
            this.DevicesLabel.Name = "DevicesLabel";
            this.DevicesLabel.Size = new System.Drawing.Size(390, 25);
            this.DevicesLabel.TabIndex = 55;
            this.DevicesLabel.Text = "Devices";
            this.DevicesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.DevicesLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
            // 
            // _obviRoWareVer
            // 
            this._obviRoWareVer.BackColor = System.Drawing.Color.Transparent;
            this._obviRoWareVer.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this._obviRoWareVer.ForeColor = System.Drawing.Color.FromArgb(126, 126, 126);
            this._obviRoWareVer.Location = new System.Drawing.Point(140, 146);
            this._obviRoWareVer.Name = "_obviRoWareVer";
            this._obviRoWareVer.Size = new System.Drawing.Size(100, 14);
            this._obviRoWareVer.TabIndex = 56;
            this._obviRoWareVer.Text = "10.X.X";
            this._obviRoWareVer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
            // 
            // _obviRoWinCoreVer
            // 
            this._obviRoWinCoreVer.BackColor = System.Drawing.Color.Transparent;
            this._obviRoWinCoreVer.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this._obviRoWinCoreVer.ForeColor = System.Drawing.Color.FromArgb(126, 126, 126);
            this._obviRoWinCoreVer.Location = new System.Drawing.Point(140, 165);
            this._obviRoWinCoreVer.Name = "_obviRoWinCoreVer";
            this._obviRoWinCoreVer.Size = new System.Drawing.Size(100, 14);
            this._obviRoWinCoreVer.TabIndex = 57;
            this._obviRoWinCoreVer.Text = "17.X.X";
            this._obviRoWinCoreVer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.DevicePanel);
            this.panel1.Location = new System.Drawing.Point(31, 323);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(360, 80);
            this.panel1.TabIndex = 59;
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
            // 
            // DevicePanel
            // 
            this.DevicePanel.BackColor = System.Drawing.Color.Transparent;
            this.DevicePanel.Location = new System.Drawing.Point(0, 0);
            this.DevicePanel.Name = "DevicePanel";
            this.DevicePanel.Size = new System.Drawing.Size(360, 1);
            this.DevicePanel.TabIndex = 0;
            this.DevicePanel.SizeChanged += new System.EventHandler(this.DevicePanel_SizeChanged);
            this.DevicePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
            // 
            // customScrollBar1
            // 
            this.customScrollBar1.Location = new System.Drawing.Point(411, 323);
            this.customScrollBar1.Name = "customScrollBar1";
            this.customScrollBar1.Size = new System.Drawing.Size(9, 80);
            this.customScrollBar1.TabIndex = 60;
            this.customScrollBar1.Visible = false;
            this.customScrollBar1.ScrollModified += new System.Windows.Forms.ScrollEventHandler(this.customScrollBar1_ScrollModified);
            // 
            // UpdateCheckBox
            // 
            this.UpdateCheckBox.Location = new System.Drawing.Point(31, 189);
            this.UpdateCheckBox.Name = "UpdateCheckBox";
            this.UpdateCheckBox.Size = new System.Drawing.Size(14, 14);
            this.UpdateCheckBox.TabIndex = 62;
            this.UpdateCheckBox.Text = "flatCheckBox1";
            this.UpdateCheckBox.UseVisualStyleBackColor = true;
            this.UpdateCheckBox.CheckedChanged += new System.EventHandler(this.UpdateCheckBox_CheckedChanged);
            // 
            // UpdateCheckLabel
            // 
            this.UpdateCheckLabel.BackColor = System.Drawing.Color.Transparent;
            this.UpdateCheckLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.UpdateCheckLabel.ForeColor = System.Drawing.Color.FromArgb(126, 126, 126);
            this.UpdateCheckLabel.Location = new System.Drawing.Point(55, 189);
            this.UpdateCheckLabel.Name = "UpdateCheckLabel";
            this.UpdateCheckLabel.RightAlignment = false;
            this.UpdateCheckLabel.Size = new System.Drawing.Size(366, 14);
            this.UpdateCheckLabel.TabIndex = 63;
            this.UpdateCheckLabel.Text = "Automatically check for updates";
            this.UpdateCheckLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
            // 
            // VersionsLabel
            // 
            this.VersionsLabel.BackColor = System.Drawing.Color.Transparent;
            this.VersionsLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.VersionsLabel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            this.VersionsLabel.Location = new System.Drawing.Point(31, 110);
            this.VersionsLabel.Name = "VersionsLabel";
            this.VersionsLabel.Size = new System.Drawing.Size(390, 25);
            this.VersionsLabel.TabIndex = 64;
            this.VersionsLabel.Text = "Software versions";
            this.VersionsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.VersionsLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
            // 
            // CheckUpdateBtn
            // 
            this.CheckUpdateBtn.BackColor = System.Drawing.Color.White;
            this.CheckUpdateBtn.CommandImage = null;
            this.CheckUpdateBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(217, 217, 217);
            this.CheckUpdateBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CheckUpdateBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.CheckUpdateBtn.ForeColor = System.Drawing.Color.Black;
            this.CheckUpdateBtn.HoverImage = null;
            this.CheckUpdateBtn.Location = new System.Drawing.Point(31, 213);
            this.CheckUpdateBtn.Margin = new System.Windows.Forms.Padding(0);
            this.CheckUpdateBtn.Name = "CheckUpdateBtn";
            this.CheckUpdateBtn.OwnerDrawText = "";
            this.CheckUpdateBtn.RegularImage = null;
            this.CheckUpdateBtn.Size = new System.Drawing.Size(120, 28);
            this.CheckUpdateBtn.TabIndex = 65;
            this.CheckUpdateBtn.Text = "Check for update";
            this.CheckUpdateBtn.UseVisualStyleBackColor = false;
            this.CheckUpdateBtn.Click += new System.EventHandler(this.CheckUpdateBtn_Click);
            // 
            // UpdateStatusLabel
            // 
            this.UpdateStatusLabel.BackColor = System.Drawing.Color.Transparent;
            this.UpdateStatusLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.UpdateStatusLabel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            this.UpdateStatusLabel.Location = new System.Drawing.Point(31, 251);
            this.UpdateStatusLabel.Name = "UpdateStatusLabel";
            this.UpdateStatusLabel.Size = new System.Drawing.Size(390, 14);
            this.UpdateStatusLabel.TabIndex = 66;
            this.UpdateStatusLabel.TabStop = true;
            this.UpdateStatusLabel.Text = "Update status";
            this.UpdateStatusLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
            // 
            // UpdateLink
            // 
            this.UpdateLink.BackColor = System.Drawing.Color.Transparent;
            this.UpdateLink.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Pixel);
            this.UpdateLink.ForeColor = System.Drawing.Color.FromArgb(0, 170, 230);
            this.UpdateLink.Location = new System.Drawing.Point(140, 251);
            this.UpdateLink.Name = "UpdateLink";
            this.UpdateLink.Size = new System.Drawing.Size(150, 14);
            this.UpdateLink.TabIndex = 67;
            this.UpdateLink.TabStop = true;
            this.UpdateLink.Text = "Update link";
            this.UpdateLink.Click += new System.EventHandler(this.UpdateLink_Click);
            this.UpdateLink.MouseEnter += new System.EventHandler(this.UpdateLink_MouseEnter);
            this.UpdateLink.MouseLeave += new System.EventHandler(this.UpdateLink_MouseLeave);
            // 
            // AboutBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            this.BackgroundImage = Resource.SmartUI_BG_About;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(452, 510);
            this.Controls.Add(this.UpdateLink);
            this.Controls.Add(this.UpdateStatusLabel);
            this.Controls.Add(this.CheckUpdateBtn);
            this.Controls.Add(this.VersionsLabel);
            this.Controls.Add(this.UpdateCheckLabel);
            this.Controls.Add(this.UpdateCheckBox);
            this.Controls.Add(this.customScrollBar1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this._obviRoWinCoreVer);
            this.Controls.Add(this._obviRoWareVer);
            this.Controls.Add(this.DevicesLabel);
            this.Controls.Add(this._obviRoWinCoreVerLabel);
            this.Controls.Add(this._obviRoWareVerLabel);
            this.Controls.Add(this.WindowName);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.Copyright);
            this.Controls.Add(this.OK);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "AboutBox";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AboutBox_FormClosing);
            this.Load += new System.EventHandler(this.AboutBox_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseWheel);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private NoSelectButton OK;
        private System.Windows.Forms.Label Copyright;
        private NoSelectButton CloseButton;
        private System.Windows.Forms.Label WindowName;
        private System.Windows.Forms.Label _obviRoWareVerLabel;
        private System.Windows.Forms.Label _obviRoWinCoreVerLabel;
        private System.Windows.Forms.Label DevicesLabel;
        private System.Windows.Forms.Panel panel1;
        private CustomScrollBar customScrollBar1;
        private System.Windows.Forms.Panel DevicePanel;
        private FlatCheckBox UpdateCheckBox;
        private NoPaddingLabel UpdateCheckLabel;
        private System.Windows.Forms.Label _obviRoWareVer;
        private System.Windows.Forms.Label _obviRoWinCoreVer;
        private System.Windows.Forms.Label VersionsLabel;
        private NoSelectButton CheckUpdateBtn;
        private System.Windows.Forms.Label UpdateStatusLabel;
        private System.Windows.Forms.Label UpdateLink;
    }
}
