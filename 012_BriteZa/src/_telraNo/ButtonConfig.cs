/*
 * Implements a borderless editor dialog, derived from BaseEditor, that shows one command button
 * for each physical button of the selected device and lets the user assign an action to each from
 * a flyout tree. LoadConfig resolves the button bank, rebuilds the button controls from the static
 * layout table in ConstructButtonList, and fills them from App.Profile data. SaveModifiedButtons
 * writes changed assignments back into the user or global XML config. The flyout tree is rebuilt
 * on a background thread held in m_threadFlyout, from the XML config documents and from extension
 * files matched by sync ID, and file watchers trigger a reload when those files change. Every
 * flyout reload aborts and joins the previous thread before starting a new one, so only one tree
 * fill runs at a time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;

namespace _telraNo
{
    /// <summary>
    /// Holds per-dialog state for one profile and a list of devices; currentDevice indexes both
    /// deviceList and buttonBankList, so the two lists must be parallel and the index in range
    /// before LoadConfig or SetProfile runs.
    /// </summary>
    public class ButtonConfig : BaseEditor
    {
        /// <summary>
        /// Product ID strings; SetProfile stores a copy, and each entry is used as the ProductID
        /// value in XPath queries and as the key into buttonLayout.
        /// </summary>
        private List<string> deviceList;
        /// <summary>
        /// Bank ID per device, indexed like deviceList; stored by reference, so later changes by
        /// the caller are seen at the next LoadConfig.
        /// </summary>
        private List<string> buttonBankList;
        /// <summary>
        /// Set from buttonBankList by LoadConfig; SaveModifiedButtons may replace it for device "0"
        /// when it is empty, and FillAppCommandsExt selects the ActionSet with this ID.
        /// </summary>
        private string currentButtonBank;
        /// <summary>
        /// Text of the first GlobalButtonBank node LoadConfig finds for a mouse device, or an empty
        /// string when none exists in any config document.
        /// </summary>
        private string globalButtonBank;
        /// <summary>
        /// Sync ID used to locate extension files and to reject files whose AppInfo/SyncID differs;
        /// the value "0" makes LoadFlyout skip extension files altogether.
        /// </summary>
        private string currentSyncID;
        /// <summary>
        /// Folder under the local application data directory where LoadFlyout looks for extension
        /// files; watcher paths are pointed here as well.
        /// </summary>
        private string appCommandsExtPath;
        private string profileName;
        private string parentDeviceName;
        /// <summary>
        /// Watches the loaded command extension file for writes; disabled while a reload runs and
        /// re-enabled afterwards.
        /// </summary>
        private FileSystemWatcher appCommandsExtFileWatcher;
        /// <summary>
        /// Same as the command watcher but for the image extension file; its changes replace the
        /// image document without rebuilding the tree.
        /// </summary>
        private FileSystemWatcher appImagesExtFileWatcher;
        private DeviceFlyoutForm deviceSelectionFlyout;
        /// <summary>
        /// AppCmdID of every extension command added to the tree in the last fill; cleared at the
        /// start of each FillAppCommandsExt.
        /// </summary>
        private List<string> appCommandExtIDs = new List<string>();

        // Button key definitions for each device
        private static IDictionary<string, string[][]> buttonLayout = new Dictionary<string, string[][]>();

        /// <summary>
        /// Fills the static layout table: each device key maps to an array of columns, each column
        /// an array of label string keys, read top to bottom. ConstructButtonList has x positions
        /// for three columns only, so no entry may have more than three. Chained assignments make
        /// several keys share one array instance. deviceLabelBitmaps is declared later in the class
        /// but its field initializer runs before this body, so it is already non-null here.
        /// </summary>
        static ButtonConfig()
        {
            // Single-column entries like this one produce the small one-column dialog size and
            // background in ConstructButtonList.
            buttonLayout["c626"] = new string[][]
            {
                new string[] {"STR_Left", "STR_Right"}
            };

            buttonLayout["c635"] = new string[][]
            {
                new string[] {"STR_Left", "STR_Right"}
            };

            buttonLayout["c62e"] = new string[][]
            {
                new string[] {"STR_Left", "STR_Right"}
            };

            buttonLayout["c628"] = new string[][]
            {
                new string[] {"STR_Left", "STR_Right"}
            };

            // Space Traveller
            buttonLayout["c627"] = new string[][]
            {
                new string[] { "STR_1", "STR_2" },
                new string[] { "STR_Panel", "STR_Fit", "STR_Plus", "STR_Minus", "STR_2D" },
                new string[] { "STR_Esc", "STR_Ctrl", "STR_Alt", "STR_Shift", "STR_T", "STR_L", "STR_R", "STR_F" }
            };

            // SpacePilot PRO, SpaceMouse Wireless
            buttonLayout["c62b"] = buttonLayout["c631"] = new string[][]
            {
                new string[] { "STR_1", "STR_2", "STR_3", "STR_4" },
                new string[] { "STR_Menu", "STR_Fit", "STR_Rot" },
                new string[] { "STR_Esc", "STR_Ctrl", "STR_Alt", "STR_Shift", "STR_T", "STR_R", "STR_F", "STR_RollPlus" }
            };

            // SpaceNavigator
            buttonLayout["c62c"] = new string[][]
            {
                new string[] { "STR_1", "STR_2", "STR_3", "STR_4", "STR_5" },
                new string[] { "STR_6", "STR_7", "STR_8", "STR_9", "STR_10" },
            };

            // SpacePilot PRO Experimental
            buttonLayout["c629"] = new string[][]
            {
                new string[] { "STR_1", "STR_2", "STR_3", "STR_4", "STR_5", "STR_6", "STR_7", "STR_8", "STR_9", "STR_10" },
                new string[] { "STR_Menu", "STR_Fit", "STR_Plus", "STR_Minus", "STR_Dom", "STR_Rot", "STR_PanZoom" },
                new string[] { "STR_Esc", "STR_Ctrl", "STR_Alt", "STR_Shift", "STR_T", "STR_L", "STR_R", "STR_F", "STR_B", "STR_Bk", "STR_ISO1", "STR_ISO2", "STR_RollPlus", "STR_RollMinus" }
            };

            // SpaceMouse PRO (New), SpaceMouse Pro
            buttonLayout["c633"] = new string[][]
            {
                new string[] { "STR_1", "STR_2", "STR_3", "STR_4", "STR_5", "STR_6", "STR_7", "STR_8", "STR_9", "STR_10", "STR_11", "STR_12" },
                new string[] { "STR_Esc", "STR_Tab", "STR_Shift", "STR_Ctrl", "STR_Alt", "STR_Space", "STR_Enter", "STR_Delete", "STR_Menu" },
                new string[] { "STR_View_1", "STR_Save_View_1", "STR_View_2", "STR_Save_View_2", "STR_View_3", "STR_Save_View_3",
                               "STR_RollPlus", "STR_RollMinus", "STR_T", "STR_B", "STR_F", "STR_Bk", "STR_R", "STR_L", "STR_Rot", "STR_ISO1", "STR_ISO2", "STR_Fit" }
            };

            // Spacemouse Enterprise
            buttonLayout["c660"] = new string[][]
            {
                new string[] { "STR_V3DX_F1", "STR_V3DX_F2", "STR_V3DX_F3", "STR_V3DX_F4", "STR_V3DX_F5", "STR_V3DX_F6", "STR_V3DX_F7", "STR_V3DX_F8" },
                new string[] { "STR_V3DX_F9", "STR_V3DX_F10", "STR_V3DX_F11", "STR_V3DX_F12", "STR_V3DX_F13", "STR_V3DX_F14", "STR_V3DX_F15", "STR_V3DX_F16" },
                new string[] { "STR_V3DX_F17", "STR_V3DX_F18", "STR_V3DX_F19", "STR_V3DX_F20", "STR_V3DX_F21", "STR_V3DX_F22", "STR_V3DX_F23", "STR_V3DX_F24" }
            };

            // CADMouse Pro Wireless
            buttonLayout["c650"] = buttonLayout["c651"] = buttonLayout["c654"] = new string[][]
            {
                new string[] { "STR_V2DK_RADIALMENU", "STR_V2DK_WHEEL", "STR_V2DK_MIDDLE" },
                new string[] { "STR_V2DK_FORWARD", "STR_V2DK_BACKWARD" }
            };

            // obviRo Kensington
            buttonLayout["0"] = new string[][]
            {
                new string[] { "STR_V3DK_MENU", "STR_V3DK_FIT", "STR_V3DK_TOP", "STR_V3DK_LEFT", "STR_V3DK_RIGHT", "STR_V3DK_FRONT", "STR_V3DK_BOTTOM", "STR_V3DK_BACK", "STR_V3DK_ROLL_CW", "STR_V3DK_ROLL_CCW", "STR_V3DK_ISO1", "STR_V3DK_ISO2" },
                new string[] { "STR_V3DK_ESC", "STR_V3DK_ALT", "STR_V3DK_SHIFT", "STR_V3DK_CTRL", "STR_V3DK_ROTATE", "STR_V3DK_PANZOOM", "STR_V3DK_DOMINANT", "STR_V3DK_1", "STR_V3DK_2", "STR_V3DK_3", "STR_V3DK_4", "STR_V3DK_5", "STR_V3DK_6", "STR_V3DK_7", "STR_V3DK_8", "STR_V3DK_9", "STR_V3DK_10" },
                new string[] { "STR_V3DK_PLUS", "STR_V3DK_MINUS", "STR_V3DK_SPIN_CW", "STR_V3DK_SPIN_CCW", "STR_V3DK_TILT_CW", "STR_V3DK_TILT_CCW", "STR_V3DK_USER", "STR_V3DK_VIRTUALLCD", "STR_V3DK_MENU_1", "STR_V3DK_MENU_2", "STR_V3DK_MENU_3", "STR_V3DK_MENU_4", "STR_V3DK_MENU_5", "STR_V3DK_MENU_6", "STR_V3DK_MENU_7", "STR_V3DK_MENU_8" }
            };

            // SpacePilot PRO - dual colored button labels
            deviceLabelBitmaps["c631"] = new Dictionary<string, Bitmap>()
            {
                { "STR_T", Resource.SmartUI_OtherKey_T_SMP },
                { "STR_R", Resource.SmartUI_OtherKey_R_SMP },
                { "STR_F", Resource.SmartUI_OtherKey_F_SMP },
                { "STR_RollPlus", Resource.SmartUI_OtherKey_ROL__SMP },
            };

            // SpaceMouse Wireless - dual colored button labels
            deviceLabelBitmaps["c62b"] = new Dictionary<string, Bitmap>()
            {
                { "STR_T", Resource.SmartUI_OtherKey_T_SMP },
                { "STR_R", Resource.SmartUI_OtherKey_R_SMP },
                { "STR_F", Resource.SmartUI_OtherKey_F_SMP },
                { "STR_RollPlus", Resource.SmartUI_OtherKey_ROL__SMP },
            };
        }

        /// <summary>
        /// One row of the BATypeToInfo table: Category is the tree key of the flyout category, Name
        /// is the string key translated for its caption.
        /// </summary>
        private class BATypeInfo
        {
            public string Category;
            public string Name;
            public NodeState nodeState;
        };

        /// <summary>
        /// Maps a ButtonAction Type attribute to its flyout category. Rows with the
        /// "-ApplicationName-" category get their Name overwritten with profileName by
        /// TransferButtonActionsList, which is why this table is per instance rather than static. A
        /// Type missing from this table stops TransferButtonActionsList with a message box.
        /// </summary>
        private Dictionary<string, BATypeInfo> BATypeToInfo = new Dictionary<string, BATypeInfo>
        {
            { "AppCommand",   new BATypeInfo() { Category = "-ApplicationName-", Name = "", nodeState = NodeState.AppExtCommand } },
            { "App",          new BATypeInfo() { Category = "-ApplicationName-", Name = "", nodeState = NodeState.RegularCommand } },
            { "DLL",          new BATypeInfo() { Category = "-ApplicationName-", Name = "", nodeState = NodeState.RegularCommand } },
            { "V3DCMD",       new BATypeInfo() { Category = "UI_obviRo", Name = "STR_UI_OBVIRO", nodeState = NodeState.RegularCommand} },
            { "S3DM",         new BATypeInfo() { Category = "UI_obviRo", Name = "STR_UI_OBVIRO", nodeState = NodeState.RegularCommand } },
            { "MotionMacro",  new BATypeInfo() { Category = "UI_obviRo", Name = "STR_UI_OBVIRO", nodeState = NodeState.RegularCommand } },
            { "AxisFilter",   new BATypeInfo() { Category = "UI_obviRo_MotionFilters", Name = "STR_UI_OBVIRO_MOTIONFILTERS", nodeState = NodeState.RegularCommand } },
            { "Mouse",        new BATypeInfo() { Category = "UI_Mouse", Name = "STR_UI_MOUSE", nodeState = NodeState.RegularCommand } },
            { "Keyboard",     new BATypeInfo() { Category = "UI_Keyboard", Name = "STR_UI_KEYBOARD", nodeState = NodeState.RegularCommand } },
            { "Macro",        new BATypeInfo() { Category = "UI_Macros", Name = "STR_UI_MACROS", nodeState = NodeState.Macro } },
            { "Driver_Other", new BATypeInfo() { Category = "UI_obviRo_Utilities", Name = "STR_UI_OBVIRO_UTILITIES", nodeState = NodeState.RegularCommand } },
            { "Driver",       new BATypeInfo() { Category = "UI_obviRo", Name = "STR_UI_OBVIRO", nodeState = NodeState.RegularCommand } },
            { "ButtonBank",   new BATypeInfo() { Category = "UI_obviRo", Name = "STR_UI_OBVIRO", nodeState = NodeState.RegularCommand }},
            { "AxisBank",     new BATypeInfo() { Category = "UI_obviRo", Name = "STR_UI_OBVIRO", nodeState = NodeState.RegularCommand }},
            { "ApplicationBank", new BATypeInfo() { Category = "UI_obviRo", Name = "STR_UI_OBVIRO", nodeState = NodeState.RegularCommand } },
            { "Menu",         new BATypeInfo() { Category = "UI_RadialMenus", Name = "STR_UI_RDIALMENUS", nodeState = NodeState.RadialMenu } },
            { "Exe",          new BATypeInfo() { Category = "UI_obviRo_Utilities", Name = "STR_UI_OBVIRO_UTILITIES", nodeState = NodeState.RegularCommand } },
            { "Joystick",     new BATypeInfo() { Category = "UI_Joystick", Name = "STR_UI_JOYSTICK", nodeState = NodeState.RegularCommand } }
        };

        /// <summary>
        /// Index into deviceList and buttonBankList of the device whose buttons are shown.
        /// </summary>
        private int currentDevice = 0;
        /// <summary>
        /// When true for a mouse device, Defaults_Click and SaveModifiedButtons work on the global
        /// user document and globalButtonBank; LoadConfig resets it to false.
        /// </summary>
        private bool useGlobalSettings = false;

        // Device-specific button label images
        private static IDictionary<string, IDictionary<string, Bitmap>> deviceLabelBitmaps = new Dictionary<string, IDictionary<string, Bitmap>>();

        /// <summary>
        /// Applied to each command button when ConstructButtonList creates it and, through
        /// AllowEdit, to buttons that already exist.
        /// </summary>
        private bool readOnly = false;

        /// <summary>
        /// Exposes the selected device index, which DeviceSelected may change without reloading the
        /// buttons here.
        /// </summary>
        public int CurrentDevice
        {
            get { return currentDevice; }
        }

        /// <summary>
        /// The order matters: the flyouts and watchers must exist before SetProfile, because
        /// SetProfile can start LoadFlyout, which touches both watchers and fills flyoutForm. The
        /// watchers are created with no path and are not raising events until LoadFlyout configures
        /// them.
        /// </summary>
        public ButtonConfig(string profileName, List<string> deviceList, int currentDevice, string currentSyncID, List<string> buttonBankList)
        {
            InitializeComponent();

            // Captions come from embedded string resources so the designer defaults are replaced
            // by the localized text.
            WindowName.Text = EmbeddedResources.GetString("Buttons");
            Defaults.Text = EmbeddedResources.GetString("RestoreDefaults");
            OK.Text = EmbeddedResources.GetString("CloseStr");
            DisabledDisplayLabel.Text = EmbeddedResources.GetString("DisabledDisplay");
            // flyoutForm is inherited from BaseEditor; choosing a command in its tree reaches
            // flyOutTree_NodeMouseClick.
            flyoutForm = new FlyoutForm();
            flyoutForm.FunctionSelection = true;
            flyoutForm.Deactivate += new EventHandler(FlyoutForm_Deactivate);
            // Fixed flyout size in pixels.
            flyoutForm.Size = new Size(251, 322);
            flyoutForm.customTree.CommandSelected += new CommandSelectEventHandler(flyOutTree_NodeMouseClick);

            // Separate flyout that lists devices; picking one raises DeviceSelected.
            deviceSelectionFlyout = new DeviceFlyoutForm();
            deviceSelectionFlyout.DeviceSelected += new DeviceSelectEventHandler(DeviceSelected);

            // Only LastWrite changes are reported, so renames or attribute changes of the
            // extension file do not trigger a reload.
            appCommandsExtFileWatcher = new FileSystemWatcher();
            appCommandsExtFileWatcher.NotifyFilter = NotifyFilters.LastWrite;
            appCommandsExtFileWatcher.Changed += new FileSystemEventHandler(OnAppCommandsExtChanged);

            appImagesExtFileWatcher = new FileSystemWatcher();
            appImagesExtFileWatcher.NotifyFilter = NotifyFilters.LastWrite;
            appImagesExtFileWatcher.Changed += new FileSystemEventHandler(OnAppImagesExtChanged);

            // replaces the OwnerDraw Property lost in moving to SplitButton
            SwitchDevice.SplitImage = true;
            // The switch button draws its text through OwnerDrawText, set from the device name in
            // SetProfile and DeviceSelected.
            SwitchDevice.ShowIcon = false;
            SwitchDevice.SplitImageSeparatorVisible = false;

            // Resize buttons based on their text widths
            OK.Width = OK.MeasureText().Width + 60;
            OK.Location = new Point(Width - OK.Width - 32, OK.Location.Y);

            // Defaults is sized the same way and placed 10 px left of OK, so both follow the
            // localized caption length.
            Defaults.Width = Defaults.MeasureText().Width + 60;
            Defaults.Location = new Point(OK.Location.X - Defaults.Width - 10, OK.Location.Y);

            // Events are switched off while the handler is attached and switched on again
            // afterwards.
            App.Profile.EnableRaisingEvents = false;
            App.Profile.ProfileChanged += new briteza.ProfileChangedEventHandler(OnProfileChanged);
            App.Profile.EnableRaisingEvents = true;
            // First call: the profile fields are still null, so a non-null profile name makes
            // SetProfile load the flyout.
            SetProfile(profileName, deviceList, currentDevice, currentSyncID, buttonBankList);
        }

        /// <summary>
        /// Reloads the dialog for a new profile, device list or device index. The flyout is rebuilt
        /// only when the profile name, sync ID or the selected device's bank differs from the
        /// stored values, so this flag must be computed before the fields below are overwritten.
        /// </summary>
        public void SetProfile(string profileName, List<string> deviceList, int currentDevice, string currentSyncID, List<string> buttonBankList)
        {
            // buttonBankList[currentDevice] throws if the index is outside the list, before any
            // state is changed.
            bool forceLoadFlyout = ((this.profileName != profileName) || (this.currentSyncID != currentSyncID) ||
                                    currentButtonBank != buttonBankList[currentDevice]);
            this.deviceList = new List<string>(deviceList);
            this.currentDevice = currentDevice;
            this.profileName = profileName;
            this.currentSyncID = currentSyncID;
            this.buttonBankList = buttonBankList;

            // LoadConfig and the macro fill read CurrentCfgDoc, so it is set to the user document
            // first.
            CurrentCfgDoc = XMLDocs.userDoc;

            // must load config at this point to have proper values when ConstructButtonList is called
            LoadConfig();

            // Uses the parameter list, which holds the same values as the copy just stored.
            CurrentDevicePicture.BackgroundImage = MainPanel.GetDevicePicture(deviceList[currentDevice]);
            DeviceNameLabel.Text = MainPanel.GetDeviceName(deviceList[currentDevice]);
            SwitchDevice.OwnerDrawText = DeviceNameLabel.Text;
            // With a single device the static label is shown instead of the switch button, since
            // there is nothing to switch to.
            SwitchDevice.Visible = (deviceList.Count > 1);
            DeviceNameLabel.Visible = (deviceList.Count == 1);

            // Skipping the reload when nothing changed keeps an unchanged flyout and its watchers
            // as they are.
            if (forceLoadFlyout) LoadFlyout();
        }

        /// <summary>
        /// Runs on whatever thread raises the profile event; the work is marshalled to the dialog's
        /// UI thread.
        /// </summary>
        private void OnProfileChanged(object sender, briteza.ProfileChangedEventArgs e)
        {
            try
            {
                // Update forces pending paints now and Invalidate schedules a full repaint of the
                // rebuilt button list.
                this.InvokeIfRequired((ButtonConfig c) =>
                {
                    // after ButtonConfig is closed, this handler may still be
                    // invoked due to profile changes, so we include here code
                    // that would normally be executed after LoadConfig in
                    // BaseEditor.OnConfigChange
                    c.LoadConfig();
                    c.Update();
                    c.Invalidate();
                });
            }
            catch
            {
                // Config may not be loaded if application is not yet running
                // by the time a Profile change event has gone through
            }
        }

        /// <summary>
        /// Forwards to BaseEditor's handler; the designer wires form, labels and panels to this
        /// member, and ConstructButtonList wires each button's name label to it too.
        /// </summary>
        protected void BaseEditor_MouseDown(object sender, MouseEventArgs e)
        {
            base.BaseEditor_MouseDown(sender, e);
        }

        /// <summary>
        /// Forwards the minimize click to BaseEditor.
        /// </summary>
        private void MinimizeBtn_Click(object sender, EventArgs e)
        {
            base.MinimizeBtn_Click(sender, e);
        }

        /// <summary>
        /// Shows the device picker next to the switch button. Two product IDs are left out of the
        /// list; the highlighted index is computed against the filtered list, so when the current
        /// device is one of the excluded IDs IndexOf yields -1.
        /// </summary>
        private void SwitchDevice_Click(object sender, EventArgs e)
        {
            IList<string> deviceListExcluded = deviceList.Where(dev => dev != "c652" && dev != "c636").ToList();
            deviceSelectionFlyout.FillDeviceList(deviceListExcluded, deviceListExcluded.IndexOf(deviceList[currentDevice]));

            // The flyout is placed 10 px right of the button and centred on it with a 13 px upward
            // offset, then moved by CheckScreenEdges if it would leave the screen.
            deviceSelectionFlyout.Location = MainPanel.CheckScreenEdges(PointToScreen(new Point(SwitchDevice.Right + 10,
                SwitchDevice.Top + SwitchDevice.Height/2 - 13)), deviceSelectionFlyout.Size, this);
            deviceSelectionFlyout.Show(this);
        }

        /// <summary>
        /// Hides the picker and, when a different device was chosen, updates the index, name and
        /// picture. The button list is not rebuilt here; that is left to
        /// App.MainPanel.GetDeviceFromButtonsPanel.
        /// </summary>
        private void DeviceSelected(object sender, DeviceSelectEventArgs e)
        {
            deviceSelectionFlyout.Hide();

            // May only change selection in app profile menu; don't change in obviRoProperties menu
            int newDevice = deviceList.IndexOf(e.Node.PID);
            // Choosing the device already shown does nothing beyond hiding the picker.
            if (currentDevice != newDevice)
            {
                currentDevice = newDevice;
                DeviceNameLabel.Text = e.Node.DeviceName;
                SwitchDevice.OwnerDrawText = DeviceNameLabel.Text;
                CurrentDevicePicture.BackgroundImage = MainPanel.GetDevicePicture(deviceList[currentDevice]);
                App.MainPanel.GetDeviceFromButtonsPanel();
            }
        }

        /// <summary>
        /// Removes the user's customisation of the current bank, then reloads. In global mode for a
        /// mouse device it deletes the global bank node and saves Global.xml in the roaming
        /// application data folder. Otherwise it deletes the user bank for this device, tells the
        /// tree about each action ID that bank referenced, resets the on-screen display setting if
        /// its checkbox is shown, and saves the user config.
        /// </summary>
        private void Defaults_Click(object sender, EventArgs e)
        {
            // Both conditions must hold; a mouse device with useGlobalSettings false falls through
            // to the user document path.
            if (App.MainPanel.IsMouseDevice(deviceList[currentDevice]) && useGlobalSettings)
            {
                // xpathCustomFormatter builds the XPath literals for the {n:V} placeholders.
                XmlNode buttonBankNode = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(
                string.Format(XMLDocs.xpathCustomFormatter, "//Devices/Device[ProductID={0:V}]/ButtonBank[ID={1:V}]",
                deviceList[currentDevice], globalButtonBank));

                if (buttonBankNode != null)
                {
                    buttonBankNode.ParentNode.RemoveChild(buttonBankNode);
                    string strGlobalFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dravaNo\\obviRoWare\\Cfg\\Global.xml");
                    XMLDocs.globalUserDoc.Save(strGlobalFilePath);
                }
            }
            else
            {
                // The device node is the parent from which the bank is removed; without it nothing
                // in the user document is deleted.
                XmlNode deviceNode = XMLDocs.userDoc.DocumentElement.SelectSingleNode(
                    string.Format("//Devices/Device[ProductID='{0}']", deviceList[currentDevice]));

                if (deviceNode != null)
                {                  
                    // Collects each output ActionID once, so a shared action referenced by several
                    // buttons is reported only once.
                    List<string> deletedButtonActionIDs = new List<string>();

                    // Delete user-configured ButtonActions referenced by the current ButtonBank
                    XmlNodeList nodeList = XMLDocs.userDoc.DocumentElement.SelectNodes(
                        string.Format(XMLDocs.xpathCustomFormatter, "//Devices/Device[ProductID={0:V}]/ButtonBank[ID={1:V}]/Button/Output/ActionID",
                        deviceList[currentDevice], currentButtonBank));
                    foreach (XmlNode node in nodeList)
                    {
                        if (!deletedButtonActionIDs.Contains(node.InnerText))
                        {
                            deletedButtonActionIDs.Add(node.InnerText);             
                        }
                    }

                    // Remove user-configured ButtonBank
                    XmlNode bankNode = XMLDocs.userDoc.DocumentElement.SelectSingleNode(
                        string.Format(XMLDocs.xpathCustomFormatter, "//Devices/Device[ProductID={0:V}]/ButtonBank[ID={1:V}]",
                        deviceList[currentDevice], currentButtonBank));
                    // The bank is removed only when it sits directly under this device node.
                    if (bankNode != null) deviceNode.RemoveChild(bankNode);

                    // Update any mentions of deleted ButtonActions in the Flyout
                    foreach (string id in deletedButtonActionIDs)
                    {
                        // Passing nulls tells the inherited UpdateAppCommandButtonActions that the
                        // action with this ID is gone.
                        UpdateAppCommandButtonActions(id, null, null);
                    } 
                }

                // The display setting is reset only for devices where CheckDisabledDisplay made
                // the checkbox visible.
                if (DisabledDisplayCheckBox.Visible)
                {
                    XmlNode onScreenEnabledNode = XMLDocs.globalDefDoc.DocumentElement.SelectSingleNode("//Settings/OnScreenDisplayEnabled");
                    if (onScreenEnabledNode != null)
                    {
                        // The handler is detached while Checked is set from the default, so the
                        // change is not written back as a user override.
                        DisabledDisplayCheckBox.CheckedChanged -= DisabledDisplayCheckBox_CheckedChanged;
                        DisabledDisplayCheckBox.Checked = !bool.Parse(onScreenEnabledNode.InnerText);
                        DisabledDisplayCheckBox.CheckedChanged += DisabledDisplayCheckBox_CheckedChanged;
                    }

                    // Deleting the user override makes the default value apply again; the global
                    // user file is saved only when there was something to remove.
                    onScreenEnabledNode = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode("//Settings/OnScreenDisplayEnabled");
                    if (onScreenEnabledNode != null)
                    {
                        onScreenEnabledNode.ParentNode.RemoveChild(onScreenEnabledNode);
                        App.MainPanel.SaveGlobalUserXML();
                    }
                }

                // Save changes to App.Profile.Data and XmlUserProfile
                App.MainPanel.SaveUserConfigXML();
            }

            // Runs in both branches so the buttons show the restored assignments.
            LoadConfig();
        }

        /// <summary>
        /// Shared by the Close button and the title bar close button.
        /// </summary>
        private void OK_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs on a watcher thread. Raising events is switched off for the whole reload, because
        /// one save can raise several Changed events. After a 50 ms pause the reload is marshalled
        /// synchronously to the UI thread with Invoke; any exception, including one from Invoke on
        /// a form without a handle, is logged and the watcher is re-enabled.
        /// </summary>
        private void OnAppCommandsExtChanged(Object source, FileSystemEventArgs e)
        {
            appCommandsExtFileWatcher.EnableRaisingEvents = false;

            Thread.Sleep(50);
            try
            {
                this.Invoke(new MethodInvoker(
                () =>
                {
                    ReloadFlyout(e.FullPath);
                }));
            }
            catch (Exception err)
            {
                Log.Message(string.Format("Exception: {0}", err.Message), true);
            }

            appCommandsExtFileWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Same pattern as the command watcher, but reloads the image extension document.
        /// </summary>
        private void OnAppImagesExtChanged(Object source, FileSystemEventArgs e)
        {
            appImagesExtFileWatcher.EnableRaisingEvents = false;

            Thread.Sleep(50);
            try
            {
                this.Invoke(new MethodInvoker(
                () =>
                {
                    ReloadFlyoutImages(e.FullPath);
                }));
            }
            catch (Exception err)
            {
                Log.Message(string.Format("Exception: {0}", err.Message), true);
            }

            appImagesExtFileWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// The checkbox means the display is disabled, the inverse of OnScreenDisplayEnabled. A
        /// user override is written only when the choice differs from the default; otherwise any
        /// override is removed. Example: default "true" and the box is checked; true equals
        /// Checked, so the user node is created if needed and set to "false". Unchecking it later
        /// matches the default, so the user node is deleted. Nothing happens without a default
        /// node.
        /// </summary>
        private void DisabledDisplayCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // These absolute paths need the root element to be named Global; bool.Parse throws for
            // text other than true or false, in any case.
            XmlNode onScreenUserEnabledNode = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode("/Global/" +
                "Settings/OnScreenDisplayEnabled");
            XmlNode onScreenDefaultNode = XMLDocs.globalDefDoc.DocumentElement.SelectSingleNode("/Global/Settings/" +
                "OnScreenDisplayEnabled");
            if (onScreenDefaultNode != null)
            {
                if (bool.Parse(onScreenDefaultNode.InnerText) == DisabledDisplayCheckBox.Checked)
                {
                    // Creates the Settings parent as well when the user document has none.
                    if (onScreenUserEnabledNode == null)
                    {
                        onScreenUserEnabledNode = XMLDocs.globalUserDoc.CreateNode(XmlNodeType.Element, "OnScreenDisplayEnabled", null);
                        XmlNode settingsNode = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode("/Global/Settings");
                        if (settingsNode == null)
                        {
                            settingsNode = XMLDocs.globalUserDoc.CreateNode(XmlNodeType.Element, "Settings", null);
                            XMLDocs.globalUserDoc.DocumentElement.AppendChild(settingsNode);
                        }
                        settingsNode.AppendChild(onScreenUserEnabledNode);
                    }

                    // Writes only if the node is new or empty or its stored value does not yet
                    // reflect the choice, so an unchanged value is not saved again.
                    if (String.IsNullOrEmpty(onScreenUserEnabledNode.InnerText) ||
                        bool.Parse(onScreenUserEnabledNode.InnerText) == DisabledDisplayCheckBox.Checked)
                    {
                        onScreenUserEnabledNode.InnerText = (!DisabledDisplayCheckBox.Checked).ToString().ToLower();
                        App.MainPanel.SaveGlobalUserXML();
                    }
                }
                else if (onScreenUserEnabledNode != null)
                {
                    onScreenUserEnabledNode.ParentNode.RemoveChild(onScreenUserEnabledNode);
                    App.MainPanel.SaveGlobalUserXML();
                }
            }
        }

        /// <summary>
        /// Toggling Checked raises CheckedChanged, so clicking the label saves the setting like
        /// clicking the box.
        /// </summary>
        private void DisabledDisplayLabel_Click(object sender, EventArgs e)
        {
            DisabledDisplayCheckBox.Checked = !DisabledDisplayCheckBox.Checked;
        }

        #region Button List Data Construction
        /// <summary>
        /// Rebuilds the dialog for the current device. For mouse devices it resolves the global
        /// bank by searching the user, app and base documents in that order, each first by
        /// ProductID and then by the parent device name; the first hit wins. It then rebuilds the
        /// button controls and copies text, image and action ID from the profile for each button
        /// that has a key. CheckDisabledDisplay runs last because it positions the checkbox from
        /// the new controls.
        /// </summary>
        public override void LoadConfig()
        {
            // Also called from OnProfileChanged, so the bank is re-read from the list each time
            // rather than kept from the previous load.
            currentButtonBank = buttonBankList[currentDevice];
            parentDeviceName = MainPanel.GetDeviceParentName(deviceList[currentDevice]);

            // Only allow editing the global button bank flagged in a GlobalButtonBank node,
            // if this device does NOT use an EUCLID config
            if (App.MainPanel.IsMouseDevice(deviceList[currentDevice]))
            {
                // if not found in default config, also search in parent device
                // this code path will be hit if 0's CurrentButtonBank has not been configured yet
                XmlNode gbbnode = null;
                // Device entries whose Name is 'Euclid' are excluded from the ProductID lookups;
                // the parent-name lookups have no such filter.
                gbbnode = XMLDocs.userDoc.DocumentElement.SelectSingleNode(
                            string.Format("//Devices/Device[ProductID='{0}'][Name!='Euclid']/GlobalButtonBank",
                                deviceList[currentDevice]));
                if (gbbnode == null)
                {
                    gbbnode = XMLDocs.userDoc.DocumentElement.SelectSingleNode(
                            string.Format("//Devices/Device[Name='{0}']/GlobalButtonBank", parentDeviceName));
                }
                if (gbbnode == null)
                {
                    gbbnode = XMLDocs.appDoc.DocumentElement.SelectSingleNode(
                            string.Format("//Devices/Device[ProductID='{0}'][Name!='Euclid']/GlobalButtonBank",
                                deviceList[currentDevice]));
                }
                if (gbbnode == null)
                {
                    gbbnode = XMLDocs.appDoc.DocumentElement.SelectSingleNode(
                            string.Format("//Devices/Device[Name='{0}']/GlobalButtonBank", parentDeviceName));
                }
                if (gbbnode == null)
                {
                    gbbnode = XMLDocs.baseDoc.DocumentElement.SelectSingleNode(
                            string.Format("//Devices/Device[ProductID='{0}'][Name!='Euclid']/GlobalButtonBank",
                                deviceList[currentDevice]));
                }
                if (gbbnode == null)
                {
                    gbbnode = XMLDocs.baseDoc.DocumentElement.SelectSingleNode(
                            string.Format("//Devices/Device[Name='{0}']/GlobalButtonBank", parentDeviceName));
                }
                // An empty string rather than null when no document defines a global bank.
                globalButtonBank = gbbnode != null ? gbbnode.InnerText : "";
                useGlobalSettings = false;
                // Resetting here means global mode is never carried over from an earlier device.
                CurrentCfgDoc = XMLDocs.userDoc;
            }

            // Get App.Profile
            briteza.ProfileData profileData = App.Profile.Data;
            // The application name label shows the profile's info line.
            AppName.Text = profileData.Infoline;

            // Construct the button list
            ConstructButtonList();

            // Take config data from profile to button list
            for (int i = 0; i < buttonData.Length; i++)
            {
                // Buttons without a ParentID in the base config have no key and keep the blank
                // data set by ConstructButtonList.
                if (buttonData[i].vkey == null) continue;
                // Profile lookups use the lowercase key, so "AB" and "ab" map to the same profile
                // button.
                string vkey = buttonData[i].vkey.ToLowerInvariant();
                briteza.ButtonData button = profileData.Button(vkey);
                // A button that the profile does not define keeps empty text, image and action.
                if (button != null)
                {
                    buttonData[i].Text = button.Text;
                    buttonData[i].Image = button.Image;
                    buttonData[i].actionID = button.ActionID;
                }
            }

            // Decides checkbox visibility and position for the newly built buttons.
            CheckDisabledDisplay();
        }

        /// <summary>
        /// Writes each modified button into the chosen document, creating Devices, Device,
        /// ButtonBank and Button elements as needed, then clears the modified flag. In global mode
        /// Global.xml is saved here; the user document is only changed in memory by this method.
        /// </summary>
        protected override void SaveModifiedButtons()
        {
            bool bSaveToGlobal = App.MainPanel.IsMouseDevice(deviceList[currentDevice]) && useGlobalSettings;
            XmlUserProfile cfgDoc = null;
            XmlNode buttonBankNode = null;
            string currBtnBank;
            if (bSaveToGlobal)
            {
                cfgDoc = XMLDocs.globalUserDoc;
                currBtnBank = globalButtonBank;
            }
            else
            {
                cfgDoc = XMLDocs.userDoc;
                currBtnBank = currentButtonBank;
            }

            // Device "0" with no bank yet takes its CurrentButtonBank from the chosen document,
            // then the app document, then the base document, and stores it in the field too so
            // later loads use the same bank.
            if (deviceList[currentDevice] == "0" && String.IsNullOrEmpty(currBtnBank))
            {
                buttonBankNode = cfgDoc.DocumentElement.SelectSingleNode(
                           string.Format("//Devices/Device[ProductID='{0}']/CurrentButtonBank", deviceList[currentDevice]));

                if (buttonBankNode == null)
                {
                    buttonBankNode = XMLDocs.appDoc.DocumentElement.SelectSingleNode(
                        string.Format("//Devices/Device[ProductID='{0}']/CurrentButtonBank", deviceList[currentDevice]));
                }
                
                if (buttonBankNode == null)
                {
                    buttonBankNode = XMLDocs.baseDoc.DocumentElement.SelectSingleNode(
                        string.Format("//Devices/Device[ProductID='{0}']/CurrentButtonBank", deviceList[currentDevice]));
                }
                
                currBtnBank = currentButtonBank = buttonBankNode != null ? buttonBankNode.InnerText : "";
            }

            // Grab or create the Devices node
            XmlNode devicesNode = cfgDoc.DocumentElement.SelectSingleNode("//Devices");
            if (devicesNode == null)
            {
                devicesNode = cfgDoc.CreateNode(XmlNodeType.Element, "Devices", null);
                cfgDoc.DocumentElement.AppendChild(devicesNode);
            }

            // Grab or create Device node
            XmlNode deviceNode = cfgDoc.DocumentElement.SelectSingleNode(
                            string.Format("//Devices/Device[ProductID='{0}'][Name!='Euclid']", deviceList[currentDevice]));

            // A new Device element copies Name and VendorID from the base config, so the base
            // document must define both for this ProductID; InheritsFrom is set to the parent name
            // found by LoadConfig.
            if (deviceNode == null)
            {
                string devName = XMLDocs.baseDoc.DocumentElement.SelectSingleNode(
                            string.Format("//Devices/Device[ProductID='{0}'][Name!='Euclid']/Name",
                                                deviceList[currentDevice])).InnerText;
                string vendorID = XMLDocs.baseDoc.DocumentElement.SelectSingleNode(
                            string.Format("//Devices/Device[ProductID='{0}'][Name!='Euclid']/VendorID",
                                                deviceList[currentDevice])).InnerText;
                // The values are concatenated into the markup as they are and parsed with ReadNode
                // to build the element.
                string fragment = "<Device><Name>" + devName + "</Name>" +
                                    "<VendorID>" + vendorID + "</VendorID>" +
                                    "<ProductID>" + deviceList[currentDevice] + "</ProductID>" +
                                    "<InheritsFrom>" + parentDeviceName + "</InheritsFrom></Device>";
                deviceNode = cfgDoc.ReadNode(XmlReader.Create(new StringReader(fragment)));
                cfgDoc.DocumentElement["Devices"].AppendChild(deviceNode);
            }

            // Grab or create the ButtonBank node
            buttonBankNode = cfgDoc.DocumentElement.SelectSingleNode(
                        string.Format(XMLDocs.xpathCustomFormatter, "//Devices/Device[ProductID={0:V}][Name!='Euclid']/ButtonBank[ID={1:V}]",
                                            deviceList[currentDevice], currBtnBank));

            // In the user branch currBtnBank equals currentButtonBank, so the "Default" test below
            // applies to the bank being written.
            if (buttonBankNode == null)
            {
                if (bSaveToGlobal)
                {
                        // A bank created in the global document is marked non-default and given
                        // the all-applications name key.
                        string fragment = string.Format("<ButtonBank Default=\"false\"><Name>STR_ALLAPPLICATIONS_BUTTONBANK</Name>" +
                                "<ID>{0}</ID></ButtonBank>", currBtnBank);
                        buttonBankNode = cfgDoc.ReadNode(XmlReader.Create(new StringReader(fragment)));
                        deviceNode.AppendChild(buttonBankNode);
                }
                else
                {
                        string fragment;
                        if (currentButtonBank == "Default")
                        {
                            // The case of 0's default button bank
                            fragment = "<ButtonBank Default=\"true\"><Name>STR_DEFAULT_BUTTONBANK</Name><ID>Default</ID></ButtonBank>";
                        }
                        else
                        {
                            // Any other bank is created with just its ID.
                            fragment = string.Format("<ButtonBank><ID>{0}</ID></ButtonBank>", currBtnBank);
                        }
                        buttonBankNode = cfgDoc.ReadNode(XmlReader.Create(new StringReader(fragment)));
                        deviceNode.AppendChild(buttonBankNode);
                }
            }

            // For each modified button, grab or create its BankItem node and change its ActionID element
            for (int i = 0; i < buttonData.Length; i++)
            {
                // Unmodified buttons are left untouched, so their existing XML, or the inherited
                // defaults, stays in force.
                if (buttonData[i].modified)
                {
                    // A Button is matched by its Input ActionID, which holds the physical button
                    // ID from the base config.
                    XmlNode buttonNode = cfgDoc.DocumentElement.SelectSingleNode(
                string.Format(XMLDocs.xpathCustomFormatter, "//Devices/Device[ProductID={0:V}][Name!='Euclid']/ButtonBank[ID={1:V}]/Button[Input/ActionID={2:V}]",
                                                        deviceList[currentDevice], currBtnBank, buttonData[i].buttonID));
                    if (buttonNode == null)
                    {
                        // A new Button starts with an empty output ActionID, filled in just below.
                        string fragment = "<Button><Input><ActionID>" + buttonData[i].buttonID + "</ActionID></Input>" +
                                            "<Output><ActionID></ActionID></Output></Button>";
                        buttonNode = cfgDoc.ReadNode(XmlReader.Create(new StringReader(fragment)));
                        buttonBankNode.AppendChild(buttonNode);
                    }
                    buttonNode["Output"]["ActionID"].InnerText = buttonData[i].actionID;
                    // The ReadOnly attribute is only ever set here, never removed.
                    if (buttonData[i].readOnly)
                        (buttonNode as XmlElement).SetAttribute("ReadOnly", "true");
                    // save and/or update modified state
                    buttonData[i].modified = false;
                }
            }

            if (bSaveToGlobal)
            {
                // Save Global.xml file
                string strGlobalFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dravaNo\\obviRoWare\\Cfg\\Global.xml");
                // Global mode saves directly to the same roaming application data path that
                // Defaults_Click uses.
                XMLDocs.globalUserDoc.Save(strGlobalFilePath);
            }
        }
        #endregion

        #region Button Class and Data Construction
        /// <summary>
        /// Replaces the button controls for the current device. The layout entry gives the column
        /// count and total buttons; index i runs across all columns in order, so column one's
        /// buttons come first. Each label's ButtonID and ParentID come from the base config, and a
        /// missing label throws. Columns start at x 31, 291 and 551 with y 171, each row adding 34.
        /// Example: columns of 12, 9 and 18 give 39 buttons; the third column ends at y 171 + 18 ×
        /// 34 = 783, so the form height is 868.
        /// </summary>
        private void ConstructButtonList()
        {
            // Suspend layout to avoid excess rendering while constructing the dialog
            SuspendLayout();

            // Empty out the previous list first
            if (buttonData != null)
            {
                for (int i = 0; i < buttonData.Length; i++)
                {
                    Controls.Remove(buttonData[i].NameLabel);
                    Controls.Remove(buttonData[i].CommandButton);
                }
            }

            // Add columns to panel
            int width = 812;
            // Throws KeyNotFoundException for a product ID with no entry in buttonLayout.
            int buttonCount = buttonLayout[deviceList[currentDevice]].Sum(column => column.Length);
            buttonData = new UIButtonData[buttonCount];

            // Starting Y value is same for all columns
            int startY = 171;
            // One running position per column; only the Y of each is advanced.
            Point[] YStart = new Point[] { new Point(31, startY), new Point(291, startY), new Point(551, startY) };

            int columns = buttonLayout[deviceList[currentDevice]].Length;

            for (int i = 0, j = 0; j < columns; j++)
            {
                for (int k = 0; k < buttonLayout[deviceList[currentDevice]][j].Length; k++, i++)
                {
                    string buttonLabel = buttonLayout[deviceList[currentDevice]][j][k];
                    // Labels listed in deviceLabelBitmaps for this device use the bitmap from that
                    // table instead of the inherited GetNameLabelBitmap.
                    bool isDualColored = deviceLabelBitmaps.ContainsKey(deviceList[currentDevice]) && deviceLabelBitmaps[deviceList[currentDevice]].ContainsKey(buttonLabel);

                    // 1. Fill-in button data from saved configuration
                    buttonData[i].modified = false;
                    XmlNode buttonInfo = XMLDocs.baseDoc.DocumentElement.SelectSingleNode(
                        string.Format("//Devices/Device[ProductID='{0}']/ButtonInfo/Button[Label='{1}']",
                        deviceList[currentDevice], buttonLabel));
                    // The base config must list every label of the layout for this device.
                    if (buttonInfo == null) throw new Exception(string.Format("Device '{0}' has no button '{1}' in base config", deviceList[currentDevice], buttonLabel));
                    XmlNode buttonID = buttonInfo.SelectSingleNode("./ButtonID");
                    buttonData[i].buttonID = buttonID.InnerText;
                    XmlNode parentID = buttonInfo.SelectSingleNode("./ParentID");
                    // Without a ParentID the vkey stays unset and LoadConfig skips this button.
                    if (parentID != null) buttonData[i].vkey = parentID.InnerText;

                    // 2. Create name label
                    buttonData[i].NameLabel = new PictureBox();
                    buttonData[i].NameLabel.Image = isDualColored ? deviceLabelBitmaps[deviceList[currentDevice]][buttonLabel] : GetNameLabelBitmap(buttonLabel);
                    buttonData[i].NameLabel.MouseDown += new MouseEventHandler(BaseEditor_MouseDown);
                    buttonData[i].NameLabel.Location = YStart[j];
                    buttonData[i].NameLabel.Size = new System.Drawing.Size(40, 28);

                    // 3. Create command button
                    buttonData[i].CommandButton = new NoSelectButton();
                    // The Tag holds the array index so a click can be mapped back to its
                    // buttonData entry.
                    buttonData[i].CommandButton.Tag = i;
                    buttonData[i].CommandButton.BackColor = System.Drawing.Color.White;
                    buttonData[i].CommandButton.FlatStyle = FlatStyle.Flat;
                    buttonData[i].CommandButton.FlatAppearance.MouseOverBackColor = Color.White;
                    buttonData[i].CommandButton.FlatAppearance.MouseDownBackColor = Color.White;
                    buttonData[i].CommandButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(217, 217, 217);
                    buttonData[i].CommandButton.Font = new Font("Tahoma", 12, System.Drawing.FontStyle.Regular,
                                            System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
                    buttonData[i].CommandButton.Size = new System.Drawing.Size(180, 28);
                    buttonData[i].CommandButton.TabStop = false;
                    buttonData[i].CommandButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    buttonData[i].CommandButton.UseVisualStyleBackColor = true;
                    // Buttons are created disabled when the dialog is in read-only mode, so
                    // AllowEdit need not be called again after a rebuild.
                    buttonData[i].CommandButton.Enabled = !readOnly;
                    buttonData[i].CommandButton.SplitImage = true;
                    buttonData[i].CommandButton.Click += new EventHandler(FunctionButton_Click);

                    // The label is 40 px wide at x 31, so the first column's buttons start at 71 +
                    // 10 = 81.
                    buttonData[i].CommandButton.Location = new Point(buttonData[i].NameLabel.Right + 10, YStart[j].Y);

                    YStart[j].Y += 34;

                    // 4. Add to control list
                    Controls.Add(buttonData[i].NameLabel);
                    Controls.Add(buttonData[i].CommandButton);
                }
            }

            Size sz;
            // One column gives a fixed 472 × 341 form; two columns give 552 px width and three
            // give 812, with height taken from the tallest column plus 85.
            if (columns == 1)
            {
                sz = new Size(width-340, 520-179);
                BackgroundImage = Resource.ButtonConfigBackSmall;
            }
            else
            {
                int maxY = YStart.Max(column => column.Y);

                sz = new Size((columns == 2 ? width - 260 : width), maxY + 85);
                BackgroundImage = columns == 2 ? Resource.ButtonConfigBackMiddle : Resource.ButtonConfigBack;
            }

            // Size can be refused when it is below the allowed minimum, so the code tries
            // MaximumSize and then a native MoveWindow before giving up.
            if (Size != sz)
            {
                Size = sz;
                if (Size != sz)
                {
                    // Size was not settable (smallest allowed size), so try forcing it
                    MaximumSize = sz;
                    Size = sz;
                }

                if (Size != sz)
                {
                    // Hack due to scaling inaccuracies in Size and ClientSize
                    MaximumSize = sz;
                    NativeMethods.MoveWindow(Handle, Left, Top, sz.Width, sz.Height, true);
                }
            }

            // Resume the dialog rendering
            ResumeLayout();

            // The application name stretches to just past the device picture's left edge.
            AppName.Width = CurrentDevicePicture.Left - AppName.Left + 5;
        }
        #endregion

        #region Flyout Construction

        /// <summary>
        /// Starts a background thread that loads the extension files for currentSyncID, stores them
        /// in XMLDocs and refills the flyout. Watchers are switched off while it runs and restored
        /// to their earlier state, or switched on when files for a real sync ID were located. If a
        /// previous flyout thread exists it is aborted and joined first. An abort restores the
        /// watcher state and calls ResetAbort so the thread ends without rethrowing.
        /// </summary>
        private void LoadFlyout()
        {
            ThreadStart reloadDataStart = new ThreadStart(() =>
            {
                // use when need to reload from another thread
                string mySyncID = currentSyncID;

                // Critical regions tell the host that aborting inside these watcher changes could
                // affect other threads.
                Thread.BeginCriticalRegion();
                bool ewSaveState = appCommandsExtFileWatcher.EnableRaisingEvents;
                appCommandsExtFileWatcher.EnableRaisingEvents = false;
                appImagesExtFileWatcher.EnableRaisingEvents = false;
                Thread.EndCriticalRegion();

                // Load some application data
                try
                {
                    appCommandsExtPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dravaNo\\obviRoWare\\Cfg\\Ext\\");

                    // Load AppImagesExtended file
                    XmlDocument appImagesExtDocCtemp = new XmlDocument();
                    XmlDocument appCommandsExtDocCtemp = new XmlDocument();

                    // Sync ID "0" leaves both documents empty, so DocumentElement is null and the
                    // extension fills are skipped.
                    if (mySyncID != "0")
                    {
                        Encoding enc = Encoding.UTF8;

                        // FindXMLDocument returns the file whose AppInfo/SyncID matches, or null;
                        // a null name leaves that document empty.
                        string extAppImagesFilename = MainPanel.FindXMLDocument(appCommandsExtPath, currentSyncID, "//AppInfo/SyncID", new string[] { }, "*.*", "AppImagesExt");
                        if (extAppImagesFilename != null)
                        {
                            using (StreamReader fl = new StreamReader(Path.Combine(appCommandsExtPath, extAppImagesFilename), enc))
                            {
                                using (XmlReader xsr = XmlReader.Create(fl))
                                {
                                    appImagesExtDocCtemp.Load(xsr);
                                }
                            }
                        }

                        string extCmdsFilename = MainPanel.FindXMLDocument(appCommandsExtPath, currentSyncID, "//AppInfo/SyncID", new string[] { }, "*.*", "AppCommandsExt");
                        if (extCmdsFilename != null)
                        {
                            using (StreamReader fl = new StreamReader(Path.Combine(appCommandsExtPath, extCmdsFilename), enc))
                            {
                                using (XmlReader xsr = XmlReader.Create(fl))
                                {
                                    appCommandsExtDocCtemp.Load(xsr);
                                }
                            }
                        }

                        Thread.BeginCriticalRegion();
                        ewSaveState = true;
                        // Both watchers share the folder, and each watches only its own file name.
                        appImagesExtFileWatcher.Path = appCommandsExtPath;
                        appImagesExtFileWatcher.Filter = extAppImagesFilename;
                        appCommandsExtFileWatcher.Path = appCommandsExtPath;
                        appCommandsExtFileWatcher.Filter = extCmdsFilename;
                        Thread.EndCriticalRegion();
                    }

                    // store loaded files
                    XMLDocs.appImagesExt = appImagesExtDocCtemp;
                    XMLDocs.appCommandsExt = appCommandsExtDocCtemp;

                    appImagesExtFileWatcher.EnableRaisingEvents = ewSaveState;
                    appCommandsExtFileWatcher.EnableRaisingEvents = ewSaveState;

                    // Runs on this background thread; FillFlyoutForm marshals the tree changes
                    // itself.
                    FillFlyoutForm();
                }
                catch (System.Threading.ThreadAbortException)
                {
                    appImagesExtFileWatcher.EnableRaisingEvents = ewSaveState;
                    appCommandsExtFileWatcher.EnableRaisingEvents = ewSaveState;
                    System.Threading.Thread.ResetAbort();
                }
            }
            );

            // Aborting and joining before starting means the new thread never runs alongside an
            // older fill.
            Thread tLoadFlyout = m_threadFlyout;

            if (tLoadFlyout != null)
            {
                tLoadFlyout.Abort();
                tLoadFlyout.Join();
                tLoadFlyout = null;
            }

            m_threadFlyout = new System.Threading.Thread(reloadDataStart);
            m_threadFlyout.Start();
        }

        /// <summary>
        /// Reloads the changed command extension file on a new background thread and refills the
        /// flyout; the flyout is hidden first. A file that is not well-formed, has another root
        /// element, lacks or has a different SyncID, or cannot be read is logged or skipped, and
        /// the current tree is kept. The previous flyout thread is aborted and joined as in
        /// LoadFlyout.
        /// </summary>
        private void ReloadFlyout(string fullPath)
        {
            flyoutForm.Hide();

            // Load some application data
            ThreadStart reloadDataStart = new ThreadStart(() =>
            {
                // use when need to reload from another thread
                try
                {
                    XmlDocument tempAppCommandsExt = new XmlDocument();
                    try
                    {
                        try
                        {
                            tempAppCommandsExt.Load(fullPath);
                        }
                        catch (XmlException err)
                        {
                            Log.Message(string.Format("File: {0}, XmlException: {1}", System.IO.Path.GetFileName(fullPath), err.Message), true);
                            return;
                        }

                        // Check that this is an AppCommandsExt Extended file
                        if (tempAppCommandsExt.DocumentElement.Name != "AppCommandsExt") return;

                        // Check that this file has the correct SyncID for the current application
                        XmlNode syncID = tempAppCommandsExt.DocumentElement.SelectSingleNode("//AppInfo/SyncID");
                        if (syncID == null || syncID.InnerText != currentSyncID) return;
                    }
                    catch (IOException err)
                    {
                        Log.Message(string.Format("IOException: {0} , trying again later", err.Message), true);
                        return;
                    }

                    // Save watcher file names
                    appCommandsExtFileWatcher.Filter = System.IO.Path.GetFileName(fullPath);

                    // store new file
                    XMLDocs.appCommandsExt = tempAppCommandsExt;

                    FillFlyoutForm();
                }
                catch (System.Threading.ThreadAbortException)
                {
                    System.Threading.Thread.ResetAbort();
                }
            }
            );

            Thread reloadFlyout = m_threadFlyout;

            if (reloadFlyout != null)
            {
                reloadFlyout.Abort();
                reloadFlyout.Join();
                reloadFlyout = null;
            }

            m_threadFlyout = new System.Threading.Thread(reloadDataStart);
            m_threadFlyout.Start();
        }

        /// <summary>
        /// Rebuilds the flyout tree on the flyout's UI thread. Extension commands go first, so the
        /// AppCommand category exists before the regular fill. The UI-section path is used when any
        /// config document defines UI/ButtonFlyouts; otherwise the tree is built from
        /// ButtonActions, macros and radial menus. Tooltips are added now if both forms have
        /// handles, or on the flyout's HandleCreated.
        /// </summary>
        private void FillFlyoutForm()
        {
            flyoutForm.InvokeIfRequired(control =>
            {
                // Every fill starts from an empty tree, so repeated reloads do not leave
                // duplicates.
                flyoutForm.customTree.Clear();

                // Fill application commands extended
                FillAppCommandsExt();

                // Fill "regular" commands
                if (UseUIButtonFlyout())
                {
                    FillRegularCommandsFromUISection();
                    TransferButtonActionsIntoUISection();
                    TransferMacrosIntoUISection();
                    TransferRadialMenusIntoUISection();
                }
                else
                {
                    FillRegularCommands();
                    FillMacrosAndRadialMenus();
                }
            });

            if (IsHandleCreated && flyoutForm.IsHandleCreated) 
                Invoke((Action)flyoutForm.AddTooltips);
            else 
                flyoutForm.HandleCreated += (s, e) => flyoutForm.AddTooltips();

            // Sorting runs after both fill paths so categories built from different documents end
            // up in one order.
            flyoutForm.customTree.SortAll();
            flyoutForm.InvokeIfRequired(c => c.customTree.ArrangeNodes());
        }

        /// <summary>
        /// Replaces the image extension document after the same root, SyncID and error checks as
        /// ReloadFlyout; it runs on the calling thread and does not rebuild the tree, so the new
        /// images appear at the next fill.
        /// </summary>
        private void ReloadFlyoutImages(string fullPath)
        {
            flyoutForm.Hide();
            
            XmlDocument tempAppImagesExt = new XmlDocument();
            try
            {
                try
                {
                    tempAppImagesExt.Load(fullPath);
                }
                catch (XmlException err)
                {
                    Log.Message(string.Format("File: {0}, XmlException: {1}", System.IO.Path.GetFileName(fullPath), err.Message), true);
                    return;
                }

                // Check that this is an AppImagesExt file
                if (tempAppImagesExt.DocumentElement.Name != "AppImagesExt") return;

                // Check that this file has the correct SyncID for the current application
                XmlNode syncID = tempAppImagesExt.DocumentElement.SelectSingleNode("//AppInfo/SyncID");
                if (syncID == null || syncID.InnerText != currentSyncID) return;
            }
            catch (IOException err)
            {
                Log.Message(string.Format("IOException: {0}", err.Message), true);
                return;
            }

            // Save watcher file names
            appImagesExtFileWatcher.Filter = System.IO.Path.GetFileName(fullPath);

            // store new file
            XMLDocs.appImagesExt = tempAppImagesExt;
        }

        /// <summary>
        /// Only three product IDs can show the on-screen display checkbox, and only when the global
        /// user or default document has an OnScreenDisplayEnabled node, the user value first. It is
        /// placed 15 px below the last label of the first column. Example: a first column of 12
        /// puts index 11 at y 171 + 11 × 34 = 545; its bottom is 573, so the checkbox top is 588.
        /// </summary>
        private void CheckDisabledDisplay()
        {
            string[] devices = new string[] { "c62b", "c631", "c633" };
            bool makeVisible = Array.IndexOf(devices, deviceList[currentDevice]) > -1;
            if (makeVisible)
            {
                XmlNode onScreenEnabledNode = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode("//Settings/OnScreenDisplayEnabled");
                if (onScreenEnabledNode == null)
                    onScreenEnabledNode = XMLDocs.globalDefDoc.DocumentElement.SelectSingleNode("//Settings/OnScreenDisplayEnabled");
                makeVisible = onScreenEnabledNode != null;
                if (makeVisible)
                {
                    // The handler is detached so that showing the stored value does not save it
                    // back.
                    DisabledDisplayCheckBox.CheckedChanged -= DisabledDisplayCheckBox_CheckedChanged;
                    DisabledDisplayCheckBox.Checked = !bool.Parse(onScreenEnabledNode.InnerText);
                    DisabledDisplayCheckBox.CheckedChanged += DisabledDisplayCheckBox_CheckedChanged;

                    // Because i numbers the first column first, its last label is at index length
                    // minus one.
                    int last = buttonLayout[deviceList[currentDevice]][0].Length - 1;
                    int top = buttonData[last].NameLabel.Bottom + 15;
                    DisabledDisplayCheckBox.Top = top;
                    DisabledDisplayLabel.Top = top;
                }
            }
            DisabledDisplayCheckBox.Visible = makeVisible;
            DisabledDisplayLabel.Visible = makeVisible;
        }

        /// <summary>
        /// Adds an extension category's children under treeNode, recursing into nested categories.
        /// A nested Category is merged into treeNode instead of getting its own node when the
        /// parent has exactly three child nodes, counting every child element; for example a
        /// Category with ID, Name and one Category child.
        /// </summary>
        private void FillCategoryExt(XmlNode categoryNode, CustomTreeNode treeNode)
        {
            foreach (XmlNode childNode in categoryNode.ChildNodes)
            {
                if (childNode.Name == "Category" && childNode.HasChildNodes)
                {
                    // Faux Category that only exists to merge Categories. Especially seen with S3DM Macro Commands
                    if (categoryNode.ChildNodes.Count == 3)
                    {
                        FillCategoryExt(childNode, treeNode);
                    }
                    else
                    {
                        CustomTreeNode node = treeNode.Nodes.Add(childNode["ID"].InnerText, childNode["Name"].InnerText, NodeState.Category, null, "true");

                        // Do not show image for ExtendedCommand category
                        FillCategoryExt(childNode, node);
                    }
                }
                else if (childNode.Name == "ButtonAction")
                {
                    FillButtonActionExt(childNode, treeNode.Nodes);
                }
            }
        }

        /// <summary>
        /// Builds the tree from every ButtonAction in the app and global default documents, app
        /// first, so with duplicate IDs the app entry is kept. Types are remapped before choosing a
        /// category: App becomes AppCommand, two driver-related types become Driver, and AxisFilter
        /// is nested in a Driver/AxisFilter category. Category captions use
        /// "STR_BUTTONACTION_TYPE_" plus the type in capitals, e.g. STR_BUTTONACTION_TYPE_KEYBOARD,
        /// and fall back to the raw type.
        /// </summary>
        private void FillRegularCommands()
        {
            // Regular application and systemwide commands are stored in individual .XML files in the application directory
            // Look under the ButtonActions element and add them to the tree
            // UI categories in the tree are sorted into pre-defined sections, depending on the Type chosen for the command
            var appCommands = XMLDocs.appDoc.DocumentElement.SelectNodes("//ButtonActions/ButtonAction");
            var defCommands = XMLDocs.globalDefDoc.DocumentElement.SelectNodes("//ButtonActions/ButtonAction");
            var commands = appCommands.Cast<XmlNode>().Concat(defCommands.Cast<XmlNode>());

            foreach (XmlNode buttonAction in commands)
            {
                // Every ButtonAction must carry a Type attribute; without one this line throws.
                string type = buttonAction.Attributes["Type"].Value;

                // Handle app commands in AppCommandsExtended.xml first as they do not get an icon assigned
                // Fill application commands extended
                if (type == "AppCommand" && XMLDocs.appCommandsExt.DocumentElement != null)
                {
                    // AppCommand entries are left to FillAppCommandsExt whenever an extension
                    // document is loaded.
                    continue;
                }
                else
                {
                    // Update app commands from app.xml since they are filled in AppCommandsExtended.xml
                    if (type == "App") { type = "AppCommand"; }

                    // Update the V3DCMD (Helios) and MotionMacros (S3DM) commands to type Driver so they show up in that category
                    if ((type == "V3DCMD") || (type == "MotionMacro")) { type = "Driver"; }

                    // AxisFilter Commands are Driver related commands and are not needed in a stand alone UI_obviRo_MotionFilters Category
                    if (type == "AxisFilter")
                    {
                        // Add Category node if not already present
                        if (!flyoutForm.customTree.Nodes.ContainsKey("Driver"))
                        {
                            XmlNode firstnode = EmbeddedResources.FindStringNode(string.Format("{0}_{1}", "STR_BUTTONACTION_TYPE", "Driver".ToUpper()));
                            flyoutForm.customTree.Nodes.Add("Driver", firstnode != null ? firstnode.InnerText : "Driver", NodeState.Category, null, "true");
                        }
                        if (!flyoutForm.customTree.Nodes["Driver"].Nodes.ContainsKey(type))
                        {
                            XmlNode firstnode = EmbeddedResources.FindStringNode(string.Format("{0}_{1}", "STR_BUTTONACTION_TYPE", type.ToUpper()));
                            flyoutForm.customTree.Nodes["Driver"].Nodes.Add(type, firstnode != null ? firstnode.InnerText : type, NodeState.Category, null, "true");
                        }

                        // Add ButtonAction node if not already present
                        if (!flyoutForm.customTree.Nodes["Driver"].Nodes[type].Nodes.ContainsKey(buttonAction["ID"].InnerText))
                        {
                            XmlNode firstnode = EmbeddedResources.FindStringNode(buttonAction["Name"].InnerText);
                            flyoutForm.customTree.Nodes["Driver"].Nodes[type].Nodes.Add(buttonAction["ID"].InnerText, firstnode != null ? firstnode.InnerText : buttonAction["Name"].InnerText, NodeState.RegularCommand, null, "true");
                        }
                    }
                    else
                    {
                        // Add Category node if not already present
                        if (!flyoutForm.customTree.Nodes.ContainsKey(type))
                        {
                            // AppCommand category name is the application name, not a translatable string
                            if (type == "AppCommand")
                            {
                                // The application command category is captioned with the profile
                                // name.
                                flyoutForm.customTree.Nodes.Add(type, profileName, NodeState.Category, null, "true");
                            }
                            else
                            {
                                XmlNode firstnode = EmbeddedResources.FindStringNode(string.Format("{0}_{1}", "STR_BUTTONACTION_TYPE", type.ToUpper()));
                                flyoutForm.customTree.Nodes.Add(type, firstnode != null ? firstnode.InnerText : type, NodeState.Category, null, "true");
                            }
                        }

                        // Add ButtonAction node if not already present
                        if (!flyoutForm.customTree.Nodes[type].Nodes.ContainsKey(buttonAction["ID"].InnerText))
                        {
                            FillRegularButtonAction(buttonAction, flyoutForm.customTree.Nodes[type].Nodes);
                        }
                    }
                }
            }
        }

        private void FillRegularButtonAction(XmlNode node, CustomTreeNodeCollection customTreeNodes)
        {
            SiImage imgForButton = null;
            // Image should be present as only AppCommandsExtended.xml should contain a command without an image
            // check if it does present in this file, in case mismatch - AppCommandsExtended.xml has ID, but no Image
            XmlNode imageSource = node.SelectSingleNode("./Image/Source");
            try
            {
                if (imageSource != null)
                {
                    Uri imgUri = ResolveCurie(imageSource, imageSource.InnerText);
                    imgForButton = new SiImage(imgUri);
                    Uri imgBaseUri = new Uri(imgUri, ".");
                    imgForButton.Filename = imgBaseUri.MakeRelativeUri(imgUri).OriginalString;
                }
            }
            catch (NullReferenceException)
            {
                Log.Message("Syntax error in " + node.BaseURI + (imageSource.InnerText != null ? ": " + imageSource.InnerText : ""), false);
            }

            XmlNode firstnode = EmbeddedResources.FindStringNode(node["Name"].InnerText);
            CustomTreeNode uiButtonFromSI = customTreeNodes.Add(
                node["ID"].InnerText,
                    firstnode != null ? firstnode.InnerText : node["Name"].InnerText,
                NodeState.RegularCommand,
                null, "true");

            uiButtonFromSI.SiImage = imgForButton;
        }

        /// <summary>
        /// Adds the extension commands of the ActionSet whose ID equals the current bank under the
        /// AppCommand category, created with the profile name as caption if absent. When the set
        /// has exactly one Category child, that category's contents are placed directly in the
        /// AppCommand category; otherwise each category gets its own node. Nothing is added when no
        /// extension document is loaded or no set matches.
        /// </summary>
        private void FillAppCommandsExt()
        {
            appCommandExtIDs.Clear();
            if (XMLDocs.appCommandsExt.DocumentElement == null) return;

            // Get the current ActionSet node
            XmlNode actionSetNode = XMLDocs.appCommandsExt.DocumentElement.SelectSingleNode(
                string.Format(XMLDocs.xpathCustomFormatter, "//AppCommands/ActionSet[ID={0:V}]", currentButtonBank));

            if (actionSetNode != null)
            {
                // Fill application commands extended
                CustomTreeNode cmdCategoryNode = null;
                if (flyoutForm.customTree.Nodes.ContainsKey("AppCommand"))
                {
                    cmdCategoryNode = flyoutForm.customTree.Nodes["AppCommand"];
                }
                else
                {
                    cmdCategoryNode = flyoutForm.customTree.Nodes.Add("AppCommand", profileName, NodeState.Category, null, "true");
                }

                // Counts only Category elements, unlike the child-node count used in
                // FillCategoryExt.
                int numSubCategories = actionSetNode.ChildNodes.Cast<XmlNode>().Count(
                    x => x.Name == "Category");
                foreach (XmlNode childNode in actionSetNode.ChildNodes)
                {
                    if (childNode.Name == "Category" && childNode.HasChildNodes)
                    {
                        // Faux Category that only exists to merge Categories. Especially seen with S3DM Macro Commands
                        if (numSubCategories == 1)
                        {
                            FillCategoryExt(childNode, cmdCategoryNode);
                        }
                        else
                        {
                            CustomTreeNode node = cmdCategoryNode.Nodes.Add(childNode["ID"].InnerText, childNode["Name"].InnerText, NodeState.Category, null, "true");

                            // Do not show image for ExtendedCommand category
                            FillCategoryExt(childNode, node);
                        }
                    }
                    else if (childNode.Name == "ButtonAction")
                    {
                        FillButtonActionExt(childNode, cmdCategoryNode.Nodes);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one extension command keyed "AppCommand_" plus its AppCmdID, so its key carries
        /// that prefix. Its image is looked up by AppCmdID in the image extension document, and any
        /// NullReferenceException from that lookup leaves the node without an image. The image file
        /// name is the ID's hash code plus ".png". The optional Description becomes the node's
        /// description, and the ID is recorded in appCommandExtIDs.
        /// </summary>
        private void FillButtonActionExt(XmlNode buttonActionNode, CustomTreeNodeCollection customTreeNodes)
        {
            CustomTreeNode uiButton = customTreeNodes.Add("AppCommand_" + buttonActionNode["AppCmdID"].InnerText, buttonActionNode["Name"].InnerText, NodeState.AppExtCommand, null, "true");

            try
            {
                uiButton.SiImage = new SiImage(XMLDocs.appImagesExt.DocumentElement, string.Format(XMLDocs.xpathCustomFormatter, "AppImages/AppImage[AppCmdID={0:V}]/Image", buttonActionNode["AppCmdID"].InnerText));
                uiButton.SiImage.Filename = buttonActionNode["AppCmdID"].InnerText.GetHashCode().ToString() + ".png";
            }
            catch (NullReferenceException)
            {
                // Fail image fetch silently - NullReferenceException caused by failure to retrieve image - enforced in CfgMerge
            }

            XmlElement desc = buttonActionNode["Description"];
            if (desc != null) uiButton.DescriptionText = desc.InnerText;

            appCommandExtIDs.Add(buttonActionNode["AppCmdID"].InnerText);
        }

        /// <summary>
        /// Builds the macro and radial menu categories for the dynamic path. User macros from
        /// CurrentCfgDoc are added as editable Macro nodes; macros from the global default, global
        /// user and app documents are added as RegularCommand nodes only when their ID is not
        /// already present, so a user macro hides a shared one with the same ID. Radial menus come
        /// only from the user document.
        /// </summary>
        private void FillMacrosAndRadialMenus()
        {
            // Fill Macros
            // Macros are added to user.xml in Global.xml or app.xml
            // When user adds a macro, a MacroTable node is added to user.xml - this will be the only one
            // There are not normally MacroTable nodes in other Global/app XML files
            // Macro names are only unique across macros provided by the same xml file
            // (ie user.xml can't have 2 macros with the same name but two other xml's in the same directory can each have
            // macros with the same name. We assume they are unique. The last in a text ordered xml is used and will be
            // the one stored in user.xml when changes are made with this app
            if (!flyoutForm.customTree.Nodes.ContainsKey(macrosCategory))
            {
                XmlNode firstnode = EmbeddedResources.FindStringNode(string.Format("{0}_{1}", "STR_BUTTONACTION_TYPE", macrosCategory.ToUpper()));
                flyoutForm.customTree.Nodes.Add(macrosCategory, firstnode != null ? firstnode.InnerText : macrosCategory, NodeState.Category, null, "true");
            }
            // The "new macro" entry is added without a key check; the tree was cleared by
            // FillFlyoutForm.
            flyoutForm.customTree.Nodes[macrosCategory].Nodes.Add("NewMacro", EmbeddedResources.GetString("NewMacro"), NodeState.NewCommand, null, "true");
            XmlNodeList macroNodes = CurrentCfgDoc.DocumentElement.SelectNodes("//MacroTable/MacroEntry/ID");
            foreach (XmlNode macroNode in macroNodes)
            {
                flyoutForm.customTree.Nodes[macrosCategory].Nodes.Add(macroNode.InnerText, macroNode.InnerText, NodeState.Macro, null, "true");
            }

            // Add macros from Global.xml and app.xml first so they do not override values in the user file
            var sharedMacroIdNodes = XMLDocs.globalDefDoc.DocumentElement.SelectNodes("//MacroTable/MacroEntry/ID").Cast<XmlNode>();
            sharedMacroIdNodes = sharedMacroIdNodes.Concat(XMLDocs.globalUserDoc.DocumentElement.SelectNodes("//MacroTable/MacroEntry/ID").Cast<XmlNode>());
            sharedMacroIdNodes = sharedMacroIdNodes.Concat(XMLDocs.appDoc.DocumentElement.SelectNodes("//MacroTable/MacroEntry/ID").Cast<XmlNode>());

            foreach (XmlNode macroNode in sharedMacroIdNodes)
            {
                if (!flyoutForm.customTree.Nodes[macrosCategory].Nodes.ContainsKey(macroNode.InnerText))
                {
                    flyoutForm.customTree.Nodes[macrosCategory].Nodes.Add(macroNode.InnerText, macroNode.InnerText, NodeState.RegularCommand, null, "true");
                }
            }

            if (!flyoutForm.customTree.Nodes.ContainsKey(menusCategory))
            {
                XmlNode firstnode = EmbeddedResources.FindStringNode(string.Format("{0}_{1}", "STR_BUTTONACTION_TYPE", menusCategory.ToUpper()));
                flyoutForm.customTree.Nodes.Add(menusCategory, firstnode != null ? firstnode.InnerText : menusCategory, NodeState.Category, null, "true");
            }
            flyoutForm.customTree.Nodes[menusCategory].Nodes.Add("NewRadialMenu", EmbeddedResources.GetString("NewRadialMenu"), NodeState.NewCommand, null, "true");

            // Fill Radial Menus
            XmlNodeList buttonNodes = XMLDocs.userDoc.DocumentElement.SelectNodes("//ButtonActions/ButtonAction[@Type='Menu']");
            foreach (XmlNode buttonNode in buttonNodes)
            {
                // Radial menus without a name are listed by their MenuID
                if (!String.IsNullOrEmpty(buttonNode["Name"].InnerText))
                {
                    flyoutForm.customTree.Nodes[menusCategory].Nodes.Add(buttonNode["ID"].InnerText, buttonNode["Name"].InnerText, NodeState.RadialMenu, null, "true");
                }
                else
                {
                    flyoutForm.customTree.Nodes[menusCategory].Nodes.Add(buttonNode["ID"].InnerText, buttonNode["MenuID"].InnerText, NodeState.RadialMenu, null, "true");
                }
            }
        }
        #endregion

        #region UI Button Flyout Item Construction
        /// <summary>
        /// A document that was never loaded has no DocumentElement and counts as having no section.
        /// </summary>
        private bool CheckForUIButtonFlyoutSection(XmlDocument doc)
        {
            if (doc.DocumentElement == null) return false;

            XmlNode uiButtonFlyoutsNode = doc.DocumentElement.SelectSingleNode("//UI/ButtonFlyouts");
            return uiButtonFlyoutsNode != null;
        }

        /// <summary>
        /// Returns true if any of the five config documents has a UI/ButtonFlyouts section, the
        /// user document being checked last.
        /// </summary>
        private bool UseUIButtonFlyout()
        {
            // Use the <UI><ButtonFlyouts> sections if any configuration file defines them;
            // otherwise the flyout is built by parsing the configuration files dynamically
            if (CheckForUIButtonFlyoutSection(XMLDocs.baseDoc) ||
                        CheckForUIButtonFlyoutSection(XMLDocs.globalDefDoc) ||
                        CheckForUIButtonFlyoutSection(XMLDocs.globalUserDoc) ||
                        CheckForUIButtonFlyoutSection(XMLDocs.appDoc)) return true;
            else if (CheckForUIButtonFlyoutSection(XMLDocs.userDoc)) return true;
            else return false;
        }

        /// <summary>
        /// Applies the UI sections in order base, global default, global user, app, user, so each
        /// later document merges into, deletes from or replaces what the earlier ones built.
        /// Entries from the base, global default and app documents are marked read-only; the global
        /// user and user documents stay editable.
        /// </summary>
        private void FillRegularCommandsFromUISection()
        {
            FillTreeFromUISection(XMLDocs.baseDoc, true);
            FillTreeFromUISection(XMLDocs.globalDefDoc, true);
            FillTreeFromUISection(XMLDocs.globalUserDoc, false);
            FillTreeFromUISection(XMLDocs.appDoc, true);
            FillTreeFromUISection(XMLDocs.userDoc, false);
        }

        /// <summary>
        /// Top-level Category and ButtonAction elements of the section are applied to the root of
        /// the tree; other elements are ignored.
        /// </summary>
        private void FillTreeFromUISection(XmlDocument doc, bool cfgIsReadOnly)
        {
            if (doc.DocumentElement == null) return;

            XmlNode uiButtonFlyoutsNode = doc.DocumentElement.SelectSingleNode("//UI/ButtonFlyouts");
            if (uiButtonFlyoutsNode == null) return;

            CustomTreeNodeCollection customTreeNodes = flyoutForm.customTree.Nodes;
            foreach (XmlNode childNode in uiButtonFlyoutsNode.ChildNodes)
            {
                if (childNode.Name == "Category")
                {
                    ProcessCategoryInUISection(childNode, customTreeNodes, cfgIsReadOnly);
                }
                else if (childNode.Name == "ButtonAction")
                {
                    FillButtonActionFromUISection(childNode, customTreeNodes, cfgIsReadOnly);
                }
            }
        }

        /// <summary>
        /// Applies one Category element to parentNodeCollection according to its Operation
        /// attribute, lowercased, default "merge". Merge reuses a category with the same ID or adds
        /// it, then fills it. Delete removes the whole category when it lists no ButtonAction, or
        /// just the listed actions, dropping the category if it ends up empty. Replace discards an
        /// existing category with that ID and builds it again from this element alone. Any other
        /// Operation value matches no case and the element is skipped.
        /// </summary>
        private void ProcessCategoryInUISection(XmlNode childNode, CustomTreeNodeCollection parentNodeCollection, bool cfgIsReadOnly)
        {
            // node has 2 attributes:
            // <Category Operation="none(default)/delete/add/merge/replace" Sort="false/true(default)">
            //      <ID></ID>
            //      <Name></Name>
            //      <Image><Source>URL</Source></Image>
            //      <ButtonAction></ButtonAction>
            //      ... (any number of child Category and/or ButtonAction elements)
            // </Category>
            string catID = childNode["ID"].InnerText;
            string operation = (childNode.Attributes["Operation"] != null) ? childNode.Attributes["Operation"].Value.ToLower() : "merge";
            // The Sort value is passed on as a lowercase string and defaults to "true".
            string doAutoSort = (childNode.Attributes["Sort"] != null) ? childNode.Attributes["Sort"].Value.ToLower() : "true";
            CustomTreeNode treeNode = null;
            switch (operation)
            {
                case "merge":
                    if (parentNodeCollection.ContainsKey(catID))
                    {
                        // skip add: if one exists with same name, filter in childNodes to treeNode and return
                        treeNode = parentNodeCollection[catID];
                    }
                    else
                    {
                        // no name conflict, add, then filter in childNodes to treeNode and return
                        treeNode = parentNodeCollection.Add(catID, EmbeddedResources.TranslateName(childNode["Name"].InnerText),
                            NodeState.Category, null, doAutoSort);
                    }
                    FillCategoryFromUISection(childNode, treeNode, cfgIsReadOnly);
                    break;
                case "delete":
                    if (parentNodeCollection.ContainsKey(catID))
                    {
                        if (childNode["ButtonAction"] == null)
                        {
                            // delete category, close node
                            parentNodeCollection.Remove(parentNodeCollection[catID]);
                        }
                        else
                        {
                            // delete specified buttonActions within category, close node (contents)
                            treeNode = parentNodeCollection[catID];
                            DeleteButtonActionsInUISection(childNode, treeNode);
                            if (treeNode.Nodes.Count == 0) parentNodeCollection.Remove(treeNode);
                        }
                    }
                    break;
                case "replace":
                    // delete/add version of merge, but treat replace as add if no name conflict
                    if (parentNodeCollection.ContainsKey(catID))
                    {
                        parentNodeCollection.Remove(parentNodeCollection[catID]);
                        treeNode = parentNodeCollection.Add(catID, EmbeddedResources.TranslateName(childNode["Name"].InnerText),
                            NodeState.Category, null, doAutoSort);
                    }
                    else // else like add, nothing to replace
                    {
                        treeNode = parentNodeCollection.Add(catID, EmbeddedResources.TranslateName(childNode["Name"].InnerText),
                            NodeState.Category, null, doAutoSort);
                    }
                    FillCategoryFromUISection(childNode, treeNode, cfgIsReadOnly);
                    break;
            }
        }

        /// <summary>
        /// Recurses into nested categories, so each nested Category can carry its own Operation.
        /// </summary>
        private void FillCategoryFromUISection(XmlNode categoryNode, CustomTreeNode treeNode, bool cfgIsReadOnly)
        {
            foreach (XmlNode childNode in categoryNode.ChildNodes)
            {
                if (childNode.Name == "Category")
                {
                    // process child category
                    ProcessCategoryInUISection(childNode, treeNode.Nodes, cfgIsReadOnly);
                }
                else if (childNode.Name == "ButtonAction")
                {
                    FillButtonActionFromUISection(childNode, treeNode.Nodes, cfgIsReadOnly);
                }
            }
        }

        /// <summary>
        /// Removes each listed ButtonAction by ID from the category's children.
        /// </summary>
        private void DeleteButtonActionsInUISection(XmlNode categoryNode, CustomTreeNode treeNode)
        {
            foreach (XmlNode childNode in categoryNode.ChildNodes)
            {
                if (childNode.Name == "ButtonAction")
                {
                    treeNode.Nodes.Remove(treeNode.Nodes[childNode["ID"].InnerText]);
                }
            }
        }

        /// <summary>
        /// Finds a field of a ButtonAction by ID, checking user, app, global user, global default
        /// and base documents in that order; the first document that has it wins, so a user value
        /// overrides all others.
        /// </summary>
        private XmlNode FindButtonActionDetail(string baID, string fieldName)
        {
            XmlNode foundNode = null;
            // check User cfg for UIButtonAction
            if ((foundNode = FindButtonActionDetail(XMLDocs.userDoc, baID, fieldName)) != null) return foundNode;
            // check App cfg for UIButtonAction
            if ((foundNode = FindButtonActionDetail(XMLDocs.appDoc, baID, fieldName)) != null) return foundNode;
            // check global User cfg for UIButtonAction
            if ((foundNode = FindButtonActionDetail(XMLDocs.globalUserDoc, baID, fieldName)) != null) return foundNode;
            // check global Default cfg for UIButtonAction
            if ((foundNode = FindButtonActionDetail(XMLDocs.globalDefDoc, baID, fieldName)) != null) return foundNode;
            // check Base cfg for UIButtonAction
            if ((foundNode = FindButtonActionDetail(XMLDocs.baseDoc, baID, fieldName)) != null) return foundNode;
            return null;
        }

        /// <summary>
        /// Same precedence as FindButtonActionDetail, but returns the whole ButtonActions entry and
        /// ignores UIButtonActions.
        /// </summary>
        private XmlNode FindButtonAction(string baID)
        {
            XmlNode foundNode = null;
            // check User cfg for UIButtonAction
            if ((foundNode = FindButtonAction(XMLDocs.userDoc, baID)) != null) return foundNode;
            // check App cfg for UIButtonAction
            if ((foundNode = FindButtonAction(XMLDocs.appDoc, baID)) != null) return foundNode;
            // check global User cfg for UIButtonAction
            if ((foundNode = FindButtonAction(XMLDocs.globalUserDoc, baID)) != null) return foundNode;
            // check global Default cfg for UIButtonAction
            if ((foundNode = FindButtonAction(XMLDocs.globalDefDoc, baID)) != null) return foundNode;
            // check Base cfg for UIButtonAction
            if ((foundNode = FindButtonAction(XMLDocs.baseDoc, baID)) != null) return foundNode;
            return null;
        }
        
        /// <summary>
        /// Within one document a UIButtonActions entry is preferred over a ButtonActions entry with
        /// the same ID.
        /// </summary>
        private XmlNode FindButtonActionDetail(XmlDocument doc, string baID, string fieldName)
        {
            if (doc != null && doc.DocumentElement != null)
            {
                // check for UIButtonAction node
                string path = string.Format(XMLDocs.xpathCustomFormatter, "//UIButtonActions/ButtonAction[ID={0:V}]/{1}", baID, fieldName);
                XmlNode cfgNode = doc.DocumentElement.SelectSingleNode(path);
                if (cfgNode != null) return cfgNode;

                // check for regular ButtonAction node
                cfgNode = doc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.xpathCustomFormatter, "//ButtonActions/ButtonAction[ID={0:V}]/{1}", baID, fieldName));
                if (cfgNode != null) return cfgNode;
            }
            return null;
        }
        
        private XmlNode FindButtonAction(XmlDocument doc, string baID)
        {
            if (doc != null && doc.DocumentElement != null)
            {
                // check for regular ButtonAction node
                XmlNode cfgNode = doc.DocumentElement.SelectSingleNode(string.Format(XMLDocs.xpathCustomFormatter, "//ButtonActions/ButtonAction[ID={0:V}]", baID));
                if (cfgNode != null) return cfgNode;
            }
            return null;
        }

        /// <summary>
        /// Adds the ButtonAction named by the element's ID under the given collection. Its caption
        /// comes from the first Name found with FindButtonActionDetail; with no Name anywhere the
        /// action is skipped. It becomes a RadialMenu node when its ButtonActions Type is "Menu",
        /// is marked read-only when the source document is, and gets an image from the first Image
        /// found whose Source resolves.
        /// </summary>
        private void FillButtonActionFromUISection(XmlNode buttonActionNode, CustomTreeNodeCollection customTreeNodes, bool cfgIsReadOnly)
        {
            // <ButtonAction Operation="none(default)/delete/add/merge/replace">
            //   <ID>blah</ID>
            // </ButtonAction>
            XmlNode nameNode = FindButtonActionDetail(buttonActionNode["ID"].InnerText, "Name");
            if (nameNode == null) return;

            // if referenced ButtonAction is a type "Menu", mark it as a RadialMenu
            NodeState nodeState = NodeState.RegularCommand;
            XmlNode baNode = FindButtonAction(buttonActionNode["ID"].InnerText);
            // Only ButtonActions entries with attributes are checked for the Menu type; others
            // stay regular commands.
            if (baNode != null && baNode.Attributes.Count > 0)
            {
                string baType = baNode.Attributes["Type"].InnerText;
                if (baType == "Menu") nodeState = NodeState.RadialMenu;
            }

            CustomTreeNode uiButton = customTreeNodes.Add(buttonActionNode["ID"].InnerText,
                EmbeddedResources.TranslateName(nameNode.InnerText), nodeState, null, "true");

            uiButton.ReadOnly = cfgIsReadOnly;

            SiImage imgForButton = null;
            XmlNode imageNode = FindButtonActionDetail(buttonActionNode["ID"].InnerText, "Image");
            try
            {
                if (imageNode != null)
                {
                    XmlNode imageSource = imageNode.SelectSingleNode("Source");
                    if (imageSource != null)
                    {
                        Uri imgUri = ResolveCurie(imageSource, imageSource.InnerText);
                        imgForButton = new SiImage(imgUri);
                        Uri imgBaseUri = new Uri(imgUri, ".");
                        imgForButton.Filename = imgBaseUri.MakeRelativeUri(imgUri).OriginalString;
                    }
                }
            }
            catch (NullReferenceException)
            {
                Log.Message("Syntax error in " + nameNode.BaseURI + (imageNode.InnerText != null ? ": " + imageNode.InnerText : ""), false);
            }
            // The node keeps no image when none was found or the lookup failed.
            if (imgForButton != null) uiButton.SiImage = imgForButton;
        }

        /// <summary>
        /// Adds ButtonActions that the UI sections did not already place anywhere in the tree,
        /// under the category from BATypeToInfo, creating that category at the root if FindNode
        /// cannot find it. AppCommand entries are skipped while an extension document is loaded,
        /// and application-type categories are keyed "AppCommand" with the profile name as caption.
        /// A Type missing from the table shows a message box and stops processing the rest of the
        /// list.
        /// </summary>
        private void TransferButtonActionsList(XmlNodeList nodeList, bool cfgIsReadOnly)
        {
            foreach (XmlNode buttonAction in nodeList)
            {
                string buttonActionID = buttonAction["ID"].InnerText;
                string BAT = buttonAction.Attributes["Type"].InnerText;
                string category;
                // check if BAT wasn't already brought in (i.e. as UIButtonAction)

                CustomTreeNode foundNode = flyoutForm.customTree.FindNode(buttonActionID);
                // FindNode searches the whole tree, so an action placed in any category by a UI
                // section is not added again.
                if (foundNode != null) continue; // no need to add to tree, already there

                if (BATypeToInfo.ContainsKey(BAT))
                {
                    category = BATypeToInfo[BAT].Category;
                }
                else
                {
                    MessageBox.Show("Cfg error: Key " + BAT + " not found in BATypeToInfo.", "telraNo:TransferButtonActionsList");
                    return;
                }

                if (BAT == "AppCommand" && XMLDocs.appCommandsExt.DocumentElement != null)
                {
                    continue;
                }
                else
                {
                    if (category == "-ApplicationName-")
                    {
                        // Changes the shared table row, so the profile name is also used as
                        // caption for later rows of the same type.
                        BATypeToInfo[BAT].Name = profileName;
                        category = "AppCommand";
                    }
                }

                // get or create custom node for category, whose button action is to be added
                CustomTreeNode categoryNode = flyoutForm.customTree.FindNode(category);
                if (categoryNode == null)
                    categoryNode = flyoutForm.customTree.Nodes.Add(category, EmbeddedResources.TranslateName(BATypeToInfo[BAT].Name),
                        NodeState.Category, null, "true");

                if (categoryNode.Nodes[buttonActionID] == null)
                {
                    // bring ButtonAction into section, use attributes from UIButtonActions if available
                    FillButtonActionFromUISection(buttonAction, categoryNode.Nodes, cfgIsReadOnly);
                }
            }
        }

        /// <summary>
        /// App actions are transferred first and read-only, then user actions as editable; a user
        /// action whose ID the app already added is skipped.
        /// </summary>
        private void TransferButtonActionsIntoUISection()
        {
            // process app cfg (readonly)
            TransferButtonActionsList(XMLDocs.appDoc.DocumentElement.SelectNodes("//ButtonActions/ButtonAction"), true);

            // process user button actions (allow edits)
            TransferButtonActionsList(XMLDocs.userDoc.DocumentElement.SelectNodes("//ButtonActions/ButtonAction"), false);
        }

        /// <summary>
        /// UI-section counterpart of the macro fill: user macros from CurrentCfgDoc are added first
        /// as editable Macro nodes, then macros from the app and global user documents as
        /// RegularCommand nodes when their ID is not yet present.
        /// </summary>
        private void TransferMacrosIntoUISection()
        {
            // create Macros Node
            string category = macrosCategory;
            string stringKey = "STR_UI_MACROS";

            if (!flyoutForm.customTree.Nodes.ContainsKey(category))
            {
                flyoutForm.customTree.Nodes.Add(category, EmbeddedResources.TranslateName(stringKey), NodeState.Category, null, "true");
            }
            flyoutForm.customTree.Nodes[category].Nodes.Add("NewMacro", EmbeddedResources.GetString("NewMacro"), NodeState.NewCommand, null, "true");

            // transfer user macros first, since the rest would not overwrite them
            XmlNodeList macroNodes = CurrentCfgDoc.DocumentElement.SelectNodes("//MacroTable/MacroEntry/ID");
            foreach (XmlNode macroNode in macroNodes)
            {
                flyoutForm.customTree.Nodes[category].Nodes.Add(macroNode.InnerText, macroNode.InnerText, NodeState.Macro, null, "true");
            }

            // transfer the rest of macros - only add nodes if they don't already exist in tree
            var sharedMacroIdNodes = XMLDocs.appDoc.DocumentElement.SelectNodes("//MacroTable/MacroEntry/ID").Cast<XmlNode>();
            sharedMacroIdNodes = sharedMacroIdNodes.Concat(XMLDocs.globalUserDoc.DocumentElement.SelectNodes("//MacroTable/MacroEntry/ID").Cast<XmlNode>());

            foreach (XmlNode macroNode in sharedMacroIdNodes)
            {
                if (!flyoutForm.customTree.Nodes[category].Nodes.ContainsKey(macroNode.InnerText))
                {
                    flyoutForm.customTree.Nodes[category].Nodes.Add(macroNode.InnerText, macroNode.InnerText, NodeState.RegularCommand, null, "true");
                }
            }
        }

        /// <summary>
        /// Adds the "new radial menu" entry and the user document's Menu-type actions that are not
        /// already in the category, captioned with Name or, when that is empty, MenuID.
        /// </summary>
        private void TransferRadialMenusIntoUISection()
        {
            // create Radial Menus Node
            string category = menusCategory;
            if (!flyoutForm.customTree.Nodes.ContainsKey(category))
            {
                flyoutForm.customTree.Nodes.Add(category, EmbeddedResources.TranslateName("STR_UI_RADIALMENUS"), NodeState.Category, null, "true");
            }
            flyoutForm.customTree.Nodes[category].Nodes.Add("NewRadialMenu", EmbeddedResources.GetString("NewRadialMenu"), NodeState.NewCommand, null, "true");

            // add app user radial menu in particular to Radial Menu tree
            XmlNodeList buttonNodes = XMLDocs.userDoc.DocumentElement.SelectNodes("//ButtonActions/ButtonAction[@Type='Menu']");
            foreach (XmlNode buttonNode in buttonNodes)
            {
                string radialMenuID = buttonNode["ID"].InnerText;
                if (!flyoutForm.customTree.Nodes[category].Nodes.ContainsKey(radialMenuID))
                {
                    // Radial menus without a name are listed by their MenuID
                    if (!String.IsNullOrEmpty(buttonNode["Name"].InnerText))
                    {
                        flyoutForm.customTree.Nodes[category].Nodes.Add(radialMenuID, buttonNode["Name"].InnerText, NodeState.RadialMenu, null, "true");
                    }
                    else  // radial menus do not need a user name
                    {
                        flyoutForm.customTree.Nodes[category].Nodes.Add(radialMenuID, buttonNode["MenuID"].InnerText, NodeState.RadialMenu, null, "true");
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Stores the flag for buttons created later and applies it to the current buttons and the
        /// Defaults button. buttonData must already exist, which the constructor ensures through
        /// SetProfile and LoadConfig.
        /// </summary>
        public void AllowEdit(bool readOnly)
        {
            this.readOnly = readOnly;

            for (int iButton = 0; iButton < buttonData.Length; iButton++)
            {
                buttonData[iButton].CommandButton.Enabled = !readOnly;
            }

            Defaults.Enabled = !readOnly;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container before the base form cleanup.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AppName = new _telraNo.NoPaddingLabel();
            this.WindowName = new System.Windows.Forms.Label();
            this.OK = new _telraNo.NoSelectButton();
            this.BottomPanel = new System.Windows.Forms.Panel();
            this.Defaults = new _telraNo.NoSelectButton();
            this.MinimizeBtn = new _telraNo.NoSelectButton();
            this.CloseButton = new _telraNo.NoSelectButton();
            this.CurrentDevicePicture = new System.Windows.Forms.PictureBox();
            this.SwitchDevice = new _telraNo.NoSelectButton();
            this.DisabledDisplayCheckBox = new _telraNo.FlatCheckBox();
            this.DisabledDisplayLabel = new System.Windows.Forms.Label();
            this.DeviceNameLabel = new _telraNo.NoPaddingLabel();
            this.BottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CurrentDevicePicture)).BeginInit();
            this.SuspendLayout();
            // 
            // AppName
            // 
            this.AppName.AutoEllipsis = true;
            this.AppName.BackColor = System.Drawing.Color.Transparent;
            this.AppName.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.AppName.Location = new System.Drawing.Point(31, 58);
            this.AppName.Name = "AppName";
            this.AppName.RightAlignment = false;
            this.AppName.Size = new System.Drawing.Size(210, 25);
            this.AppName.TabIndex = 7;
            this.AppName.Text = "Application Name";
            this.AppName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.AppName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
            // 
            // WindowName
            // 
            this.WindowName.BackColor = System.Drawing.Color.Transparent;
            this.WindowName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.WindowName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(133)))), ((int)(((byte)(133)))));
            this.WindowName.Location = new System.Drawing.Point(28, 36);
            this.WindowName.Margin = new System.Windows.Forms.Padding(0);
            this.WindowName.Name = "WindowName";
            this.WindowName.Size = new System.Drawing.Size(210, 20);
            this.WindowName.TabIndex = 57;
            this.WindowName.Text = "Buttons";
            this.WindowName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.WindowName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
            // 
            // OK
            // 
            this.OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.OK.BackColor = System.Drawing.Color.White;
            this.OK.CommandImage = null;
            this.OK.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.OK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.OK.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.OK.HoverImage = null;
            this.OK.Location = new System.Drawing.Point(690, 16);
            this.OK.Name = "OK";
            this.OK.OwnerDrawText = null;
            this.OK.RegularImage = null;
            this.OK.ShowIcon = true;
            this.OK.Size = new System.Drawing.Size(90, 28);
            this.OK.TabIndex = 12;
            this.OK.Text = "Close";
            this.OK.UseVisualStyleBackColor = false;
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // BottomPanel
            // 
            this.BottomPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BottomPanel.BackColor = System.Drawing.Color.White;
            this.BottomPanel.BackgroundImage = global::_telraNo.Resource.ButtonConfigBottom;
            this.BottomPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.BottomPanel.Controls.Add(this.Defaults);
            this.BottomPanel.Controls.Add(this.OK);
            this.BottomPanel.Location = new System.Drawing.Point(1, 574);
            this.BottomPanel.Name = "BottomPanel";
            this.BottomPanel.Size = new System.Drawing.Size(810, 60);
            this.BottomPanel.TabIndex = 13;
            this.BottomPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
            // 
            // Defaults
            // 
            this.Defaults.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Defaults.BackColor = System.Drawing.Color.White;
            this.Defaults.CommandImage = null;
            this.Defaults.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.Defaults.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Defaults.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Defaults.HoverImage = null;
            this.Defaults.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Defaults.Location = new System.Drawing.Point(525, 16);
            this.Defaults.Name = "Defaults";
            this.Defaults.OwnerDrawText = null;
            this.Defaults.RegularImage = null;
            this.Defaults.ShowIcon = true;
            this.Defaults.Size = new System.Drawing.Size(155, 28);
            this.Defaults.TabIndex = 13;
            this.Defaults.Text = "Restore Defaults";
            this.Defaults.UseVisualStyleBackColor = false;
            this.Defaults.Click += new System.EventHandler(this.Defaults_Click);
            // 
            // MinimizeBtn
            // 
            this.MinimizeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.MinimizeBtn.BackColor = System.Drawing.Color.Transparent;
            this.MinimizeBtn.CommandImage = null;
            this.MinimizeBtn.FlatAppearance.BorderSize = 0;
            this.MinimizeBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.MinimizeBtn.HoverImage = global::_telraNo.Resource.SmartUI_BTN_Min_hover;
            this.MinimizeBtn.Image = global::_telraNo.Resource.SmartUI_BTN_Min;
            this.MinimizeBtn.Location = new System.Drawing.Point(753, 5);
            this.MinimizeBtn.Name = "MinimizeBtn";
            this.MinimizeBtn.OwnerDrawText = null;
            this.MinimizeBtn.RegularImage = global::_telraNo.Resource.SmartUI_BTN_Min;
            this.MinimizeBtn.ShowIcon = true;
            this.MinimizeBtn.Size = new System.Drawing.Size(29, 22);
            this.MinimizeBtn.TabIndex = 47;
            this.MinimizeBtn.UseVisualStyleBackColor = false;
            this.MinimizeBtn.Click += new System.EventHandler(this.MinimizeBtn_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.CloseButton.CommandImage = null;
            this.CloseButton.FlatAppearance.BorderSize = 0;
            this.CloseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CloseButton.HoverImage = global::_telraNo.Resource.SmartUI_BTN_Close_hover;
            this.CloseButton.Image = global::_telraNo.Resource.SmartUI_BTN_Close;
            this.CloseButton.Location = new System.Drawing.Point(782, 5);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.OwnerDrawText = null;
            this.CloseButton.RegularImage = global::_telraNo.Resource.SmartUI_BTN_Close;
            this.CloseButton.ShowIcon = true;
            this.CloseButton.Size = new System.Drawing.Size(29, 22);
            this.CloseButton.TabIndex = 48;
            this.CloseButton.UseVisualStyleBackColor = false;
            this.CloseButton.Click += new System.EventHandler(this.OK_Click);
            // 
            // CurrentDevicePicture
            // 
            this.CurrentDevicePicture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CurrentDevicePicture.BackColor = System.Drawing.Color.Transparent;
            this.CurrentDevicePicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.CurrentDevicePicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CurrentDevicePicture.Location = new System.Drawing.Point(596, 41);
            this.CurrentDevicePicture.Name = "CurrentDevicePicture";
            this.CurrentDevicePicture.Size = new System.Drawing.Size(200, 120);
            this.CurrentDevicePicture.TabIndex = 30;
            this.CurrentDevicePicture.TabStop = false;
            this.CurrentDevicePicture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
            // 
            // SwitchDevice
            // 
            this.SwitchDevice.BackColor = System.Drawing.Color.White;
            this.SwitchDevice.CommandImage = null;
            this.SwitchDevice.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.SwitchDevice.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.SwitchDevice.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.SwitchDevice.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SwitchDevice.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.SwitchDevice.HoverImage = null;
            this.SwitchDevice.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SwitchDevice.Location = new System.Drawing.Point(28, 106);
            this.SwitchDevice.Name = "SwitchDevice";
            this.SwitchDevice.OwnerDrawText = null;
            this.SwitchDevice.RegularImage = null;
            this.SwitchDevice.ShowIcon = true;
            this.SwitchDevice.Size = new System.Drawing.Size(195, 28);
            this.SwitchDevice.TabIndex = 29;
            this.SwitchDevice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.SwitchDevice.UseVisualStyleBackColor = true;
            this.SwitchDevice.Click += new System.EventHandler(this.SwitchDevice_Click);
            // 
            // DisabledDisplayCheckBox
            // 
            this.DisabledDisplayCheckBox.Checked = true;
            this.DisabledDisplayCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.DisabledDisplayCheckBox.Location = new System.Drawing.Point(31, 216);
            this.DisabledDisplayCheckBox.Name = "DisabledDisplayCheckBox";
            this.DisabledDisplayCheckBox.Size = new System.Drawing.Size(14, 14);
            this.DisabledDisplayCheckBox.TabIndex = 58;
            this.DisabledDisplayCheckBox.UseVisualStyleBackColor = true;
            this.DisabledDisplayCheckBox.CheckedChanged += new System.EventHandler(this.DisabledDisplayCheckBox_CheckedChanged);
            // 
            // DisabledDisplayLabel
            // 
            this.DisabledDisplayLabel.AutoEllipsis = true;
            this.DisabledDisplayLabel.BackColor = System.Drawing.Color.Transparent;
            this.DisabledDisplayLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.DisabledDisplayLabel.ForeColor = System.Drawing.Color.Black;
            this.DisabledDisplayLabel.Location = new System.Drawing.Point(55, 216);
            this.DisabledDisplayLabel.Name = "DisabledDisplayLabel";
            this.DisabledDisplayLabel.Size = new System.Drawing.Size(220, 14);
            this.DisabledDisplayLabel.TabIndex = 59;
            this.DisabledDisplayLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.DisabledDisplayLabel.Click += new System.EventHandler(this.DisabledDisplayLabel_Click);
            // 
            // DeviceNameLabel
            // 
            this.DeviceNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.DeviceNameLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.DeviceNameLabel.ForeColor = System.Drawing.Color.Black;
            this.DeviceNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.DeviceNameLabel.Location = new System.Drawing.Point(28, 106);
            this.DeviceNameLabel.Margin = new System.Windows.Forms.Padding(0);
            this.DeviceNameLabel.Name = "DeviceNameLabel";
            this.DeviceNameLabel.RightAlignment = false;
            this.DeviceNameLabel.Size = new System.Drawing.Size(195, 28);
            this.DeviceNameLabel.TabIndex = 28;
            this.DeviceNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.DeviceNameLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
            // 
            // ButtonConfig
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(812, 635);
            this.Controls.Add(this.AppName);
            this.Controls.Add(this.DeviceNameLabel);
            this.Controls.Add(this.DisabledDisplayLabel);
            this.Controls.Add(this.DisabledDisplayCheckBox);
            this.Controls.Add(this.CurrentDevicePicture);
            this.Controls.Add(this.SwitchDevice);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.MinimizeBtn);
            this.Controls.Add(this.BottomPanel);
            this.Controls.Add(this.WindowName);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.Name = "ButtonConfig";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "dravaNo Macro Editor";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseEditor_MouseDown);
            this.BottomPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.CurrentDevicePicture)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Control Defs

        /// <summary>
        /// Shows the profile's info line; LoadConfig sets its text and ConstructButtonList its
        /// width.
        /// </summary>
        internal NoPaddingLabel AppName;
        private System.Windows.Forms.Label WindowName;
        private NoSelectButton OK;
        private System.Windows.Forms.Panel BottomPanel;
        private NoSelectButton MinimizeBtn;
        private NoSelectButton CloseButton;
        private NoSelectButton Defaults;
        private System.Windows.Forms.PictureBox CurrentDevicePicture;
        private NoPaddingLabel DeviceNameLabel;
        /// <summary>
        /// Visible only when there is more than one device; it opens the device picker.
        /// </summary>
        internal NoSelectButton SwitchDevice;
        /// <summary>
        /// Checked means the on-screen display is disabled; shown only for the devices
        /// CheckDisabledDisplay accepts.
        /// </summary>
        private FlatCheckBox DisabledDisplayCheckBox;
        private System.Windows.Forms.Label DisabledDisplayLabel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion
    }
}
