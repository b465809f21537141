namespace BriteZa.SmartUi
{
    partial class LCDSettings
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
            this.CloseButton = new BriteZa.SmartUi.FlatButton();
            this.MinimizeBtn = new BriteZa.SmartUi.FlatButton();
            this.LayoutOptionsPanel = new System.Windows.Forms.Panel();
            this.IconsOnly = new BriteZa.SmartUi.FlatRadioButton();
            this.TextOnly = new BriteZa.SmartUi.FlatRadioButton();
            this.IconsAndText = new BriteZa.SmartUi.FlatRadioButton();
            this.IconsOnlyLabel = new System.Windows.Forms.Label();
            this.TextOnlyLabel = new System.Windows.Forms.Label();
            this.IconsAndTextLabel = new System.Windows.Forms.Label();
            this.LayoutOptionsLabel = new System.Windows.Forms.Label();
            this.TextSizeLabel = new System.Windows.Forms.Label();
            this.TextSizePanel = new System.Windows.Forms.Panel();
            this.Small = new BriteZa.SmartUi.FlatRadioButton();
            this.Large = new BriteZa.SmartUi.FlatRadioButton();
            this.SmallLabel = new System.Windows.Forms.Label();
            this.LargeLabel = new System.Windows.Forms.Label();
            this.FormNameLabel = new System.Windows.Forms.Label();
            this.LCDIntensity = new BriteZa.SmartUi.SpeedSliderControl();
            this.BrightnessLabel = new System.Windows.Forms.Label();
            this.OK = new BriteZa.SmartUi.FlatButton();
            this.Defaults = new BriteZa.SmartUi.FlatButton();
            this.SeparatorLine = new System.Windows.Forms.Panel();
            this.SeparatorLine1 = new System.Windows.Forms.Panel();
            this.LayoutOptionsPanel.SuspendLayout();
            this.TextSizePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            this.CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.CloseButton.FlatAppearance.BorderSize = 0;
            this.CloseButton.FlatAppearance.MouseOverImage = global::BriteZa.SmartUi.Resource.SmartUI_BTN_Close_hover;
            this.CloseButton.Image = global::BriteZa.SmartUi.Resource.SmartUI_BTN_Close;
            this.CloseButton.Location = new System.Drawing.Point(472, 5);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(29, 22);
            this.CloseButton.TabIndex = 50;
            this.CloseButton.UseVisualStyleBackColor = false;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // MinimizeBtn
            // 
            this.MinimizeBtn.BackColor = System.Drawing.Color.Transparent;
            this.MinimizeBtn.FlatAppearance.BorderSize = 0;
            this.MinimizeBtn.FlatAppearance.MouseOverImage = global::BriteZa.SmartUi.Resource.SmartUI_BTN_Min_hover;
            this.MinimizeBtn.Image = global::BriteZa.SmartUi.Resource.SmartUI_BTN_Min;
            this.MinimizeBtn.Location = new System.Drawing.Point(443, 5);
            this.MinimizeBtn.Name = "MinimizeBtn";
            this.MinimizeBtn.Size = new System.Drawing.Size(29, 22);
            this.MinimizeBtn.TabIndex = 49;
            this.MinimizeBtn.UseVisualStyleBackColor = false;
            this.MinimizeBtn.Click += new System.EventHandler(this.MinimizeBtn_Click);
            // 
            // LayoutOptionsPanel
            // 
            this.LayoutOptionsPanel.BackColor = System.Drawing.Color.Transparent;
            this.LayoutOptionsPanel.Controls.Add(this.IconsOnly);
            this.LayoutOptionsPanel.Controls.Add(this.TextOnly);
            this.LayoutOptionsPanel.Controls.Add(this.IconsAndText);
            this.LayoutOptionsPanel.Controls.Add(this.IconsOnlyLabel);
            this.LayoutOptionsPanel.Controls.Add(this.TextOnlyLabel);
            this.LayoutOptionsPanel.Controls.Add(this.IconsAndTextLabel);
            this.LayoutOptionsPanel.Location = new System.Drawing.Point(31, 226);
            this.LayoutOptionsPanel.Name = "LayoutOptionsPanel";
            this.LayoutOptionsPanel.Size = new System.Drawing.Size(205, 75);
            this.LayoutOptionsPanel.TabIndex = 65;
            this.LayoutOptionsPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LCDSettings_MouseDown);
            // 
            // IconsOnly
            // 
            this.IconsOnly.Location = new System.Drawing.Point(0, 0);
            this.IconsOnly.Name = "IconsOnly";
            this.IconsOnly.Size = new System.Drawing.Size(14, 14);
            this.IconsOnly.TabIndex = 0;
            this.IconsOnly.Tag = "0";
            this.IconsOnly.CheckedChanged += new System.EventHandler(this.ButtonStyle_CheckedChanged);
            // 
            // TextOnly
            // 
            this.TextOnly.Location = new System.Drawing.Point(0, 24);
            this.TextOnly.Name = "TextOnly";
            this.TextOnly.Size = new System.Drawing.Size(14, 14);
            this.TextOnly.TabIndex = 1;
            this.TextOnly.Tag = "1";
            this.TextOnly.CheckedChanged += new System.EventHandler(this.ButtonStyle_CheckedChanged);
            // 
            // IconsAndText
            // 
            this.IconsAndText.Location = new System.Drawing.Point(0, 48);
            this.IconsAndText.Name = "IconsAndText";
            this.IconsAndText.Size = new System.Drawing.Size(14, 14);
            this.IconsAndText.TabIndex = 2;
            this.IconsAndText.Tag = "2";
            this.IconsAndText.CheckedChanged += new System.EventHandler(this.ButtonStyle_CheckedChanged);
            // 
            // IconsOnlyLabel
            // 
            this.IconsOnlyLabel.BackColor = System.Drawing.Color.Transparent;
            this.IconsOnlyLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.IconsOnlyLabel.ForeColor = System.Drawing.Color.Black;
            this.IconsOnlyLabel.Location = new System.Drawing.Point(24, 0);
            this.IconsOnlyLabel.Name = "IconsOnlyLabel";
            this.IconsOnlyLabel.Size = new System.Drawing.Size(181, 14);
            this.IconsOnlyLabel.TabIndex = 4;
            this.IconsOnlyLabel.Tag = "0";
            this.IconsOnlyLabel.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("ButtonStyle_IconsOnly");
            this.IconsOnlyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.IconsOnlyLabel.Click += new System.EventHandler(this.Label_Click);
            this.IconsOnlyLabel.DoubleClick += new System.EventHandler(this.Label_Click);
            // 
            // TextOnlyLabel
            // 
            this.TextOnlyLabel.BackColor = System.Drawing.Color.Transparent;
            this.TextOnlyLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.TextOnlyLabel.ForeColor = System.Drawing.Color.Black;
            this.TextOnlyLabel.Location = new System.Drawing.Point(24, 24);
            this.TextOnlyLabel.Name = "TextOnlyLabel";
            this.TextOnlyLabel.Size = new System.Drawing.Size(181, 14);
            this.TextOnlyLabel.TabIndex = 5;
            this.TextOnlyLabel.Tag = "1";
            this.TextOnlyLabel.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("ButtonStyle_TextOnly");
            this.TextOnlyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.TextOnlyLabel.Click += new System.EventHandler(this.Label_Click);
            this.TextOnlyLabel.DoubleClick += new System.EventHandler(this.Label_Click);
            // 
            // IconsAndTextLabel
            // 
            this.IconsAndTextLabel.BackColor = System.Drawing.Color.Transparent;
            this.IconsAndTextLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.IconsAndTextLabel.ForeColor = System.Drawing.Color.Black;
            this.IconsAndTextLabel.Location = new System.Drawing.Point(24, 48);
            this.IconsAndTextLabel.Name = "IconsAndTextLabel";
            this.IconsAndTextLabel.Size = new System.Drawing.Size(181, 14);
            this.IconsAndTextLabel.TabIndex = 6;
            this.IconsAndTextLabel.Tag = "2";
            this.IconsAndTextLabel.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("ButtonStyle_IconsAndText");
            this.IconsAndTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.IconsAndTextLabel.Click += new System.EventHandler(this.Label_Click);
            this.IconsAndTextLabel.DoubleClick += new System.EventHandler(this.Label_Click);
            // 
            // LayoutOptionsLabel
            // 
            this.LayoutOptionsLabel.BackColor = System.Drawing.Color.Transparent;
            this.LayoutOptionsLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.LayoutOptionsLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.LayoutOptionsLabel.Location = new System.Drawing.Point(31, 191);
            this.LayoutOptionsLabel.Name = "LayoutOptionsLabel";
            this.LayoutOptionsLabel.Size = new System.Drawing.Size(205, 25);
            this.LayoutOptionsLabel.TabIndex = 66;
            this.LayoutOptionsLabel.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("ButtonStyle");
            this.LayoutOptionsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.LayoutOptionsLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LCDSettings_MouseDown);
            // 
            // TextSizeLabel
            // 
            this.TextSizeLabel.BackColor = System.Drawing.Color.Transparent;
            this.TextSizeLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.TextSizeLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.TextSizeLabel.Location = new System.Drawing.Point(266, 191);
            this.TextSizeLabel.Name = "TextSizeLabel";
            this.TextSizeLabel.Size = new System.Drawing.Size(205, 25);
            this.TextSizeLabel.TabIndex = 68;
            this.TextSizeLabel.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("TextSize");
            this.TextSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.TextSizeLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LCDSettings_MouseDown);
            // 
            // TextSizePanel
            // 
            this.TextSizePanel.BackColor = System.Drawing.Color.Transparent;
            this.TextSizePanel.Controls.Add(this.Small);
            this.TextSizePanel.Controls.Add(this.Large);
            this.TextSizePanel.Controls.Add(this.SmallLabel);
            this.TextSizePanel.Controls.Add(this.LargeLabel);
            this.TextSizePanel.Location = new System.Drawing.Point(266, 226);
            this.TextSizePanel.Name = "TextSizePanel";
            this.TextSizePanel.Size = new System.Drawing.Size(197, 75);
            this.TextSizePanel.TabIndex = 67;
            this.TextSizePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LCDSettings_MouseDown);
            // 
            // Small
            // 
            this.Small.Location = new System.Drawing.Point(0, 0);
            this.Small.Name = "Small";
            this.Small.Size = new System.Drawing.Size(14, 14);
            this.Small.TabIndex = 0;
            this.Small.Tag = "0";
            this.Small.CheckedChanged += new System.EventHandler(this.TextSize_CheckedChanged);
            // 
            // Large
            // 
            this.Large.Location = new System.Drawing.Point(0, 24);
            this.Large.Name = "Large";
            this.Large.Size = new System.Drawing.Size(14, 14);
            this.Large.TabIndex = 1;
            this.Large.Tag = "1";
            this.Large.CheckedChanged += new System.EventHandler(this.TextSize_CheckedChanged);
            // 
            // SmallLabel
            // 
            this.SmallLabel.BackColor = System.Drawing.Color.Transparent;
            this.SmallLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.SmallLabel.ForeColor = System.Drawing.Color.Black;
            this.SmallLabel.Location = new System.Drawing.Point(24, 0);
            this.SmallLabel.Name = "SmallLabel";
            this.SmallLabel.Size = new System.Drawing.Size(181, 14);
            this.SmallLabel.TabIndex = 4;
            this.SmallLabel.Tag = "0";
            this.SmallLabel.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("TextSize_Small");
            this.SmallLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.SmallLabel.Click += new System.EventHandler(this.Label_Click);
            this.SmallLabel.DoubleClick += new System.EventHandler(this.Label_Click);
            // 
            // LargeLabel
            // 
            this.LargeLabel.BackColor = System.Drawing.Color.Transparent;
            this.LargeLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LargeLabel.ForeColor = System.Drawing.Color.Black;
            this.LargeLabel.Location = new System.Drawing.Point(24, 24);
            this.LargeLabel.Name = "LargeLabel";
            this.LargeLabel.Size = new System.Drawing.Size(181, 14);
            this.LargeLabel.TabIndex = 5;
            this.LargeLabel.Tag = "1";
            this.LargeLabel.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("TextSize_Large");
            this.LargeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.LargeLabel.Click += new System.EventHandler(this.Label_Click);
            this.LargeLabel.DoubleClick += new System.EventHandler(this.Label_Click);
            // 
            // FormNameLabel
            // 
            this.FormNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.FormNameLabel.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FormNameLabel.ForeColor = System.Drawing.Color.Black;
            this.FormNameLabel.Location = new System.Drawing.Point(31, 53);
            this.FormNameLabel.Name = "FormNameLabel";
            this.FormNameLabel.Size = new System.Drawing.Size(440, 25);
            this.FormNameLabel.TabIndex = 69;
            this.FormNameLabel.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("LCDSettings");
            this.FormNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.FormNameLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LCDSettings_MouseDown);
            // 
            // LCDIntensity
            // 
            this.LCDIntensity.BackColor = System.Drawing.Color.Transparent;
            this.LCDIntensity.LargeView = false;
            this.LCDIntensity.Location = new System.Drawing.Point(31, 128);
            this.LCDIntensity.Maximum = 100;
            this.LCDIntensity.Minimum = 0;
            this.LCDIntensity.Name = "LCDIntensity";
            this.LCDIntensity.ShowTooltip = false;
            this.LCDIntensity.Size = new System.Drawing.Size(440, 45);
            this.LCDIntensity.TabIndex = 70;
            this.LCDIntensity.Text = "LCDIntensity";
            this.LCDIntensity.Value = 100;
            this.LCDIntensity.SliderValueChanged += new System.EventHandler(this.LCDIntensity_SliderValueChanged);
            // 
            // BrightnessLabel
            // 
            this.BrightnessLabel.BackColor = System.Drawing.Color.Transparent;
            this.BrightnessLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.BrightnessLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.BrightnessLabel.Location = new System.Drawing.Point(31, 111);
            this.BrightnessLabel.Name = "BrightnessLabel";
            this.BrightnessLabel.Size = new System.Drawing.Size(440, 25);
            this.BrightnessLabel.TabIndex = 71;
            this.BrightnessLabel.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("Brightness");
            this.BrightnessLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BrightnessLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LCDSettings_MouseDown);
            // 
            // OK
            // 
            this.OK.BackColor = System.Drawing.Color.White;
            this.OK.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.OK.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.OK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.OK.Location = new System.Drawing.Point(381, 356);
            this.OK.Name = "OK";
            this.OK.Size = new System.Drawing.Size(90, 28);
            this.OK.TabIndex = 72;
            this.OK.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("OK");
            this.OK.UseVisualStyleBackColor = false;
            this.OK.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // Defaults
            // 
            this.Defaults.BackColor = System.Drawing.Color.White;
            this.Defaults.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.Defaults.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Defaults.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Defaults.Location = new System.Drawing.Point(220, 356);
            this.Defaults.Name = "Defaults";
            this.Defaults.Size = new System.Drawing.Size(155, 28);
            this.Defaults.TabIndex = 73;
            this.Defaults.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("RestoreDefaults");
            this.Defaults.UseVisualStyleBackColor = false;
            this.Defaults.Click += new System.EventHandler(this.Defaults_Click);
            // 
            // SeparatorLine
            // 
            this.SeparatorLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.SeparatorLine.Location = new System.Drawing.Point(31, 216);
            this.SeparatorLine.Name = "SeparatorLine";
            this.SeparatorLine.Size = new System.Drawing.Size(205, 1);
            this.SeparatorLine.TabIndex = 74;
            // 
            // SeparatorLine1
            // 
            this.SeparatorLine1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.SeparatorLine1.Location = new System.Drawing.Point(266, 216);
            this.SeparatorLine1.Name = "SeparatorLine1";
            this.SeparatorLine1.Size = new System.Drawing.Size(205, 1);
            this.SeparatorLine1.TabIndex = 75;
            // 
            // LCDSettings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = global::BriteZa.SmartUi.Resource.SmartUI_BG_LCDSetting;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(502, 402);
            this.Controls.Add(this.SeparatorLine1);
            this.Controls.Add(this.SeparatorLine);
            this.Controls.Add(this.Defaults);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.BrightnessLabel);
            this.Controls.Add(this.LCDIntensity);
            this.Controls.Add(this.FormNameLabel);
            this.Controls.Add(this.TextSizeLabel);
            this.Controls.Add(this.TextSizePanel);
            this.Controls.Add(this.LayoutOptionsLabel);
            this.Controls.Add(this.LayoutOptionsPanel);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.MinimizeBtn);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "LCDSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "LCD Settings";
            this.Load += new System.EventHandler(this.LCDSettings_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LCDSettings_MouseDown);
            this.LayoutOptionsPanel.ResumeLayout(false);
            this.TextSizePanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private FlatButton CloseButton;
        private FlatButton MinimizeBtn;
        private System.Windows.Forms.Panel LayoutOptionsPanel;
        private FlatRadioButton IconsOnly;
        private FlatRadioButton TextOnly;
        private FlatRadioButton IconsAndText;
        private System.Windows.Forms.Label IconsOnlyLabel;
        private System.Windows.Forms.Label TextOnlyLabel;
        private System.Windows.Forms.Label IconsAndTextLabel;
        private System.Windows.Forms.Label LayoutOptionsLabel;
        private System.Windows.Forms.Label TextSizeLabel;
        private System.Windows.Forms.Panel TextSizePanel;
        private FlatRadioButton Small;
        private FlatRadioButton Large;
        private System.Windows.Forms.Label SmallLabel;
        private System.Windows.Forms.Label LargeLabel;
        private System.Windows.Forms.Label FormNameLabel;
        private SpeedSliderControl LCDIntensity;
        private System.Windows.Forms.Label BrightnessLabel;
        private FlatButton OK;
        private FlatButton Defaults;
        private System.Windows.Forms.Panel SeparatorLine;
        private System.Windows.Forms.Panel SeparatorLine1;
    }
}
