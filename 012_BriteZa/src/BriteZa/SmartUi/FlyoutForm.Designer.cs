namespace BriteZa.SmartUi
{
    partial class FlyoutForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        private CustomScrollBar customScrollBar1;
        internal CustomTreeView customTree;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox searchFilter;
        private System.Windows.Forms.Label NoMatchLabel;
        private System.Windows.Forms.PictureBox MagnifyingGlass;

        #region Windows Form Designer generated code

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
            this.panel1 = new System.Windows.Forms.Panel();
            this.NoMatchLabel = new System.Windows.Forms.Label();
            this.MagnifyingGlass = new System.Windows.Forms.PictureBox();
            this.searchFilter = new System.Windows.Forms.TextBox();
            this.customTree = new CustomTreeView();
            this.customScrollBar1 = new CustomScrollBar();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MagnifyingGlass)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.NoMatchLabel);
            this.panel1.Controls.Add(this.customTree);
            this.panel1.Location = new System.Drawing.Point(25, 16);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(192, 148);
            this.panel1.TabIndex = 1;
            this.panel1.SizeChanged += new System.EventHandler(this.panel_SizeChanged);
            // 
            // NoMatchLabel
            // 
            this.NoMatchLabel.BackColor = System.Drawing.Color.Transparent;
            this.NoMatchLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.NoMatchLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(133)))), ((int)(((byte)(133)))));
            this.NoMatchLabel.Location = new System.Drawing.Point(20, 20);
            this.NoMatchLabel.Name = "NoMatchLabel";
            this.NoMatchLabel.Size = new System.Drawing.Size(180, 40);
            this.NoMatchLabel.TabIndex = 3;
            this.NoMatchLabel.Text = "No items match your search.";
            this.NoMatchLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.NoMatchLabel.Visible = false;
            // 
            // MagnifyingGlass
            // 
            this.MagnifyingGlass.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.MagnifyingGlass.Image = global::BriteZa.SmartUi.Resource.SmartUI_Icon_Magnifier;
            this.MagnifyingGlass.Location = new System.Drawing.Point(200, 21);
            this.MagnifyingGlass.Name = "MagnifyingGlass";
            this.MagnifyingGlass.Size = new System.Drawing.Size(12, 12);
            this.MagnifyingGlass.TabIndex = 3;
            this.MagnifyingGlass.TabStop = false;
            // 
            // searchFilter
            // 
            this.searchFilter.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.searchFilter.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.searchFilter.Location = new System.Drawing.Point(28, 19);
            this.searchFilter.Name = "searchFilter";
            this.searchFilter.Size = new System.Drawing.Size(168, 15);
            this.searchFilter.TabIndex = 0;
            this.searchFilter.TextChanged += new System.EventHandler(this.searchFilter_TextChanged);
            this.searchFilter.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.searchFilter_PreviewKeyDown);
            this.searchFilter.KeyDown += new System.Windows.Forms.KeyEventHandler(this.searchFilter_KeyDown);
            // 
            // customTree
            // 
            this.customTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.customTree.BackColor = System.Drawing.Color.White;
            this.customTree.Location = new System.Drawing.Point(0, 0);
            this.customTree.Name = "customTree";
            this.customTree.SelectedNode = null;
            this.customTree.Size = new System.Drawing.Size(192, 148);
            this.customTree.TabIndex = 1;
            this.customTree.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.customTree_PreviewKeyDown);
            this.customTree.NodeExpanded += new System.EventHandler<NodeExpandedEventArgs>(this.customTree_NodeExpanded);
            this.customTree.SizeChanged += new System.EventHandler(this.customTree_SizeChanged);
            this.customTree.Enter += new System.EventHandler(this.customTree_Enter);
            this.customTree.Leave += new System.EventHandler(this.customTree_Leave);
            this.customTree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.customTree_KeyDown);
            // 
            // customScrollBar1
            // 
            this.customScrollBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.customScrollBar1.Location = new System.Drawing.Point(227, 16);
            this.customScrollBar1.Name = "customScrollBar1";
            this.customScrollBar1.Size = new System.Drawing.Size(9, 148);
            this.customScrollBar1.TabIndex = 2;
            this.customScrollBar1.TabStop = false;
            this.customScrollBar1.ScrollModified += new System.Windows.Forms.ScrollEventHandler(this.customScrollBar1_ScrollModified);
            // 
            // FlyoutForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(242, 172);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.searchFilter);
            this.Controls.Add(this.customScrollBar1);
            this.Controls.Add(this.MagnifyingGlass);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FlyoutForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Flyout";
            this.Activated += new System.EventHandler(this.Flyout_Activate);
            this.Deactivate += new System.EventHandler(this.Flyout_Deactivate);
            this.SizeChanged += new System.EventHandler(this.FlyoutForm_SizeChanged);
            this.VisibleChanged += new System.EventHandler(this.FlyoutForm_VisibleChanged);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.flyoutForm_MouseWheel);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.MagnifyingGlass)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
