namespace BriteZa.SmartUi
{
    partial class AddButtonBank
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
            AppName = new System.Windows.Forms.Label();
            OKButton = new FlatButton();
            CancelBtn = new FlatButton();
            CloseButton = new FlatButton();
            IdLabel = new System.Windows.Forms.Label();
            IdText = new System.Windows.Forms.TextBox();
            MinimizeButton = new FlatButton();
            NameLabel = new System.Windows.Forms.Label();
            NameText = new System.Windows.Forms.TextBox();
            Title = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // AppName
            // 
            AppName.BackColor = System.Drawing.Color.Transparent;
            AppName.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            AppName.ForeColor = System.Drawing.Color.Black;
            AppName.Location = new System.Drawing.Point(31, 58);
            AppName.Name = "AppName";
            AppName.Size = new System.Drawing.Size(210, 25);
            AppName.TabIndex = 7;
            AppName.Text = "Application Name";
            AppName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            AppName.MouseDown += Default_MouseDown;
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
            // IdLabel
            // 
            IdLabel.BackColor = System.Drawing.Color.Transparent;
            IdLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            IdLabel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            IdLabel.Location = new System.Drawing.Point(31, 111);
            IdLabel.Name = "IdLabel";
            IdLabel.Size = new System.Drawing.Size(210, 20);
            IdLabel.TabIndex = 9;
            IdLabel.Text = EmbeddedResources.GetString("ButtonbankID");
            IdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            IdLabel.MouseDown += Default_MouseDown;
            // 
            // IdText
            // 
            IdText.BackColor = System.Drawing.Color.White;
            IdText.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            IdText.ForeColor = System.Drawing.Color.Black;
            IdText.Location = new System.Drawing.Point(31, 141);
            IdText.Name = "IdText";
            IdText.Size = new System.Drawing.Size(240, 22);
            IdText.TabIndex = 4;
            IdText.TabStop = false;
            IdText.Tag = false;
            IdText.Text = EmbeddedResources.GetString("EnterButtonbankId");
            IdText.Enter += IdText_Enter;
            IdText.KeyPress += IdText_KeyPress;
            IdText.KeyUp += IdText_KeyUp;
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
            // NameLabel
            // 
            NameLabel.BackColor = System.Drawing.Color.Transparent;
            NameLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            NameLabel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            NameLabel.Location = new System.Drawing.Point(31, 191);
            NameLabel.Name = "NameLabel";
            NameLabel.Size = new System.Drawing.Size(210, 20);
            NameLabel.TabIndex = 9;
            NameLabel.Text = EmbeddedResources.GetString("ButtonbankName");
            NameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            NameLabel.MouseDown += Default_MouseDown;
            // 
            // NameText
            // 
            NameText.BackColor = System.Drawing.Color.White;
            NameText.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            NameText.ForeColor = System.Drawing.Color.Black;
            NameText.Location = new System.Drawing.Point(31, 221);
            NameText.Name = "NameText";
            NameText.Size = new System.Drawing.Size(240, 22);
            NameText.TabIndex = 4;
            NameText.TabStop = false;
            NameText.Tag = false;
            NameText.Text = EmbeddedResources.GetString("EnterButtonbankName");
            NameText.Enter += NameText_Enter;
            NameText.KeyPress += NameText_KeyPress;
            NameText.KeyUp += NameText_KeyUp;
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
            Title.Text = EmbeddedResources.GetString("AddButtonBank");
            Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Title.MouseDown += Default_MouseDown;
            // 
            // AddButtonBank
            // 
            AcceptButton = OKButton;
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            BackgroundImage = Resource.MacroEditorBack;
            CancelButton = CancelBtn;
            ClientSize = new System.Drawing.Size(302, 425);
            Controls.Add(AppName);
            Controls.Add(CancelBtn);
            Controls.Add(CloseButton);
            Controls.Add(IdLabel);
            Controls.Add(IdText);
            Controls.Add(MinimizeButton);
            Controls.Add(NameLabel);
            Controls.Add(NameText);
            Controls.Add(OKButton);
            Controls.Add(Title);
            DoubleBuffered = true;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            MaximizeBox = false;
            Name = "AddButtonBank";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Add Buttonbank";
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label AppName;
        private System.Windows.Forms.Label IdLabel;
        private System.Windows.Forms.TextBox IdText;
        private System.Windows.Forms.Label NameLabel;
        private System.Windows.Forms.TextBox NameText;
        private System.Windows.Forms.Label Title;
        private FlatButton CancelBtn;
        private FlatButton CloseButton;
        private FlatButton MinimizeButton;
        private FlatButton OKButton;
    }
}
