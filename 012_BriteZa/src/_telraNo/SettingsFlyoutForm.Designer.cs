namespace _telraNo
{
    partial class SettingsFlyoutForm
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
            this.contentPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // contentPanel
            // 
            this.contentPanel.BackColor = System.Drawing.Color.White;
            this.contentPanel.Location = new System.Drawing.Point(10, 11);
            this.contentPanel.Margin = new System.Windows.Forms.Padding(0, 11, 0, 9);
            this.contentPanel.Name = "contentPanel";
            this.contentPanel.Size = new System.Drawing.Size(200, 173);
            this.contentPanel.TabIndex = 0;
            this.contentPanel.SizeChanged += new System.EventHandler(this.contentPanel_SizeChanged);
            // 
            // SettingsFlyoutForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(213, 191);
            this.Controls.Add(this.contentPanel);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SettingsFlyoutForm";
            this.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "SettingsFlyoutForm";
            this.Deactivate += new System.EventHandler(this.SettingsFlyoutForm_Deactivate);
            this.SizeChanged += new System.EventHandler(this.SettingsFlyoutForm_SizeChanged);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel contentPanel;
    }
}
