namespace _telraNo
{
    partial class ShortcutEditor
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
            this.EditText = new NoSelectButton();
            this.SuspendLayout();
            // 
            // EditText
            // 
            this.EditText.BackColor = System.Drawing.Color.White;
            this.EditText.CommandImage = null;
            this.EditText.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.EditText.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.EditText.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.EditText.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.EditText.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.EditText.HoverImage = null;
            this.EditText.Location = new System.Drawing.Point(0, 0);
            this.EditText.Margin = new System.Windows.Forms.Padding(0);
            this.EditText.Name = "EditText";
            this.EditText.OwnerDrawText = "Type a shortcut...";
            this.EditText.RegularImage = null;
            this.EditText.Size = new System.Drawing.Size(156, 28);
            this.EditText.TabIndex = 0;
            this.EditText.TabStop = false;
            this.EditText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.EditText.UseVisualStyleBackColor = true;
            // 
            // ShortcutEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(158, 28);
            this.ControlBox = false;
            this.Controls.Add(this.EditText);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShortcutEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Quick Macro";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.SystemColors.Control;
            this.ResumeLayout(false);

        }

        #endregion

        private NoSelectButton EditText;
    }
}
