/*
 * Builds the dialog where the user assigns commands to each button of the current device, with one
 * label picture and one command button per device button, in one to six columns. The columns come
 * from a static table of label keys per product. Products missing from it get the 2D mouse table
 * or have their own labels spread by count. Each label is then looked up in the base configuration
 * XML to get its device, button and parent IDs. OnDeviceChanged drives the sequence: it closes the
 * dialog for unsupported devices, sets the visibility flags, rebuilds the layout and reloads from
 * the profile. RestoreDefaults edits the user buttons XML directly and saves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using System.ComponentModel;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// Button editor for device buttons.  This provides the UI for all
    /// device buttons that the user can edit, the functionality to edit
    /// the buttons, and saves away all changes.
    /// </summary>
    internal class ButtonConfig : AppButtonEditor
    {
        /// <summary>
        /// Maps a product key to columns of button label keys; each inner array is one column drawn
        /// top to bottom. The key "0" is the generic device, and "Standard 2D Mouse" is the
        /// fallback ConstructLayout uses for unlisted 2D mice. A null or empty entry in a column
        /// produces a one-row gap instead of a button.
        /// </summary>
        private static readonly IDictionary<string, string[][]> ButtonLayout = new Dictionary<string, string[][]>();
        /// <summary>
        /// Per-product label image overrides: when a product and label pair is present here,
        /// ConstructLayout uses this bitmap instead of EmbeddedResources.GetButtonLabelBitmap.
        /// </summary>
        private static readonly IDictionary<string, IDictionary<string, Bitmap>> DeviceLabelBitmaps = new Dictionary<string, IDictionary<string, Bitmap>>();
        /// <summary>
        /// Indexed by column count minus one: 1 column picks the small background, 2 the middle, 3
        /// the standard, and 4 to 6 share the wide one. It needs six entries because the generic
        /// layout has six columns.
        /// </summary>
        private static readonly Image[] BackgroundImages = new[] {
            Resource.ButtonConfigBackSmall,
            Resource.ButtonConfigBackMiddle,
            Resource.ButtonConfigBack,
            Resource.ButtonConfigBackWide,
            Resource.ButtonConfigBackWide,
            Resource.ButtonConfigBackWide
        };

        /// <summary>
        /// Backing fields for the bindable visibility properties below; InitializeComponent binds
        /// the Visible of several controls to those properties.
        /// </summary>
        private bool swapRightButtonVisible;
        private bool disableOnScreenDisplayVisible;
        private bool alwaysShowOSDVisible;
        private bool genericDevicePictureVisible;

        private IContainer components;
        private PictureBoxEx Generic3DDevicePicture;
        private PictureBoxEx Generic2DDevicePicture;
        private PictureBoxEx GenericKeyboardPicture;
        private PictureBoxEx GenericNumpadPicture;
        private FlyoutButton SwitchAppcfg;
        private FlyoutButton SwitchButtonBank;
        private FlatCheckBox DisableOnScreenDisplayCheckBox;
        private Label DisableOnScreenDisplayLabel;
        private FlatCheckBox SwapRightButtonCheckBox;
        private Label SwapRightButtonLabel;
        private FlatCheckBox AlwaysShowOSDCheckBox;
        private Label AlwaysShowOSDLabel;
        private ToggleSwitchPanel ActiveSettings;

        /// <summary>
        /// Fills both tables once before first use. Keys must match the value App.ViewModel.Product
        /// returns, because SupportsDevice and ConstructLayout look them up by it.
        /// </summary>
        static ButtonConfig()
        {
            // Three columns of 4, 3 and 8 labels. Every label in any layout must exist under that
            // product's ButtonInfo in the base config, or ConstructLayout throws.
            ButtonLayout["c62b"] = new string[][] { new string[] {  "STR_1",
																		"STR_2",
																		"STR_3",
																		"STR_4" },
                                                  new string[] {    "STR_Menu",
																		"STR_Fit",
																		"STR_Rot" },
                                                   new string[] {   "STR_Esc",
																		"STR_Ctrl",
																		"STR_Alt",
																		"STR_Shift",
																		"STR_T",
																		"STR_R",
																		"STR_F",
																		"STR_RollPlus" } };

            // Two columns of five labels each.
            ButtonLayout["c62c"] = new string[][] { new string[] {  "STR_1",
																		"STR_2",
																		"STR_3",
																		"STR_4",
																		"STR_5" },
                                                  new string[] {    "STR_6",
																		"STR_7",
																		"STR_8",
																		"STR_9",
																		"STR_10" } };

            ButtonLayout["c629"] = new string[][] { new string[] {  "STR_1",
																		"STR_2",
																		"STR_3",
																		"STR_4",
																		"STR_5",
																		"STR_6",
																		"STR_7",
																		"STR_8",
																		"STR_9",
																		"STR_10" },
                                                  new string[] {    "STR_Menu",
																		"STR_Fit",
																		"STR_Plus",
																		"STR_Minus",
																		"STR_Dom",
																		"STR_Rot",
																		"STR_PanZoom" },
                                                  new string[] {    "STR_Esc",
																		"STR_Ctrl",
																		"STR_Alt",
																		"STR_Shift",
																		"STR_T",
																		"STR_L",
																		"STR_R",
																		"STR_F",
																		"STR_B",
																		"STR_Bk",
																		"STR_ISO1",
																		"STR_ISO2",
                                                                        "STR_RollPlus",
                                                                        "STR_RollMinus" } };

            ButtonLayout["c631"] = new string[][] { new string[] {  "STR_1",
																		"STR_2",
																		"STR_3",
																		"STR_4" },
                                                  new string[] {    "STR_Menu",
																		"STR_Fit",
																		"STR_Rot" },
                                                  new string[] {    "STR_Esc",
																		"STR_Ctrl",
																		"STR_Alt",
																		"STR_Shift",
																		"STR_T",
																		"STR_R",
																		"STR_F",
																		"STR_RollPlus" } };

            // Columns of 12, 9 and 18 labels; the 18-label column sets the dialog height. Traced:
            // 171 + 18 × 34 + 7 = 790, plus 78 gives a height of 868. The width is 551 + 230 + 31
            // = 812.
            ButtonLayout["c633"] = new string[][] { new string[] {  "STR_1",
																		"STR_2",
																		"STR_3",
																		"STR_4",
																		"STR_5",
																		"STR_6",
																		"STR_7",
																		"STR_8",
																		"STR_9",
																		"STR_10",
																		"STR_11",
																		"STR_12" },
                                                  new string[] {    "STR_Esc",
																		"STR_Tab",
																		"STR_Shift",
																		"STR_Ctrl",
																		"STR_Alt",
																		"STR_Space",
                                                                        "STR_Enter",
                                                                        "STR_Delete",
																		"STR_Menu" },
                                                  new string[] {    "STR_View_1",
                                                                      "STR_Save_View_1",
                                                                      "STR_View_2",
                                                                      "STR_Save_View_2",
                                                                      "STR_View_3",
                                                                      "STR_Save_View_3",
                                                                      "STR_RollPlus",
                                                                      "STR_RollMinus",
                                                                      "STR_T",
																	    "STR_B",
																	    "STR_F",
																	    "STR_Bk",
                                                                        "STR_R",
                                                                      "STR_L",
																	    "STR_Rot",
																	    "STR_ISO1",
																	    "STR_ISO2",
																        "STR_Fit" } };

            ButtonLayout["c638"] = new string[][] { new string[] {  "STR_1",
																		"STR_2",
																		"STR_3",
																		"STR_4" },
                                                  new string[] {    "STR_Menu",
																		"STR_Fit",
																		"STR_Rot" },
                                                  new string[] {    "STR_Esc",
																		"STR_Ctrl",
																		"STR_Alt",
																		"STR_Shift",
																		"STR_T",
																		"STR_R",
																		"STR_F",
																		"STR_RollPlus" } };

            ButtonLayout["c63c"] = new string[][] { new string[] {  "STR_1",
																		"STR_2",
																		"STR_3",
																		"STR_4",
																		"STR_5",
																		"STR_6",
																		"STR_7",
																		"STR_8",
																		"STR_9",
																		"STR_10",
																		"STR_11",
																		"STR_12" },
                                                  new string[] {    "STR_Esc",
																		"STR_Tab",
																		"STR_Shift",
																		"STR_Ctrl",
																		"STR_Alt",
																		"STR_Space",
                                                                        "STR_Enter",
                                                                        "STR_Delete",
																		"STR_Menu" },
                                                  new string[] {    "STR_Views", "STR_SaveViews",
																		"STR_ISO1",
																		"STR_ISO2",
                                                                        "STR_RollPlus",
                                                                      "STR_RollMinus",
                                                                      "STR_T",
																	    "STR_B",
																	    "STR_F",
																	    "STR_Bk",
																	    "STR_R",
																	    "STR_L",
																	    "STR_Rot",
																        "STR_Normal",
																	    "STR_Fit"} };

            // Standard 2D Mouse
            ButtonLayout["Standard 2D Mouse"] = new string[][] {
                new string[] {  "STR_V2DK_RADIALMENU", "STR_V2DK_WHEEL", "STR_V2DK_MIDDLE"}, 
                new string[] {  "STR_V2DK_FORWARD", "STR_V2DK_BACKWARD" }
            };

            // Three columns of four function keys; the next product key uses the same arrangement.
            ButtonLayout["c664"] = new string[][] {
                new string[] {  "STR_V3DX_F1", "STR_V3DX_F2", "STR_V3DX_F3", "STR_V3DX_F4" }, 
                new string[] {  "STR_V3DX_F5", "STR_V3DX_F6", "STR_V3DX_F7", "STR_V3DX_F8" },
                new string[] {  "STR_V3DX_F9", "STR_V3DX_F10", "STR_V3DX_F11", "STR_V3DX_F12" }
            };

            ButtonLayout["c668"] = new string[][] {
                new string[] {  "STR_V3DX_F1", "STR_V3DX_F2", "STR_V3DX_F3", "STR_V3DX_F4" }, 
                new string[] {  "STR_V3DX_F5", "STR_V3DX_F6", "STR_V3DX_F7", "STR_V3DX_F8" },
                new string[] {  "STR_V3DX_F9", "STR_V3DX_F10", "STR_V3DX_F11", "STR_V3DX_F12" }
            };

            // Generic device
            ButtonLayout["0"] = new string[][] {
                new[] {  "STR_V3DK_MENU_1", "STR_V3DK_MENU_2", "STR_V3DK_1", "STR_V3DK_2", "STR_V3DK_3", "STR_V3DK_4", "STR_V3DK_5", "STR_V3DK_6", "STR_V3DK_7", "STR_V3DK_8", "STR_V3DK_9", "STR_V3DK_10", "STR_V3DK_11", "STR_V3DK_12", "STR_V3DK_FIT", "STR_V3DK_MENU" }, 
                new[] {  "STR_V3DK_VIEW_1", "STR_V3DK_SAVE_VIEW_1", "STR_V3DK_VIEW_2", "STR_V3DK_SAVE_VIEW_2", "STR_V3DK_VIEW_3", "STR_V3DK_SAVE_VIEW_3", "STR_V3DK_TOP", "STR_V3DK_BOTTOM", "STR_V3DK_FRONT", "STR_V3DK_BACK", "STR_V3DK_RIGHT", "STR_V3DK_LEFT", "STR_V3DK_ROLL_CW", "STR_V3DK_ROLL_CCW", "STR_V3DK_ISO1", "STR_V3DK_ISO2" },
                new[] {  "STR_V3DK_ESC", "STR_V3DK_TAB", "STR_V3DK_SHIFT", "STR_V3DK_CTRL", "STR_V3DK_ALT", "STR_V3DK_SPACE", "STR_V3DK_ENTER", "STR_V3DK_DELETE", "STR_V3DK_ROTATE" },
                new[] {  "STR_V3DX_F1", "STR_V3DX_F2", "STR_V3DX_F3", "STR_V3DX_F4", "STR_V3DX_F5", "STR_V3DX_F6", "STR_V3DX_F7", "STR_V3DX_F8", "STR_V3DX_F9", "STR_V3DX_F10", "STR_V3DX_F11", "STR_V3DX_F12" },
                new[] {  "STR_V3DX_NP_F1", "STR_V3DX_NP_F2", "STR_V3DX_NP_F3", "STR_V3DX_NP_F4" },
                new[] {  "STR_V2DK_LEFT", "STR_V2DK_MIDDLE", "STR_V2DK_RIGHT", "STR_V2DK_WHEEL", "STR_V2DK_FORWARD", "STR_V2DK_BACKWARD", "STR_V2DK_RADIALMENU"}
            };

            // Only three products get label bitmap overrides. Any label not listed for a product
            // falls back to the embedded label bitmap.
            DeviceLabelBitmaps["c631"] = new Dictionary<string, Bitmap> {
                { "STR_T", Resource.SmartUI_OtherKey_T_SMP },
                { "STR_R", Resource.SmartUI_OtherKey_R_SMP },
                { "STR_F", Resource.SmartUI_OtherKey_F_SMP },
                { "STR_RollPlus", Resource.SmartUI_OtherKey_ROL__SMP },
            };

            // Same override set as the entry above.
            DeviceLabelBitmaps["c62b"] = new Dictionary<string, Bitmap> {
                { "STR_T", Resource.SmartUI_OtherKey_T_SMP },
                { "STR_R", Resource.SmartUI_OtherKey_R_SMP },
                { "STR_F", Resource.SmartUI_OtherKey_F_SMP },
                { "STR_RollPlus", Resource.SmartUI_OtherKey_ROL__SMP },
            };

            // Overrides one label from the second column and one from the third.
            DeviceLabelBitmaps["c63c"] = new Dictionary<string, Bitmap> {
                { "STR_Delete", Resource.SmartUI_Key_DEL },
                { "STR_Rot", Resource.SmartUI_Key_3D_Lock },
            };
        } // ctor

        /// <summary>
        /// Builds the fixed controls, wires bindings to the shared view model, and then runs the
        /// device-change path once so the first layout exists before the dialog is shown.
        /// </summary>
        public ButtonConfig()
            : base()
        {
            // Initial size only; ConstructLayout replaces it once the device's column count and
            // tallest column are known.
            ClientSize = new Size(812, 635);
            InitializeComponent();

            SuspendLayout();
            // Binds the toggle's On to the negation of AlternateButtonBank: Format inverts the
            // model value for display, and Parse inverts the toggle value back, so On true writes
            // false. OnPropertyChanged pushes each toggle change to the model at once, and the
            // null value is false.
            Binding onBinding = new Binding("On", App.ViewModel, "AlternateButtonBank", true, DataSourceUpdateMode.OnPropertyChanged, false);
            onBinding.Format += (sender, cevent) => cevent.Value = !(bool) cevent.Value;
            onBinding.Parse += (sender, cevent) => cevent.Value = !(bool) cevent.Value;
            ActiveSettings.DataBindings.Add(onBinding);
            ActiveSettings.Text = EmbeddedResources.GetString("AppSpecificButtonBank");

            DisableOnScreenDisplayLabel.Text = EmbeddedResources.GetString("DisableOnScreenDisplay");
            SwapRightButtonLabel.Text = EmbeddedResources.GetString("SwapRightAndMiddleButton");

            // Puts the bank switcher 20 pixels to the right of the application switcher, on the
            // same row. With the designer values (X 31, width 195, Y 57) it lands at (246, 57).
            // This has to follow InitializeComponent, which sets those values.
            SwitchButtonBank.Location = new Point(SwitchAppcfg.Location.X + SwitchAppcfg.Width + 20, SwitchAppcfg.Location.Y);

            AlwaysShowOSDLabel.Text = EmbeddedResources.GetString("AlwaysShowOnScreenDisplay");

            // Unsubscribed in Dispose. The handler refreshes the middle-button label image
            // whenever mouse settings change.
            App.ViewModel.Mouse.PropertyChanged += Mouse_PropertyChanged;

            // Two-way bindings straight to view model properties; the checkboxes keep no separate
            // state.
            DisableOnScreenDisplayCheckBox.DataBindings.Add("Checked", App.ViewModel.OnScreenDisplay, "Disable");
            AlwaysShowOSDCheckBox.DataBindings.Add("Checked", App.ViewModel.OnScreenDisplay, "AlwaysShow");
            SwapRightButtonCheckBox.DataBindings.Add("Checked", App.ViewModel.Mouse, "SwapRight");

            // In edit mode the app-name panel is replaced by two flyout switchers bound to the
            // application and bank names, and the four generic device pictures get their images.
            // The disable-OSD and swap checkboxes are disabled, and their labels follow through
            // their Enabled bindings.
            if (CmdLineArgs.Edit)
            {
                AppNamePanel.Visible = false;
                SwitchAppcfg.Visible = true;
                SwitchAppcfg.DataBindings.Add("OwnerDrawText", App.ViewModel, "ApplicationName");
                SwitchButtonBank.BringToFront();
                SwitchButtonBank.DataBindings.Add("OwnerDrawText", App.ViewModel, "ButtonBankName");
                SwitchButtonBank.Visible = true;
                Generic3DDevicePicture.Image = DeviceHelper.GetDevicePicture("ID_Standard_3D_Mouse");
                Generic2DDevicePicture.Image = DeviceHelper.GetDevicePicture("ID_Standard_2D_Mouse");
                GenericKeyboardPicture.Image = DeviceHelper.GetDevicePicture("ID_Standard_Keyboard");
                GenericNumpadPicture.Image = DeviceHelper.GetDevicePicture("ID_ProductID_C665");
                DisableOnScreenDisplayCheckBox.Enabled = false;
                SwapRightButtonCheckBox.Enabled = false;
            }

            ResumeLayout();

            // Reuses the real device-change path to build the first layout. The forced SwapRight
            // notification comes afterwards, because SetMiddleMouseButtonLabel searches the
            // ButtonData that this layout fills.
            OnDeviceChanged(new DeviceChangedEventArgs(App.ViewModel.Product));
            Mouse_PropertyChanged(App.ViewModel.Mouse, new PropertyChangedEventArgs("SwapRight"));
        } // ctor

        /// <summary>
        /// Set only in OnDeviceChanged; the setter raises PropertyChanged only on a real change.
        /// The four generic pictures bind Visible to it, and ConstructLayout reads it to push the
        /// first row down 62 pixels.
        /// </summary>
        public bool GenericDevicePictureVisible
        {
            get { return genericDevicePictureVisible; }
            private set
            {
                if (genericDevicePictureVisible != value)
                {
                    genericDevicePictureVisible = value;
                    OnPropertyChanged("GenericDevicePictureVisible");
                }
            }
        }

        /// <summary>
        /// True only for 2D mice; it drives the swap checkbox and label through bindings and tells
        /// ConstructLayout to reserve a row for them.
        /// </summary>
        public bool SwapRightButtonVisible
        {
            get { return swapRightButtonVisible; }
            private set
            {
                if (swapRightButtonVisible != value)
                {
                    swapRightButtonVisible = value;
                    OnPropertyChanged("SwapRightButtonVisible");
                }
            }
        }

        /// <summary>
        /// Drives the disable-OSD checkbox and label through bindings; ConstructLayout reserves a
        /// row below column 0 when it is true.
        /// </summary>
        public bool DisableOnScreenDisplayVisible
        {
            get { return disableOnScreenDisplayVisible; }
            private set
            {
                if (disableOnScreenDisplayVisible != value)
                {
                    disableOnScreenDisplayVisible = value;
                    OnPropertyChanged("DisableOnScreenDisplayVisible");
                }
            }
        }

        /// <summary>
        /// Drives the always-show-OSD checkbox and label; OnDeviceChanged sets it before
        /// DisableOnScreenDisplayVisible, which depends on it.
        /// </summary>
        public bool AlwaysShowOSDVisible
        {
            get { return alwaysShowOSDVisible; }
            private set
            {
                if (alwaysShowOSDVisible != value)
                {
                    alwaysShowOSDVisible = value;
                    OnPropertyChanged("AlwaysShowOSDVisible");
                }
            }
        }

        /// <summary>
        /// Converts the device ID to a product ID and accepts 2D mice, 3D mice and any product with
        /// a fixed layout entry. For any other device, OnDeviceChanged closes the dialog.
        /// </summary>
        public static bool SupportsDevice(string deviceId)
        {
            string productId = DeviceHelper.ConvertDeviceIDToPID(deviceId);
            return DeviceHelper.Is2DMouse(productId) || DeviceHelper.Is3DMouse(productId) || ButtonLayout.ContainsKey(productId);
        } // SupportsDevice()

        /// <summary>
        /// Order matters here: the flags below must be set before ConstructLayout reads them, and
        /// the layout must exist before the profile update runs.
        /// </summary>
        protected override void OnDeviceChanged(DeviceChangedEventArgs eventArgs)
        {
            // Closes any open command flyout first, because the command buttons are about to be
            // replaced.
            CloseCommandsFlyout();

            base.OnDeviceChanged(eventArgs);

            // Product "0" converts to a device ID like any other; it is listed in ButtonLayout, so
            // the generic device passes SupportsDevice.
            string deviceId = DeviceHelper.ConvertPIDToDeviceID(eventArgs.ProductId);
            if (!SupportsDevice(deviceId))
            {
                // An unsupported device closes the dialog with DialogResult.None and skips the
                // layout entirely.
                Close(DialogResult.None);
                return;
            }

            // For generic device, hide main device picture, but show device type picture, which varies
            // according to device type.
            if (eventArgs.ProductId == "0")
            {
                // The visibility flag set here also shifts the first button row down in
                // ConstructLayout, leaving room for the generic device pictures.
                DevicePicture.Visible = false;
                GenericDevicePictureVisible = true;
            }
            else
            {
                DevicePicture.Visible = true;
                GenericDevicePictureVisible = false;
            }

            // The bank toggle is shown only for devices that support an alternate button bank.
            ActiveSettings.Visible = DeviceHelper.HasSupportForAlternateButtonBank(deviceId);
            SwapRightButtonVisible = DeviceHelper.Is2DMouse(eventArgs.ProductId);
            AlwaysShowOSDVisible = DeviceHelper.IsKeyboardDevice(deviceId) || DeviceHelper.Is2DMouseDevice(deviceId);
            // The disable checkbox appears only when the product has an on-screen display and the
            // always-show box is hidden, so at most one of the two OSD options shows. It must
            // follow the line above.
            DisableOnScreenDisplayVisible = DeviceHelper.HasOnScreenDisplay(eventArgs.ProductId) && !AlwaysShowOSDVisible;

            // Removes the old device's controls and builds the new ones, which replaces
            // ButtonData.
            ConstructLayout();

            // Runs after ConstructLayout, so ButtonData already holds the new device's buttons
            // when the profile update runs.
            UpdateViewFromProfileAsync();
        } // OnDeviceChanged()

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        } // OnPaint()

        /// <summary>
        /// Update paints any pending regions at once; Invalidate then marks the whole client area
        /// for a full repaint at the new size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            Update();
            Invalidate();
        } // OnSizeChanged()

        /// <summary>
        /// The handler removal matters because the view model is reached through App; its event
        /// would otherwise keep a reference to this dialog after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                App.ViewModel.Mouse.PropertyChanged -= Mouse_PropertyChanged;

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        } // Dispose()

        // Commit functionality directly to the XML
        protected override void RestoreDefaults()
        {
            // Distinct DeviceIDs of the buttons currently shown, in first-seen order, so each
            // device's XML is reset once even when several buttons share a device.
            List<string> deviceIds = ButtonData.GroupBy(x => x.DeviceID).Select(x => x.First().DeviceID).ToList();
            foreach (string deviceId in deviceIds)
            {
                // find device with ID, append button banks with button,
                //   remove button bank
                XmlNode deviceNode = UserButtonsDoc.DocumentElement.SelectSingleNode(String.Format("Devices/Device[ID='{0}']", deviceId));
                // A device with no node in the user XML has nothing to reset and is skipped.
                if (deviceNode != null)
                {
                    // Action IDs are collected before the bank is removed, because they can't be
                    // read afterwards; the Contains check keeps each ID once, so it is removed
                    // once.
                    List<string> removedActionIds = new List<string>();

                    XmlNodeList nodes = UserButtonsDoc.DocumentElement.SelectNodes(String.Format(XMLDocs.XPathCustomFormatter, "Devices/Device[ID={0:V}]/ButtonBank[ID={1:V}]/Button/Output/ActionID", deviceId, ButtonBank));
                    foreach (XmlNode node in nodes)
                    {
                        if (!removedActionIds.Contains(node.InnerText))
                        {
                            removedActionIds.Add(node.InnerText);
                        }
                    }

                    // Only the bank matching the current ButtonBank is removed; other banks of the
                    // same device stay in the XML.
                    XmlNode buttonBank = UserButtonsDoc.DocumentElement.SelectSingleNode(String.Format(XMLDocs.XPathCustomFormatter, "Devices/Device[ID={0:V}]/ButtonBank[ID={1:V}]", deviceId, ButtonBank));
                    if (buttonBank != null)
                    {
                        deviceNode.RemoveChild(buttonBank);
                    }


                    // Each collected action is removed after its bank is gone.
                    foreach (string actionId in removedActionIds)
                    {
                        RemoveButtonAction(actionId);
                    }

                    // Also remove on screen display node for this device
                    XmlNode osdNode = UserButtonsDoc.SelectSingleNode(String.Format("/AppCfg/Devices/Device[ID='{0}']/Settings/OnScreenDisplay", deviceId));
                    if (osdNode != null)
                    {
                        osdNode.Prune();
                    }
                }
            }

            // Just reset all
            for (int i = 0; i < ButtonData.Length; ++i)
            {
                // The Modified flags of every shown button are cleared, and then the XML is saved
                // once for all devices.
                ButtonData[i].Modified = false;
            }

            UserButtonsDoc.Save();
        } // RestoreDefaults()

        /// <summary>
        /// Toggling the checkbox pushes the change to the view model through its Checked binding,
        /// so clicking the label acts like clicking the box.
        /// </summary>
        private void DisableOnScreenDisplayLabel_Click(object sender, EventArgs e)
        {
            DisableOnScreenDisplayCheckBox.Checked = !DisableOnScreenDisplayCheckBox.Checked;
        }

        private void AlwaysShowOSDLabel_Click(object sender, EventArgs e)
        {
            AlwaysShowOSDCheckBox.Checked = !AlwaysShowOSDCheckBox.Checked;
        }

        /// <summary>
        /// Rebuilds every button row for App.ViewModel.Product. It chooses column contents, creates
        /// a label picture and a command button per label, places the option checkboxes under
        /// column 0, then sizes the form and picks its background from the column count.
        /// </summary>
        private void ConstructLayout()
        {
            SuspendLayout();

            // Detaches the previous device's controls; ButtonData can be null before the first
            // layout.
            if (ButtonData != null)
            {
                for (int i = 0; i < ButtonData.Length; ++i)
                {
                    Controls.Remove(ButtonData[i].NameLabel);
                    Controls.Remove(ButtonData[i].CommandButton);
                }
            }

            string[][] layout;

            // Fixed table first, then the 2D mouse table, then a count-based split of the
            // product's own labels.
            if (!ButtonLayout.TryGetValue(App.ViewModel.Product, out layout))
            {
                // Try to guess layout from button labels for this device
                if (DeviceHelper.Is2DMouse(App.ViewModel.Product))
                {
                    // Fall back to mouse layout
                    layout = ButtonLayout["Standard 2D Mouse"];
                }
                else
                {
                    // Spread the labels over one to six columns depending on the number of buttons
                    List<string> labels = DeviceHelper.GetProductButtonLabels(App.ViewModel.Product);

                    // One column for under 4 labels, two for under 15, three for under 40,
                    // otherwise six. Traced: 10 labels give 2 columns of (10 + 1) / 2 = 5. 20
                    // labels give 3 columns of 7, 7 and 6. 50 labels give 6 columns of 9, 9, 9, 9,
                    // 9 and 5.
                    int columnCount = 6;

                    if (labels.Count < 4) { columnCount = 1; } else if (labels.Count < 15) { columnCount = 2; } else if (labels.Count < 40) { columnCount = 3; }

                    layout = new string[columnCount][];
                    // Ceiling division, so the earlier columns are full and only the last one is
                    // short.
                    int itemsPerColumn = (labels.Count + columnCount - 1) / columnCount;
                    for (int i = 0; i < columnCount; ++i)
                    {
                        int index = i * itemsPerColumn;
                        int columnSize = labels.Count - index;
                        if (columnSize > itemsPerColumn) columnSize = itemsPerColumn;
                        layout[i] = new string[columnSize];
                        for (int j = 0; j < columnSize; ++j)
                        {
                            layout[i][j] = labels[index + j];
                        }
                    }
                }
            }

            // The array is sized for every entry, including empty ones; the loop shrinks it for
            // each empty label.
            int totalItems = layout.Sum(column => column.Length);
            int totalColumns = layout.Length;
            ButtonData = new UIButtonData[totalItems];

            // Rows start at Y 171, or at 233 when the generic pictures are shown (they sit at Y
            // 140 and are 80 high). Columns 0 to 2 are 260 pixels apart, and the last three sit at
            // 842, 1133 and 1424, matching the keyboard, numpad and 2D pictures above them.
            int firstRowY = 171;
            if (GenericDevicePictureVisible) firstRowY += 62;
            var rowOffsets = new[] { new Point(31, firstRowY), new Point(291, firstRowY), new Point(551, firstRowY), 
                                     new Point(842, firstRowY), new Point(1133, firstRowY), new Point(1424, firstRowY) };
            // Extra pixels added under each column after its last row.
            int columnBreak = 7;

            int buttonDataIndex = 0;
            for (int i = 0; i < totalColumns; ++i)
            {
                int columnItems = layout[i].Length;
                for (int j = 0; j < columnItems; ++j)
                {
                    string label = layout[i][j];

                    // An empty label drops one slot from the end of ButtonData and leaves a
                    // 34-pixel gap in the column. buttonDataIndex isn't advanced, so later buttons
                    // still fill slots in order.
                    if (String.IsNullOrEmpty(label))
                    {
                        // Remove unused element
                        UIButtonData[] buttonData = ButtonData;
                        Array.Resize(ref buttonData, buttonData.Length - 1);
                        ButtonData = buttonData;
                        rowOffsets[i].Y += 34;

                        continue;
                    }

                    // A label missing from the product's ButtonInfo throws KeyNotFoundException
                    // and abandons the rest of the layout.
                    XmlNode buttonInfoNode = XMLDocs.BaseCfg.SelectSingleNode(String.Format("/BaseCfg/Devices/Device[ProductID='{0}']/ButtonInfo/Button[Label='{1}']", App.ViewModel.Product, label));

                    if (buttonInfoNode == null)
                    {
                        throw new KeyNotFoundException(String.Format("Device '{0}' has no button '{1}' in base config", App.ViewModel.Product, label));
                    }

                    // The device ID comes from the Device element two levels up (Button,
                    // ButtonInfo, Device). ButtonID and the device ID are read without a null
                    // check below, while a missing ParentID only gives a null V3DKID.
                    XmlNode deviceIdNode = buttonInfoNode.SelectSingleNode("../../ID");
                    XmlNode buttonIdNode = buttonInfoNode.SelectSingleNode("./ButtonID");
                    XmlNode parentIdNode = buttonInfoNode.SelectSingleNode("./ParentID");

                    // Checks both levels of the override table, so a product with overrides can
                    // still use embedded images for its other labels.
                    bool hasLabelBitmap = DeviceLabelBitmaps.ContainsKey(App.ViewModel.Product) && DeviceLabelBitmaps[App.ViewModel.Product].ContainsKey(label);

                    PictureBox nameLabel = new PictureBox {
                        Image = hasLabelBitmap ? DeviceLabelBitmaps[App.ViewModel.Product][label] : EmbeddedResources.GetButtonLabelBitmap(label),
                        Location = rowOffsets[i],
                        Size = new Size(40, 28),
                    };
                    nameLabel.MouseDown += BaseEditor_MouseDown;

                    // Tag holds this button's slot in ButtonData, which comes after any skipped
                    // empty labels. Buttons start 10 pixels right of their 40-pixel label: in
                    // column 0 that is 81 to 261, leaving 30 pixels before the next column at 291.
                    FlyoutButton commandButton = new FlyoutButton
                    {
                        BackColor = Color.White,
                        Enabled = !ReadOnly,
                        Font = new Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0))),
                        Size = new Size(180, 28),
                        TabStop = false,
                        Tag = buttonDataIndex,
                        TextAlign = ContentAlignment.MiddleLeft,
                        UseVisualStyleBackColor = true,
                        Location = new Point(nameLabel.Right + 10, rowOffsets[i].Y),
                    };
                    commandButton.FlatAppearance.MouseOverBackColor = Color.White;
                    commandButton.FlatAppearance.MouseDownBackColor = Color.White;
                    commandButton.FlatAppearance.BorderColor = Color.FromArgb(0xD9, 0xD9, 0xD9);
                    commandButton.Click += CommandButton_Click;

                    Controls.Add(nameLabel);
                    Controls.Add(commandButton);

                    // ButtonData carries the button's device and button IDs from the base config,
                    // its two controls and its parent ID; SetMiddleMouseButtonLabel finds entries
                    // by V3DKID.
                    ButtonData[buttonDataIndex] = new UIButtonData
                    {
                        ButtonID = buttonIdNode.InnerText,
                        CommandButton = commandButton,
                        DeviceID = deviceIdNode.InnerText,
                        Modified = false,
                        NameLabel = nameLabel,
                        V3DKID = parentIdNode?.InnerText,
                    };
                    buttonDataIndex++;

                    // Row pitch is 34 pixels: 28-pixel controls plus a 6-pixel gap.
                    rowOffsets[i].Y += 34;
                }

                rowOffsets[i].Y += columnBreak;
            }

            const int CheckBoxSpacing = 20;

            // Option checkboxes start 9 pixels below column 0, and each shown one takes 20 pixels
            // and moves column 0's bottom so the form height includes it. Example: four buttons
            // end at 171 + 136 + 7 = 314, so the first checkbox sits at 323 and the column ends at
            // 343.
            int additionalControlTop = rowOffsets[0].Y + 9;

            if (SwapRightButtonVisible)
            {
                SwapRightButtonCheckBox.Top = additionalControlTop;
                SwapRightButtonLabel.Top = additionalControlTop;
                // The swap option's wording depends on whether the product is left-handed.
                SwapRightButtonLabel.Text = DeviceHelper.IsLeftHanded(App.ViewModel.Product) ? EmbeddedResources.GetString("SwapLeftAndRightButtons") : EmbeddedResources.GetString("SwapMiddleAndRightButtons");
                additionalControlTop += CheckBoxSpacing;
                rowOffsets[0].Y = additionalControlTop;
            }

            if (DisableOnScreenDisplayVisible)
            {
                DisableOnScreenDisplayCheckBox.Top = additionalControlTop;
                DisableOnScreenDisplayLabel.Top = additionalControlTop;
                additionalControlTop += CheckBoxSpacing;
                rowOffsets[0].Y = additionalControlTop;
            }

            if (AlwaysShowOSDVisible)
            {
                AlwaysShowOSDCheckBox.Top = additionalControlTop;
                AlwaysShowOSDLabel.Top = additionalControlTop;
                additionalControlTop += CheckBoxSpacing;
                rowOffsets[0].Y = additionalControlTop;
            }

            ResumeLayout(false);

            // Height is the lowest column bottom plus 78. Width is the last column's X plus 261; a
            // single column also adds the device picture's width.
            int maxHeight = rowOffsets.Max(column => column.Y);
            Size newSize = new Size(rowOffsets[totalColumns - 1].X + 230 + 31, maxHeight + 78);
            if (totalColumns == 1)
            {
                newSize.Width += DevicePicture.Width;
            }

            // Select background image
            if (Size != newSize)
            {
                // Background follows the column count through the table's index rule; it changes
                // only when the size differs.
                BackgroundImage = BackgroundImages[totalColumns - 1];
                Size = newSize;

                // If the form didn't take the new size, such as when a smaller MaximumSize is in
                // force, MaximumSize is raised to newSize and the size is applied again.
                if (Size != newSize)
                {
                    MaximumSize = newSize;
                    Size = newSize;
                }
            }
        } // ConstructLayout()

        private void SwapRightButtonLabel_Click(object sender, EventArgs e)
        {
            SwapRightButtonCheckBox.Checked = !SwapRightButtonCheckBox.Checked;
        }

        private void SwapRightButtonCheckBox_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void Mouse_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetMiddleMouseButtonLabel();
        }

        /// <summary>
        /// Array.Exists visits elements in order, and the lambda stores each one in button, so
        /// after a match button holds the matching entry. Layouts without a middle button return
        /// unchanged. Left-handed mice, or right-handed ones without SwapRight, show the middle
        /// icon; only right-handed with SwapRight shows the right icon.
        /// </summary>
        private void SetMiddleMouseButtonLabel()
        {
            UIButtonData button = null;
            if (!Array.Exists(ButtonData, x => { button = x; return x.V3DKID == "V2DK_MIDDLE"; }))
                return;
            
            if (App.ViewModel.Mouse.LeftHanded || !App.ViewModel.Mouse.SwapRight)
            {
                button.NameLabel.Image = Resource.SmartUI_V2DKey_Middle;
            }
            else if (App.ViewModel.Mouse.SwapRight)
            {
                button.NameLabel.Image = Resource.SmartUI_V2DKey_Right;
            }
        } // SetMiddleMouseButtonLabel()

        /// <summary>
        /// The flyout opens 10 pixels right of the switcher and 13 pixels above its vertical
        /// centre. The point is converted to screen coordinates and passed through CheckScreenEdges
        /// before showing.
        /// </summary>
        private void SwitchAppcfg_Click(object sender, EventArgs e)
        {
            var appLocation = new Point(SwitchAppcfg.Right + 10, SwitchAppcfg.Top + SwitchAppcfg.Height / 2 - 13);
            AppcfgFlyout.Location = MainPanel.CheckScreenEdges(PointToScreen(appLocation), AppcfgFlyout.Size, this);
            AppcfgFlyout.Show(this);
        }

        /// <summary>
        /// Same placement rule as the application flyout, anchored to the bank switcher.
        /// </summary>
        private void SwitchButtonBank_Click(object sender, EventArgs e)
        {
            var bbLocation = new Point(SwitchButtonBank.Right + 10, SwitchButtonBank.Top + SwitchButtonBank.Height / 2 - 13);
            ButtonBankFlyout.Location = MainPanel.CheckScreenEdges(PointToScreen(bbLocation), ButtonBankFlyout.Size, this);
            ButtonBankFlyout.Show(this);
        }

        /// <summary>
        /// Mouse-downs on the toggle panel are forwarded to the base editor's handler.
        /// </summary>
        private void ButtonConfig_MouseDown(object sender, MouseEventArgs e)
        {
            BaseMouseDown(sender, e);
        }

        private void ActiveSettings_StateChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Creates the fixed controls. Visibility of the generic pictures and option rows is bound
        /// to this form's properties, and each option label binds Top and Enabled to its checkbox,
        /// so ConstructLayout only moves the checkboxes. The checkboxes' designer position of Y 216
        /// is overwritten by ConstructLayout whenever they are shown.
        /// </summary>
        private void InitializeComponent()
        {
            Generic3DDevicePicture = new PictureBoxEx();
            Generic2DDevicePicture = new PictureBoxEx();
            GenericKeyboardPicture = new PictureBoxEx();
            GenericNumpadPicture = new PictureBoxEx();
            SwitchAppcfg = new FlyoutButton();
            SwitchButtonBank = new FlyoutButton();
            DisableOnScreenDisplayCheckBox = new FlatCheckBox();
            DisableOnScreenDisplayLabel = new Label();
            SwapRightButtonCheckBox = new FlatCheckBox();
            SwapRightButtonLabel = new Label();
            AlwaysShowOSDCheckBox = new FlatCheckBox();
            AlwaysShowOSDLabel = new Label();
            ActiveSettings = new ToggleSwitchPanel();
            ((ISupportInitialize)Generic3DDevicePicture).BeginInit();
            ((ISupportInitialize)Generic2DDevicePicture).BeginInit();
            ((ISupportInitialize)GenericNumpadPicture).BeginInit();
            ((ISupportInitialize)GenericKeyboardPicture).BeginInit();
            ((ISupportInitialize)Generic3DDevicePicture).BeginInit();
            ((ISupportInitialize)Generic2DDevicePicture).BeginInit();
            ((ISupportInitialize)GenericKeyboardPicture).BeginInit();
            ((ISupportInitialize)GenericNumpadPicture).BeginInit();
            SuspendLayout();
            // 
            // Generic3DDevicePicture
            // 
            Generic3DDevicePicture.BackColor = Color.Transparent;
            Generic3DDevicePicture.BackgroundImageLayout = ImageLayout.None;
            Generic3DDevicePicture.DataBindings.Add(new Binding("Visible", this, "GenericDevicePictureVisible", true));
            Generic3DDevicePicture.ImeMode = ImeMode.NoControl;
            Generic3DDevicePicture.Location = new Point(31, 140);
            Generic3DDevicePicture.Name = "Generic3DDevicePicture";
            Generic3DDevicePicture.Size = new Size(133, 80);
            Generic3DDevicePicture.SizeMode = PictureBoxSizeMode.Zoom;
            Generic3DDevicePicture.TabIndex = 30;
            Generic3DDevicePicture.TabStop = false;
            // 
            // GenericNumpadPicture
            // 
            GenericNumpadPicture.BackColor = Color.Transparent;
            GenericNumpadPicture.BackgroundImageLayout = ImageLayout.None;
            GenericNumpadPicture.DataBindings.Add(new Binding("Visible", this, "GenericDevicePictureVisible", true));
            GenericNumpadPicture.ImeMode = ImeMode.NoControl;
            GenericNumpadPicture.Location = new Point(1133, 140);
            GenericNumpadPicture.Name = "GenericNumpadPicture";
            GenericNumpadPicture.Size = new Size(133, 80);
            GenericNumpadPicture.SizeMode = PictureBoxSizeMode.Zoom;
            GenericNumpadPicture.TabIndex = 30;
            GenericNumpadPicture.TabStop = false;
            // 
            // Generic2DDevicePicture
            // 
            Generic2DDevicePicture.BackColor = Color.Transparent;
            Generic2DDevicePicture.BackgroundImageLayout = ImageLayout.None;
            Generic2DDevicePicture.DataBindings.Add(new Binding("Visible", this, "GenericDevicePictureVisible", true));
            Generic2DDevicePicture.ImeMode = ImeMode.NoControl;
            Generic2DDevicePicture.Location = new Point(1424, 140);
            Generic2DDevicePicture.Name = "Generic2DDevicePicture";
            Generic2DDevicePicture.Size = new Size(133, 80);
            Generic2DDevicePicture.SizeMode = PictureBoxSizeMode.Zoom;
            Generic2DDevicePicture.TabIndex = 31;
            Generic2DDevicePicture.TabStop = false;

            // 
            // GenericKeyboardPicture
            // 
            GenericKeyboardPicture.BackColor = Color.Transparent;
            GenericKeyboardPicture.BackgroundImageLayout = ImageLayout.None;
            GenericKeyboardPicture.DataBindings.Add(new Binding("Visible", this, "GenericDevicePictureVisible", true));
            GenericKeyboardPicture.ImeMode = ImeMode.NoControl;
            GenericKeyboardPicture.Location = new Point(842, 140);
            GenericKeyboardPicture.Name = "GenericKeyboardPicture";
            GenericKeyboardPicture.Size = new Size(133, 80);
            GenericKeyboardPicture.SizeMode = PictureBoxSizeMode.Zoom;
            GenericKeyboardPicture.TabIndex = 30;
            GenericKeyboardPicture.TabStop = false;
            // 
            // DisableOnScreenDisplayCheckBox
            // 
            DisableOnScreenDisplayCheckBox.DataBindings.Add(new Binding("Visible", this, "DisableOnScreenDisplayVisible", true, DataSourceUpdateMode.OnPropertyChanged));
            DisableOnScreenDisplayCheckBox.Location = new Point(31, 216);
            DisableOnScreenDisplayCheckBox.Name = "DisableOnScreenDisplayCheckBox";
            DisableOnScreenDisplayCheckBox.Size = new Size(14, 14);
            DisableOnScreenDisplayCheckBox.TabIndex = 58;
            DisableOnScreenDisplayCheckBox.UseVisualStyleBackColor = true;
            // 
            // DisableOnScreenDisplayLabel
            // 
            DisableOnScreenDisplayLabel.AutoEllipsis = true;
            DisableOnScreenDisplayLabel.BackColor = Color.Transparent;
            DisableOnScreenDisplayLabel.DataBindings.Add(new Binding("Top", DisableOnScreenDisplayCheckBox, "Top", true));
            DisableOnScreenDisplayLabel.DataBindings.Add(new Binding("Enabled", DisableOnScreenDisplayCheckBox, "Enabled", true));
            DisableOnScreenDisplayLabel.DataBindings.Add(new Binding("Visible", this, "DisableOnScreenDisplayVisible", true));
            DisableOnScreenDisplayLabel.Font = new Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, 0);
            DisableOnScreenDisplayLabel.ForeColor = Color.Black;
            DisableOnScreenDisplayLabel.Location = new Point(55, 0);
            DisableOnScreenDisplayLabel.Name = "DisableOnScreenDisplayLabel";
            DisableOnScreenDisplayLabel.Size = new Size(220, 14);
            DisableOnScreenDisplayLabel.TabIndex = 59;
            DisableOnScreenDisplayLabel.TextAlign = ContentAlignment.MiddleLeft;
            DisableOnScreenDisplayLabel.Click += DisableOnScreenDisplayLabel_Click;
            // 
            // SwapRightButtonCheckBox
            // 
            SwapRightButtonCheckBox.DataBindings.Add(new Binding("Visible", this, "SwapRightButtonVisible", true, DataSourceUpdateMode.OnPropertyChanged));
            SwapRightButtonCheckBox.Location = new Point(31, 216);
            SwapRightButtonCheckBox.Name = "SwapRightButtonCheckBox";
            SwapRightButtonCheckBox.Size = new Size(14, 14);
            SwapRightButtonCheckBox.TabIndex = 60;
            SwapRightButtonCheckBox.UseVisualStyleBackColor = true;
            SwapRightButtonCheckBox.CheckStateChanged += SwapRightButtonCheckBox_CheckedChanged;
            // 
            // SwapRightButtonLabel
            // 
            SwapRightButtonLabel.AutoEllipsis = true;
            SwapRightButtonLabel.BackColor = Color.Transparent;
            SwapRightButtonLabel.DataBindings.Add(new Binding("Top", SwapRightButtonCheckBox, "Top", true));
            SwapRightButtonLabel.DataBindings.Add(new Binding("Enabled", SwapRightButtonCheckBox, "Enabled", true));
            SwapRightButtonLabel.DataBindings.Add(new Binding("Visible", this, "SwapRightButtonVisible", true));
            SwapRightButtonLabel.Font = new Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, 0);
            SwapRightButtonLabel.ForeColor = Color.Black;
            SwapRightButtonLabel.Location = new Point(55, 0);
            SwapRightButtonLabel.Name = "SwapRightButtonLabel";
            SwapRightButtonLabel.Size = new Size(220, 14);
            SwapRightButtonLabel.TabIndex = 61;
            SwapRightButtonLabel.TextAlign = ContentAlignment.MiddleLeft;
            SwapRightButtonLabel.Click += SwapRightButtonLabel_Click;
            // 
            // AlwaysShowOSDCheckBox
            // 
            AlwaysShowOSDCheckBox.Checked = true;
            AlwaysShowOSDCheckBox.CheckState = CheckState.Checked;
            AlwaysShowOSDCheckBox.DataBindings.Add(new Binding("Visible", this, "AlwaysShowOSDVisible", true, DataSourceUpdateMode.OnPropertyChanged));
            AlwaysShowOSDCheckBox.Location = new Point(31, 216);
            AlwaysShowOSDCheckBox.Name = "AlwaysShowOSDCheckBox";
            AlwaysShowOSDCheckBox.Size = new Size(14, 14);
            AlwaysShowOSDCheckBox.TabIndex = 62;
            AlwaysShowOSDCheckBox.UseVisualStyleBackColor = true;
            // 
            // AlwaysShowOSDLabel
            // 
            AlwaysShowOSDLabel.AutoEllipsis = true;
            AlwaysShowOSDLabel.BackColor = Color.Transparent;
            AlwaysShowOSDLabel.DataBindings.Add(new Binding("Top", AlwaysShowOSDCheckBox, "Top", true));
            AlwaysShowOSDLabel.DataBindings.Add(new Binding("Enabled", AlwaysShowOSDCheckBox, "Enabled", true));
            AlwaysShowOSDLabel.DataBindings.Add(new Binding("Visible", this, "AlwaysShowOSDVisible", true));
            AlwaysShowOSDLabel.Font = new Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, 0);
            AlwaysShowOSDLabel.ForeColor = Color.Black;
            AlwaysShowOSDLabel.Location = new Point(55, 0);
            AlwaysShowOSDLabel.Name = "AlwaysShowOSDLabel";
            AlwaysShowOSDLabel.Size = new Size(220, 14);
            AlwaysShowOSDLabel.TabIndex = 63;
            AlwaysShowOSDLabel.TextAlign = ContentAlignment.MiddleLeft;
            AlwaysShowOSDLabel.Click += AlwaysShowOSDLabel_Click;
            // 
            // SwitchAppcfg
            //
            SwitchAppcfg.BackColor = Color.White;
            SwitchAppcfg.FlatAppearance.BorderColor = Color.FromArgb(0xD9, 0xD9, 0xD9);
            SwitchAppcfg.FlatAppearance.MouseDownBackColor = Color.White;
            SwitchAppcfg.FlatAppearance.MouseOverBackColor = Color.White;
            SwitchAppcfg.Font = new Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, 0);
            SwitchAppcfg.Location = new Point(31, 57);
            SwitchAppcfg.Name = "SwitchAppcfg";
            SwitchAppcfg.OwnerDrawText = null;
            SwitchAppcfg.ShowIcon = false;
            SwitchAppcfg.Size = new Size(195, 28);
            SwitchAppcfg.SplitImageSeparatorVisible = false;
            SwitchAppcfg.TabIndex = 6;
            SwitchAppcfg.TextAlign = ContentAlignment.MiddleLeft;
            SwitchAppcfg.UseVisualStyleBackColor = true;
            SwitchAppcfg.Visible = false;
            SwitchAppcfg.Click += SwitchAppcfg_Click;
            // 
            // SwitchButtonBank
            //
            SwitchButtonBank.BackColor = Color.Transparent;
            SwitchButtonBank.FlatAppearance.BorderColor = Color.FromArgb(0xD9, 0xD9, 0xD9);
            SwitchButtonBank.FlatAppearance.MouseDownBackColor = Color.Transparent;
            SwitchButtonBank.FlatAppearance.MouseOverBackColor = Color.Transparent;
            SwitchButtonBank.Font = new Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, 0);
            SwitchButtonBank.Location = new Point(54, 56);
            SwitchButtonBank.Name = "SwitchButtonBank";
            SwitchButtonBank.OwnerDrawText = null;
            SwitchButtonBank.ShowIcon = false;
            SwitchButtonBank.Size = new Size(195, 28);
            SwitchButtonBank.SplitImageSeparatorVisible = false;
            SwitchButtonBank.TabIndex = 7;
            SwitchButtonBank.TextAlign = ContentAlignment.MiddleLeft;
            SwitchButtonBank.UseVisualStyleBackColor = true;
            SwitchButtonBank.Visible = false;
            SwitchButtonBank.Click += SwitchButtonBank_Click;
            // 
            // Active Settings Panel
            // 
            ActiveSettings.AutoSize = true;
            ActiveSettings.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ActiveSettings.BackColor = Color.Transparent;
            ActiveSettings.BorderStyle = BorderStyle.None;
            ActiveSettings.Font = new Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, 0);
            ActiveSettings.ForeColor = Color.Black;
            ActiveSettings.Location = new Point(31, 133);
            ActiveSettings.Margin = new Padding(0);
            ActiveSettings.MaximumSize = new Size(0, 18);
            ActiveSettings.Name = "ActiveSettings";
            ActiveSettings.Padding = new Padding(0);
            ActiveSettings.WrapContents = false;
            ActiveSettings.MouseDown += ButtonConfig_MouseDown;
            ActiveSettings.StateChanged += ActiveSettings_StateChanged;
            // 
            // ButtonConfig
            // 
            ClientSize = new Size(812, 635);
            Controls.Add(ActiveSettings);
            Controls.Add(DisableOnScreenDisplayLabel);
            Controls.Add(DisableOnScreenDisplayCheckBox);
            Controls.Add(SwapRightButtonLabel);
            Controls.Add(SwapRightButtonCheckBox);
            Controls.Add(AlwaysShowOSDLabel);
            Controls.Add(AlwaysShowOSDCheckBox);
            Controls.Add(Generic3DDevicePicture);
            Controls.Add(Generic2DDevicePicture);
            Controls.Add(GenericNumpadPicture);
            Controls.Add(GenericKeyboardPicture);
            Controls.Add(SwitchAppcfg);
            Controls.Add(SwitchButtonBank);
            Name = "ButtonConfig";
            Text = "dravaNo Button Editor";
            ((ISupportInitialize)Generic3DDevicePicture).EndInit();
            ((ISupportInitialize)Generic2DDevicePicture).EndInit();
            ((ISupportInitialize)GenericNumpadPicture).EndInit();
            ((ISupportInitialize)GenericKeyboardPicture).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    } // class ButtonConfig
} // namespace BriteZa.SmartUi
