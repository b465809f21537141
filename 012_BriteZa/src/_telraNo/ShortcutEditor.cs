/*
 * Shows a small top-most borderless window over a given button, which captures one key combination
 * and displays it as modifier names and the key name joined by plus signs. The public constructor
 * copies the button's position, size and split-image setting, and sets a command image and a
 * prompt. Once the window is shown, PreviewKeyDown passes key presses to the KeyDown handler,
 * which stores the key in Shortcut and rewrites the drawn text. The window closes as soon as it
 * loses activation, so Shortcut and Text hold the last key pressed before that.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace _telraNo
{
    public partial class ShortcutEditor : Form_ExStyle
    {
        #region Constructor
        /// <summary>
        /// Private, so every instance is built through the button constructor, which runs this
        /// first.
        /// </summary>
        private ShortcutEditor()
        : base(8)
        {
            this.InitializeComponent();
        }
        #endregion // Constructor

        #region Public Interface
        public KeyEventArgs Shortcut { get; set; }

        #region Constructor (Button)
        public ShortcutEditor(NoSelectButton button)
        : this()
        {
            this.SuspendLayout(); // WinForms-Designer integration
            // Point.Empty in the button's coordinates is its top-left corner, so the form opens
            // exactly over the button.
            this.Location = button.PointToScreen(Point.Empty);

            this.EditText.Size = button.Size;
            this.EditText.SplitImage = button.SplitImage;
            this.EditText.CommandImage = Resource.UserDefinedMacros;
            this.EditText.OwnerDrawText = EmbeddedResources.GetString("MacroRecording");
            this.EditText.Focus = true;

            Size formSize = button.Size;
            // With a split image, the form is 22 pixels narrower than the button, so the rightmost
            // 22 pixels of the button stay uncovered.
            if (this.EditText.SplitImage)
                formSize -= new Size(22, 0);
            this.Size = formSize;

            this.ResumeLayout(false); // WinForms-Designer integration

            this.Deactivate += new EventHandler(ShortcutEditor_Deactivate);
            this.PreviewKeyDown += new PreviewKeyDownEventHandler(ShortcutEditor_PreviewKeyDown);
            this.KeyDown += new KeyEventHandler(ShortcutEditor_KeyDown);
        }
        #endregion // Constructor (Button)

        #region Text
        /// <summary>
        /// Reads and writes the button's drawn text, not a window caption; it hides Form.Text only
        /// when accessed through a ShortcutEditor reference.
        /// </summary>
        public string Text
        {
            get { return this.EditText.OwnerDrawText; }
            set { this.EditText.OwnerDrawText = value; }
        }
        #endregion // Text

        /// <summary>
        /// Returns the command image, which the button constructor sets to
        /// Resource.UserDefinedMacros.
        /// </summary>
        public Image Image
        {
            get { return this.EditText.CommandImage; }
        }
        #endregion // Public Interface

        #region Private Event-Implementations
        #region Deactivate
        /// <summary>
        /// Upon deactivation, close the dialog.
        /// </summary>
        protected void ShortcutEditor_Deactivate(object sender, EventArgs e)
        {
            // Closing rather than hiding means each edit needs a new instance.
            this.Close();
        }
        #endregion // Deactivate

        #region KeyDown & PreviewKeyDown
        /// <summary>
        /// Reporting every key as handled skips the form's dialog-key processing, so Tab, Enter and
        /// Escape are not used for navigation or closing.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return true;
        }

        protected void ShortcutEditor_KeyDown(object sender, KeyEventArgs e)
        {
            // Switches from the designer's italic prompt font to regular text once a real key
            // arrives.
            this.EditText.Font = new Font(this.EditText.Font, FontStyle.Regular);
            this.Shortcut = e;

            string shortcut = "";
            // Each modifier prefix is skipped when the pressed key is that modifier itself.
            // Pressing Ctrl alone sets both e.Control and KeyCode = ControlKey, so the text is the
            // Ctrl name once rather than twice. Prefixes always come in Ctrl, Alt, Shift order, so
            // Shift+Ctrl+A gives the Ctrl name, the Shift name, then A.
            if (e.Control && e.KeyCode != Keys.ControlKey)
            {
                shortcut +=
                HIDUsageTable.HIDUsageIDToName(
                    HIDUsageTable.VKToHIDUsageID(
                        (uint)Keys.ControlKey)) + "+";
            }
            // Keys.Menu is the virtual-key code of the Alt key.
            if (e.Alt && e.KeyCode != Keys.Menu)
            {
                shortcut +=
                HIDUsageTable.HIDUsageIDToName(
                    HIDUsageTable.VKToHIDUsageID(
                        (uint)Keys.Menu)) + "+";
            }
            if (e.Shift && e.KeyCode != Keys.ShiftKey)
            {
                shortcut +=
                HIDUsageTable.HIDUsageIDToName(
                    HIDUsageTable.VKToHIDUsageID(
                        (uint)Keys.ShiftKey)) + "+";
            }

            // KeyCode excludes the modifier flags, so this adds only the main key's name.
            shortcut +=
            HIDUsageTable.HIDUsageIDToName(
                HIDUsageTable.VKToHIDUsageID(
                    (uint)e.KeyCode));

            this.EditText.OwnerDrawText = shortcut;
        }

        /// <summary>
        /// KeyData carries the modifier flags, so the built KeyEventArgs reports Control, Alt and
        /// Shift as a real event would. If KeyDown also fires, the handler runs again with the same
        /// key and produces the same text.
        /// </summary>
        protected void ShortcutEditor_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            //KeyDown event wasn't constantly firing so it wasn't storing the keys being pressed properly.
            ShortcutEditor_KeyDown(sender, new KeyEventArgs(e.KeyData));
        }
        #endregion // KeyDown
        #endregion // Private Event-Implementations
    }
}
