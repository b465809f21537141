/*
 * Records keyboard and mouse input as a list of timed events and saves it as a macro entry in an
 * XML configuration document. The editing constructor loads an existing entry back into
 * currentMacro and the display label. It reads either a timed Sequence or a KeyStroke, and a
 * KeyStroke is expanded into presses and releases. While macroBody has focus, its key and mouse
 * handlers add events to currentMacro, add matching text to the label, and time each event against
 * tickCount. OK_Click then checks the recorded list: if no wheel turn occurs and no press follows
 * a release, it saves a KeyStroke with Ctrl/Alt/Shift modifiers, and otherwise a Sequence with
 * optional Pause elements.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security;
using System.Windows.Forms;
using System.Xml;

using BriteZa.SmartUi.Properties;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// Borderless dialog that records a macro into macroBody and writes it under //MacroTable in
    /// currentCfgDoc. The Tag of macroName and macroBody is always a bool: false while the control
    /// shows its placeholder text, true once it holds real content.
    /// </summary>
    public class MacroEditor : SingleBorderPanel
    {
        /// <summary>
        /// Base of one recorded input event. pauseBefore is the number of milliseconds since the
        /// previous recorded event, taken as a difference of Environment.TickCount values.
        /// </summary>
        public class MacroEvent
        {
            public int pauseBefore;
        }

        /// <summary>
        /// A key going down (pressed true) or up (pressed false), stored as a WinForms Keys value.
        /// It is converted to a HID usage ID only when displayed or saved.
        /// </summary>
        public class KeyEvent : MacroEvent
        {
            public bool pressed;
            public Keys keyCode;
        }

        /// <summary>
        /// A mouse button going down or up. When saved, the button is written by its enum name,
        /// which MouseButtonFromString reads back.
        /// </summary>
        public class MouseButtonEvent : MacroEvent
        {
            public bool pressed;
            public MouseButtons mouseButton;
        }

        /// <summary>
        /// One wheel turn, with the signed delta taken from MouseEventArgs.Delta.
        /// </summary>
        public class MouseWheelEvent : MacroEvent
        {
            public int delta;
        }

        #region Fields

        /// <summary>
        /// Environment.TickCount at the last recorded event; each new event's pauseBefore is the
        /// current TickCount minus this value. Only the editing constructor and the recording
        /// handlers set it.
        /// </summary>
        private int tickCount;
        /// <summary>
        /// Document that OK_Click edits and saves. It must be an XmlUserProfile at run time,
        /// because OK_Click casts it to that type before saving and the cast throws otherwise.
        /// </summary>
        private XmlDocument currentCfgDoc;
        /// <summary>
        /// Events in recorded order. OK_Click decides from this order whether the macro is a
        /// KeyStroke or a Sequence, so the order must match the input.
        /// </summary>
        public List<MacroEvent> currentMacro = new List<MacroEvent>();
        /// <summary>
        /// Keys currently held down in macroBody. KeyDown skips any key already in this list, so
        /// auto-repeat while a key is held adds only one press.
        /// </summary>
        private List<Keys> pressedKeys = new List<Keys>();
        private Color backgroundColor = Color.White;
        private Color borderColor = Color.FromArgb(217, 217, 217);
        private Color hoverBackgroundColor = Color.FromArgb(235, 235, 235);
        private Color activeBackgroundColor = Color.Azure;
        private Color activeBorderColor = Color.FromArgb(102, 102, 102);

        /// <summary>
        /// True while the pointer is over macroBody. CheckMacroBodyFocus uses it to leave focus
        /// alone when a click lands on the recording area.
        /// </summary>
        private bool isMacroBodyHovered = false;

        private Label macroBody;
        private Panel macroBodyPanel;
        private NoSelectButton SaveMacro;
        /// <summary>
        /// Holds the typed macro name, which also becomes the ID of the saved MacroEntry. Its Tag
        /// marks whether the placeholder text has been cleared.
        /// </summary>
        internal TextBox macroName;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private NoSelectButton CancelBtn;
        private NoSelectButton CloseButton;
        private NoSelectButton MinimizeBtn;
        /// <summary>
        /// Set by MacroEditor_KeyDown when Alt+F4 is pressed. FormClosing then runs the cancel path
        /// once and resets the flag.
        /// </summary>
        private bool altF4KeyPressed = false;

        /// <summary>
        /// Reusable OK-only dialog for the empty-name and empty-macro warnings in OK_Click.
        /// </summary>
        private WarningPanel warningPanel = new WarningPanel(WarningPanel.WarningPanelButtons.OK);
        private Label label6;
        private PictureBox pictureBox1;
        private CustomScrollBar macroBodyScrollBar;
        private IContainer components = null;
        #endregion

        public MacroEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the macro with this ID from the user buttons document of the current button
        /// configuration.
        /// </summary>
        public MacroEditor(string macroID) : this(App.ViewModel.UserButtonsDoc, macroID)
        {
        }

        /// <summary>
        /// Backing field of CommandsFlyout.
        /// </summary>
        private CommandFlyoutForm commandsFlyout;

        /// <summary>
        /// The command flyout of the editor that opened this one. Without a document given, a new
        /// macro is written to the flyout's user buttons document.
        /// </summary>
        internal CommandFlyoutForm CommandsFlyout
        {
            get => commandsFlyout;
            set
            {
                commandsFlyout = value;
                // Only adopts the flyout's document when no document was passed to a constructor.
                // Both Tags are set false so that the name and body are treated as placeholders
                // until the user edits them.
                if (currentCfgDoc == null && value != null)
                {
                    currentCfgDoc = value.TreeView.XmlProfiles.UserButtons;
                    macroName.Tag = false;
                    macroBody.Tag = false;
                }
            }
        }

        /// <summary>
        /// ID of the saved MacroEntry; the name the user typed.
        /// </summary>
        public string MacroId => macroName.Text;

        /// <summary>
        /// Same value as MacroId; both read the text box directly, so they change as the user
        /// types.
        /// </summary>
        public string MacroName => macroName.Text;

        /// <summary>
        /// A recorded macro has no image of its own.
        /// </summary>
        public SiImage MacroImage => null;

        /// <summary>
        /// New-macro constructor. Both Tags start false, so the first Enter on each control clears
        /// its placeholder text. tickCount stays 0 until the first recorded event resets it.
        /// </summary>
        public MacroEditor(XmlDocument currentCfgDoc) : this()
        {
            this.currentCfgDoc = currentCfgDoc;
            macroName.Tag = false;
            macroBody.Tag = false;

            SaveMacro.Focus();
        }

        /// <summary>
        /// Editing constructor. Rebuilds currentMacro and the label text from the MacroEntry whose
        /// ID equals macroID. The name Tag is set true so that OK_Click accepts the existing name
        /// without retyping.
        /// </summary>
        public MacroEditor(XmlDocument currentCfgDoc, string macroID) : this()
        {
            tickCount = Environment.TickCount;

            this.currentCfgDoc = currentCfgDoc;
            macroName.Tag = true;
            macroName.Text = macroID;

            // Both forms are looked up. If an entry has a Sequence, the Sequence is used and any
            // KeyStroke is ignored.
            XmlNode sequence = currentCfgDoc.DocumentElement.SelectSingleNode(String.Format(XMLDocs.XPathCustomFormatter, "//MacroTable/MacroEntry[ID={0:V}]/Sequence", macroID));
            XmlNode keyStroke = currentCfgDoc.DocumentElement.SelectSingleNode(String.Format(XMLDocs.XPathCustomFormatter, "//MacroTable/MacroEntry[ID={0:V}]/KeyStroke", macroID));

            if (sequence != null)
            {
                macroBody.Tag = true;
                macroBody.Text = "";
                // Holds the last Pause value read. It is not reset after use, so each later event
                // carries it until another Pause element replaces it.
                int pauseBefore = 0;

                foreach (XmlNode macroEvent in sequence.ChildNodes)
                {
                    if (macroEvent.Name == "Pause")
                    {
                        // A Pause element only adds label text and sets pauseBefore; it adds no
                        // event to currentMacro.
                        pauseBefore = Convert.ToInt32(macroEvent.InnerText);
                        macroBody.Text += String.Format(EmbeddedResources.GetString("Pause"), pauseBefore);
                    }
                    else if (macroEvent.Name == "MouseButtonPress" || macroEvent.Name == "MouseButtonRelease")
                    {
                        MouseButtons mouseButton = MouseButtonFromString(macroEvent.InnerText);
                        currentMacro.Add(new MouseButtonEvent() { pauseBefore = pauseBefore, mouseButton = mouseButton, pressed = macroEvent.Name == "MouseButtonPress" });
                        macroBody.Text += String.Format(macroEvent.Name == "MouseButtonPress" ? EmbeddedResources.GetString("PressMouseButton") : EmbeddedResources.GetString("ReleaseMouseButton"), GetMouseButtonName(mouseButton));
                    }
                    else if (macroEvent.Name == "KeyPress" || macroEvent.Name == "KeyRelease")
                    {
                        // The saved text is a hexadecimal HID usage ID, parsed with base 16 and
                        // converted back to a Keys value. For display, that Keys value is
                        // converted to a HID usage ID again to look up the key name.
                        Keys keyCode = HIDUsageTable.HIDUsageIDToKeysEnum(Convert.ToUInt32(macroEvent.InnerText, 16));
                        currentMacro.Add(new KeyEvent() { pauseBefore = pauseBefore, keyCode = keyCode, pressed = macroEvent.Name == "KeyPress" });
                        macroBody.Text += String.Format(macroEvent.Name == "KeyPress" ? EmbeddedResources.GetString("Press") : EmbeddedResources.GetString("Release"), HIDUsageTable.HIDUsageIDToName(HIDUsageTable.VKToHIDUsageID((uint)keyCode)));
                    }
                    else if (macroEvent.Name == "MouseWheel")
                    {
                        currentMacro.Add(new MouseWheelEvent() { pauseBefore = pauseBefore, delta = Convert.ToInt32(macroEvent.InnerText) });
                        macroBody.Text += String.Format(EmbeddedResources.GetString("MouseWheel"), macroEvent.InnerText);
                    }
                }
            }
            else if(keyStroke != null)
            {
                macroBody.Tag = true;
                macroBody.Text = "";

                // Modifier names are compared in lower case, so "Control", "CONTROL" and "control"
                // all match. Any other name is ignored.
                XmlNodeList modifiers = currentCfgDoc.DocumentElement.SelectNodes(String.Format(XMLDocs.XPathCustomFormatter, "//MacroTable/MacroEntry[ID={0:V}]/KeyStroke/Modifiers/Modifier", macroID));
                List<Keys> keyModifiers = new List<Keys>();
                foreach (XmlNode modifier in modifiers)
                {
                    string modifierName = modifier.InnerText.ToLower();
                    if (modifierName == "control")
                    { keyModifiers.Add(Keys.ControlKey); }
                    else if (modifierName == "alt")
                    { keyModifiers.Add(Keys.Menu); }
                    else if (modifierName == "shift")
                    { keyModifiers.Add(Keys.ShiftKey); }
                }

                // Modifiers are pressed first. For Control then Shift, the list starts with Ctrl
                // down and Shift down.
                foreach(Keys keyModifier in keyModifiers)
                {
                    currentMacro.Add(new KeyEvent() { pauseBefore = 0, keyCode = keyModifier, pressed = true });
                    macroBody.Text += String.Format(EmbeddedResources.GetString("Press"), HIDUsageTable.HIDUsageIDToName(HIDUsageTable.VKToHIDUsageID((uint)keyModifier)));
                }

                // The union selects Key and MouseButton elements together in document order, so
                // keys and buttons keep their saved order.
                XmlNodeList keyEvents = currentCfgDoc.DocumentElement.SelectNodes(String.Format(XMLDocs.XPathCustomFormatter, "//MacroTable/MacroEntry[ID={0:V}]/KeyStroke/Key | //MacroTable/MacroEntry[ID={0:V}]/KeyStroke/MouseButton", macroID));
                foreach(XmlNode keyEvent in keyEvents)
                {
                    if(keyEvent.Name == "Key")
                    {
                        Keys keyCode = HIDUsageTable.HIDUsageIDToKeysEnum(Convert.ToUInt32(keyEvent.InnerText, 16));
                        currentMacro.Add(new KeyEvent() { pauseBefore = 0, keyCode = keyCode, pressed = true });
                        macroBody.Text += String.Format(EmbeddedResources.GetString("Press"), HIDUsageTable.HIDUsageIDToName(HIDUsageTable.VKToHIDUsageID((uint)keyCode)));
                    }
                    else if(keyEvent.Name == "MouseButton")
                    {
                        MouseButtons mouseButton = MouseButtonFromString(keyEvent.InnerText);
                        currentMacro.Add(new MouseButtonEvent() { pauseBefore = 0, mouseButton = mouseButton, pressed = true });
                        macroBody.Text += String.Format(EmbeddedResources.GetString("PressMouseButton"), GetMouseButtonName(mouseButton));
                    }
                }

                // Releases run over the same node list in the same order as the presses, not in
                // reverse. For example, keys A then B give A down, B down, A up, B up.
                foreach (XmlNode keyEvent in keyEvents)
                {
                    if (keyEvent.Name == "Key")
                    {
                        Keys keyCode = HIDUsageTable.HIDUsageIDToKeysEnum(Convert.ToUInt32(keyEvent.InnerText, 16));
                        currentMacro.Add(new KeyEvent() { pauseBefore = 0, keyCode = keyCode, pressed = false });
                        macroBody.Text += String.Format(EmbeddedResources.GetString("Release"), HIDUsageTable.HIDUsageIDToName(HIDUsageTable.VKToHIDUsageID((uint)keyCode)));
                    }
                    else if (keyEvent.Name == "MouseButton")
                    {
                        MouseButtons mouseButton = MouseButtonFromString(keyEvent.InnerText);
                        currentMacro.Add(new MouseButtonEvent() { pauseBefore = 0, mouseButton = mouseButton, pressed = false });
                        macroBody.Text += String.Format(EmbeddedResources.GetString("ReleaseMouseButton"), GetMouseButtonName(mouseButton));
                    }
                }

                // Modifiers are released last, after every key and button. Saving the result again
                // produces the same KeyStroke.
                foreach (Keys keyModifier in keyModifiers)
                {
                    currentMacro.Add(new KeyEvent() { pauseBefore = 0, keyCode = keyModifier, pressed = false });
                    macroBody.Text += String.Format(EmbeddedResources.GetString("Release"), HIDUsageTable.HIDUsageIDToName(HIDUsageTable.VKToHIDUsageID((uint)keyModifier)));
                }
            }
            else
            {
                // No saved body was found, so the label keeps its placeholder text and the first
                // Enter clears it.
                macroBody.Tag = false;
            }

            SaveMacro.Focus();
        }

        private void MinimizeBtn_Click(object sender, EventArgs e)
        {
            // Called before minimizing so that focus can be taken from macroBody. Otherwise clicks
            // on the button area could be recorded.
            CheckMacroBodyFocus();
            Minimize();
        }

        private void macroBody_Paint(object sender, PaintEventArgs e)
        {
            // The label can be taller than its panel and scrolled upward. Drawing the border at y
            // = -Top with MinimumSize (240x62) keeps the frame on the visible panel area. For
            // example, with Top = -38 the rectangle starts at label y 38, which is the panel's top
            // edge.
            ControlPaint.DrawBorder(e.Graphics, new Rectangle(new Point(0, -macroBody.Top), macroBody.MinimumSize),
                                    macroBody.Focused ? activeBorderColor : borderColor, ButtonBorderStyle.Solid);
        }

        private void macroBody_BackColorChanged(object sender, EventArgs e)
        {
            // Keeps the scrollbar's background the same as the label's through the hover, active
            // and normal colors.
            macroBodyScrollBar.BackColor = macroBody.BackColor;
        }

        private void macroBody_MouseEnter(object sender, EventArgs e)
        {
            // Once focused, the label keeps its active color, so hovering does not change it.
            if (macroBody.Focused) return;

            macroBody.BackColor = hoverBackgroundColor;
            isMacroBodyHovered = true;
            Cursor = Cursors.IBeam;
            macroBody.Invalidate();
        }

        private void macroBody_MouseLeave(object sender, EventArgs e)
        {
            // The background is not restored here. MacroEditor_MouseEnter resets it when the
            // pointer reaches the form itself.
            isMacroBodyHovered = false;
            Cursor = Cursors.Arrow;
            macroBody.Invalidate();
        }

        private void MacroEditor_MouseEnter(object sender, EventArgs e)
        {
            if (!macroBody.Focused)
                macroBody.BackColor = backgroundColor;
        }

        /// <summary>
        /// Requests focus for label4 unless the pointer is over macroBody. Buttons call this before
        /// acting.
        /// </summary>
        private void CheckMacroBodyFocus()
        {  
            if (!isMacroBodyHovered)
                label4.Focus();
        }

        private void Default_MouseDown(object sender, MouseEventArgs e)
        {
            CheckMacroBodyFocus();
            // Passes the press on to the base panel's mouse-down handling after the focus check.
            base.BaseMouseDown(sender, e);
        }

        private void macroBody_MouseDown(object sender, MouseEventArgs e)
        {
            // Only records while focused. The first click on an unfocused label is not recorded;
            // its MouseUp gives the label focus instead.
            if (!macroBody.Focused)
                return;

            // The interval is stored even when pauses are not shown. For example, tickCount 400
            // and TickCount 1000 give pauseBefore 600.
            int pauseBefore = Environment.TickCount - tickCount;
            // No pause line is shown before the first event, and none at all when the
            // RecordMacroPauses setting is off.
            if (currentMacro.Count > 0 && Settings.Default.RecordMacroPauses)
            { 
                macroBody.Text += String.Format(EmbeddedResources.GetString("Pause"), pauseBefore);
            }
            macroBody.Text += String.Format(EmbeddedResources.GetString("PressMouseButton"), GetMouseButtonName(e.Button));
            currentMacro.Add(new MouseButtonEvent() { pauseBefore = pauseBefore, mouseButton = e.Button, pressed = true });
            tickCount = Environment.TickCount;
        }

        private void macroBody_MouseUp(object sender, MouseEventArgs e)
        {
            if (!macroBody.Focused)
            {
                // Only a left click focuses the recording area. Other buttons on an unfocused
                // label do nothing.
                if (e.Button == MouseButtons.Left)
                    macroBody.Focus();
                return;
            }

            int pauseBefore = Environment.TickCount - tickCount;
            if (currentMacro.Count > 0 && Settings.Default.RecordMacroPauses)
            {
                macroBody.Text += String.Format(EmbeddedResources.GetString("Pause"), pauseBefore);
            }
            macroBody.Text += String.Format(EmbeddedResources.GetString("ReleaseMouseButton"), GetMouseButtonName(e.Button));
            currentMacro.Add(new MouseButtonEvent() { pauseBefore = pauseBefore, mouseButton = e.Button, pressed = false });
            tickCount = Environment.TickCount;
        }

        /// <summary>
        /// When focused, a wheel turn is recorded like other events. Otherwise it scrolls the label
        /// through the custom scrollbar.
        /// </summary>
        private void macroBody_MouseWheel(object sender, MouseEventArgs e)
        {
            if (macroBody.Focused)
            {
                int pauseAfter = Environment.TickCount - tickCount;
                if (currentMacro.Count > 0 && Settings.Default.RecordMacroPauses)
                {
                    macroBody.Text += String.Format(EmbeddedResources.GetString("Pause"), pauseAfter);
                }
                macroBody.Text += String.Format(EmbeddedResources.GetString("MouseWheel"), e.Delta);
                currentMacro.Add(new MouseWheelEvent() { pauseBefore = pauseAfter, delta = e.Delta });
                tickCount = Environment.TickCount;
            }
            else
                macroBodyScrollBar_MouseWheel(sender, e);
        }

        /// <summary>
        /// Tab and the arrow keys would normally move focus. Marking them as input keys sends them
        /// to KeyDown so they can be recorded.
        /// </summary>
        private void macroBody_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Tab:
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    {
                        e.IsInputKey = true;
                        break;
                    }
                default:
                    break;
            }
        }

        private void textBox1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Auto-repeat sends KeyDown again while a key is held. The pressedKeys check records
            // only the first press until KeyUp removes the key.
            if (!pressedKeys.Contains(e.KeyCode))
            {
                int pauseBefore = Environment.TickCount - tickCount;
                if (currentMacro.Count > 0 && Settings.Default.RecordMacroPauses)
                { 
                    macroBody.Text += String.Format(EmbeddedResources.GetString("Pause"), pauseBefore);
                }
                macroBody.Text += String.Format(EmbeddedResources.GetString("Press"), HIDUsageTable.HIDUsageIDToName(HIDUsageTable.VKToHIDUsageID((uint)e.KeyCode)));
                currentMacro.Add(new KeyEvent() { pauseBefore = pauseBefore, keyCode = e.KeyCode, pressed = true });
                pressedKeys.Add(e.KeyCode);
                tickCount = Environment.TickCount;
            }

            // Marked handled even for repeats, so the key is not processed further.
            e.Handled = true;
        }

        private void textBox1_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Every KeyUp is recorded, even for a key whose press was never seen, such as one
            // already held when focus arrived.
            int pauseAfter = Environment.TickCount - tickCount;
            if (currentMacro.Count > 0 && Settings.Default.RecordMacroPauses)
            { 
                macroBody.Text += String.Format(EmbeddedResources.GetString("Pause"), pauseAfter);
            }
            macroBody.Text += String.Format(EmbeddedResources.GetString("Release"), HIDUsageTable.HIDUsageIDToName(HIDUsageTable.VKToHIDUsageID((uint)e.KeyCode)));
            pressedKeys.Remove(e.KeyCode);
            currentMacro.Add(new KeyEvent() { pauseBefore = pauseAfter, keyCode = e.KeyCode, pressed = false });
            tickCount = Environment.TickCount;

            e.Handled = true;
        }

        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Suppresses character input so that typed keys only add to the recorded macro.
            e.Handled = true;
        }

        /// <summary>
        /// The label auto-sizes in height, up to a width of 240, as text is added. When it outgrows
        /// the panel, it is moved up so that its bottom edge is visible.
        /// </summary>
        private void macroBody_SizeChanged(object sender, EventArgs e)
        {
            if (macroBody.Height > macroBodyPanel.ClientSize.Height)
            {
                macroBodyScrollBar.Visible = true;
                // For example, a 62-pixel panel and a 100-pixel label give Top = -38, and the
                // scroll value is set to 38 out of a range of 100.
                macroBody.Top = macroBodyPanel.ClientSize.Height - macroBody.Height;
                // The 15-pixel right padding keeps text clear of the scrollbar, which is placed at
                // x 225 inside the 240-wide label.
                macroBody.Padding = new Padding(0, 0, 15, 2);
                macroBodyScrollBar.SetScrollValues(-macroBody.Top, macroBodyPanel.ClientSize.Height, macroBody.Height);
            }
            else
            {
                macroBody.Top = macroBodyPanel.ClientRectangle.Top;
                macroBody.Padding = new Padding(0, 0, 0, 2);
                macroBodyScrollBar.Visible = false;
            }
        }

        private void macroBodyScrollBar_ScrollModified(object sender, ScrollEventArgs e)
        {
            // The scroll value is the number of pixels hidden above the panel, so the label moves
            // up by that amount.
            macroBody.Top = -e.NewValue;
        }

        private void macroBodyScrollBar_MouseWheel(object sender, MouseEventArgs e)
        {
            // A negative delta (wheel turned toward the user) scrolls down by 10 pixels, and a
            // positive delta scrolls up by 10.
            macroBodyScrollBar.MouseWheelRotated(e.Delta < 0 ? 10 : -10);
        }

        private void macroBodyScrollBar_MouseDown(object sender, MouseEventArgs e)
        {
            macroBody.BackColor = hoverBackgroundColor;
        }

        /// <summary>
        /// Validates the name and body, classifies the macro, replaces or adds its MacroEntry,
        /// saves the document, and closes. DialogResult becomes OK only on this path.
        /// </summary>
        private void OK_Click(object sender, EventArgs e)
        {
            CheckMacroBodyFocus();

            // A false Tag means the box still holds the placeholder, so it counts as empty even
            // though it has text.
            if (!(bool)macroName.Tag || string.IsNullOrEmpty(macroName.Text))
            {
                warningPanel.WarningText.Text = EmbeddedResources.GetString("EmptyMacroName");
                warningPanel.ShowDialog();
                return;
            }

            if (currentMacro.Count == 0)
            {
                warningPanel.WarningText.Text = EmbeddedResources.GetString("EmptyMacroBody");
                warningPanel.ShowDialog();
                return;
            }

            if (currentMacro.Count == 0 || (bool)macroName.Tag == false)
            {  
                macroName.Clear();
            }

            // Every event is classified. If no wheel turn occurs and no press comes after a
            // release, the macro becomes a KeyStroke. For example, Ctrl down, C down, C up, Ctrl
            // up becomes a KeyStroke with modifier Control and key C, while A down, A up, B down
            // becomes a Sequence.
            if (!string.IsNullOrEmpty(macroName.Text))
            {                
                bool isKeyStroke = true;
                // Set once any release has been seen. A press after that ends the KeyStroke form.
                bool isPressed = false;
                bool hasControl = false;
                bool hasAlt = false;
                bool hasShift = false;
                
                for(int i = 0; i < currentMacro.Count; i++)
                {
                    if(currentMacro[i] is MouseWheelEvent)
                    {
                        isKeyStroke = false;
                        break;
                    }
                    else if ((currentMacro[i] is KeyEvent && (currentMacro[i] as KeyEvent).pressed) || currentMacro[i] is MouseButtonEvent && (currentMacro[i] as MouseButtonEvent).pressed)
                    {
                        if (isPressed)
                        {
                            isKeyStroke = false;
                            break;
                        }
                        else
                        {
                            // A Ctrl, Alt or Shift press counts as a modifier only when the very
                            // next event is another press. Ctrl pressed last on its own is
                            // therefore saved as a plain key.
                            if(i < (currentMacro.Count - 1) && ((currentMacro[i + 1] is KeyEvent && (currentMacro[i + 1] as KeyEvent).pressed) || currentMacro[i + 1] is MouseButtonEvent && (currentMacro[i + 1] as MouseButtonEvent).pressed))
                            {
                                if(currentMacro[i] is KeyEvent && (currentMacro[i] as KeyEvent).keyCode == Keys.ControlKey)
                                {
                                    hasControl = true;
                                }
                                else if (currentMacro[i] is KeyEvent && (currentMacro[i] as KeyEvent).keyCode == Keys.Menu)
                                {
                                    hasAlt = true;
                                }
                                else if (currentMacro[i] is KeyEvent && (currentMacro[i] as KeyEvent).keyCode == Keys.ShiftKey)
                                {
                                    hasShift = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reached by every release event, whether key or mouse button.
                        isPressed = true;
                    }   
                }

                // The table is created under the document element if it is missing, so the first
                // saved macro also creates it.
                XmlNode macroTable = currentCfgDoc.DocumentElement.SelectSingleNode("//MacroTable");
                if (macroTable == null)
                {
                    macroTable = currentCfgDoc.CreateNode(XmlNodeType.Element, "MacroTable", null);
                    currentCfgDoc.DocumentElement.AppendChild(macroTable);
                }

                string macroXml = "<MacroEntry><ID>" + "{0}" + "</ID></MacroEntry>";
                // SecurityElement.Escape keeps characters such as < or & in the name from breaking
                // the XML fragment parsed here. The node is owned by currentCfgDoc but not yet
                // attached.
                XmlNode macroEntry = currentCfgDoc.ReadNode(XmlReader.Create(new System.IO.StringReader(String.Format(macroXml, SecurityElement.Escape(macroName.Text)))));

                // An entry with the same ID is replaced in place, keeping its position. A new ID
                // is added at the end.
                XmlNode currentMacroNode = currentCfgDoc.DocumentElement.SelectSingleNode(String.Format(XMLDocs.XPathCustomFormatter, "//MacroTable/MacroEntry[ID={0:V}]", macroName.Text));
                if (currentMacroNode != null)
                {
                    macroTable.ReplaceChild(macroEntry, currentMacroNode);
                }
                else
                {
                    macroTable.AppendChild(macroEntry);
                }
                
                // Children are added to macroEntry after it is already attached to the table, so
                // they become part of the live document.
                if (isKeyStroke)
                {
                    XmlNode keyStroke = currentCfgDoc.CreateNode(XmlNodeType.Element, "KeyStroke", null);                  
                    macroEntry.AppendChild(keyStroke);

                    if (hasControl || hasAlt || hasShift)
                    {
                        XmlNode modifiers = currentCfgDoc.CreateNode(XmlNodeType.Element, "Modifiers", null);
                        keyStroke.AppendChild(modifiers);

                        if (hasControl)
                        {
                            XmlNode modifier = currentCfgDoc.CreateNode(XmlNodeType.Element, "Modifier", null);
                            modifier.InnerText = "Control";
                            modifiers.AppendChild(modifier);
                        }

                        if (hasAlt)
                        {
                            XmlNode modifier = currentCfgDoc.CreateNode(XmlNodeType.Element, "Modifier", null);
                            modifier.InnerText = "Alt";
                            modifiers.AppendChild(modifier);
                        }

                        if (hasShift)
                        {
                            XmlNode modifier = currentCfgDoc.CreateNode(XmlNodeType.Element, "Modifier", null);
                            modifier.InnerText = "Shift";
                            modifiers.AppendChild(modifier);
                        }
                    }

                    // Only presses are written for a KeyStroke; releases are implied. Modifier
                    // keys already listed under Modifiers are skipped so they do not appear twice.
                    foreach (MacroEvent macroEvent in currentMacro)
                    {
                        if(macroEvent is KeyEvent && (macroEvent as KeyEvent).pressed || macroEvent is MouseButtonEvent && (macroEvent as MouseButtonEvent).pressed || macroEvent is MouseWheelEvent)
                        {
                            if ( hasControl && macroEvent is KeyEvent && (macroEvent as KeyEvent).keyCode == Keys.ControlKey)
                            {
                                continue;
                            }
                            else if (hasAlt && macroEvent is KeyEvent && (macroEvent as KeyEvent).keyCode == Keys.Menu)
                            {
                                continue;
                            }
                            else if (hasShift && macroEvent is KeyEvent && (macroEvent as KeyEvent).keyCode == Keys.ShiftKey)
                            {
                                continue;
                            }

                            string eventName;
                            string eventInnerText;
                            if (macroEvent is KeyEvent)
                            {
                                eventName = "Key";
                                // Keys are saved as uppercase hexadecimal HID usage IDs. The
                                // editing constructor reads them back by parsing with base 16.
                                eventInnerText = String.Format("{0:X}", HIDUsageTable.VKToHIDUsageID((uint)(macroEvent as KeyEvent).keyCode));
                            } 
                            else
                            {
                                eventName = "MouseButton";
                                eventInnerText = (macroEvent as MouseButtonEvent).mouseButton.ToString();
                            }

                            XmlNode sequenceKeyEvent = currentCfgDoc.CreateNode(XmlNodeType.Element, eventName, null);
                            sequenceKeyEvent.InnerText = eventInnerText;
                            keyStroke.AppendChild(sequenceKeyEvent);
                        }
                    }
                }
                else
                {
                    XmlNode sequence = currentCfgDoc.CreateNode(XmlNodeType.Element, "Sequence", null);
                    macroEntry.AppendChild(sequence);

                    XmlNode macroEvent;
                    // The first event is written without a Pause, since nothing comes before it.
                    if (currentMacro[0] is MouseButtonEvent)
                    {
                        macroEvent = currentCfgDoc.CreateNode(XmlNodeType.Element, (currentMacro[0] as MouseButtonEvent).pressed ? "MouseButtonPress" : "MouseButtonRelease", null);
                        macroEvent.InnerText = (currentMacro[0] as MouseButtonEvent).mouseButton.ToString();
                    }
                    else if (currentMacro[0] is KeyEvent)
                    {
                        macroEvent = currentCfgDoc.CreateNode(XmlNodeType.Element, (currentMacro[0] as KeyEvent).pressed ? "KeyPress" : "KeyRelease", null);
                        macroEvent.InnerText = HIDUsageTable.VKToHIDUsageID((uint)(currentMacro[0] as KeyEvent).keyCode).ToString("X");
                    }
                    else
                    {
                        macroEvent = currentCfgDoc.CreateNode(XmlNodeType.Element, "MouseWheel", null);
                        macroEvent.InnerText = (currentMacro[0] as MouseWheelEvent).delta.ToString();
                    }
                    sequence.AppendChild(macroEvent);

                    for (int i = 1; i < currentMacro.Count; i++)
                    {
                        // Each later event is preceded by a Pause holding its pauseBefore, but
                        // only when RecordMacroPauses is on. With the setting off, the Sequence
                        // has no timing.
                        if (Settings.Default.RecordMacroPauses)
                        {
                            XmlNode pause = currentCfgDoc.CreateNode(XmlNodeType.Element, "Pause", null);
                            pause.InnerText = currentMacro[i].pauseBefore.ToString();
                            sequence.AppendChild(pause);
                        }

                        if (currentMacro[i] is MouseButtonEvent)
                        {
                            macroEvent = currentCfgDoc.CreateNode(XmlNodeType.Element, (currentMacro[i] as MouseButtonEvent).pressed ? "MouseButtonPress" : "MouseButtonRelease", null);
                            macroEvent.InnerText = (currentMacro[i] as MouseButtonEvent).mouseButton.ToString();
                        }
                        else if(currentMacro[i] is KeyEvent)
                        {
                            macroEvent = currentCfgDoc.CreateNode(XmlNodeType.Element, (currentMacro[i] as KeyEvent).pressed ? "KeyPress" : "KeyRelease", null);
                            macroEvent.InnerText = HIDUsageTable.VKToHIDUsageID((uint)(currentMacro[i] as KeyEvent).keyCode).ToString("X");
                        }
                        else
                        {
                            macroEvent = currentCfgDoc.CreateNode(XmlNodeType.Element, "MouseWheel", null);
                            macroEvent.InnerText = (currentMacro[i] as MouseWheelEvent).delta.ToString();
                        }
                        sequence.AppendChild(macroEvent);
                    }
                }             
                // Saving happens only after the document has been fully edited. Throwing before
                // this point leaves the document changed in memory but not saved.
                XMLDocs.SaveUserDocument((XmlUserProfile)currentCfgDoc);
                DialogResult = DialogResult.OK;
            }
            // Also reached after the empty-name check when the name was cleared, closing without
            // saving.
            Close();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            CheckMacroBodyFocus();
            // Clearing the name before closing leaves MacroName empty for the caller after a
            // cancel.
            macroName.Clear();
            Close();
        }

        private void ClearMacro_Click(object sender, EventArgs e)
        {
            CheckMacroBodyFocus();
            // Clears the recorded events and the held-key list along with the text. The body Tag
            // stays true, so the placeholder does not return.
            macroBody.Text = "";
            pressedKeys.Clear();
            currentMacro.Clear();
        }

        private void macroName_Enter(object sender, EventArgs e)
        {
            // When the name box gains focus while macroBody is focused, the placeholder is not
            // cleared.
            if (macroBody.Focused)
                return;

            // The placeholder is cleared only once; after that the Tag stays true and typed text
            // is kept.
            if (!(bool)macroName.Tag)
            {
                macroName.Clear();
                macroName.Tag = true;
            }
        }

        private void macroBody_Enter(object sender, EventArgs e)
        {
            // Gaining focus starts recording and shows the active color. MouseEnter and MouseDown
            // check this focus state.
            macroBody.BackColor = activeBackgroundColor;

            if (!(bool)macroBody.Tag)
            {
                macroBody.Text = "";
                macroBody.Tag = true;
            }
        }

        private void macroBody_Leave(object sender, EventArgs e)
        {
            macroBody.BackColor = backgroundColor;
        }

        private void ClearMacro_Enter(object sender, EventArgs e)
        {
            pictureBox1.Image = Resource.SmartUI_BTN_Delete_hover;
            label6.ForeColor = Color.FromArgb(206, 60, 60);
        }

        private void ClearMacro_Leave(object sender, EventArgs e)
        {
            pictureBox1.Image = Resource.SmartUI_BTN_Delete;
            label6.ForeColor = Color.FromArgb(128, 128, 128);
        }

        private void macroName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 9 is Tab; handling it keeps a tab character out of the name.
            if (e.KeyChar == (char)9)
            {
                e.Handled = true;
            }
        }

        private void macroName_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The flag is set only when Alt+F4 was seen through KeyPreview, so only that way of
        /// closing clears the name as Cancel does.
        /// </summary>
        private void MacroEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (altF4KeyPressed)
            {
                altF4KeyPressed = false;
                CancelButton_Click(this, EventArgs.Empty);
            }
        }

        private void MacroEditor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // The form has KeyPreview on, so this sees the keys before focused controls do,
            // including while macroBody is recording.
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                altF4KeyPressed = true;
            }
        }

        /// <summary>
        /// Reads a button back from its enum name as written by OK_Click. An unknown or empty
        /// string gives MouseButtons.None.
        /// </summary>
        private static MouseButtons MouseButtonFromString(string mouseButton)
        {
            MouseButtons mouseButtons = MouseButtons.None;

            switch (mouseButton)
            {
                case "Left":
                    mouseButtons = MouseButtons.Left;
                    break;
                case "Right":
                    mouseButtons = MouseButtons.Right;
                    break;
                case "Middle":
                    mouseButtons = MouseButtons.Middle;
                    break;
                case "XButton1":
                    mouseButtons = MouseButtons.XButton1;
                    break;
                case "XButton2":
                    mouseButtons = MouseButtons.XButton2;
                    break;
                default:
                    break;
            }
            return mouseButtons;
        }

        /// <summary>
        /// Looks up a localized display name under a fixed resource key for each button. If the
        /// lookup finds nothing, including the empty key used for an unlisted button, it falls back
        /// to the enum name.
        /// </summary>
        private static string GetMouseButtonName(MouseButtons button)
        {
            string name = "";
            switch (button)
            {
                case MouseButtons.Left:
                    name = "STR_V2DK_LEFT";
                    break;
                case MouseButtons.Right:
                    name = "STR_V2DK_RIGHT";
                    break;
                case MouseButtons.Middle:
                    name = "STR_V2DK_MIDDLE";
                    break;
                case MouseButtons.XButton1:
                    name = "STR_V2DK_BACKWARD";
                    break;
                case MouseButtons.XButton2:
                    name = "STR_V2DK_FORWARD";
                    break;
                default:
                    break;
            }

            XmlNode stringNode = EmbeddedResources.FindStringNode(name);
            string stringResult = stringNode != null ? stringNode.InnerText : button.ToString();

            return stringResult;
        }

        /// <summary>
        /// Disposes designer components, if any, and then the base panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the child controls and connects the handlers. macroBody is an AutoSize Label
        /// with a maximum width of 240 inside a 240x62 panel, so added text makes it grow in height
        /// and fires SizeChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.macroBodyPanel = new System.Windows.Forms.Panel();
            this.macroBody = new System.Windows.Forms.Label();
            this.macroBodyScrollBar = new CustomScrollBar();
            this.SaveMacro = new NoSelectButton();
            this.macroName = new System.Windows.Forms.TextBox();
            this.CancelBtn = new NoSelectButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.CloseButton = new NoSelectButton();
            this.MinimizeBtn = new NoSelectButton();
            this.label6 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.macroBodyPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // macroBodyPanel
            // 
            this.macroBodyPanel.BackColor = System.Drawing.Color.Transparent;
            this.macroBodyPanel.Controls.Add(this.macroBodyScrollBar);
            this.macroBodyPanel.Controls.Add(this.macroBody);
            this.macroBodyPanel.Location = new System.Drawing.Point(31, 258);
            this.macroBodyPanel.Name = "macroBodyPanel";
            this.macroBodyPanel.Size = new System.Drawing.Size(240, 62);
            this.macroBodyPanel.TabIndex = 27;
            // 
            // macroBody
            // 
            this.macroBody.AutoSize = true;
            this.macroBody.BackColor = System.Drawing.Color.White;
            this.macroBody.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.macroBody.Location = new System.Drawing.Point(0, 0);
            this.macroBody.MaximumSize = new System.Drawing.Size(240, 0);
            this.macroBody.MinimumSize = new System.Drawing.Size(240, 62);
            this.macroBody.Name = "macroBody";
            this.macroBody.Padding = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.macroBody.Size = new System.Drawing.Size(240, 62);
            this.macroBody.TabIndex = 2;
            this.macroBody.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("ClickHere");
            this.macroBody.BackColorChanged += new System.EventHandler(this.macroBody_BackColorChanged);
            this.macroBody.SizeChanged += new System.EventHandler(this.macroBody_SizeChanged);
            this.macroBody.Paint += new System.Windows.Forms.PaintEventHandler(this.macroBody_Paint);
            this.macroBody.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
            this.macroBody.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyUp);
            this.macroBody.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox1_KeyPress);
            this.macroBody.Enter += new System.EventHandler(this.macroBody_Enter);
            this.macroBody.Leave += new System.EventHandler(this.macroBody_Leave);
            this.macroBody.MouseDown += new System.Windows.Forms.MouseEventHandler(this.macroBody_MouseDown);
            this.macroBody.MouseEnter += new System.EventHandler(this.macroBody_MouseEnter);
            this.macroBody.MouseLeave += new System.EventHandler(this.macroBody_MouseLeave);
            this.macroBody.MouseUp += new System.Windows.Forms.MouseEventHandler(this.macroBody_MouseUp);
            this.macroBody.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.macroBody_MouseWheel);
            this.macroBody.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.macroBody_PreviewKeyDown);
            // 
            // macroBodyScrollBar
            // 
            this.macroBodyScrollBar.Location = new System.Drawing.Point(225, 5);
            this.macroBodyScrollBar.Name = "macroBodyScrollBar";
            this.macroBodyScrollBar.Size = new System.Drawing.Size(9, 52);
            this.macroBodyScrollBar.TabIndex = 28;
            this.macroBodyScrollBar.Visible = false;
            this.macroBodyScrollBar.ScrollModified += new System.Windows.Forms.ScrollEventHandler(this.macroBodyScrollBar_ScrollModified);
            this.macroBodyScrollBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.macroBodyScrollBar_MouseDown);
            this.macroBodyScrollBar.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.macroBodyScrollBar_MouseWheel);
            // 
            // SaveMacro
            // 
            this.SaveMacro.BackColor = System.Drawing.Color.Transparent;
            this.SaveMacro.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.SaveMacro.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SaveMacro.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.SaveMacro.HoverImage = null;
            this.SaveMacro.Location = new System.Drawing.Point(61, 380);
            this.SaveMacro.Name = "SaveMacro";
            this.SaveMacro.OwnerDrawText = null;
            this.SaveMacro.RegularImage = null;
            this.SaveMacro.Size = new System.Drawing.Size(100, 28);
            this.SaveMacro.TabIndex = 3;
            this.SaveMacro.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("Save");
            this.SaveMacro.UseVisualStyleBackColor = false;
            this.SaveMacro.Click += new System.EventHandler(this.OK_Click);
            // 
            // macroName
            // 
            this.macroName.BackColor = System.Drawing.Color.White;
            this.macroName.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.macroName.ForeColor = System.Drawing.Color.Black;
            this.macroName.Location = new System.Drawing.Point(31, 141);
            this.macroName.Name = "macroName";
            this.macroName.Size = new System.Drawing.Size(240, 22);
            this.macroName.TabIndex = 4;
            this.macroName.TabStop = false;
            this.macroName.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("EnterMacro");
            this.macroName.Enter += new System.EventHandler(this.macroName_Enter);
            this.macroName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.macroName_KeyPress);
            this.macroName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.macroName_KeyUp);
            // 
            // CancelBtn
            // 
            this.CancelBtn.BackColor = System.Drawing.Color.Transparent;
            this.CancelBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.CancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CancelBtn.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.CancelBtn.HoverImage = null;
            this.CancelBtn.Location = new System.Drawing.Point(171, 380);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.OwnerDrawText = null;
            this.CancelBtn.RegularImage = null;
            this.CancelBtn.Size = new System.Drawing.Size(100, 28);
            this.CancelBtn.TabIndex = 4;
            this.CancelBtn.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("Cancel");
            this.CancelBtn.UseVisualStyleBackColor = false;
            this.CancelBtn.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(31, 58);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(210, 25);
            this.label1.TabIndex = 7;
            this.label1.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("YourMacro");
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Default_MouseDown);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(133)))), ((int)(((byte)(133)))));
            this.label2.Location = new System.Drawing.Point(31, 36);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(210, 20);
            this.label2.TabIndex = 8;
            this.label2.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("MacroEditor");
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Default_MouseDown);
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.label3.Location = new System.Drawing.Point(31, 111);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(210, 20);
            this.label3.TabIndex = 9;
            this.label3.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("MacroName");
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Default_MouseDown);
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.label4.Location = new System.Drawing.Point(31, 183);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(210, 20);
            this.label4.TabIndex = 10;
            this.label4.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("Macro");
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label4.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Default_MouseDown);
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(126)))), ((int)(((byte)(126)))), ((int)(((byte)(126)))));
            this.label5.Location = new System.Drawing.Point(31, 213);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(250, 35);
            this.label5.TabIndex = 11;
            this.label5.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("CreateCombination");
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label5.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Default_MouseDown);
            // 
            // CloseButton
            // 
            this.CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.CloseButton.FlatAppearance.BorderSize = 0;
            this.CloseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CloseButton.HoverImage = global::BriteZa.SmartUi.Resource.SmartUI_BTN_Close_hover;
            this.CloseButton.Image = global::BriteZa.SmartUi.Resource.SmartUI_BTN_Close;
            this.CloseButton.Location = new System.Drawing.Point(272, 5);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.OwnerDrawText = null;
            this.CloseButton.RegularImage = global::BriteZa.SmartUi.Resource.SmartUI_BTN_Close;
            this.CloseButton.Size = new System.Drawing.Size(29, 22);
            this.CloseButton.TabIndex = 24;
            this.CloseButton.UseVisualStyleBackColor = false;
            this.CloseButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // MinimizeBtn
            // 
            this.MinimizeBtn.BackColor = System.Drawing.Color.Transparent;
            this.MinimizeBtn.FlatAppearance.BorderSize = 0;
            this.MinimizeBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.MinimizeBtn.HoverImage = global::BriteZa.SmartUi.Resource.SmartUI_BTN_Min_hover;
            this.MinimizeBtn.Image = global::BriteZa.SmartUi.Resource.SmartUI_BTN_Min;
            this.MinimizeBtn.Location = new System.Drawing.Point(243, 5);
            this.MinimizeBtn.Name = "MinimizeBtn";
            this.MinimizeBtn.OwnerDrawText = null;
            this.MinimizeBtn.RegularImage = global::BriteZa.SmartUi.Resource.SmartUI_BTN_Min;
            this.MinimizeBtn.Size = new System.Drawing.Size(29, 22);
            this.MinimizeBtn.TabIndex = 23;
            this.MinimizeBtn.UseVisualStyleBackColor = false;
            this.MinimizeBtn.Click += new System.EventHandler(this.MinimizeBtn_Click);
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label6.ForeColor = System.Drawing.Color.Gray;
            this.label6.Location = new System.Drawing.Point(51, 329);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(72, 20);
            this.label6.TabIndex = 25;
            this.label6.Text = global::BriteZa.SmartUi.EmbeddedResources.GetString("DeleteKey");
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label6.Click += new System.EventHandler(this.ClearMacro_Click);
            this.label6.MouseEnter += new System.EventHandler(this.ClearMacro_Enter);
            this.label6.MouseLeave += new System.EventHandler(this.ClearMacro_Leave);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::BriteZa.SmartUi.Resource.SmartUI_BTN_Delete;
            this.pictureBox1.Location = new System.Drawing.Point(31, 334);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(10, 10);
            this.pictureBox1.TabIndex = 26;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.ClearMacro_Click);
            this.pictureBox1.MouseEnter += new System.EventHandler(this.ClearMacro_Enter);
            this.pictureBox1.MouseLeave += new System.EventHandler(this.ClearMacro_Leave);
            // 
            // MacroEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.BackgroundImage = global::BriteZa.SmartUi.Resource.MacroEditorBack;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(302, 425);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.MinimizeBtn);
            this.Controls.Add(this.SaveMacro);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.macroName);
            this.Controls.Add(this.macroBodyPanel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = "MacroEditor";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Create Macro";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MacroEditor_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MacroEditor_KeyDown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Default_MouseDown);
            this.MouseEnter += new System.EventHandler(this.MacroEditor_MouseEnter);
            this.macroBodyPanel.ResumeLayout(false);
            this.macroBodyPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
