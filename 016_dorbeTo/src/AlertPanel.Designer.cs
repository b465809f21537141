namespace _dorbeTo
{
    partial class AlertPanel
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
            this.components = new System.ComponentModel.Container();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.OkBtn = new _dorbeTo.NoSelectButton();
            this.AppName = new System.Windows.Forms.Label();
            this.CloseBtn = new _dorbeTo.NoSelectButton();
            this.PressLbl = new System.Windows.Forms.Label();
            this.MessageLbl = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.YesBtn = new _dorbeTo.NoSelectButton();
            this.NoBtn = new _dorbeTo.NoSelectButton();
            this.ClsBtn = new _dorbeTo.NoSelectButton();
            this.BackBtn = new _dorbeTo.NoSelectButton();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // OkBtn
            // 
            this.OkBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OkBtn.BackColor = System.Drawing.Color.White;
            this.OkBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.OkBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.OkBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.OkBtn.HoverImage = null;
            this.OkBtn.Location = new System.Drawing.Point(316, 237);
            this.OkBtn.Name = "OkBtn";
            this.OkBtn.Size = new System.Drawing.Size(105, 28);
            this.OkBtn.TabIndex = 0;
            this.OkBtn.TabStop = false;
            this.OkBtn.Text = "OK";
            this.OkBtn.UseVisualStyleBackColor = false;
            this.OkBtn.Click += new System.EventHandler(this.CloseBtn_Click);
            // 
            // AppName
            // 
            this.AppName.BackColor = System.Drawing.Color.Transparent;
            this.AppName.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.AppName.ForeColor = System.Drawing.Color.Black;
            this.AppName.Location = new System.Drawing.Point(31, 36);
            this.AppName.Name = "AppName";
            this.AppName.Size = new System.Drawing.Size(390, 25);
            this.AppName.TabIndex = 3;
            this.AppName.Text = "dravaNo Pairing";
            this.AppName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.AppName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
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
            this.CloseBtn.Location = new System.Drawing.Point(422, 5);
            this.CloseBtn.Margin = new System.Windows.Forms.Padding(0);
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.Size = new System.Drawing.Size(29, 22);
            this.CloseBtn.TabIndex = 3;
            this.CloseBtn.TabStop = false;
            this.CloseBtn.UseVisualStyleBackColor = false;
            this.CloseBtn.Click += new System.EventHandler(this.CloseBtn_Click);
            // 
            // PressLbl
            // 
            this.PressLbl.BackColor = System.Drawing.Color.Transparent;
            this.PressLbl.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.PressLbl.Location = new System.Drawing.Point(31, 367);
            this.PressLbl.Name = "PressLbl";
            this.PressLbl.Size = new System.Drawing.Size(490, 34);
            this.PressLbl.TabIndex = 27;
            this.PressLbl.Text = "If the bar above does not move when you touch the sensor cap, please press \"Back\" to restart the pairing process.";
            this.PressLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.PressLbl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // MessageLbl
            // 
            this.MessageLbl.BackColor = System.Drawing.Color.Transparent;
            this.MessageLbl.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.MessageLbl.ForeColor = System.Drawing.Color.Black;
            this.MessageLbl.Location = new System.Drawing.Point(99, 100);
            this.MessageLbl.Name = "MessageLbl";
            this.MessageLbl.Size = new System.Drawing.Size(322, 92);
            this.MessageLbl.TabIndex = 32;
            this.MessageLbl.Text = "Allert message";
            this.MessageLbl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::_dorbeTo.Properties.Resources.SmartUI_warning_icon;
            this.pictureBox1.Location = new System.Drawing.Point(31, 100);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(48, 40);
            this.pictureBox1.TabIndex = 33;
            this.pictureBox1.TabStop = false;
            // 
            // YesBtn
            // 
            this.YesBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.YesBtn.BackColor = System.Drawing.Color.White;
            this.YesBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.YesBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.YesBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.YesBtn.HoverImage = null;
            this.YesBtn.Location = new System.Drawing.Point(206, 237);
            this.YesBtn.Name = "YesBtn";
            this.YesBtn.Size = new System.Drawing.Size(105, 28);
            this.YesBtn.TabIndex = 1;
            this.YesBtn.TabStop = false;
            this.YesBtn.Text = "Yes";
            this.YesBtn.UseVisualStyleBackColor = false;
            this.YesBtn.Click += new System.EventHandler(this.YesBtn_Click);
            // 
            // NoBtn
            // 
            this.NoBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.NoBtn.BackColor = System.Drawing.Color.White;
            this.NoBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.NoBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.NoBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.NoBtn.HoverImage = null;
            this.NoBtn.Location = new System.Drawing.Point(316, 237);
            this.NoBtn.Name = "NoBtn";
            this.NoBtn.Size = new System.Drawing.Size(105, 28);
            this.NoBtn.TabIndex = 2;
            this.NoBtn.TabStop = false;
            this.NoBtn.Text = "No";
            this.NoBtn.UseVisualStyleBackColor = false;
            this.NoBtn.Click += new System.EventHandler(this.NoBtn_Click);
            // 
            // ClsBtn
            // 
            this.ClsBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ClsBtn.BackColor = System.Drawing.Color.White;
            this.ClsBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.ClsBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ClsBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.ClsBtn.HoverImage = null;
            this.ClsBtn.Location = new System.Drawing.Point(316, 237);
            this.ClsBtn.Name = "ClsBtn";
            this.ClsBtn.Size = new System.Drawing.Size(105, 28);
            this.ClsBtn.TabIndex = 35;
            this.ClsBtn.TabStop = false;
            this.ClsBtn.Text = "Close";
            this.ClsBtn.UseVisualStyleBackColor = false;
            this.ClsBtn.Click += new System.EventHandler(this.ClsBtn_Click);
            // 
            // BackBtn
            // 
            this.BackBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BackBtn.BackColor = System.Drawing.Color.White;
            this.BackBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.BackBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BackBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.BackBtn.HoverImage = null;
            this.BackBtn.Location = new System.Drawing.Point(316, 237);
            this.BackBtn.Name = "BackBtn";
            this.BackBtn.Size = new System.Drawing.Size(105, 28);
            this.BackBtn.TabIndex = 36;
            this.BackBtn.TabStop = false;
            this.BackBtn.Text = "Cancel";
            this.BackBtn.UseVisualStyleBackColor = false;
            this.BackBtn.Visible = false;
            this.BackBtn.Click += new System.EventHandler(this.BackBtn_Click);
            // 
            // AlertPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(243)))), ((int)(((byte)(245)))));
            this.BackgroundImage = global::_dorbeTo.Properties.Resources.SmartUI_BG_pairing_alert;
            this.ClientSize = new System.Drawing.Size(452, 282);
            this.Controls.Add(this.BackBtn);
            this.Controls.Add(this.ClsBtn);
            this.Controls.Add(this.NoBtn);
            this.Controls.Add(this.YesBtn);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.MessageLbl);
            this.Controls.Add(this.PressLbl);
            this.Controls.Add(this.OkBtn);
            this.Controls.Add(this.AppName);
            this.Controls.Add(this.CloseBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = global::_dorbeTo.Properties.Resources._3dxicon;
            this.MaximizeBox = false;
            this.Name = "AlertPanel";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "dravaNo Pairing";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Timer timer;
        private NoSelectButton CloseBtn;
        private System.Windows.Forms.Label AppName;
        private NoSelectButton OkBtn;
        private System.Windows.Forms.Label PressLbl;
        private System.Windows.Forms.Label MessageLbl;
        private System.Windows.Forms.PictureBox pictureBox1;
        private NoSelectButton YesBtn;
        private NoSelectButton NoBtn;
        private NoSelectButton ClsBtn;
        private NoSelectButton BackBtn;
    }
}
