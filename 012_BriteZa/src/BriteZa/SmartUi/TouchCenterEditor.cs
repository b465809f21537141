/*
 * Provides a borderless window for assigning commands to the twelve touch-center buttons of the
 * current device and action set. The constructor binds controls to the ViewModel, builds the
 * twelve label and button pairs into ButtonData, fills the commands flyout and starts loading
 * application commands. On load and on every profile change, UpdateViewFromProfileAsync reads the
 * active application profile's control bank and copies names, action IDs and icons into
 * ButtonData. Clicking a button stores its slot in CurrentButton, which AssignButtonAction and
 * ShortcutEditor_FormClosed then write to. Assignments and restores are saved through
 * UserButtonsDoc, and the restore button stays visible only while a saved bank exists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Xml;
using BriteZa.ProfileServer;
using BriteZa.SVG;
using Binding = System.Windows.Forms.Binding;
using Image = System.Drawing.Image;

namespace BriteZa.SmartUi
{
    internal class TouchCenterEditor : CommandEditorBase
    {
        /// <summary>
        /// Sizes ButtonData, the three arrays in UpdateViewFromProfileAsync and the layout loop, so
        /// TouchCenterLabelImages must hold at least this many entries.
        /// </summary>
        private const int ButtonCount = 12;

        /// <summary>
        /// Indexed directly by slot number, 0 to 11, in ConstructLayout.
        /// </summary>
        private static readonly Image[] TouchCenterLabelImages = new Image[]
        {
            Resource.SmartUI_TouchCenter_Button_T1,
            Resource.SmartUI_TouchCenter_Button_T2,
            Resource.SmartUI_TouchCenter_Button_T3,
            Resource.SmartUI_TouchCenter_Button_T4,
            Resource.SmartUI_TouchCenter_Button_T5,
            Resource.SmartUI_TouchCenter_Button_T6,
            Resource.SmartUI_TouchCenter_Button_T7,
            Resource.SmartUI_TouchCenter_Button_T8,
            Resource.SmartUI_TouchCenter_Button_T9,
            Resource.SmartUI_TouchCenter_Button_T10,
            Resource.SmartUI_TouchCenter_Button_T11,
            Resource.SmartUI_TouchCenter_Button_T12
        };

        /// <summary>
        /// Index 0 is the idle picture restored on mouse leave, and slot n maps to index n + 1, so
        /// hovering slot 11 shows the last entry.
        /// </summary>
        private static readonly Image[] TouchCenterImages = new Image[]
        {
            Resource.SmartUI_TouchCenter_T0,
            Resource.SmartUI_TouchCenter_T1,
            Resource.SmartUI_TouchCenter_T2,
            Resource.SmartUI_TouchCenter_T3,
            Resource.SmartUI_TouchCenter_T4,
            Resource.SmartUI_TouchCenter_T5,
            Resource.SmartUI_TouchCenter_T6,
            Resource.SmartUI_TouchCenter_T7,
            Resource.SmartUI_TouchCenter_T8,
            Resource.SmartUI_TouchCenter_T9,
            Resource.SmartUI_TouchCenter_T10,
            Resource.SmartUI_TouchCenter_T11,
            Resource.SmartUI_TouchCenter_T12
        };

        /// <summary>
        /// Reloaded when SyncID changes and disposed with the form; its callback refreshes the
        /// flyout's commands for the current ActionSet.
        /// </summary>
        private readonly AppCommandsExtLoader appCommandsLoader;

        internal TouchCenterEditor(ViewModel vm)
        {
            this.ViewModel = vm;

            // Must run first, because every later step reads controls it creates.
            this.InitializeComponent();

            // Layout stays suspended while texts, sizes and positions change and ConstructLayout
            // adds 24 controls.
            SuspendLayout();

            // activeSettings.On := this.ViewModel.AlternateButtonBank, but with a flip in the value
            var activeSettingsBinding = new Binding("On", this.ViewModel, "AlternateButtonBank", true, DataSourceUpdateMode.OnPropertyChanged, false);
            // Both directions must invert; if only one did, a round trip would write the toggle's
            // own value back unflipped. With AlternateButtonBank true the toggle shows off, and
            // switching it on parses to false.
            activeSettingsBinding.Format += delegate(object sender, ConvertEventArgs cevent) {
                cevent.Value = !(bool)cevent.Value;
            };
            activeSettingsBinding.Parse += delegate (object sender, ConvertEventArgs cevent) {
                cevent.Value = !(bool)cevent.Value;
            };

            activeSettings.DataBindings.Add(activeSettingsBinding);
            activeSettings.Text = EmbeddedResources.GetString("AppSpecificButtonBank");

            okButton.Text = EmbeddedResources.GetString("Close");
            // Width is the caption plus 60 pixels, and the right edge sits 30 pixels in from the
            // form edge: on a 550-pixel form, a 40-pixel caption gives width 100 and X 420.
            okButton.Width = okButton.MeasureText().Width + 60;
            okButton.Location = new Point(
                this.Width - okButton.Width - 30,
                okButton.Location.Y);

            defaultsButton.Text = EmbeddedResources.GetString("RestoreDefaults");
            defaultsButton.Width = defaultsButton.MeasureText().Width + 60;
            // Placed 10 pixels left of okButton, so okButton must be positioned first; with
            // okButton at X 420 and width 174, this lands at X 236.
            defaultsButton.Location = okButton.Location - new Size(defaultsButton.Width + 10, 0);

            windowName.Text = EmbeddedResources.GetString("TouchCenterEditor");

            appNamePanel.DataBindings.Add("Image", this.ViewModel, "ApplicationIcon");

            this.Device = this.ViewModel.Device;
            // The binding is kept even when the toggle is hidden for devices without an alternate
            // bank.
            activeSettings.Visible = DeviceHelper.HasSupportForAlternateButtonBank(this.Device);
            devicePicture.BackgroundImage = DeviceHelper.GetProductPicture(this.ViewModel.Product);

            this.ViewModel.DeviceChanged += this.ViewModel_DeviceChanged;

            // Fills ButtonData, which OnLoad and every handler below index into.
            this.ConstructLayout();

            this.ResumeLayout(false);

            // ActionSet must be set before the first fill and before the loader callback, since
            // both read it.
            ActionSet = this.ViewModel.ButtonBank;
            // The first fill; the flyout then has the configuration, which the setter below finds
            // unchanged when it is the default one.
            _ = this.CommandsFlyout.FillFlyoutForm(this.ViewModel.ButtonConfigType, ActionSet);
            Configuration = this.ViewModel.ButtonConfigType;
            // Attached only after ActionSet and Configuration have initial values, so no handler
            // case runs against unset state.
            this.ViewModel.PropertyChanged += this.ViewModel_PropertyChanged;

            App.Profile.ProfileChanged += this.Profile_ProfileChanged;
            // Seeded so that the ProfileID case refills the flyout only on a real change.
            this.ProfileID = this.ViewModel.ProfileID;

            // Start loading the available commands as soon as possible.
            this.appCommandsLoader = new AppCommandsExtLoader(this, () => this.CommandsFlyout?.UpdateCommandsFromApplication(this.ActionSet));
            // Not awaited, so the constructor returns without waiting for the load.
            this.appCommandsLoader.LoadAsync(this.ViewModel.SyncID);
            okButton.Focus();
        }

        /// <summary>
        /// Holds -1 until a button is clicked; it is then an index into ButtonData for
        /// AssignButtonAction, GetCurrentActionID and ShortcutEditor_FormClosed.
        /// </summary>
        private int CurrentButton { get; set; } = -1;

        /// <summary>
        /// The last profile ID seen; the ProfileID case compares against it to skip redundant
        /// refills.
        /// </summary>
        private string ProfileID { get; set; } = string.Empty;

        protected ViewModel ViewModel { get; set; }

        protected string Device { get; set; }

        /// <summary>
        /// Returning true lets the form appear without taking activation.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        /// <summary>
        /// One entry per slot, built in ConstructLayout; each index equals the Tag of its
        /// FlyoutButton.
        /// </summary>
        private UIButtonData[] ButtonData { get; set; }

        /// <summary>
        /// The await lets the load event return while images decode, and the buttons are filled
        /// when the read completes.
        /// </summary>
        protected override async void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            await this.UpdateViewFromProfileAsync();
        }

        /// <summary>
        /// Removes every subscription made in the constructor, so App.Profile and the view model
        /// stop holding references to the disposed form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.appCommandsLoader?.Dispose();
                App.Profile.ProfileChanged -= this.Profile_ProfileChanged;
                this.ViewModel.DeviceChanged -= this.ViewModel_DeviceChanged;
                this.ViewModel.PropertyChanged -= this.ViewModel_PropertyChanged;

                this.components?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Replaces the current slot's action: the old ID is removed, the new image, ID and texts
        /// are copied in, and the whole ButtonData set is stored as the control bank for this
        /// device, action set and bank choice. Then actions no bank uses are pruned and the
        /// document is saved.
        /// </summary>
        protected override void AssignButtonAction(AssignButtonActionArgs data)
        {
            var button = this.ButtonData[this.CurrentButton];

            // Must come before the overwrite, because afterwards the old ID is no longer reachable
            // from the button.
            this.RemoveButtonAction(button.ActionID);

            button.Image = data.Image;
            button.ActionID = data.ActionID;
            button.DescriptionText = data.DescriptionText;
            button.Text = data.Text;

            // Passed along so the bank is stored under the bank the toggle currently selects.
            var alternate = this.ViewModel.AlternateButtonBank;

            UserButtonsDoc.AddControlBank(this.Device, this.ActionSet, alternate, this.ButtonData);
            UserButtonsDoc.RemoveOrphanedButtonActions();
            UserButtonsDoc.Save();

            // A saved bank now exists for this action set, so the restore button's visibility is
            // re-evaluated.
            this.UpdateRestoreButtonVisibility();
        }

        protected override string GetCurrentActionID()
        {
            return this.ButtonData[this.CurrentButton].ActionID;
        }

        /// <summary>
        /// Populates the buttons from the profile, restoring the control images and OEM action IDs.
        /// </summary>
        protected async Task UpdateViewFromProfileAsync()
        {
            var profileData = App.Profile.Data;

            if (profileData != null)
            {
                this.appNamePanel.Text = profileData.InfoLine;
            }

            // Three parallel arrays are filled first and copied to the buttons in one pass. Slots
            // that get no data stay null, which clears those buttons.
            var actionNames = new string[ButtonCount];
            var actionIds = new string[ButtonCount];
            var actionImages = new Image[ButtonCount];

            var manager = App.Profile.ProfileManager.Manager;
            var appProfile = manager.get_ActiveAppProfile(this.Device);

            if (appProfile != null)
            {
                // bank is the exact ActionSet match and bank2 the first bank marked Default; the
                // fallback is used only when no exact match is found.
                ControlBank bank = null, bank2 = null;

                foreach (ControlBank aBank in appProfile[this.Device])
                {
                    if (aBank.Id == this.ActionSet)
                    {
                        bank = aBank;
                        break;
                    }

                    if (aBank.Default && bank2 == null)
                    {
                        bank2 = aBank;
                    }
                }

                if (bank == null)
                {
                    bank = bank2;
                }

                if (bank != null)
                {
                    var controls = appProfile.get_Controls(this.Device, bank.Id);

                    if (controls != null)
                    {
                        // Icons are requested at 16 pixels; the control indexer is given the
                        // height as an int.
                        var size = new SizeF(16, 16);
                        var loadImageTasks = new System.Collections.Generic.List<Task>();
                        // Counts only controls that have an action ID, so such controls fill slots
                        // in order: for controls A (no ID), B and C, B lands in slot 0 and C in
                        // slot 1.
                        var index = 0;

                        foreach (ControlInfo control in controls)
                        {
                            var actionId = control.ActionID;

                            if (!string.IsNullOrEmpty(actionId))
                            {
                                actionNames[index] = control.Name;
                                actionIds[index] = actionId;

                                try
                                {
                                    // Only IStream results are decoded, each in its own task
                                    // writing only its own slot, so the tasks never write the same
                                    // element.
                                    if (control[(int)size.Height] is System.Runtime.InteropServices.ComTypes.IStream image)
                                    {
                                        var wrapper = new IStreamWrapper(image);

                                        loadImageTasks.Add(LoadImageIntoArrayAsync(actionImages, index, wrapper, size));
                                    }
                                }
                                catch (InvalidCastException)
                                {
                                    // no image, expected
                                }
                                catch (ArgumentException)
                                {
                                    // image not supported format
                                }

                                // Stops after twelve filled slots, and any further controls are
                                // ignored.
                                if (++index == ButtonCount)
                                {
                                    break;
                                }
                            }
                        }

                        // All decodes finish before the buttons change; a failed decode faults
                        // WhenAll and the exception propagates.
                        await Task.WhenAll(loadImageTasks);
                    }
                }
            }

            // Button writes are batched, and the finally block resumes layout even if a write
            // throws.
            this.SuspendLayout();

            try
            {
                for (int id = 0; id < ButtonCount; id++)
                {
                    this.ButtonData[id].Text = actionNames[id];
                    this.ButtonData[id].ActionID = actionIds[id];
                    this.ButtonData[id].Image = actionImages[id];
                }
            }
            finally
            {
                this.ResumeLayout();
            }

            this.UpdateRestoreButtonVisibility();
        }

        /// <summary>
        /// Stores the decoded image in the given slot of the shared array.
        /// </summary>
        private static async Task LoadImageIntoArrayAsync(Image[] images, int slot, System.IO.Stream stream, SizeF size)
        {
            images[slot] = await BriteZa.SVG.Image.FromStreamAsync(stream, size);
        }

        private void CommandButton_MouseLeave(object sender, EventArgs e)
        {
            this.tcImage.Image = Resource.SmartUI_TouchCenter_T0;
        }

        private void CommandButton_MouseEnter(object sender, EventArgs e)
        {
            if (sender is FlyoutButton button)
            {
                // Tag holds the slot index, and +1 skips the idle picture, so slot 0 shows index 1
                // and slot 11 shows index 12.
                this.tcImage.Image = TouchCenterImages[(int)button.Tag + 1];
            }
        }

        /// <summary>
        /// A device change closes the commands flyout first and then the editor itself.
        /// </summary>
        private void ViewModel_DeviceChanged(object sender, DeviceChangedEventArgs e)
        {
            this.CloseCommandsFlyout();
            this.Close(DialogResult.OK);
        }

        private async void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(this.ViewModel.ButtonConfigType):
                    this.Configuration = this.ViewModel.ButtonConfigType;
                    break;

                // ActionSet is updated before the refill so the flyout loads the new bank.
                case nameof(this.ViewModel.ButtonBank):
                    this.ActionSet = this.ViewModel.ButtonBank;
                    if (this.CommandsFlyout != null)
                    {
                        await this.CommandsFlyout.FillFlyoutForm(this.Configuration, this.ActionSet);
                    }
                    break;

                case nameof(this.ViewModel.ProfileID):
                    if (this.ProfileID != this.ViewModel.ProfileID)
                    {
                        this.ProfileID = this.ViewModel.ProfileID;
                        if (this.CommandsFlyout != null)
                        {
                            await this.CommandsFlyout.FillFlyoutForm(this.Configuration, this.ActionSet);
                        }
                    }
                    break;

                case nameof(this.ViewModel.SyncID):
                    // Reloads only when the loader's sync ID differs, which avoids repeating a
                    // load already done.
                    if (this.appCommandsLoader.CurrentSyncID != this.ViewModel.SyncID)
                    {
                        await this.appCommandsLoader.LoadAsync(this.ViewModel.SyncID);
                    }
                    break;

                case nameof(this.ViewModel.UserButtonsDoc):
                    if (this.CommandsFlyout != null)
                    {
                        await this.CommandsFlyout.FillFlyoutForm(this.Configuration, this.ActionSet);
                    }
                    break;
            }
        }

        /// <summary>
        /// The refresh is passed to InvokeIfRequired with the form as c, followed by Update and
        /// Invalidate to repaint. Exceptions thrown by that call are discarded.
        /// </summary>
        private void Profile_ProfileChanged(object sender, ProfileChangedEventArgs e)
        {
            try
            {
                this.InvokeIfRequired(async c =>
                {
                    await c.UpdateViewFromProfileAsync();

                    c.Update();
                    c.Invalidate();
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds two columns of six: slots 0 to 5 at x 31 and slots 6 to 11 (where left is true)
        /// at x 291, rows 34 pixels apart from y 333. Slot 8 has leftIndex 2, so its label sits at
        /// (291, 401) and its button at (341, 401).
        /// </summary>
        private void ConstructLayout()
        {
            this.ButtonData = new UIButtonData[ButtonCount];

            for (var index = 0; index < ButtonCount; index++)
            {
                var left = index >= 6;
                var leftIndex = left ? index - 6 : index;
                var xPos = left ? 291 : 31;
                var yPos = 333 + (leftIndex * 34);

                var nameLabel = new PictureBox()
                {
                    Location = new Point(xPos, yPos),
                    Size = new Size(40, 28),
                    Image = TouchCenterLabelImages[index],
                    SizeMode = PictureBoxSizeMode.CenterImage
                };

                // Mouse-down on the label goes to BaseMouseDown, as it does on the form's other
                // background controls.
                nameLabel.MouseDown += this.Default_MouseDown;

                // Tag carries the slot index, which the click and hover handlers cast back to int.
                var commandBtn = new FlyoutButton()
                {
                    Tag = index,
                    BackColor = Color.White,
                    Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0),
                    Location = new Point(xPos + 50, yPos),
                    Size = new Size(180, 28),
                    TabStop = false,
                    TextAlign = ContentAlignment.MiddleLeft,
                    UseVisualStyleBackColor = true
                };

                // Binding to the form's CommandsFlyout lets every button follow when the flyout
                // changes.
                commandBtn.DataBindings.Add("Flyout", this, "CommandsFlyout");
                commandBtn.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
                commandBtn.FlatAppearance.MouseOverBackColor = Color.White;
                commandBtn.FlatAppearance.MouseDownBackColor = Color.White;
                commandBtn.Click += this.FlyoutButton_Click;
                commandBtn.MouseEnter += this.CommandButton_MouseEnter;
                commandBtn.MouseLeave += this.CommandButton_MouseLeave;
                this.Controls.Add(nameLabel);
                this.Controls.Add(commandBtn);

                // The number is one-based, so slot 0 becomes TouchCenterButton_1; the same string
                // serves as both V3DKID and ButtonID.
                var v3dkId = String.Format("TouchCenterButton_{0}", index + 1);

                this.ButtonData[index] = new UIButtonData()
                {
                    V3DKID = v3dkId,
                    ButtonID = v3dkId,
                    CommandButton = commandBtn,
                    Modified = false,
                    NameLabel = nameLabel,
                };
            }
        }

        /// <summary>
        /// Records the clicked slot first. With an active flyout, it clears the search filter,
        /// selects the slot's current action, scrolls to it and calls SetRegion. Otherwise it opens
        /// a ShortcutEditor shown against the button.
        /// </summary>
        private void FlyoutButton_Click(object sender, EventArgs e)
        {
            if (sender is FlyoutButton senderButton)
            {
                var tag = (int)senderButton.Tag;

                this.CurrentButton = tag;

                if (senderButton.FlyoutActive)
                {
                    this.CommandsFlyout.ClearSearchFilter();

                    this.CommandsFlyout.TreeView.SelectNode(this.ButtonData[tag].ActionID);

                    this.CommandsFlyout.ScrollToSelection();

                    this.CommandsFlyout.SetRegion();
                }
                else
                {
                    var editor = new ShortcutEditor(senderButton);

                    // The result is handled on FormClosed, which writes to the slot stored in
                    // CurrentButton by this click.
                    editor.FormClosed += ShortcutEditor_FormClosed;
                    editor.Show(senderButton);
                }
            }
        }

        /// <summary>
        /// The slot is updated only when Shortcut is non-null, but SaveShortcut runs either way;
        /// the editor is disposed here because it was shown with Show.
        /// </summary>
        private void ShortcutEditor_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (sender is ShortcutEditor editor)
            {
                if (editor.Shortcut != null)
                {
                    this.ButtonData[this.CurrentButton].ActionID = editor.Text;
                    this.ButtonData[this.CurrentButton].Text = editor.Text;
                    this.ButtonData[this.CurrentButton].Image = editor.Image;
                }

                this.SaveShortcut(editor);

                editor.Dispose();
            }
        }

        private void Close_Click(object sender, EventArgs e)
        {
            this.Close(DialogResult.OK);
        }

        /// <summary>
        /// Deletes this device's saved bank node for the current ActionSet, prunes orphaned actions
        /// and saves. Nothing happens when ActionSet is null or no saved node exists.
        /// </summary>
        private void RestoreDefaults_Click(object sender, EventArgs e)
        {
            if (this.ActionSet == null)
                return;

            // Finds the Device element by ID, with the device string inserted between single
            // quotes.
            var deviceNode = this.UserButtonsDoc.DocumentElement?.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']", this.Device));
            // Uses the same lookup as UpdateRestoreButtonVisibility; the two must match, or the
            // button could show for a node this handler cannot find.
            var sectionNode = deviceNode?.SelectSingleNode(string.Format(UserButtonsDoc.XPathCustomFormatter, "ControlBank[ID={0:V}]", this.ActionSet));

            if (sectionNode is XmlNode)
            {
                this.UserButtonsDoc.RemoveControlBankNode(sectionNode);
                this.UserButtonsDoc.RemoveOrphanedButtonActions();
                this.UserButtonsDoc.Save();
                this.UpdateRestoreButtonVisibility();
            }
        }

        /// <summary>
        /// Visible only when a saved ControlBank exists for this device and action set; hidden when
        /// ActionSet is null or either lookup misses.
        /// </summary>
        private void UpdateRestoreButtonVisibility()
        {
            var enable = false;

            if (this.ActionSet != null)
            {
                var deviceNode = this.UserButtonsDoc.DocumentElement?.SelectSingleNode(string.Format("//Devices/Device[ID='{0}']", this.Device));
                var sectionNode = deviceNode?.SelectSingleNode(string.Format(UserButtonsDoc.XPathCustomFormatter, "ControlBank[ID={0:V}]", this.ActionSet));
                enable = sectionNode is XmlNode;
            }

            this.defaultsButton.Visible = enable;
        }

        private void MinimizeBtn_Click(object sender, EventArgs e)
        {
            this.Minimize();
        }

        /// <summary>
        /// Attached to labels, pictures, panels and the form itself, so all of them route
        /// mouse-down to BaseMouseDown.
        /// </summary>
        private void Default_MouseDown(object sender, MouseEventArgs e)
        {
            this.BaseMouseDown(sender, e);
        }

        private void ActiveSettings_StateChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disposed in Dispose along with the form's other resources.
        /// </summary>
        private System.ComponentModel.IContainer components;
        PictureBox tcImage;
        PictureBox devicePicture;
        FlatButton defaultsButton;
        FlatButton closeButton;
        FlatButton minimizeButton;
        System.Windows.Forms.Panel footerPanel;
        NoPaddingLabel windowName;
        AppNamePanel appNamePanel;
        FlatButton okButton;
        ToggleSwitchPanel activeSettings;

        /// <summary>
        /// The okButton and defaultsButton texts, widths and positions set here are overwritten by
        /// the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.okButton = new BriteZa.SmartUi.FlatButton();
            this.defaultsButton = new BriteZa.SmartUi.FlatButton();
            this.closeButton = new BriteZa.SmartUi.FlatButton();
            this.minimizeButton = new BriteZa.SmartUi.FlatButton();
            this.tcImage = new System.Windows.Forms.PictureBox();
            this.devicePicture = new System.Windows.Forms.PictureBox();
            this.windowName = new BriteZa.SmartUi.NoPaddingLabel();
            this.appNamePanel = new BriteZa.SmartUi.AppNamePanel();
            this.footerPanel = new System.Windows.Forms.Panel();
            this.activeSettings = new BriteZa.SmartUi.ToggleSwitchPanel();
            ((System.ComponentModel.ISupportInitialize)(this.tcImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.devicePicture)).BeginInit();
            this.footerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.BackColor = System.Drawing.Color.White;
            this.okButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.okButton.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.okButton.Image = null;
            this.okButton.ImageMargin = new System.Windows.Forms.Padding(0);
            this.okButton.Location = new System.Drawing.Point(420, 16);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(100, 28);
            this.okButton.TabIndex = 32;
            this.okButton.UseVisualStyleBackColor = false;
            this.okButton.Click += new System.EventHandler(this.Close_Click);
            // 
            // defaultsButton
            // 
            this.defaultsButton.BackColor = System.Drawing.Color.White;
            this.defaultsButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.defaultsButton.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.defaultsButton.Image = null;
            this.defaultsButton.ImageMargin = new System.Windows.Forms.Padding(0);
            this.defaultsButton.Location = new System.Drawing.Point(240, 16);
            this.defaultsButton.Name = "defaultsButton";
            this.defaultsButton.Size = new System.Drawing.Size(174, 28);
            this.defaultsButton.TabIndex = 35;
            this.defaultsButton.UseVisualStyleBackColor = false;
            this.defaultsButton.Click += new System.EventHandler(this.RestoreDefaults_Click);
            // 
            // closeButton
            // 
            this.closeButton.BackColor = System.Drawing.Color.Transparent;
            this.closeButton.FlatAppearance.BorderSize = 0;
            this.closeButton.FlatAppearance.MouseOverImage = global::BriteZa.SmartUi.Resource.SmartUI_BTN_Close_hover;
            this.closeButton.Image = global::BriteZa.SmartUi.Resource.SmartUI_BTN_Close;
            this.closeButton.ImageMargin = new System.Windows.Forms.Padding(0);
            this.closeButton.Location = new System.Drawing.Point(520, 5);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(29, 22);
            this.closeButton.TabIndex = 33;
            this.closeButton.UseVisualStyleBackColor = false;
            this.closeButton.Click += new System.EventHandler(this.Close_Click);
            // 
            // minimizeButton
            // 
            this.minimizeButton.BackColor = System.Drawing.Color.White;
            this.minimizeButton.FlatAppearance.BorderSize = 0;
            this.minimizeButton.FlatAppearance.MouseOverImage = global::BriteZa.SmartUi.Resource.SmartUI_BTN_Min_hover;
            this.minimizeButton.Image = global::BriteZa.SmartUi.Resource.SmartUI_BTN_Min;
            this.minimizeButton.ImageMargin = new System.Windows.Forms.Padding(0);
            this.minimizeButton.Location = new System.Drawing.Point(492, 5);
            this.minimizeButton.Name = "minimizeButton";
            this.minimizeButton.Size = new System.Drawing.Size(29, 22);
            this.minimizeButton.TabIndex = 34;
            this.minimizeButton.UseVisualStyleBackColor = false;
            this.minimizeButton.Click += new System.EventHandler(this.MinimizeBtn_Click);
            // 
            // tcImage
            // 
            this.tcImage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.tcImage.Image = global::BriteZa.SmartUi.Resource.SmartUI_TouchCenter_T0;
            this.tcImage.Location = new System.Drawing.Point(31, 171);
            this.tcImage.Name = "tcImage";
            this.tcImage.Size = new System.Drawing.Size(488, 142);
            this.tcImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.tcImage.TabIndex = 55;
            this.tcImage.TabStop = false;
            this.tcImage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Default_MouseDown);
            // 
            // devicePicture
            // 
            this.devicePicture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.devicePicture.BackColor = System.Drawing.Color.Transparent;
            this.devicePicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.devicePicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.devicePicture.Location = new System.Drawing.Point(338, 41);
            this.devicePicture.Name = "devicePicture";
            this.devicePicture.Size = new System.Drawing.Size(200, 120);
            this.devicePicture.TabIndex = 56;
            this.devicePicture.TabStop = false;
            this.devicePicture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Default_MouseDown);
            // 
            // windowName
            // 
            this.windowName.BackColor = System.Drawing.Color.White;
            this.windowName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.windowName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(133)))), ((int)(((byte)(133)))));
            this.windowName.Location = new System.Drawing.Point(31, 36);
            this.windowName.Margin = new System.Windows.Forms.Padding(0);
            this.windowName.MouseOverForeColor = System.Drawing.Color.Empty;
            this.windowName.Name = "windowName";
            this.windowName.Size = new System.Drawing.Size(367, 20);
            this.windowName.TabIndex = 36;
            this.windowName.Text = "Touch Center Editor";
            this.windowName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Default_MouseDown);
            // 
            // appNamePanel
            // 
            this.appNamePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.appNamePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.appNamePanel.BackColor = System.Drawing.Color.White;
            this.appNamePanel.Image = null;
            this.appNamePanel.Location = new System.Drawing.Point(31, 58);
            this.appNamePanel.Margin = new System.Windows.Forms.Padding(0);
            this.appNamePanel.MaximumSize = new System.Drawing.Size(0, 25);
            this.appNamePanel.Name = "appNamePanel";
            this.appNamePanel.Size = new System.Drawing.Size(367, 25);
            this.appNamePanel.TabIndex = 31;
            this.appNamePanel.Text = "Application Name";
            this.appNamePanel.WrapContents = false;
            this.appNamePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Default_MouseDown);
            // 
            // footerPanel
            // 
            this.footerPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.footerPanel.BackColor = System.Drawing.Color.White;
            this.footerPanel.BackgroundImage = global::BriteZa.SmartUi.Resource.ButtonConfigBottom;
            this.footerPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.footerPanel.Controls.Add(this.okButton);
            this.footerPanel.Controls.Add(this.defaultsButton);
            this.footerPanel.Location = new System.Drawing.Point(1, 567);
            this.footerPanel.Name = "footerPanel";
            this.footerPanel.Size = new System.Drawing.Size(548, 60);
            this.footerPanel.TabIndex = 13;
            this.footerPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Default_MouseDown);
            // 
            // activeSettings
            // 
            this.activeSettings.AutoSize = true;
            this.activeSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.activeSettings.BackColor = System.Drawing.Color.Transparent;
            this.activeSettings.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.activeSettings.ForeColor = System.Drawing.Color.Black;
            this.activeSettings.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.activeSettings.Location = new System.Drawing.Point(31, 133);
            this.activeSettings.Margin = new System.Windows.Forms.Padding(0);
            this.activeSettings.MaximumSize = new System.Drawing.Size(0, 18);
            this.activeSettings.Name = "activeSettings";
            this.activeSettings.On = false;
            this.activeSettings.Size = new System.Drawing.Size(51, 18);
            this.activeSettings.TabIndex = 0;
            this.activeSettings.Text = "On";
            this.activeSettings.WrapContents = false;
            this.activeSettings.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Default_MouseDown);
            // 
            // TouchCenterEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.BackgroundImage = global::BriteZa.SmartUi.Resource.RadialMenuBack;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(550, 628);
            this.Controls.Add(this.activeSettings);
            this.Controls.Add(this.tcImage);
            this.Controls.Add(this.appNamePanel);
            this.Controls.Add(this.footerPanel);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.minimizeButton);
            this.Controls.Add(this.windowName);
            this.Controls.Add(this.devicePicture);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Location = new System.Drawing.Point(0, 0);
            this.MaximizeBox = false;
            this.Name = "TouchCenterEditor";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Default_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.tcImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.devicePicture)).EndInit();
            this.footerPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
