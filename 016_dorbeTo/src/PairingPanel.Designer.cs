namespace _dorbeTo
{
    partial class PairingPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.PictureBox Dot2;
        private System.Windows.Forms.PictureBox Dot3;
        private System.Windows.Forms.PictureBox Dot1;
        private NoSelectButton BackBtn;
        private TransparentLabel DetectingLbl;
        private System.Windows.Forms.PictureBox InstructionImg2;
        private System.Windows.Forms.PictureBox InstructionImg1;
        private TransparentLabel InstructionLbl1;
        private TransparentLabel InstructionLbl2;
        private TransparentLabel InstructionLbl3;
        private NoSelectButton ContinueBtn;
        private System.Windows.Forms.Label TitleLbl;
        private System.Windows.Forms.Label AppName;
        private NoSelectButton MinimizeBtn;
        private NoSelectButton CloseBtn;
        private System.Windows.Forms.PictureBox InstructionImgCmw3;
        private System.Windows.Forms.PictureBox InstructionImgCmw2;
        private System.Windows.Forms.PictureBox InstructionImgCmw1;
        private TransparentLabel PinLabel;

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
            this.components = new System.ComponentModel.Container();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.Dot2 = new System.Windows.Forms.PictureBox();
            this.Dot3 = new System.Windows.Forms.PictureBox();
            this.Dot1 = new System.Windows.Forms.PictureBox();
            this.BackBtn = new _dorbeTo.NoSelectButton();
            this.DetectingLbl = new _dorbeTo.TransparentLabel();
            this.InstructionImg2 = new System.Windows.Forms.PictureBox();
            this.InstructionImg1 = new System.Windows.Forms.PictureBox();
            this.InstructionLbl1 = new _dorbeTo.TransparentLabel();
            this.InstructionLbl2 = new _dorbeTo.TransparentLabel();
            this.InstructionLbl3 = new _dorbeTo.TransparentLabel();
            this.ContinueBtn = new _dorbeTo.NoSelectButton();
            this.TitleLbl = new System.Windows.Forms.Label();
            this.AppName = new System.Windows.Forms.Label();
            this.MinimizeBtn = new _dorbeTo.NoSelectButton();
            this.CloseBtn = new _dorbeTo.NoSelectButton();
            this.InstructionImgCmw3 = new System.Windows.Forms.PictureBox();
            this.InstructionImgCmw2 = new System.Windows.Forms.PictureBox();
            this.InstructionImgCmw1 = new System.Windows.Forms.PictureBox();
            this.PinLabel = new _dorbeTo.TransparentLabel();
            ((System.ComponentModel.ISupportInitialize)(this.Dot2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Dot3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Dot1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.InstructionImg2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.InstructionImg1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.InstructionImgCmw3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.InstructionImgCmw2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.InstructionImgCmw1)).BeginInit();
            this.SuspendLayout();
            // 
            // timer
            // 
            this.timer.Interval = 500;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // Dot2
            // 
            this.Dot2.Image = global::_dorbeTo.Properties.Resources.SmartUI_Detecting_Dot;
            this.Dot2.Location = new System.Drawing.Point(365, 387);
            this.Dot2.Name = "Dot2";
            this.Dot2.Size = new System.Drawing.Size(7, 7);
            this.Dot2.TabIndex = 31;
            this.Dot2.TabStop = false;
            this.Dot2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // Dot3
            // 
            this.Dot3.Image = global::_dorbeTo.Properties.Resources.SmartUI_Detecting_Dot;
            this.Dot3.Location = new System.Drawing.Point(376, 387);
            this.Dot3.Name = "Dot3";
            this.Dot3.Size = new System.Drawing.Size(7, 7);
            this.Dot3.TabIndex = 30;
            this.Dot3.TabStop = false;
            this.Dot3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // Dot1
            // 
            this.Dot1.Image = global::_dorbeTo.Properties.Resources.SmartUI_Detecting_Dot;
            this.Dot1.Location = new System.Drawing.Point(354, 387);
            this.Dot1.Name = "Dot1";
            this.Dot1.Size = new System.Drawing.Size(7, 7);
            this.Dot1.TabIndex = 29;
            this.Dot1.TabStop = false;
            this.Dot1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // BackBtn
            // 
            this.BackBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BackBtn.BackColor = System.Drawing.Color.White;
            this.BackBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.BackBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BackBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.BackBtn.HoverImage = null;
            this.BackBtn.Location = new System.Drawing.Point(488, 447);
            this.BackBtn.Name = "BackBtn";
            this.BackBtn.Size = new System.Drawing.Size(105, 28);
            this.BackBtn.TabIndex = 1;
            this.BackBtn.TabStop = false;
            this.BackBtn.Text = "Back";
            this.BackBtn.UseVisualStyleBackColor = false;
            this.BackBtn.Click += new System.EventHandler(this.BackBtn_Click);
            // 
            // DetectingLbl
            // 
            this.DetectingLbl.BackColor = System.Drawing.SystemColors.Control;
            this.DetectingLbl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.DetectingLbl.Cursor = System.Windows.Forms.Cursors.Default;
            this.DetectingLbl.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.DetectingLbl.Location = new System.Drawing.Point(31, 361);
            this.DetectingLbl.Multiline = false;
            this.DetectingLbl.Name = "DetectingLbl";
            this.DetectingLbl.ReadOnly = true;
            this.DetectingLbl.Size = new System.Drawing.Size(674, 20);
            this.DetectingLbl.TabIndex = 27;
            this.DetectingLbl.TabStop = false;
            this.DetectingLbl.Text = "Detecting your wireless device...";
            this.DetectingLbl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // InstructionImg2
            // 
            this.InstructionImg2.BackColor = System.Drawing.Color.White;
            this.InstructionImg2.Image = global::_dorbeTo.Properties.Resources.SmartUI_pairingstep_thumb_02;
            this.InstructionImg2.Location = new System.Drawing.Point(383, 191);
            this.InstructionImg2.Name = "InstructionImg2";
            this.InstructionImg2.Size = new System.Drawing.Size(200, 140);
            this.InstructionImg2.TabIndex = 26;
            this.InstructionImg2.TabStop = false;
            this.InstructionImg2.Visible = false;
            this.InstructionImg2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // InstructionImg1
            // 
            this.InstructionImg1.BackColor = System.Drawing.Color.White;
            this.InstructionImg1.Image = global::_dorbeTo.Properties.Resources.SmartUI_pairingstep_thumb_01;
            this.InstructionImg1.Location = new System.Drawing.Point(153, 191);
            this.InstructionImg1.Name = "InstructionImg1";
            this.InstructionImg1.Size = new System.Drawing.Size(200, 140);
            this.InstructionImg1.TabIndex = 25;
            this.InstructionImg1.TabStop = false;
            this.InstructionImg1.Visible = false;
            this.InstructionImg1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // InstructionLbl1
            // 
            this.InstructionLbl1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.InstructionLbl1.Cursor = System.Windows.Forms.Cursors.Default;
            this.InstructionLbl1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.InstructionLbl1.Location = new System.Drawing.Point(31, 129);
            this.InstructionLbl1.Name = "InstructionLbl1";
            this.InstructionLbl1.ReadOnly = true;
            this.InstructionLbl1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.InstructionLbl1.ShortcutsEnabled = false;
            this.InstructionLbl1.Size = new System.Drawing.Size(200, 56);
            this.InstructionLbl1.TabIndex = 24;
            this.InstructionLbl1.TabStop = false;
            this.InstructionLbl1.Text = "1. Instructions";
            this.InstructionLbl1.Visible = false;
            this.InstructionLbl1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // InstructionLbl2
            // 
            this.InstructionLbl2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.InstructionLbl2.Cursor = System.Windows.Forms.Cursors.Default;
            this.InstructionLbl2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.InstructionLbl2.Location = new System.Drawing.Point(268, 129);
            this.InstructionLbl2.Name = "InstructionLbl2";
            this.InstructionLbl2.ReadOnly = true;
            this.InstructionLbl2.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.InstructionLbl2.ShortcutsEnabled = false;
            this.InstructionLbl2.Size = new System.Drawing.Size(200, 56);
            this.InstructionLbl2.TabIndex = 36;
            this.InstructionLbl2.TabStop = false;
            this.InstructionLbl2.Text = "2. Instructions";
            this.InstructionLbl2.Visible = false;
            // 
            // InstructionLbl3
            // 
            this.InstructionLbl3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.InstructionLbl3.Cursor = System.Windows.Forms.Cursors.Default;
            this.InstructionLbl3.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.InstructionLbl3.Location = new System.Drawing.Point(505, 129);
            this.InstructionLbl3.Name = "InstructionLbl3";
            this.InstructionLbl3.ReadOnly = true;
            this.InstructionLbl3.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.InstructionLbl3.ShortcutsEnabled = false;
            this.InstructionLbl3.Size = new System.Drawing.Size(200, 56);
            this.InstructionLbl3.TabIndex = 37;
            this.InstructionLbl3.TabStop = false;
            this.InstructionLbl3.Text = "3. Instuctions";
            this.InstructionLbl3.Visible = false;
            // 
            // ContinueBtn
            // 
            this.ContinueBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ContinueBtn.BackColor = System.Drawing.Color.White;
            this.ContinueBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.ContinueBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ContinueBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.ContinueBtn.HoverImage = null;
            this.ContinueBtn.Location = new System.Drawing.Point(599, 447);
            this.ContinueBtn.Name = "ContinueBtn";
            this.ContinueBtn.Size = new System.Drawing.Size(105, 28);
            this.ContinueBtn.TabIndex = 2;
            this.ContinueBtn.TabStop = false;
            this.ContinueBtn.Text = "Continue";
            this.ContinueBtn.UseVisualStyleBackColor = false;
            this.ContinueBtn.Click += new System.EventHandler(this.ContinueBtn_Click);
            // 
            // TitleLbl
            // 
            this.TitleLbl.BackColor = System.Drawing.Color.Transparent;
            this.TitleLbl.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.TitleLbl.ForeColor = System.Drawing.Color.Black;
            this.TitleLbl.Location = new System.Drawing.Point(31, 58);
            this.TitleLbl.Name = "TitleLbl";
            this.TitleLbl.Size = new System.Drawing.Size(460, 25);
            this.TitleLbl.TabIndex = 19;
            this.TitleLbl.Text = "Pairing Start";
            this.TitleLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.TitleLbl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // AppName
            // 
            this.AppName.BackColor = System.Drawing.Color.Transparent;
            this.AppName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.AppName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(113)))), ((int)(((byte)(113)))));
            this.AppName.Location = new System.Drawing.Point(31, 36);
            this.AppName.Name = "AppName";
            this.AppName.Size = new System.Drawing.Size(460, 20);
            this.AppName.TabIndex = 32;
            this.AppName.Text = "dravaNo Pairing";
            this.AppName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.AppName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // MinimizeBtn
            // 
            this.MinimizeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.MinimizeBtn.BackColor = System.Drawing.Color.Transparent;
            this.MinimizeBtn.FlatAppearance.BorderSize = 0;
            this.MinimizeBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.MinimizeBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.MinimizeBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.MinimizeBtn.HoverImage = global::_dorbeTo.Properties.Resources.SmartUI_BTN_Min_hover;
            this.MinimizeBtn.Image = global::_dorbeTo.Properties.Resources.SmartUI_BTN_Min;
            this.MinimizeBtn.Location = new System.Drawing.Point(675, 4);
            this.MinimizeBtn.Margin = new System.Windows.Forms.Padding(0);
            this.MinimizeBtn.Name = "MinimizeBtn";
            this.MinimizeBtn.Size = new System.Drawing.Size(29, 22);
            this.MinimizeBtn.TabIndex = 3;
            this.MinimizeBtn.TabStop = false;
            this.MinimizeBtn.UseVisualStyleBackColor = false;
            this.MinimizeBtn.Click += new System.EventHandler(this.MinimizeBtn_Click);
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
            this.CloseBtn.Location = new System.Drawing.Point(704, 4);
            this.CloseBtn.Margin = new System.Windows.Forms.Padding(0);
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.Size = new System.Drawing.Size(29, 22);
            this.CloseBtn.TabIndex = 4;
            this.CloseBtn.TabStop = false;
            this.CloseBtn.UseVisualStyleBackColor = false;
            this.CloseBtn.Click += new System.EventHandler(this.CloseBtn_Click);
            // 
            // InstructionImgCmw3
            // 
            this.InstructionImgCmw3.BackColor = System.Drawing.Color.White;
            this.InstructionImgCmw3.Image = global::_dorbeTo.Properties.Resources.SmartUI_pairingstep_cmw_03;
            this.InstructionImgCmw3.Location = new System.Drawing.Point(505, 191);
            this.InstructionImgCmw3.Name = "InstructionImgCmw3";
            this.InstructionImgCmw3.Size = new System.Drawing.Size(200, 140);
            this.InstructionImgCmw3.TabIndex = 33;
            this.InstructionImgCmw3.TabStop = false;
            this.InstructionImgCmw3.Visible = false;
            // 
            // InstructionImgCmw2
            // 
            this.InstructionImgCmw2.BackColor = System.Drawing.Color.White;
            this.InstructionImgCmw2.Image = global::_dorbeTo.Properties.Resources.SmartUI_pairingstep_cmw_02;
            this.InstructionImgCmw2.Location = new System.Drawing.Point(268, 191);
            this.InstructionImgCmw2.Name = "InstructionImgCmw2";
            this.InstructionImgCmw2.Size = new System.Drawing.Size(200, 140);
            this.InstructionImgCmw2.TabIndex = 34;
            this.InstructionImgCmw2.TabStop = false;
            this.InstructionImgCmw2.Visible = false;
            // 
            // InstructionImgCmw1
            // 
            this.InstructionImgCmw1.BackColor = System.Drawing.Color.White;
            this.InstructionImgCmw1.Image = global::_dorbeTo.Properties.Resources.SmartUI_pairingstep_cmw_01;
            this.InstructionImgCmw1.Location = new System.Drawing.Point(31, 191);
            this.InstructionImgCmw1.Name = "InstructionImgCmw1";
            this.InstructionImgCmw1.Size = new System.Drawing.Size(200, 140);
            this.InstructionImgCmw1.TabIndex = 35;
            this.InstructionImgCmw1.TabStop = false;
            this.InstructionImgCmw1.Visible = false;
            // 
            // PinLabel
            // 
            this.PinLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.PinLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this.PinLabel.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.PinLabel.Location = new System.Drawing.Point(505, 246);
            this.PinLabel.Name = "PinLabel";
            this.PinLabel.ReadOnly = true;
            this.PinLabel.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.PinLabel.ShortcutsEnabled = false;
            this.PinLabel.Size = new System.Drawing.Size(200, 30);
            this.PinLabel.TabIndex = 38;
            this.PinLabel.TabStop = false;
            this.PinLabel.Text = "123456";
            this.PinLabel.Visible = false;
            // 
            // PairingPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(243)))), ((int)(((byte)(245)))));
            this.BackgroundImage = global::_dorbeTo.Properties.Resources.SmartUI_BG_Pairing;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(734, 490);
            this.Controls.Add(this.PinLabel);
            this.Controls.Add(this.Dot2);
            this.Controls.Add(this.Dot3);
            this.Controls.Add(this.Dot1);
            this.Controls.Add(this.BackBtn);
            this.Controls.Add(this.DetectingLbl);
            this.Controls.Add(this.InstructionImg2);
            this.Controls.Add(this.InstructionImg1);
            this.Controls.Add(this.ContinueBtn);
            this.Controls.Add(this.TitleLbl);
            this.Controls.Add(this.AppName);
            this.Controls.Add(this.MinimizeBtn);
            this.Controls.Add(this.CloseBtn);
            this.Controls.Add(this.InstructionImgCmw3);
            this.Controls.Add(this.InstructionImgCmw2);
            this.Controls.Add(this.InstructionImgCmw1);
            this.Controls.Add(this.InstructionLbl1);
            this.Controls.Add(this.InstructionLbl2);
            this.Controls.Add(this.InstructionLbl3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = global::_dorbeTo.Properties.Resources._obratia;
            this.MaximizeBox = false;
            this.Name = "PairingPanel";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "dravaNo Pairing";
            this.VisibleChanged += new System.EventHandler(this.PairingPanel_VisibleChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.Dot2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Dot3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Dot1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.InstructionImg2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.InstructionImg1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.InstructionImgCmw3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.InstructionImgCmw2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.InstructionImgCmw1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
