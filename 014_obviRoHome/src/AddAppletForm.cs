/*
 * Lets the user pick one of the disabled applets in the shared control file and turn it back on.
 * The list is filled once, at construction, from each disabled applet's Label. OK passes the
 * selected label back to the control file, which enables and saves the first applet with that
 * label, and then asks the owning form to rebuild itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace _obviRoHome
{
    public class AddAppletForm : Form
    {
        private _obviRoHomeForm theForm;
        private ControlXml theControlFile;

        public AddAppletForm(_obviRoHomeForm form, ControlXml control)
        {
            theForm = form;
            theControlFile = control;
            InitializeComponent();
            foreach (Applet nextApplet in control.AppletList)
            {
                if (!nextApplet.Enabled)
                {
                    AppletListBox.Items.Add(nextApplet.Label);
                }
            }
        }

        private void OKButton_Click(object sender, System.EventArgs e)
        {
            // With nothing selected, OK just closes the dialog without saving or reloading.
            if (AppletListBox.SelectedItem != null)
            {
                theControlFile.AddApplet(AppletListBox.SelectedItem.ToString());
                theForm.ReLoadForm();
            }
            Close();
        }

        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.ListBox AppletListBox;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button MyCancelButton;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// ControlBox is off, so the title bar has no close box, and AcceptButton makes Enter
        /// trigger OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.AppletListBox = new System.Windows.Forms.ListBox();
            this.OKButton = new System.Windows.Forms.Button();
            this.MyCancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
    
            //
            // AppletListBox
            //
            this.AppletListBox.FormattingEnabled = true;
            this.AppletListBox.Location = new System.Drawing.Point(16, 54);
            this.AppletListBox.Name = "AppletListBox";
            this.AppletListBox.Size = new System.Drawing.Size(256, 147);
            this.AppletListBox.TabIndex = 0;
            //
            // OKButton
            //
            this.OKButton.Location = new System.Drawing.Point(134, 230);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(57, 25);
            this.OKButton.TabIndex = 1;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            //
            // CancelButton (does just close the form)
            //
            this.MyCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.MyCancelButton.Location = new System.Drawing.Point(206, 231);
            this.MyCancelButton.Name = "CancelButton";
            this.MyCancelButton.Size = new System.Drawing.Size(53, 23);
            this.MyCancelButton.TabIndex = 2;
            this.MyCancelButton.Text = "Cancel";
            this.MyCancelButton.UseVisualStyleBackColor = true;
            this.MyCancelButton.Click += new System.EventHandler(this.CancelButton_Click);

            this.AcceptButton = this.OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.ControlBox = false;
            this.Controls.Add(this.MyCancelButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.AppletListBox);
            this.Name = "AddAppletForm";
            this.Text = "Add Applet";
            this.ResumeLayout(false);
        }
    }
}
