/*
 * Base panel for editors that show a set of function buttons and let the user reassign each one,
 * either through a floating command tree or by recording a keyboard shortcut. Each buttonData
 * entry pairs a command button control with its model data. currentButton, set from the clicked
 * button's Tag, picks the entry that every later handler edits. A click near a button's right edge
 * opens flyoutForm, and the tree's selections come back through flyOutTree_NodeMouseClick, which
 * creates, edits or deletes macros and radial menus in the XML configuration or assigns a plain
 * command. A click elsewhere opens a ShortcutEditor, whose closing feeds SaveShortcut. Every
 * change passes through the virtual SaveModifiedButtons and LoadConfig hooks, is saved to the
 * user-defaults file or the user config, and can reload a chain of parent editors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Security;
using System.Threading;
namespace _telraNo
{
    /// <summary>
    /// Shared base for button editors: holds the button array, the flyout tree, the shortcut window
    /// and the XML document being edited, while subclasses build the buttons and override the save
    /// and load hooks.
    /// </summary>
    public class BaseEditor: SingleBorderPanel
    {
        #region Subclasses
        #region ButtonData
        /// <summary>
        /// Because this is a struct held in an array, edits must go through buttonData[i] directly,
        /// as the handlers below do; copying an element into a local and changing it would change
        /// only the copy.
        /// </summary>
        protected struct UIButtonData  // data associated with a function button for UI purposes
        {
            /// <summary>
            /// It's absolutely essential that this control is docked Fill. This is quite a pain due to a bug.
            /// Despite saying dock fill, v-resizing causes problems.  This is also required for any hover actions to be 
            /// highlighted properly.
            /// </summary>
            public PictureBox NameLabel;

            /// <summary>
            /// See WorkdBenchHBaseEditor.UICommandButton for an explanation of the problems with common resizing of text and graphics
            /// </summary>
            public NoSelectButton CommandButton;

            /// <summary>
            /// Model half of the pair. Image and Text keep it in step with CommandButton, while the
            /// string IDs below change only this copy.
            /// </summary>
            private ButtonData m_data;
            /// <summary>
            /// Assigning a whole ButtonData also pushes its image and text onto CommandButton, so
            /// CommandButton must already be set before Data is assigned, or the setter throws.
            /// </summary>
            public ButtonData Data
            {
                get { return m_data; }
                set
                {
                    m_data = value;
                    CommandButton.CommandImage = m_data.commandImage;
                    CommandButton.OwnerDrawText = m_data.text;
                }
            }

            /// <summary>
            /// The ID of the "real" control in the obviRo system. This links to a line in the 
            /// Button Id Table, which links to a line in the HID Usage table.
            /// 
            /// The ID can be resoved to an HID usage ID (and then a web VK code) through the 
            /// two tables.
            /// </summary>
            public string vkey
            {
                // Touches only the model, with no change to what the button draws.
                get { return m_data.vkey; }
                set { m_data.vkey = value; }
            }

            /// <summary>
            /// This is the ID we take from the obviRoWareSettings.xml file (the "user settings" document).
            /// We use this ID to find the corresponding action in the "buttons" document.
            /// </summary>
            public string buttonID
            {
                get { return m_data.buttonID; }
                set { m_data.buttonID = value; }
            }

            /// <summary>
            /// The action ID in the buttons document. Used to set the image and text for the function button label,
            /// and also to check if the keyboard editor full flyout should be launched
            /// 
            /// The action ID is used as the tag property of the command buttonss
            /// </summary>
            public string actionID
            {
                get { return m_data.actionID; }
                set { m_data.actionID = value; }
            }

            public bool modified;
            public bool readOnly;

            /// <summary>
            /// Writes the model and the button's drawn image together, so the two never disagree
            /// after an assignment.
            /// </summary>
            public Image Image
            {
                set
                {
                    m_data.commandImage = value;
                    CommandButton.CommandImage = value;
                }
                get { return m_data.commandImage; }
            }

            /// <summary>
            /// Writes the model and the button's owner-drawn text together; DescriptionText below,
            /// by contrast, is kept only in the model.
            /// </summary>
            public string Text
            {
                get { return m_data.text; }
                set
                {
                    m_data.text = value;
                    CommandButton.OwnerDrawText = value;
                }
            }

            public string DescriptionText
            {
                get { return m_data.descriptionText; }
                set { m_data.descriptionText = value; }
            }
        }

        /// <summary>
        /// Pairs an image with the curie string it came from, so the reference can be kept next to
        /// the loaded picture.
        /// </summary>
        protected class ImageData
        {
            public Image image = null;
            public string curie = null;
            public ImageData(Image image, string curie)
            {
                this.image = image;
                this.curie = curie;
            }
        }

        /// <summary>
        /// Plain model record. UIButtonData wraps one and mirrors its image and text onto the
        /// visible button.
        /// </summary>
        protected struct ButtonData  // model data associated with a function button
        {
            public string buttonID;
            public string actionID;
            public string vkey;
            public Image commandImage;
            public string text;
            public string descriptionText;
        }
        #endregion
        #endregion

        /// <summary>
        /// Single shared tree window used for every button. It is repositioned beside whichever
        /// button opened it and hidden rather than closed between uses.
        /// </summary>
        protected FlyoutForm flyoutForm; // the floating keyboard editor
        protected UIButtonData[] buttonData;

        /// <summary>
        /// Prepended to a radial menu's ID to build the action ID stored on a button, so menu ID
        /// "3" becomes action "RadialMenu_3".
        /// </summary>
        protected const string radialMenuPrefix = "RadialMenu_";
        /// <summary>
        /// Key of the top-level tree node whose children are the macro nodes; lookups through
        /// Nodes[macrosCategory] expect this node to exist.
        /// </summary>
        protected const string macrosCategory = "UI_Macros";
        protected const string menusCategory = "UI_RadialMenus";

        private XmlDocument currentCfgDoc;
        /// <summary>
        /// Document that macros are read from and written to. When it is the same object as
        /// XMLDocs.userDefDoc it is saved to EmbeddedResources.userDefPath; otherwise the handlers
        /// call App.MainPanel.SaveUserConfigXML.
        /// </summary>
        protected XmlDocument CurrentCfgDoc 
        {
            get
            {
                return currentCfgDoc;
            }
            set
            {
                currentCfgDoc = value;
            }
        }
        /// <summary>
        /// The thread used to show the flyoutForm.
        /// </summary>
        protected Thread m_threadFlyout = null;

        /// <summary>
        /// The function button editor that the floating keyboard editor is aligned to (or -1 if no
        /// function button editor is active). The order is currently left-to-right, top-to-bottom. 
        /// best illustrated by the android app
        /// </summary>
        protected int currentButton = -1;
        /// <summary>
        /// Shortcut capture window currently open, or null. It is cleared in
        /// ShortcutEditor_FormClosed before its result is saved.
        /// </summary>
        private ShortcutEditor shortcutEditor = null;
        /// <summary>
        /// Next editor up the chain that ReloadOpenedEditors walks. The radial menu editors opened
        /// here set it to this editor.
        /// </summary>
        public BaseEditor ParentEditor = null;

        public BaseEditor()
        {
        }
        //---------------------------------------------------------------------
        protected void FlyoutForm_Deactivate(object sender, EventArgs e)
        {
            // Removes the flyout highlight from the button that opened the tree. The -1 check
            // covers a deactivation before any button was clicked.
            if (currentButton >= 0)
                buttonData[currentButton].CommandButton.FlyoutActive = false;
        }

        protected virtual void BaseEditor_MouseDown(object sender, MouseEventArgs e)
        {
			// Closing the form raises FormClosed, so a shortcut already captured is saved by
			// ShortcutEditor_FormClosed before the mouse-down handling continues.
			if(shortcutEditor != null) shortcutEditor.Close();
            BaseMouseDown(sender, e);
        }

        protected void FunctionButton_Click(object sender, EventArgs e)
        {
            // Each function button's Tag must hold its boxed int index into buttonData; any other
            // Tag makes this unboxing cast throw.
            currentButton = (int)((Control)sender).Tag;

            // Only a mouse click inside the rightmost 24 pixels opens the tree. With a 120 pixel
            // button that means X from 96 to 119; a click further left, or a non-mouse activation,
            // starts shortcut recording instead.
            if ((e is MouseEventArgs) && ((e as MouseEventArgs).X >= ((Control)sender).Width - 24))
            {
                buttonData[currentButton].CommandButton.FlyoutActive = true;
                // Waits up to 5000 ms for the flyout thread to finish before the form is touched.
                // A thread that was never started or an interrupted wait is ignored, and the
                // flyout is shown anyway.
                if (m_threadFlyout != null)
                {
                    try
                    {
                        m_threadFlyout.Join(5000);
                    }
                    catch (ThreadStateException)
                    {
                    }
                    catch (ThreadInterruptedException)
                    {
                    }
                }
                // The filter is cleared first, then the node for the button's current action is
                // selected and scrolled into view.
                flyoutForm.ClearSearchFilter();
                flyoutForm.customTree.SelectNode(buttonData[currentButton].actionID);
                flyoutForm.ScrollToSelection();

                // Places the flyout 9 pixels right of the button with its anchor 13 pixels above
                // the button's vertical centre. For Right 200, Top 40 and Height 30 that is (209,
                // 42) in editor coordinates, which is converted to screen coordinates and then
                // kept on screen by CheckScreenEdges.
                flyoutForm.Location = MainPanel.CheckScreenEdges(PointToScreen(new Point(buttonData[currentButton].CommandButton.Right + 9, buttonData[currentButton].CommandButton.Top + buttonData[currentButton].CommandButton.Height / 2 - 13)), flyoutForm.Size, this);
                flyoutForm.SetRegion();
                flyoutForm.Show(this);
            }
            else
            {
                // Any other click records a keyboard shortcut for the clicked button.
                EnableMacroRecordingMode(currentButton);
            }
        }

        protected void flyOutTree_NodeMouseClick(object sender, CommandSelectEventArgs e)
        {
            // Tracking state is captured once so each branch can suspend service state updates
            // while its modal dialog runs and turn them back on only if they were on before.
            bool wasTracking = App.MainPanel.IsTrackingServiceStateUpdates;

            // The first two branches match reserved node names; the rest match the command state
            // that the tree reports. Each branch ends in its own save, and a plain selection of
            // the action the button already has falls through every branch and does nothing.
            if (e.Node.Name == "NewMacro")
            {
                flyoutForm.Hide();
                using (MacroEditor macroEditor = new MacroEditor(currentCfgDoc))
                {
                    if (wasTracking)
                        App.MainPanel.TrackServiceStateUpdates(false);
                    macroEditor.ShowModal(this);
                    // An empty name means the dialog produced no macro, and the button is left
                    // unchanged.
                    if (!String.IsNullOrEmpty(macroEditor.macroName.Text))
                    {
                        // The tree node is added only if missing, so saving a macro under an
                        // existing name reuses its node. The list is re-sorted after each
                        // addition.
                        if (!flyoutForm.customTree.Nodes[macrosCategory].Nodes.ContainsKey(macroEditor.macroName.Text))
                        {
                            flyoutForm.customTree.Nodes[macrosCategory].Nodes.Add(macroEditor.macroName.Text, macroEditor.macroName.Text, NodeState.Macro, null, "true");
                            flyoutForm.customTree.Nodes[macrosCategory].Nodes.Sort();
                        }

                        // The old action ID is kept so its app-command button action can be
                        // removed once the button points at the new macro.
                        string oldActionID = buttonData[currentButton].actionID;

                        buttonData[currentButton].modified = true;
                        buttonData[currentButton].actionID = macroEditor.macroName.Text;
                        buttonData[currentButton].Text = macroEditor.macroName.Text;
                        buttonData[currentButton].DescriptionText = null;
                        buttonData[currentButton].Image = Resource.UserDefinedMacros;
                        SaveModifiedButtons();

                        UpdateAppCommandButtonActions(oldActionID, null, null);

                        // Reference comparison chooses the save target: the user-defaults document
                        // goes to its own file, any other document goes through the main panel's
                        // user config save.
                        if (currentCfgDoc == XMLDocs.userDefDoc)
                        {
                            XMLDocs.userDefDoc.Save(EmbeddedResources.userDefPath);
                        }
                        else
                        {
                            App.MainPanel.SaveUserConfigXML();
                        }
                    }
                    if (wasTracking)
                        App.MainPanel.TrackServiceStateUpdates(true);
                }
            }
            else if (e.Node.Name == "NewRadialMenu")
            {
                flyoutForm.Hide();
                // Unsubscribing for the lifetime of the radial menu editor, which is given the
                // same flyoutForm, stops tree selections made during that time from reaching this
                // handler. Removal with a new delegate works because delegates compare equal by
                // target and method.
                flyoutForm.customTree.CommandSelected -= new CommandSelectEventHandler(flyOutTree_NodeMouseClick);
                using (RadialMenuEditor radialMenuEditor = new RadialMenuEditor(flyoutForm, currentCfgDoc, null))
                {
                    radialMenuEditor.ParentEditor = this;
                    // Opens the editor offset 30 pixels right and down from this editor's
                    // location.
                    radialMenuEditor.Location = Location + new Size(30, 30);
                    radialMenuEditor.AppName.Text = App.MainPanel.AppName.Text;
                    if (wasTracking)
                        App.MainPanel.TrackServiceStateUpdates(false);
                    // As in the macro path, the button is reassigned only when the editor returns a
                    // menu name.
                    radialMenuEditor.ShowModal(this);
                    if (!String.IsNullOrEmpty(radialMenuEditor.menuName))
                    {
                        string oldActionID = buttonData[currentButton].actionID;

                        buttonData[currentButton].modified = true;
                        // The stored action ID combines the prefix with the menu's ID, while the
                        // button text shows the menu's name. This branch always saves the user
                        // config and never the user-defaults file.
                        buttonData[currentButton].actionID = radialMenuPrefix + radialMenuEditor.menuID;
                        buttonData[currentButton].Text = radialMenuEditor.menuName;
                        buttonData[currentButton].DescriptionText = null;
                        buttonData[currentButton].Image = Resource.SmartUI_RadialMenu_4_0;
                        SaveModifiedButtons();

                        UpdateAppCommandButtonActions(oldActionID, null, null);

                        App.MainPanel.SaveUserConfigXML();
                    }
                }
                // The handler is subscribed again and the flyout is given back to this editor as
                // owner before tracking resumes.
                flyoutForm.customTree.CommandSelected += new CommandSelectEventHandler(flyOutTree_NodeMouseClick);
                flyoutForm.Owner = this;
                if (wasTracking)
                    App.MainPanel.TrackServiceStateUpdates(true);
            }
            else if (e.State == CommandSelectEventArgs.CommandState.EditMacro)
            {
                flyoutForm.Hide();
                using (MacroEditor macroEditor = new MacroEditor(currentCfgDoc, e.Node.Name))
                {
                    if (wasTracking)
                        App.MainPanel.TrackServiceStateUpdates(false);
                    macroEditor.ShowModal(this);
                    if (!String.IsNullOrEmpty(macroEditor.macroName.Text))
                    {
                        // A rename removes the old MacroEntry and renames every button output that
                        // used the old name, then replaces the tree node. A save under the same
                        // name skips all of this.
                        if (macroEditor.macroName.Text != e.Node.Name)
                        {
                            XmlNode oldMacro = currentCfgDoc.DocumentElement.SelectSingleNode(String.Format(XMLDocs.xpathCustomFormatter, "//MacroTable/MacroEntry[ID={0:V}]", e.Node.Name));
                            oldMacro.ParentNode.RemoveChild(oldMacro);
                            // Runs before the tree node is removed and reloads every editor up the
                            // ParentEditor chain, so open editors show the new name.
                            RestoreButtonActions(e.Node.Name, macroEditor.macroName.Text);
                            e.Node.Remove();
                            flyoutForm.customTree.Nodes[macrosCategory].Nodes.Add(macroEditor.macroName.Text, macroEditor.macroName.Text, NodeState.Macro, null, "true");
                            flyoutForm.customTree.Nodes[macrosCategory].Nodes.Sort();
                        }

                        if (currentCfgDoc == XMLDocs.userDefDoc)
                        {
                            XMLDocs.userDefDoc.Save(EmbeddedResources.userDefPath);
                        }
                        else
                        {
                            App.MainPanel.SaveUserConfigXML();
                        }
                    }
                    if (wasTracking)
                        App.MainPanel.TrackServiceStateUpdates(true);
                }
            }
            else if (e.State == CommandSelectEventArgs.CommandState.EditRadialMenu)
            {
                flyoutForm.Hide();
                flyoutForm.customTree.CommandSelected -= new CommandSelectEventHandler(flyOutTree_NodeMouseClick);
                // The menu's ID is read from XMLDocs.userDoc, not from currentCfgDoc, by matching
                // a ButtonAction of Type Menu whose ID equals the node name.
                XmlNode menuIDNode = XMLDocs.userDoc.DocumentElement.SelectSingleNode(String.Format(XMLDocs.xpathCustomFormatter, "//ButtonActions/ButtonAction[@Type='Menu'][ID={0:V}]/MenuID", e.Node.Name));
                using (RadialMenuEditor radialMenuEditor = new RadialMenuEditor(flyoutForm, currentCfgDoc, menuIDNode.InnerText))
                {
                    radialMenuEditor.ParentEditor = this;
                    radialMenuEditor.Location = Location + new Size(30, 30);
                    radialMenuEditor.AppName.Text = App.MainPanel.AppName.Text;
                    if (wasTracking)
                        App.MainPanel.TrackServiceStateUpdates(false);
                    // Editing an existing menu does not reassign the current button; only the tree
                    // handler and the flyout owner are restored afterwards.
                    radialMenuEditor.ShowModal(this);
                }
                if (wasTracking)
                    App.MainPanel.TrackServiceStateUpdates(true);
                flyoutForm.Owner = this;
                flyoutForm.customTree.CommandSelected += new CommandSelectEventHandler(flyOutTree_NodeMouseClick);
            }
            else if (e.State == CommandSelectEventArgs.CommandState.DeleteMacro)
            {
                flyoutForm.Hide();
                // The true argument selects the macro form of the confirmation panel; the radial
                // menu branch below passes false.
                DeleteMacroPanel deleteMacroPanel = new DeleteMacroPanel(true);
                deleteMacroPanel.MacroName.Text = e.Node.Name;
                if (wasTracking)
                    App.MainPanel.TrackServiceStateUpdates(false);
                DialogResult result = deleteMacroPanel.ShowDialog(this);
                // Only an OK result deletes anything. The MacroEntry, the tree node and every
                // button output that uses the macro are removed, then the chosen document is
                // saved.
                if (result == DialogResult.OK)
                {
                    XmlNode oldMacro = currentCfgDoc.DocumentElement.SelectSingleNode(String.Format(XMLDocs.xpathCustomFormatter, "//MacroTable/MacroEntry[ID={0:V}]", e.Node.Name));
                    oldMacro.ParentNode.RemoveChild(oldMacro);
                    e.Node.Remove();
                    RestoreButtonActions(e.Node.Name);
                    if (currentCfgDoc == XMLDocs.userDefDoc)
                    {
                        XMLDocs.userDefDoc.Save(EmbeddedResources.userDefPath);
                    }
                    else
                    {
                        App.MainPanel.SaveUserConfigXML();
                    }
                }
                if (wasTracking)
                    App.MainPanel.TrackServiceStateUpdates(true);
            }
            else if (e.State == CommandSelectEventArgs.CommandState.DeleteRadialMenu)
            {
                flyoutForm.Hide();
                DeleteMacroPanel deleteMacroPanel = new DeleteMacroPanel(false);
                XmlNode buttonAction = XMLDocs.userDoc.DocumentElement.SelectSingleNode(String.Format(XMLDocs.xpathCustomFormatter, "//ButtonActions/ButtonAction[@Type='Menu'][ID={0:V}]", e.Node.Name));
                // The confirmation shows the menu's display name from its ButtonAction, not the
                // node name.
                deleteMacroPanel.MacroName.Text = buttonAction["Name"].InnerText;
                if (wasTracking)
                    App.MainPanel.TrackServiceStateUpdates(false);
                DialogResult result = deleteMacroPanel.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    // The menu's button action IDs are collected before the Menu node is removed,
                    // because the query would find nothing afterwards. Duplicates are skipped so
                    // each app-command action is removed only once.
                    List<string> menuActions = new List<string>();
                    XmlNodeList menuDescendents = XMLDocs.userDoc.DocumentElement.SelectNodes(String.Format(XMLDocs.xpathCustomFormatter, "//Menus/Menu[ID={0:V}]/Button/Output/ActionID", buttonAction["MenuID"].InnerText));
                    foreach (XmlNode menuDescendent in menuDescendents)
                    {
                        if (!menuActions.Contains(menuDescendent.InnerText))
                        {
                            menuActions.Add(menuDescendent.InnerText);
                        }
                    }
                    XmlNode menuNode = XMLDocs.userDoc.DocumentElement.SelectSingleNode(String.Format(XMLDocs.xpathCustomFormatter, "//Menus/Menu[ID={0:V}]", buttonAction["MenuID"].InnerText));
                    menuNode.ParentNode.RemoveChild(menuNode);
                    buttonAction.ParentNode.RemoveChild(buttonAction);
                    e.Node.Remove();
                    foreach (string menuActionID in menuActions)
                    {
                        // Every action the deleted menu referred to loses its app-command button
                        // action. For a menu whose buttons output A, B and A, removal runs for A
                        // and then for B.
                        UpdateAppCommandButtonActions(menuActionID, null, null);
                    }
                    // After the node removal, any button output that pointed at the menu itself is
                    // dropped and the open editors reload.
                    RestoreButtonActions(e.Node.Name);
                    App.MainPanel.SaveUserConfigXML();
                }
                if (wasTracking)
                    App.MainPanel.TrackServiceStateUpdates(true);
            }
            else if (buttonData[currentButton].actionID != e.Node.Name)
            {
                string oldActionID = buttonData[currentButton].actionID;

                buttonData[currentButton].modified = true;
                // A node with no command picture leaves the button with a null image.
                buttonData[currentButton].Image = e.Node.commandPicture != null ? e.Node.commandPicture.Image : null;
                buttonData[currentButton].actionID = e.Node.Name;
                buttonData[currentButton].Text = e.Node.Text;
                buttonData[currentButton].DescriptionText = e.Node.DescriptionText;

                flyoutForm.Hide();
                SaveModifiedButtons();

                // Only app-extension commands register a new app-command button action under the
                // node's name and text; every other kind only removes the old one.
                if (e.Node.GetState() == NodeState.AppExtCommand)
                {
                    UpdateAppCommandButtonActions(oldActionID, e.Node.Name, e.Node.Text);
                }
                else
                {
                    UpdateAppCommandButtonActions(oldActionID, null, null);
                }
                App.MainPanel.SaveUserConfigXML();
            }
        }

        /// <summary>
        /// Base implementation does nothing. Every reassignment in this class calls it right after
        /// changing a buttonData entry, so a subclass can persist the changed buttons.
        /// </summary>
        protected virtual void SaveModifiedButtons()
        {
        }

        /// <summary>
        /// Base implementation does nothing. ReloadOpenedEditors calls it on each editor in the
        /// parent chain so subclasses can rebuild from the XML.
        /// </summary>
        public virtual void LoadConfig()
        {
        }

        /// <summary>
        /// With no replacement name, button outputs using deletedCommand are removed; with one,
        /// they are renamed to it. Both cases then reload the editor chain.
        /// </summary>
        private void RestoreButtonActions(string deletedCommand, string addedCommand = null)
        {
            if (String.IsNullOrEmpty(addedCommand))
            {
                XMLDocs.userDoc.RemoveButtonOutputAction(deletedCommand);
            }
            else
            {
                XMLDocs.userDoc.RenameButtonOutputAction(deletedCommand, addedCommand);
            }
            ReloadOpenedEditors();
        }

        protected void ReloadOpenedEditors()
        {
            // Walks from this editor up through each ParentEditor until null, so the chain must
            // end in null for the loop to stop.
            for (BaseEditor editor = this; editor != null; editor = editor.ParentEditor)
            {
                editor.LoadConfig();
            }
        }

        protected void EnableMacroRecordingMode(int buttonIndex)
        {
            // -1 means no button is current, so nothing is recorded.
            if(buttonIndex == -1) return;
            // Clears focus inside this editor before the shortcut window opens.
            ActiveControl = null;
            shortcutEditor = new ShortcutEditor(buttonData[buttonIndex].CommandButton);
            // The window is shown modeless and owned by this editor. Its result is collected only
            // when it closes, in ShortcutEditor_FormClosed.
            shortcutEditor.FormClosed += new FormClosedEventHandler(ShortcutEditor_FormClosed);
            shortcutEditor.Show(this);
        }

        private void ShortcutEditor_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The field is cleared before saving, so a later mouse down in BaseEditor_MouseDown
            // does not call Close on a window that is about to be disposed.
            ShortcutEditor editor = shortcutEditor;
            shortcutEditor = null;

            if (editor != null)
            {
                SaveShortcut(editor);
                editor.Dispose();
                editor = null;
            }
        }

        protected void SaveShortcut(ShortcutEditor editor)
        {
            // A window closed without a captured key changes nothing.
            if (editor == null) return;
            if (editor.Shortcut == null) return;
            KeyEventArgs key = editor.Shortcut;

            string oldActionID = buttonData[currentButton].actionID;

            // The recorded shortcut becomes a macro whose ID and button text are both the editor's
            // Text, with the editor's image and no description.
            buttonData[currentButton].modified = true;
            buttonData[currentButton].Text = editor.Text;
            buttonData[currentButton].actionID = editor.Text;
            buttonData[currentButton].Image = editor.Image;
            buttonData[currentButton].DescriptionText = null;

            // The table is searched anywhere in the document but, when missing, is created
            // directly under the root element.
            XmlNode macroTable = currentCfgDoc.DocumentElement.SelectSingleNode("//MacroTable");

            if (macroTable == null)
            {
                macroTable = currentCfgDoc.CreateNode(XmlNodeType.Element, "MacroTable", null);
                currentCfgDoc.DocumentElement.AppendChild(macroTable);
            }

            // The ID text is XML-escaped before being placed in markup, so characters such as < or
            // & in the shortcut name stay text. The entry is then parsed into a node owned by
            // currentCfgDoc, which lets it be inserted there.
            string newMacroText = String.Format("<MacroEntry><ID>{0}</ID><KeyStroke></KeyStroke></MacroEntry>", SecurityElement.Escape(buttonData[currentButton].Text));
            XmlNode newMacro = currentCfgDoc.ReadNode(XmlReader.Create(new StringReader(newMacroText)));

            XmlNode oldMacroNode = currentCfgDoc.DocumentElement.SelectSingleNode(String.Format(XMLDocs.xpathCustomFormatter, "//MacroTable/MacroEntry[ID={0:V}]", buttonData[currentButton].Text));

            // An entry with the same ID is replaced in place, so recording the same shortcut twice
            // leaves one MacroEntry rather than two.
            if (oldMacroNode != null)
            {
                macroTable.ReplaceChild(newMacro, oldMacroNode);
            }
            else
            {
                macroTable.AppendChild(newMacro);
            }

            // A modifier counts only when it is not itself the key pressed. Pressing Ctrl alone
            // reports KeyCode ControlKey with Control set and produces no Modifier element, while
            // Ctrl+Shift+S produces Control and Shift.
            bool hasControl = key.Control && key.KeyCode != Keys.ControlKey;
            bool hasAlt = key.Alt && key.KeyCode != Keys.Menu;
            bool hasShift = key.Shift && key.KeyCode != Keys.ShiftKey;

            if (hasControl || hasAlt || hasShift)
            {
                // Modifiers is added to KeyStroke before Key, and only when at least one modifier
                // applies, so KeyStroke lists the modifiers first and may hold just a Key.
                XmlNode modifiers = currentCfgDoc.CreateNode(XmlNodeType.Element, "Modifiers", null);
                newMacro["KeyStroke"].AppendChild(modifiers);

                if(hasControl)
                {
                    XmlNode ctrlNode = currentCfgDoc.CreateNode(XmlNodeType.Element, "Modifier", null);
                    ctrlNode.InnerText = "Control";
                    modifiers.AppendChild(ctrlNode);
                }

                if(hasAlt)
                {
                    XmlNode altNode = currentCfgDoc.CreateNode(XmlNodeType.Element, "Modifier", null);
                    altNode.InnerText = "Alt";
                    modifiers.AppendChild(altNode);
                }

                if(hasShift)
                {
                    XmlNode shiftNode = currentCfgDoc.CreateNode(XmlNodeType.Element, "Modifier", null);
                    shiftNode.InnerText = "Shift";
                    modifiers.AppendChild(shiftNode);
                }
            }

            XmlNode keyNode = currentCfgDoc.CreateNode(XmlNodeType.Element, "Key", null);
            // The virtual key code is converted to an HID usage ID and written as uppercase
            // hexadecimal with no prefix; a usage of 26 would be stored as "1A".
            keyNode.InnerText = String.Format("{0:X}", HIDUsageTable.VKToHIDUsageID((uint)key.KeyCode));
            newMacro["KeyStroke"].AppendChild(keyNode);

            // The macro category is expanded so the newly added macro node is visible in the tree.
            if (!flyoutForm.customTree.Nodes[macrosCategory].Nodes.ContainsKey(buttonData[currentButton].Text))
            {
                flyoutForm.customTree.Nodes[macrosCategory].Nodes.Add(buttonData[currentButton].Text, buttonData[currentButton].Text, NodeState.Macro, null, "true");
                flyoutForm.customTree.Nodes[macrosCategory].Nodes.Sort();
                flyoutForm.customTree.Nodes[macrosCategory].IsExpanded = true;
            }

            SaveModifiedButtons();

            // The button's previous action loses its app-command button action, then the edited
            // document is saved to whichever target it belongs to.
            UpdateAppCommandButtonActions(oldActionID, null, null);

            if (currentCfgDoc == XMLDocs.userDefDoc)
            {
                XMLDocs.userDefDoc.Save(EmbeddedResources.userDefPath);
            }
            else
            {
                App.MainPanel.SaveUserConfigXML();
            }
        }

        /// <summary>
        /// Accepts either a plain URI string or a bracketed "[prefix:reference]" form. The prefix
        /// is resolved through the namespace declarations in scope, and a parse error or missing
        /// reference is logged and returned as an empty relative Uri.
        /// </summary>
        public static Uri ResolveCurie(XmlNode scope, string safe_curie)
        {
            Uri curie;

            try
            {
                if (safe_curie != null && safe_curie.StartsWith("[") && safe_curie.EndsWith("]"))
                {
                    string curieNS = safe_curie.Substring(1,safe_curie.Length-2);
                    // Splitting on every colon means only a single colon gives the prefix form. A
                    // bracketed string with none becomes a Uri of its own text, and one with two
                    // or more colons is used whole.
                    string[] tokens = curieNS.Split(new char[]{':'});
                    if(tokens.Length == 1)
                    {
                        curie = new Uri(tokens[0], UriKind.RelativeOrAbsolute);
                    }
                    else if(tokens.Length == 2)
                    {
                        // The prefix is looked up in scope. An unknown prefix falls back to
                        // treating the whole inner text as a URI.
                        string ns = scope.GetNamespaceOfPrefix(tokens[0]);
                        if (ns != null)
                        {
                            Uri uri = new Uri(ns, UriKind.RelativeOrAbsolute);
                            if (!uri.IsAbsoluteUri)
                            {
                                Uri parentDoc = new Uri(new Uri(scope.OwnerDocument.BaseURI), ".");
                                uri = new Uri(parentDoc, uri);
                            }
                            curie = new Uri(uri, tokens[1]);
                        }
                        else
                        {
                            curie = new Uri(curieNS, UriKind.RelativeOrAbsolute);
                        }
                    }
                    else
                    {
                        curie = new Uri(curieNS, UriKind.RelativeOrAbsolute);
                    }
                }
                else
                {
                    curie = new Uri(safe_curie, UriKind.RelativeOrAbsolute);
                }
            }
            catch (NullReferenceException)
            {
                // Both caught errors are logged with the scope's base URI and the input text, then
                // the method returns an empty relative Uri so callers receive a value instead of
                // an exception.
                Log.Message("Syntax error in " + scope.BaseURI + ":" + safe_curie, false);
                return new Uri("", UriKind.RelativeOrAbsolute);
            }
            catch (UriFormatException)
            {
                Log.Message("Syntax error in " + scope.BaseURI + ":" + safe_curie, false);
                return new Uri("", UriKind.RelativeOrAbsolute);
            }
            
            return curie;
        }

        /// <summary>
        /// Update button actions if a command name (id) has changed
        /// </summary>
        /// <param name="removedAction">Old command name</param>
        /// <param name="addedAction">New command name</param>
        protected void UpdateAppCommandButtonActions(string removedAction, string addedAction, string addedActionName)
        {
            // Removal runs before addition, and a null or empty argument skips its step. The (old,
            // null, null) calls in this class therefore only remove.
            if (!String.IsNullOrEmpty(removedAction))
                XMLDocs.userDoc.RemoveAppcommandButtonAction(removedAction);
            if (!String.IsNullOrEmpty(addedAction))
                XMLDocs.userDoc.AddAppcommandButtonAction(addedAction, addedActionName);
        }

        /// <summary>
        /// Maps a label string ID to the bitmap drawn as a button's name label. Matching is exact
        /// and case-sensitive, and several aliases share one image: "STR_3", "STR_V3DK_3" and
        /// "STR_V3DX_F3" all return the key 3 bitmap.
        /// </summary>
        protected static Bitmap GetNameLabelBitmap(string label)
        {
            switch (label)
            {
                case "STR_1":
                case "STR_V3DK_1":
                    return Resource.SmartUI_FunctionKey_1;

                case "STR_2":
                case "STR_V3DK_2":
                    return Resource.SmartUI_FunctionKey_2;

                case "STR_3":
                case "STR_V3DK_3":
                    return Resource.SmartUI_FunctionKey_3;

                case "STR_4":
                case "STR_V3DK_4":
                    return Resource.SmartUI_FunctionKey_4;

                case "STR_5":
                case "STR_V3DK_5":
                    return Resource.SmartUI_FunctionKey_5;

                case "STR_6":
                case "STR_V3DK_6":
                    return Resource.SmartUI_FunctionKey_6;

                case "STR_7":
                case "STR_V3DK_7":
                    return Resource.SmartUI_FunctionKey_7;

                case "STR_8":
                case "STR_V3DK_8":
                    return Resource.SmartUI_FunctionKey_8;

                case "STR_9":
                case "STR_V3DK_9":
                    return Resource.SmartUI_FunctionKey_9;

                case "STR_10":
                case "STR_V3DK_10":
                    return Resource.SmartUI_FunctionKey_10;

                case "STR_11":
                case "STR_V3DK_11":
                    return Resource.SmartUI_FunctionKey_11;

                case "STR_12":
                case "STR_V3DK_12":
                    return Resource.SmartUI_FunctionKey_12;

                case "STR_13":
                case "STR_V3DK_13":
                    return Resource.SmartUI_FunctionKey_13;

                case "STR_14":
                case "STR_V3DK_14":
                    return Resource.SmartUI_FunctionKey_14;
     
                case "STR_15":
                case "STR_V3DK_15":
                    return Resource.SmartUI_FunctionKey_15;

                case "STR_16":
                case "STR_V3DK_16":
                    return Resource.SmartUI_FunctionKey_16;

                case "STR_17":
                case "STR_V3DK_17":
                    return Resource.SmartUI_FunctionKey_17;

                case "STR_18":
                case "STR_V3DK_18":
                    return Resource.SmartUI_FunctionKey_18;

                case "STR_19":
                case "STR_V3DK_19":
                    return Resource.SmartUI_FunctionKey_19;

                case "STR_20":
                case "STR_V3DK_20":
                    return Resource.SmartUI_FunctionKey_20;

                case "STR_21":
                case "STR_V3DK_21":
                    return Resource.SmartUI_FunctionKey_21;

                case "STR_22":
                case "STR_V3DK_22":
                    return Resource.SmartUI_FunctionKey_22;

                case "STR_23":
                case "STR_V3DK_23":
                    return Resource.SmartUI_FunctionKey_23;

                case "STR_24":
                case "STR_V3DK_24":
                    return Resource.SmartUI_FunctionKey_24;

                // Labels in F-number form map to the same images as the numeric labels above, so
                // F1 to F24 match keys 1 to 24.
                case "STR_V3DX_F1":
                    return Resource.SmartUI_FunctionKey_1;

                case "STR_V3DX_F2":
                    return Resource.SmartUI_FunctionKey_2;

                case "STR_V3DX_F3":
                    return Resource.SmartUI_FunctionKey_3;

                case "STR_V3DX_F4":
                    return Resource.SmartUI_FunctionKey_4;

                case "STR_V3DX_F5":
                    return Resource.SmartUI_FunctionKey_5;

                case "STR_V3DX_F6":
                    return Resource.SmartUI_FunctionKey_6;

                case "STR_V3DX_F7":
                    return Resource.SmartUI_FunctionKey_7;

                case "STR_V3DX_F8":
                    return Resource.SmartUI_FunctionKey_8;

                case "STR_V3DX_F9":
                    return Resource.SmartUI_FunctionKey_9;

                case "STR_V3DX_F10":
                    return Resource.SmartUI_FunctionKey_10;

                case "STR_V3DX_F11":
                    return Resource.SmartUI_FunctionKey_11;

                case "STR_V3DX_F12":
                    return Resource.SmartUI_FunctionKey_12;

                case "STR_V3DX_F13":
                    return Resource.SmartUI_FunctionKey_13;

                case "STR_V3DX_F14":
                    return Resource.SmartUI_FunctionKey_14;

                case "STR_V3DX_F15":
                    return Resource.SmartUI_FunctionKey_15;

                case "STR_V3DX_F16":
                    return Resource.SmartUI_FunctionKey_16;

                case "STR_V3DX_F17":
                    return Resource.SmartUI_FunctionKey_17;

                case "STR_V3DX_F18":
                    return Resource.SmartUI_FunctionKey_18;

                case "STR_V3DX_F19":
                    return Resource.SmartUI_FunctionKey_19;

                case "STR_V3DX_F20":
                    return Resource.SmartUI_FunctionKey_20;

                case "STR_V3DX_F21":
                    return Resource.SmartUI_FunctionKey_21;

                case "STR_V3DX_F22":
                    return Resource.SmartUI_FunctionKey_22;

                case "STR_V3DX_F23":
                    return Resource.SmartUI_FunctionKey_23;

                case "STR_V3DX_F24":
                    return Resource.SmartUI_FunctionKey_24;

                // The named keys below mostly accept two spellings for one image; some labels have
                // only one spelling.
                case "STR_Menu":
                case "STR_V3DK_MENU":
                    return Resource.SmartUI_obviRoKey_MENU;

                case "STR_Fit":
                case "STR_V3DK_FIT":
                    return Resource.SmartUI_obviRoKey_FIT;

                case "STR_Plus":
                case "STR_V3DK_PLUS":
                    return Resource.SmartUI_obviRoKey__1;

                case "STR_Minus":
                case "STR_V3DK_MINUS":
                    return Resource.SmartUI_obviRoKey__;

                case "STR_Dom":
                case "STR_V3DK_DOMINANT":
                    return Resource.SmartUI_obviRoKey_DOM;

                case "STR_Rot":
                case "STR_V3DK_ROTATE":
                    return Resource.SmartUI_obviRoKey_ROT;

                case "STR_PanZoom":
                case "STR_V3DK_PANZOOM":
                    return Resource.SmartUI_obviRoKey_PANZOOM;

                case "STR_Panel":
                    return Resource.SmartUI_obviRoKey_CONFIG;

                case "STR_Left":
                case "STR_V3DK_LEFT":
                    return Resource.SmartUI_2_BtnDevice_Key_Left;

                case "STR_Right":
                case "STR_V3DK_RIGHT":
                    return Resource.SmartUI_2_BtnDevice_Key_Right;

                case "STR_2D":
                    return Resource.SmartUI_obviRoKey_2D;

                case "STR_3DLock":
                    return Resource.SmartUI_obviRoKey_ROT;

                case "STR_Config":
                case "STR_V3DK_USER":
                    return Resource.SmartUI_obviRoKey_PANEL;

                case "STR_T":
                case "STR_V3DK_TOP":
                    return Resource.SmartUI_OtherKey_T;

                case "STR_L":
                    return Resource.SmartUI_OtherKey_L;

                case "STR_R":
                    return Resource.SmartUI_OtherKey_R;

                case "STR_F":
                case "STR_V3DK_FRONT":
                    return Resource.SmartUI_OtherKey_F;

                case "STR_B":
                case "STR_V3DK_BOTTOM":
                    return Resource.SmartUI_OtherKey_B;

                case "STR_Bk":
                case "STR_V3DK_BACK":
                    return Resource.SmartUI_OtherKey_BK;

                case "STR_RollPlus":
                case "STR_V3DK_ROLL_CW":
                    return Resource.SmartUI_OtherKey_ROL_1;

                case "STR_RollMinus":
                case "STR_V3DK_ROLL_CCW":
                    return Resource.SmartUI_OtherKey_ROL_;

                case "STR_ISO1":
                case "STR_V3DK_ISO1":
                    return Resource.SmartUI_OtherKey_ISO1;

                case "STR_ISO2":
                case "STR_V3DK_ISO2":
                    return Resource.SmartUI_OtherKey_ISO2;

                case "STR_Esc":
                case "STR_V3DK_ESC":
                    return Resource.SmartUI_OtherKey_ESC;

                case "STR_Enter":
                case "STR_V3DK_ENTER":
                    return Resource.SmartUI_OtherKey_ENTER;

                case "STR_Alt":
                case "STR_V3DK_ALT":
                    return Resource.SmartUI_OtherKey_ALT;

                case "STR_Shift":
                case "STR_V3DK_SHIFT":
                    return Resource.SmartUI_OtherKey_SHIFT;

                case "STR_Ctrl":
                case "STR_V3DK_CTRL":
                    return Resource.SmartUI_OtherKey_CTRL;

                case "STR_Tab":
                case "STR_V3DK_TAB":
                    return Resource.SmartUI_OtherKey_TAB;

                case "STR_Delete":
                case "STR_V3DK_DELETE":
                    return Resource.SmartUI_OtherKey_DELETE;

                case "STR_Space":
                case "STR_V3DK_SPACE":
                    return Resource.SmartUI_OtherKey_SPACE;

                case "STR_View_1":
                case "STR_V3DK_VIEW_1":
                    return Resource.SmartUI_OtherKey_VIEW_1;

                case "STR_View_2":
                case "STR_V3DK_VIEW_2":
                    return Resource.SmartUI_OtherKey_VIEW_2;

                case "STR_View_3":
                case "STR_V3DK_VIEW_3":
                    return Resource.SmartUI_OtherKey_VIEW_3;

                case "STR_Save_View_1":
                case "STR_V3DK_SAVE_VIEW_1":
                    return Resource.SmartUI_OtherKey_SAVE_VIEW_1;

                case "STR_Save_View_2":
                case "STR_V3DK_SAVE_VIEW_2":
                    return Resource.SmartUI_OtherKey_SAVE_VIEW_2;

                case "STR_Save_View_3":
                case "STR_V3DK_SAVE_VIEW_3":
                    return Resource.SmartUI_OtherKey_SAVE_VIEW_3;

                // These labels have a single spelling each and no alternative form.
                case "STR_V2DK_MIDDLE":
                    return Resource.SmartUI_V2DKey_Middle;

                case "STR_V2DK_WHEEL":
                    return Resource.SmartUI_V2DKey_Wheel;

                case "STR_V2DK_RADIALMENU":
                    return Resource.SmartUI_V2DKey_RadialMenu;

                case "STR_V2DK_FORWARD":
                    return Resource.SmartUI_V2DKey_Forward;

                case "STR_V2DK_BACKWARD":
                    return Resource.SmartUI_V2DKey_Backward;

                // The numbered menu labels exist only in one form, each with its own image.
                case "STR_V3DK_MENU_1":
                    return Resource.SmartUI_OtherKey_MENU1;

                case "STR_V3DK_MENU_2":
                    return Resource.SmartUI_OtherKey_MENU2;

                case "STR_V3DK_MENU_3":
                    return Resource.SmartUI_OtherKey_MENU3;

                case "STR_V3DK_MENU_4":
                    return Resource.SmartUI_OtherKey_MENU4;

                case "STR_V3DK_MENU_5":
                    return Resource.SmartUI_OtherKey_MENU5;

                case "STR_V3DK_MENU_6":
                    return Resource.SmartUI_OtherKey_MENU6;
                
                case "STR_V3DK_MENU_7":
                    return Resource.SmartUI_OtherKey_MENU7;

                case "STR_V3DK_MENU_8":
                    return Resource.SmartUI_OtherKey_MENU8;

                case "STR_V3DK_SPIN_CW":
                    return Resource.SmartUI_OtherKey_SpinCW;

                case "STR_V3DK_SPIN_CCW":
                    return Resource.SmartUI_OtherKey_SpinCCW;

                case "STR_V3DK_TILT_CW":
                    return Resource.SmartUI_OtherKey_TiltCW;

                case "STR_V3DK_TILT_CCW":
                    return Resource.SmartUI_OtherKey_TiltCCW;

                case "STR_V3DK_VIRTUALLCD":
                    return Resource.SmartUI_OtherKey_VirtualLCD;

                // Any unmatched label, null included, is logged and returns null, so callers must
                // cope with a missing bitmap.
                default:
                    Log.Message(String.Format("Did not find an image for label {0}", label), false);
                    return null;
            }
        }
    }
}
