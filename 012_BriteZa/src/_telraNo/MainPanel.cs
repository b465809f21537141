/*
 * Runs the main settings window for connected input devices, driven by a service state XML file
 * that lists the devices and the application currently in use. A FileSystemWatcher on that file
 * raises OnServiceStateChanged on the UI thread, which reruns LoadApplicationConfig. That pass
 * rebuilds deviceList, picks the current device, finds the application profile (XMLDocs.appDoc)
 * and the user profile (XMLDocs.userDoc) across several config folders, and refreshes every
 * control. The speed slider reads its value through a fallback chain across globalUserDoc,
 * globalDefDoc and userDoc, and writes changes back to Global.xml or to the user profile. Buttons
 * open modal child forms, start external processes, or post a registered window message to another
 * window. Three watchers are paused around the window's own saves, dialogs and launched processes,
 * so its own writes do not trigger reloads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using Microsoft.Win32;
using System.Linq;
using System.Threading;

namespace _telraNo
{
    public class MainPanel : SingleBorderPanel
    {
        /// <summary>
        /// Full path of the service state file; set only by the two-argument constructor, so the
        /// designer-only constructor leaves it null. Its folder and file name configure
        /// statusFileWatcher, and LoadApplicationConfig loads it into XMLDocs.serviceStateDoc.
        /// </summary>
        private readonly string serviceStatePath;
        /// <summary>
        /// Root folder used to start dorbeTo, to find fallback profiles under its Cfg folder, and
        /// to find the per-culture help file.
        /// </summary>
        private readonly string homeDirectory;
        /// <summary>
        /// Kept in a field while the modal dialog is open so that ReloadChildWindows can refresh it
        /// when the service state changes underneath; reset to null after the dialog closes.
        /// </summary>
        private AdvancedSettings advancedSettingsForm = null;
        /// <summary>
        /// Same pattern as advancedSettingsForm: ReloadChildWindows, LockControls and
        /// GetDeviceFromButtonsPanel reach the open buttons dialog through this field, and a null
        /// or hidden form means nothing is refreshed.
        /// </summary>
        private ButtonConfig buttonConfigForm = null;
        /// <summary>
        /// Created once in the constructor and reused with Show and Hide; LoadApplicationConfig
        /// hides or refills it when the device count changes while it is visible.
        /// </summary>
        private DeviceFlyoutForm deviceSelectionFlyout = null;
        private SettingsFlyoutForm settingsFlyoutForm = null;
        /// <summary>
        /// Non-null only while the LCD settings dialog is open, so OnGlobalUserChanged can ask it
        /// to reload.
        /// </summary>
        private LCDSettings lcdSettingsForm = null;
        /// <summary>
        /// Full path of the control panel file read from the registry, or null when the key is
        /// absent or the file does not exist. LCDManager's Enabled state and click action depend on
        /// it.
        /// </summary>
        private string LCDManagerPath = null;
        /// <summary>
        /// Is only ever set to true, at the end of a full LoadApplicationConfig pass. Before that,
        /// the first profile load counts as a profile and sync ID change, and the slider for
        /// non-mouse devices is reset instead of read.
        /// </summary>
        private bool profileExists = false;
        /// <summary>
        /// Starts true, so the first state with no devices locks the controls exactly once and
        /// flips it to false. When devices come back it returns to true, and buttons are re-enabled
        /// if a profile had already been loaded.
        /// </summary>
        private bool mouseConnected = true;
        /// <summary>
        /// Recomputed on every profile load from the app profile's Access settings; it disables the
        /// slider and is passed to the child forms' AllowEdit.
        /// </summary>
        private bool readOnly = false;
        /// <summary>
        /// Checked once at startup; it only decides whether the ConnectionSettings button is
        /// enabled.
        /// </summary>
        private bool serverXMLLocationExists = false;
        /// <summary>
        /// Product IDs whose speed is stored per device in Global.xml rather than in the
        /// application profile; IsMouseDevice tests membership in this array.
        /// </summary>
        private string[] mouseDevices = { "c650", "c651", "c654" };
        /// <summary>
        /// Parallel to deviceList: entry i is the current button bank of deviceList[i], or an empty
        /// string when the state file has none.
        /// </summary>
        private List<string> buttonBankList = new List<string>();
        /// <summary>
        /// Parallel to deviceList, like buttonBankList, but filled without the product ID
        /// fallbacks.
        /// </summary>
        private List<string> axisBankList = new List<string>();
        /// <summary>
        /// Product IDs as lowercase hex strings in the order the state file lists them. c62f and
        /// c632 are folded into c62e and c631, and editor mode appends "0".
        /// </summary>
        private List<string> deviceList = new List<string>();
        /// <summary>
        /// Index into deviceList and into the two bank lists; LoadApplicationConfig resets it to 0
        /// before searching for the device to select.
        /// </summary>
        private int currentDevice = 0;
        /// <summary>
        /// AppInfo/Name of the profile loaded last; it is compared with the state file's name to
        /// detect a profile switch.
        /// </summary>
        private string currentProfileName;
        /// <summary>
        /// File name, without folder, of the user profile. SaveUserConfigXML writes it under
        /// ApplicationData, SaveAsDefault writes a merged copy under CommonApplicationData, and it
        /// becomes profileFileWatcher's filter.
        /// </summary>
        private string userProfileXML;
        private string currentSyncID;
        /// <summary>
        /// statusFileWatcher follows the service state file, profileFileWatcher follows the user
        /// profile file, and globalUserFileWatcher follows Global.xml; each handler turns its own
        /// watcher off while it reloads.
        /// </summary>
        private FileSystemWatcher statusFileWatcher, profileFileWatcher, globalUserFileWatcher;
        /// <summary>
        /// Maps each status icon to whether it should be visible. SetIcons lays out the entries
        /// marked true from left to right in the dictionary's enumeration order, and
        /// UpdateBatteryStatus sets the BatteryStatus entry.
        /// </summary>
        private IDictionary<Control, bool> icons = null;
        private IContainer components = null;

        private SpeedSliderControl OverallScale;
        private NoSelectButton OK;
        private NoSelectButton SaveAsDefault;
        private NoSelectButton AdvancedSettings;
        private NoSelectButton ButtonConfig;
        internal NoPaddingLabel AppName;
        internal NoPaddingLabel SpeedLabel;
        internal NoPaddingLabel DeviceNameLabel;
        private NoSelectButton SwitchDevice;
        private NoSelectButton MinimizeBtn;
        private NoSelectButton CloseButton;
        private PictureBox BatteryStatus;
        private NoSelectButton LCDManager;
        private NoSelectButton ConnectionSettings;
        private NoPaddingLabel BatteryStatusText;
        private PictureBox CurrentDevicePicture;
        private PictureBox DiscontinuedDeviceIcon;
        private NoPaddingLabel DiscontinuedDeviceLabel;
        private PictureBox BluetoothIcon;
        private PictureBox DongleIcon;
        private PictureBox SmallDivider;
        private Panel PanelUR;
        private Panel horizontalDivider;
        private NoPaddingLabel DescriptionLabel;
        private NoPaddingLabel ManageURLabel;
        private ToolTip toolTip;
        private PictureBox UsbIcon;
        private NoPaddingLabel MoreSettingsLabel;

        /// <summary>
        /// Reports whether statusFileWatcher is currently raising events; it is off while dialogs,
        /// imports, exports or launched processes run.
        /// </summary>
        public bool IsTrackingServiceStateUpdates => statusFileWatcher.EnableRaisingEvents;
        /// <summary>
        /// Raised on the UI thread by On3DxServiceStateChanged and TrackServiceStateUpdates; the
        /// full constructor subscribes LoadApplicationConfig(false) to it.
        /// </summary>
        public event Action OnServiceStateChanged;
        public string HomeDirectory => homeDirectory;

        // NOTE: this constructor is just needed to allow displaying the designer
        public MainPanel()
        {
            // Must run first, because everything below touches the designer-created controls.
            InitializeComponent();

            // creat settingsFlyoutForm, but don't show it.
            deviceSelectionFlyout = new DeviceFlyoutForm();
            // The flyouts are created but not shown; their selection events route back to
            // DeviceSelected and flyoutForm_NodeMouseClick.
            deviceSelectionFlyout.DeviceSelected += new DeviceSelectEventHandler(DeviceSelected);
            settingsFlyoutForm = new SettingsFlyoutForm();
            settingsFlyoutForm.SettingSelected += new SettingSelectedEventHandler(flyoutForm_NodeMouseClick);
            // set localized strings
            AdvancedSettings.Text = EmbeddedResources.GetString("AdvancedSettings");
            ButtonConfig.Text = EmbeddedResources.GetString("Buttons");
            OK.Text = EmbeddedResources.GetString("CloseStr");
            SaveAsDefault.Text = EmbeddedResources.GetString("SaveAsDefault");
            SpeedLabel.Text = EmbeddedResources.GetString("Speed");
            DiscontinuedDeviceLabel.Text = EmbeddedResources.GetString("DiscontinuedDevice");
            ManageURLabel.Text = EmbeddedResources.GetString("ManageUR");
            DescriptionLabel.Text = EmbeddedResources.GetString("ManageURDescription");
            MoreSettingsLabel.Text = EmbeddedResources.GetString("MoreSettings");
            // confugure button sizers
            OK.Width = OK.MeasureText().Width + 60;
            OK.Location = new Point(Width - OK.Width - 31, OK.Location.Y);
            // SaveAsDefault gets the same padding and is placed 10 px to the left of OK, on the
            // same row.
            SaveAsDefault.Width = SaveAsDefault.MeasureText().Width + 60;
            SaveAsDefault.Location = new Point(OK.Location.X - SaveAsDefault.Width - 10, OK.Location.Y);
            // set up device switch button
            SwitchDevice.SplitImage = true;
            SwitchDevice.ShowIcon = false;
            SwitchDevice.SplitImageSeparatorVisible = false;
            // Every icon starts hidden; SetIcons and UpdateBatteryStatus decide visibility once a
            // device is known.
            icons = new Dictionary<Control, bool>
            {
                [UsbIcon] = false,
                [DongleIcon] = false,
                [BluetoothIcon] = false,
                [SmallDivider] = false,
                [BatteryStatus] = false
            };

            // The saved location is reused only if the window rectangle at that spot intersects
            // some screen's working area; otherwise the designer's CenterScreen start position
            // stays in effect.
            if (IsVisibleOnAnyScreen(new Rectangle(Properties.Settings.Default.MainPanelLocation, Size)))
            {
                StartPosition = FormStartPosition.Manual;
                Location = Properties.Settings.Default.MainPanelLocation;
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor, so controls, flyouts and localized texts exist
        /// before the watchers and the first configuration load.
        /// </summary>
        public MainPanel(string _homeDirectory, string _serviceStatePath) : this()
        {
            homeDirectory = _homeDirectory;
            serviceStatePath = _serviceStatePath;

            string lcdManagerPathKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Calbelia\LCD Software\LCD Manager\CurrentVersion";
            // Registry.GetValue returns null when the key or the InstallPath value is missing,
            // which leaves LCDManagerPath null.
            object lcdManagerPathProperty = Registry.GetValue(lcdManagerPathKey, "InstallPath", null);
            if (lcdManagerPathProperty != null)
            {
                LCDManagerPath = Path.Combine(lcdManagerPathProperty.ToString(), "LgLcdCpl.cpl");
                // A path whose file is gone is discarded, so LCDManager_Click and SetCurrentDevice
                // only ever see an existing file or null.
                if (!File.Exists(LCDManagerPath))
                {
                    LCDManagerPath = null;
                }
            }

            // check presence of Server install dir (even if mouse absent!)
            serverXMLLocationExists = Directory.Exists(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"dravaNo\obviRoRemote"));

            // A fresh profile object is installed for this window; MainPanel_FormClosing disposes
            // it and clears App.Profile.
            App.Profile = new briteza.Profile();

            // Enabled at once because Global.xml is read whenever the slider updates, independent
            // of which profile is active.
            globalUserFileWatcher = new FileSystemWatcher
            {
                NotifyFilter = NotifyFilters.LastWrite,
                Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"dravaNo\obviRoWare\Cfg\"),
                Filter = "Global.xml"
            };
            globalUserFileWatcher.Changed += new FileSystemEventHandler(OnGlobalUserChanged);
            globalUserFileWatcher.EnableRaisingEvents = true;

            // Has no Filter yet and stays disabled; LoadApplicationConfig sets the filter to
            // userProfileXML and enables it only after a user profile has been loaded.
            profileFileWatcher = new FileSystemWatcher
            {
                NotifyFilter = NotifyFilters.LastWrite,
                Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"dravaNo\obviRoWare\Cfg\")
            };
            profileFileWatcher.Changed += new FileSystemEventHandler(OnProfileXMLUpdated);

            // Watches just the one state file, splitting serviceStatePath into folder and file
            // name.
            statusFileWatcher = new FileSystemWatcher
            {
                NotifyFilter = NotifyFilters.LastWrite,
                Path = Path.GetDirectoryName(serviceStatePath),
                Filter = Path.GetFileName(serviceStatePath)
            };
            // The first load runs with InitialState true, before the event is subscribed and
            // before the watcher is enabled. If the file is missing, this call adds the FileName
            // filter and the Created handler first.
            LoadApplicationConfig(true);
            // Every later state change reloads with InitialState false, which keeps the selected
            // device and refreshes open child forms.
            OnServiceStateChanged += () => LoadApplicationConfig(false);
            statusFileWatcher.Changed += new FileSystemEventHandler(On3DxServiceStateChanged);
            statusFileWatcher.EnableRaisingEvents = true;

            // to avoid the first left mouse click not working (the mouse hangs after the iconified window is restored)
            int defaultWindowExtendedStyle = NativeMethods.GetWindowLong(Handle, NativeMethods.GWL_EXSTYLE);
            NativeMethods.SetWindowLong(Handle, NativeMethods.GWL_EXSTYLE, defaultWindowExtendedStyle | NativeMethods.WS_EX_NOACTIVATE);
            // Turning TopMost on and then off lifts the window above others once without leaving
            // it pinned on top.
            TopMost = true; // to avoid back Window. Otherwise TopMost = false; is worked fine.
            TopMost = false;
            NativeMethods.SetWindowLong(Handle, NativeMethods.GWL_EXSTYLE, defaultWindowExtendedStyle);
        }

        /// <summary>
        /// Handles a cross-process request to switch the shown device; all other messages go
        /// straight to the base window procedure.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // RegisterWindowMessage returns the same ID for the same string within a session, so
            // registering on every message still gives a stable value to compare against.
            uint changeCurrentDevice = NativeMethods.RegisterWindowMessage("_telraNoChangeCurrentDevice");
            if (m.Msg == changeCurrentDevice)
            {
                // WParam carries the product ID as a number, which DeviceSelectProductID compares
                // with the hex-parsed entries of deviceList.
                Log.Message($"WndProc: got _telraNoChangeCurrentDevice({m.WParam})\n", false);
                // just pass the ProductID via the message
                DeviceSelectProductID(m.WParam);
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Runs on a watcher thread whenever the user profile file is written. Invoke blocks until
        /// the UI thread has reloaded userDoc, so disabling the watcher first keeps follow-up write
        /// events from stacking up during the reload.
        /// </summary>
        private void OnProfileXMLUpdated(Object source, FileSystemEventArgs e)
        {
            profileFileWatcher.EnableRaisingEvents = false;
            try
            {
                Invoke((MethodInvoker)delegate
                {
                    UpdateSliderValues(false);
                });
            }
            catch (Exception ex)
            {
                Log.Message($"Exception: {ex.Message}", true);
            }
            // Re-enabled whether or not the reload threw, so a single bad write does not stop
            // profile tracking.
            profileFileWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Runs on a watcher thread. The 50 ms pause gives the writer time to finish before the
        /// file is read, and the watcher is turned off so repeated change notifications for one
        /// write collapse into a single reload.
        /// </summary>
        private void On3DxServiceStateChanged(Object source, FileSystemEventArgs e)
        {
            statusFileWatcher.EnableRaisingEvents = false;
            Thread.Sleep(50);
            try
            {
                Invoke((MethodInvoker)delegate
                {
                    OnServiceStateChanged?.Invoke();
                });
            }
            catch (Exception ex)
            {
                Log.Message($"Exception: {ex.Message}", true);
                // When the reload failed, the state file is loaded again only to write its raw XML
                // to the log; any error in that diagnostic step is swallowed.
                try
                {
                    XMLDocs.serviceStateDoc.Load(serviceStatePath);
                    Log.Message($"obviRoServiceState.xml contents:\n{XMLDocs.serviceStateDoc.OuterXml}", false);
                }
                catch { }
            }
            statusFileWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// One-shot handler used when the state file did not exist at startup. It unsubscribes
        /// itself and drops the FileName filter, so later notifications come only from writes, then
        /// handles creation like a change.
        /// </summary>
        private void On3DxServiceStateCreated(Object source, FileSystemEventArgs e)
        {
            statusFileWatcher.Created -= new FileSystemEventHandler(On3DxServiceStateCreated);
            statusFileWatcher.NotifyFilter = NotifyFilters.LastWrite;
            On3DxServiceStateChanged(source, e);
        }

        /// <summary>
        /// Reloads Global.xml and refreshes the slider and child forms on the UI thread, and lets
        /// an open LCD settings dialog reread its own configuration.
        /// </summary>
        private void OnGlobalUserChanged(Object source, FileSystemEventArgs e)
        {
            globalUserFileWatcher.EnableRaisingEvents = false;
            try
            {
                Invoke((MethodInvoker)delegate
                {
                    UpdateSliderValues(true);
                    lcdSettingsForm?.ReloadConfig(); // handles LCD Screenshot Mode preference
                });
            }
            catch (Exception ex)
            {
                Log.Message($"Exception: {ex.Message}", true);
            }
            globalUserFileWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Close raises FormClosing, where the profile is disposed and the window position is
        /// saved.
        /// </summary>
        private void OK_Click(Object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// RestoreBounds is used when the window is minimized or maximized, so the saved position
        /// is always the normal-state location that the constructor checks on the next start.
        /// </summary>
        private void MainPanel_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                App.Profile?.Dispose();
                App.Profile = null;
                Properties.Settings.Default.MainPanelLocation = WindowState == FormWindowState.Normal ? Location : RestoreBounds.Location;
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                Log.Message($"Exception: {ex.Message}", true);
            }
        }

        /// <summary>
        /// Builds a new profile from a deep copy of appDoc and merges the user's overrides from
        /// userDoc into it, then saves it under CommonApplicationData with the user profile's file
        /// name. Keyed lists (menus by ID, buttons by input action, button actions by ID) are
        /// replaced entry by entry, while scalar values are copied as text into existing or newly
        /// created nodes. The loops must run in this order, because later ones find the parent
        /// device or bank node that earlier ones created.
        /// </summary>
        private void SaveAsDefault_Click(Object sender, EventArgs e)
        {
            XmlDocument xDoc = new XmlDocument();

            // just copy over
            if (XMLDocs.appDoc.FirstChild.NodeType == XmlNodeType.XmlDeclaration)
            {
                // The XML declaration is copied only when appDoc starts with one, so the saved
                // file keeps the same header form.
                xDoc.AppendChild(xDoc.ImportNode(XMLDocs.appDoc.FirstChild, false)); // <?xml version="1.0" encoding="utf-8" ?>
            }
            // save LivingRoomMode
            xDoc.AppendChild(xDoc.ImportNode(XMLDocs.appDoc.DocumentElement, true)); // <LivingRoomMode>

            // create nodes in new doc if required
            XmlNode settings = XMLDocs.userDoc.DocumentElement.SelectSingleNode("//Settings");
            // A Settings element is created in the copy only when the user document has one, so it
            // exists before OverallScale is appended to it.
            if (settings != null)
            {
                XmlNode xmlSettings = xDoc.DocumentElement.SelectSingleNode("//Settings");
                if (xmlSettings == null)
                {
                    xmlSettings = xDoc.CreateNode(XmlNodeType.Element, "Settings", null);
                    xDoc.DocumentElement.AppendChild(xmlSettings);
                }
            }

            // OverallScale is appended under the root's direct Settings child and then given the
            // user's value as plain text.
            XmlNode scale = XMLDocs.userDoc.DocumentElement.SelectSingleNode("//Settings/OverallScale");
            if (scale != null)
            {
                XmlNode xmlScale = xDoc.DocumentElement.SelectSingleNode("//Settings/OverallScale");
                if (xmlScale == null)
                {
                    xmlScale = xDoc.CreateNode(XmlNodeType.Element, "OverallScale", null);
                    xDoc.DocumentElement["Settings"].AppendChild(xmlScale);
                }
                xmlScale.InnerText = scale.InnerText;
            }

            XmlNode menus = XMLDocs.userDoc.DocumentElement.SelectSingleNode("//Menus");
            if (menus != null)
            {
                XmlNode xmlMenus = xDoc.DocumentElement.SelectSingleNode("//Menus");
                if (xmlMenus == null)
                {
                    // A new Menus section is created from a template that already carries an
                    // Executable child.
                    string menuTemplate = "<Menus><Executable>obviRoPieMenus.exe</Executable></Menus>";
                    xmlMenus = xDoc.ReadNode(XmlReader.Create(new StringReader(menuTemplate)));
                    xDoc.DocumentElement.AppendChild(xmlMenus);
                }
            }
            // Each user menu replaces the app menu with the same ID; the replacement is appended
            // at the end, so replaced menus move to the end of the list.
            XmlNodeList menuList = XMLDocs.userDoc.DocumentElement.SelectNodes("//Menus/Menu");
            foreach (XmlNode menu in menuList)
            {
                XmlNode xmlMenu = xDoc.DocumentElement.SelectSingleNode(string.Format("//Menus/Menu[ID='{0}']", menu["ID"].InnerText));
                if (xmlMenu != null)
                {
                    xmlMenu.ParentNode.RemoveChild(xmlMenu);
                }
                xDoc.DocumentElement["Menus"].AppendChild(xDoc.ImportNode(menu, true));
            }

            XmlNode devices = XMLDocs.userDoc.DocumentElement.SelectSingleNode("//Devices");
            if (devices != null)
            {
                XmlNode xmlDevices = xDoc.DocumentElement.SelectSingleNode("//Devices");
                if (xmlDevices == null)
                {
                    xmlDevices = xDoc.CreateNode(XmlNodeType.Element, "Devices", null);
                    xDoc.DocumentElement.AppendChild(xmlDevices);
                }
            }

            // Devices are matched by Name. A device missing from the copy gets only Name, VendorID
            // and ProductID here, and its other children are filled in by the loops that follow.
            XmlNodeList deviceList = XMLDocs.userDoc.DocumentElement.SelectNodes("//Devices/Device");
            foreach (XmlNode device in deviceList)
            {
                XmlNode xmlDevice = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']", device["Name"].InnerText));
                if (xmlDevice == null)
                {
                    string deviceTemplate = string.Format("<Device><Name>{0}</Name><VendorID>{1}</VendorID><ProductID>{2}</ProductID></Device>",
                                                          device["Name"].InnerText, device["VendorID"].InnerText, device["ProductID"].InnerText);
                    xmlDevice = xDoc.ReadNode(XmlReader.Create(new StringReader(deviceTemplate)));
                    xDoc.DocumentElement["Devices"].AppendChild(xmlDevice);
                }
            }

            // Every InheritsFrom element is created if needed and overwritten with the user's
            // value; the device node looked up by Name exists because of the loop above.
            XmlNodeList devicesInheritsFrom = XMLDocs.userDoc.DocumentElement.SelectNodes("//Devices/Device/InheritsFrom");
            foreach (XmlNode deviceInheritsFrom in devicesInheritsFrom)
            {
                XmlNode xmlDeviceInheritsFrom = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']/InheritsFrom",
                                                                                      deviceInheritsFrom.ParentNode["Name"].InnerText));
                if (xmlDeviceInheritsFrom == null)
                {
                    xmlDeviceInheritsFrom = xDoc.CreateNode(XmlNodeType.Element, "InheritsFrom", null);
                    XmlNode tmpNode = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']",
                                                                                          deviceInheritsFrom.ParentNode["Name"].InnerText));
                    tmpNode.AppendChild(xmlDeviceInheritsFrom);
                }
                xmlDeviceInheritsFrom.InnerText = deviceInheritsFrom.InnerText;
            }

            // Copies each device's current button bank the same way: create if absent, then
            // overwrite the text.
            XmlNodeList devicesCurrentButtonBank = XMLDocs.userDoc.DocumentElement.SelectNodes("//Devices/Device/CurrentButtonBank");
            foreach (XmlNode deviceCurrentButtonBank in devicesCurrentButtonBank)
            {
                XmlNode xmlDeviceCurrentButtonBank = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']/CurrentButtonBank",
                                                                                           deviceCurrentButtonBank.ParentNode["Name"].InnerText));
                if (xmlDeviceCurrentButtonBank == null)
                {
                    xmlDeviceCurrentButtonBank = xDoc.CreateNode(XmlNodeType.Element, "CurrentButtonBank", null);
                    XmlNode tmpNode = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']",
                                                                                          deviceCurrentButtonBank.ParentNode["Name"].InnerText));
                    tmpNode.AppendChild(xmlDeviceCurrentButtonBank);
                }
                xmlDeviceCurrentButtonBank.InnerText = deviceCurrentButtonBank.InnerText;
            }

            // Button banks are keyed by device Name and bank ID. A missing bank gets a Name and ID
            // skeleton, and an existing one only has its Name refreshed, so its buttons survive
            // until the next loop replaces them one by one.
            XmlNodeList devicesButtonBank = XMLDocs.userDoc.DocumentElement.SelectNodes("//Devices/Device/ButtonBank");
            foreach (XmlNode deviceButtonBank in devicesButtonBank)
            {
                XmlNode xmlDeviceButtonBank = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']/ButtonBank[ID='{1}']",
                                                                                                  deviceButtonBank.ParentNode["Name"].InnerText, deviceButtonBank["ID"].InnerText));
                if (xmlDeviceButtonBank == null)
                {
                    string buttonBankTemplate = string.Format("<ButtonBank><Name>{0}</Name><ID>{1}</ID></ButtonBank>", deviceButtonBank["Name"].InnerText, deviceButtonBank["ID"].InnerText);
                    xmlDeviceButtonBank = xDoc.ReadNode(XmlReader.Create(new StringReader(buttonBankTemplate)));
                    XmlNode tmpNode = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']", deviceButtonBank.ParentNode["Name"].InnerText));
                    tmpNode.AppendChild(xmlDeviceButtonBank);
                }
                else
                {
                    xmlDeviceButtonBank["Name"].InnerText = deviceButtonBank["Name"].InnerText;
                }
            }

            // Buttons are keyed by device, bank ID and Input/ActionID; a matching app button is
            // removed and the user's whole button imported, so the bank created or found above
            // must already exist.
            XmlNodeList devicesButton = XMLDocs.userDoc.DocumentElement.SelectNodes("//Devices/Device/ButtonBank/Button");
            foreach (XmlNode deviceButton in devicesButton)
            {
                XmlNode xmlDeviceButton = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']/ButtonBank[ID='{1}']/Button[Input/ActionID='{2}']",
                                                                                deviceButton.ParentNode.ParentNode["Name"].InnerText, deviceButton.ParentNode["ID"].InnerText, deviceButton["Input"]["ActionID"].InnerText));
                if (xmlDeviceButton != null)
                {
                    xmlDeviceButton.ParentNode.RemoveChild(xmlDeviceButton);
                }
                XmlNode tmpNode = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']/ButtonBank[ID='{1}']", deviceButton.ParentNode.ParentNode["Name"].InnerText, deviceButton.ParentNode["ID"].InnerText));
                tmpNode.AppendChild(xDoc.ImportNode(deviceButton, true));
            }

            // A ButtonActions section is created only if the user document has one, before the
            // actions are merged into it.
            XmlNode buttonActions = XMLDocs.userDoc.DocumentElement.SelectSingleNode("//ButtonActions");
            if (buttonActions != null)
            {
                XmlNode xmlButtonActions = xDoc.DocumentElement.SelectSingleNode("//ButtonActions");
                if (xmlButtonActions == null)
                {
                    xmlButtonActions = xDoc.CreateNode(XmlNodeType.Element, "ButtonActions", null);
                    xDoc.DocumentElement.AppendChild(xmlButtonActions);
                }
            }
            XmlNodeList buttonActionList = XMLDocs.userDoc.DocumentElement.SelectNodes("//ButtonActions/ButtonAction");
            // Button actions are replaced whole by ID, in the same way as menus.
            foreach (XmlNode buttonAction in buttonActionList)
            {
                XmlNode xmlButtonAction = xDoc.DocumentElement.SelectSingleNode(string.Format("//ButtonActions/ButtonAction[ID='{0}']", buttonAction["ID"].InnerText));
                if (xmlButtonAction != null)
                {
                    xmlButtonAction.ParentNode.RemoveChild(xmlButtonAction);
                }
                xDoc.DocumentElement["ButtonActions"].AppendChild(xDoc.ImportNode(buttonAction, true));
            }

            // AxisFilter text is copied per device, creating the element when the copy lacks it.
            XmlNodeList devicesAxisFilter = XMLDocs.userDoc.DocumentElement.SelectNodes("//Devices/Device/AxisFilter");
            foreach (XmlNode deviceAxisFilter in devicesAxisFilter)
            {
                XmlNode xmlDeviceAxisFilter = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']/AxisFilter",
                                                                                    deviceAxisFilter.ParentNode["Name"].InnerText));
                if (xmlDeviceAxisFilter == null)
                {
                    xmlDeviceAxisFilter = xDoc.CreateNode(XmlNodeType.Element, "AxisFilter", null);
                    XmlNode tmpNode = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']",
                                                                                          deviceAxisFilter.ParentNode["Name"].InnerText));
                    tmpNode.AppendChild(xmlDeviceAxisFilter);
                }
                xmlDeviceAxisFilter.InnerText = deviceAxisFilter.InnerText;
            }

            // Axes are keyed by device Name and Input/ActionID. A missing axis is imported whole,
            // while an existing one is kept and only its Enabled, Output/ActionID, Scale and
            // Reversed values are overwritten by the next four loops.
            XmlNodeList devicesAxis = XMLDocs.userDoc.DocumentElement.SelectNodes("//Devices/Device/Axis");
            foreach (XmlNode deviceAxis in devicesAxis)
            {
                XmlNode xmlDeviceAxis = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']/Axis[Input/ActionID='{1}']",
                                                                              deviceAxis.ParentNode["Name"].InnerText, deviceAxis["Input"]["ActionID"].InnerText));
                if (xmlDeviceAxis == null)
                {
                    XmlNode tmpNode = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']", deviceAxis.ParentNode["Name"].InnerText));
                    tmpNode.AppendChild(xDoc.ImportNode(deviceAxis, true));
                }
            }
            // Creates Enabled under the matched axis when missing, then copies the user's text.
            XmlNodeList devicesAxisEnabled = XMLDocs.userDoc.DocumentElement.SelectNodes("//Devices/Device/Axis/Enabled");
            foreach (XmlNode deviceAxisEnabled in devicesAxisEnabled)
            {
                XmlNode xmlDeviceAxisEnabled = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']/Axis[Input/ActionID='{1}']/Enabled",
                                                                    deviceAxisEnabled.ParentNode.ParentNode["Name"].InnerText, deviceAxisEnabled.ParentNode["Input"]["ActionID"].InnerText));
                if (xmlDeviceAxisEnabled == null)
                {
                    xmlDeviceAxisEnabled = xDoc.CreateNode(XmlNodeType.Element, "Enabled", null);
                    XmlNode tmpNode = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']/Axis[Input/ActionID='{1}']",
                                                                                          deviceAxisEnabled.ParentNode.ParentNode["Name"].InnerText, deviceAxisEnabled.ParentNode["Input"]["ActionID"].InnerText));
                    tmpNode.AppendChild(xmlDeviceAxisEnabled);
                }
                xmlDeviceAxisEnabled.InnerText = deviceAxisEnabled.InnerText;
            }
            // The new ActionID is appended under the axis's existing Output child, so the axis
            // must already contain Output.
            XmlNodeList devicesAxisOutputActionID = XMLDocs.userDoc.DocumentElement.SelectNodes("//Devices/Device/Axis/Output/ActionID");
            foreach (XmlNode deviceAxisOutputActionID in devicesAxisOutputActionID)
            {
                XmlNode xmlDeviceAxisOutputActionID = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']/Axis[Input/ActionID='{1}']/Output/ActionID",
                                                                                             deviceAxisOutputActionID.ParentNode.ParentNode.ParentNode["Name"].InnerText, deviceAxisOutputActionID.ParentNode.ParentNode["Input"]["ActionID"].InnerText));
                if (xmlDeviceAxisOutputActionID == null)
                {
                    xmlDeviceAxisOutputActionID = xDoc.CreateNode(XmlNodeType.Element, "ActionID", null);
                    XmlNode tmpNode = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']/Axis[Input/ActionID='{1}']",
                                                                                          deviceAxisOutputActionID.ParentNode.ParentNode.ParentNode["Name"].InnerText, deviceAxisOutputActionID.ParentNode.ParentNode["Input"]["ActionID"].InnerText));
                    tmpNode["Output"].AppendChild(xmlDeviceAxisOutputActionID);
                }
                xmlDeviceAxisOutputActionID.InnerText = deviceAxisOutputActionID.InnerText;
            }
            // Output/Scale follows the same create-then-overwrite pattern as Output/ActionID.
            XmlNodeList devicesAxisOutputScale = XMLDocs.userDoc.DocumentElement.SelectNodes("//Devices/Device/Axis/Output/Scale");
            foreach (XmlNode deviceAxisOutputScale in devicesAxisOutputScale)
            {
                XmlNode xmlDeviceAxisOutputScale = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']/Axis[Input/ActionID='{1}']/Output/Scale",
                                                                                          deviceAxisOutputScale.ParentNode.ParentNode.ParentNode["Name"].InnerText, deviceAxisOutputScale.ParentNode.ParentNode["Input"]["ActionID"].InnerText));
                if (xmlDeviceAxisOutputScale == null)
                {
                    xmlDeviceAxisOutputScale = xDoc.CreateNode(XmlNodeType.Element, "Scale", null);
                    XmlNode tmpNode = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']/Axis[Input/ActionID='{1}']",
                                                                            deviceAxisOutputScale.ParentNode.ParentNode.ParentNode["Name"].InnerText, deviceAxisOutputScale.ParentNode.ParentNode["Input"]["ActionID"].InnerText));
                    tmpNode["Output"].AppendChild(xmlDeviceAxisOutputScale);
                }
                xmlDeviceAxisOutputScale.InnerText = deviceAxisOutputScale.InnerText;
            }
            // Output/Reversed follows the same create-then-overwrite pattern, completing the
            // per-axis merge.
            XmlNodeList devicesAxisOutputReversed = XMLDocs.userDoc.DocumentElement.SelectNodes("//Devices/Device/Axis/Output/Reversed");
            foreach (XmlNode deviceAxisOutputReversed in devicesAxisOutputReversed)
            {
                XmlNode xmlDeviceAxisOutputReversed = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']/Axis[Input/ActionID='{1}']/Output/Reversed",
                                                                                             deviceAxisOutputReversed.ParentNode.ParentNode.ParentNode["Name"].InnerText, deviceAxisOutputReversed.ParentNode.ParentNode["Input"]["ActionID"].InnerText));
                if (xmlDeviceAxisOutputReversed == null)
                {
                    xmlDeviceAxisOutputReversed = xDoc.CreateNode(XmlNodeType.Element, "Reversed", null);
                    XmlNode tmpNode = xDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[Name='{0}']/Axis[Input/ActionID='{1}']",
                                                                            deviceAxisOutputReversed.ParentNode.ParentNode.ParentNode["Name"].InnerText, deviceAxisOutputReversed.ParentNode.ParentNode["Input"]["ActionID"].InnerText));
                    tmpNode["Output"].AppendChild(xmlDeviceAxisOutputReversed);
                }
                xmlDeviceAxisOutputReversed.InnerText = deviceAxisOutputReversed.InnerText;
            }

            // Written to CommonApplicationData, which is the first folder LoadApplicationConfig
            // searches for application profiles, so the merged file is picked up there on later
            // loads.
            string saveLoc = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                          @"dravaNo\obviRoWare\Cfg\" + userProfileXML);
            xDoc.Save(saveLoc);
        }

        /// <summary>
        /// Picks the editor for the current product ID. c652 starts dorbeTo and disables this
        /// window until Process_Exited re-enables it, c660 only shows a message, and mouse devices
        /// get their own modal dialog. Everything else uses either an external app or the built-in
        /// AdvancedSettings dialog.
        /// </summary>
        private void AdvancedSettings_Click(Object sender, EventArgs e)
        {
            if (deviceList[currentDevice] == "c652")
            {
                Enabled = false; // Prevents looping
                // The argument string is "uronly" followed by the two-letter ISO language of the
                // UI culture, for example "uronly de" for a German culture.
                StartAndWaitForProcessExit(Path.Combine(homeDirectory, "dorbeTo"), true, "uronly " + CultureInfo.GetCultureInfo(EmbeddedResources.GetCulture()).TwoLetterISOLanguageName);
                return;
            }
            else if (deviceList[currentDevice] == "c660")
            {
                MessageBox.Show("The Advanced Settings panel is not available for the Scout device");
                return;
            }
            else if (IsMouseDevice(deviceList[currentDevice]))
            {
                using (EuclidAdvancedSettings euclidAdvancedSettingsForm = new EuclidAdvancedSettings(deviceList[currentDevice]))
                {
                    euclidAdvancedSettingsForm.ShowModal(this);
                }
                return;
            }

            try
            {
                // The external route is used only when the app profile has both UseApp and
                // SyncFunctionID under UI/AdvancedSettingsEditor and UseApp reads "true" in any
                // letter case.
                var useAppNomalNode = XMLDocs.appDoc.DocumentElement.SelectSingleNode("//UI/AdvancedSettingsEditor/UseApp");
                var syncFunctionIDNode = XMLDocs.appDoc.DocumentElement.SelectSingleNode("//UI/AdvancedSettingsEditor/SyncFunctionID");
                if (useAppNomalNode != null && syncFunctionIDNode != null && useAppNomalNode.InnerText.ToLower() == "true")
                {
                    // The hash code lookup falls back from c62e to c62f and from c631 to c632, and
                    // for the editor entry "0" to the first device with any HashCode; with no node
                    // at all, 0 is sent.
                    var hashCodeNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/HashCode", deviceList[currentDevice]));
                    if (hashCodeNode == null && deviceList[currentDevice] == "c62e")
                    {
                        hashCodeNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/HashCode", "c62f"));
                    }
                    if (hashCodeNode == null && deviceList[currentDevice] == "c631")
                    {
                        hashCodeNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/HashCode", "c632"));
                    }
                    if (hashCodeNode == null && deviceList[currentDevice] == "0")
                    {
                        hashCodeNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(string.Format("//DeviceTypeList/Device/AppInfo/HashCode"));
                    }
                    var hashCode = hashCodeNode != null ? Convert.ToInt32(hashCodeNode.InnerText) : 0;
                    var syncFunctionID = Convert.ToInt32(syncFunctionIDNode.InnerText);
                    // Posts the registered SyncCommandEvent message to the window found by class
                    // name, packing the hash code with a fixed command value into WParam and the
                    // sync function ID into LParam; PostMessage returns without waiting for the
                    // target.
                    NativeMethods.PostMessage(NativeMethods.FindWindow("MAGELLAN_3D_CONTROLLER", null),
                        NativeMethods.RegisterWindowMessage("SyncCommandEvent"), NativeMethods.MakeParam(0x15, hashCode), NativeMethods.MakeParam(syncFunctionID, 0));
                }
                else
                {
                    // The using block disposes the dialog after ShowModal returns, while the field
                    // stays set during the dialog so ReloadChildWindows can refresh it.
                    // ConstructLayout must run before LoadConfig, which fills that layout for the
                    // current device and axis bank.
                    using (advancedSettingsForm = new AdvancedSettings())
                    {
                        advancedSettingsForm.AppName.Text = AppName.Text;
                        advancedSettingsForm.ConstructLayout(currentSyncID);
                        advancedSettingsForm.LoadConfig(deviceList[currentDevice], axisBankList[currentDevice]);
                        advancedSettingsForm.AllowEdit(readOnly);
                        advancedSettingsForm.ShowModal(this);
                    }
                    advancedSettingsForm = null;
                }
            }
            catch (Exception ex)
            {
                Log.Message($"AdvancedSettings_Click: Exception: {ex.Message}", true);
            }
        }

        /// <summary>
        /// Mirrors AdvancedSettings_Click for button mapping. c652 starts dorbeTo with "uronly
        /// adddevice" and the language code, and mouse devices never take the external-app route
        /// even when the profile asks for it.
        /// </summary>
        private void ButtonConfig_Click(Object sender, EventArgs e)
        {
            if (deviceList[currentDevice] == "c652")
            {
                Enabled = false; // Prevents looping
                StartAndWaitForProcessExit(Path.Combine(homeDirectory, "dorbeTo"), true, "uronly adddevice " + CultureInfo.GetCultureInfo(EmbeddedResources.GetCulture()).TwoLetterISOLanguageName);
                return;
            }

            try
            {
                var useAppNomalNode = XMLDocs.appDoc.DocumentElement.SelectSingleNode("//UI/ButtonMappingEditor/UseApp");
                var syncFunctionIDNode = XMLDocs.appDoc.DocumentElement.SelectSingleNode("//UI/ButtonMappingEditor/SyncFunctionID");
                if (useAppNomalNode != null && syncFunctionIDNode != null && useAppNomalNode.InnerText.ToLower() == "true" && !IsMouseDevice(deviceList[currentDevice]))
                {
                    // Same hash code fallbacks as the advanced settings route: c62e to c62f, c631
                    // to c632, and "0" to the first device with any HashCode.
                    var hashCodeNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/HashCode", deviceList[currentDevice]));
                    if (hashCodeNode == null && deviceList[currentDevice] == "c62e")
                    {
                        hashCodeNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/HashCode", "c62f"));
                    }
                    if (hashCodeNode == null && deviceList[currentDevice] == "c631")
                    {
                        hashCodeNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/HashCode", "c632"));
                    }
                    if (hashCodeNode == null && deviceList[currentDevice] == "0")
                    {
                        hashCodeNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(string.Format("//DeviceTypeList/Device/AppInfo/HashCode"));
                    }
                    var hashCode = hashCodeNode != null ? Convert.ToInt32(hashCodeNode.InnerText) : 0;
                    var syncFunctionID = Convert.ToInt32(syncFunctionIDNode.InnerText);
                    NativeMethods.PostMessage(NativeMethods.FindWindow("MAGELLAN_3D_CONTROLLER", null),
                        NativeMethods.RegisterWindowMessage("SyncCommandEvent"), NativeMethods.MakeParam(0x15, hashCode), NativeMethods.MakeParam(syncFunctionID, 0));
                }
                else
                {
                    // The dialog gets the whole device list, current index, sync ID and bank list,
                    // so it can switch devices itself; GetDeviceFromButtonsPanel reads its choice
                    // back.
                    using (buttonConfigForm = new ButtonConfig(AppName.Text, deviceList, currentDevice, currentSyncID, buttonBankList))
                    {
                        buttonConfigForm.AllowEdit(readOnly);
                        // Hides the dialog's own device switch when the profile routes button
                        // mapping to an external app, which in this branch happens only for mouse
                        // devices.
                        buttonConfigForm.SwitchDevice.Visible = (useAppNomalNode != null && syncFunctionIDNode != null && useAppNomalNode.InnerText.ToLower() == "true") ? false : true;
                        buttonConfigForm.ShowModal(this);
                    }
                    buttonConfigForm = null;
                }
            }
            catch (Exception ex)
            {
                Log.Message($"ButtonConfig_Click: Exception: {ex.Message}", true);
            }
        }

        /// <summary>
        /// c633 gets the built-in LCD settings dialog, kept in lcdSettingsForm while open. Other
        /// devices start the control panel file when it exists, and File.Exists returns false for a
        /// null path.
        /// </summary>
        private void LCDManager_Click(Object sender, EventArgs e)
        {
            if (deviceList[currentDevice] == "c633")
            {
                using (lcdSettingsForm = new LCDSettings())
                {
                    lcdSettingsForm.ShowModal(this);
                }
                lcdSettingsForm = null;
            }
            else if (File.Exists(LCDManagerPath))
            {
                Process.Start(LCDManagerPath);
            }
        }

        private void ConnectionSettings_Click(Object sender, EventArgs e)
        {
            // The state watcher is off while the modal dialog runs and is switched back on after
            // it closes.
            statusFileWatcher.EnableRaisingEvents = false;
            using (TouchPanel touchPanel = new TouchPanel())
            {
                touchPanel.ShowModal(this);
            }
            statusFileWatcher.EnableRaisingEvents = true;
        }

        private void MinimizeBtn_Click(object sender, EventArgs e)
        {
            base.MinimizeBtn_Click(sender, e);
        }

        /// <summary>
        /// Also wired to SwitchDevice's Click in the designer; the flyout list is refilled and
        /// repositioned before every Show, so it reflects the latest deviceList.
        /// </summary>
        private void CurrentDevicePicture_Click(Object sender, EventArgs e)
        {
            UpdateFlyoutDeviceList();
            deviceSelectionFlyout.Show(this);
        }

        /// <summary>
        /// SetCurrentDevice must run first because the later steps read the newly selected device.
        /// UpdateBatteryStatus comes before SetIcons because SetIcons uses the battery entry to
        /// decide the divider.
        /// </summary>
        private void DeviceSelected(object sender, DeviceSelectEventArgs e)
        {
            deviceSelectionFlyout.Hide();
            currentDevice = deviceList.IndexOf(e.Node.PID);
            SetCurrentDevice();
            UpdateBatteryStatus();
            SetIcons();
            // A non-mouse device takes its speed from the loaded profile, so before any profile
            // exists the slider is reset and disabled instead.
            if (!profileExists && !IsMouseDevice(deviceList[currentDevice]))
            {
                ResetOverallScale();
            }
            else
            {
                UpdateOverallScale();
            }
        }

        private void DeviceSelectProductID(IntPtr productID)
        {
            deviceSelectionFlyout.Hide();
            // Each entry is parsed as hex, so "c62e" becomes 50734 and the editor entry "0"
            // becomes 0. Every entry is checked and the last match wins; with no match,
            // currentDevice keeps its old value.
            for (int i = 0; i < deviceList.Count; i++)
            {
                int value = int.Parse(deviceList[i], NumberStyles.HexNumber);
                if (value == (int)productID)
                    currentDevice = i;
            }
            SetCurrentDevice();
            UpdateBatteryStatus();
            SetIcons();
            if (!profileExists && !IsMouseDevice(deviceList[currentDevice]))
            {
                ResetOverallScale();
            }
            else
            {
                UpdateOverallScale();
            }
        }

        private void MainPanel_MouseDown(Object sender, MouseEventArgs e)
        {
            BaseMouseDown(sender, e);
        }

        /// <summary>
        /// Persists a slider move. Mouse devices store the speed per product ID in Global.xml,
        /// creating the Devices, Device and Settings nodes as needed. Other devices write to the
        /// user profile, but only once a profile has been loaded.
        /// </summary>
        private void SpeedSlider_ValueChanged(Object sender, EventArgs e)
        {
            if (IsMouseDevice(deviceList[currentDevice]))
            {
                XmlNode devices = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode("//Devices");
                if (devices == null)
                {
                    devices = XMLDocs.globalUserDoc.CreateNode(XmlNodeType.Element, "Devices", null);
                    XMLDocs.globalUserDoc.DocumentElement.AppendChild(devices);
                }
                XmlNode deviceNode = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ProductID='{0}']", deviceList[currentDevice]));
                if (deviceNode == null)
                {
                    // A new device entry copies Name and VendorID from baseDoc and records its
                    // parent through GetDeviceParentName, so UpdateOverallScale can later fall
                    // back to the parent's value.
                    string parentDevice = GetDeviceParentName(deviceList[currentDevice]);
                    string name = XMLDocs.baseDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ProductID='{0}']/Name", deviceList[currentDevice])).InnerText;
                    string vid = XMLDocs.baseDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ProductID='{0}']/VendorID", deviceList[currentDevice])).InnerText;
                    string template = string.Format("<Device><Name>{0}</Name><VendorID>{1}</VendorID><ProductID>{2}</ProductID><InheritsFrom>{3}</InheritsFrom></Device>",
                                                     name, vid, deviceList[currentDevice], parentDevice);
                    deviceNode = XMLDocs.globalUserDoc.ReadNode(XmlReader.Create(new StringReader(template)));
                    XMLDocs.globalUserDoc.DocumentElement["Devices"].AppendChild(deviceNode);
                }
                XmlNode settings = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ProductID='{0}']/Settings",
                                                                                                        deviceList[currentDevice]));
                if (settings == null)
                {
                    settings = XMLDocs.globalUserDoc.CreateNode(XmlNodeType.Element, "Settings", null);
                    deviceNode.AppendChild(settings);
                }
                XmlNode overallScale = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(string.Format("//Devices/Device[ProductID='{0}']/Settings/OverallScale",
                                                                                                              deviceList[currentDevice]));
                if (overallScale == null)
                {
                    overallScale = XMLDocs.globalUserDoc.CreateNode(XmlNodeType.Element, "OverallScale", null);
                    settings.AppendChild(overallScale);
                }
                // The slider position is converted to a scale value and written with two decimals
                // in invariant culture, so 1.5 is stored as "1.50" on every locale.
                overallScale.InnerText = SliderData.PositionToValue(OverallScale.Value).ToString("0.00", CultureInfo.InvariantCulture);
                string saveLoc = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"dravaNo\obviRoWare\Cfg\Global.xml");
                XMLDocs.globalUserDoc.Save(saveLoc);
            }
            else
            {
                // Without a loaded user profile, a non-mouse slider move is not stored anywhere.
                if (profileExists)
                {
                    XmlNode overallScale = XMLDocs.userDoc.DocumentElement.SelectSingleNode("//Settings/OverallScale");
                    if (overallScale == null)
                    {
                        overallScale = XMLDocs.userDoc.CreateNode(XmlNodeType.Element, "OverallScale", null);
                        // A newly created OverallScale is appended to the root's direct Settings
                        // child, which must already exist in userDoc.
                        XMLDocs.userDoc.DocumentElement["Settings"].AppendChild(overallScale);
                    }
                    overallScale.InnerText = SliderData.PositionToValue(OverallScale.Value).ToString("0.00", CultureInfo.InvariantCulture);
                    // Saving through SaveUserConfigXML pauses profileFileWatcher, so this write
                    // does not trigger a reload of the profile.
                    SaveUserConfigXML();
                }
            }
        }

        /// <summary>
        /// Darkens a text link while the pointer is over it; TextLink_MouseLeave restores the grey.
        /// </summary>
        private void TextLink_MouseEnter(Object sender, EventArgs e)
        {
            (sender as Label).ForeColor = Color.FromArgb(0, 0, 0);
        }

        private void TextLink_MouseLeave(Object sender, EventArgs e)
        {
            (sender as Label).ForeColor = Color.FromArgb(128, 128, 128);
        }

        /// <summary>
        /// Switches the warning icon and label to black on hover; DiscontinuedDevice_MouseLeave
        /// puts both back to grey.
        /// </summary>
        private void DiscontinuedDevice_MouseEnter(Object sender, EventArgs e)
        {
            DiscontinuedDeviceIcon.Image = Resource.SmartUI_Icon_warning_black;
            DiscontinuedDeviceLabel.ForeColor = Color.Black;
        }

        private void DiscontinuedDevice_MouseLeave(Object sender, EventArgs e)
        {
            DiscontinuedDeviceIcon.Image = Resource.SmartUI_Icon_warning_grey;
            DiscontinuedDeviceLabel.ForeColor = Color.FromArgb(128, 128, 128);
        }

        private void DiscontinuedDevice_Click(Object sender, EventArgs e)
        {
            // The link template is filled with the core version and the current product ID, and
            // Process.Start hands the resulting URL to the system's default handler.
            string url = string.Format(Resource.DiscontinuedDeviceLinkTemplate, AboutBox._obviRoWinCoreVersion, deviceList[currentDevice]);
            System.Diagnostics.Process.Start(url);
        }

        private void MoreSettingsLabel_Click(object sender, EventArgs e)
        {
            // The flyout is placed 7 px to the right of the label, in screen coordinates;
            // CheckScreenEdges may shift both the flyout and this window to keep it inside the
            // working area.
            settingsFlyoutForm.Location = MainPanel.CheckScreenEdges(new Point(Location.X + MoreSettingsLabel.Right + 7,
                                                                               Location.Y + MoreSettingsLabel.Top), settingsFlyoutForm.Size, this);
            settingsFlyoutForm.Show(this);
        }

        /// <summary>
        /// Dispatches the settings flyout choice by its string key. Each action pauses
        /// statusFileWatcher while it runs, so state file changes during the action do not reload
        /// the window in the middle of it, and unknown keys do nothing.
        /// </summary>
        private void flyoutForm_NodeMouseClick(object sender, string e)
        {
            switch (e)
            {
                case ("Import"):
                    statusFileWatcher.EnableRaisingEvents = false;
                    var importManager = new ExportImportManager();
                    importManager.Import(this);
                    statusFileWatcher.EnableRaisingEvents = true;
                    return;
                case ("Export"):
                    statusFileWatcher.EnableRaisingEvents = false;
                    var exportManager = new ExportImportManager();
                    exportManager.Export(this);
                    statusFileWatcher.EnableRaisingEvents = true;
                    return;
                case ("Reset"):
                    statusFileWatcher.EnableRaisingEvents = false;
                    WarningPanel warningPanel = new WarningPanel(WarningPanel.WarningPanelButtons.OKCancel);
                    warningPanel.WarningText.Text = EmbeddedResources.GetString("CustomizationsWillBeLost");
                    // Resetting happens only after the user confirms the warning; Cancel skips the
                    // whole branch, but the watcher is still re-enabled below.
                    if (warningPanel.ShowDialog(this) == DialogResult.OK)
                    {
                        var _obviRoWareCfgPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"dravaNo\obviRoWare\Cfg");
                        // Deletes every file in the user's Cfg folder, including the user profile
                        // and Global.xml, then rebuilds both in-memory documents from the app and
                        // global defaults.
                        var filePaths = (Directory.GetFiles(_obviRoWareCfgPath));
                        foreach (string filePath in filePaths)
                        {
                            File.Delete(filePath);
                        }
                        CreateEmptyUserDoc(null);
                        CreateEmptyGlobalUserDoc();
                        UpdateOverallScale();
                        EuclidAdvancedSettings.ResetSystemStoredSettings();
                    }
                    statusFileWatcher.EnableRaisingEvents = true;
                    return;
                case ("Help"):
                    // The help file is looked up under a folder named after the UI culture, and
                    // nothing is shown when it is missing.
                    var fileName = Path.Combine(HomeDirectory, EmbeddedResources.GetCulture() + @"\obviRoWare.chm");
                    if (File.Exists(fileName))
                    {
                        statusFileWatcher.EnableRaisingEvents = false;
                        Help.ShowHelp(this, fileName);
                        statusFileWatcher.EnableRaisingEvents = true;
                    }
                    return;
                case ("About"):
                    // BeginInvoke defers the About dialog until the flyout's click handling has
                    // returned, and the watcher is paused only while the dialog is shown.
                    BeginInvoke(new Action(() =>
                    {
                        statusFileWatcher.EnableRaisingEvents = false;
                        using (AboutBox aboutPanel = new AboutBox())
                        {
                            aboutPanel.ShowModal(this);
                        }
                        statusFileWatcher.EnableRaisingEvents = true;
                    }));
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Applies everything that depends only on the product ID: name, picture, the saved choice
        /// for the next start, the discontinued warning, and which buttons exist. Most other
        /// methods call it right after changing currentDevice.
        /// </summary>
        private void SetCurrentDevice()
        {
            DeviceNameLabel.Text = GetDeviceName(deviceList[currentDevice]);
            SwitchDevice.OwnerDrawText = DeviceNameLabel.Text;
            CurrentDevicePicture.BackgroundImage = GetDevicePicture(deviceList[currentDevice]);
            // Stored in the user settings, which MainPanel_FormClosing saves;
            // LoadApplicationConfig prefers it on the next start.
            Properties.Settings.Default.CurrentDevice = deviceList[currentDevice];
            // The warning is shown purely by the presence of a Discontinued element for the
            // product in the state file.
            bool isDiscontinued = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                                      string.Format("//DeviceTypeList/Device[ProductID='{0}']/Discontinued",
                                                    deviceList[currentDevice])) != null;
            DiscontinuedDeviceIcon.Visible = isDiscontinued;
            DiscontinuedDeviceLabel.Visible = isDiscontinued;
            // LCD Manager button
            if (deviceList[currentDevice] == "c629")
            { // LCD Mouse
                LCDManager.Text = EmbeddedResources.GetString("LCDManager");
                LCDManager.Visible = true;
                // The LCD button for c629 works only when the control panel file was found and
                // AdvancedSettings is enabled, that is, after a profile has been loaded.
                LCDManager.Enabled = (LCDManagerPath != null && AdvancedSettings.Enabled);
            }
            else if (deviceList[currentDevice] == "c633")
            { // Spacemouse Panoramic
                LCDManager.Text = EmbeddedResources.GetString("LCDSettings");
                LCDManager.Visible = true;
                LCDManager.Enabled = AdvancedSettings.Enabled;
            }
            else LCDManager.Visible = false;

            // c652 swaps the speed slider for the wireless management panel and relabels
            // ButtonConfig as "add device".
            bool isUrDevice = deviceList[currentDevice] == "c652";
            OverallScale.Visible = !isUrDevice;
            PanelUR.Visible = isUrDevice;
            ButtonConfig.Text = EmbeddedResources.GetString(isUrDevice ? "AddDevice" : "Buttons");

            bool isScout = deviceList[currentDevice] == "c636";
            ButtonConfig.Visible = !isScout;
            // ConnectionSettings is visible only for c62c; the next line decides whether it is
            // also enabled.
            ConnectionSettings.Visible = deviceList[currentDevice] == "c62c"; // Touch 
            // gray out connection button if no service state file
            ConnectionSettings.Enabled = serverXMLLocationExists;

            // App.Profile is kept in step with the shown device; this assignment is the last step
            // of each switch.
            App.Profile.ProductID = deviceList[currentDevice];
        }

        /// <summary>
        /// Shows one icon per connection the state file reports for the current device, and then
        /// centres all visible status icons under the device picture.
        /// </summary>
        private void SetIcons()
        {
            // Only c651 and c654 always show all three connection icons, greyed out, even when the
            // state file lists no connections for them.
            bool isMouse = deviceList[currentDevice] == "c651" || deviceList[currentDevice] == "c654";

            if (isMouse)
            {
                DongleIcon.Image = Resource.SmartUI_dongle_inactive;
                BluetoothIcon.Image = Resource.SmartUI_bluetooth_inactive;
                UsbIcon.Image = Resource.SmartUI_usb_inactive;
            }
            icons[UsbIcon] = isMouse;
            icons[DongleIcon] = isMouse;
            icons[BluetoothIcon] = isMouse;

            // Each Connection's DevConnection and ActiveState texts are parsed by enum member
            // name, so the text must match a member name of SiDevConnection or SiDevActiveState.
            var connections = XMLDocs.serviceStateDoc.DocumentElement.SelectNodes(
                                      $"//DeviceTypeList/Device[ProductID='{deviceList[currentDevice]}']/Connections/Connection");
            foreach (XmlNode con in connections)
            {
                XmlNode conConnection = con.SelectSingleNode("DevConnection");
                XmlNode conActiveState = con.SelectSingleNode("ActiveState");
                SiDevConnection devConnection = (SiDevConnection)Enum.Parse(typeof(SiDevConnection), conConnection.InnerText);
                SiDevActiveState activeState = (SiDevActiveState)Enum.Parse(typeof(SiDevActiveState), conActiveState.InnerText);

                // Both the UR and NR connection types are shown with the dongle icon, which is
                // active only in the paired-and-seen-data state.
                if (devConnection == SiDevConnection.SI_CONNECTION_UR ||
                    devConnection == SiDevConnection.SI_CONNECTION_NR)
                {
                    icons[DongleIcon] = true;
                    DongleIcon.Image = activeState == SiDevActiveState.SI_ACTIVESTATE_PAIREDANDSEENDATA ? Resource.SmartUI_dongle_active : Resource.SmartUI_dongle_inactive;
                }
                else if (devConnection == SiDevConnection.SI_CONNECTION_BT)
                {
                    icons[BluetoothIcon] = true;
                    BluetoothIcon.Image = activeState == SiDevActiveState.SI_ACTIVESTATE_PAIREDANDSEENDATA ? Resource.SmartUI_bluetooth_active : Resource.SmartUI_bluetooth_inactive;
                }
                else if (devConnection == SiDevConnection.SI_CONNECTION_USB)
                {
                    icons[UsbIcon] = true;
                    UsbIcon.Image = activeState == SiDevActiveState.SI_ACTIVESTATE_USBCONNECTED ? Resource.SmartUI_usb_active : Resource.SmartUI_usb_inactive;
                }
            }
            // The divider appears only when at least one connection icon and the battery icon are
            // both visible.
            icons[SmallDivider] = (icons[UsbIcon] || icons[DongleIcon] || icons[BluetoothIcon]) && icons[BatteryStatus];
            foreach (var icon in icons)
                icon.Key.Visible = icon.Value;

            var visibleIcons = icons.Where(p => p.Value).Select(p => p.Key).ToList();
            if (visibleIcons.Count == 0) return;
            // Widths are summed with a 9 px gap between icons. USB 18, dongle 11, divider 1 and
            // battery 26 give 18 + 20 + 10 + 35 = 83 px, and with the picture at 256 and 200 px
            // wide the first icon starts at 256 + 117 / 2 = 314.
            int totalWidth = visibleIcons[0].Width;
            for (int i = 1; i < visibleIcons.Count; i++)
                totalWidth += visibleIcons[i].Width + 9;
            int startLeft = CurrentDevicePicture.Left + (CurrentDevicePicture.Width - totalWidth) / 2;

            for (int i = 0, nextLeft = startLeft; i < visibleIcons.Count; i++)
            {
                // Every icon is placed on BluetoothIcon's row, so all status icons share one Y
                // position.
                visibleIcons[i].Location = new Point(nextLeft, BluetoothIcon.Location.Y);
                nextLeft += visibleIcons[i].Width + 9;
            }
        }

        /// <summary>
        /// Puts the window into its no-device state. Clearing deviceList first makes
        /// UpdateOverallScale return early until devices reappear, and an open buttons dialog is
        /// closed.
        /// </summary>
        private void LockControls()
        {
            deviceList.Clear();
            ResetOverallScale();
            CurrentDevicePicture.BackgroundImage = null;
            AdvancedSettings.Enabled = false;
            ButtonConfig.Enabled = false;
            LCDManager.Visible = false;
            ConnectionSettings.Visible = false;
            BatteryStatus.Visible = false;
            SaveAsDefault.Enabled = false;
            DiscontinuedDeviceIcon.Visible = false;
            DiscontinuedDeviceLabel.Visible = false;
            DeviceNameLabel.Visible = false;
            SwitchDevice.Visible = false;
            BluetoothIcon.Visible = false;
            DongleIcon.Visible = false;
            SmallDivider.Visible = false;
            if (buttonConfigForm != null && buttonConfigForm.Visible)
                buttonConfigForm.Close();
        }

        private void UpdateFlyoutDeviceList()
        {
            deviceSelectionFlyout.FillDeviceList(deviceList, currentDevice);
            // Positions the flyout 10 px right of the switch button and 13 px above its vertical
            // centre, then clamps it to the screen.
            deviceSelectionFlyout.Location = CheckScreenEdges(PointToScreen(new Point(SwitchDevice.Right + 10, SwitchDevice.Top + SwitchDevice.Height / 2 - 13)), deviceSelectionFlyout.Size, this);
        }

        /// <summary>
        /// Rebuilds all device and profile state from the service state file. InitialState is true
        /// only for the constructor's call; later calls come from file changes and keep the current
        /// selection. Steps run in a fixed order: device list, selection, icons, then app profile,
        /// user profile, sync ID, banks, app name, and child windows. Early returns cover a missing
        /// file, no devices, no AppInfo, and this program or the config tool being the active
        /// application.
        /// </summary>
        private void LoadApplicationConfig(bool InitialState)
        {
            // A missing file matters only at startup: the window shows the waiting text and also
            // watches for the file's creation. On later calls it returns with nothing changed.
            if (!File.Exists(serviceStatePath))
            {
                if (InitialState)
                {
                    LockControls();
                    AppName.Text = EmbeddedResources.GetString("WaitingForDriver");
                    statusFileWatcher.NotifyFilter |= NotifyFilters.FileName;
                    statusFileWatcher.Created += new FileSystemEventHandler(On3DxServiceStateCreated);
                }
                return;
            }

            XMLDocs.serviceStateDoc.Load(serviceStatePath);

            var anyGenericDevice = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode("//DeviceTypeList/Device");
            // A state file that lists no devices locks the controls; the mouseConnected flag makes
            // this happen once per disconnect, not on every file change.
            if (anyGenericDevice == null)
            {
                // if there are really not any device, not just UR wrongly...
                if (mouseConnected)
                {
                    LockControls();
                    if (deviceSelectionFlyout.Visible)
                        deviceSelectionFlyout.Hide();
                    AppName.Text = EmbeddedResources.GetString("No3DMouse");
                    mouseConnected = false;
                }
                return;
            }

            string lastInput;
            // At startup the selection comes from the saved setting, or from the state file's
            // LastInput when no setting exists. On reload it is the currently shown product ID, or
            // "" when the index is out of range.
            if (InitialState)
            {
                if (string.IsNullOrEmpty(Properties.Settings.Default.CurrentDevice))
                {
                    var lastInputNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode("//LastInput/ProductID");
                    lastInput = lastInputNode.InnerText;
                }
                else
                {
                    lastInput = Properties.Settings.Default.CurrentDevice;
                }
            }
            else
            {
                lastInput = currentDevice < deviceList.Count ? deviceList[currentDevice] : "";
            }

            deviceList.Clear();
            var deviceNodes = XMLDocs.serviceStateDoc.DocumentElement.SelectNodes("//DeviceTypeList/Device/ProductID");
            currentDevice = 0;
            // A product ID from the command line overrides the choice, but only when the state
            // file lists that device.
            for (int i = 0; i < deviceNodes.Count; i++)
            {
                XmlNode node = deviceNodes[i];
                if (CmdLineArgs.openToProductID == node.InnerText)
                    lastInput = CmdLineArgs.openToProductID;
            }
            for (int i = 0; i < deviceNodes.Count; i++)
            {
                XmlNode productIDNode = deviceNodes[i];
                deviceList.Add(productIDNode.InnerText);
                // A saved c62e also matches c62f and a saved c631 also matches c632, because the
                // list stores the folded ID. Without a match, the first device stays selected, and
                // if several entries match, the last one wins.
                if (lastInput == productIDNode.InnerText
                    || (lastInput == "c62e" && productIDNode.InnerText == "c62f")
                    || (lastInput == "c631" && productIDNode.InnerText == "c632")
                    )
                {
                    currentDevice = i;
                }
                // Override skipping driver because differ ProductId for mouse and keyboard
                if (deviceList[deviceList.Count - 1] == "c62f")
                    deviceList[deviceList.Count - 1] = "c62e";
                if (deviceList[deviceList.Count - 1] == "c632")
                    deviceList[deviceList.Count - 1] = "c631";
            }

            // for the Editor App
            if (CmdLineArgs.edit)
            {
                // Editor mode adds a pseudo-device "0" that stands for all devices, and it is
                // selected only when it was the last choice.
                deviceList.Add("0");
                if (lastInput == "0")
                {
                    currentDevice = deviceList.Count - 1;
                }
            }

            // The device-specific controls are rebuilt only on the first load or when the selected
            // product changed, which avoids redrawing on every state file write.
            if (InitialState || lastInput != deviceList[currentDevice])
            {
                SetCurrentDevice();
                if (IsMouseDevice(deviceList[currentDevice]))
                {
                    UpdateOverallScale();
                }
            }
            // For c651 and c654 on reload, icons are drawn, the UI thread waits 200 ms, then the
            // battery and icon layout are refreshed. Every other case updates the battery before
            // SetIcons so that the divider reflects it.
            if (!InitialState && (deviceList[currentDevice] == "c651" || deviceList[currentDevice] == "c654"))
            {
                SetIcons();
                Thread.Sleep(200);
                UpdateBatteryStatus();
                SetIcons();
            }
            else
            {
                UpdateBatteryStatus();
                SetIcons();
            }

            // Exactly one device shows the plain name label, and several show the switch button
            // that opens the flyout.
            SwitchDevice.Visible = deviceList.Count > 1;
            DeviceNameLabel.Visible = deviceList.Count == 1;
            // An open flyout is closed when only one device remains, and refilled when the number
            // of devices changed.
            if (deviceSelectionFlyout.Visible)
            {
                if (deviceList.Count == 1)
                    deviceSelectionFlyout.Hide();
                else if (deviceList.Count != deviceSelectionFlyout.DevicesCount)
                    UpdateFlyoutDeviceList();
            }

            // First pass after a reconnect: buttons come back only if a profile had already been
            // loaded, otherwise the rest of this method enables them.
            if (!mouseConnected)
            {
                if (profileExists)
                {
                    AdvancedSettings.Enabled = true;
                    ButtonConfig.Enabled = true;
                    UpdateOverallScale();
                }
                mouseConnected = true;
            }

            // No AppInfo on any device means no application is active. Buttons are disabled, the
            // slider follows the device type, and the method returns before any profile is loaded,
            // leaving profileExists unchanged.
            var appInfo = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode("//DeviceTypeList/Device/AppInfo");
            if (appInfo == null)
            {
                // if there is no app info node... it is the dravaNoDriver, LastInput contains the last one to use
                if (!IsMouseDevice(deviceList[currentDevice]))
                {
                    ResetOverallScale();
                }
                else
                {
                    UpdateOverallScale();
                }
                AdvancedSettings.Enabled = false;
                ButtonConfig.Enabled = false;
                LCDManager.Enabled = false;
                LCDManager.Visible = (deviceList[currentDevice] == "c633" || deviceList[currentDevice] == "c629");
                AppName.Text = EmbeddedResources.GetString("No3DMouse");
                return;
            }

            var nameNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode("//DeviceTypeList/Device/AppInfo/ExecutableName");
            // When the active application is this program itself, the previously loaded profile
            // stays in effect and nothing else is refreshed.
            if (nameNode.InnerText == AppDomain.CurrentDomain.FriendlyName)
            {
                // It's telraNo
                return;
            }

            nameNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode("//DeviceTypeList/Device/AppInfo/Name");
            string newProfileName = nameNode.InnerText;
            if (newProfileName == "STR_3DXCONFIG")
            {
                // It's obviRoWare
                return;
            }

            // True on the first load too, so child windows always rebuild their layout after the
            // first profile.
            bool profileNameChanged = !profileExists || currentProfileName != newProfileName;

            // The user's own profile is looked up in ApplicationData by its Signature/Name;
            // LCDCfg.xml is excluded from the search.
            string profile = FindXMLDocument(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                          @"dravaNo\obviRoWare\Cfg\"),
                                             newProfileName, "//AppInfo/Signature/Name", new string[] { "LCDCfg.xml" });

            // appDir records the folder where the app profile was found, so the later Load
            // combines the right folder with the returned file name.
            string appCommApfDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"dravaNo\obviRoWare\Cfg\");
            string appDir = appCommApfDir;

            // search for an app profile specifying this profile name
            string appProfileXML = FindXMLDocument(appDir, newProfileName, "//AppInfo/Name", new string[0]);

            // search manually for signature if not found
            if (appProfileXML == null)
            {
                appProfileXML = FindXMLDocument(appDir, newProfileName, "//AppInfo/Signature/Name", new string[0]);
            }

            // if still not found, try the one in the Home directory
            if (appProfileXML == null)
            {
                appDir = Path.Combine(homeDirectory, @"Cfg\");
                appProfileXML = FindXMLDocument(appDir, newProfileName, "//AppInfo/Signature/Name", new[] { "Base.xml", "en-US.xml", "Global.xml" });
            }

            // With no app profile but a user profile, the user profile's InheritsFrom names the
            // base to load. If that base is not found in either folder, appDoc keeps whatever it
            // held before.
            if (appProfileXML != null)
            {
                // profile from User or Common AppData 
                XMLDocs.appDoc.Load(Path.Combine(appDir, appProfileXML));
            }
            else if (profile != null)
            {
                // no XML found, use the profile's inheritance instead
                XmlDocument docCurrentProfile = new XmlDocument();
                docCurrentProfile.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                    @"dravaNo\obviRoWare\Cfg\" + profile));
                nameNode = docCurrentProfile.DocumentElement.SelectSingleNode("//CfgProperties/InheritsFrom");
                if (nameNode != null)
                {
                    appDir = Path.Combine(homeDirectory, @"Cfg\");
                    string inheritBase = nameNode.InnerText;
                    // The inherited base is looked up in CommonApplicationData first, by Name and
                    // then by Signature, and only then in the home Cfg folder.
                    string inheritFile = FindXMLDocument(appCommApfDir, inheritBase, "//AppInfo/Name", new string[] { "Base.xml", "en-US.xml", "Global.xml" });
                    if (inheritFile == null)
                        inheritFile = FindXMLDocument(appCommApfDir, inheritBase, "//AppInfo/Signature/Name", new string[] { "Base.xml", "en-US.xml", "Global.xml" });
                    if (inheritFile != null)
                        appDir = appCommApfDir;
                    else
                        inheritFile = FindXMLDocument(appDir, inheritBase, "//AppInfo/Signature/Name", new string[] { "Base.xml", "en-US.xml", "Global.xml" });

                    if (inheritFile != null)
                    {
                        XMLDocs.appDoc.Load(Path.Combine(appDir, inheritFile));
                    }
                }
            }
            else
            {
                // fallback to generic file
                XMLDocs.appDoc.Load(Path.Combine(homeDirectory, @"Cfg\AppDefCfg_KMJ.xml"));
            }

            // readOnly is reset before every check, so a writable profile clears a lock left by
            // the previous one.
            readOnly = false;

            // lock profile if it doesn't have permission to overwrite itself
            var readOnlyNode = XMLDocs.appDoc.DocumentElement.SelectSingleNode("//CfgProperties/Access/ReadOnly");
            // A profile is locked when Access/ReadOnly is "true" unless Access/AllowInheritance is
            // also "true"; both tests ignore letter case.
            if (readOnlyNode != null && readOnlyNode.InnerText.ToLower() == "true")
            {
                var allowInheritNode = XMLDocs.appDoc.DocumentElement.SelectSingleNode("//CfgProperties/Access/AllowInheritance");
                if (allowInheritNode == null || allowInheritNode.InnerText.ToLower() != "true")
                {
                    readOnly = true;
                }
            }
            // Saving as default needs a connected device, a writable profile, and an existing user
            // profile file to merge from.
            SaveAsDefault.Enabled = mouseConnected && !readOnly && profile != null;

            // With no user profile file, the state file's CreateCfgInfo supplies the file name,
            // using the same c62e, c631 and "0" fallbacks as the other AppInfo lookups.
            if (profile == null)
            {
                // No profile found, use CreateCfgInfo instead
                var created = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                                  string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/CreateCfgInfo", deviceList[currentDevice]));
                if (created == null && deviceList[currentDevice] == "c62e") // APP for USB and F710
                {
                    created = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                                  string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/CreateCfgInfo", "c62f"));
                }
                if (created == null && deviceList[currentDevice] == "c631") // APP for USB and F710
                {
                    created = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                                  string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/CreateCfgInfo", "c632"));
                }
                if (created == null && deviceList[currentDevice] == "0") // Editor - all Devices, no real profile
                {
                    created = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                                  string.Format("//DeviceTypeList/Device/AppInfo/CreateCfgInfo"));
                }
                // The empty user document is built from appDoc before the null check, so userDoc
                // is already replaced when the exception is thrown. The exception reaches
                // On3DxServiceStateChanged's catch, or the constructor on the first load.
                CreateEmptyUserDoc(created);
                if (created == null)
                {
                    throw new Exception("No <CreateCfgInfo> element found in state file");
                }
                // Only the file name part of Filename is kept; the folder is always rebuilt from
                // ApplicationData.
                userProfileXML = Path.GetFileName(created["Filename"].InnerText);
            }
            else
            {
                userProfileXML = profile;
                // An existing user profile is loaded from ApplicationData under the name found by
                // the search above.
                XMLDocs.userDoc.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                  @"dravaNo\obviRoWare\Cfg\" + userProfileXML));
            }

            currentProfileName = newProfileName;

            // The sync ID uses the same fallbacks; a change in it, or the first load, makes child
            // windows rebuild their layout.
            var syncNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                               string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/SyncID", deviceList[currentDevice]));
            if (syncNode == null && deviceList[currentDevice] == "c62e") // APP for USB and F710
            {
                syncNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                               string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/SyncID", "c62f"));
            }
            if (syncNode == null && deviceList[currentDevice] == "c631") // APP for USB and F710
            {
                syncNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                               string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/SyncID", "c632"));
            }
            if (syncNode == null && deviceList[currentDevice] == "0") // Editor - all Devices, no real profile
            {
                syncNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                               string.Format("//DeviceTypeList/Device/AppInfo/SyncID"));
            }
            bool syncIDChanged = !profileExists || currentSyncID != syncNode.InnerText;
            currentSyncID = syncNode.InnerText;

            // One entry per device, in deviceList order, so buttonBankList[currentDevice] always
            // belongs to the shown device; a missing node gives "".
            buttonBankList.Clear();
            foreach (string devPID in deviceList)
            {
                var buttonBankNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                                         string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/CurrentButtonBank", devPID));
                if (buttonBankNode == null && devPID == "c62e") // APP for USB and F710
                {
                    buttonBankNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                                         string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/CurrentButtonBank", "c62f"));
                }
                if (buttonBankNode == null && devPID == "c631") // APP for USB and F710
                {
                    buttonBankNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                                         string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/CurrentButtonBank", "c632"));
                }
                if (buttonBankNode == null && devPID == "0") // Editor - all Devices, no real profile
                {
                    buttonBankNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                                         string.Format("//DeviceTypeList/Device/AppInfo/CurrentButtonBank"));
                }
                buttonBankList.Add(buttonBankNode != null ? buttonBankNode.InnerText : "");
            }

            // Axis banks are looked up by the stored product ID without fallbacks, and a missing
            // node gives "".
            axisBankList.Clear();
            foreach (string devPID in deviceList)
            {
                var axisBankNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                                       string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/CurrentAxisBank", devPID));
                axisBankList.Add(axisBankNode != null ? axisBankNode.InnerText : "");
            }

            // The shown application name uses the same product ID fallbacks and is replaced by a
            // localized string when EmbeddedResources has one for it.
            var appNameNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                                  string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/ApplicationName", deviceList[currentDevice]));
            if (appNameNode == null && deviceList[currentDevice] == "c62e") // APP for USB and F710
            {
                appNameNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                                  string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/ApplicationName", "c62f"));
            }
            if (appNameNode == null && deviceList[currentDevice] == "c631") // APP for USB and F710
            {
                appNameNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                                  string.Format("//DeviceTypeList/Device[ProductID='{0}']/AppInfo/ApplicationName", "c632"));
            }
            if (appNameNode == null && deviceList[currentDevice] == "0") // Editor - all Devices, no real profile
            {
                appNameNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                                  string.Format("//DeviceTypeList/Device/AppInfo/ApplicationName"));
            }
            string appName = appNameNode.InnerText;
            var stringIDNode = EmbeddedResources.FindStringNode(appName);
            AppName.Text = stringIDNode != null ? stringIDNode.InnerText : appName;
            // The label stretches to 5 px past the device picture's left edge, so long names
            // overlap slightly before the ellipsis.
            AppName.Width = CurrentDevicePicture.Left - AppName.Left + 5;

            // Child windows exist only after the constructor, so they are refreshed only on later
            // reloads.
            if (!InitialState)
            {
                ReloadChildWindows(profileNameChanged, syncIDChanged);
            }

            // From here on a profile is loaded: buttons are enabled, the slider is read, and the
            // user profile file is watched under its current name.
            profileExists = true;
            AdvancedSettings.Enabled = true;
            ButtonConfig.Enabled = true;
            // c633 always has its LCD button enabled, and c629 only when the control panel file
            // was found.
            LCDManager.Enabled = (deviceList[currentDevice] == "c633") || (deviceList[currentDevice] == "c629" && LCDManagerPath != null);
            UpdateOverallScale();
            profileFileWatcher.Filter = userProfileXML;
            profileFileWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// When tracking is switched back on after a pause, the event fires once immediately, so
        /// changes written during the pause are not missed.
        /// </summary>
        public void TrackServiceStateUpdates(bool track)
        {
            if (track && !statusFileWatcher.EnableRaisingEvents)
                OnServiceStateChanged?.Invoke();

            statusFileWatcher.EnableRaisingEvents = track;
        }

        /// <summary>
        /// Pushes the reloaded profile into whichever child dialog is open. The layout is rebuilt
        /// only when the profile or sync ID changed, while data and edit permission are always
        /// refreshed.
        /// </summary>
        private void ReloadChildWindows(bool profileChanged, bool syncIDChanged)
        {
            var ApApp = XMLDocs.appDoc.DocumentElement.SelectSingleNode("//UI/AdvancedSettings/UseApp");
            var ApSyncFunctionID = XMLDocs.appDoc.DocumentElement.SelectSingleNode("//UI/AdvancedSettings/SyncFunctionID");
            // When the profile routes advanced settings to an external app, an open built-in
            // dialog is left as it is.
            if (ApApp != null && ApSyncFunctionID != null && ApApp.InnerText.ToLower() == "true")
            {
                // don't show or update the Advanced Settings window
            }
            else
            {
                if (advancedSettingsForm != null && advancedSettingsForm.Visible)
                {
                    // Always update app name to manage current profile.
                    // To enable AdvancedSettings window showing after ButtonMappingEditor closed.
                    if (profileChanged)
                    {
                        advancedSettingsForm.AppName.Text = AppName.Text;
                    }
                    // Why did not determine by profileChanged || syncIDChanged? due to switching devices. 
                    if (profileChanged || syncIDChanged)
                    {
                        advancedSettingsForm.ConstructLayout(currentSyncID);
                    }
                    advancedSettingsForm.LoadConfig(deviceList[currentDevice], axisBankList[currentDevice]);
                    advancedSettingsForm.AllowEdit(readOnly);
                }
            }

            var ApButApp = XMLDocs.appDoc.DocumentElement.SelectSingleNode("//UI/ButtonMappingEditor/UseApp");
            var ApButSyncFunctionID = XMLDocs.appDoc.DocumentElement.SelectSingleNode("//UI/ButtonMappingEditor/SyncFunctionID");
            // When button mapping now goes to an external app, an open buttons dialog is closed
            // instead of refreshed; mouse devices are excluded from this rule.
            if (ApButApp != null && ApButSyncFunctionID != null && ApButApp.InnerText.ToLower() == "true" && !IsMouseDevice(deviceList[currentDevice]))
            {
                if (buttonConfigForm != null && buttonConfigForm.Visible)
                {
                    buttonConfigForm.Close();
                }
            }
            else
            {
                if (buttonConfigForm != null && buttonConfigForm.Visible)
                {
                    // The dialog receives the full device list and bank list again, so its own
                    // device switch stays consistent with this window.
                    buttonConfigForm.SetProfile(AppName.Text, deviceList, currentDevice, currentSyncID, buttonBankList);
                    buttonConfigForm.AllowEdit(readOnly);
                    buttonConfigForm.SwitchDevice.Visible = (ApButApp != null && ApButSyncFunctionID != null && ApButApp.InnerText.ToLower() == "true") ? false : true;
                }
            }
        }

        /// <summary>
        /// Writes userDoc to the user profile under ApplicationData and reloads it from disk.
        /// </summary>
        public void SaveUserConfigXML()
        {
            string saveLoc = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                          @"dravaNo\obviRoWare\Cfg\" + userProfileXML);

            // The watcher's previous state is restored rather than forced on, so a watcher that
            // was not yet enabled stays off.
            bool profileFileWatcherFlag = profileFileWatcher.EnableRaisingEvents;   // still have to sort out the unproper XML content.
            profileFileWatcher.EnableRaisingEvents = false;                         // avoid LCD Mouse not worked, looping, and SM settings lost

            try
            {
                XMLDocs.userDoc.Save(saveLoc);
                // Reloading right after saving keeps the in-memory document identical to what was
                // written.
                XMLDocs.userDoc.Load(saveLoc);                                      // avoid notepad++ can not detect updates.
            }
            catch (Exception ex)
            {
                Log.Message($"Exception: {ex.Message}", true);
            }
            profileFileWatcher.EnableRaisingEvents = profileFileWatcherFlag;

            // Enabled after every save, even if the save failed and was only logged.
            SaveAsDefault.Enabled = true;
        }

        /// <summary>
        /// Rewrites Global.xml with an indented UTF-8 writer while its watcher is paused, so the
        /// write does not trigger OnGlobalUserChanged.
        /// </summary>
        public void SaveGlobalUserXML()
        {
            globalUserFileWatcher.EnableRaisingEvents = false;
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings
                {
                    Encoding = Encoding.UTF8,
                    Indent = true
                };
                string saveLoc = string.IsNullOrEmpty(XMLDocs.globalUserDoc.BaseURI) ?
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"dravaNo\obviRoWare\Cfg\Global.xml") :
                    XMLDocs.globalUserDoc.BaseURI.Remove(0, "file:///".Length);
                // The first child is replaced by a declaration without encoding or standalone
                // attributes; the writer settings then decide the encoding actually written.
                XmlDeclaration newXmlDeclaration = XMLDocs.globalUserDoc.CreateXmlDeclaration("1.0", null, null);
                XMLDocs.globalUserDoc.ReplaceChild(newXmlDeclaration, XMLDocs.globalUserDoc.FirstChild);
                XmlWriter xw = XmlWriter.Create(saveLoc, settings);
                XMLDocs.globalUserDoc.Save(xw);
                xw.Flush();
                xw.Close();
            }
            catch (Exception ex)
            {
                Log.Message($"Exception: {ex.Message}", true);
            }
            globalUserFileWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Takes the device index chosen inside the open buttons dialog and applies it here with
        /// the same steps as DeviceSelected; it needs buttonConfigForm to be set.
        /// </summary>
        public void GetDeviceFromButtonsPanel()
        {
            currentDevice = buttonConfigForm.CurrentDevice;
            SetCurrentDevice();
            UpdateBatteryStatus();
            SetIcons();
            UpdateOverallScale();
        }

        /// <summary>
        /// Reloads Global.xml or the user profile from disk, retrying every 50 ms for as long as
        /// the file throws IOException, for example while another process holds it. Other
        /// exceptions reach the calling watcher handler.
        /// </summary>
        private void UpdateSliderValues(bool globalUserChanged)
        {
            while (true)
            {
                try
                {
                    if (globalUserChanged)
                    {
                        XMLDocs.globalUserDoc.Load(Path.Combine(
                                                       Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                       @"dravaNo\obviRoWare\Cfg\Global.xml"));
                    }
                    else
                    {
                        XMLDocs.userDoc.Load(Path.Combine(
                                                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                @"dravaNo\obviRoWare\Cfg\" + userProfileXML));
                    }
                }
                catch (IOException ex)
                {
                    Log.Message($"IOException: {ex.Message} Sleeping for 50ms and trying again", true);
                    Thread.Sleep(50);
                    continue;
                }
                break;
            }

            UpdateOverallScale();
            // Passing false for both flags refreshes values in open dialogs without rebuilding
            // their layout.
            ReloadChildWindows(false, false);
        }

        /// <summary>
        /// Finds the speed for the current device through five sources in order: the user's
        /// Global.xml entry by product ID, then by parent name, then the default global document by
        /// product ID and by parent name, and for non-mouse devices the app profile's
        /// //Settings/OverallScale. With none found, the slider goes to 0.
        /// </summary>
        private void UpdateOverallScale()
        {
            // An empty deviceList, as after LockControls, leaves the slider untouched.
            if (deviceList.Count == 0) return;
            // c660 has no adjustable speed, so its slider is reset and disabled.
            if (deviceList[currentDevice] == "c660")
            {
                ResetOverallScale();
                return;
            }

            OverallScale.Enabled = !readOnly;
            string parentDevice = GetDeviceParentName(deviceList[currentDevice]);

            XmlNode overallScale = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(
                                       string.Format("//Devices/Device[ProductID='{0}']/Settings/OverallScale",
                                                     deviceList[currentDevice]));
            if (overallScale == null) // Use Parent profile
            {
                overallScale = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(
                                   string.Format("//Devices/Device[Name='{0}']/Settings/OverallScale",
                                                 parentDevice));
            }
            if (overallScale == null) // Use Global profile
            {
                overallScale = XMLDocs.globalDefDoc.DocumentElement.SelectSingleNode(
                                   string.Format("//Devices/Device[ProductID='{0}']/Settings/OverallScale",
                                                 deviceList[currentDevice]));
            }
            if (overallScale == null) // Use Global profile Parent
            {
                overallScale = XMLDocs.globalDefDoc.DocumentElement.SelectSingleNode(
                                   string.Format("//Devices/Device[Name='{0}']/Settings/OverallScale",
                                                 parentDevice));
            }
            if (overallScale == null && !IsMouseDevice(deviceList[currentDevice])) // For obviRo APPs
            {
                overallScale = XMLDocs.userDoc.DocumentElement.SelectSingleNode(
                                   string.Format("//Settings/OverallScale"));
            }

            // The handler is detached while Value is set, so loading a value does not write it
            // straight back to disk through SpeedSlider_ValueChanged.
            OverallScale.SliderValueChanged -= SpeedSlider_ValueChanged;
            // Stored values are invariant-culture decimals converted to slider positions; the
            // designer limits the slider to -10 through 10.
            OverallScale.Value = overallScale != null ? SliderData.ValueToPosition(Convert.ToDouble(overallScale.InnerText, CultureInfo.InvariantCulture)) : 0;
            OverallScale.SliderValueChanged += SpeedSlider_ValueChanged;
            OverallScale.Invalidate();
        }

        /// <summary>
        /// Centres the slider at 0 without firing the save handler, then disables it.
        /// </summary>
        private void ResetOverallScale()
        {
            OverallScale.SliderValueChanged -= SpeedSlider_ValueChanged;
            OverallScale.Value = 0;
            OverallScale.SliderValueChanged += SpeedSlider_ValueChanged;
            OverallScale.Invalidate();
            OverallScale.Enabled = false;
        }

        /// <summary>
        /// Reads the battery level and charging flag for the current device, using the c62e to c62f
        /// and c631 to c632 fallbacks, and picks an image and tooltip. It also records whether the
        /// battery icon is visible, which SetIcons uses for layout.
        /// </summary>
        private void UpdateBatteryStatus()
        {
            var battery = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                              string.Format("//DeviceTypeList/Device[ProductID='{0}']/Battery/Life", deviceList[currentDevice]));
            if (battery == null && deviceList[currentDevice] == "c62e") // DevicePath for USB and F710
            {
                battery = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                              string.Format("//DeviceTypeList/Device[ProductID='{0}']/Battery/Life",
                                            "c62f"));
            }
            if (battery == null && deviceList[currentDevice] == "c631") // DevicePath for USB and F710
            {
                battery = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                              string.Format("//DeviceTypeList/Device[ProductID='{0}']/Battery/Life",
                                            "c632"));
            }

            if (battery != null)
            {
                int percentage = Convert.ToInt32(battery.InnerText);
                bool charging = false;
                var batteryChargingNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                              string.Format("//DeviceTypeList/Device[ProductID='{0}']/Battery/Charging", deviceList[currentDevice]));
                if (batteryChargingNode == null && deviceList[currentDevice] == "c62e") // DevicePath for USB and F710
                {
                    batteryChargingNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                                  string.Format("//DeviceTypeList/Device[ProductID='{0}']/Battery/Charging",
                                                "c62f"));
                }
                if (batteryChargingNode == null && deviceList[currentDevice] == "c631") // DevicePath for USB and F710
                {
                    batteryChargingNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                                  string.Format("//DeviceTypeList/Device[ProductID='{0}']/Battery/Charging",
                                                "c632"));
                }
                if (batteryChargingNode != null)
                {
                    charging = batteryChargingNode.InnerText.ToLower() == "true";
                }

                // Zero means the level is unknown, whether or not the device is charging.
                if (percentage == 0)
                {
                    BatteryStatus.Image = Resource.SmartUI_Battery_Unknown;
                    toolTip.SetToolTip(BatteryStatus, EmbeddedResources.GetString("BatteryUnknown"));
                }
                else if (charging)
                {
                    // While charging, 50 to 100 shows the fuller charging image and 1 to 49 the
                    // other one, with a generic "charging" tooltip instead of a percentage.
                    if (percentage >= 50 && percentage <= 100)
                    {
                        BatteryStatus.Image = Resource.SmartUI_Battery_Charging_2;
                        toolTip.SetToolTip(BatteryStatus, EmbeddedResources.GetString("BatteryCharging"));
                    }
                    else if (percentage >= 1)
                    {
                        BatteryStatus.Image = Resource.SmartUI_Battery_Charging_1;
                        toolTip.SetToolTip(BatteryStatus, EmbeddedResources.GetString("BatteryCharging"));
                    }
                }
                else
                {
                    // Bands for a battery that is not charging: 91-100, 61-90, 31-60, 11-30, 6-10
                    // and 1-5. For example, 45 falls in 31-60, shows the half image, and gets the
                    // tooltip "45%".
                    if (percentage >= 91 && percentage <= 100)
                    {
                        BatteryStatus.Image = Resource.SmartUI_Battery_100;
                    }
                    else if (percentage >= 61)
                    {
                        BatteryStatus.Image = Resource.SmartUI_Battery_75;
                    }
                    else if (percentage >= 31)
                    {
                        BatteryStatus.Image = Resource.SmartUI_Battery_50;
                    }
                    else if (percentage >= 11)
                    {
                        BatteryStatus.Image = Resource.SmartUI_Battery_25;
                    }
                    else if (percentage >= 6)
                    {
                        BatteryStatus.Image = Resource.SmartUI_Battery_Low;
                    }
                    else if (percentage >= 1)
                    {
                        BatteryStatus.Image = Resource.SmartUI_Battery_Critical;
                    }

                    toolTip.SetToolTip(BatteryStatus, $"{percentage}%");
                }

                icons[BatteryStatus] = true;
                BatteryStatus.Visible = true;

            }
            else if (deviceList[currentDevice] == "c651" || deviceList[currentDevice] == "c654")
            {
                BatteryStatus.Image = Resource.SmartUI_Battery_Unknown;
                toolTip.SetToolTip(BatteryStatus, EmbeddedResources.GetString("BatteryUnknown"));
                icons[BatteryStatus] = true; // Mouse icons should be visible and we need offset to them
                BatteryStatus.Visible = true;
            }
            else
            {
                icons[BatteryStatus] = false;
                BatteryStatus.Visible = false;
            }
        }

        /// <summary>
        /// Replaces the user's global document with a new XmlUserProfile built from the default
        /// global document's declaration and root, with no creation info.
        /// </summary>
        private void CreateEmptyGlobalUserDoc()
        {
            XMLDocs.globalUserDoc = new XmlUserProfile(XMLDocs.globalDefDoc.FirstChild as XmlDeclaration,
                                                       XMLDocs.globalDefDoc.DocumentElement, null);
        }

        /// <summary>
        /// Replaces userDoc with a new XmlUserProfile built from appDoc's declaration and root,
        /// passing the state file's CreateCfgInfo node, which may be null.
        /// </summary>
        private void CreateEmptyUserDoc(XmlNode createCfgInfo)
        {
            XMLDocs.userDoc = new XmlUserProfile(XMLDocs.appDoc.FirstChild as XmlDeclaration,
                                                 XMLDocs.appDoc.DocumentElement, createCfgInfo);
        }

        /// <summary>
        /// Keeps a popup inside the working area of the screen that contains location, handling
        /// only the bottom and right edges. formToMove is shifted by the same overshoot: with the
        /// bottom at 1040, Y at 900 and height 200, the overshoot is 60, so Y becomes 840 and
        /// formToMove.Top drops by 60.
        /// </summary>
        public static Point CheckScreenEdges(Point location, Size size, Form formToMove)
        {
            Rectangle scr_size = Screen.GetWorkingArea(location);
            if (location.Y + size.Height > scr_size.Bottom)
            {
                formToMove.Top -= (location.Y - (scr_size.Bottom - size.Height));
                location.Y = scr_size.Bottom - size.Height;
            }
            if (location.X + size.Width > scr_size.Right)
            {
                formToMove.Left -= (location.X - (scr_size.Right - size.Width));
                location.X = scr_size.Right - size.Width; // result below screen width
            }
            return location;
        }

        /// <summary>
        /// Membership test against mouseDevices; the comparison is exact, so IDs must be lowercase
        /// as stored.
        /// </summary>
        public bool IsMouseDevice(string PID)
        {
            return Array.IndexOf(mouseDevices, PID) != -1;
        }

        /// <summary>
        /// Looks up the display name in baseDoc and falls back to the raw product ID when the
        /// device is unknown; one specific name is returned with different capitalisation.
        /// </summary>
        public static string GetDeviceName(string PID)
        {
            XmlNode deviceNode = XMLDocs.baseDoc.DocumentElement.SelectSingleNode(
                                     string.Format("//Devices/Device[ProductID='{0}']/Name", PID));
            string name = deviceNode != null ? deviceNode.InnerText : PID;
            if (name == "SpacePilot PRO") // discontinued device, performed in 10.6.0
            {
                name = "SpacePilot Pro"; 
            }
            return name;
        }

        /// <summary>
        /// Looks for the device's InheritsFrom in the user profile, then the app profile, then
        /// baseDoc. The first two are skipped while their documents have no root; a product ID
        /// absent from all three makes the final InnerText access throw NullReferenceException.
        /// </summary>
        public static string GetDeviceParentName(string PID)
        {
            XmlNode deviceParentNode = null;
            if (XMLDocs.userDoc.DocumentElement != null)
            {
                deviceParentNode = XMLDocs.userDoc.DocumentElement.SelectSingleNode(
                                             string.Format("//Devices/Device[ProductID='{0}']/InheritsFrom", PID));
            }
            if (deviceParentNode == null && XMLDocs.appDoc.DocumentElement != null)
            {
                deviceParentNode = XMLDocs.appDoc.DocumentElement.SelectSingleNode(
                                         string.Format("//Devices/Device[ProductID='{0}']/InheritsFrom", PID));
            }
            if (deviceParentNode == null)
            {
                deviceParentNode = XMLDocs.baseDoc.DocumentElement.SelectSingleNode(
                                         string.Format("//Devices/Device[ProductID='{0}']/InheritsFrom", PID));
            }
            return deviceParentNode.InnerText;
        }

        /// <summary>
        /// Maps each known product ID to its picture resource, and any other ID, including the
        /// editor's "0", gets the same picture as c626.
        /// </summary>
        public static Bitmap GetDevicePicture(string devID)
        {
            Bitmap picture;
            switch (devID)
            {
                case "c626":
                    picture = Resource.SmartUI_Device_SN;
                    break;
                case "c627":
                    picture = Resource.SmartUI_Device_SE;
                    break;
                case "c628":
                    picture = Resource.SmartUI_Device_SNfN;
                    break;
                case "c62b":
                    picture = Resource.SmartUI_Device_SMpro;
                    break;
                case "c62c":
                    picture = Resource.SmartUI_Device_SMT;
                    break;
                case "c62e":
                    picture = Resource.SmartUI_Device_SMwireless;
                    break;
                case "c629":
                    picture = Resource.SmartUI_Device_SPpro;
                    break;
                case "c631":
                    picture = Resource.SmartUI_Device_Viking2;
                    break;
                case "c633":
                    picture = Resource.SmartUI_Device_SP3;
                    break;
                case "c635":
                    picture = Resource.SmartUI_Device_SMC;
                    break;
                case "c636":
                    picture = Resource.SmartUI_Device_SMM;
                    break;
                case "c660":
                    picture = Resource.SmartUI_Device_Scout;
                    break;
                case "c650":
                    picture = Resource.SmartUI_Device_Euclid;
                    break;
                case "c651":
                    picture = Resource.SmartUI_Device_Euclid2;
                    break;
                case "c652":
                    picture = Resource.SmartUI_Device_UR;
                    break;
                case "c654":
                    picture = Resource.SmartUI_Device_Euclid3;
                    break;
                case "c657":
                    picture = Resource.SmartUI_Device_Euclid6;
                    break;
                default:
                    picture = Resource.SmartUI_Device_SN;
                    break;
            }
            return picture;
        }

        /// <summary>
        /// Find the xml document whose node at nodePath matches appName in the directory path
        /// </summary>
        public static string FindXMLDocument(string path, string appName, string nodePath, string[] excludeFiles, string searchPattern = "*.xml",
                                             string rootName = null)
        {
            if (!Directory.Exists(path))
            {
                return null;
            }
            var profileFiles = Directory.GetFiles(path, searchPattern);

            XmlDocument xd = new XmlDocument();
            Encoding encoding = Encoding.UTF8;

            foreach (var profileFile in profileFiles)
            {
                var fileName = Path.GetFileName(profileFile);
                if (Array.IndexOf(excludeFiles, fileName) != -1)
                {
                    // skip excluded files
                    continue;
                }
                // The inner loop retries the same file every 50 ms while it throws IOException. A
                // file that is not well-formed XML is logged and skipped by breaking out of the
                // retry loop.
                while (true)
                {
                    try
                    {
                        try
                        {
                            using (var sr = new StreamReader(Path.Combine(path, fileName), encoding))
                            {
                                using (var reader = XmlReader.Create(sr))
                                {
                                    xd.Load(reader);
                                }
                            }
                        }
                        catch (XmlException ex)
                        {
                            // duplicate profile file, generated by dravaNo profile merger.
                            Log.Message($"File: {fileName}, XmlException: {ex.Message}", true);
                            break;
                        }
                        if (string.IsNullOrEmpty(rootName) || xd.DocumentElement.Name == rootName)
                        {
                            var profileKeyNode = xd.DocumentElement.SelectSingleNode(nodePath);
                            if (profileKeyNode != null && profileKeyNode.InnerText == appName)
                            {
                                return fileName;
                            }
                        }
                    }
                    catch (IOException ex)
                    {
                        Log.Message($"IOException: {ex.Message} Sleeping for 50ms and trying again", true);
                        Thread.Sleep(50);
                        continue;
                    }
                    break;
                }
            }
            return null;
        }

        /// <summary>
        /// True when any part of the rectangle overlaps some screen's working area, so a window
        /// only partly on screen still counts as visible.
        /// </summary>
        private bool IsVisibleOnAnyScreen(Rectangle rect)
        {
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.WorkingArea.IntersectsWith(rect))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Starts the process and returns at once without blocking. With waitForExit,
        /// Process_Exited runs when it ends, and the state watcher stays paused until then.
        /// </summary>
        private void StartAndWaitForProcessExit(string processName, bool waitForExit, string arguments)
        {
            Process machProc = new Process();
            machProc.StartInfo = new ProcessStartInfo(processName);
            if (!string.IsNullOrEmpty(arguments))
                machProc.StartInfo.Arguments = arguments;

            if (waitForExit)
            {
                machProc.EnableRaisingEvents = true;
                machProc.Exited += new EventHandler(Process_Exited);
            }
            statusFileWatcher.EnableRaisingEvents = false;
            machProc.Start();
        }

        /// <summary>
        /// Runs on a background thread when the launched process ends; InvokeIfRequired moves the
        /// work to the UI thread, where the window is re-enabled, brought forward with the TopMost
        /// toggle, and state tracking resumes.
        /// </summary>
        private void Process_Exited(object sender, EventArgs e)
        {
            ExtensionMethods.InvokeIfRequired(this, (MainPanel c) =>
            {
                c.Enabled = true;
                c.TopMost = true;
                c.TopMost = false;      // trick to make the window get focus.
                c.statusFileWatcher.EnableRaisingEvents = true;
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout for a borderless 472 by 432 window. The speed slider runs from -10 to 10
        /// and starts disabled, CloseButton shares OK_Click, SwitchDevice opens the device flyout,
        /// and most static controls forward MouseDown to MainPanel_MouseDown, which passes it to
        /// BaseMouseDown.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainPanel));
            this.OK = new _telraNo.NoSelectButton();
            this.SaveAsDefault = new _telraNo.NoSelectButton();
            this.AppName = new _telraNo.NoPaddingLabel();
            this.ButtonConfig = new _telraNo.NoSelectButton();
            this.AdvancedSettings = new _telraNo.NoSelectButton();
            this.SpeedLabel = new _telraNo.NoPaddingLabel();
            this.DeviceNameLabel = new _telraNo.NoPaddingLabel();
            this.SwitchDevice = new _telraNo.NoSelectButton();
            this.MinimizeBtn = new _telraNo.NoSelectButton();
            this.CloseButton = new _telraNo.NoSelectButton();
            this.BatteryStatus = new System.Windows.Forms.PictureBox();
            this.LCDManager = new _telraNo.NoSelectButton();
            this.ConnectionSettings = new _telraNo.NoSelectButton();
            this.BatteryStatusText = new _telraNo.NoPaddingLabel();
            this.CurrentDevicePicture = new System.Windows.Forms.PictureBox();
            this.OverallScale = new _telraNo.SpeedSliderControl();
            this.DiscontinuedDeviceIcon = new System.Windows.Forms.PictureBox();
            this.DiscontinuedDeviceLabel = new _telraNo.NoPaddingLabel();
            this.BluetoothIcon = new System.Windows.Forms.PictureBox();
            this.DongleIcon = new System.Windows.Forms.PictureBox();
            this.SmallDivider = new System.Windows.Forms.PictureBox();
            this.PanelUR = new System.Windows.Forms.Panel();
            this.horizontalDivider = new System.Windows.Forms.Panel();
            this.DescriptionLabel = new _telraNo.NoPaddingLabel();
            this.ManageURLabel = new _telraNo.NoPaddingLabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.UsbIcon = new System.Windows.Forms.PictureBox();
            this.MoreSettingsLabel = new _telraNo.NoPaddingLabel();
            ((System.ComponentModel.ISupportInitialize)(this.BatteryStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CurrentDevicePicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DiscontinuedDeviceIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BluetoothIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DongleIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SmallDivider)).BeginInit();
            this.PanelUR.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UsbIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // OK
            // 
            this.OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OK.BackColor = System.Drawing.Color.White;
            this.OK.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.OK.CommandImage = null;
            this.OK.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.OK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.OK.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.OK.ForeColor = System.Drawing.Color.Black;
            this.OK.HoverImage = null;
            this.OK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.OK.Location = new System.Drawing.Point(381, 388);
            this.OK.Name = "OK";
            this.OK.OwnerDrawText = null;
            this.OK.RegularImage = null;
            this.OK.ShowIcon = true;
            this.OK.Size = new System.Drawing.Size(60, 28);
            this.OK.TabIndex = 2;
            this.OK.Text = "Close";
            this.OK.UseVisualStyleBackColor = false;
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // SaveAsDefault
            // 
            this.SaveAsDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.SaveAsDefault.BackColor = System.Drawing.Color.White;
            this.SaveAsDefault.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.SaveAsDefault.CommandImage = null;
            this.SaveAsDefault.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.SaveAsDefault.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SaveAsDefault.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.SaveAsDefault.ForeColor = System.Drawing.Color.Black;
            this.SaveAsDefault.HoverImage = null;
            this.SaveAsDefault.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SaveAsDefault.Location = new System.Drawing.Point(251, 388);
            this.SaveAsDefault.Name = "SaveAsDefault";
            this.SaveAsDefault.OwnerDrawText = null;
            this.SaveAsDefault.RegularImage = null;
            this.SaveAsDefault.ShowIcon = true;
            this.SaveAsDefault.Size = new System.Drawing.Size(120, 28);
            this.SaveAsDefault.TabIndex = 30;
            this.SaveAsDefault.Text = "Save As Default";
            this.SaveAsDefault.UseVisualStyleBackColor = false;
            this.SaveAsDefault.Visible = false;
            this.SaveAsDefault.Click += new System.EventHandler(this.SaveAsDefault_Click);
            // 
            // AppName
            // 
            this.AppName.AutoEllipsis = true;
            this.AppName.BackColor = System.Drawing.Color.Transparent;
            this.AppName.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.AppName.ForeColor = System.Drawing.Color.Black;
            this.AppName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AppName.Location = new System.Drawing.Point(31, 36);
            this.AppName.Name = "AppName";
            this.AppName.RightAlignment = false;
            this.AppName.Size = new System.Drawing.Size(210, 25);
            this.AppName.TabIndex = 6;
            this.AppName.Text = "3D mouse supported application not found";
            this.AppName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // ButtonConfig
            // 
            this.ButtonConfig.BackColor = System.Drawing.Color.White;
            this.ButtonConfig.CommandImage = null;
            this.ButtonConfig.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.ButtonConfig.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ButtonConfig.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.ButtonConfig.HoverImage = null;
            this.ButtonConfig.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ButtonConfig.Location = new System.Drawing.Point(246, 275);
            this.ButtonConfig.Name = "ButtonConfig";
            this.ButtonConfig.OwnerDrawText = null;
            this.ButtonConfig.RegularImage = null;
            this.ButtonConfig.ShowIcon = true;
            this.ButtonConfig.Size = new System.Drawing.Size(195, 28);
            this.ButtonConfig.TabIndex = 5;
            this.ButtonConfig.Text = "Buttons";
            this.ButtonConfig.UseVisualStyleBackColor = false;
            this.ButtonConfig.Click += new System.EventHandler(this.ButtonConfig_Click);
            // 
            // AdvancedSettings
            // 
            this.AdvancedSettings.BackColor = System.Drawing.Color.White;
            this.AdvancedSettings.CommandImage = null;
            this.AdvancedSettings.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.AdvancedSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.AdvancedSettings.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.AdvancedSettings.HoverImage = null;
            this.AdvancedSettings.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AdvancedSettings.Location = new System.Drawing.Point(31, 275);
            this.AdvancedSettings.Name = "AdvancedSettings";
            this.AdvancedSettings.OwnerDrawText = null;
            this.AdvancedSettings.RegularImage = null;
            this.AdvancedSettings.ShowIcon = true;
            this.AdvancedSettings.Size = new System.Drawing.Size(195, 28);
            this.AdvancedSettings.TabIndex = 3;
            this.AdvancedSettings.Text = "Advanced Settings";
            this.AdvancedSettings.UseVisualStyleBackColor = false;
            this.AdvancedSettings.Click += new System.EventHandler(this.AdvancedSettings_Click);
            // 
            // SpeedLabel
            // 
            this.SpeedLabel.BackColor = System.Drawing.Color.Transparent;
            this.SpeedLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.SpeedLabel.ForeColor = System.Drawing.Color.Black;
            this.SpeedLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SpeedLabel.Location = new System.Drawing.Point(31, 195);
            this.SpeedLabel.Name = "SpeedLabel";
            this.SpeedLabel.RightAlignment = false;
            this.SpeedLabel.Size = new System.Drawing.Size(190, 20);
            this.SpeedLabel.TabIndex = 11;
            this.SpeedLabel.Text = "Speed";
            this.SpeedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.SpeedLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // DeviceNameLabel
            // 
            this.DeviceNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.DeviceNameLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.DeviceNameLabel.ForeColor = System.Drawing.Color.Black;
            this.DeviceNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.DeviceNameLabel.Location = new System.Drawing.Point(31, 94);
            this.DeviceNameLabel.Name = "DeviceNameLabel";
            this.DeviceNameLabel.RightAlignment = false;
            this.DeviceNameLabel.Size = new System.Drawing.Size(195, 28);
            this.DeviceNameLabel.TabIndex = 18;
            this.DeviceNameLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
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
            this.SwitchDevice.Location = new System.Drawing.Point(31, 94);
            this.SwitchDevice.Name = "SwitchDevice";
            this.SwitchDevice.OwnerDrawText = null;
            this.SwitchDevice.RegularImage = null;
            this.SwitchDevice.ShowIcon = true;
            this.SwitchDevice.Size = new System.Drawing.Size(195, 28);
            this.SwitchDevice.TabIndex = 19;
            this.SwitchDevice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.SwitchDevice.UseVisualStyleBackColor = true;
            this.SwitchDevice.Click += new System.EventHandler(this.CurrentDevicePicture_Click);
            // 
            // MinimizeBtn
            // 
            this.MinimizeBtn.BackColor = System.Drawing.Color.Transparent;
            this.MinimizeBtn.CommandImage = null;
            this.MinimizeBtn.FlatAppearance.BorderSize = 0;
            this.MinimizeBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.MinimizeBtn.HoverImage = global::_telraNo.Resource.SmartUI_BTN_Min_hover;
            this.MinimizeBtn.Image = global::_telraNo.Resource.SmartUI_BTN_Min;
            this.MinimizeBtn.Location = new System.Drawing.Point(413, 5);
            this.MinimizeBtn.Name = "MinimizeBtn";
            this.MinimizeBtn.OwnerDrawText = null;
            this.MinimizeBtn.RegularImage = global::_telraNo.Resource.SmartUI_BTN_Min;
            this.MinimizeBtn.ShowIcon = true;
            this.MinimizeBtn.Size = new System.Drawing.Size(29, 22);
            this.MinimizeBtn.TabIndex = 21;
            this.MinimizeBtn.UseVisualStyleBackColor = false;
            this.MinimizeBtn.Click += new System.EventHandler(this.MinimizeBtn_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.CloseButton.CommandImage = null;
            this.CloseButton.FlatAppearance.BorderSize = 0;
            this.CloseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CloseButton.HoverImage = global::_telraNo.Resource.SmartUI_BTN_Close_hover;
            this.CloseButton.Image = global::_telraNo.Resource.SmartUI_BTN_Close;
            this.CloseButton.Location = new System.Drawing.Point(442, 5);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.OwnerDrawText = null;
            this.CloseButton.RegularImage = global::_telraNo.Resource.SmartUI_BTN_Close;
            this.CloseButton.ShowIcon = true;
            this.CloseButton.Size = new System.Drawing.Size(29, 22);
            this.CloseButton.TabIndex = 22;
            this.CloseButton.UseVisualStyleBackColor = false;
            this.CloseButton.Click += new System.EventHandler(this.OK_Click);
            // 
            // BatteryStatus
            // 
            this.BatteryStatus.Image = global::_telraNo.Resource.SmartUI_Battery_Unknown;
            this.BatteryStatus.Location = new System.Drawing.Point(358, 173);
            this.BatteryStatus.Name = "BatteryStatus";
            this.BatteryStatus.Size = new System.Drawing.Size(26, 15);
            this.BatteryStatus.TabIndex = 23;
            this.BatteryStatus.TabStop = false;
            this.BatteryStatus.Visible = false;
            this.BatteryStatus.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // LCDManager
            // 
            this.LCDManager.BackColor = System.Drawing.Color.White;
            this.LCDManager.CommandImage = null;
            this.LCDManager.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.LCDManager.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.LCDManager.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.LCDManager.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.LCDManager.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.LCDManager.HoverImage = null;
            this.LCDManager.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.LCDManager.Location = new System.Drawing.Point(31, 313);
            this.LCDManager.Name = "LCDManager";
            this.LCDManager.OwnerDrawText = null;
            this.LCDManager.RegularImage = null;
            this.LCDManager.ShowIcon = true;
            this.LCDManager.Size = new System.Drawing.Size(195, 28);
            this.LCDManager.TabIndex = 24;
            this.LCDManager.TabStop = false;
            this.LCDManager.Text = "LCD Manager";
            this.LCDManager.UseVisualStyleBackColor = false;
            this.LCDManager.Click += new System.EventHandler(this.LCDManager_Click);
            // 
            // ConnectionSettings
            // 
            this.ConnectionSettings.BackColor = System.Drawing.Color.White;
            this.ConnectionSettings.CommandImage = null;
            this.ConnectionSettings.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.ConnectionSettings.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.ConnectionSettings.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.ConnectionSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ConnectionSettings.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.ConnectionSettings.HoverImage = null;
            this.ConnectionSettings.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ConnectionSettings.Location = new System.Drawing.Point(31, 313);
            this.ConnectionSettings.Name = "ConnectionSettings";
            this.ConnectionSettings.OwnerDrawText = null;
            this.ConnectionSettings.RegularImage = null;
            this.ConnectionSettings.ShowIcon = true;
            this.ConnectionSettings.Size = new System.Drawing.Size(195, 28);
            this.ConnectionSettings.TabIndex = 24;
            this.ConnectionSettings.TabStop = false;
            this.ConnectionSettings.Text = "Server";
            this.ConnectionSettings.UseVisualStyleBackColor = false;
            this.ConnectionSettings.Click += new System.EventHandler(this.ConnectionSettings_Click);
            // 
            // BatteryStatusText
            // 
            this.BatteryStatusText.Enabled = false;
            this.BatteryStatusText.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.BatteryStatusText.ForeColor = System.Drawing.Color.Gray;
            this.BatteryStatusText.Location = new System.Drawing.Point(392, 173);
            this.BatteryStatusText.Name = "BatteryStatusText";
            this.BatteryStatusText.RightAlignment = false;
            this.BatteryStatusText.Size = new System.Drawing.Size(70, 15);
            this.BatteryStatusText.TabIndex = 25;
            this.BatteryStatusText.Text = "100%";
            this.BatteryStatusText.Visible = false;
            this.BatteryStatusText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // CurrentDevicePicture
            // 
            this.CurrentDevicePicture.BackColor = System.Drawing.Color.Transparent;
            this.CurrentDevicePicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.CurrentDevicePicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CurrentDevicePicture.Location = new System.Drawing.Point(256, 41);
            this.CurrentDevicePicture.Name = "CurrentDevicePicture";
            this.CurrentDevicePicture.Size = new System.Drawing.Size(200, 120);
            this.CurrentDevicePicture.TabIndex = 27;
            this.CurrentDevicePicture.TabStop = false;
            this.CurrentDevicePicture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // OverallScale
            // 
            this.OverallScale.BackColor = System.Drawing.Color.Transparent;
            this.OverallScale.Enabled = false;
            this.OverallScale.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.OverallScale.LargeView = true;
            this.OverallScale.Location = new System.Drawing.Point(31, 210);
            this.OverallScale.Maximum = 10;
            this.OverallScale.Minimum = -10;
            this.OverallScale.Name = "OverallScale";
            this.OverallScale.ShowTooltip = false;
            this.OverallScale.Size = new System.Drawing.Size(411, 56);
            this.OverallScale.TabIndex = 1;
            this.OverallScale.Value = 0;
            this.OverallScale.SliderValueChanged += new System.EventHandler(this.SpeedSlider_ValueChanged);
            // 
            // DiscontinuedDeviceIcon
            // 
            this.DiscontinuedDeviceIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.DiscontinuedDeviceIcon.Cursor = System.Windows.Forms.Cursors.Hand;
            this.DiscontinuedDeviceIcon.Image = global::_telraNo.Resource.SmartUI_Icon_warning_grey;
            this.DiscontinuedDeviceIcon.Location = new System.Drawing.Point(299, 156);
            this.DiscontinuedDeviceIcon.Name = "DiscontinuedDeviceIcon";
            this.DiscontinuedDeviceIcon.Size = new System.Drawing.Size(14, 14);
            this.DiscontinuedDeviceIcon.TabIndex = 28;
            this.DiscontinuedDeviceIcon.TabStop = false;
            this.DiscontinuedDeviceIcon.Click += new System.EventHandler(this.DiscontinuedDevice_Click);
            this.DiscontinuedDeviceIcon.MouseEnter += new System.EventHandler(this.DiscontinuedDevice_MouseEnter);
            this.DiscontinuedDeviceIcon.MouseLeave += new System.EventHandler(this.DiscontinuedDevice_MouseLeave);
            // 
            // DiscontinuedDeviceLabel
            // 
            this.DiscontinuedDeviceLabel.BackColor = System.Drawing.Color.Transparent;
            this.DiscontinuedDeviceLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.DiscontinuedDeviceLabel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.DiscontinuedDeviceLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.DiscontinuedDeviceLabel.Location = new System.Drawing.Point(307, 155);
            this.DiscontinuedDeviceLabel.Name = "DiscontinuedDeviceLabel";
            this.DiscontinuedDeviceLabel.RightAlignment = true;
            this.DiscontinuedDeviceLabel.Size = new System.Drawing.Size(107, 16);
            this.DiscontinuedDeviceLabel.TabIndex = 29;
            this.DiscontinuedDeviceLabel.TabStop = true;
            this.DiscontinuedDeviceLabel.Text = "Discontinued device";
            this.DiscontinuedDeviceLabel.Click += new System.EventHandler(this.DiscontinuedDevice_Click);
            this.DiscontinuedDeviceLabel.MouseEnter += new System.EventHandler(this.DiscontinuedDevice_MouseEnter);
            this.DiscontinuedDeviceLabel.MouseLeave += new System.EventHandler(this.DiscontinuedDevice_MouseLeave);
            // 
            // BluetoothIcon
            // 
            this.BluetoothIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.BluetoothIcon.Image = global::_telraNo.Resource.SmartUI_bluetooth_inactive;
            this.BluetoothIcon.Location = new System.Drawing.Point(328, 172);
            this.BluetoothIcon.Name = "BluetoothIcon";
            this.BluetoothIcon.Size = new System.Drawing.Size(11, 15);
            this.BluetoothIcon.TabIndex = 31;
            this.BluetoothIcon.TabStop = false;
            this.BluetoothIcon.Visible = false;
            this.BluetoothIcon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // DongleIcon
            // 
            this.DongleIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.DongleIcon.Image = global::_telraNo.Resource.SmartUI_dongle_inactive;
            this.DongleIcon.Location = new System.Drawing.Point(308, 172);
            this.DongleIcon.Name = "DongleIcon";
            this.DongleIcon.Size = new System.Drawing.Size(11, 15);
            this.DongleIcon.TabIndex = 32;
            this.DongleIcon.TabStop = false;
            this.DongleIcon.Visible = false;
            this.DongleIcon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // SmallDivider
            // 
            this.SmallDivider.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.SmallDivider.Image = global::_telraNo.Resource.SmartUI_divider_icons;
            this.SmallDivider.Location = new System.Drawing.Point(348, 171);
            this.SmallDivider.Name = "SmallDivider";
            this.SmallDivider.Size = new System.Drawing.Size(1, 15);
            this.SmallDivider.TabIndex = 33;
            this.SmallDivider.TabStop = false;
            this.SmallDivider.Visible = false;
            this.SmallDivider.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // PanelUR
            // 
            this.PanelUR.Controls.Add(this.horizontalDivider);
            this.PanelUR.Controls.Add(this.DescriptionLabel);
            this.PanelUR.Controls.Add(this.ManageURLabel);
            this.PanelUR.Location = new System.Drawing.Point(31, 195);
            this.PanelUR.Name = "PanelUR";
            this.PanelUR.Size = new System.Drawing.Size(410, 50);
            this.PanelUR.TabIndex = 37;
            this.PanelUR.Visible = false;
            this.PanelUR.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // horizontalDivider
            // 
            this.horizontalDivider.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.horizontalDivider.Enabled = false;
            this.horizontalDivider.Location = new System.Drawing.Point(0, 25);
            this.horizontalDivider.Name = "horizontalDivider";
            this.horizontalDivider.Size = new System.Drawing.Size(410, 1);
            this.horizontalDivider.TabIndex = 39;
            this.horizontalDivider.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // DescriptionLabel
            // 
            this.DescriptionLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.DescriptionLabel.ForeColor = System.Drawing.Color.Gray;
            this.DescriptionLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.DescriptionLabel.Location = new System.Drawing.Point(0, 30);
            this.DescriptionLabel.Name = "DescriptionLabel";
            this.DescriptionLabel.RightAlignment = false;
            this.DescriptionLabel.Size = new System.Drawing.Size(395, 20);
            this.DescriptionLabel.TabIndex = 38;
            this.DescriptionLabel.Text = "Configure which devices are paired to this receiver.";
            this.DescriptionLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // ManageURLabel
            // 
            this.ManageURLabel.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.ManageURLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.ManageURLabel.Location = new System.Drawing.Point(0, 0);
            this.ManageURLabel.Name = "ManageURLabel";
            this.ManageURLabel.RightAlignment = false;
            this.ManageURLabel.Size = new System.Drawing.Size(160, 20);
            this.ManageURLabel.TabIndex = 37;
            this.ManageURLabel.Text = "Manage wireless device";
            this.ManageURLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ManageURLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // toolTip
            // 
            this.toolTip.ShowAlways = true;
            // 
            // UsbIcon
            // 
            this.UsbIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.UsbIcon.Image = global::_telraNo.Resource.SmartUI_usb_inactive;
            this.UsbIcon.Location = new System.Drawing.Point(281, 172);
            this.UsbIcon.Name = "UsbIcon";
            this.UsbIcon.Size = new System.Drawing.Size(18, 15);
            this.UsbIcon.TabIndex = 38;
            this.UsbIcon.TabStop = false;
            this.UsbIcon.Visible = false;
            // 
            // MoreSettingsLabel
            // 
            this.MoreSettingsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.MoreSettingsLabel.BackColor = System.Drawing.Color.Transparent;
            this.MoreSettingsLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.MoreSettingsLabel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.MoreSettingsLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.MoreSettingsLabel.Location = new System.Drawing.Point(346, 314);
            this.MoreSettingsLabel.Name = "MoreSettingsLabel";
            this.MoreSettingsLabel.RightAlignment = true;
            this.MoreSettingsLabel.Size = new System.Drawing.Size(94, 28);
            this.MoreSettingsLabel.TabIndex = 40;
            this.MoreSettingsLabel.TabStop = true;
            this.MoreSettingsLabel.Text = "More   >";
            this.MoreSettingsLabel.Click += new System.EventHandler(this.MoreSettingsLabel_Click);
            this.MoreSettingsLabel.MouseEnter += new System.EventHandler(this.TextLink_MouseEnter);
            this.MoreSettingsLabel.MouseLeave += new System.EventHandler(this.TextLink_MouseLeave);
            // 
            // MainPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.BackgroundImage = global::_telraNo.Resource.MainPanelBack;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(472, 432);
            this.ControlBox = false;
            this.Controls.Add(this.MoreSettingsLabel);
            this.Controls.Add(this.UsbIcon);
            this.Controls.Add(this.AppName);
            this.Controls.Add(this.PanelUR);
            this.Controls.Add(this.SmallDivider);
            this.Controls.Add(this.DongleIcon);
            this.Controls.Add(this.BluetoothIcon);
            this.Controls.Add(this.DiscontinuedDeviceIcon);
            this.Controls.Add(this.DiscontinuedDeviceLabel);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.SaveAsDefault);
            this.Controls.Add(this.CurrentDevicePicture);
            this.Controls.Add(this.BatteryStatusText);
            this.Controls.Add(this.LCDManager);
            this.Controls.Add(this.ConnectionSettings);
            this.Controls.Add(this.BatteryStatus);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.MinimizeBtn);
            this.Controls.Add(this.SwitchDevice);
            this.Controls.Add(this.DeviceNameLabel);
            this.Controls.Add(this.SpeedLabel);
            this.Controls.Add(this.ButtonConfig);
            this.Controls.Add(this.AdvancedSettings);
            this.Controls.Add(this.OverallScale);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = global::_telraNo.Resource.Install_3dxicon;
            this.Name = "MainPanel";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "dravaNo Properties";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainPanel_FormClosing);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.BatteryStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CurrentDevicePicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DiscontinuedDeviceIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BluetoothIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DongleIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SmallDivider)).EndInit();
            this.PanelUR.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.UsbIcon)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Member names must match the DevConnection texts in the state file exactly, since
        /// SetIcons parses them by name; the dongle icon covers both UR and NR.
        /// </summary>
        private enum SiDevConnection
        {
            SI_CONNECTION_UKNOWN = 0,
            SI_CONNECTION_USB,
            SI_CONNECTION_BT,
            SI_CONNECTION_UR,
            SI_CONNECTION_NR,
            SI_CONNECTION_WIRELESS,
        }

        /// <summary>
        /// Parsed by name from ActiveState in the state file. SetIcons uses paired-and-seen-data
        /// for the dongle and Bluetooth icons and USB-connected for the USB icon.
        /// </summary>
        private enum SiDevActiveState
        {
            SI_ACTIVESTATE_UNKNOWN = 0,
            SI_ACTIVESTATE_PAIREDANDSEENDATA,
            SI_ACTIVESTATE_PAIREDBUTNODATA,
            SI_ACTIVESTATE_USBCONNECTED,
            SI_ACTIVESTATE_USBDISCONNECTED
        }
    }
}
