/*
 * A borderless WinForms dialog for creating or editing a radial menu: its name, its icon, a four-
 * or eight-section layout, and one command per section. OnLoad picks the user-buttons XML document
 * (UserButtonsDoc) and, when MenuNode is set, loads the menu's style, text, icon and current
 * button assignments into the form. Each section row's button either steers the shared commands
 * flyout to its action or opens a ShortcutEditor, and the choice lands in that row's ButtonData
 * entry through CurrentButton. Save writes the menu and its buttons into UserButtonsDoc and saves
 * it; Cancel, the close button and Alt+F4 reload or clear the document so unsaved in-memory edits
 * are dropped.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using BriteZa.ProfileServer;
using BriteZa.SVG;

namespace BriteZa.SmartUi
{
    internal class RadialMenuEditor : CommandEditorBase
    {
        #region private variables

        /// <summary>
        /// Rendered from an embedded SVG in the constructor; MenuImage falls back to it whenever no
        /// usable image is given.
        /// </summary>
        private readonly System.Drawing.Image placeHolderIcon;
        private readonly WarningPanel warningPanel = new WarningPanel(WarningPanel.WarningPanelButtons.OK);
        /// <summary>
        /// The name box shows this text while it is empty; MenuName_Enter, MenuName_Leave, the
        /// MenuName setter and MenuName_TextChanged all compare against it by string equality.
        /// </summary>
        private readonly string placeHolderText = EmbeddedResources.GetString("EnterRadialMenu");
        /// <summary>
        /// Index into ButtonData of the row last clicked; stays -1 until FlyoutButton_Click sets
        /// it, and AssignButtonAction, GetCurrentActionID and ShortcutEditor_FormClosed index with
        /// it.
        /// </summary>
        private int CurrentButton { get; set; } = -1;
        /// <summary>
        /// Number of visible section rows, 4 or 8, kept in step with style by ConstructLayout and
        /// the MenuStyle setter.
        /// </summary>
        private int menuButtonsCount;
        private RadialMenuStyle style;
        private SiImage menuImage;

        /// <summary>
        /// Set by OnKeyDown and read once by OnFormClosing, so a close started by Alt+F4 takes the
        /// cancel path.
        /// </summary>
        private bool altF4KeyPressed;

        private System.ComponentModel.IContainer components;
        private PictureBox rmIcon;
        private NoPaddingLabel configurationLabel;
        private NoPaddingLabel configurationLabelUnderline;
        private FlatTextBox menuName;
        private NoPaddingLabel menuNameLabel;
        private NoPaddingLabel layoutLabel;
        private NoPaddingLabel layoutLabelUnderline;
        private Label fourSectionsLabel;
        private FlatRadioButton fourSectionsRadioButton;
        private FlatRadioButton eightSectionsRadioButton;
        private Label eightSectionsLabel;
        private FlatButton saveButton;
        private FlatButton cancelButton;
        private FlatButton closeButton;
        private FlatButton minimizeButton;
        private AppNamePanel appNamePanel;
        private Panel footerPanel;
        private IconSelectorButton iconSelectorButton;
        private NoPaddingLabel windowName;

        #endregion private variables

        #region Ctors

        internal RadialMenuEditor()
        {
            // InitializeComponent sets ClientSize again to 772 x 368, the four-section height.
            ClientSize = new System.Drawing.Size(772, 504);

            InitializeComponent();

            SuspendLayout();

            cancelButton.Text = EmbeddedResources.GetString("Cancel");
            // Buttons are sized to their localized text plus 60 px. For a 50 px text, cancel is
            // 110 wide at x = 772 - 110 - 30 = 632.
            cancelButton.Width = cancelButton.MeasureText().Width + 60;
            cancelButton.Location = new System.Drawing.Point(Width - cancelButton.Width - 30, cancelButton.Location.Y);

            saveButton.Text = EmbeddedResources.GetString("Save");
            saveButton.Width = saveButton.MeasureText().Width + 60;
            // Save sits left of cancel with a 10 px gap: a 100 px save button next to cancel at
            // 632 lands at x = 632 - 110 = 522.
            saveButton.Location = cancelButton.Location - new System.Drawing.Size(saveButton.Width + 10, 0);

            windowName.Text = EmbeddedResources.GetString("RadialMenuEditor");
            menuNameLabel.Text = EmbeddedResources.GetString("RadialMenuName");
            layoutLabel.Text = EmbeddedResources.GetString("RadialMenuLayout");
            fourSectionsLabel.Text = EmbeddedResources.GetString("RadialMenuFourSections");
            eightSectionsLabel.Text = EmbeddedResources.GetString("RadialMenuEightSections");
            configurationLabel.Text = EmbeddedResources.GetString("RadialMenuConfigurations");

            // Puts the placeholder into the name box through the setter, so it gets the grey
            // italic style. The TextChanged handler then leaves save disabled.
            MenuName = placeHolderText;
            MenuStyle = RadialMenuStyle.FourButton;
            fourSectionsRadioButton.Checked = true;

            ConstructLayout();

            ResumeLayout(false);

            appNamePanel.Image = App.ViewModel.ApplicationIcon;
            appNamePanel.Text = App.ViewModel.ApplicationName;

            CheckSize();
            cancelButton.Focus();
            saveButton.Enabled = false;

            SvgImage svgIcon = SvgImage.FromBuffer(Resource.Radial_Menu_Icon);

            // The icon is rendered at the selector button's image size before its Image is read.
            svgIcon.DesiredSize = iconSelectorButton.ImageSize;

            placeHolderIcon = svgIcon.Image;

            iconSelectorButton.Image = placeHolderIcon;
        }

        /// <summary>
        /// While this editor is attached to a flyout, the flyout's "UI_RadialMenus" tree node is
        /// hidden. Switching flyouts shows the node again in the previous one and hides it in the
        /// new one, and nothing changes when the same flyout is assigned again.
        /// </summary>
        public override CommandFlyoutForm CommandsFlyout
        {
            get => base.CommandsFlyout;
            set
            {
                CommandFlyoutForm previous = base.CommandsFlyout;

                if (previous != value)
                {
                    if (previous != null)
                    {
                        CustomTreeNode previousNode = previous.TreeView.Nodes["UI_RadialMenus"];

                        if (previousNode != null)
                        {
                            previousNode.Hidden = false;
                        }
                    }

                    if (value != null)
                    {
                        CustomTreeNode newNode = value.TreeView.Nodes["UI_RadialMenus"];

                        if (newNode != null)
                        {
                            newNode.Hidden = true;
                        }
                    }
                }

                // Assigned after the node updates; each row's FlyoutButton is data-bound to this
                // property in ConstructLayout.
                base.CommandsFlyout = value;
            }
        }

        #endregion Ctors

        #region Properties

        internal SiImage MenuImage
        {
            get => menuImage;
            // A null SiImage or one whose Image is null shows the placeholder icon, but the null
            // is still stored in menuImage. Images are only shrunk, never enlarged: with a 32 x 32
            // DesiredSize, a 64 x 48 image is resized, while 16 x 16 is shown as is.
            private set
            {
                System.Drawing.Image iconImage = placeHolderIcon;

                menuImage = value;

                if (menuImage != null)
                {
                    menuImage.DesiredSize = iconSelectorButton.ImageSize;

                    if (menuImage.Image != null)
                    {
                        iconImage = menuImage.Image;

                        if (iconImage.Width > menuImage.DesiredSize.Width || iconImage.Height > menuImage.DesiredSize.Height)
                        {
                            iconImage = iconImage.Resize(menuImage.DesiredSize);
                        }
                    }
                }

                iconSelectorButton.Image = iconImage;

                OnMenuImageChanged(EventArgs.Empty);
            }
        }

        internal string MenuName
        {
            get => menuName.Text;
            // Typing exactly the placeholder text also gets the grey italic style, because only
            // the string value is compared.
            private set
            {
                menuName.Text = value;

                if (value == placeHolderText)
                {
                    menuName.Font = new Font("Tahoma", 12F, FontStyle.Italic, GraphicsUnit.Pixel, 0);
                    menuName.ForeColor = Color.FromArgb(255, 200, 200, 200);
                }
                else
                {
                    menuName.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
                    menuName.ForeColor = Color.Black;
                }
            }
        }

        internal RadialMenuNode MenuNode { get; set; }

        #endregion Properties

        #region Protected properties

        protected override bool ShowWithoutActivation => true;
        private UIButtonData[] ButtonData { get; set; }

        /// <summary>
        /// A real change swaps the preview picture, sets menuButtonsCount, shows rows below that
        /// count and hides the rest, and resizes the form. ButtonData must exist for the loop, and
        /// assigning the current value does nothing.
        /// </summary>
        private RadialMenuStyle MenuStyle
        {
            get => style;

            set
            {
                if (style != value)
                {
                    style = value;
                    rmIcon.Image = style == RadialMenuStyle.FourButton ? Resource.SmartUI_RadialMenu_4_0 : Resource.SmartUI_RadialMenu_8_0;
                    menuButtonsCount = style == RadialMenuStyle.FourButton ? 4 : 8;

                    for (int i = 0; i < ButtonData.Length; i++)
                    {
                        ButtonData[i].NameLabel.Visible = (i < menuButtonsCount);
                        ButtonData[i].CommandButton.Visible = (i < menuButtonsCount);
                    }

                    CheckSize();

                    OnMenuStyleChanged(EventArgs.Empty);
                }
            }
        }

        #endregion Protected properties

        #region Protected methods

        /// <summary>
        /// Editing an existing menu uses that menu's own profile document; a new menu uses the
        /// flyout tree's user-buttons document. The document is upgraded for this menu ID before
        /// LoadRadialMenu reads from it.
        /// </summary>
        protected override async void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            UserButtonsDoc = MenuNode?.Profile ?? CommandsFlyout.TreeView.XmlProfiles.UserButtons;

            if (MenuNode != null)
            {
                UserButtonsDoc.UpgradeRadialMenu(MenuNode.MenuID);

                await LoadRadialMenu(); // Go load Text, Icon & Commands
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            // in case user ALT+F4 the dialog, we don't want to close the App, we want
            // to cancel the window.
            if (altF4KeyPressed)
            {
                altF4KeyPressed = false;
                CancelButton_Click(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// KeyPreview is on, so Alt+F4 is seen here even when a child control has focus; the key
        /// only raises the flag, and the close itself runs through OnFormClosing.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.F4) && e.Alt)
            {
                altF4KeyPressed = true;
            }
        }

        protected virtual void OnMenuImageChanged(EventArgs e)
        {
            // Do nothing
        }

        protected virtual void OnMenuStyleChanged(EventArgs e)
        {
            // Do nothing
        }

        /// <summary>
        /// Overwrites the clicked row with the action chosen in the flyout. The old ActionID is
        /// handed to RemoveButtonAction before it is replaced.
        /// </summary>
        protected override void AssignButtonAction(AssignButtonActionArgs data)
        {
            UIButtonData button = ButtonData[CurrentButton];

            RemoveButtonAction(button.ActionID);

            button.Image = data.Image;
            button.ActionID = data.ActionID;
            button.DescriptionText = data.DescriptionText;
            button.Text = data.Text;
        }

        protected override string GetCurrentActionID() => ButtonData[CurrentButton].ActionID;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Protected methods

        #region private methods

        /// <summary>
        /// A missing Style element reads as "FourButton". Enum.IsDefined matches exact enum names
        /// only, so an unknown value leaves the layout as it is. Setting eightSectionsRadioButton
        /// fires StyleCheckedChanged, which sets MenuStyle when that radio becomes checked.
        /// </summary>
        private async Task LoadRadialMenu()
        {
            if (MenuNode == null)
            {
                return;
            }

            XmlNode styleNode = UserButtonsDoc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.XPathCustomFormatter, "//Menus/Menu[ID={0:V}]/Style", MenuNode.MenuID));
            string style = styleNode?.InnerText ?? "FourButton";

            if (Enum.IsDefined(typeof(RadialMenuStyle), style))
            {
                RadialMenuStyle menuStyle = (RadialMenuStyle)Enum.Parse(typeof(RadialMenuStyle), style);

                eightSectionsRadioButton.Checked = (menuStyle == RadialMenuStyle.EightButton);
            }

            // An empty menu text keeps the placeholder in the name box.
            if (!string.IsNullOrEmpty(MenuNode.Text))
            {
                MenuName = MenuNode.Text;
            }

            MenuImage = MenuNode.SiImage;

            //  Buttons
            if (ButtonData != null)
            {
                // Button assignments come from the profile server for the current profile, device
                // and button bank. The device profile and app config are disposed in the outer
                // finally even if reading the assignments throws.
                Manager manager = App.Profile.ProfileManager.Manager;
                Appcfg appCfg = manager[App.ViewModel.ProfileID];
                ProfileServer.DeviceProfile profile = appCfg[App.ViewModel.Device, App.ViewModel.ButtonBank];

                try
                {
                    Assignments defaultAssignments = profile.MenuAssignments(MenuNode.MenuID);

                    if (defaultAssignments != null)
                    {
                        try
                        {
                            float iconSize = 16;
                            SizeF MENU_ICON_SIZE = new SizeF(iconSize, iconSize);

                            foreach (BriteZa.ProfileServer.Button assignment in defaultAssignments)
                            {
                                try
                                {
                                    // Rows are matched by V3DKID ("MenuButton_1" to
                                    // "MenuButton_8"). An assignment with no matching row makes
                                    // First throw, the bare catch skips it, and the finally still
                                    // disposes it.
                                    UIButtonData buttonData = ButtonData.First(b => (b.V3DKID == assignment.V3DK));

                                    buttonData.Text = assignment.Text;
                                    buttonData.ActionID = assignment.ActionID;

                                    try
                                    {
                                        // Asks the assignment for its 16 px icon; only a COM
                                        // IStream result is decoded, through IStreamWrapper, into
                                        // an SVG image of 16 x 16.
                                        if (assignment[(int)MENU_ICON_SIZE.Height] is System.Runtime.InteropServices.ComTypes.IStream imageStream)
                                        {
                                            IStreamWrapper streamWrapper = new IStreamWrapper(imageStream);
                                            buttonData.Image = await BriteZa.SVG.Image.FromStreamAsync(streamWrapper, MENU_ICON_SIZE);
                                        }
                                    }
                                    catch (InvalidCastException)
                                    {
                                    }
                                    catch (ArgumentException)
                                    {
                                    }
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    assignment.Dispose();
                                }
                            }
                        }
                        finally
                        {
                            defaultAssignments.Dispose();
                        }
                    }
                }
                finally
                {
                    profile.Dispose();
                    appCfg.Dispose();
                }
            }
        }

        /// <summary>
        /// Switching layouts raises CheckedChanged on both radio buttons, one unchecking and one
        /// checking. Only the checked sender acts, so MenuStyle is set once per switch.
        /// </summary>
        private void StyleCheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked)
            {
                MenuStyle = fourSectionsRadioButton.Checked ? RadialMenuStyle.FourButton : RadialMenuStyle.EightButton;
            }
        }

        private void Sect4Label_Click(object sender, EventArgs e)
        {
            fourSectionsRadioButton.Checked = true;
        }

        private void Sect8Label_Click(object sender, EventArgs e)
        {
            eightSectionsRadioButton.Checked = true;
        }

        private void OK_Click(object sender, EventArgs e) => Close(DialogResult.OK);

        private void MinimizeBtn_Click(object sender, EventArgs e) => Minimize();

        /// <summary>
        /// Restores the unhighlighted preview for the current layout when the pointer leaves any
        /// row button.
        /// </summary>
        private void CommandButton_MouseLeave(object sender, EventArgs e) =>
            rmIcon.Image = (style == RadialMenuStyle.FourButton) ? Resource.SmartUI_RadialMenu_4_0 : Resource.SmartUI_RadialMenu_8_0;

        private void CommandButton_MouseEnter(object sender, EventArgs e)
        {
            // Each row button's Tag holds its 0-based index, and the preview image with that
            // section highlighted is shown. Indexes 4 to 7 only have eight-section images, because
            // those rows are visible only in that layout.
            switch ((int)(sender as Control).Tag)
            {
                case 0: rmIcon.Image = MenuStyle == RadialMenuStyle.FourButton ? Resource.SmartUI_RadialMenu_4_1 : Resource.SmartUI_RadialMenu_8_1; break;
                case 1: rmIcon.Image = MenuStyle == RadialMenuStyle.FourButton ? Resource.SmartUI_RadialMenu_4_2 : Resource.SmartUI_RadialMenu_8_2; break;
                case 2: rmIcon.Image = MenuStyle == RadialMenuStyle.FourButton ? Resource.SmartUI_RadialMenu_4_3 : Resource.SmartUI_RadialMenu_8_3; break;
                case 3: rmIcon.Image = MenuStyle == RadialMenuStyle.FourButton ? Resource.SmartUI_RadialMenu_4_4 : Resource.SmartUI_RadialMenu_8_4; break;
                case 4: rmIcon.Image = Resource.SmartUI_RadialMenu_8_5; break;
                case 5: rmIcon.Image = Resource.SmartUI_RadialMenu_8_6; break;
                case 6: rmIcon.Image = Resource.SmartUI_RadialMenu_8_7; break;
                case 7: rmIcon.Image = Resource.SmartUI_RadialMenu_8_8; break;
                default: break;
            }
        }

        /// <summary>
        /// Always builds eight rows of a label picture plus a command button, spaced 34 px from y =
        /// 146 (row 2 at y = 214, row 7 at y = 384). Rows past menuButtonsCount start hidden, so
        /// the MenuStyle setter only toggles visibility and never creates or removes controls.
        /// </summary>
        private void ConstructLayout()
        {
            ButtonData = new UIButtonData[8];
            menuButtonsCount = MenuStyle == RadialMenuStyle.FourButton ? 4 : 8;

            for (int i = 0; i < ButtonData.Length; i++)
            {
                var butLabel = new PictureBox()
                {
                    Location = new System.Drawing.Point(496, (146 + (i * 34))),
                    Size = new System.Drawing.Size(40, 28),
                    Image = EmbeddedResources.GetButtonLabelBitmap($"STR_{i + 1}"),
                    SizeMode = PictureBoxSizeMode.CenterImage,
                    Visible = (i < menuButtonsCount)
                };

                butLabel.MouseDown += Default_MouseDown;

                var command = new FlyoutButton()
                {
                    Tag = i,
                    BackColor = Color.White,
                    Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0),
                    Location = new System.Drawing.Point(546, (146 + (i * 34))),
                    Size = new System.Drawing.Size(195, 28),
                    TabStop = false,
                    TextAlign = ContentAlignment.MiddleLeft,
                    UseVisualStyleBackColor = true,
                    Visible = (i < menuButtonsCount)
                };

                // Binds each button's Flyout to this form's CommandsFlyout property, so every row
                // follows whichever flyout is assigned to the editor.
                command.DataBindings.Add("Flyout", this, "CommandsFlyout");
                command.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
                command.FlatAppearance.MouseOverBackColor = Color.White;
                command.FlatAppearance.MouseDownBackColor = Color.White;
                command.Click += FlyoutButton_Click;
                command.MouseEnter += CommandButton_MouseEnter;
                command.MouseLeave += CommandButton_MouseLeave;

                Controls.Add(butLabel);
                Controls.Add(command);

                // V3DKID and ButtonID take the same 1-based name; LoadRadialMenu matches server
                // assignments against V3DKID.
                ButtonData[i] = new UIButtonData
                {
                    V3DKID = $"MenuButton_{i + 1}",
                    CommandButton = command,
                    Modified = false,
                    NameLabel = butLabel,
                    ButtonID = $"MenuButton_{i + 1}"
                };
            }
        }

        /// <summary>
        /// Records the clicked row in CurrentButton before anything else, because later flyout or
        /// shortcut results are written to ButtonData[CurrentButton]. With the flyout active, the
        /// search filter is cleared and the row's current action is selected and scrolled into
        /// view; otherwise a ShortcutEditor opens next to the button.
        /// </summary>
        private void FlyoutButton_Click(object sender, EventArgs e)
        {
            if (sender is FlyoutButton button)
            {
                int index = (int)button.Tag;

                CurrentButton = index;

                if (button.FlyoutActive)
                {
                    CommandsFlyout.ClearSearchFilter();
                    CommandsFlyout.TreeView.SelectNode(ButtonData[index].ActionID);
                    CommandsFlyout.ScrollToSelection();
                    CommandsFlyout.SetRegion();
                }
                else
                {
                    ShortcutEditor shortcutEditor = new ShortcutEditor(button);
                    shortcutEditor.FormClosed += ShortcutEditor_FormClosed;
                    shortcutEditor.Show(button);
                }
            }
        }

        /// <summary>
        /// Discards in-memory edits by reloading the document from disk, or clearing its settings
        /// when no file exists yet. The finally closes the dialog with Cancel even if the reload
        /// throws.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (System.IO.File.Exists(UserButtonsDoc.Path))
                {
                    UserButtonsDoc.Load();
                }
                else
                {
                    UserButtonsDoc.RemoveAllSettings();
                }
            }
            finally
            {
                Close(DialogResult.Cancel);
            }
        }

        private void Save_Click(object sender, EventArgs e)
        {
            // The save button is already disabled while the name is empty or the placeholder; this
            // guard shows a warning instead of saving a menu with no name.
            if (string.IsNullOrEmpty(MenuName))
            {
                warningPanel.Text = EmbeddedResources.GetString("EmptyRadialMenuName");
                warningPanel.ShowDialog(this);
                return;
            }

            if (MenuNode == null)
            {
                // A new menu gets ID "MenuRM_" plus a fresh GUID, and its node name is
                // "RadialMenu_" followed by that ID.
                string id = GetNewRMID();

                MenuNode = new RadialMenuNode()
                {
                    MenuID = id,
                    Name = $"RadialMenu_{id}",
                    Text = MenuName,
                    Profile = UserButtonsDoc,
                    SiImage = MenuImage,
                    ReadOnly = false
                };
            }
            else
            {
                // Finds where this menu ID is used, on a thread-pool task that the UI thread waits
                // for. If any usages exist, they are listed and the user must confirm with Yes;
                // any other answer goes down the cancel path, which reloads the document and
                // closes the dialog.
                Task<ConcurrentBag<string>> findDependanceTask = Task.Run(() =>
                {
                    return XMLDocs.FindMacroOrMenuUsageOf(MenuNode.MenuID);
                });

                findDependanceTask.Wait();

                StringBuilder messageBuilder = new StringBuilder();
                if (!findDependanceTask.Result.IsEmpty)
                {
                    messageBuilder.Append(EmbeddedResources.GetString("ThisRadialMenuIsUsedByTheFollowingMenus"));
                    messageBuilder.AppendLine();

                    foreach (string key in findDependanceTask.Result)
                    {
                        messageBuilder.AppendFormat("- {0}\n", key);
                    }

                    messageBuilder.AppendLine();
                    messageBuilder.Append(EmbeddedResources.GetString("DoYouReallyWantToChangeThisRadialMenu"));

                    using (MessagePanel messagePanel = new MessagePanel(MessagePanel.Buttons.OKCancel, MessagePanel.Icon.Warning)
                    {
                        OK = EmbeddedResources.GetString("Yes"),
                        Cancel = EmbeddedResources.GetString("No"),
                        Text = messageBuilder.ToString()
                    })
                    {
                        DialogResult dialogResult = messagePanel.ShowDialog(this);

                        if (dialogResult != DialogResult.OK)
                        {
                            CancelButton_Click(cancelButton, e);
                            return;
                        }
                    }
                }

                MenuNode.SiImage = MenuImage;
                MenuNode.Text = MenuName;
            }

            // Set menu ID to save this menu as a macro assignment
            SaveMenuButtonAction();

            // The buttons are written into UserButtonsDoc before it is saved, so the saved file
            // includes the menu's button actions.
            UserButtonsDoc.Save();

            Close(DialogResult.OK);
        }

        private void SaveMenuButtonAction()
        {
            // Passes all eight ButtonData rows together with the style; no write happens while
            // MenuNode or its MenuID is null or empty.
            if (!string.IsNullOrEmpty(MenuNode?.MenuID))
            {
                UserButtonsDoc.AddRadialMenuButtonAction(MenuNode.MenuID, MenuName, MenuImage, ButtonData, MenuStyle, true);
            }
        }

        private void ShortcutEditor_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A non-null Shortcut stores the editor's Text as both the action ID and the label of
            // the row in CurrentButton. SaveShortcut is called whether or not a shortcut was
            // chosen, and the editor is then disposed because it was created in
            // FlyoutButton_Click.
            if (sender is ShortcutEditor editor)
            {
                if (editor.Shortcut != null)
                {
                    ButtonData[CurrentButton].ActionID = editor.Text;
                    ButtonData[CurrentButton].Text = editor.Text;
                    ButtonData[CurrentButton].Image = editor.Image;
                }

                SaveShortcut(editor);

                editor.Dispose();
            }
        }

        /// <summary>
        /// Four sections use the 368 px form and eight use 504 px, tall enough for rows down to y =
        /// 384 + 28. The location is then run through MainPanel.CheckScreenEdges with the new size.
        /// </summary>
        private void CheckSize()
        {
            Height = (style == RadialMenuStyle.FourButton) ? 368 : 504;

            Location = MainPanel.CheckScreenEdges(Location, Size, this);

            Update();
            Invalidate();
        }

        private void IconSelectorButton_Click(object sender, EventArgs e)
        {
            try
            {
                // MenuImage is set only when the selector closes with OK, which updates the button
                // image through the setter; Enabled is restored on every exit path.
                using (IconSelector iconSelector = new IconSelector())
                {
                    DialogResult result = iconSelector.ShowModal(this);

                    if (result != DialogResult.OK)
                    {
                        return;
                    }

                    MenuImage = iconSelector.Image;
                }
            }
            finally
            {
                Enabled = true;
            }
        }

        /// <summary>
        /// Tab is swallowed in the name box on both KeyPress and KeyUp, so it is neither typed into
        /// the name nor handled by the box.
        /// </summary>
        private void MenuName_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\t')
            {
                e.Handled = true;
            }
        }

        private void MenuName_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Clears the placeholder on focus so the user types into an empty box; Leave puts it back
        /// if only whitespace is left.
        /// </summary>
        private void MenuName_Enter(object sender, EventArgs e)
        {
            if (MenuName == placeHolderText)
            {
                MenuName = string.Empty;
            }
        }

        private void MenuName_Leave(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(MenuName))
            {
                MenuName = placeHolderText;
            }
        }

        /// <summary>
        /// For example, "Tools" enables save, while an empty string or the placeholder disables it.
        /// </summary>
        private void MenuName_TextChanged(object sender, EventArgs e)
        {
            saveButton.Enabled = !string.IsNullOrEmpty(MenuName) && MenuName != placeHolderText;
        }

        /// <summary>
        /// Clicking empty form areas or labels takes focus away from the name box, so its Leave
        /// handler runs and a blank name shows the placeholder again, before BaseMouseDown gets the
        /// event.
        /// </summary>
        private void Default_MouseDown(object sender, MouseEventArgs e)
        {
            if (menuName.Focused)
            {
                ActiveControl = null;
            }

            BaseMouseDown(sender, e);
        }

        private string GetNewRMID() => $"MenuRM_{Guid.NewGuid()}";

        /// <summary>
        /// Builds the fixed-position controls; the constructor then replaces their English texts
        /// with localized strings and adds the eight section rows through ConstructLayout. The name
        /// box allows at most 25 characters, and the footer starts at y = 306, below the
        /// four-section rows.
        /// </summary>
        private void InitializeComponent()
        {
            saveButton = new FlatButton();
            menuName = new FlatTextBox();
            cancelButton = new FlatButton();
            menuNameLabel = new NoPaddingLabel();
            closeButton = new FlatButton();
            minimizeButton = new FlatButton();
            rmIcon = new PictureBox();
            appNamePanel = new AppNamePanel();
            windowName = new NoPaddingLabel();
            iconSelectorButton = new IconSelectorButton();
            configurationLabel = new NoPaddingLabel();
            configurationLabelUnderline = new NoPaddingLabel();
            layoutLabel = new NoPaddingLabel();
            layoutLabelUnderline = new NoPaddingLabel();
            fourSectionsLabel = new Label();
            fourSectionsRadioButton = new FlatRadioButton();
            eightSectionsRadioButton = new FlatRadioButton();
            eightSectionsLabel = new Label();
            footerPanel = new Panel();
            ((System.ComponentModel.ISupportInitialize)rmIcon).BeginInit();
            footerPanel.SuspendLayout();
            SuspendLayout();
            //
            // saveButton
            //
            saveButton.BackColor = Color.White;
            saveButton.DialogResult = DialogResult.OK;
            saveButton.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            saveButton.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            saveButton.Image = null;
            saveButton.ImageMargin = new Padding(0);
            saveButton.Location = new System.Drawing.Point(530, 16);
            saveButton.Name = "saveButton";
            saveButton.Size = new System.Drawing.Size(100, 28);
            saveButton.TabIndex = 35;
            saveButton.UseVisualStyleBackColor = false;
            saveButton.Click += Save_Click;
            //
            // menuName
            //
            menuName.BackColor = Color.White;
            menuName.BorderColor = Color.FromArgb(217, 217, 217);
            menuName.Font = new Font("Tahoma", 12F, FontStyle.Italic, GraphicsUnit.Pixel, 0);
            menuName.ForeColor = Color.FromArgb(200, 200, 200);
            menuName.Location = new System.Drawing.Point(101, 140);
            menuName.MaxLength = 25;
            menuName.Name = "menuName";
            menuName.Padding = new Padding(5, 6, 5, 6);
            menuName.Size = new System.Drawing.Size(230, 28);
            menuName.TabIndex = 64;
            menuName.TabStop = false;
            menuName.Text = "Enter Your Radial Menu Name";
            menuName.TextChanged += MenuName_TextChanged;
            menuName.Enter += MenuName_Enter;
            menuName.KeyPress += MenuName_KeyPress;
            menuName.KeyUp += MenuName_KeyUp;
            menuName.Leave += MenuName_Leave;
            //
            // cancelButton
            //
            cancelButton.BackColor = Color.White;
            cancelButton.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            cancelButton.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            cancelButton.Image = null;
            cancelButton.ImageMargin = new Padding(0);
            cancelButton.Location = new System.Drawing.Point(640, 16);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(100, 28);
            cancelButton.TabIndex = 32;
            cancelButton.UseVisualStyleBackColor = false;
            cancelButton.Click += CancelButton_Click;
            //
            // menuNameLabel
            //
            menuNameLabel.BackColor = Color.FromArgb(250, 250, 250);
            menuNameLabel.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            menuNameLabel.ForeColor = Color.FromArgb(77, 77, 77);
            menuNameLabel.Location = new System.Drawing.Point(101, 111);
            menuNameLabel.MouseOverForeColor = Color.Empty;
            menuNameLabel.Name = "menuNameLabel";
            menuNameLabel.Size = new System.Drawing.Size(230, 25);
            menuNameLabel.TabIndex = 60;
            menuNameLabel.Text = "Radial Menu Name";
            menuNameLabel.MouseDown += Default_MouseDown;
            //
            // closeButton
            //
            closeButton.BackColor = Color.Transparent;
            closeButton.FlatAppearance.BorderSize = 0;
            closeButton.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Close_hover;
            closeButton.Image = Resource.SmartUI_BTN_Close;
            closeButton.ImageMargin = new Padding(0);
            closeButton.Location = new System.Drawing.Point(742, 5);
            closeButton.Name = "closeButton";
            closeButton.Size = new System.Drawing.Size(29, 22);
            closeButton.TabIndex = 33;
            closeButton.UseVisualStyleBackColor = false;
            closeButton.Click += CancelButton_Click;
            //
            // minimizeButton
            //
            minimizeButton.BackColor = Color.White;
            minimizeButton.FlatAppearance.BorderSize = 0;
            minimizeButton.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Min_hover;
            minimizeButton.Image = Resource.SmartUI_BTN_Min;
            minimizeButton.ImageMargin = new Padding(0);
            minimizeButton.Location = new System.Drawing.Point(713, 5);
            minimizeButton.Name = "minimizeButton";
            minimizeButton.Size = new System.Drawing.Size(29, 22);
            minimizeButton.TabIndex = 34;
            minimizeButton.UseVisualStyleBackColor = false;
            minimizeButton.Click += MinimizeBtn_Click;
            //
            // rmIcon
            //
            rmIcon.BackColor = Color.Transparent;
            rmIcon.Image = Resource.SmartUI_RadialMenu_4_0;
            rmIcon.Location = new System.Drawing.Point(361, 146);
            rmIcon.Name = "rmIcon";
            rmIcon.Size = new System.Drawing.Size(110, 110);
            rmIcon.TabIndex = 55;
            rmIcon.TabStop = false;
            rmIcon.MouseDown += Default_MouseDown;
            //
            // appNamePanel
            //
            appNamePanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            appNamePanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            appNamePanel.BackColor = Color.White;
            appNamePanel.Image = null;
            appNamePanel.Location = new System.Drawing.Point(31, 58);
            appNamePanel.Margin = new Padding(0);
            appNamePanel.MaximumSize = new System.Drawing.Size(0, 25);
            appNamePanel.Name = "appNamePanel";
            appNamePanel.Size = new System.Drawing.Size(710, 25);
            appNamePanel.TabIndex = 31;
            appNamePanel.Text = "Application Name";
            appNamePanel.WrapContents = false;
            appNamePanel.MouseDown += Default_MouseDown;
            //
            // windowName
            //
            windowName.BackColor = Color.White;
            windowName.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            windowName.ForeColor = Color.FromArgb(133, 133, 133);
            windowName.Location = new System.Drawing.Point(31, 36);
            windowName.Margin = new Padding(0);
            windowName.MouseOverForeColor = Color.Empty;
            windowName.Name = "windowName";
            windowName.Size = new System.Drawing.Size(710, 20);
            windowName.TabIndex = 36;
            windowName.Text = "Radial Menu Editor";
            windowName.MouseDown += Default_MouseDown;
            //
            // iconSelectorButton
            //
            iconSelectorButton.BackColor = Color.White;
            iconSelectorButton.HoverBackColor = Color.FromArgb(51, 128, 128, 128);
            iconSelectorButton.Location = new System.Drawing.Point(31, 118);
            iconSelectorButton.Margin = new Padding(0);
            iconSelectorButton.Name = "iconSelectorButton";
            iconSelectorButton.Size = new System.Drawing.Size(60, 60);
            iconSelectorButton.TabIndex = 37;
            iconSelectorButton.Click += IconSelectorButton_Click;
            //
            // configurationLabel
            //
            configurationLabel.BackColor = Color.Transparent;
            configurationLabel.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            configurationLabel.ForeColor = Color.FromArgb(77, 77, 77);
            configurationLabel.Location = new System.Drawing.Point(361, 111);
            configurationLabel.MouseOverForeColor = Color.Empty;
            configurationLabel.Name = "configurationLabel";
            configurationLabel.Size = new System.Drawing.Size(380, 25);
            configurationLabel.TabIndex = 59;
            configurationLabel.Text = "Radial Menu Configurations";
            configurationLabel.MouseDown += Default_MouseDown;
            //
            // configurationLabelUnderline
            //
            configurationLabelUnderline.BackColor = Color.FromArgb(217, 217, 217);
            configurationLabelUnderline.Location = new System.Drawing.Point(361, 136);
            configurationLabelUnderline.MouseOverForeColor = Color.Empty;
            configurationLabelUnderline.Name = "configurationLabelUnderline";
            configurationLabelUnderline.Size = new System.Drawing.Size(380, 1);
            configurationLabelUnderline.TabIndex = 69;
            configurationLabelUnderline.MouseDown += Default_MouseDown;
            //
            // layoutLabel
            //
            layoutLabel.BackColor = Color.Transparent;
            layoutLabel.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            layoutLabel.ForeColor = Color.FromArgb(77, 77, 77);
            layoutLabel.Location = new System.Drawing.Point(31, 193);
            layoutLabel.MouseOverForeColor = Color.Empty;
            layoutLabel.Name = "layoutLabel";
            layoutLabel.Size = new System.Drawing.Size(300, 25);
            layoutLabel.TabIndex = 61;
            layoutLabel.Text = "Layout";
            layoutLabel.MouseDown += Default_MouseDown;
            //
            // layoutLabelUnderline
            //
            layoutLabelUnderline.BackColor = Color.FromArgb(217, 217, 217);
            layoutLabelUnderline.Location = new System.Drawing.Point(31, 218);
            layoutLabelUnderline.MouseOverForeColor = Color.Empty;
            layoutLabelUnderline.Name = "layoutLabelUnderline";
            layoutLabelUnderline.Size = new System.Drawing.Size(300, 1);
            layoutLabelUnderline.TabIndex = 68;
            layoutLabelUnderline.MouseDown += Default_MouseDown;
            //
            // fourSectionsLabel
            //
            fourSectionsLabel.BackColor = Color.Transparent;
            fourSectionsLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            fourSectionsLabel.ForeColor = Color.Black;
            fourSectionsLabel.Location = new System.Drawing.Point(55, 228);
            fourSectionsLabel.Name = "fourSectionsLabel";
            fourSectionsLabel.Size = new System.Drawing.Size(275, 14);
            fourSectionsLabel.TabIndex = 63;
            fourSectionsLabel.Text = "4 Sections";
            fourSectionsLabel.TextAlign = ContentAlignment.MiddleLeft;
            fourSectionsLabel.Click += Sect4Label_Click;
            fourSectionsLabel.DoubleClick += Sect4Label_Click;
            //
            // fourSectionsRadioButton
            //
            fourSectionsRadioButton.Checked = true;
            fourSectionsRadioButton.Location = new System.Drawing.Point(31, 228);
            fourSectionsRadioButton.Name = "fourSectionsRadioButton";
            fourSectionsRadioButton.Size = new System.Drawing.Size(14, 14);
            fourSectionsRadioButton.TabIndex = 65;
            fourSectionsRadioButton.TabStop = true;
            fourSectionsRadioButton.UseVisualStyleBackColor = true;
            fourSectionsRadioButton.CheckedChanged += StyleCheckedChanged;
            //
            // eightSectionsRadioButton
            //
            eightSectionsRadioButton.Location = new System.Drawing.Point(31, 252);
            eightSectionsRadioButton.Name = "eightSectionsRadioButton";
            eightSectionsRadioButton.Size = new System.Drawing.Size(14, 14);
            eightSectionsRadioButton.TabIndex = 66;
            eightSectionsRadioButton.TabStop = true;
            eightSectionsRadioButton.UseVisualStyleBackColor = true;
            eightSectionsRadioButton.CheckedChanged += StyleCheckedChanged;
            //
            // eightSectionsLabel
            //
            eightSectionsLabel.BackColor = Color.Transparent;
            eightSectionsLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            eightSectionsLabel.ForeColor = Color.Black;
            eightSectionsLabel.Location = new System.Drawing.Point(55, 252);
            eightSectionsLabel.Name = "eightSectionsLabel";
            eightSectionsLabel.Size = new System.Drawing.Size(275, 14);
            eightSectionsLabel.TabIndex = 67;
            eightSectionsLabel.Text = "8 Sections";
            eightSectionsLabel.TextAlign = ContentAlignment.MiddleLeft;
            eightSectionsLabel.Click += Sect8Label_Click;
            eightSectionsLabel.DoubleClick += Sect8Label_Click;
            //
            // footerPanel
            //
            footerPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            footerPanel.BackColor = Color.White;
            footerPanel.BackgroundImage = Resource.ButtonConfigBottom;
            footerPanel.BackgroundImageLayout = ImageLayout.None;
            footerPanel.Controls.Add(cancelButton);
            footerPanel.Controls.Add(saveButton);
            footerPanel.Location = new System.Drawing.Point(1, 306);
            footerPanel.Name = "footerPanel";
            footerPanel.Size = new System.Drawing.Size(770, 60);
            footerPanel.TabIndex = 13;
            footerPanel.MouseDown += Default_MouseDown;
            //
            // RadialMenuEditor
            //
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(250, 250, 250);
            BackgroundImage = Resource.RadialMenuBack;
            BackgroundImageLayout = ImageLayout.None;
            ClientSize = new System.Drawing.Size(772, 368);
            Controls.Add(eightSectionsLabel);
            Controls.Add(eightSectionsRadioButton);
            Controls.Add(fourSectionsRadioButton);
            Controls.Add(menuName);
            Controls.Add(fourSectionsLabel);
            Controls.Add(layoutLabel);
            Controls.Add(layoutLabelUnderline);
            Controls.Add(menuNameLabel);
            Controls.Add(configurationLabel);
            Controls.Add(configurationLabelUnderline);
            Controls.Add(rmIcon);
            Controls.Add(iconSelectorButton);
            Controls.Add(appNamePanel);
            Controls.Add(footerPanel);
            Controls.Add(closeButton);
            Controls.Add(minimizeButton);
            Controls.Add(windowName);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Location = new System.Drawing.Point(0, 0);
            MaximizeBox = false;
            Name = "RadialMenuEditor";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            MouseDown += Default_MouseDown;
            ((System.ComponentModel.ISupportInitialize)rmIcon).EndInit();
            footerPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion private methods
    }
}
