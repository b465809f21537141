/*
 * Holds one touch-center slot: its label and button plus the IDs and description saved with it,
 * while Image and Text read and write straight through to CommandButton.
 */
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    internal class UIButtonData
    {
        public PictureBox NameLabel { get; set; }

        public FlyoutButton CommandButton { get; set; }

        public string DeviceID { get; set; }

        public string V3DKID { get; set; }

        public string ButtonID { get; set; }

        public string ActionID { get; set; }

        public bool Modified { get; set; }

        public bool ReadOnly { get; set; }

        /// <summary>
        /// Stores nothing itself, so CommandButton must be set before Image or Text is used.
        /// </summary>
        public System.Drawing.Image Image { get => this.CommandButton.Image; set => this.CommandButton.Image = value; }

        public string Text { get => this.CommandButton.OwnerDrawText; set => this.CommandButton.OwnerDrawText = value; }

        public string DescriptionText { get; set; }
    }
}
