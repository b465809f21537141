/*
 * Edits one radial menu stored in XMLDocs.userDoc. The constructor either creates a new menu, with
 * its Menu, Button and ButtonAction nodes and a flyout tree entry, or loads an existing one. Name
 * edits, the four/eight section choice and Restore Defaults write straight into the user document
 * and save it. LoadConfig turns each slot's output ActionID into text, image and description by
 * searching the user, app and base documents in turn. Eight slots are always built, and the style
 * only decides how many are shown and loaded. The flyout's menus category stays hidden from
 * construction until OK_Click.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Collections.Generic;

namespace _telraNo
{
    public partial class RadialMenuEditor : BaseEditor
    {
        /// <summary>
        /// Member names are written as the menu's Style text and parsed back with Enum.Parse.
        /// Renamed members would make stored texts fail the Enum.IsDefined check.
        /// </summary>
        private enum Style { FourButton, EightButton}

        /// <summary>
        /// Sets localized texts, sizes the bottom buttons to their text, builds the eight slots and
        /// sets the height for the current style.
        /// </summary>
        public RadialMenuEditor()
        {
            InitializeComponent();

            WindowName  .Text =         EmbeddedResources.GetString("RadialMenuEditor");
            RMNameLabel .Text =         EmbeddedResources.GetString("RadialMenuName");
            RMName      .Text =         EmbeddedResources.GetString("EnterRadialMenu");
            RMLayoutLabel.Text =        EmbeddedResources.GetString("RadialMenuLayout");
            Sect4Label  .Text =         EmbeddedResources.GetString("RadialMenuFourSections");
            Sect8Label  .Text =         EmbeddedResources.GetString("RadialMenuEightSections");
            RMConfLabel .Text =         EmbeddedResources.GetString("RadialMenuConfigurations");
            Defaults    .Text =         EmbeddedResources.GetString("RestoreDefaults");
            OK          .Text =         EmbeddedResources.GetString("CloseStr");

            // OK gets 60 px padding around its text and is kept 32 px from the right edge. For
            // example, a 40 px text gives width 100 and, on a 682 px wide form, X = 682 - 100 - 32
            // = 550.
            OK.Width = OK.MeasureText().Width + 60;
            OK.Location = new Point(this.Width - OK.Width - 32, OK.Location.Y);

            Defaults.Width = Defaults.MeasureText().Width + 60;
            // Defaults sits 10 px left of OK on the same row.
            Defaults.Location = new Point(OK.Location.X - Defaults.Width - 10, OK.Location.Y);

            // The style is still FourButton here, so 4 slots are visible and CheckSize sets a
            // height of 362.
            ConstructMenuButtons();
            CheckSize();
        }

        /// <summary>
        /// Chains to this() first, so buttonData exists before the XML code below uses
        /// buttonData.Length. A null menuID means a new menu is created; otherwise the menu with
        /// that ID is loaded.
        /// </summary>
        public RadialMenuEditor(FlyoutForm flyoutForm, XmlDocument currentCfgDoc, string menuID = null) : this()
        {
            CurrentCfgDoc = currentCfgDoc;
            this.menuID = menuID;
            this.flyoutForm = flyoutForm;

            // The flyout is owned by the editor, and its command selections and deactivation are
            // routed here. Dispose undoes all three.
            flyoutForm.customTree.CommandSelected += flyOutTree_NodeMouseClick;
            flyoutForm.Deactivate += FlyoutForm_Deactivate;
            flyoutForm.Owner = this;

            // New-menu path. A fresh GUID-based ID is used, and every node the menu needs is
            // created before anything is saved.
            if (this.menuID == null) //brought flyout by clicking on "+"
            {
                // Tag false marks RMName as showing placeholder text, not a user-entered name.
                RMName.Tag = false;
                this.menuID = GetNewRMID();

                //Create "Menu"
                //Add new menu in Manifest.
                XmlNode menusNode = XMLDocs.userDoc.DocumentElement.SelectSingleNode("//Menus");
                if (menusNode == null) // Embedd only for widen compatability. In fact - node exist.
                {
                    const string menuNodeXML = @"<Menus><Executable>obviRoPieMenus.exe</Executable></Menus>";
                    menusNode = XMLDocs.userDoc.ReadNode(XmlReader.Create(new StringReader(menuNodeXML)));
                    XMLDocs.userDoc.DocumentElement.AppendChild(menusNode);
                }
                string menuFormat = "<Menu Type=\"Radial\"><Name></Name><ID>{0}</ID><GesturesEnabled>true</GesturesEnabled><Style>{1}</Style></Menu>";
                // Name starts empty and style is FourButton at this point, so new menus start with
                // four sections and get a name only when MacroName_Leave runs.
                string menuXML = string.Format(menuFormat, this.menuID, style);
                XmlNode menuNode = XMLDocs.userDoc.ReadNode(XmlReader.Create(new StringReader(menuXML)));
                menusNode.AppendChild(menuNode);

                //Add Buttons
                const string buttonFormat = "<Button><Input><ActionID>{0}</ActionID></Input><Output><ActionID></ActionID></Output></Button>";
                
                // buttonData.Length is 8, so Button nodes MenuButton_1 through MenuButton_8 are
                // always created with empty outputs. Switching to eight sections later therefore
                // needs no new nodes.
                for (int i = 0; i < buttonData.Length; i++)
                {
                    string buttonXML = string.Format(buttonFormat, "MenuButton_" + (i + 1));
                    XmlNode buttonNode = XMLDocs.userDoc.ReadNode(XmlReader.Create(new StringReader(buttonXML)));
                    menuNode.AppendChild(buttonNode);
                }

                //Create "Radial menu" in ButtonAction node
                XmlNode buttonActionsNode = XMLDocs.userDoc.DocumentElement.SelectSingleNode("//ButtonActions");
                if (buttonActionsNode == null) // Embedd only for widen compatability. In fact - node exist.
                {
                    const string buttonXML = @"<ButtonActions></ButtonActions>";
                    buttonActionsNode = XMLDocs.userDoc.ReadNode(XmlReader.Create(new StringReader(buttonXML)));
                    XMLDocs.userDoc.DocumentElement.AppendChild(buttonActionsNode);
                }
                string buttonFormat2 = "<ButtonAction Type=\"Menu\"><ID>{0}{1}</ID><Name></Name><MenuID>{1}</MenuID></ButtonAction>";
                // The ID is radialMenuPrefix followed by menuID. The same string keys the flyout
                // tree node, which MacroName_Leave looks up to rename it.
                string buttonXML2 = string.Format(buttonFormat2, radialMenuPrefix, this.menuID);
                XmlNode buttonNode2 = XMLDocs.userDoc.ReadNode(XmlReader.Create(new StringReader(buttonXML2)));
                buttonActionsNode.AppendChild(buttonNode2);

                //Finally, add new node to the Flyout.
                flyoutForm.customTree.Nodes[menusCategory].Nodes.Add(
                    radialMenuPrefix + this.menuID, 
                    this.menuID,
                    NodeState.RadialMenu,
                    null,
                    "true");
                // Sorted so the new entry takes its place among the existing menus.
                flyoutForm.customTree.Nodes[menusCategory].Nodes.Sort();
            }
            else
            {
                // The name is read from the ButtonAction node. MacroName_Leave keeps it and the
                // Menu node's Name in step.
                XmlNode menuNameNode = XMLDocs.userDoc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.xpathCustomFormatter, "//ButtonActions/ButtonAction[MenuID={0:V}]/Name", menuID));
                menuName = menuNameNode.InnerText;

                // Check for GesturesEnabled
                XmlNode gesturesNode = XMLDocs.userDoc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.xpathCustomFormatter, "//Menus/Menu[ID={0:V}]/GesturesEnabled", menuID));
                // Menus stored without GesturesEnabled get it added as true.
                if (gesturesNode == null)
                {
                    const string radialMenuXML = @"<GesturesEnabled>true</GesturesEnabled>";
                    gesturesNode = XMLDocs.userDoc.ReadNode(XmlReader.Create(new StringReader(radialMenuXML)));
                    XmlNode menu = XMLDocs.userDoc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.xpathCustomFormatter, "//Menus/Menu[ID={0:V}]", menuID));
                    menu.AppendChild(gesturesNode);
                }

                // Check for Style
                XmlNode styleNode = XMLDocs.userDoc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.xpathCustomFormatter, "//Menus/Menu[ID={0:V}]/Style", menuID));
                // A missing Style node is added with the current style. A known value only changes
                // anything when it is EightButton: checking Sect8 raises StyleCheckedChanged,
                // which updates style, menuButtonsCount, visibility and height before LoadConfig
                // runs. An unknown text is left alone.
                if (styleNode == null)
                {
                    // A missing style node is added with the default (4 Section) style
                    string radialMenuXML = string.Format("<Style>{0}</Style>", style);
                    styleNode = XMLDocs.userDoc.ReadNode(XmlReader.Create(new StringReader(radialMenuXML)));
                    XmlNode menu = XMLDocs.userDoc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.xpathCustomFormatter, "//Menus/Menu[ID={0:V}]", menuID));
                    menu.AppendChild(styleNode);
                }
                else if (Enum.IsDefined(typeof(Style), styleNode.InnerText))
                {
                    // set the radio button checked state
                    this.Sect8RadioButton.Checked = ((Style)Enum.Parse(typeof(Style), styleNode.InnerText)) == Style.EightButton;
                    
                }

                // A stored name is shown as real text. An empty one leaves the box treated as a
                // placeholder.
                if (!string.IsNullOrEmpty(menuName))
                {
                    RMName.Tag = true;
                    RMName.Text = menuName;
                }
                else
                {
                    RMName.Tag = false;
                }

                // Runs after the style is applied, so menuButtonsCount already covers eight slots
                // for eight-section menus.
                LoadConfig();
            }
            // Hidden while the editor is open; OK_Click shows the category again.
            flyoutForm.customTree.Nodes[menusCategory].Hidden = true;

            // Persists any nodes created or completed above.
            App.MainPanel.SaveUserConfigXML();
        }

        protected override void BaseEditor_MouseDown(object sender, MouseEventArgs e)
        {
            // Clicking the form background takes focus from the name box, which raises its Leave
            // handler and commits the name.
            if(RMName.Focused) this.ActiveControl = null;

            base.BaseEditor_MouseDown(sender, e);
        }
        protected override void MinimizeBtn_Click(object sender, EventArgs e)
        {
            base.MinimizeBtn_Click(sender, e);
        }

        /// <summary>
        /// Both radio buttons use this handler. When the choice switches, the unchecked one also
        /// fires and skips the body, but the save below runs for both events.
        /// </summary>
        private void StyleCheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked)
            {
                // Derived from Sect4's state, so it does not matter which radio raised the event.
                style = Sect4RadioButton.Checked ? Style.FourButton : Style.EightButton;
                RMImage.Image = style == Style.FourButton ? Resource.SmartUI_RadialMenu_4_0 : Resource.SmartUI_RadialMenu_8_0;

                // replace the style node
                XmlNode styleNode = XMLDocs.userDoc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.xpathCustomFormatter, "//Menus/Menu[ID={0:V}]/Style", menuID));
                // The Style node is created if absent; otherwise its text is replaced with the
                // enum name.
                if (styleNode == null)
                {
                    // A missing style node is added with the selected style
                    string radialMenuXML = string.Format("<Style>{0}</Style>", style);
                    styleNode = XMLDocs.userDoc.ReadNode(XmlReader.Create(new StringReader(radialMenuXML)));
                    XmlNode menu = XMLDocs.userDoc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.xpathCustomFormatter, "//Menus/Menu[ID={0:V}]", menuID));
                    menu.AppendChild(styleNode);
                }
                else
                    styleNode.InnerText = style.ToString();
                // update wheel buttons
                menuButtonsCount = style == Style.FourButton ? 4 : 8;
                // Slots 5 to 8 are hidden in four-section style. Their XML Button nodes and
                // assignments are kept, so switching back shows them again.
                for (int i = 0; i < buttonData.Length; i++)
                {
                    buttonData[i].NameLabel.Visible = (i < menuButtonsCount);
                    buttonData[i].CommandButton.Visible = (i < menuButtonsCount);
                }

                // Resizes to 362 or 504 px and keeps the form on screen.
                CheckSize();
            }
            App.MainPanel.SaveUserConfigXML();
        }
        /// <summary>
        /// Clicking a section label selects its radio button, which triggers StyleCheckedChanged.
        /// </summary>
        private void Sect4Label_Click(object sender, EventArgs e)
        {
            Sect4RadioButton.Checked = true;
        }
        private void Sect8Label_Click(object sender, EventArgs e)
        {
            Sect8RadioButton.Checked = true;
        }

        /// <summary>
        /// Shared by the OK button, the close button and the Alt+F4 path. It shows the menus
        /// category again and stops taking command selections from the flyout.
        /// </summary>
        private void OK_Click(object sender, EventArgs e)
        {
            flyoutForm.customTree.Nodes[menusCategory].Hidden = false;
            flyoutForm.customTree.CommandSelected -= flyOutTree_NodeMouseClick;
            
            // A name still being edited, or a placeholder never replaced, is committed through
            // MacroName_Leave before closing. A placeholder therefore receives a generated name.
            if(RMName.Focused || !(bool)RMName.Tag)
            {
                MacroName_Leave(RMName, null);
            }

            Close();
        }

        /// <summary>
        /// Clears every slot's output, all 8 regardless of style. It then calls
        /// UpdateAppCommandButtonActions with nulls once per distinct action ID that was assigned,
        /// saves, and reloads the display.
        /// </summary>
        private void Defaults_Click(object sender, EventArgs e)
        {
            //Find Key for Clearing
            List<string> actionIDForClearing = new List<string>();
            for (int j = 0; j < buttonData.Length; j++)
            {
                XmlNode currentOutput = XMLDocs.userDoc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.xpathCustomFormatter, "//Menus/Menu[ID={0:V}]/Button[Input/ActionID={1:V}]/Output/ActionID", menuID, buttonData[j].buttonID));
                // De-duplicates IDs. If two slots both hold action X, X is cleared once.
                if (!string.IsNullOrEmpty(currentOutput.InnerText) && !actionIDForClearing.Contains(currentOutput.InnerText))
                {
                    actionIDForClearing.Add(currentOutput.InnerText);
                }
                currentOutput.InnerText = "";
            }
            foreach(string actionID in actionIDForClearing)
            {
                UpdateAppCommandButtonActions(actionID, null, null);
            }
            App.MainPanel.SaveUserConfigXML();

            // Re-reads the now empty outputs into buttonData, so the buttons show no commands.
            LoadConfig(); //refresh button data from XML
        }

        private void CommandButton_MouseLeave(object sender, EventArgs e)
        {
            // Restores the unhighlighted wheel picture for the current style.
            RMImage.Image = style == Style.FourButton ? Resource.SmartUI_RadialMenu_4_0 : Resource.SmartUI_RadialMenu_8_0;
        }
        private void CommandButton_MouseEnter(object sender, EventArgs e)
        {
            // Tag holds the slot index set in ConstructMenuButtons and picks the picture with that
            // sector highlighted. Cases 4 to 7 only happen in eight-section style, because those
            // buttons are hidden otherwise.
            switch ((int)(sender as Control).Tag)
            {
                case 0:
                    RMImage.Image = style == Style.FourButton ? Resource.SmartUI_RadialMenu_4_1 : Resource.SmartUI_RadialMenu_8_1;
                    break;
                case 1:
                    RMImage.Image = style == Style.FourButton ? Resource.SmartUI_RadialMenu_4_2 : Resource.SmartUI_RadialMenu_8_2;
                    break;
                case 2:
                    RMImage.Image = style == Style.FourButton ? Resource.SmartUI_RadialMenu_4_3 : Resource.SmartUI_RadialMenu_8_3;
                    break;
                case 3:
                    RMImage.Image = style == Style.FourButton ? Resource.SmartUI_RadialMenu_4_4 : Resource.SmartUI_RadialMenu_8_4;
                    break;
                case 4:
                    RMImage.Image = Resource.SmartUI_RadialMenu_8_5;
                    break;
                case 5:
                    RMImage.Image = Resource.SmartUI_RadialMenu_8_6;
                    break;
                case 6:
                    RMImage.Image = Resource.SmartUI_RadialMenu_8_7;
                    break;
                case 7:
                    RMImage.Image = Resource.SmartUI_RadialMenu_8_8;
                    break;
            }
        }
        private void MacroName_Enter(object sender, EventArgs e)
        {
            // On first focus the placeholder is cleared, and Tag becomes true so later text counts
            // as the user's.
            if (!(bool)RMName.Tag)
            {
                RMName.Clear();
                RMName.Tag = true;
            }
        }
        private void MacroName_Leave(object sender, EventArgs e)
        {
            // Blank or placeholder text is replaced by a generated name such as MenuRM8. The name
            // is then written to both the Menu and ButtonAction nodes, the tree entry is renamed
            // and sorted, and the change is saved.
            menuName = ((bool)RMName.Tag && !String.IsNullOrWhiteSpace(RMName.Text)) ? RMName.Text : GetFreeRMName();

            //Save name in manifest
            XmlNode RadialMenu = XMLDocs.userDoc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.xpathCustomFormatter, "//Menus/Menu[ID={0:V}]", menuID));
            RadialMenu["Name"].InnerText = menuName;
            XmlNode RadialButton = XMLDocs.userDoc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.xpathCustomFormatter, "//ButtonActions/ButtonAction[MenuID={0:V}]", menuID));
            RadialButton["Name"].InnerText = menuName;

            //refresh FlyoutTree
            flyoutForm.customTree.Nodes[menusCategory].Nodes[radialMenuPrefix + menuID].Text = menuName;
            flyoutForm.customTree.Nodes[menusCategory].Nodes.Sort();
            App.MainPanel.SaveUserConfigXML();

            // Lets other open editors refresh so they show the new menu name.
            ReloadOpenedEditors();
        }

        private void RadialMenuEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The flag is cleared before calling OK_Click. Its Close call runs this handler again,
            // and it must then skip this branch.
            if (altF4KeyPressed)
            {
                altF4KeyPressed = false;
                OK_Click(this, EventArgs.Empty);
            }
        }

        private void RadialMenuEditor_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set, so the form sees Alt+F4 before any child control.
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                altF4KeyPressed = true;
            }
        }

    /// <summary>
    /// For each visible slot, the output ActionID is looked up in this order: user AppCommand
    /// actions, user Menu actions, the app document, then the base document. Image and description
    /// are reset first, so a slot keeps nothing from a previous load.
    /// </summary>
    public override void LoadConfig()
        {
            for (int i = 0; i < menuButtonsCount; i++)
            {
                XmlNode currentOutput = XMLDocs.userDoc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.xpathCustomFormatter, "//Menus/Menu[ID={0:V}]/Button[Input/ActionID={1:V}]/Output/ActionID", menuID, buttonData[i].buttonID));
                buttonData[i].actionID = currentOutput.InnerText;
                buttonData[i].Image = null;
                buttonData[i].DescriptionText = null;

                XmlNode actionNode = XMLDocs.userDoc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.xpathCustomFormatter, "//ButtonActions/ButtonAction[@Type='AppCommand'][ID={0:V}]/Name", currentOutput.InnerText));
                if (actionNode == null)
                {
                    actionNode = XMLDocs.userDoc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.xpathCustomFormatter, "//ButtonActions/ButtonAction[@Type='Menu'][ID={0:V}]/Name", currentOutput.InnerText));
                    // A Menu action with an empty name shows its MenuID and the four-section
                    // picture and skips the rest. A named Menu action falls through to the general
                    // display branch below.
                    if (actionNode != null && string.IsNullOrEmpty(actionNode.InnerText))
                    {
                        buttonData[i].Text = actionNode.ParentNode["MenuID"].InnerText;
                        buttonData[i].Image = Resource.SmartUI_RadialMenu_4_0;
                        continue;
                    }
                }
                if (actionNode == null)
                {
                    actionNode = XMLDocs.appDoc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.xpathCustomFormatter, "//ButtonActions/ButtonAction[ID={0:V}]/Name", currentOutput.InnerText));
                }
                if (actionNode == null)
                {
                    actionNode = XMLDocs.baseDoc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.xpathCustomFormatter, "//ButtonActions/ButtonAction[ID={0:V}]/Name", currentOutput.InnerText));
                }
                // The ID is found in no document. The raw ID is shown, with the macro image only
                // when it is non-empty, so an unassigned slot stays blank.
                if (actionNode == null)
                {
                    string text = currentOutput.InnerText;
                    buttonData[i].Text = text;
                    if (text?.Length > 0)
                        buttonData[i].Image = Resource.UserDefinedMacros;
                }
                else
                {
                    // The display text uses the embedded resource string when the stored name is a
                    // resource key, and otherwise the stored name as written.
                    XmlNode displayNode = EmbeddedResources.FindStringNode(actionNode.InnerText);
                    buttonData[i].Text = (displayNode != null) ? displayNode.InnerText : actionNode.InnerText;

                    XmlNode imgNode = actionNode.ParentNode.SelectSingleNode($"./Image/Source");
                    if (imgNode != null)
                    {
                        try
                        {
                            // Only file URIs are loaded. Any other URI leaves the image null, and
                            // a load failure also sets it to null.
                            Uri fileUri = BaseEditor.ResolveCurie(imgNode, imgNode.InnerText);

                            if (fileUri.IsFile)
                            {
                                string path = Uri.UnescapeDataString(fileUri.AbsolutePath);
                                buttonData[i].Image = Image.FromFile(path);
                            }
                        }
                        catch (Exception)
                        {
                            // Convert failure
                            buttonData[i].Image = null;
                        }
                    }
                    else
                    {
                        // Look for AppCommand
                        try
                        {
                            XmlNode buttonActionNode = actionNode.ParentNode;
                            // A missing Type attribute or AppCmdID child throws, and the catch
                            // below leaves the slot without an image.
                            string buttonActionType = buttonActionNode.Attributes["Type"].Value;
                            if (buttonActionType == "AppCommand")
                            {
                                if (XMLDocs.appImagesExt.DocumentElement != null)
                                {
                                    SiImage siImage = new SiImage(XMLDocs.appImagesExt.DocumentElement,
                                        string.Format(XMLDocs.xpathCustomFormatter, "AppImages/AppImage[AppCmdID={0:V}]/Image", buttonActionNode["AppCmdID"].InnerText));
                                    buttonData[i].Image = siImage.Image;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Convert failure
                            buttonData[i].Image = null;
                        }
                    }

                    // The description is resolved the same way as the display text: resource
                    // string first, then the raw text.
                    XmlNode descNode = actionNode.ParentNode.SelectSingleNode($"./Description");
                    if (descNode != null)
                    {
                        displayNode = EmbeddedResources.FindStringNode(descNode.InnerText);
                        buttonData[i].DescriptionText = (displayNode != null) ? displayNode.InnerText : descNode.InnerText;
                    }
                }
            }
        }

        /// <summary>
        /// Writes back only slots flagged as modified, across all 8, and clears each flag so the
        /// next save skips it.
        /// </summary>
        protected override void SaveModifiedButtons()
        {
            for (int i = 0; i < buttonData.Length; i++)
            {
                if (buttonData[i].modified)
                {
                    XmlNode currentOutput = XMLDocs.userDoc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.xpathCustomFormatter, "//Menus/Menu[ID={0:V}]/Button[Input/ActionID={1:V}]/Output/ActionID", menuID, buttonData[i].buttonID));
                    currentOutput.InnerText = buttonData[i].actionID;
                    buttonData[i].modified = false;
                }
            }
        }

        /// <summary>
        /// Builds all 8 slots once. Each has a number picture and a command button, with its
        /// buttonID matching the MenuButton_n input IDs in the XML.
        /// </summary>
        private void ConstructMenuButtons()
        {
            buttonData = new UIButtonData[8];
            menuButtonsCount = style == Style.FourButton ? 4 : 8;

            for (int i = 0; i < buttonData.Length; i++)
            {
                buttonData[i].modified = false;
                buttonData[i].buttonID = string.Format("MenuButton_{0}", (i + 1));
                // Rows are 34 px apart from y = 146. Slot 8 (i = 7) lands at y = 384, which fits
                // only in the 504 px eight-section height.
                buttonData[i].NameLabel = new PictureBox()
                {
                    Location = new Point(406, 146 + i * 34),
                    Size = new Size(40, 28),
                    Image = GetNameLabelBitmap(string.Format("STR_{0}", (i + 1))),
                    SizeMode = PictureBoxSizeMode.CenterImage,
                    Visible = i < menuButtonsCount
                };
                buttonData[i].NameLabel.MouseDown += new MouseEventHandler(BaseEditor_MouseDown);

                // The Tag index is what CommandButton_MouseEnter switches on to pick the
                // highlighted sector.
                buttonData[i].CommandButton = new NoSelectButton()
                {
                    Tag = i, //used to identify button
                    BackColor = Color.White,
                    FlatStyle = FlatStyle.Flat,
                    FlatAppearance =
                    {
                        BorderColor = Color.FromArgb(0xd9, 0xd9, 0xd9),
                        MouseOverBackColor = Color.White,
                        MouseDownBackColor = Color.White
                    },
                    Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel, (byte)0),
                    Location = new Point(456, 146 + i * 34),
                    Size = new Size(195, 28),
                    TabStop = false,
                    TextAlign = ContentAlignment.MiddleLeft,
                    UseVisualStyleBackColor = true,
                    SplitImage = true,
                    Visible = i < menuButtonsCount
                };
                buttonData[i].CommandButton.Click += new EventHandler(FunctionButton_Click);
                buttonData[i].CommandButton.MouseEnter += new EventHandler(CommandButton_MouseEnter);
                buttonData[i].CommandButton.MouseLeave += new EventHandler(CommandButton_MouseLeave);

                Controls.Add(buttonData[i].NameLabel);
                Controls.Add(buttonData[i].CommandButton);
            }
        }

        private void CheckSize()
        {
            // 362 px fits four rows and 504 px fits eight.
            this.Height = style == Style.FourButton ? 362 : 504;

            // Re-clamps the position after the height change so a taller form is not pushed off
            // screen.
            Location = MainPanel.CheckScreenEdges(Location, Size, this);
            this.Update();
            this.Invalidate();
        }

        private string GetNewRMID()
        {
            // A GUID keeps new menu IDs distinct without scanning existing ones.
            return string.Format("MenuRM_{0}", Guid.NewGuid());
        }

        /// <summary>
        /// Finds the highest n in names of the form MenuRMn across the user, app and global
        /// documents and returns n + 1. For example, existing MenuRM3 and RadialMenu_MenuRM7 give
        /// MenuRM8, and no matches give MenuRM1.
        /// </summary>
        private string GetFreeRMName()
        {
            int maxRMNumber = 0;

            //Search user document RM names
            GetFreeRMIDFromXML(XMLDocs.userDoc.DocumentElement.SelectNodes("//Menus/Menu/Name"), "MenuRM", ref maxRMNumber);

            //Search app document RM names
            GetFreeRMIDFromXML(XMLDocs.appDoc.DocumentElement.SelectNodes("//ButtonActions/ButtonAction[@Type='Menu']/Name"), "MenuRM", ref maxRMNumber);

            //Search globaluser document RM names
            GetFreeRMIDFromXML(XMLDocs.globalUserDoc.DocumentElement.SelectNodes("//ButtonActions/ButtonAction[@Type='Menu']/Name"), "MenuRM", ref maxRMNumber);

            //Search global document RM names
            GetFreeRMIDFromXML(XMLDocs.globalDefDoc.DocumentElement.SelectNodes("//ButtonActions/ButtonAction[@Type='Menu']/Name"), "MenuRM", ref maxRMNumber);

            //Search RM in global config
            GetFreeRMIDFromXML(XMLDocs.globalDefDoc.DocumentElement.SelectNodes("//UI/ButtonFlyouts/Category[ID='UI_RadialMenus']/ButtonAction/Name"), "RadialMenu_MenuRM", ref maxRMNumber);

            //Search RM in globaluser config
            GetFreeRMIDFromXML(XMLDocs.globalUserDoc.DocumentElement.SelectNodes("//UI/ButtonFlyouts/Category[ID='UI_RadialMenus']/ButtonAction/Name"), "RadialMenu_MenuRM", ref maxRMNumber);

            return string.Format("{0}{1}", "MenuRM", maxRMNumber + 1);
        }

        /// <summary>
        /// Raises maxNumber to the largest integer suffix after prefix. Names whose remainder does
        /// not parse as an integer, such as MenuRM_abc, are skipped.
        /// </summary>
        private void GetFreeRMIDFromXML(XmlNodeList radialMenuNames, string prefix, ref int maxNumber)
        {
            foreach (XmlNode RMName in radialMenuNames)
            {
                int curNumber;
                if (RMName.InnerText.StartsWith(prefix) && int.TryParse(RMName.InnerText.Substring(prefix.Length), out curNumber) && curNumber > maxNumber)
                {
                    maxNumber = curNumber;
                }
            }
        }

        /// <summary>
        /// Creates and lays out the fixed controls. The name box starts with placeholder text, and
        /// both radios share StyleCheckedChanged. KeyPreview lets the form see Alt+F4, and
        /// borderless dragging comes from the MouseDown handlers on the background controls.
        /// </summary>
        private void InitializeComponent()
        {
            CloseButton = new NoSelectButton();
            MinimizeBtn = new NoSelectButton();
            WindowName = new NoPaddingLabel();
            AppName = new NoPaddingLabel();
            RMImage = new PictureBox();
            RMConfLabel = new NoPaddingLabel();
            RMNameLabel = new NoPaddingLabel();
            RMLayoutLabel = new NoPaddingLabel();
            Sect4Label = new Label();
            RMName = new TextBox();
            Sect4RadioButton = new FlatRadioButton();
            Sect8RadioButton = new FlatRadioButton();
            Sect8Label = new Label();
            BottomPanel = new Panel();
            OK = new NoSelectButton();
            Defaults = new NoSelectButton();
            ((ISupportInitialize)(this.RMImage)).BeginInit();
            BottomPanel.SuspendLayout();
            this.SuspendLayout();

            // 
            // CloseButton
            // 
            CloseButton.BackColor = Color.Transparent;
            CloseButton.CommandImage = null;
            CloseButton.FlatAppearance.BorderSize = 0;
            CloseButton.FlatStyle = FlatStyle.Flat;
            CloseButton.HoverImage = Resource.SmartUI_BTN_Close_hover;
            CloseButton.Image = Resource.SmartUI_BTN_Close;
            CloseButton.Location = new Point(652, 5);
            CloseButton.Name = "CloseButton";
            CloseButton.OwnerDrawText = null;
            CloseButton.RegularImage = Resource.SmartUI_BTN_Close;
            CloseButton.ShowIcon = true;
            CloseButton.Size = new Size(29, 22);
            CloseButton.TabIndex = 50;
            CloseButton.UseVisualStyleBackColor = false;
            CloseButton.Click += new EventHandler(OK_Click);
            // 
            // MinimizeBtn
            // 
            MinimizeBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            MinimizeBtn.BackColor = Color.Transparent;
            MinimizeBtn.CommandImage = null;
            MinimizeBtn.FlatAppearance.BorderSize = 0;
            MinimizeBtn.FlatStyle = FlatStyle.Flat;
            MinimizeBtn.HoverImage = Resource.SmartUI_BTN_Min_hover;
            MinimizeBtn.Image = Resource.SmartUI_BTN_Min;
            MinimizeBtn.Location = new Point(623, 5);
            MinimizeBtn.Name = "MinimizeBtn";
            MinimizeBtn.OwnerDrawText = null;
            MinimizeBtn.RegularImage = Resource.SmartUI_BTN_Min;
            MinimizeBtn.ShowIcon = true;
            MinimizeBtn.Size = new Size(29, 22);
            MinimizeBtn.TabIndex = 49;
            MinimizeBtn.UseVisualStyleBackColor = false;
            MinimizeBtn.Click += new EventHandler(this.MinimizeBtn_Click);
            // 
            // WindowName
            // 
            WindowName.BackColor = Color.Transparent;
            WindowName.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            WindowName.ForeColor = Color.FromArgb(0x85, 0x85, 0x85);
            WindowName.Location = new Point(31, 36);
            WindowName.Name = "WindowName";
            WindowName.RightAlignment = false;
            WindowName.Size = new Size(210, 20);
            WindowName.TabIndex = 54;
            WindowName.Text = "Radial Menu Editor";
            WindowName.TextAlign = ContentAlignment.MiddleLeft;
            WindowName.MouseDown += new MouseEventHandler(BaseEditor_MouseDown);
            // 
            // AppName
            // 
            AppName.BackColor = Color.Transparent;
            AppName.Font = new Font("Tahoma", 18F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            AppName.ForeColor = Color.Black;
            AppName.Location = new Point(31, 58);
            AppName.Name = "AppName";
            AppName.RightAlignment = false;
            AppName.Size = new Size(450, 25);
            AppName.TabIndex = 53;
            AppName.Text = "Application Name";
            AppName.TextAlign = ContentAlignment.MiddleLeft;
            AppName.MouseDown += new MouseEventHandler(BaseEditor_MouseDown);
            // 
            // RMImage
            // 
            RMImage.BackColor = Color.Transparent;
            RMImage.Image = Resource.SmartUI_RadialMenu_4_0;
            RMImage.Location = new Point(271, 146);
            RMImage.Name = "RMImage";
            RMImage.Size = new Size(110, 110);
            RMImage.TabIndex = 55;
            RMImage.TabStop = false;
            RMImage.MouseDown += new MouseEventHandler(BaseEditor_MouseDown);
            // 
            // RMConfLabel
            // 
            RMConfLabel.BackColor = Color.Transparent;
            RMConfLabel.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            RMConfLabel.ForeColor = Color.FromArgb(0x4d, 0x4d, 0x4d);
            RMConfLabel.Location = new Point(271, 111);
            RMConfLabel.Name = "RMConfLabel";
            RMConfLabel.RightAlignment = false;
            RMConfLabel.Size = new Size(380, 25);
            RMConfLabel.TabIndex = 59;
            RMConfLabel.Text = "Radial Menu Configurations";
            RMConfLabel.TextAlign = ContentAlignment.MiddleLeft;
            RMConfLabel.MouseDown += new MouseEventHandler(BaseEditor_MouseDown);
            // 
            // RMNameLabel
            // 
            RMNameLabel.BackColor = Color.Transparent;
            RMNameLabel.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            RMNameLabel.ForeColor = Color.FromArgb(0x4d, 0x4d, 0x4d);
            RMNameLabel.Location = new Point(31, 111);
            RMNameLabel.Name = "RMNameLabel";
            RMNameLabel.RightAlignment = false;
            RMNameLabel.Size = new Size(210, 25);
            RMNameLabel.TabIndex = 60;
            RMNameLabel.Text = "Radial Menu Name";
            RMNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            RMNameLabel.MouseDown += new MouseEventHandler(BaseEditor_MouseDown);
            // 
            // RMLayoutLabel
            // 
            RMLayoutLabel.BackColor = Color.Transparent;
            RMLayoutLabel.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            RMLayoutLabel.ForeColor = Color.FromArgb(0x4d, 0x4d, 0x4d);
            RMLayoutLabel.Location = new Point(31, 193);
            RMLayoutLabel.Name = "RMLayoutLabel";
            RMLayoutLabel.RightAlignment = false;
            RMLayoutLabel.Size = new Size(210, 25);
            RMLayoutLabel.TabIndex = 61;
            RMLayoutLabel.Text = "Layout";
            RMLayoutLabel.TextAlign = ContentAlignment.MiddleLeft;
            RMLayoutLabel.MouseDown += new MouseEventHandler(BaseEditor_MouseDown);
            // 
            // Sect4Label
            // 
            Sect4Label.BackColor = Color.Transparent;
            Sect4Label.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            Sect4Label.ForeColor = Color.Black;
            Sect4Label.Location = new Point(55,228);
            Sect4Label.Name = "Sect4Label";
            Sect4Label.Size = new Size(186,14);
            Sect4Label.TabIndex = 63;
            Sect4Label.Text = "4 Sections";
            Sect4Label.TextAlign = ContentAlignment.MiddleLeft;
            Sect4Label.Click += Sect4Label_Click;
            Sect4Label.DoubleClick += Sect4Label_Click;
            // 
            // RMName
            // 
            RMName.BackColor = Color.White;
            RMName.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            RMName.ForeColor = Color.Black;
            RMName.Location = new Point(31, 146);
            RMName.Name = "RMName";
            RMName.Size = new Size(210, 22);
            RMName.TabIndex = 64;
            RMName.TabStop = false;
            RMName.Text = "Enter Your Radial Menu Name here";
            RMName.Enter += MacroName_Enter;
            RMName.Leave += MacroName_Leave;
            // 
            // Sect4RadioButton
            // 
            Sect4RadioButton.Location = new Point(31,228);
            Sect4RadioButton.Name = "Sect4RadioButton";
            Sect4RadioButton.Size = new Size(14,14);
            Sect4RadioButton.TabIndex = 65;
            Sect4RadioButton.TabStop = true;
            Sect4RadioButton.UseVisualStyleBackColor = true;
            Sect4RadioButton.CheckedChanged += StyleCheckedChanged;
            // 
            // Sect8RadioButton
            // 
            Sect8RadioButton.Location = new Point(31,252);
            Sect8RadioButton.Name = "Sect8RadioButton";
            Sect8RadioButton.Size = new Size(14,14);
            Sect8RadioButton.TabIndex = 66;
            Sect8RadioButton.TabStop = true;
            Sect8RadioButton.UseVisualStyleBackColor = true;
            Sect8RadioButton.CheckedChanged += StyleCheckedChanged;
            // 
            // Sect8Label
            // 
            Sect8Label.BackColor = Color.Transparent;
            Sect8Label.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            Sect8Label.ForeColor = Color.Black;
            Sect8Label.Location = new Point(55,252);
            Sect8Label.Name = "Sect8Label";
            Sect8Label.Size = new Size(186,14);
            Sect8Label.TabIndex = 67;
            Sect8Label.Text = "8 Sections";
            Sect8Label.TextAlign = ContentAlignment.MiddleLeft;
            Sect8Label.Click += Sect8Label_Click;
            Sect8Label.DoubleClick += Sect8Label_Click;

            // 
            // BottomPanel
            // 
            BottomPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            BottomPanel.BackColor = Color.White;
            BottomPanel.BackgroundImage = global::_telraNo.Resource.ButtonConfigBottom;
            BottomPanel.BackgroundImageLayout = ImageLayout.None;
            BottomPanel.Controls.Add(OK);
            BottomPanel.Controls.Add(Defaults);
            BottomPanel.Location = new Point(1, 542 - 100);
            BottomPanel.Name = "BottomPanel";
            BottomPanel.Size = new Size(680, 60);
            BottomPanel.TabIndex = 68;
            BottomPanel.MouseDown += new MouseEventHandler(BaseEditor_MouseDown);
            // 
            // OK
            // 
            OK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            OK.BackColor = Color.White;
            OK.CommandImage = null;
            OK.FlatAppearance.BorderColor = Color.FromArgb(0xd9, 0xd9, 0xd9);
            OK.FlatStyle = FlatStyle.Flat;
            OK.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            OK.HoverImage = null;
            OK.ImeMode = ImeMode.NoControl;
            OK.Location = new Point(560, 16);
            OK.Name = "OK";
            OK.OwnerDrawText = null;
            OK.RegularImage = null;
            OK.ShowIcon = true;
            OK.Size = new Size(90, 28);
            OK.TabIndex = 54;
            OK.Text = "Close";
            OK.UseVisualStyleBackColor = false;
            OK.Click += new EventHandler(OK_Click);
            // 
            // Defaults
            // 
            Defaults.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Defaults.BackColor = Color.White;
            Defaults.CommandImage = null;
            Defaults.FlatAppearance.BorderColor = Color.FromArgb(0xd9, 0xd9, 0xd9);
            Defaults.FlatStyle = FlatStyle.Flat;
            Defaults.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            Defaults.HoverImage = null;
            Defaults.ImeMode = ImeMode.NoControl;
            Defaults.Location = new Point(394, 16);
            Defaults.Name = "Defaults";
            Defaults.OwnerDrawText = null;
            Defaults.RegularImage = null;
            Defaults.ShowIcon = true;
            Defaults.Size = new Size(155, 28);
            Defaults.TabIndex = 53;
            Defaults.Text = "Restore Defaults";
            Defaults.UseVisualStyleBackColor = false;
            Defaults.Click += new EventHandler(Defaults_Click);
            // 
            // RadialMenuEditor
            // 
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(250, 250, 250);
            BackgroundImage = Resource.RadialMenuBack;
            BackgroundImageLayout = ImageLayout.None;
            ClientSize = new Size(682, 504);
            Controls.Add(BottomPanel);
            Controls.Add(Sect8Label);
            Controls.Add(Sect8RadioButton);
            Controls.Add(Sect4RadioButton);
            Controls.Add(RMName);
            Controls.Add(Sect4Label);
            Controls.Add(RMLayoutLabel);
            Controls.Add(RMNameLabel);
            Controls.Add(RMConfLabel);
            Controls.Add(RMImage);
            Controls.Add(WindowName);
            Controls.Add(AppName);
            Controls.Add(CloseButton);
            Controls.Add(MinimizeBtn);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            Name = "RadialMenuEditor";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "RadialMenuEditor";
            FormClosing += RadialMenuEditor_FormClosing;
            KeyDown += RadialMenuEditor_KeyDown;
            MouseDown += new MouseEventHandler(BaseEditor_MouseDown);
            ((ISupportInitialize)(this.RMImage)).EndInit();
            BottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
