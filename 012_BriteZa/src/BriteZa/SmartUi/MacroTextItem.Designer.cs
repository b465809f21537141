namespace BriteZa.SmartUi
{
    partial class MacroTextItem
    {
        #region Component Designer generated code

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.flatPanel = new BriteZa.SmartUi.FlatPanel();
            this.verticalScrollBar = new BriteZa.SmartUi.VScrollBar();
            this.textBox = new BriteZa.SmartUi.ScrollableTextBox();
            this.flatPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // flatPanel
            // 
            this.flatPanel.BackColor = System.Drawing.Color.White;
            this.flatPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.flatPanel.Controls.Add(this.verticalScrollBar);
            this.flatPanel.Controls.Add(this.textBox);
            this.flatPanel.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.flatPanel.Location = new System.Drawing.Point(37, 5);
            this.flatPanel.Name = "flatPanel";
            this.flatPanel.Size = new System.Drawing.Size(250, 66);
            this.flatPanel.TabIndex = 3;
            this.flatPanel.MouseEnter += new System.EventHandler(this.ChildControl_MouseEnter);
            this.flatPanel.MouseLeave += new System.EventHandler(this.ChildControl_MouseLeave);
            // 
            // verticalScrollBar
            // 
            this.verticalScrollBar.Location = new System.Drawing.Point(234, 10);
            this.verticalScrollBar.Name = "verticalScrollBar";
            this.verticalScrollBar.Size = new System.Drawing.Size(9, 44);
            this.verticalScrollBar.TabIndex = 1;
            this.verticalScrollBar.TabStop = true;
            this.verticalScrollBar.MouseEnter += new System.EventHandler(this.ChildControl_MouseEnter);
            this.verticalScrollBar.MouseLeave += new System.EventHandler(this.ChildControl_MouseLeave);
            // 
            // textBox
            // 
            this.textBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.textBox.ForeColor = System.Drawing.Color.Black;
            this.textBox.Location = new System.Drawing.Point(0, 0);
            this.textBox.Margin = new System.Windows.Forms.Padding(0);
            this.textBox.MaximumSize = new System.Drawing.Size(234, 66);
            this.textBox.Name = "textBox";
            this.textBox.Padding = new System.Windows.Forms.Padding(5, 5, 5, 1);
            this.textBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.textBox.Size = new System.Drawing.Size(234, 66);
            this.textBox.TabIndex = 0;
            this.textBox.Text = "";
            this.textBox.VerticalScrollBar = this.verticalScrollBar;
            this.textBox.MouseEnter += new System.EventHandler(this.ChildControl_MouseEnter);
            this.textBox.MouseLeave += new System.EventHandler(this.ChildControl_MouseLeave);
            // 
            // MacroTextItem
            // 
            this.Controls.Add(this.flatPanel);
            this.Name = "MacroTextItem";
            this.Size = new System.Drawing.Size(338, 76);
            this.Controls.SetChildIndex(this.flatPanel, 0);
            this.flatPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private FlatPanel flatPanel;
        private BriteZa.SmartUi.VScrollBar verticalScrollBar;
        private ScrollableTextBox textBox;
    }
}
