namespace BriteZa.SmartUi
{
  partial class AboutBox
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.OK = new FlatButton();
      this.Copyright = new System.Windows.Forms.Label();
      this.CloseButton = new FlatButton();
      this.WindowName = new System.Windows.Forms.Label();
      this._obviRoWareVerLabel = new System.Windows.Forms.Label();
      this._obviRoWinCoreVerLabel = new System.Windows.Forms.Label();
      this.AnalyticsDataLabel = new System.Windows.Forms.Label();
      this.AnalyticsDataDivider = new System.Windows.Forms.Label();
      this.CollectDataCheckBox = new FlatCheckBox();
      this.CollectDataCheckLabel = new NoPaddingLabel();
      this.AnalyticsLink = new System.Windows.Forms.LinkLabel();
      this.AnalyticsNotInstalledLabel = new NoPaddingLabel();
      this._obviRoWareVer = new FlatTextBox();
      this._obviRoWinCoreVer = new FlatTextBox();
      this.DevicesLabel = new System.Windows.Forms.Label();
      this.DevicesDivider = new System.Windows.Forms.Label();
      this.Panel = new System.Windows.Forms.Panel();
      this.DevicePanel = new System.Windows.Forms.Panel();
      this.customScrollBar = new CustomScrollBar();
      this.UpdateCheckBox = new FlatCheckBox();
      this.UpdateCheckLabel = new NoPaddingLabel();
      this.VersionsLabel = new System.Windows.Forms.Label();
      this.VersionsDivider = new System.Windows.Forms.Label();
      this.CheckUpdateBtn = new FlatButton();
      this.UpdateStatusLabel = new System.Windows.Forms.Label();
      this.UpdateLink = new System.Windows.Forms.Label();
      this.Panel.SuspendLayout();
      this.SuspendLayout();
      // 
      // OK
      // 
      this.OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.OK.BackColor = System.Drawing.Color.White;
      this.OK.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(217, 217, 217);
      this.OK.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
      this.OK.Location = new System.Drawing.Point(331, 537);
      this.OK.Name = "OK";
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
      this.Copyright.Location = new System.Drawing.Point(31, 495);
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
      this.CloseButton.FlatAppearance.BorderSize = 0;
      this.CloseButton.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Close_hover;
      this.CloseButton.Image = Resource.SmartUI_BTN_Close;
      this.CloseButton.ImageMargin = new System.Windows.Forms.Padding(0);
      this.CloseButton.Location = new System.Drawing.Point(422, 5);
      this.CloseButton.Name = "CloseButton";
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
      this._obviRoWinCoreVerLabel.Text = "obviRoCore";
      this._obviRoWinCoreVerLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
      // 
      // AnalyticsDataLabel
      // 
      this.AnalyticsDataLabel.BackColor = System.Drawing.Color.Transparent;
      this.AnalyticsDataLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
      this.AnalyticsDataLabel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
      this.AnalyticsDataLabel.Location = new System.Drawing.Point(31, 288);
      this.AnalyticsDataLabel.Name = "AnalyticsDataLabel";
      this.AnalyticsDataLabel.Size = new System.Drawing.Size(390, 24);
      this.AnalyticsDataLabel.TabIndex = 69;
      this.AnalyticsDataLabel.Text = "Analytics Data";
      this.AnalyticsDataLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.AnalyticsDataLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
      // 
      // AnalyticsDataDivider
      // 
      this.AnalyticsDataDivider.BackColor = System.Drawing.Color.FromArgb(217, 217, 217);
      this.AnalyticsDataDivider.Location = new System.Drawing.Point(31, 313);
      this.AnalyticsDataDivider.Name = "AnalyticsDataDivider";
      this.AnalyticsDataDivider.Size = new System.Drawing.Size(390, 1);
      this.AnalyticsDataDivider.TabIndex = 70;
      this.AnalyticsDataDivider.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
      // 
      // CollectDataCheckBox
      // 
      this.CollectDataCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Visible", App.ViewModel, "AnalyticsInstalled"));
      this.CollectDataCheckBox.DataBindings.Add("Checked", App.ViewModel, "Analytics");
      this.CollectDataCheckBox.Location = new System.Drawing.Point(31, 327);
      this.CollectDataCheckBox.Name = "CollectDataCheckBox";
      this.CollectDataCheckBox.Size = new System.Drawing.Size(14, 14);
      this.CollectDataCheckBox.TabIndex = 62;
      this.CollectDataCheckBox.UseVisualStyleBackColor = true;
      this.CollectDataCheckBox.CheckedChanged += new System.EventHandler(this.CollectDataCheckBox_CheckedChanged);
      // 
      // CollectDataCheckLabel
      // 
      this.CollectDataCheckLabel.BackColor = System.Drawing.Color.Transparent;
      this.CollectDataCheckLabel.DataBindings.Add(new System.Windows.Forms.Binding("Visible", this.CollectDataCheckBox, "Visible", true));
      this.CollectDataCheckLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
      this.CollectDataCheckLabel.ForeColor = System.Drawing.Color.FromArgb(126, 126, 126);
      this.CollectDataCheckLabel.Location = new System.Drawing.Point(55, 327);
      this.CollectDataCheckLabel.MouseOverForeColor = System.Drawing.Color.Empty;
      this.CollectDataCheckLabel.Name = "CollectDataCheckLabel";
      this.CollectDataCheckLabel.Size = new System.Drawing.Size(366, 14);
      this.CollectDataCheckLabel.TabIndex = 63;
      this.CollectDataCheckLabel.Text = "Collect data";
      this.CollectDataCheckLabel.Click += new System.EventHandler(this.CollectDataCheckLabel_Click);
      // 
      // AnalyticsLink
      // 
      this.AnalyticsLink.BackColor = System.Drawing.Color.Transparent;
      this.AnalyticsLink.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.AnalyticsLink.ForeColor = System.Drawing.Color.FromArgb(0, 170, 230);
      this.AnalyticsLink.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.AnalyticsLink.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
      this.AnalyticsLink.LinkColor = System.Drawing.Color.FromArgb(0, 170, 230);
      this.AnalyticsLink.Location = new System.Drawing.Point(28, 347);
      this.AnalyticsLink.Name = "AnalyticsLink";
      this.AnalyticsLink.Padding = new System.Windows.Forms.Padding(0);
      this.AnalyticsLink.Size = new System.Drawing.Size(390, 14);
      this.AnalyticsLink.TabIndex = 67;
      this.AnalyticsLink.Text = "Analytics Link";
      this.AnalyticsLink.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
      this.AnalyticsLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.AnalyticsLink_LinkClicked);
      // 
      // AnalyticsNotInstalledLabel
      // 
      this.AnalyticsNotInstalledLabel.BackColor = System.Drawing.Color.Transparent;
      this.AnalyticsNotInstalledLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
      this.AnalyticsNotInstalledLabel.ForeColor = System.Drawing.Color.FromArgb(126, 126, 126);
      this.AnalyticsNotInstalledLabel.Location = new System.Drawing.Point(31, 327);
      this.AnalyticsNotInstalledLabel.MouseOverForeColor = System.Drawing.Color.Empty;
      this.AnalyticsNotInstalledLabel.Name = "AnalyticsNotInstalledLabel";
      this.AnalyticsNotInstalledLabel.Size = new System.Drawing.Size(390, 14);
      this.AnalyticsNotInstalledLabel.TabIndex = 63;
      this.AnalyticsNotInstalledLabel.Text = "Not installed";
      this.AnalyticsNotInstalledLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
      // 
      // _obviRoWareVer
      // 
      this._obviRoWareVer.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
      this._obviRoWareVer.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this._obviRoWareVer.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
      this._obviRoWareVer.ForeColor = System.Drawing.Color.FromArgb(126, 126, 126);
      this._obviRoWareVer.Location = new System.Drawing.Point(140, 146);
      this._obviRoWareVer.Name = "_obviRoWareVer";
      this._obviRoWareVer.Padding = new System.Windows.Forms.Padding(3);
      this._obviRoWareVer.Size = new System.Drawing.Size(100, 14);
      this._obviRoWareVer.TabIndex = 56;
      this._obviRoWareVer.Text = "10.X.X";
      this._obviRoWareVer.ReadOnly = true;
      this._obviRoWareVer.GotFocus += (s, e) =>
                                   {
                                     BriteZa.Win32.User32.NativeMethods.HideCaret((s as System.Windows.Forms.Control).Handle);
                                   };
      // 
      // _obviRoWinCoreVer
      // 
      this._obviRoWinCoreVer.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
      this._obviRoWinCoreVer.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this._obviRoWinCoreVer.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
      this._obviRoWinCoreVer.ForeColor = System.Drawing.Color.FromArgb(126, 126, 126);
      this._obviRoWinCoreVer.Location = new System.Drawing.Point(140, 165);
      this._obviRoWinCoreVer.Name = "_obviRoWinCoreVer";
      this._obviRoWinCoreVer.Padding = new System.Windows.Forms.Padding(3);
      this._obviRoWinCoreVer.Size = new System.Drawing.Size(100, 14);
      this._obviRoWinCoreVer.TabIndex = 57;
      this._obviRoWinCoreVer.Text = "17.X.X";
      this._obviRoWinCoreVer.ReadOnly = true;
      this._obviRoWinCoreVer.GotFocus += (s, e) =>
                                      {
                                        BriteZa.Win32.User32.NativeMethods.HideCaret((s as System.Windows.Forms.Control).Handle);
                                      };
      // 
      // DevicesLabel
      // 
      this.DevicesLabel.BackColor = System.Drawing.Color.Transparent;
      this.DevicesLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
      this.DevicesLabel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
      this.DevicesLabel.Location = new System.Drawing.Point(31, 380);
      this.DevicesLabel.Name = "DevicesLabel";
      this.DevicesLabel.Size = new System.Drawing.Size(390, 24);
      this.DevicesLabel.TabIndex = 55;
      this.DevicesLabel.Text = "Devices";
      this.DevicesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.DevicesLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
      // 
      // DevicesDivider
      // 
      this.DevicesDivider.BackColor = System.Drawing.Color.FromArgb(217, 217, 217);
      this.DevicesDivider.Location = new System.Drawing.Point(31, 404);
      this.DevicesDivider.Name = "DevicesDivider";
      this.DevicesDivider.Size = new System.Drawing.Size(390, 1);
      this.DevicesDivider.TabIndex = 71;
      this.DevicesDivider.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
      // 
      // Panel
      // 
      this.Panel.BackColor = System.Drawing.Color.Transparent;
      this.Panel.Controls.Add(this.DevicePanel);
      this.Panel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Panel.Location = new System.Drawing.Point(31, 415);
      this.Panel.Margin = new System.Windows.Forms.Padding(0);
      this.Panel.Name = "Panel";
      this.Panel.Size = new System.Drawing.Size(360, 60);
      this.Panel.TabIndex = 59;
      this.Panel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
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
      // customScrollBar
      // 
      this.customScrollBar.Location = new System.Drawing.Point(411, 415);
      this.customScrollBar.Name = "customScrollBar";
      this.customScrollBar.Size = new System.Drawing.Size(9, 60);
      this.customScrollBar.TabIndex = 60;
      this.customScrollBar.Visible = false;
      this.customScrollBar.ScrollModified += new System.Windows.Forms.ScrollEventHandler(this.CustomScrollBar_ScrollModified);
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
      this.UpdateCheckLabel.MouseOverForeColor = System.Drawing.Color.Empty;
      this.UpdateCheckLabel.Name = "UpdateCheckLabel";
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
      // VersionsDivider
      // 
      this.VersionsDivider.BackColor = System.Drawing.Color.FromArgb(217, 217, 217);
      this.VersionsDivider.Location = new System.Drawing.Point(31, 136);
      this.VersionsDivider.Name = "VersionsDivider";
      this.VersionsDivider.Size = new System.Drawing.Size(390, 1);
      this.VersionsDivider.TabIndex = 68;
      this.VersionsDivider.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
      // 
      // CheckUpdateBtn
      // 
      this.CheckUpdateBtn.BackColor = System.Drawing.Color.White;
      this.CheckUpdateBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(217, 217, 217);
      this.CheckUpdateBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
      this.CheckUpdateBtn.ForeColor = System.Drawing.Color.Black;
      this.CheckUpdateBtn.Image = null;
      this.CheckUpdateBtn.ImageMargin = new System.Windows.Forms.Padding(0);
      this.CheckUpdateBtn.Location = new System.Drawing.Point(31, 213);
      this.CheckUpdateBtn.Margin = new System.Windows.Forms.Padding(0);
      this.CheckUpdateBtn.Name = "CheckUpdateBtn";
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
      this.UpdateLink.MouseEnter += new System.EventHandler(this.Link_MouseEnter);
      this.UpdateLink.MouseLeave += new System.EventHandler(this.Link_MouseLeave);
      // 
      // AboutBox
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
      this.BackgroundImage = Resource.SmartUI_BG_About;
      this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
      this.ClientSize = new System.Drawing.Size(452, 582);
      this.Controls.Add(this.UpdateLink);
      this.Controls.Add(this.UpdateStatusLabel);
      this.Controls.Add(this.CheckUpdateBtn);
      this.Controls.Add(this.VersionsLabel);
      this.Controls.Add(this.VersionsDivider);
      this.Controls.Add(this.UpdateCheckLabel);
      this.Controls.Add(this.UpdateCheckBox);
      this.Controls.Add(this.customScrollBar);
      this.Controls.Add(this.Panel);
      this.Controls.Add(this._obviRoWinCoreVer);
      this.Controls.Add(this._obviRoWareVer);
      this.Controls.Add(this.AnalyticsDataLabel);
      this.Controls.Add(this.AnalyticsDataDivider);
      this.Controls.Add(this.CollectDataCheckBox);
      this.Controls.Add(this.CollectDataCheckLabel);
      this.Controls.Add(this.AnalyticsNotInstalledLabel);
      this.Controls.Add(this.AnalyticsLink);
      this.Controls.Add(this.DevicesLabel);
      this.Controls.Add(this.DevicesDivider);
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
      this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseWheel);
      this.Panel.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion

    private FlatButton OK;
    private System.Windows.Forms.Label Copyright;
    private FlatButton CloseButton;
    private System.Windows.Forms.Label WindowName;
    private System.Windows.Forms.Label _obviRoWareVerLabel;
    private System.Windows.Forms.Label _obviRoWinCoreVerLabel;
    private System.Windows.Forms.Label DevicesLabel;
    private System.Windows.Forms.Label DevicesDivider;
    private System.Windows.Forms.Panel Panel;
    private CustomScrollBar customScrollBar;
    private System.Windows.Forms.Panel DevicePanel;
    private FlatCheckBox UpdateCheckBox;
    private NoPaddingLabel UpdateCheckLabel;
    private FlatTextBox _obviRoWareVer;
    private FlatTextBox _obviRoWinCoreVer;
    private System.Windows.Forms.Label VersionsLabel;
    private System.Windows.Forms.Label VersionsDivider;
    private FlatButton CheckUpdateBtn;
    private System.Windows.Forms.Label UpdateStatusLabel;
    private System.Windows.Forms.Label UpdateLink;
    private System.Windows.Forms.Label AnalyticsDataLabel;
    private System.Windows.Forms.Label AnalyticsDataDivider;
    private FlatCheckBox CollectDataCheckBox;
    private NoPaddingLabel CollectDataCheckLabel;
    private System.Windows.Forms.LinkLabel AnalyticsLink;
    private NoPaddingLabel AnalyticsNotInstalledLabel;
  }
}
