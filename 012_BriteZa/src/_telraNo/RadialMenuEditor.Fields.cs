/*
 * Holds the radial menu editor's state and child controls, and on disposal detaches the editor
 * from the flyout form it was wired to.
 */
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Xsl;
using Microsoft.Win32;

namespace _telraNo
{
    public partial class RadialMenuEditor : BaseEditor
    {
        /// <summary>
        /// Number of button slots shown and loaded: 4 for FourButton, 8 for EightButton. It is set
        /// from style in ConstructMenuButtons and StyleCheckedChanged, and LoadConfig reads only
        /// this many slots.
        /// </summary>
        private int menuButtonsCount;
        /// <summary>
        /// Set by the Alt+F4 key handler and read and cleared in FormClosing, which then routes the
        /// close through OK_Click.
        /// </summary>
        private bool altF4KeyPressed = false;
        public string menuName;
        public string menuID;
        /// <summary>
        /// New editors start in four-section style until a stored Style value or a radio click
        /// changes it.
        /// </summary>
        private Style style = Style.FourButton;

        private NoSelectButton CloseButton;
        private NoSelectButton MinimizeBtn;
        private NoPaddingLabel WindowName;
        internal NoPaddingLabel AppName;
        private PictureBox RMImage;
        private NoPaddingLabel RMConfLabel;
        private NoPaddingLabel RMNameLabel;
        private NoPaddingLabel RMLayoutLabel;
        private Label Sect4Label;
        internal TextBox RMName;
        private FlatRadioButton Sect4RadioButton;
        private FlatRadioButton Sect8RadioButton;
        private Label Sect8Label;
        private Panel BottomPanel;
        private NoSelectButton OK;
        private NoSelectButton Defaults;
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Removes the owner link and both event subscriptions, so the flyout no longer raises
            // events into this disposed editor.
            if (disposing && flyoutForm != null)
            {
                flyoutForm.Owner = null;
                flyoutForm.customTree.CommandSelected -= flyOutTree_NodeMouseClick;
                flyoutForm.Deactivate -= FlyoutForm_Deactivate;
                flyoutForm = null;
            }
            base.Dispose(disposing);
        }
    }
}
