/*
 * Collects a buttonbank ID and name for the application shown in the AppName label. Both text
 * boxes start with a prompt and a Tag of false, and their Enter handlers clear the prompt on first
 * focus and set Tag to true. ButtonBankID and ButtonBankName return null until that has happened,
 * so an untouched field never yields the prompt text.
 */
using System;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    public partial class AddButtonBank : SingleBorderPanel
    {
        public AddButtonBank()
        {
            InitializeComponent();
        }

        #region data properties

        public string ApplicationName
        {
            get { return AppName.Text; }
            set { AppName.Text = value; }
        }

        public string ButtonBankID
        {
            get { return ((bool) IdText.Tag) ? IdText.Text : null; }
        }

        public string ButtonBankName
        {
            get { return ((bool) NameText.Tag) ? NameText.Text : null; }
        }

        #endregion data properties

        #region event handlers

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Default_MouseDown(object sender, MouseEventArgs e)
        {
            BaseMouseDown(sender, e);
        }

        private void IdText_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
        }

        private void IdText_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void IdText_Enter(object sender, EventArgs e)
        {
            // Runs only on the first focus, so text typed afterwards is kept when the box is
            // entered again.
            if (!(bool) IdText.Tag)
            {
                IdText.Clear();
                IdText.Tag = true;
            }
        }

        private void NameText_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
        }

        private void NameText_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void NameText_Enter(object sender, EventArgs e)
        {
            if (!(bool) NameText.Tag)
            {
                NameText.Clear();
                NameText.Tag = true;
            }
        }

        /// <summary>
        /// Close ends the dialog, and the OK result comes from the DialogResult set on the button
        /// in the designer.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void MinimizeButton_Click(object sender, EventArgs e)
        {
            Minimize();
        }

        #endregion event handlers
    }
}
