/*
 * Implements the borderless main settings window for the selected input device, driven by the
 * shared App.ViewModel. The constructor localizes and sizes the controls, restores the saved
 * position, and sets up one of two modes: visibility bindings tied to NoDevicePanel, or a
 * profile-selection flyout in edit mode. It then subscribes to the view model's change events and
 * runs each Update method once. Later changes flow through ViewModel_PropertyChanged and the
 * list-changed handlers into those same Update and Enable methods. Buttons open modal dialogs or
 * flyouts, or start external executables that keep the window disabled until they exit. The
 * iconVisibility dictionary is state shared by the connection, battery and layout methods, which
 * centre the visible status icons under the device picture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using BriteZa.Win32.User32;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// The SmartUi user interface.
    /// </summary>
    public class MainPanel : SingleBorderPanel
    {
        #region Private 
        // Constants
        private const string HomePage = "https://www.vendor.example/";
        private const string SupportUri = "https://www.vendor.example/support/";
        /// <summary>
        /// Win32 index of the extended window style, and the style bit that keeps a window from
        /// being activated. Both are used only by the taskbar-flash sequence in the constructor.
        /// </summary>
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_NOACTIVATE = 0x08000000;
        /// <summary>
        /// Packed into the WParam of the SyncCommandEvent message together with the device hash
        /// when the advanced-settings or button-mapping dialog is delegated to another window.
        /// </summary>
        private const int SyncGroupDialogs = 21;

        // Fields
        private readonly DeviceFlyoutForm deviceSelectionFlyout;
        private readonly SettingsFlyoutForm settingsFlyoutForm;
        /// <summary>
        /// Full path of the LCD manager .cpl file, or null when the registry value is missing or
        /// the file does not exist. EnableControls enables LCDManager only when it is not null.
        /// </summary>
        private readonly string lcdManagerPath;
        /// <summary>
        /// Desired visibility of each status icon, the divider and the battery picture. The Update
        /// methods write it, and LayoutStatusIcons copies it onto the controls and positions the
        /// entries that are true.
        /// </summary>
        private readonly IDictionary<Control,bool> iconVisibility;
        /// <summary>
        /// Created only in edit mode; otherwise it stays null and is handed to the dialogs as their
        /// AppcfgFlyout as it is.
        /// </summary>
        private readonly FlyoutForm appcfgSelectionFlyout;
        /// <summary>
        /// These hold the LCD settings and touch center dialogs only while they are shown; their
        /// click handlers set them back to null after disposal.
        /// </summary>
        private LCDSettings lcdSettingsForm;
        private TouchCenterEditor touchCenterForm;

        // Controls
        private System.ComponentModel.IContainer components = null;
        private SpeedSliderControl OverallScale;
        private FlatButton OK;
        private FlatButton SaveAsDefault;
        private FlatButton AdvancedSettings;
        private FlatButton Buttons;
        private FlatButton AddDevice;
        private FlatButton PairedDevices;
        private AppNamePanel AppNamePanel;
        internal NoPaddingLabel SpeedLabel;
        internal NoPaddingLabel DeviceNameLabel;
        private FlyoutButton SwitchDevice;
        private FlyoutButton SwitchAppcfg;
        private FlatButton MinimizeBtn;
        private FlatButton CloseButton;
        private PictureBox BatteryStatus;
        private FlatButton LCDManager;
        private FlatButton LCDSettings;
        private FlatButton TouchCenter;
        private NoPaddingLabel BatteryStatusText;
        private PictureBoxEx CurrentDevicePicture;
        private PictureBox DiscontinuedDeviceIcon;
        private NoPaddingLabel DiscontinuedDeviceLabel;
        private PictureBox UpdateAvailableIcon;
        private NoPaddingLabel UpdateAvailableLabel;
        private PictureBox BluetoothIcon;
        private PictureBox DongleIcon;
        private PictureBox KeyboardIcon;
        private PictureBox SmallDivider;
        private NoPaddingLabel NoDeviceTitle;
        private PictureBoxEx NoDeviceIcon;
        private NoPaddingLabel NoDeviceLabel;
        private Panel NoDevicePanel;
        private Panel PanelManage;
        private Panel horizontalDivider;
        private NoPaddingLabel DescriptionLabel;
        private NoPaddingLabel ManageDeviceLabel;
        private ToolTip toolTip;
        private PictureBox UsbIcon;
        private NoPaddingLabel MoreSettingsLabel;
        #endregion

        public MainPanel()
        {
            App.MainWindow = this;
            InitializeComponent();

            AppNamePanel.SuspendLayout();
            // Stretches the panel from its own left edge to 3 px past the device picture's left
            // edge. With the designer positions (31 and 256) that gives 256 - 31 + 3 = 228 px, at
            // the 25 px maximum height.
            AppNamePanel.Size = new Size(this.CurrentDevicePicture.Left - AppNamePanel.Left + 3,
                                               AppNamePanel.MaximumSize.Height);
            AppNamePanel.ResumeLayout(true);

            // Both flyouts live as long as the panel and are only shown and hidden. Their
            // selection events route back into DeviceSelected and
            // SettingsFlyoutForm_SettingSelected.
            deviceSelectionFlyout = new DeviceFlyoutForm();
            deviceSelectionFlyout.DeviceSelected += DeviceSelected;
            settingsFlyoutForm = new SettingsFlyoutForm();
            settingsFlyoutForm.SettingSelected += SettingsFlyoutForm_SettingSelected;

            AdvancedSettings.Text = EmbeddedResources.GetString("AdvancedSettings");
            PairedDevices.Text = EmbeddedResources.GetString("PairedDevices");
            Buttons.Text = EmbeddedResources.GetString("Buttons");
            OK.Text = EmbeddedResources.GetString("CloseStr");
            SaveAsDefault.Text = EmbeddedResources.GetString("SaveAsDefault");
            SpeedLabel.Text = EmbeddedResources.GetString("Speed");
            DiscontinuedDeviceLabel.Text = EmbeddedResources.GetString("DiscontinuedDevice");
            UpdateAvailableLabel.Text = EmbeddedResources.GetString("FirmwareUpdateAvailable");
            ManageDeviceLabel.Text = EmbeddedResources.GetString("ManageUR");
            DescriptionLabel.Text = EmbeddedResources.GetString("ManageURDescription");
            MoreSettingsLabel.Text = EmbeddedResources.GetString("MoreSettings");
            LCDManager.Text = EmbeddedResources.GetString("LCDManager");
            LCDSettings.Text = EmbeddedResources.GetString("LCDSettings");
            TouchCenter.Text = EmbeddedResources.GetString("TouchCenter");
            AddDevice.Text = EmbeddedResources.GetString("AddDevice");

            NoDeviceTitle.Text = EmbeddedResources.GetString("_dravaNoProperties");
            NoDeviceLabel.Text = EmbeddedResources.GetString("NoDeviceFound");

            // Each button is sized to its measured caption plus 60 px of padding. OK is
            // right-aligned 31 px from the right edge, and SaveAsDefault sits 10 px to its left.
            // For a 40 px caption and a Width of 472, OK becomes 100 px wide at X = 472 - 100 - 31
            // = 341.
            OK.Width = OK.MeasureText().Width + 60;
            OK.Location = new Point(Width - OK.Width - 31, OK.Location.Y);
            SaveAsDefault.Width = SaveAsDefault.MeasureText().Width + 60;
            SaveAsDefault.Location = new Point(OK.Location.X - SaveAsDefault.Width - 10, OK.Location.Y);

            // Every status element starts hidden. These six keys are the ones LayoutStatusIcons
            // lays out, and the indexer reads in the Update methods rely on all of them being
            // present.
            iconVisibility = new Dictionary<Control, bool>
                                 {
                                     {UsbIcon, false},
                                     {KeyboardIcon, false},
                                     {DongleIcon, false},
                                     {BluetoothIcon, false},
                                     {SmallDivider, false},
                                     {BatteryStatus, false}
                                 };

            // Kick start the splash with our previous location
            if (IsVisibleOnAnyScreen(new Rectangle(Properties.Settings.Default.MainPanelLocation, Size)))
            {
                // Manual is needed because the designer sets CenterScreen, which would otherwise
                // override the restored Location.
                StartPosition = FormStartPosition.Manual;
                Location = Properties.Settings.Default.MainPanelLocation;
            }

            // Reads the LCD manager install directory from the machine-wide registry. GetValue
            // returns null when the key or value is missing, which leaves lcdManagerPath null.
            var key = @"HKEY_LOCAL_MACHINE\SOFTWARE\Logitech\LCD Software\LCD Manager\CurrentVersion";
            var val = Registry.GetValue(key, "InstallPath", null);
            if (val != null)
            {
                lcdManagerPath = Path.Combine(val.ToString(), "LgLcdCpl.cpl");

                // A registry entry whose file is gone is treated the same as no installation.
                if (!File.Exists(lcdManagerPath))
                {
                    lcdManagerPath = null;
                }
            }

            // Flash the window in the task bar to notify user of SmartUi.
            var style = NativeMethods.GetWindowLong(Handle, GWL_EXSTYLE);
            // While WS_EX_NOACTIVATE is set, turning TopMost on and off raises the window in the
            // z-order without taking focus from the active application. The original extended
            // style is then restored so the panel activates normally afterwards.
            NativeMethods.SetWindowLong(Handle, GWL_EXSTYLE, style | WS_EX_NOACTIVATE);
            TopMost = true;
            TopMost = false;
            NativeMethods.SetWindowLong(Handle, GWL_EXSTYLE, style);

            // The command line decides the mode. SaveAsDefault only reveals a button, while Edit
            // replaces the read-only application name with a drop-down of application profiles.
            if (CmdLineArgs.SaveAsDefault) SaveAsDefault.Visible = true;
            if (CmdLineArgs.Edit)
            {
                AppNamePanel.Visible = false;
                SwitchAppcfg.Visible = true;
                
                // The flyout button's caption follows ApplicationName in the view model.
                SwitchAppcfg.DataBindings.Add("OwnerDrawText", App.ViewModel, "ApplicationName");

                appcfgSelectionFlyout = new FlyoutForm
                                            {
                                                FunctionSelection = true,
                                                Size = new Size(251, 322)
                                            };
                // Node selection in this flyout drives profile switching. Its contents are rebuilt
                // whenever the view model raises AppcfgListChanged.
                appcfgSelectionFlyout.Deactivate += AppcfgSelectionFlyout_Deactivate;
                appcfgSelectionFlyout.TreeView.NodeSelected += AppcfgSelectionFlyout_AppcfgSelected;

                App.ViewModel.AppcfgListChanged += ViewModel_AppcfgListChanged;
            }
            else
            {
                // Shows the application name panel only while NoDevicePanel is hidden: the Format
                // handler inverts the bound bool, and DataSourceUpdateMode.Never keeps the control
                // from writing back. A Binding belongs to a single control, so the same inverted
                // binding is built again below for the device picture and for AdvancedSettings.
                var noDevice = new Binding("Visible", NoDevicePanel, "Visible", true, DataSourceUpdateMode.Never);
                noDevice.Format += delegate(object sender, ConvertEventArgs e) { e.Value = !(bool)e.Value; };

                AppNamePanel.DataBindings.Add(noDevice);
                AppNamePanel.DataBindings.Add("Image", App.ViewModel, "ApplicationIcon");
                AppNamePanel.DataBindings.Add("Text", App.ViewModel, "ApplicationName");

                noDevice = new Binding("Visible", NoDevicePanel, "Visible", true, DataSourceUpdateMode.Never);
                noDevice.Format += delegate(object sender, ConvertEventArgs e) { e.Value = !(bool)e.Value; };
                CurrentDevicePicture.DataBindings.Add(noDevice);

                noDevice = new Binding("Visible", NoDevicePanel, "Visible", true, DataSourceUpdateMode.Never);
                noDevice.Format += delegate(object sender, ConvertEventArgs e) { e.Value = !(bool)e.Value; };
                AdvancedSettings.DataBindings.Add(noDevice);
            }

            // The handlers only react to later changes, so after subscribing each update runs once
            // to match the controls to the state the view model already holds.
            App.ViewModel.DeviceListChanged += ViewModel_DeviceListChanged;
            App.ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            EnableControls();
            UpdateCurrentDevice();
            UpdateOverallScale();
            UpdateBatteryStatus();
            UpdateConnectionStatus();
        }

        /// <summary>
        /// Checks selected location of a form to make sure that it is contained inside the visible area,
        /// otherwise adjusts the location to a proper one.
        /// </summary>
        /// <param name="location">Selected location of the form.</param>
        /// <param name="size">Size of the form</param>
        /// <returns>Adjusted location of the form.</returns>
        /// <param name="formToMove">form to move</param>
        public static Point CheckScreenEdges(Point location, Size size, Form formToMove)
        {
            // Uses the working area of the screen that contains location. Only the bottom and
            // right edges are checked. An overhang there moves both the returned point and
            // formToMove by the same amount. For a bottom edge at 1040, Y 900 and height 322, the
            // overhang is 900 - (1040 - 322) = 182, so formToMove moves up 182 px and Y becomes
            // 718.
            var screen = Screen.GetWorkingArea(location);

            //move to keep inside the screen
            if (location.Y + size.Height > screen.Bottom)
            {
                formToMove.Top -= location.Y - (screen.Bottom - size.Height);
                location.Y = screen.Bottom - size.Height;
            }
            if (location.X + size.Width > screen.Right)
            {
                formToMove.Left -= location.X - (screen.Right - size.Width);
                location.X = screen.Right - size.Width;
            }

            return location;
        }

        // Returns true if rect is visible on any currently available display
        public static bool IsVisibleOnAnyScreen(Rectangle rect)
        {
            // A rectangle that only partly overlaps a working area still counts. With no overlap
            // on any screen, the constructor ignores the saved location and the centred start
            // position stays.
            if (Array.Exists(Screen.AllScreens, x => x.WorkingArea.IntersectsWith(rect))) return true;
            return false;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // base runs first because it raises FormClosing, where a handler may set Cancel before
            // the location is saved.
            base.OnFormClosing(e);

            // Don't save state if we're getting canceled
            if (!e.Cancel)
            {
                try
                {
                    // When the window is minimized or maximized, Location is not its normal
                    // position, so RestoreBounds supplies the location it would restore to.
                    Properties.Settings.Default.MainPanelLocation = 
                            WindowState == FormWindowState.Normal ? Location : RestoreBounds.Location;
                    Properties.Settings.Default.Save();
                }
                catch (Exception ex)
                {
                    // A failure to persist the setting is logged and does not stop the close.
                    Log.Message(string.Format("Exception: {0}", ex.Message), true);
                }
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Runs once the window is first displayed and opens the sub-dialog requested on the
            // command line, if there is one.
            SwitchToForm(CmdLineArgs.Form);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Passes the press to BaseMouseDown, the same handler the designer attaches to labels,
            // pictures and panels, so the form background behaves like those controls.
            BaseMouseDown(this, e);
        }

        protected override void WndProc(ref Message m)
        {
            // obviRoSameProcess.exe sends message through system to process the belonging to it.
            if ((m.Msg > 0xBFFF) && (m.Msg < 0x10000))
            {
                // RegisterWindowMessage returns the same identifier for the same string in every
                // process, and registered identifiers lie in 0xC000 through 0xFFFF, which the
                // range test above checks first. This message carries a product ID in WParam.
                if (m.Msg == BriteZa.Win32.User32.NativeMethods.RegisterWindowMessage("BriteZa.SmartUI.ProductID"))
                {
                    Log.MessageAsync("WndProc: got BriteZa.SmartUI.ProductID(" + m.WParam + ")\n");
                    deviceSelectionFlyout.Hide();
                    // Formats WParam as at least four lowercase hex digits, so 0x1234 becomes
                    // "1234" and 0xC becomes "000c". The "Product" change is what
                    // ViewModel_PropertyChanged reacts to with a full device refresh.
                    App.ViewModel.Product = m.WParam.ToString("x4");
                }
                else if (m.Msg == BriteZa.Win32.User32.NativeMethods.RegisterWindowMessage("BriteZa.SmartUI.Form"))
                {
                    Log.MessageAsync("WndProc: got BriteZa.SmartUI.Form(" + m.WParam + ")\n");
                    // WParam is cast to a CmdLineArgs.Forms value. The request is dropped while
                    // the panel is disabled, for example while StartAndWaitForProcessExit waits
                    // for a child process.
                    var form = (CmdLineArgs.Forms)(int)m.WParam;

                    if (Enabled)
                        this.Invoke(() => SwitchToForm(form));
                }
            }
            // Every message, including the handled registered ones, still reaches the base window
            // procedure.
            base.WndProc(ref m);
        }

        private void SwitchToForm(CmdLineArgs.Forms form)
        {
            // Maps a requested form to the handler that the matching button or settings-flyout
            // entry uses. Any value without a case does nothing.
            switch (form)
            {
                case CmdLineArgs.Forms.About:
                    SettingsFlyoutForm_SettingSelected(this, new SettingSelectedEventArgs("About"));
                    break;
                case CmdLineArgs.Forms.Buttons:
                    ButtonConfig_Click(Buttons, EventArgs.Empty);
                    break;
                case CmdLineArgs.Forms.AdvancedSettings:
                    AdvancedSettings_Click(AdvancedSettings, EventArgs.Empty);
                    break;
            }
        }

        private void UpdateOverallScale()
        {
            // The handler is detached while Value is set from the view model, so this refresh does
            // not write the value straight back through SpeedSlider_ValueChanged. It is reattached
            // at the end.
            OverallScale.SliderValueChanged -= SpeedSlider_ValueChanged;
            // bfalse is true for a product that is not a 2D mouse and whose profile is read-only.
            // That case, plus a 2D mouse in edit mode, are the two that lock the slider at 0 and
            // disable it.
            bool bfalse = !DeviceHelper.Is2DMouse(App.ViewModel.Product) && App.ViewModel.ReadOnly;

            if (bfalse || (DeviceHelper.Is2DMouse(App.ViewModel.Product) && CmdLineArgs.Edit ))
            {
                OverallScale.Value = 0;
                OverallScale.Enabled = false;
            }
            else
            {
                OverallScale.Enabled = true;
                // SliderData turns the view model's scale into a slider position;
                // SpeedSlider_ValueChanged applies the reverse conversion.
                OverallScale.Value = SliderData.ValueToPosition(App.ViewModel.OverallScale);
            }
            OverallScale.SliderValueChanged += SpeedSlider_ValueChanged;
            OverallScale.Invalidate();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only these property names cause work; any other change is ignored. A product change
            // needs both EnableControls and UpdateCurrentDevice, because both which buttons are
            // enabled and which are visible depend on the device.
            switch (args.PropertyName)
            {
                case "Product":
                    EnableControls();
                    UpdateCurrentDevice();
                    break;
                case "ProfileExists":
                    EnableControls();
                    break;
                case "ReadOnly":
                case "OverallScale":
                    UpdateOverallScale();
                    break;
                case "Battery":
                    UpdateBatteryStatus();
                    break;
                case "Connexions":
                    UpdateConnectionStatus();
                    break;
                case "FirmwareUpdate":
                case "PairingUpdate":
                    UpdateFirmwareStatus();
                    break;
            }
        }

        private void EnableControls()
        {
            // With a profile, the profile actions are enabled. The LCD and touch buttons are set
            // only outside edit mode, and LCDManager also needs the .cpl file to have been found.
            if (App.ViewModel.ProfileExists)
            {
                SaveAsDefault.Enabled = true;
                AdvancedSettings.Enabled = true;
                Buttons.Enabled = true;

                if (!CmdLineArgs.Edit)
                {
                    LCDManager.Enabled = lcdManagerPath != null;
                    LCDSettings.Enabled = true;
                    TouchCenter.Enabled = true;
                }
            }
            else
            {
                SaveAsDefault.Enabled = false;
                // Without a profile, only a 2D mouse keeps AdvancedSettings enabled; every other
                // profile-bound button is disabled.
                if(DeviceHelper.Is2DMouse(App.ViewModel.Product))
                {
                    AdvancedSettings.Enabled = true;
                }
                else
                {
                    AdvancedSettings.Enabled = false;
                }
                LCDSettings.Enabled = false;
                TouchCenter.Enabled = false;
                LCDManager.Enabled = false;
                Buttons.Enabled = false;
            }
            // PairedDevices is enabled outside edit mode whatever the profile state. Whether it is
            // visible is decided separately in UpdateCurrentDevice.
            if (!CmdLineArgs.Edit)
            {
                PairedDevices.Enabled = true;
            }
        }

        private void ViewModel_DeviceListChanged(object sender, EventArgs args)
        {
            // A null device list counts as zero devices. Zero shows the no-device panel, one shows
            // the plain name label, and two or more show the SwitchDevice drop-down and refill the
            // flyout. In the first two cases the flyout is hidden so a stale list cannot stay
            // open.
            var deviceCount = App.ViewModel.Devices?.Count ?? 0;
            if (deviceCount == 0)
            {
                NoDeviceLabel.Text = EmbeddedResources.GetString("NoDeviceFound");
                NoDevicePanel.Visible = true;

                DeviceNameLabel.Visible = false;
                SwitchDevice.Visible = false;
                deviceSelectionFlyout.Hide();
            }
            else if (deviceCount == 1)
            {
                NoDevicePanel.Visible = false;

                DeviceNameLabel.Visible = true;
                SwitchDevice.Visible = false;
                deviceSelectionFlyout.Hide();
            }
            else
            {
                NoDevicePanel.Visible = false;

                DeviceNameLabel.Visible = false;
                SwitchDevice.Visible = true;
                deviceSelectionFlyout.FillDeviceList(App.ViewModel.Devices);
            }
        }

        private void ViewModel_AppcfgListChanged(object sender, EventArgs eventArgs)
        {
            // Subscribed only in edit mode, when appcfgSelectionFlyout exists. The tree is cleared
            // and rebuilt from Appcfgs, and each node keeps the raw profile name as Name and
            // DescriptionText and the translated one as Text.
            var tooltip = appcfgSelectionFlyout;
            tooltip.TreeView.Clear();
            foreach (string p in App.ViewModel.Appcfgs)
            {
                tooltip.TreeView.Nodes.Add(
                    new TextNode
                        {
                            Name = p,
                            Text = EmbeddedResources.Translate(p),
                            DescriptionText = p
                        });
            }
            // Sorting happens before the create entry is appended, so that entry follows the
            // sorted profiles.
            tooltip.TreeView.SortAll();

            // option to create a new application profile
            if (CmdLineArgs.Edit)
            {
                // This Name is compared literally in AppcfgSelectionFlyout_AppcfgSelected to tell
                // the create entry apart from a real profile, so both strings must stay equal.
                var text = "AddApplication...";
                tooltip.TreeView.Nodes.Add(
                new TextNode
                {
                    Name = text,
                    Text = EmbeddedResources.GetString(text),
                    DescriptionText = EmbeddedResources.GetString("CreateApplicationProfile")
                });
            }

            // Adding tooltips needs the flyout's window handle. If the handle does not exist yet,
            // the work is deferred to HandleCreated.
            if (tooltip.IsHandleCreated)
            {
                tooltip.AddTooltips();
            }
            else
            {
                tooltip.HandleCreated += (s, e) => tooltip.AddTooltips();
            }

            // ArrangeNodes runs last so it lays out the final node set, including the appended
            // entry.
            tooltip.TreeView.ArrangeNodes();
        }

        private void OK_Click(object sender, EventArgs e)
        {
            // CloseButton is wired to this same handler. Close passes through OnFormClosing, which
            // saves the window position.
            Close();
        }

        private void SaveAsDefault_Click(object sender, EventArgs e)
        {
            // The button that calls this is visible only when the SaveAsDefault command-line flag
            // is set.
            App.ViewModel.SaveUserConfigAsDefault();
        }

        private void PairedDevices_Click(object sender, EventArgs e)
        {
            // Starts dorbeTo from the home directory with the product and the two-letter UI
            // language; product "1234" under culture "de-DE" gives "1234 de". The panel stays
            // disabled until that process exits.
            StartAndWaitForProcessExit(Path.Combine(App.HomeDirectory, @"dorbeTo"),
                App.ViewModel.Product + " " + CultureInfo.GetCultureInfo(EmbeddedResources.Culture).TwoLetterISOLanguageName);
        }

        private void AdvancedSettings_Click(object sender, EventArgs e)
        {
            // The first matching test wins, in this order: 2D mouse, keypad, keyboard, universal
            // receiver, then the generic path. A device that matches several tests gets the
            // earliest dialog.
            if (DeviceHelper.Is2DMouse(App.ViewModel.Product))
            {
                using (var advSettings = new EuclidAdvancedSettings(App.ViewModel))
                {
                    advSettings.ShowModal(this);
                }
            }
            else if (DeviceHelper.IsKeypadDevice(App.ViewModel.Device))
            {
                using (var advSettings = new NumpadAdvancedSettings())
                {
                    advSettings.ShowModal(this);
                }
            }
            else if (DeviceHelper.IsKeyboardDevice(App.ViewModel.Device))
            {
                using (var advSettings = new KeyboardAdvancedSettings())
                {
                    advSettings.ShowModal(this);
                }
            }
            else if (DeviceHelper.IsUniversalReceiver(App.ViewModel.Device))
            {
                // A universal receiver gets no in-process dialog. The same external program and
                // arguments as PairedDevices_Click are started instead.
                StartAndWaitForProcessExit(Path.Combine(App.HomeDirectory, @"dorbeTo"),
                    App.ViewModel.Product + " " + CultureInfo.GetCultureInfo(EmbeddedResources.Culture).TwoLetterISOLanguageName);
            }
            else
            {
                try
                {
                    // When the view model asks for the application's own dialog, the request is
                    // posted to a controller window found by class name. SyncGroupDialogs and the
                    // device hash are packed into WParam and the dialog's function ID into LParam.
                    // PostMessage returns at once, so this panel is never disabled on this path.
                    if (App.ViewModel.UseAppAdvancedSettingsDialog)
                    {
                        int controllerID = DeviceHelper.GetDeviceHashCode(App.ViewModel.Device);
                        int syncGroupFunctionID = App.ViewModel.AdvancedSettingsDialogFunctionID;
                        var controller = BriteZa.Win32.User32.NativeMethods.FindWindow("MAGELLAN_3D_CONTROLLER", null);
                        var syncCommandEvent = BriteZa.Win32.User32.NativeMethods.RegisterWindowMessage("SyncCommandEvent");
                        BriteZa.Win32.User32.NativeMethods.PostMessage(controller, syncCommandEvent,
                            BriteZa.Win32.User32.NativeMethods.MakeWParam(SyncGroupDialogs, controllerID),
                            BriteZa.Win32.User32.NativeMethods.MakeLParam(syncGroupFunctionID, 0));
                    }
                    else
                    {
                        try
                        {
                            using (var advSettings = new AdvancedSettings(App.ViewModel)
                                                         { AppcfgFlyout = appcfgSelectionFlyout })
                            {
                                advSettings.ShowModal(this);
                            }
                        }
                        catch
                        {
                            // Re-enables the panel before rethrowing, so an exception while the
                            // dialog is up does not leave it disabled; the outer catch then only
                            // logs.
                            this.Enabled = true;
                            throw;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from either branch end here and are logged, so a failed
                    // advanced-settings dialog never propagates to the caller.
                    Log.Message(string.Format("AdvancedSettings_Click: Exception: {0}", ex.Message), true);
                }
            }
        }

        private void AddDevice_Click(object sender, EventArgs e)
        {
            // Same external program as PairedDevices_Click with an extra "adddevice" word, for
            // example "1234 adddevice de".
            StartAndWaitForProcessExit(Path.Combine(App.HomeDirectory, @"dorbeTo"),
                App.ViewModel.Product + " " + "adddevice " + CultureInfo.GetCultureInfo(EmbeddedResources.Culture).TwoLetterISOLanguageName);
        }

        private void ButtonConfig_Click(object sender, EventArgs e)
        {
            // The loop reopens the editor for as long as it returns DialogResult.None. Each pass
            // presets Abort, so when neither editor supports the device the loop ends after one
            // pass without showing anything. The delegated path breaks out after posting its
            // message.
            var result = DialogResult.None;
            try
            {
                while (result == DialogResult.None)
                {
                    // A 2D mouse never takes the delegated path, even when the view model asks for
                    // the application's dialog.
                    if (App.ViewModel.UseAppButtonMappingDialog && !DeviceHelper.Is2DMouse(App.ViewModel.Product))
                    {
                        int controllerID = DeviceHelper.GetDeviceHashCode(App.ViewModel.Device);
                        int syncGroupFunctionID = App.ViewModel.ButtonMappingDialogFunctionID;
                        var controller = BriteZa.Win32.User32.NativeMethods.FindWindow("MAGELLAN_3D_CONTROLLER", null);
                        var syncCommandEvent = BriteZa.Win32.User32.NativeMethods.RegisterWindowMessage("SyncCommandEvent");
                        BriteZa.Win32.User32.NativeMethods.PostMessage(controller, syncCommandEvent,
                            BriteZa.Win32.User32.NativeMethods.MakeWParam(SyncGroupDialogs, controllerID),
                            BriteZa.Win32.User32.NativeMethods.MakeLParam(syncGroupFunctionID, 0));
                        break;
                    }
                    try
                    {
                        result = DialogResult.Abort;
                        // NumpadButtonEditor is checked first, so a device that both editors
                        // support gets the numpad editor.
                        if (NumpadButtonEditor.SupportsDevice(App.ViewModel.Device))
                        {
                            using (var buttonConfig = new NumpadButtonEditor
                            {
                                Configuration = App.ViewModel.ButtonConfigType,
                                AppcfgFlyout = appcfgSelectionFlyout
                            })
                            {
                                result = buttonConfig.ShowModal(this);
                            }
                        }
                        else if (ButtonConfig.SupportsDevice(App.ViewModel.Device))
                        {
                            using (var buttonConfig = new ButtonConfig
                            {
                                Configuration = App.ViewModel.ButtonConfigType,
                                AppcfgFlyout = appcfgSelectionFlyout
                            })
                            {
                                result = buttonConfig.ShowModal(this);
                            }
                        }
                    }
                    catch
                    {
                        this.Enabled = true;
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike AdvancedSettings_Click, this handler rethrows after logging, so the
                // exception reaches whatever invoked it, including SwitchToForm.
                Log.Message(string.Format("ButtonConfig_Click: Exception: {0}", ex.Message), true);
                throw;
            }
        }

        private void LCDManager_Click(object sender, EventArgs e)
        {
            // File.Exists returns false for null, so the click does nothing when no LCD manager
            // was found or the file has since been removed. Process.Start hands the .cpl path to
            // the shell.
            if (File.Exists(lcdManagerPath))
            {
                Process.Start(lcdManagerPath);
            }
        }

        private void LCDSettings_Click(object sender, EventArgs e)
        {
            // After the using block disposes the dialog, the field is cleared so no disposed form
            // stays referenced.
            using (lcdSettingsForm = new LCDSettings(App.ViewModel))
            {
                lcdSettingsForm.ShowModal(this);
            }

            lcdSettingsForm = null;
        }

        private void TouchCenter_Click(object sender, EventArgs e)
        {
            using (touchCenterForm = new TouchCenterEditor(App.ViewModel))
            {
                touchCenterForm.ShowModal(this);
            }

            touchCenterForm = null;
        }

        private void MinimizeBtn_Click(object sender, EventArgs e)
        {
            Minimize();
        }

        private void CurrentDevicePicture_Click(object sender, EventArgs e)
        {
            // Places the device flyout 10 px right of SwitchDevice and 13 px above its vertical
            // centre, in screen coordinates. CheckScreenEdges may move both the flyout and this
            // panel up or left so the flyout stays inside the working area.
            deviceSelectionFlyout.Location = CheckScreenEdges(
                                                PointToScreen(new Point(SwitchDevice.Right + 10,
                                                                          SwitchDevice.Top +
                                                                          SwitchDevice.Height / 2 - 13)),
                                                deviceSelectionFlyout.Size, this);
            // Preselects the current product in the list before showing it.
            deviceSelectionFlyout.SelectedItem = App.ViewModel.Product;
            deviceSelectionFlyout.Show(this);
        }

        private void DeviceSelected(object sender, DeviceSelectEventArgs e)
        {
            deviceSelectionFlyout.Hide();
            // The chosen node's PID becomes the product, which ViewModel_PropertyChanged handles
            // as a "Product" change.
            App.ViewModel.Product = e.Node.PID;
        }

        private void SpeedSlider_ValueChanged(object sender, EventArgs e)
        {
            // Runs only while the handler is attached, so it reacts to user moves and not to the
            // values UpdateOverallScale writes.
            App.ViewModel.OverallScale = SliderData.PositionToValue(OverallScale.Value);
        }

        /// <summary>
        /// Hover handlers shared by link-like labels: black on enter, and back to the mid grey
        /// 128,128,128 used at rest on leave.
        /// </summary>
        private void TextLink_MouseEnter(object sender, EventArgs e)
        {
            ((Label)sender).ForeColor = Color.FromArgb(0, 0, 0);
        }

        private void TextLink_MouseLeave(object sender, EventArgs e)
        {
            ((Label)sender).ForeColor = Color.FromArgb(128, 128, 128);
        }

        /// <summary>
        /// The icon and the label both call these handlers, so hovering either one highlights both.
        /// </summary>
        private void DiscontinuedDevice_MouseEnter(object sender, EventArgs e)
        {
            DiscontinuedDeviceIcon.Image = Resource.SmartUI_Icon_warning_black;
            DiscontinuedDeviceLabel.ForeColor = Color.Black;
        }

        private void DiscontinuedDevice_MouseLeave(object sender, EventArgs e)
        {
            DiscontinuedDeviceIcon.Image = Resource.SmartUI_Icon_warning_grey;
            DiscontinuedDeviceLabel.ForeColor = Color.FromArgb(128, 128, 128);
        }

        private void DiscontinuedDevice_Click(object sender, EventArgs e)
        {
            // The link is built by filling a resource template with the core version and the
            // product ID, then opened with the shell's default handler.
            var url = string.Format(Resource.DiscontinuedDeviceLinkTemplate,
                                    AboutBox.BriteZaWinCoreVersion,
                                    App.ViewModel.Product);
            Process.Start(url);
        }

        private void UpdateFirmwareStatus()
        {
            // When both flags are set, the firmware text wins. When neither is set, the label
            // keeps its last text, but both controls are hidden.
            var update = App.ViewModel.FirmwareUpdate || App.ViewModel.PairingUpdate;
            if (update)
            {
                UpdateAvailableLabel.Text = App.ViewModel.FirmwareUpdate
                                                ? EmbeddedResources.GetString("FirmwareUpdateAvailable")
                                                : EmbeddedResources.GetString("PairingUpdateAvailable");
            }
            UpdateAvailableIcon.Visible = UpdateAvailableLabel.Visible = update;
        }

        private void UpdateAvailable_MouseLeave(object sender, EventArgs e)
        {
            UpdateAvailableIcon.Image = Resource.SmartUI_Icon_warning_grey;
            UpdateAvailableLabel.ForeColor = Color.FromArgb(128, 128, 128);
        }

        private void UpdateAvailable_MouseEnter(object sender, EventArgs e)
        {
            UpdateAvailableIcon.Image = Resource.SmartUI_Icon_warning_black;
            UpdateAvailableLabel.ForeColor = Color.Black;
        }

        private void UpdateAvailable_Click(object sender, EventArgs e)
        {
            // For product "1234", culture "en-US" and a pending pairing update, the arguments are
            // "-pid 1234 -culture en-US -force_pair". Without the pairing flag the last switch is
            // left off.
            var command = @"-pid " + App.ViewModel.Product + @" -culture " + EmbeddedResources.Culture +
                          (App.ViewModel.PairingUpdate ? @" -force_pair" : string.Empty);
            var fileName = Path.Combine(App.HomeDirectory, @"obviRoDFU.exe");
            StartAndWaitForProcessExit(fileName, command);
        }

        private void MoreSettingsLabel_Click(object sender, EventArgs e)
        {
            // Adds the label's client position to the form's Location instead of calling
            // PointToScreen; with FormBorderStyle.None the two origins coincide. The flyout opens
            // 7 px right of the label's right edge.
            settingsFlyoutForm.Location = CheckScreenEdges(
                new Point(Location.X + MoreSettingsLabel.Right + 7, Location.Y + MoreSettingsLabel.Top),
                settingsFlyoutForm.Size, this);
            settingsFlyoutForm.Show(this);
        }

        private void SettingsFlyoutForm_SettingSelected(object sender, SettingSelectedEventArgs e)
        {
            // Every action below runs with ServiceState file tracking off; it is turned back on
            // after the switch, the same way StartAndWaitForProcessExit restores it once its child
            // exits.
            ServiceState.File.TrackState = false;
            switch (e.Name)
            {
                case "Import":
                    // Import and Export each create a fresh ExportImportManager and pass this
                    // panel as owner.
                    var importExporter = new ExportImportManager();
                    importExporter.Import(this);
                    break;
                case "Export":
                    importExporter = new ExportImportManager();
                    importExporter.Export(this);
                    break;
                case "ExportDefaults":
                    var exportDefaults = string.Empty;
                    try
                    {
                        // The out parameter receives the text shown in the OK-only result panel.
                        // Any exception is shown in the same kind of panel, with its full
                        // ToString(), instead of being rethrown.
                        App.ViewModel.SaveUserConfigAsDefault(out exportDefaults);
                        var panel = new WarningPanel(WarningPanel.WarningPanelButtons.OK)
                            { Title = EmbeddedResources.GetString("ExportDefaults"), Text = exportDefaults };
                        panel.ShowModal(this);
                    }
                    catch (Exception ex)
                    {
                        var panel = new WarningPanel(WarningPanel.WarningPanelButtons.OK)
                            { Title = EmbeddedResources.GetString("ErrorExportFailed"), Text = ex.ToString() };
                        panel.ShowModal(this);
                    }
                    break;
                case "Reset":
                    var resetWarning = new WarningPanel(WarningPanel.WarningPanelButtons.OKCancel)
                        { Text = EmbeddedResources.GetString("CustomizationsWillBeLost") };
                    // Only an explicit OK runs the reset. The global document and the stored
                    // system settings are reset before the two per-user configuration folders are
                    // emptied.
                    if (resetWarning.ShowDialog(this) == DialogResult.OK)
                    {
                        XMLDocs.ResetUserGlobalDocument();
                        EuclidAdvancedSettings.ResetSystemStoredSettings();

                        var directoriesToClear = new[]
                            {
                                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                             @"dravaNo\obviRoWare\Cfg"),
                                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                             @"dravaNo\obviRoWare\navlib")
                            };
                        // Each directory is scanned again until a pass has no IOException on
                        // delete. The sleep counter rises by one per pass, and each retry waits a
                        // fixed 5 ms. When a delete fails on the 200th pass (sleep = 200), the
                        // exception propagates out. A failing file does not stop the pass: the
                        // remaining files are still tried, and the failed ones are tried again on
                        // the next scan.
                        foreach (var directoryPath in directoriesToClear)
                        {
                            var retry = false;
                            int sleep = 1;
                            do
                            {
                                if (retry)
                                {
                                    retry = false;
                                    sleep = sleep + 1;
                                    Thread.Sleep(5); // Delay before retry just in case
                                }
                                try
                                {
                                    foreach (var fileName in Directory.GetFiles(directoryPath))
                                    {
                                        try
                                        {
                                            File.Delete(fileName);
                                        }
                                        catch (IOException)
                                        {
                                            // we're protecting other running apps which may be feverishly
                                            // deleting files left right and center
                                            if (sleep >= 200)
                                            {
                                                throw;
                                            }

                                            retry = true;
                                        }
                                    }
                                }
                                catch (DirectoryNotFoundException)
                                {
                                    // ok - the data folders may not exist this is perfectly fine
                                }
                            } while (retry);
                        }
                    }
                    break;
                case "Support":
                    // Opens the support address with the shell's default handler.
                    Process.Start(SupportUri);
                    break;
                case "Manuals":
                    try
                    {
                        using (var manuals = new Manuals.ManualsPanel())
                        {
                            manuals.ShowModal(this);
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the manuals panel is swallowed; the panel is only
                        // re-enabled.
                        this.Enabled = true;
                    }
                    break;
                case "About":
                    using (var aboutBox = new AboutBox())
                    {
                        aboutBox.ShowModal(this);
                    }
                    break;
            }
            ServiceState.File.TrackState = true;
        }


        /// <summary>
        /// Refreshes everything that depends on the selected product: name, picture, the
        /// discontinued and update warnings, and which buttons are visible.
        /// </summary>
        private void UpdateCurrentDevice()
        {
            DeviceNameLabel.Text = DeviceHelper.GetProductName(App.ViewModel.Product);
            SwitchDevice.OwnerDrawText = DeviceNameLabel.Text;
            CurrentDevicePicture.BackgroundImage =
                DeviceHelper.GetProductPicture(App.ViewModel.Product);

            // The discontinued label's Visible is bound to this icon in InitializeComponent, so
            // the two change together.
            DiscontinuedDeviceIcon.Visible = DeviceHelper.IsDiscontinuedDevice(App.ViewModel.Device);

            UpdateFirmwareStatus();

            var keyboard = DeviceHelper.IsKeyboardDevice(App.ViewModel.Device);
            var ur = DeviceHelper.IsUniversalReceiver(App.ViewModel.Device);

            // Visibility by device class: a receiver that is also a keyboard shows PairedDevices
            // and the device-specific manage text. A receiver alone shows the generic manage text
            // and AddDevice. A keyboard alone shows the device-specific text. A device that is
            // neither hides the manage panel.
            PairedDevices.Visible = (ur && keyboard);
            if (ur || keyboard)
            {
                if (!keyboard)
                {
                    ManageDeviceLabel.Text = EmbeddedResources.GetString("ManageUR");
                    DescriptionLabel.Text = EmbeddedResources.GetString("ManageURDescription");
                }
                else
                {
                    ManageDeviceLabel.Text = string.Format(EmbeddedResources.GetString("ManageYourDevice"), DeviceNameLabel.Text);
                    DescriptionLabel.Text = string.Format(EmbeddedResources.GetString("ManageYourDeviceDescription"), DeviceNameLabel.Text);
                }
            }
            PanelManage.Visible = (ur || keyboard);
            AddDevice.Visible = ur && !keyboard;

            // LCDManager and LCDSettings each appear for a single product ID, and TouchCenter is
            // always hidden here.
            LCDManager.Visible = App.ViewModel.Product == "c629";
            LCDSettings.Visible = App.ViewModel.Product == "c633";
            TouchCenter.Visible = false;
            // With no product, the slider and Buttons are hidden. Otherwise the slider shows only
            // for devices that are neither receiver nor keyboard, and Buttons for anything but a
            // plain receiver, except product "c636". SpeedLabel follows the slider through its
            // binding.
            if (!string.IsNullOrEmpty(App.ViewModel.Product))
            {
                OverallScale.Visible = !ur && !keyboard;
                Buttons.Visible = (!ur || keyboard) && (App.ViewModel.Product != "c636");
            }
            else
            {
                OverallScale.Visible = false;
                Buttons.Visible = false;
            }
        }

        private void UpdateConnectionStatus()
        {
            // Resets all four icons to inactive and hidden, so a shrinking connection list leaves
            // no stale icon behind.
            DongleIcon.Image = Resource.SmartUI_dongle_inactive;
            KeyboardIcon.Image = Resource.SmartUI_keyboard_inactive;
            BluetoothIcon.Image = Resource.SmartUI_bluetooth_inactive;
            UsbIcon.Image = Resource.SmartUI_usb_inactive;

            iconVisibility[DongleIcon] = iconVisibility[KeyboardIcon] = iconVisibility[BluetoothIcon] = iconVisibility[UsbIcon] = false;

            // Icons are shown only when there are at least two connections; with zero or one, all
            // stay hidden. While USB reports connected, the wireless icons still appear but stay
            // inactive, so only the USB icon is highlighted.
            if (App.ViewModel.Connexions != null && (App.ViewModel.Connexions.Count > 1))
            {
                var usbConnected = App.ViewModel.Connexions.Find(x => x.Type == DeviceHelper.SiDevConnection.SI_CONNECTION_USB).State
                                        == 
                                    DeviceHelper.SiDevActiveState.SI_ACTIVESTATE_USBCONNECTED;
                foreach (var connexion in App.ViewModel.Connexions)
                {
                    // NR and UR connections share the dongle icon; either one turns it active when
                    // paired and sending data.
                    if (connexion.Type == DeviceHelper.SiDevConnection.SI_CONNECTION_NR ||
                        connexion.Type == DeviceHelper.SiDevConnection.SI_CONNECTION_UR)
                    {
                        iconVisibility[DongleIcon] = true;
                        if (!usbConnected && 
                                connexion.State == DeviceHelper.SiDevActiveState.SI_ACTIVESTATE_PAIREDANDSEENDATA)
                        {
                            DongleIcon.Image = Resource.SmartUI_dongle_active;
                        }
                    }
                    else if(connexion.Type == DeviceHelper.SiDevConnection.SI_CONNECTION_KB)
                    {
                        iconVisibility[KeyboardIcon] = true;
                        if (!usbConnected && 
                                connexion.State == DeviceHelper.SiDevActiveState.SI_ACTIVESTATE_PAIREDANDSEENDATA)
                        {
                            KeyboardIcon.Image = Resource.SmartUI_keyboard_active;
                        }
                    }
                    else if(connexion.Type == DeviceHelper.SiDevConnection.SI_CONNECTION_BT)
                    {
                        iconVisibility[BluetoothIcon] = true;
                        if (!usbConnected && 
                                connexion.State == DeviceHelper.SiDevActiveState.SI_ACTIVESTATE_PAIREDANDSEENDATA)
                        {
                            BluetoothIcon.Image = Resource.SmartUI_bluetooth_active;
                        }
                    }
                    else if(connexion.Type == DeviceHelper.SiDevConnection.SI_CONNECTION_USB)
                    {
                        iconVisibility[UsbIcon] = true;
                        if (connexion.State  == DeviceHelper.SiDevActiveState.SI_ACTIVESTATE_USBCONNECTED)
                        {
                            UsbIcon.Image = Resource.SmartUI_usb_active;
                        }
                    }
                }
            }
            // Layout runs every time because the set of visible icons may have changed.
            LayoutStatusIcons();
        }

        private void LayoutStatusIcons()
        {
            // Determine whether the divider should be visible or not
            iconVisibility[SmallDivider] =  
            (iconVisibility[UsbIcon] || iconVisibility[DongleIcon] || 
                iconVisibility[KeyboardIcon] || iconVisibility[BluetoothIcon]) && iconVisibility[BatteryStatus];

            // Visibility is applied to every tracked control first, so hidden ones disappear even
            // when nothing is left to lay out.
            foreach (var iv in iconVisibility) iv.Key.Visible = iv.Value;
            var visibleControls = iconVisibility.Where(p => p.Value).Select(p => p.Key).ToList();
            if (visibleControls.Count == 0)
            {
                // No buttons to layout
                return;
            }
            // Figure out how wide these buttons are going to be
            var totalWidth = visibleControls[0].Width;
            // The total width is the sum of the visible widths plus a 9 px gap between neighbours.
            // For USB 18, dongle 11, divider 1 and battery 26 px: 18 + 20 + 10 + 35 = 83. With the
            // picture at 256 and 200 px wide, left = 256 + (200 - 83) / 2 = 256 + 58 = 314 after
            // integer division.
            for (int c = 1; c < visibleControls.Count; c++)
            {
                totalWidth += visibleControls[c].Width + 9;
            }
            // Figure out what the left location will be
            int left = CurrentDevicePicture.Left + (CurrentDevicePicture.Width - totalWidth) / 2;
            // Layout the buttons
            for (int c = 0; c < visibleControls.Count; c++)
            {
                // Icons are placed left to right, in the dictionary's enumeration order, at a
                // fixed y of 172 just below the device picture.
                visibleControls[c].Location = new Point(left, 172);
                left += visibleControls[c].Width + 9;
            }
        }

        private void UpdateBatteryStatus()
        {
            // The old value lets the method skip relayout when battery visibility has not changed,
            // since icons already in place need no move.
            var oldVisibility = iconVisibility[BatteryStatus];

            // None hides the battery and Unknown shows the unknown image. Any other state is
            // mapped by Life and Charging.
            switch (App.ViewModel.Battery.Status)
            {
                case ViewModel.BatteryStatus.State.None:
                    iconVisibility[BatteryStatus] = false;
                    break;

                case ViewModel.BatteryStatus.State.Unknown:
                    BatteryStatus.Image = Resource.SmartUI_Battery_Unknown;
                    toolTip.SetToolTip(BatteryStatus, EmbeddedResources.GetString("BatteryUnknown"));
                    iconVisibility[BatteryStatus] = true;
                    break;

                default:
                    // A reported life of 0 is treated as unknown rather than as empty.
                    if (App.ViewModel.Battery.Life == 0)
                    {
                        BatteryStatus.Image = Resource.SmartUI_Battery_Unknown;
                        toolTip.SetToolTip(BatteryStatus, EmbeddedResources.GetString("BatteryUnknown"));
                    }
                    else if (App.ViewModel.Battery.Charging)
                    {
                        // While charging, 50 to 100 shows Charging_2 and other values from 1
                        // upward show Charging_1. Both use the same charging tooltip.
                        if (App.ViewModel.Battery.Life >= 50 && App.ViewModel.Battery.Life <= 100)
                        {
                            BatteryStatus.Image = Resource.SmartUI_Battery_Charging_2;
                            toolTip.SetToolTip(BatteryStatus, EmbeddedResources.GetString("BatteryCharging"));
                        }
                        else if (App.ViewModel.Battery.Life >= 1)
                        {
                            BatteryStatus.Image = Resource.SmartUI_Battery_Charging_1;
                            toolTip.SetToolTip(BatteryStatus, EmbeddedResources.GetString("BatteryCharging"));
                        }
                    }
                    else
                    {
                        // Discharging levels: 91-100 full, from 61 three quarters, from 31 half,
                        // from 11 quarter, 6-10 low, 1-5 critical. For example, 42 shows the half
                        // image with the tooltip "42%".
                        if (App.ViewModel.Battery.Life >= 91 && App.ViewModel.Battery.Life <= 100)
                        {
                            BatteryStatus.Image = Resource.SmartUI_Battery_100;
                        }
                        else if (App.ViewModel.Battery.Life >= 61)
                        {
                            BatteryStatus.Image = Resource.SmartUI_Battery_75;
                        }
                        else if (App.ViewModel.Battery.Life >= 31)
                        {
                            BatteryStatus.Image = Resource.SmartUI_Battery_50;
                        }
                        else if (App.ViewModel.Battery.Life >= 11)
                        {
                            BatteryStatus.Image = Resource.SmartUI_Battery_25;
                        }
                        else if (App.ViewModel.Battery.Life >= 6)
                        {
                            BatteryStatus.Image = Resource.SmartUI_Battery_Low;
                        }
                        else if (App.ViewModel.Battery.Life >= 1)
                        {
                            BatteryStatus.Image = Resource.SmartUI_Battery_Critical;
                        }
                        toolTip.SetToolTip(BatteryStatus, string.Format("{0}%", App.ViewModel.Battery.Life));
                    }
                    iconVisibility[BatteryStatus] = true;
                    break;
            }
            if (oldVisibility != iconVisibility[BatteryStatus])
            {
                LayoutStatusIcons();
            }
        }

        /// <summary>
        /// Call a program by assigning the full path to the program and its commandline.Wait for the execution
        /// to be ended and restore ourselves to active.
        /// </summary>
        /// <param name="processName">Process path</param>
        /// <param name="arguments">Commandline arguments</param>
        private void StartAndWaitForProcessExit(string processName, string arguments)
        {
            // Returns right after starting the process. The "wait" is done by keeping the panel
            // disabled and file tracking off until the Exited handler turns them back on.
            var proc = new Process { StartInfo = new ProcessStartInfo(processName) };
            if (!string.IsNullOrEmpty(arguments))
            {
                proc.StartInfo.Arguments = arguments;
            }
            // Exited is raised only when EnableRaisingEvents is set, and it arrives off the UI
            // thread, so the handler goes through InvokeIfRequired before it touches the form.
            proc.EnableRaisingEvents = true;
            proc.Exited += (sender, e) =>
                               {
                                   this.InvokeIfRequired(c =>
                                                             {
                                                                 c.Enabled = true; // Enable the main window after timeout
                                                                 // Toggling TopMost brings the panel back to the
                                                                 // front after the child process closes.
                                                                 c.TopMost = true;
                                                                 c.TopMost = false;
                                                                 ServiceState.File.TrackState = true;
                                                             });
                               };
            ServiceState.File.TrackState = false;
            Enabled = false; // block the main window until the advanced settings in closed.
            // If Start throws Win32Exception, Exited never fires, so the catch must restore
            // Enabled and tracking itself.
            try
            {
                proc.Start();
            }
            catch (Win32Exception)
            {
                Enabled = true; // Re-enable our window if an exception is detected.Other way it is blocked forever!
                ServiceState.File.TrackState = true;
            }
        }

        private void SwitchAppcfg_Click(object sender, EventArgs e)
        {
            // Same placement rule as the device flyout: 10 px right of the button and 13 px above
            // its vertical centre, then clamped by CheckScreenEdges.
            var location = new Point(SwitchAppcfg.Right + 10, SwitchAppcfg.Top + SwitchAppcfg.Height / 2 - 13);
            appcfgSelectionFlyout.Location = CheckScreenEdges(PointToScreen(location), appcfgSelectionFlyout.Size, this);
            appcfgSelectionFlyout.Show(this);
        }

        private void AppcfgSelectionFlyout_Deactivate(object sender, EventArgs args)
        {
        }

        private void AppcfgSelectionFlyout_AppcfgSelected(object sender, NodeSelectedEventArgs e)
        {
            // The owner is read before Hide so the error panel below can be shown over the window
            // that owned the flyout.
            var owner = appcfgSelectionFlyout.Owner;
            appcfgSelectionFlyout.Hide();

            if (e.Node.Name == "AddApplication...") // primitive but effective way to discern users choice
            {
                // Only profiles whose names start with "ID_Default" are offered as templates for
                // the new application profile.
                var templates = App.ViewModel.Appcfgs.Where(x => x.StartsWith("ID_Default")).ToList();
                using (var ap = new AddApplication { ProfileTemplates = templates })
                {
                    if (ap.ShowModal(this) == DialogResult.OK)
                    {
                        try
                        {
                            // An AddApplication failure is shown in a warning panel with the
                            // exception message instead of propagating.
                            App.ViewModel.AddApplication(ap.Template, ap.ExecutableName, ap.ProfileName);
                        }
                        catch (Exception ex)
                        {
                            var w = new WarningPanel(WarningPanel.WarningPanelButtons.OK)
                                        { Title = EmbeddedResources.GetString("AddApplicationError"), Text = ex.Message };
                            w.ShowModal(owner);
                        }
                    }
                }
            }
            else
            {
                // Any other node selects that profile by its raw name, which
                // ViewModel_AppcfgListChanged stored in Name.
                App.ViewModel.ProfileID = e.Node.Name;
            }
        }
        #region Form infrastructure

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container owns the tool tip created in InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: creates every control inside BeginInit/EndInit and
        /// SuspendLayout/ResumeLayout pairs, gives fixed pixel positions in a 472 by 432 client
        /// area, and wires the event handlers. SpeedLabel follows OverallScale.Visible and
        /// DiscontinuedDeviceLabel follows DiscontinuedDeviceIcon.Visible through bindings. Several
        /// buttons share a position, and UpdateCurrentDevice's visibility rules decide which of
        /// them shows.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            OK = new FlatButton();
            SaveAsDefault = new FlatButton();
            AppNamePanel = new AppNamePanel();
            Buttons = new FlatButton();
            AddDevice = new FlatButton();
            AdvancedSettings = new FlatButton();
            PairedDevices = new FlatButton();
            SpeedLabel = new NoPaddingLabel();
            DeviceNameLabel = new NoPaddingLabel();
            SwitchDevice = new FlyoutButton();
            SwitchAppcfg = new FlyoutButton();
            MinimizeBtn = new FlatButton();
            CloseButton = new FlatButton();
            BatteryStatus = new PictureBox();
            LCDManager = new FlatButton();
            LCDSettings = new FlatButton();
            TouchCenter = new FlatButton();
            BatteryStatusText = new NoPaddingLabel();
            CurrentDevicePicture = new PictureBoxEx();
            OverallScale = new SpeedSliderControl();
            DiscontinuedDeviceIcon = new PictureBox();
            DiscontinuedDeviceLabel = new NoPaddingLabel();
            UpdateAvailableIcon = new PictureBox();
            UpdateAvailableLabel = new NoPaddingLabel();
            BluetoothIcon = new PictureBox();
            KeyboardIcon = new PictureBox();
            DongleIcon = new PictureBox();
            SmallDivider = new PictureBox();
            NoDeviceTitle = new NoPaddingLabel();
            NoDeviceIcon = new PictureBoxEx();
            NoDeviceLabel = new NoPaddingLabel();
            NoDevicePanel = new Panel();
            PanelManage = new Panel();
            horizontalDivider = new Panel();
            DescriptionLabel = new NoPaddingLabel();
            ManageDeviceLabel = new NoPaddingLabel();
            toolTip = new ToolTip(components);
            UsbIcon = new PictureBox();
            MoreSettingsLabel = new NoPaddingLabel();
            ((ISupportInitialize)(BatteryStatus)).BeginInit();
            ((ISupportInitialize)(CurrentDevicePicture)).BeginInit();
            ((ISupportInitialize)(DiscontinuedDeviceIcon)).BeginInit();
            ((ISupportInitialize)(UpdateAvailableIcon)).BeginInit();
            ((ISupportInitialize)(BluetoothIcon)).BeginInit();
            ((ISupportInitialize)(KeyboardIcon)).BeginInit();
            ((ISupportInitialize)(DongleIcon)).BeginInit();
            ((ISupportInitialize)(NoDeviceIcon)).BeginInit();
            ((ISupportInitialize)(SmallDivider)).BeginInit();
            NoDevicePanel.SuspendLayout();
            PanelManage.SuspendLayout();
            ((ISupportInitialize)(UsbIcon)).BeginInit();
            AppNamePanel.SuspendLayout();
            SuspendLayout();
            // 
            // OK
            // 
            OK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            OK.BackColor = Color.White;
            OK.BackgroundImageLayout = ImageLayout.None;
            OK.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            OK.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((0)));
            OK.ForeColor = Color.Black;
            OK.ImeMode = ImeMode.NoControl;
            OK.Location = new Point(381, 388);
            OK.Name = "OK";
            OK.Size = new Size(60, 28);
            OK.TabIndex = 2;
            OK.UseVisualStyleBackColor = false;
            OK.Click += OK_Click;
            // 
            // SaveAsDefault
            // 
            SaveAsDefault.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            SaveAsDefault.BackColor = Color.White;
            SaveAsDefault.BackgroundImageLayout = ImageLayout.None;
            SaveAsDefault.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            SaveAsDefault.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((0)));
            SaveAsDefault.ForeColor = Color.Black;
            SaveAsDefault.ImeMode = ImeMode.NoControl;
            SaveAsDefault.Location = new Point(251, 388);
            SaveAsDefault.Name = "SaveAsDefault";
            SaveAsDefault.Size = new Size(120, 28);
            SaveAsDefault.TabIndex = 30;
            SaveAsDefault.UseVisualStyleBackColor = false;
            SaveAsDefault.Visible = false;
            SaveAsDefault.Click += SaveAsDefault_Click;
            // 
            // AppNamePanel
            // 
            AppNamePanel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left);
            AppNamePanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AppNamePanel.BackColor = Color.White;
            AppNamePanel.Image = null;
            AppNamePanel.Location = new Point(31, 36);
            AppNamePanel.Margin = new Padding(0);
            AppNamePanel.MaximumSize = new Size(0, 25);
            AppNamePanel.Name = "appNamePanel";
            AppNamePanel.Size = new Size(238, 25);
            AppNamePanel.TabIndex = 6;
            AppNamePanel.WrapContents = false;
            AppNamePanel.MouseDown += BaseMouseDown;
            // 
            // AddDevice
            // 
            AddDevice.BackColor = Color.White;
            AddDevice.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            AddDevice.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((0)));
            AddDevice.ImeMode = ImeMode.NoControl;
            AddDevice.Location = new Point(246, 275);
            AddDevice.Name = "AddDevice";
            AddDevice.Size = new Size(195, 28);
            AddDevice.TabIndex = 5;
            AddDevice.UseVisualStyleBackColor = false;
            AddDevice.Click += AddDevice_Click;
            // 
            // Buttons
            // 
            Buttons.BackColor = Color.White;
            Buttons.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            Buttons.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((0)));
            Buttons.ImeMode = ImeMode.NoControl;
            Buttons.Location = new Point(246, 275);
            Buttons.Name = "Buttons";
            Buttons.Size = new Size(195, 28);
            Buttons.TabIndex = 5;
            Buttons.UseVisualStyleBackColor = false;
            Buttons.Click += ButtonConfig_Click;
            // 
            // AdvancedSettings
            // 
            AdvancedSettings.BackColor = Color.White;
            AdvancedSettings.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            AdvancedSettings.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((0)));
            AdvancedSettings.ImeMode = ImeMode.NoControl;
            AdvancedSettings.Location = new Point(31, 275);
            AdvancedSettings.Name = "AdvancedSettings";
            AdvancedSettings.Size = new Size(195, 28);
            AdvancedSettings.TabIndex = 3;
            AdvancedSettings.UseVisualStyleBackColor = false;
            AdvancedSettings.Click += AdvancedSettings_Click;
            // 
            // PairedDevices
            // 
            PairedDevices.BackColor = Color.White;
            PairedDevices.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            PairedDevices.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((0)));
            PairedDevices.ImeMode = ImeMode.NoControl;
            PairedDevices.Location = new Point(31, 313);
            PairedDevices.Name = "PairedDevices";
            PairedDevices.Size = new Size(195, 28);
            PairedDevices.TabIndex = 6;
            PairedDevices.UseVisualStyleBackColor = false;
            PairedDevices.Click += PairedDevices_Click;
            // 
            // SpeedLabel
            // 
            SpeedLabel.BackColor = Color.Transparent;
            SpeedLabel.DataBindings.Add(new Binding("Visible", OverallScale, "Visible"));
            SpeedLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            SpeedLabel.ForeColor = Color.Black;
            SpeedLabel.ImeMode = ImeMode.NoControl;
            SpeedLabel.Location = new Point(31, 195);
            SpeedLabel.Name = "SpeedLabel";
            SpeedLabel.Size = new Size(190, 20);
            SpeedLabel.TabIndex = 11;
            SpeedLabel.TextAlign = ContentAlignment.MiddleLeft;
            SpeedLabel.MouseDown += BaseMouseDown;
            // 
            // DeviceNameLabel
            // 
            DeviceNameLabel.BackColor = Color.Transparent;
            DeviceNameLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((0)));
            DeviceNameLabel.ForeColor = Color.Black;
            DeviceNameLabel.ImeMode = ImeMode.NoControl;
            DeviceNameLabel.Location = new Point(31, 94);
            DeviceNameLabel.Name = "DeviceNameLabel";
            DeviceNameLabel.Size = new Size(195, 28);
            DeviceNameLabel.TabIndex = 18;
            DeviceNameLabel.MouseDown += BaseMouseDown;
            // 
            // SwitchDevice
            // 
            SwitchDevice.BackColor = Color.White;
            SwitchDevice.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            SwitchDevice.FlatAppearance.MouseDownBackColor = Color.White;
            SwitchDevice.FlatAppearance.MouseOverBackColor = Color.White;
            SwitchDevice.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((0)));
            SwitchDevice.Location = new Point(31, 94);
            SwitchDevice.Name = "SwitchDevice";
            SwitchDevice.OwnerDrawText = null;
            SwitchDevice.ShowIcon = false;
            SwitchDevice.Size = new Size(195, 28);
            SwitchDevice.SplitImageSeparatorVisible = false;
            SwitchDevice.TabIndex = 19;
            SwitchDevice.TextAlign = ContentAlignment.MiddleLeft;
            SwitchDevice.UseVisualStyleBackColor = true;
            SwitchDevice.Click += CurrentDevicePicture_Click;
            // 
            // SwitchAppcfg
            // 
            SwitchAppcfg.BackColor = Color.White;
            SwitchAppcfg.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            SwitchAppcfg.FlatAppearance.MouseDownBackColor = Color.White;
            SwitchAppcfg.FlatAppearance.MouseOverBackColor = Color.White;
            SwitchAppcfg.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((0)));
            SwitchAppcfg.Location = new Point(31, 35);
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
            // MinimizeBtn
            // 
            MinimizeBtn.BackColor = Color.Transparent;
            MinimizeBtn.FlatAppearance.BorderSize = 0;
            MinimizeBtn.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Min_hover;
            MinimizeBtn.Image = Resource.SmartUI_BTN_Min;
            MinimizeBtn.Location = new Point(413, 5);
            MinimizeBtn.Name = "MinimizeBtn";
            MinimizeBtn.Size = new Size(29, 22);
            MinimizeBtn.TabIndex = 21;
            MinimizeBtn.UseVisualStyleBackColor = false;
            MinimizeBtn.Click += MinimizeBtn_Click;
            // 
            // CloseButton
            // 
            CloseButton.BackColor = Color.Transparent;
            CloseButton.FlatAppearance.BorderSize = 0;
            CloseButton.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Close_hover;
            CloseButton.Image = Resource.SmartUI_BTN_Close;
            CloseButton.Location = new Point(442, 5);
            CloseButton.Name = "CloseButton";
            CloseButton.Size = new Size(29, 22);
            CloseButton.TabIndex = 22;
            CloseButton.UseVisualStyleBackColor = false;
            CloseButton.Click += OK_Click;
            // 
            // BatteryStatus
            // 
            BatteryStatus.Image = Resource.SmartUI_Battery_Unknown;
            BatteryStatus.Location = new Point(358, 173);
            BatteryStatus.Name = "BatteryStatus";
            BatteryStatus.Size = new Size(26, 15);
            BatteryStatus.TabIndex = 23;
            BatteryStatus.TabStop = false;
            BatteryStatus.Visible = false;
            BatteryStatus.MouseDown += BaseMouseDown;
            // 
            // LCDManager
            // 
            LCDManager.BackColor = Color.White;
            LCDManager.Enabled = false;
            LCDManager.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            LCDManager.FlatAppearance.MouseDownBackColor = Color.FromArgb(235, 235, 235);
            LCDManager.FlatAppearance.MouseOverBackColor = Color.FromArgb(235, 235, 235);
            LCDManager.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((0)));
            LCDManager.ImeMode = ImeMode.NoControl;
            LCDManager.Location = new Point(31, 313);
            LCDManager.Name = "LCDManager";
            LCDManager.Size = new Size(195, 28);
            LCDManager.TabIndex = 24;
            LCDManager.TabStop = false;
            LCDManager.UseVisualStyleBackColor = false;
            LCDManager.Click += LCDManager_Click;
            // 
            // LCDSettings
            // 
            LCDSettings.BackColor = Color.White;
            LCDSettings.Enabled = false;
            LCDSettings.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            LCDSettings.FlatAppearance.MouseDownBackColor = Color.FromArgb(235, 235, 235);
            LCDSettings.FlatAppearance.MouseOverBackColor = Color.FromArgb(235, 235, 235);
            LCDSettings.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((0)));
            LCDSettings.ImeMode = ImeMode.NoControl;
            LCDSettings.Location = new Point(31, 313);
            LCDSettings.Name = "LCDSettings";
            LCDSettings.Size = new Size(195, 28);
            LCDSettings.TabIndex = 24;
            LCDSettings.TabStop = false;
            LCDSettings.UseVisualStyleBackColor = false;
            LCDSettings.Click += LCDSettings_Click;
            // 
            // TouchCenter
            // 
            TouchCenter.BackColor = Color.White;
            TouchCenter.Enabled = false;
            TouchCenter.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            TouchCenter.FlatAppearance.MouseDownBackColor = Color.FromArgb(235, 235, 235);
            TouchCenter.FlatAppearance.MouseOverBackColor = Color.FromArgb(235, 235, 235);
            TouchCenter.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((0)));
            TouchCenter.Image = null;
            TouchCenter.ImageMargin = new Padding(0);
            TouchCenter.ImeMode = ImeMode.NoControl;
            TouchCenter.Location = new Point(31, 313);
            TouchCenter.Name = "TouchCenter";
            TouchCenter.Size = new Size(195, 28);
            TouchCenter.TabIndex = 42;
            TouchCenter.UseVisualStyleBackColor = false;
            TouchCenter.Click += TouchCenter_Click;
            // 
            // BatteryStatusText
            // 
            BatteryStatusText.Enabled = false;
            BatteryStatusText.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel, ((0)));
            BatteryStatusText.ForeColor = Color.Gray;
            BatteryStatusText.Location = new Point(392, 173);
            BatteryStatusText.Name = "BatteryStatusText";
            BatteryStatusText.Size = new Size(70, 15);
            BatteryStatusText.TabIndex = 25;
            BatteryStatusText.Visible = false;
            BatteryStatusText.MouseDown += BaseMouseDown;
            // 
            // CurrentDevicePicture
            // 
            CurrentDevicePicture.BackColor = Color.Transparent;
            CurrentDevicePicture.BackgroundImageLayout = ImageLayout.Zoom;
            CurrentDevicePicture.ImeMode = ImeMode.NoControl;
            CurrentDevicePicture.Location = new Point(256, 41);
            CurrentDevicePicture.Name = "CurrentDevicePicture";
            CurrentDevicePicture.Size = new Size(200, 120);
            CurrentDevicePicture.TabIndex = 27;
            CurrentDevicePicture.TabStop = false;
            CurrentDevicePicture.MouseDown += BaseMouseDown;
            // 
            // OverallScale
            // 
            OverallScale.BackColor = Color.Transparent;
            OverallScale.Enabled = false;
            OverallScale.ImeMode = ImeMode.NoControl;
            OverallScale.LargeView = true;
            OverallScale.Location = new Point(31, 210);
            OverallScale.Maximum = 10;
            OverallScale.Minimum = -10;
            OverallScale.Name = "OverallScale";
            OverallScale.ShowTooltip = false;
            OverallScale.Size = new Size(411, 56);
            OverallScale.TabIndex = 1;
            OverallScale.Value = 0;
            OverallScale.SliderValueChanged += SpeedSlider_ValueChanged;
            // 
            // DiscontinuedDeviceIcon
            // 
            DiscontinuedDeviceIcon.BackgroundImageLayout = ImageLayout.None;
            DiscontinuedDeviceIcon.Cursor = Cursors.Hand;
            DiscontinuedDeviceIcon.Image = Resource.SmartUI_Icon_warning_grey;
            DiscontinuedDeviceIcon.Location = new Point(299, 165);
            DiscontinuedDeviceIcon.Name = "DiscontinuedDeviceIcon";
            DiscontinuedDeviceIcon.Size = new Size(14, 14);
            DiscontinuedDeviceIcon.TabIndex = 28;
            DiscontinuedDeviceIcon.TabStop = false;
            DiscontinuedDeviceIcon.Click += DiscontinuedDevice_Click;
            DiscontinuedDeviceIcon.MouseEnter += DiscontinuedDevice_MouseEnter;
            DiscontinuedDeviceIcon.MouseLeave += DiscontinuedDevice_MouseLeave;
            // 
            // DiscontinuedDeviceLabel
            // 
            DiscontinuedDeviceLabel.BackColor = Color.Transparent;
            DiscontinuedDeviceLabel.Cursor = Cursors.Hand;
            DiscontinuedDeviceLabel.DataBindings.Add(new Binding("Visible", DiscontinuedDeviceIcon, "Visible", true));
            DiscontinuedDeviceLabel.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            DiscontinuedDeviceLabel.ForeColor = Color.FromArgb(128, 128, 128);
            DiscontinuedDeviceLabel.Location = new Point(314, 165);
            DiscontinuedDeviceLabel.Name = "DiscontinuedDeviceLabel";
            DiscontinuedDeviceLabel.Size = new Size(100, 16);
            DiscontinuedDeviceLabel.TabIndex = 29;
            DiscontinuedDeviceLabel.TabStop = true;
            DiscontinuedDeviceLabel.TextAlign = ContentAlignment.MiddleRight;
            DiscontinuedDeviceLabel.Click += DiscontinuedDevice_Click;
            DiscontinuedDeviceLabel.MouseEnter += DiscontinuedDevice_MouseEnter;
            DiscontinuedDeviceLabel.MouseLeave += DiscontinuedDevice_MouseLeave;
            // 
            // UpdateAvailableIcon
            // 
            UpdateAvailableIcon.BackgroundImageLayout = ImageLayout.None;
            UpdateAvailableIcon.Cursor = Cursors.Hand;
            UpdateAvailableIcon.Image = Resource.SmartUI_Icon_warning_grey;
            UpdateAvailableIcon.Location = new Point(31, 132);
            UpdateAvailableIcon.Name = "UpdateAvailableIcon";
            UpdateAvailableIcon.Size = new Size(14, 14);
            UpdateAvailableIcon.TabIndex = 30;
            UpdateAvailableIcon.TabStop = false;
            UpdateAvailableIcon.Click += UpdateAvailable_Click;
            UpdateAvailableIcon.MouseEnter += UpdateAvailable_MouseEnter;
            UpdateAvailableIcon.MouseLeave += UpdateAvailable_MouseLeave;
            // 
            // UpdateAvailableLabel
            // 
            UpdateAvailableLabel.BackColor = Color.Transparent;
            UpdateAvailableLabel.Cursor = Cursors.Hand;
            UpdateAvailableLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            UpdateAvailableLabel.ForeColor = Color.FromArgb(128, 128, 128);
            UpdateAvailableLabel.Location = new Point(50, 132);
            UpdateAvailableLabel.Name = "UpdateAvailableLabel";
            UpdateAvailableLabel.Size = new Size(176, 28);
            UpdateAvailableLabel.TabIndex = 31;
            UpdateAvailableLabel.TabStop = true;
            UpdateAvailableLabel.TextAlign = ContentAlignment.TopLeft;
            UpdateAvailableLabel.Click += UpdateAvailable_Click;
            UpdateAvailableLabel.MouseEnter += UpdateAvailable_MouseEnter;
            UpdateAvailableLabel.MouseLeave += UpdateAvailable_MouseLeave;
            // 
            // UsbIcon
            // 
            UsbIcon.BackgroundImageLayout = ImageLayout.Center;
            UsbIcon.Image = Resource.SmartUI_usb_inactive;
            UsbIcon.Location = new Point(250, 172);
            UsbIcon.Name = "UsbIcon";
            UsbIcon.Size = new Size(18, 15);
            UsbIcon.TabIndex = 30;
            UsbIcon.TabStop = false;
            UsbIcon.Visible = false;
            UsbIcon.MouseDown += BaseMouseDown;
            // 
            // KeyboardIcon
            // 
            KeyboardIcon.BackgroundImageLayout = ImageLayout.Center;
            KeyboardIcon.Image = Resource.SmartUI_keyboard_inactive;
            KeyboardIcon.Location = new Point(277, 172);
            KeyboardIcon.Name = "KeyboardIcon";
            KeyboardIcon.Size = new Size(22, 15);
            KeyboardIcon.TabIndex = 31;
            KeyboardIcon.TabStop = false;
            KeyboardIcon.Visible = false;
            KeyboardIcon.MouseDown += BaseMouseDown;
            // 
            // DongleIcon
            // 
            DongleIcon.BackgroundImageLayout = ImageLayout.Center;
            DongleIcon.Image = Resource.SmartUI_dongle_inactive;
            DongleIcon.Location = new Point(308, 172);
            DongleIcon.Name = "DongleIcon";
            DongleIcon.Size = new Size(11, 15);
            DongleIcon.TabIndex = 32;
            DongleIcon.TabStop = false;
            DongleIcon.Visible = false;
            DongleIcon.MouseDown += BaseMouseDown;
            // 
            // BluetoothIcon
            // 
            BluetoothIcon.BackgroundImageLayout = ImageLayout.Center;
            BluetoothIcon.Image = Resource.SmartUI_bluetooth_inactive;
            BluetoothIcon.Location = new Point(328, 172);
            BluetoothIcon.Name = "BluetoothIcon";
            BluetoothIcon.Size = new Size(11, 15);
            BluetoothIcon.TabIndex = 33;
            BluetoothIcon.TabStop = false;
            BluetoothIcon.Visible = false;
            BluetoothIcon.MouseDown += BaseMouseDown;
            // 
            // SmallDivider
            // 
            SmallDivider.BackgroundImageLayout = ImageLayout.Center;
            SmallDivider.Image = Resource.SmartUI_divider_icons;
            SmallDivider.Location = new Point(348, 171);
            SmallDivider.Name = "SmallDivider";
            SmallDivider.Size = new Size(1, 15);
            SmallDivider.TabIndex = 34;
            SmallDivider.TabStop = false;
            SmallDivider.Visible = false;
            SmallDivider.MouseDown += BaseMouseDown;
            // 
            // NoDeviceIcon
            // 
            NoDeviceIcon.BackgroundImageLayout = ImageLayout.Center;
            NoDeviceIcon.Image = Resource.SmartUI_warning_icon;
            NoDeviceIcon.Location = new Point(212, 130);
            NoDeviceIcon.Name = "NoDeviceIcon";
            NoDeviceIcon.Size = new Size(48, 40);
            NoDeviceIcon.MouseDown += BaseMouseDown;
            // 
            // NoDeviceLabel
            // 
            NoDeviceLabel.BackColor = Color.Transparent;
            NoDeviceLabel.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            NoDeviceLabel.ForeColor = Color.FromArgb(128, 128, 128);
            NoDeviceLabel.Location = new Point(31, 217);
            NoDeviceLabel.Name = "NoDeviceLabel";
            NoDeviceLabel.Size = new Size(410, 60);
            NoDeviceLabel.TextAlign = ContentAlignment.MiddleCenter;
            NoDeviceLabel.MouseDown += BaseMouseDown;
            // 
            // NoDeviceTitle
            // 
            NoDeviceTitle.AutoSize = true;
            NoDeviceTitle.BackColor = Color.Transparent;
            NoDeviceTitle.Font = new Font("Tahoma", 18F, FontStyle.Regular, GraphicsUnit.Pixel, ((0)));
            NoDeviceTitle.Location = new Point(30, 38);
            NoDeviceTitle.Name = "NoDeviceTitle";
            NoDeviceTitle.MaximumSize = new Size(0, 24);
            NoDeviceTitle.MinimumSize = new Size(0, 24);
            NoDeviceTitle.TextAlign = ContentAlignment.MiddleLeft;
            NoDeviceTitle.MouseDown += BaseMouseDown;
            // 
            // NoDevicePanel
            // 
            NoDevicePanel.BackColor = Color.Transparent;
            NoDevicePanel.Controls.Add(NoDeviceTitle);
            NoDevicePanel.Controls.Add(NoDeviceIcon);
            NoDevicePanel.Controls.Add(NoDeviceLabel);
            NoDevicePanel.Location = new Point(0, 0);
            NoDevicePanel.Name = "NoDevicePanel";
            NoDevicePanel.Size = new Size(470, 430);
            NoDevicePanel.Visible = false;
            NoDevicePanel.MouseDown += BaseMouseDown;
            // 
            // PanelManage
            // 
            PanelManage.Controls.Add(horizontalDivider);
            PanelManage.Controls.Add(DescriptionLabel);
            PanelManage.Controls.Add(ManageDeviceLabel);
            PanelManage.Location = new Point(31, 195);
            PanelManage.Name = "PanelManage";
            PanelManage.Size = new Size(410, 50);
            PanelManage.TabIndex = 37;
            PanelManage.Visible = false;
            PanelManage.MouseDown += BaseMouseDown;
            // 
            // horizontalDivider
            // 
            horizontalDivider.BackColor = Color.FromArgb(217, 217, 217);
            horizontalDivider.Enabled = false;
            horizontalDivider.Location = new Point(0, 25);
            horizontalDivider.Name = "horizontalDivider";
            horizontalDivider.Size = new Size(410, 1);
            horizontalDivider.TabIndex = 39;
            horizontalDivider.MouseDown += BaseMouseDown;
            // 
            // DescriptionLabel
            // 
            DescriptionLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((204)));
            DescriptionLabel.ForeColor = Color.Gray;
            DescriptionLabel.ImageAlign = ContentAlignment.MiddleLeft;
            DescriptionLabel.Location = new Point(0, 30);
            DescriptionLabel.Name = "DescriptionLabel";
            DescriptionLabel.Size = new Size(395, 20);
            DescriptionLabel.TabIndex = 38;
            DescriptionLabel.MouseDown += BaseMouseDown;
            // 
            // ManageDeviceLabel
            // 
            ManageDeviceLabel.Font = new Font("Tahoma", 14.25F, FontStyle.Regular, GraphicsUnit.Pixel, ((204)));
            ManageDeviceLabel.ForeColor = Color.FromArgb(77, 77, 77);
            ManageDeviceLabel.Location = new Point(0, 0);
            ManageDeviceLabel.Name = "ManageDeviceLabel";
            ManageDeviceLabel.Size = new Size(395, 20);
            ManageDeviceLabel.TabIndex = 37;
            ManageDeviceLabel.TextAlign = ContentAlignment.MiddleLeft;
            ManageDeviceLabel.MouseDown += BaseMouseDown;
            // 
            // toolTip
            // 
            toolTip.ShowAlways = true;
            // 
            // MoreSettingsLabel
            // 
            MoreSettingsLabel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            MoreSettingsLabel.BackColor = Color.Transparent;
            MoreSettingsLabel.Cursor = Cursors.Hand;
            MoreSettingsLabel.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            MoreSettingsLabel.ForeColor = Color.FromArgb(128, 128, 128);
            MoreSettingsLabel.Location = new Point(346, 314);
            MoreSettingsLabel.Name = "MoreSettingsLabel";
            MoreSettingsLabel.Size = new Size(94, 28);
            MoreSettingsLabel.TabIndex = 40;
            MoreSettingsLabel.TabStop = true;
            MoreSettingsLabel.TextAlign = ContentAlignment.MiddleRight;
            MoreSettingsLabel.Click += MoreSettingsLabel_Click;
            MoreSettingsLabel.MouseEnter += TextLink_MouseEnter;
            MoreSettingsLabel.MouseLeave += TextLink_MouseLeave;
            // 
            // MainPanel
            // 
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(250, 250, 250);
            BackgroundImage = Resource.MainPanelBack;
            BackgroundImageLayout = ImageLayout.Center;
            ClientSize = new Size(472, 432);
            ControlBox = false;
            Controls.Add(CloseButton);
            Controls.Add(MinimizeBtn);
            Controls.Add(OK);
            Controls.Add(MoreSettingsLabel);
            Controls.Add(CurrentDevicePicture);
            Controls.Add(UsbIcon);
            Controls.Add(AppNamePanel);
            Controls.Add(PanelManage);
            Controls.Add(SmallDivider);
            Controls.Add(DongleIcon);
            Controls.Add(KeyboardIcon);
            Controls.Add(BluetoothIcon);
            Controls.Add(DiscontinuedDeviceIcon);
            Controls.Add(DiscontinuedDeviceLabel);
            Controls.Add(UpdateAvailableIcon);
            Controls.Add(UpdateAvailableLabel);
            Controls.Add(SaveAsDefault);
            Controls.Add(BatteryStatusText);
            Controls.Add(LCDManager);
            Controls.Add(LCDSettings);
            Controls.Add(TouchCenter);
            Controls.Add(BatteryStatus);
            Controls.Add(SwitchDevice);
            Controls.Add(SwitchAppcfg);
            Controls.Add(DeviceNameLabel);
            Controls.Add(SpeedLabel);
            Controls.Add(AddDevice);
            Controls.Add(Buttons);
            Controls.Add(AdvancedSettings);
            Controls.Add(PairedDevices);
            Controls.Add(OverallScale);
            Controls.Add(NoDevicePanel);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Icon = Resource.Install_3dxicon;
            Name = "MainPanel";
            StartPosition = FormStartPosition.CenterScreen;
            ((ISupportInitialize)(BatteryStatus)).EndInit();
            ((ISupportInitialize)(CurrentDevicePicture)).EndInit();
            ((ISupportInitialize)(DiscontinuedDeviceIcon)).EndInit();
            ((ISupportInitialize)(UpdateAvailableIcon)).EndInit();
            ((ISupportInitialize)(BluetoothIcon)).EndInit();
            ((ISupportInitialize)(DongleIcon)).EndInit();
            ((ISupportInitialize)(KeyboardIcon)).EndInit();
            ((ISupportInitialize)(SmallDivider)).EndInit();
            ((ISupportInitialize)(NoDeviceIcon)).EndInit();
            NoDevicePanel.ResumeLayout(false);
            PanelManage.ResumeLayout(false);
            ((ISupportInitialize)(UsbIcon)).EndInit();
            AppNamePanel.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
    }
}
