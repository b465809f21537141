namespace BriteZa.SmartUi
{
    partial class NumpadButtonEditor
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
            if (disposing)
            {
                components?.Dispose();
                App.ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ButtonsLabel = new System.Windows.Forms.Label();
            this.ButtonsUnderlineLabel = new System.Windows.Forms.Label();
            this.DecimalSeparatorLabel = new System.Windows.Forms.Label();
            this.DecimalSeparatorUnderlineLabel = new System.Windows.Forms.Label();
            this.DefaultDecimalSeparator = new BriteZa.SmartUi.FlatRadioButton();
            this.CommaDecimalSeparator = new BriteZa.SmartUi.FlatRadioButton();
            this.DotDecimalSeparator = new BriteZa.SmartUi.FlatRadioButton();
            this.DefaultDecimalSeparatorLabel = new System.Windows.Forms.Label();
            this.CommaDecimalSeparatorLabel = new System.Windows.Forms.Label();
            this.DotDecimalSeparatorLabel = new System.Windows.Forms.Label();
            this.AlwaysShowOSDCheckBox = new BriteZa.SmartUi.FlatCheckBox();
            this.AlwaysShowOSDLabel = new System.Windows.Forms.Label();
            this.ActiveSettings = new ToggleSwitchPanel();
            this.SuspendLayout();
            // 
            // ButtonsLabel
            // 
            this.ButtonsLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.ButtonsLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.ButtonsLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.ButtonsLabel.Location = new System.Drawing.Point(31, 156);
            this.ButtonsLabel.Name = "ButtonsLabel";
            this.ButtonsLabel.Size = new System.Drawing.Size(210, 25);
            this.ButtonsLabel.TabIndex = 31;
            this.ButtonsLabel.Text = "Buttons";
            this.ButtonsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ButtonsLabel.MouseDown += BaseEditor_MouseDown;
            // 
            // ButtonsUnderlineLabel
            // 
            this.ButtonsUnderlineLabel.AutoSize = false;
            this.ButtonsUnderlineLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.ButtonsUnderlineLabel.Location = new System.Drawing.Point(31, 186);
            this.ButtonsUnderlineLabel.Name = "ButtonsUnderlineLabel";
            this.ButtonsUnderlineLabel.Size = new System.Drawing.Size(210, 1);
            this.ButtonsUnderlineLabel.MouseDown += BaseEditor_MouseDown;
            // 
            // DecimalSeparatorLabel
            // 
            this.DecimalSeparatorLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.DecimalSeparatorLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.DecimalSeparatorLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.DecimalSeparatorLabel.Location = new System.Drawing.Point(310, 156);
            this.DecimalSeparatorLabel.Name = "DecimalSeparatorLabel";
            this.DecimalSeparatorLabel.Size = new System.Drawing.Size(210, 25);
            this.DecimalSeparatorLabel.TabIndex = 31;
            this.DecimalSeparatorLabel.Text = "Decimal Separator";
            this.DecimalSeparatorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.DecimalSeparatorLabel.MouseDown += BaseEditor_MouseDown;
            // 
            // DecimalSeparatorUnderlineLabel
            // 
            this.DecimalSeparatorUnderlineLabel.AutoSize = false;
            this.DecimalSeparatorUnderlineLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.DecimalSeparatorUnderlineLabel.Location = new System.Drawing.Point(310, 186);
            this.DecimalSeparatorUnderlineLabel.Name = "DecimalSeparatorUnderlineLabel";
            this.DecimalSeparatorUnderlineLabel.Size = new System.Drawing.Size(210, 1);
            this.DecimalSeparatorUnderlineLabel.MouseDown += BaseEditor_MouseDown;
            // 
            // DefaultDecimalSeparator
            // 
            this.DefaultDecimalSeparator.Location = new System.Drawing.Point(310, 200);
            this.DefaultDecimalSeparator.Name = "DefaultDecimalSeparator";
            this.DefaultDecimalSeparator.Size = new System.Drawing.Size(14, 14);
            this.DefaultDecimalSeparator.TabIndex = 32;
            this.DefaultDecimalSeparator.UseVisualStyleBackColor = true;
            this.DefaultDecimalSeparator.CheckedChanged += DefaultDecimalSeparator_CheckedChanged;
            // 
            // DefaultDecimalSeparatorLabel
            // 
            this.DefaultDecimalSeparatorLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.DefaultDecimalSeparatorLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.DefaultDecimalSeparatorLabel.ForeColor = System.Drawing.Color.Black;
            this.DefaultDecimalSeparatorLabel.Location = new System.Drawing.Point(334, 200);
            this.DefaultDecimalSeparatorLabel.Name = "DefaultDecimalSeparatorLabel";
            this.DefaultDecimalSeparatorLabel.Size = new System.Drawing.Size(186, 14);
            this.DefaultDecimalSeparatorLabel.TabIndex = 33;
            this.DefaultDecimalSeparatorLabel.Text = "Use System Settings";
            this.DefaultDecimalSeparatorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.DefaultDecimalSeparatorLabel.Click += DefaultDecimalSeparatorLabel_Click;
            // 
            // CommaDecimalSeparator
            // 
            this.CommaDecimalSeparator.Location = new System.Drawing.Point(310, 224);
            this.CommaDecimalSeparator.Name = "CommaDecimalSeparator";
            this.CommaDecimalSeparator.Size = new System.Drawing.Size(14, 14);
            this.CommaDecimalSeparator.TabIndex = 34;
            this.CommaDecimalSeparator.UseVisualStyleBackColor = true;
            this.CommaDecimalSeparator.CheckedChanged += CommaDecimalSeparator_CheckedChanged;
            // 
            // CommaDecimalSeparatorLabel
            // 
            this.CommaDecimalSeparatorLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.CommaDecimalSeparatorLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.CommaDecimalSeparatorLabel.ForeColor = System.Drawing.Color.Black;
            this.CommaDecimalSeparatorLabel.Location = new System.Drawing.Point(334, 224);
            this.CommaDecimalSeparatorLabel.Name = "CommaDecimalSeparatorLabel";
            this.CommaDecimalSeparatorLabel.Size = new System.Drawing.Size(186, 14);
            this.CommaDecimalSeparatorLabel.TabIndex = 35;
            this.CommaDecimalSeparatorLabel.Text = "Decimal Symbol: Comma \t [,]";
            this.CommaDecimalSeparatorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.CommaDecimalSeparatorLabel.Click += CommaDecimalSeparatorLabel_Click;
            // 
            // DotDecimalSeparator
            // 
            this.DotDecimalSeparator.Location = new System.Drawing.Point(310, 248);
            this.DotDecimalSeparator.Name = "DotDecimalSeparator";
            this.DotDecimalSeparator.Size = new System.Drawing.Size(14, 14);
            this.DotDecimalSeparator.TabIndex = 36;
            this.DotDecimalSeparator.UseVisualStyleBackColor = true;
            this.DotDecimalSeparator.CheckedChanged += DotDecimalSeparator_CheckedChanged;
            // 
            // DotDecimalSeparatorLabel
            // 
            this.DotDecimalSeparatorLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.DotDecimalSeparatorLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.DotDecimalSeparatorLabel.ForeColor = System.Drawing.Color.Black;
            this.DotDecimalSeparatorLabel.Location = new System.Drawing.Point(334, 248);
            this.DotDecimalSeparatorLabel.Name = "DotDecimalSeparatorLabel";
            this.DotDecimalSeparatorLabel.Size = new System.Drawing.Size(186, 14);
            this.DotDecimalSeparatorLabel.TabIndex = 37;
            this.DotDecimalSeparatorLabel.Text = "Decimal Symbol: Dot \t [.]";
            this.DotDecimalSeparatorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.DotDecimalSeparatorLabel.Click += DotDecimalSeparatorLabel_Click;
            // 
            // AlwaysShowOSDCheckBox
            // 
            this.AlwaysShowOSDCheckBox.Checked = true;
            this.AlwaysShowOSDCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.AlwaysShowOSDCheckBox.Location = new System.Drawing.Point(31, 216);
            this.AlwaysShowOSDCheckBox.Name = "AlwaysShowOSDCheckBox";
            this.AlwaysShowOSDCheckBox.Size = new System.Drawing.Size(14, 14);
            this.AlwaysShowOSDCheckBox.TabIndex = 62;
            this.AlwaysShowOSDCheckBox.UseVisualStyleBackColor = true;
            // 
            // AlwaysShowOSDLabel
            // 
            this.AlwaysShowOSDLabel.AutoEllipsis = true;
            this.AlwaysShowOSDLabel.BackColor = System.Drawing.Color.Transparent;
            this.AlwaysShowOSDLabel.DataBindings.Add(new System.Windows.Forms.Binding("Top", this.AlwaysShowOSDCheckBox, "Top", true));
            this.AlwaysShowOSDLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.AlwaysShowOSDLabel.ForeColor = System.Drawing.Color.Black;
            this.AlwaysShowOSDLabel.Location = new System.Drawing.Point(55, 0);
            this.AlwaysShowOSDLabel.Name = "AlwaysShowOSDLabel";
            this.AlwaysShowOSDLabel.Size = new System.Drawing.Size(220, 14);
            this.AlwaysShowOSDLabel.TabIndex = 63;
            this.AlwaysShowOSDLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.AlwaysShowOSDLabel.Click += AlwaysShowOSDLabel_Click;
            // 
            // ActiveSettings
            // 
            this.ActiveSettings.AutoSize = true;
            this.ActiveSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ActiveSettings.BackColor = System.Drawing.Color.Transparent;
            this.ActiveSettings.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ActiveSettings.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.ActiveSettings.ForeColor = System.Drawing.Color.Black;
            this.ActiveSettings.Location = new System.Drawing.Point(31, 133);
            this.ActiveSettings.Margin = new System.Windows.Forms.Padding(0);
            this.ActiveSettings.MaximumSize = new System.Drawing.Size(0, 18);
            this.ActiveSettings.Name = "ActiveSettings";
            this.ActiveSettings.Padding = new System.Windows.Forms.Padding(0);
            this.ActiveSettings.WrapContents = false;
            this.ActiveSettings.MouseDown += BaseEditor_MouseDown;
            this.ActiveSettings.StateChanged += ActiveSettings_StateChanged;
            // 
            // NumpadButtonEditor
            // 
            this.Controls.Add(this.ActiveSettings);
            this.Controls.Add(this.ButtonsLabel);
            this.Controls.Add(this.ButtonsUnderlineLabel);
            this.Controls.Add(this.DecimalSeparatorLabel);
            this.Controls.Add(this.DecimalSeparatorUnderlineLabel);
            this.Controls.Add(this.DefaultDecimalSeparator);
            this.Controls.Add(this.DefaultDecimalSeparatorLabel);
            this.Controls.Add(this.CommaDecimalSeparator);
            this.Controls.Add(this.CommaDecimalSeparatorLabel);
            this.Controls.Add(this.DotDecimalSeparator);
            this.Controls.Add(this.DotDecimalSeparatorLabel);
            this.Controls.Add(this.AlwaysShowOSDLabel);
            this.Controls.Add(this.AlwaysShowOSDCheckBox);
            this.Name = "KeypadButtonSettings";
            this.Text = "Buttons";
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Label ButtonsLabel;
        private System.Windows.Forms.Label ButtonsUnderlineLabel;
        private System.Windows.Forms.Label DecimalSeparatorLabel;
        private System.Windows.Forms.Label DecimalSeparatorUnderlineLabel;
        private FlatRadioButton DefaultDecimalSeparator;
        private FlatRadioButton CommaDecimalSeparator;
        private FlatRadioButton DotDecimalSeparator;
        private System.Windows.Forms.Label DefaultDecimalSeparatorLabel;
        private System.Windows.Forms.Label CommaDecimalSeparatorLabel;
        private System.Windows.Forms.Label DotDecimalSeparatorLabel;
        private FlatCheckBox AlwaysShowOSDCheckBox;
        private System.Windows.Forms.Label AlwaysShowOSDLabel;
        private ToggleSwitchPanel ActiveSettings;
    }
}
