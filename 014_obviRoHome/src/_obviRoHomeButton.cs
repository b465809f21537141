/*
 * Draws one applet as a clickable icon, switching between the normal, selected and pressed images
 * as the pointer enters, presses, releases and leaves. A left click starts the applet's command in
 * its resolved working directory. The context menu's single item disables the applet in the shared
 * control file and asks the owning form to rebuild.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using System.ComponentModel;


namespace _obviRoHome
{
    public class _obviRoHomeButton : PictureBox
    {
        private System.Windows.Forms.ContextMenuStrip _obviRoHomeButtonContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.ComponentModel.IContainer components;
        private _obviRoHomeForm theForm;
        private ControlXml theControlFile;
        private Applet applet;

        public _obviRoHomeButton(_obviRoHomeForm form, ControlXml controlFile, Applet applet,
                              int posXPx, int posYPx, int buttonWidthPx, int buttonHeightPx)
        {
            theForm = form;
            theControlFile = controlFile;
            this.Applet = applet;
            this.Location = new Point(posXPx, posYPx);
            this.Size = new Size(buttonWidthPx, buttonHeightPx);
            this.BackColor = Color.Transparent;
            // Every image change loads a fresh Image from disk with Image.FromFile, which throws
            // if the icon file is missing.
            this.Image = Image.FromFile(applet.IconFileName);

            this.MouseDown += new MouseEventHandler(_obviRoHomeButton_MouseDown);
            this.MouseUp += new MouseEventHandler(_obviRoHomeButton_MouseUp);
            this.MouseClick += new MouseEventHandler(_obviRoHomeButton_MouseClick);
            InitializeComponent();
        }

        public Applet Applet
        {
            get
            {
                return this.applet;
            }

            set
            {
                this.applet = value;
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            this.Image = Image.FromFile(applet.IconSelectedFileName);
            this.Cursor = Cursors.Hand;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            this.Image = Image.FromFile(applet.IconFileName);
            this.Cursor = Cursors.Default;
        }

        private void _obviRoHomeButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Only the left button shows the pressed image, matching the click handler, which
                // launches only on left clicks.
                this.Image = Image.FromFile(applet.IconPressedFileName);
            }
        }

        private void _obviRoHomeButton_MouseUp(object sender, MouseEventArgs e)
        {
            // Restores the hover image after any button release, since the pointer is still over
            // the control.
            this.Image = Image.FromFile(applet.IconSelectedFileName);
        }

        private void _obviRoHomeButton_MouseClick(object sender, MouseEventArgs e)
        {
            // A null command means the applet has nothing to launch, so the click is ignored.
            if (e.Button == MouseButtons.Left && applet.Command != null)
            {
                try
                {
                    ProcessStartInfo si = new ProcessStartInfo();
                    si.FileName = applet.Command;
                    si.WorkingDirectory = applet.WorkingDirectory;

                    // Arguments keeps its empty default when the applet has none; both branches
                    // then start the process the same way.
                    if (applet.Arguments != null)
                    {
                        si.Arguments = applet.Arguments;
                        Process.Start(si);
                    }
                    else
                    {
                        Process.Start(si);
                    }
                }
                catch (Exception ex)
                {
                    // Start failures, such as a missing executable, are reported with the command
                    // text and do not propagate.
                    MessageBox.Show("Error: \"" + ex.Message + "\" running: " + applet.Command, "obviRoHome");
                }
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._obviRoHomeButtonContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.SuspendLayout();
            // 
            // _obviRoHomeButtonContextMenuStrip
            // 
            this._obviRoHomeButtonContextMenuStrip.Name = "_obviRoHomeButtonContextMenuStrip";
            this._obviRoHomeButtonContextMenuStrip.Size = new System.Drawing.Size(61, 4);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.deleteToolStripMenuItem.Text = "Delete Applet";
            // 
            // _obviRoHomeButtonContextMenuStrip
            // 
            this._obviRoHomeButtonContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.deleteToolStripMenuItem });
            this.ContextMenuStrip = this._obviRoHomeButtonContextMenuStrip;
            this._obviRoHomeButtonContextMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this._obviRoHomeButtonContextMenuStrip_ItemClicked);
            this._obviRoHomeButtonContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The menu holds one item, so any item click is treated as Delete Applet.
        /// </summary>
        private void _obviRoHomeButtonContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            theControlFile.DeleteApplet(this.Applet);
            theForm.ReLoadForm();
        }
    }
}
