namespace BriteZa.SmartUi
{
    partial class AddApplication
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            OKButton = new FlatButton();
            CancelBtn = new FlatButton();
            CloseButton = new FlatButton();
            ProfileNameLabel = new System.Windows.Forms.Label();
            ProfileNameText = new System.Windows.Forms.TextBox();
            MinimizeButton = new FlatButton();
            ExecutableNameLabel = new System.Windows.Forms.Label();
            ExecutableNameText = new System.Windows.Forms.TextBox();
            Title = new System.Windows.Forms.Label();
            TemplateLabel = new System.Windows.Forms.Label();
            TemplateText = new FlyoutButton();
            SuspendLayout();
            // 
            // CancelBtn
            // 
            CancelBtn.BackColor = System.Drawing.Color.Transparent;
            CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            CancelBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(217, 217, 217);
            CancelBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            CancelBtn.Location = new System.Drawing.Point(171, 380);
            CancelBtn.Name = "CancelButton";
            CancelBtn.Size = new System.Drawing.Size(100, 28);
            CancelBtn.TabIndex = 4;
            CancelBtn.Text = EmbeddedResources.GetString("Cancel");
            CancelBtn.UseVisualStyleBackColor = false;
            CancelBtn.Click += CancelButton_Click;
            // 
            // CloseButton
            // 
            CloseButton.BackColor = System.Drawing.Color.Transparent;
            CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            CloseButton.FlatAppearance.BorderSize = 0;
            CloseButton.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Close_hover;
            CloseButton.Image = Resource.SmartUI_BTN_Close;
            CloseButton.Location = new System.Drawing.Point(272, 5);
            CloseButton.Name = "CloseButton";
            CloseButton.Size = new System.Drawing.Size(29, 22);
            CloseButton.TabIndex = 24;
            CloseButton.UseVisualStyleBackColor = false;
            CloseButton.Click += CancelButton_Click;
            // 
            // ProfileNameLabel
            // 
            ProfileNameLabel.BackColor = System.Drawing.Color.Transparent;
            ProfileNameLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            ProfileNameLabel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            ProfileNameLabel.Location = new System.Drawing.Point(31, 111);
            ProfileNameLabel.Name = "ProfileNameLabel";
            ProfileNameLabel.Size = new System.Drawing.Size(210, 20);
            ProfileNameLabel.TabIndex = 9;
            ProfileNameLabel.Text = EmbeddedResources.GetString("ProfileName");
            ProfileNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ProfileNameLabel.MouseDown += Default_MouseDown;
            // 
            // ProfileNameText
            // 
            ProfileNameText.BackColor = System.Drawing.Color.White;
            ProfileNameText.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            ProfileNameText.ForeColor = System.Drawing.Color.Black;
            ProfileNameText.Location = new System.Drawing.Point(31, 141);
            ProfileNameText.Name = "ProfileNameText";
            ProfileNameText.Size = new System.Drawing.Size(240, 22);
            ProfileNameText.TabIndex = 4;
            ProfileNameText.TabStop = false;
            ProfileNameText.Tag = false;
            ProfileNameText.Text = EmbeddedResources.GetString("EnterProfileName");
            ProfileNameText.Enter += TextBox_Enter;
            // 
            // MinimizeButton
            // 
            MinimizeButton.BackColor = System.Drawing.Color.Transparent;
            MinimizeButton.FlatAppearance.BorderSize = 0;
            MinimizeButton.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Min_hover;
            MinimizeButton.Image = Resource.SmartUI_BTN_Min;
            MinimizeButton.Location = new System.Drawing.Point(243, 5);
            MinimizeButton.Name = "MinimizeButton";
            MinimizeButton.Size = new System.Drawing.Size(29, 22);
            MinimizeButton.TabIndex = 23;
            MinimizeButton.UseVisualStyleBackColor = false;
            MinimizeButton.Click += MinimizeButton_Click;
            // 
            // ExecutableNameLabel
            // 
            ExecutableNameLabel.BackColor = System.Drawing.Color.Transparent;
            ExecutableNameLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            ExecutableNameLabel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            ExecutableNameLabel.Location = new System.Drawing.Point(31, 191);
            ExecutableNameLabel.Name = "ExecutableNameLabel";
            ExecutableNameLabel.Size = new System.Drawing.Size(210, 20);
            ExecutableNameLabel.TabIndex = 9;
            ExecutableNameLabel.Text = EmbeddedResources.GetString("ExecutableName");
            ExecutableNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ExecutableNameLabel.MouseDown += Default_MouseDown;
            // 
            // ExecutableNameText
            // 
            ExecutableNameText.BackColor = System.Drawing.Color.White;
            ExecutableNameText.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            ExecutableNameText.ForeColor = System.Drawing.Color.Black;
            ExecutableNameText.Location = new System.Drawing.Point(31, 221);
            ExecutableNameText.Name = "ExecutableNameText";
            ExecutableNameText.Size = new System.Drawing.Size(240, 22);
            ExecutableNameText.TabIndex = 4;
            ExecutableNameText.TabStop = false;
            ExecutableNameText.Tag = false;
            ExecutableNameText.Text = EmbeddedResources.GetString("EnterExecutableName");
            ExecutableNameText.Enter += TextBox_Enter;
            // 
            // OKButton
            // 
            OKButton.BackColor = System.Drawing.Color.Transparent;
            OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            OKButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(217, 217, 217);
            OKButton.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            OKButton.Location = new System.Drawing.Point(61, 380);
            OKButton.Name = "OKButton";
            OKButton.Size = new System.Drawing.Size(100, 28);
            OKButton.TabIndex = 3;
            OKButton.Text = EmbeddedResources.GetString("Add");
            OKButton.UseVisualStyleBackColor = false;
            OKButton.Click += OKButton_Click;
            // 
            // Title
            // 
            Title.BackColor = System.Drawing.Color.Transparent;
            Title.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            Title.ForeColor = System.Drawing.Color.FromArgb(133, 133, 133);
            Title.Location = new System.Drawing.Point(31, 36);
            Title.Name = "Title";
            Title.Size = new System.Drawing.Size(210, 20);
            Title.TabIndex = 8;
            Title.Text = EmbeddedResources.GetString("AddApplication");
            Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Title.MouseDown += Default_MouseDown;
            // 
            // TemplateLabel
            // 
            TemplateLabel.BackColor = System.Drawing.Color.Transparent;
            TemplateLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            TemplateLabel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            TemplateLabel.Location = new System.Drawing.Point(31, 271);
            TemplateLabel.Name = "TemplateLabel";
            TemplateLabel.Size = new System.Drawing.Size(210, 20);
            TemplateLabel.TabIndex = 9;
            TemplateLabel.Text = EmbeddedResources.GetString("ProfileTemplate");
            TemplateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            TemplateLabel.MouseDown += Default_MouseDown;
            // 
            // TemplateText
            // 
            TemplateText.BackColor = System.Drawing.Color.Transparent;
            TemplateText.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(217, 217, 217);
            TemplateText.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            TemplateText.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            TemplateText.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            TemplateText.Location = new System.Drawing.Point(31, 301);
            TemplateText.Name = "TemplateText";
            TemplateText.OwnerDrawText = EmbeddedResources.GetString("EnterProfileTemplate");
            TemplateText.ShowIcon = false;
            TemplateText.Size = new System.Drawing.Size(240, 22);
            TemplateText.SplitImageSeparatorVisible = false;
            TemplateText.TabIndex = 7;
            TemplateText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            TemplateText.UseVisualStyleBackColor = true;
            TemplateText.Visible = true;
            TemplateText.Click += TemplateText_Click;
            // 
            // AddApplication
            // 
            AcceptButton = OKButton;
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            BackgroundImage = Resource.MacroEditorBack;
            CancelButton = CancelBtn;
            ClientSize = new System.Drawing.Size(302, 425);
            Controls.Add(CancelBtn);
            Controls.Add(CloseButton);
            Controls.Add(ProfileNameLabel);
            Controls.Add(ProfileNameText);
            Controls.Add(MinimizeButton);
            Controls.Add(ExecutableNameLabel);
            Controls.Add(ExecutableNameText);
            Controls.Add(OKButton);
            Controls.Add(Title);
            Controls.Add(TemplateLabel);
            Controls.Add(TemplateText);
            DoubleBuffered = true;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            MaximizeBox = false;
            Name = "AddApplication";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Add Application";
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label ProfileNameLabel;
        private System.Windows.Forms.TextBox ProfileNameText;
        private System.Windows.Forms.Label ExecutableNameLabel;
        private System.Windows.Forms.TextBox ExecutableNameText;
        private System.Windows.Forms.Label Title;
        private System.Windows.Forms.Label TemplateLabel;
        private FlyoutButton TemplateText;
        private FlatButton CancelBtn;
        private FlatButton CloseButton;
        private FlatButton MinimizeButton;
        private FlatButton OKButton;
    }
}
