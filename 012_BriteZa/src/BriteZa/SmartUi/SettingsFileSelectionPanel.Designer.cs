namespace BriteZa.SmartUi
{
    partial class SettingsFileSelectionPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.OK = new BriteZa.SmartUi.FlatButton();
            this.CloseButton = new BriteZa.SmartUi.FlatButton();
            this.WindowName = new System.Windows.Forms.Label();
            this.VersionsLabel = new System.Windows.Forms.Label();
            this.FilesContainerPanel = new System.Windows.Forms.Panel();
            this.FilePanel = new System.Windows.Forms.Panel();
            this.FilesPanelScrollBar = new BriteZa.SmartUi.CustomScrollBar();
            this.ContinueButton = new BriteZa.SmartUi.FlatButton();
            this.SelectAllCheckBox = new BriteZa.SmartUi.FlatCheckBox();
            this.SelectAllLabel = new BriteZa.SmartUi.NoPaddingLabel();
            this.ButtonConfOnlyCheckBox = new BriteZa.SmartUi.FlatCheckBox();
            this.ButtonConfigOnlyLabel = new BriteZa.SmartUi.NoPaddingLabel();
            this.FilesContainerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // OK
            // 
            this.OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OK.BackColor = System.Drawing.Color.White;
            this.OK.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.OK.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.OK.Location = new System.Drawing.Point(329, 355);
            this.OK.Name = "OK";
            this.OK.Size = new System.Drawing.Size(90, 28);
            this.OK.TabIndex = 13;
            this.OK.Text = "Cancel";
            this.OK.UseVisualStyleBackColor = false;
            this.OK.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.CloseButton.FlatAppearance.BorderSize = 0;
            this.CloseButton.FlatAppearance.MouseOverImage = BriteZa.SmartUi.Resource.SmartUI_BTN_Close_hover;
            this.CloseButton.Image = BriteZa.SmartUi.Resource.SmartUI_BTN_Close;
            this.CloseButton.Location = new System.Drawing.Point(420, 5);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(29, 22);
            this.CloseButton.TabIndex = 51;
            this.CloseButton.UseVisualStyleBackColor = false;
            this.CloseButton.Click += new System.EventHandler(this.Cancel_Click);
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
            this.WindowName.Text = "Export/Import settings";
            this.WindowName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.WindowName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FileSelectionPanel_MouseDown);
            // 
            // VersionsLabel
            // 
            this.VersionsLabel.BackColor = System.Drawing.Color.Transparent;
            this.VersionsLabel.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.VersionsLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(133)))), ((int)(((byte)(133)))));
            this.VersionsLabel.Location = new System.Drawing.Point(31, 102);
            this.VersionsLabel.Name = "VersionsLabel";
            this.VersionsLabel.Size = new System.Drawing.Size(390, 25);
            this.VersionsLabel.TabIndex = 64;
            this.VersionsLabel.Text = "Choose files:";
            this.VersionsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.VersionsLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FileSelectionPanel_MouseDown);
            // 
            // FilesContainerPanel
            // 
            this.FilesContainerPanel.BackColor = System.Drawing.Color.Transparent;
            this.FilesContainerPanel.Controls.Add(this.FilePanel);
            this.FilesContainerPanel.Location = new System.Drawing.Point(57, 168);
            this.FilesContainerPanel.Name = "FilesContainerPanel";
            this.FilesContainerPanel.Size = new System.Drawing.Size(334, 118);
            this.FilesContainerPanel.TabIndex = 68;
            this.FilesContainerPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FileSelectionPanel_MouseDown);
            // 
            // FilePanel
            // 
            this.FilePanel.BackColor = System.Drawing.Color.Transparent;
            this.FilePanel.Location = new System.Drawing.Point(0, 0);
            this.FilePanel.Name = "FilePanel";
            this.FilePanel.Size = new System.Drawing.Size(369, 10);
            this.FilePanel.TabIndex = 0;
            this.FilePanel.SizeChanged += new System.EventHandler(this.FilePanel_SizeChanged);
            this.FilePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FileSelectionPanel_MouseDown);
            // 
            // FilesPanelScrollBar
            // 
            this.FilesPanelScrollBar.Location = new System.Drawing.Point(397, 168);
            this.FilesPanelScrollBar.Name = "FilesPanelScrollBar";
            this.FilesPanelScrollBar.Size = new System.Drawing.Size(9, 118);
            this.FilesPanelScrollBar.TabIndex = 61;
            this.FilesPanelScrollBar.Visible = false;
            this.FilesPanelScrollBar.ScrollModified += new System.Windows.Forms.ScrollEventHandler(this.FilesPanelScrollBar_ScrollModified);
            // 
            // ContinueButton
            // 
            this.ContinueButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ContinueButton.BackColor = System.Drawing.Color.White;
            this.ContinueButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.ContinueButton.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.ContinueButton.Location = new System.Drawing.Point(220, 355);
            this.ContinueButton.Name = "ContinueButton";
            this.ContinueButton.Size = new System.Drawing.Size(90, 28);
            this.ContinueButton.TabIndex = 69;
            this.ContinueButton.Text = "OK";
            this.ContinueButton.UseVisualStyleBackColor = false;
            this.ContinueButton.Click += new System.EventHandler(this.ContinueButton_Click);
            // 
            // SelectAllCheckBox
            // 
            this.SelectAllCheckBox.Checked = true;
            this.SelectAllCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.SelectAllCheckBox.Location = new System.Drawing.Point(35, 140);
            this.SelectAllCheckBox.Name = "SelectAllCheckBox";
            this.SelectAllCheckBox.Size = new System.Drawing.Size(14, 14);
            this.SelectAllCheckBox.TabIndex = 70;
            this.SelectAllCheckBox.UseVisualStyleBackColor = true;
            this.SelectAllCheckBox.CheckedChanged += new System.EventHandler(this.SelectAllCheckBox_CheckedChanged);
            // 
            // SelectAllLabel
            // 
            this.SelectAllLabel.AutoSize = true;
            this.SelectAllLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.SelectAllLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(126)))), ((int)(((byte)(126)))), ((int)(((byte)(126)))));
            this.SelectAllLabel.Location = new System.Drawing.Point(54, 140);
            this.SelectAllLabel.Name = "SelectAllLabel";
            this.SelectAllLabel.Size = new System.Drawing.Size(57, 14);
            this.SelectAllLabel.TabIndex = 71;
            this.SelectAllLabel.Text = "Select All";
            this.SelectAllLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FileSelectionPanel_MouseDown);
            // 
            // ButtonConfOnlyCheckBox
            // 
            this.ButtonConfOnlyCheckBox.Location = new System.Drawing.Point(211, 315);
            this.ButtonConfOnlyCheckBox.Name = "ButtonConfOnlyCheckBox";
            this.ButtonConfOnlyCheckBox.Size = new System.Drawing.Size(14, 14);
            this.ButtonConfOnlyCheckBox.TabIndex = 72;
            this.ButtonConfOnlyCheckBox.UseVisualStyleBackColor = true;
            // 
            // ButtonConfigOnlyLabel
            // 
            this.ButtonConfigOnlyLabel.AutoSize = true;
            this.ButtonConfigOnlyLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.ButtonConfigOnlyLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(126)))), ((int)(((byte)(126)))), ((int)(((byte)(126)))));
            this.ButtonConfigOnlyLabel.Location = new System.Drawing.Point(231, 315);
            this.ButtonConfigOnlyLabel.Name = "ButtonConfigOnlyLabel";
            this.ButtonConfigOnlyLabel.Size = new System.Drawing.Size(190, 14);
            this.ButtonConfigOnlyLabel.TabIndex = 73;
            this.ButtonConfigOnlyLabel.Text = "Import Button Configuration Only";
            this.ButtonConfigOnlyLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FileSelectionPanel_MouseDown);
            // 
            // FileSelectionPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.BackgroundImage = global::BriteZa.SmartUi.Resource.FileSelectionPanelBack;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(450, 400);
            this.Controls.Add(this.ButtonConfigOnlyLabel);
            this.Controls.Add(this.ButtonConfOnlyCheckBox);
            this.Controls.Add(this.SelectAllLabel);
            this.Controls.Add(this.SelectAllCheckBox);
            this.Controls.Add(this.ContinueButton);
            this.Controls.Add(this.FilesPanelScrollBar);
            this.Controls.Add(this.FilesContainerPanel);
            this.Controls.Add(this.VersionsLabel);
            this.Controls.Add(this.WindowName);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.OK);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FileSelectedPanel";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FileSelectionPanel_MouseDown);
            this.FilesContainerPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// OK is wired to Cancel_Click and shows "Cancel"; the button that accepts the dialog is
        /// ContinueButton.
        /// </summary>
        private BriteZa.SmartUi.FlatButton OK;
        private BriteZa.SmartUi.FlatButton CloseButton;
        private System.Windows.Forms.Label WindowName;
        private System.Windows.Forms.Label VersionsLabel;
        private System.Windows.Forms.Panel FilesContainerPanel;
        /// <summary>
        /// Hidden until FilePanel is taller than its container; FilePanel_SizeChanged toggles it.
        /// </summary>
        private BriteZa.SmartUi.CustomScrollBar FilesPanelScrollBar;
        /// <summary>
        /// FilePanel sits inside FilesContainerPanel and is moved by its Top to scroll; its height
        /// grows with the number of files listed.
        /// </summary>
        private System.Windows.Forms.Panel FilePanel;
        private BriteZa.SmartUi.FlatButton ContinueButton;
        private BriteZa.SmartUi.FlatCheckBox SelectAllCheckBox;
        private BriteZa.SmartUi.NoPaddingLabel SelectAllLabel;
        private BriteZa.SmartUi.FlatCheckBox ButtonConfOnlyCheckBox;
        private NoPaddingLabel ButtonConfigOnlyLabel;
    }
}
