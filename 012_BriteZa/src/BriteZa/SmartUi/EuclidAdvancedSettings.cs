/*
 * Edits two kinds of pointer-device settings: system-wide Windows values (acceleration, pointer
 * speed, wheel scroll lines), which go through SystemParametersInfo, and per-device entries (wheel
 * inertia, lift detection, polling rate), which go into the shared user XML document and are saved
 * to a file in the roaming application-data folder. The public constructor binds to a ViewModel
 * and fills in device text and picture. LoadConfig then reads the Windows values and
 * LoadUserConfig reads the XML, detaching each control's change handler while setting it so that
 * loading writes nothing back. After that, control events write straight to Windows or to the XML
 * and save it. A FileSystemWatcher reloads the XML-backed controls whenever that file is written,
 * and the scroll line count is chosen from a flyout list or typed in as digits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using BriteZa.Hid;
using BriteZa.ssBase;
using BriteZa.ssConfigXml;
using BriteZa.ssDeviceHelper;
using BriteZa.ssUserAttention;
using BriteZa.ssUtilities;
using BriteZa.ssWidgetSupport;
using BriteZa.britezaNmCore;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// Window built on SingleBorderPanel. The private constructor builds and wires the controls
    /// that need no device, and the public one adds everything that depends on the ViewModel.
    /// </summary>
    public class EuclidAdvancedSettings : SingleBorderPanel
    {
        /// <summary>
        /// Upper bound for a typed scroll line count. The key handler clamps any larger value to
        /// this and ignores a result of zero.
        /// </summary>
        private const int MaxWheelOptionsValue = 100;

        /// <summary>
        /// Product identifier captured at construction. A DeviceChanged event carrying a different
        /// product closes the window.
        /// </summary>
        private readonly string product;
        /// <summary>
        /// Full path of the user XML document. Every handler that edits XMLDocs.UserGlobal saves to
        /// this path, and the watcher is pointed at its folder and file name.
        /// </summary>
        private readonly string globalUserDocPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "dravaNo\\obviRoWare\\Cfg\\Global.xml");
        /// <summary>
        /// Reports only LastWrite changes to that one file, so saves made by this window's own
        /// handlers can also raise it and trigger a reload.
        /// </summary>
        private readonly FileSystemWatcher globalUserFileWatcher;
        private readonly ViewModel viewModel;
        /// <summary>
        /// Popup list of line counts, shown next to WheelOptions when its right-hand part is
        /// clicked.
        /// </summary>
        private readonly FlyoutForm flyoutForm = new FlyoutForm();
        /// <summary>
        /// Choices offered in the flyout, in display order. Each becomes a node whose Name and Text
        /// are the number as a string, and FlyoutForm_NodeSelected parses the Name back with
        /// Convert.ToInt32.
        /// </summary>
        private readonly int[] scrollingLines = { 1, 3, 6, 10, 20, 30,
                                                  40, 50, 60, 70, 80, 90, 100 };
        /// <summary>
        /// True while the wheel-options box accepts typed digits. Only ChangeKeyboardInputMode sets
        /// or clears it.
        /// </summary>
        private bool keyboardInput;
        /// <summary>
        /// Box text saved when typing starts, restored if typing ends with an empty box or zero.
        /// </summary>
        private string currentWheelOptionsText;

        private IContainer components;
        private FlatButton CloseButton;
        private FlatButton MinimizeBtn;
        private FlatButton OK;
        private FlatButton Defaults;
        private FlatCheckBox MouseAcceleration;
        private FlatCheckBox EnableInertia;
        private FlatCheckBox LiftDetection;
        private Label MouseAccelerationLabel;
        private Label EnableInertiaLabel;
        private Label LiftDetectionLabel;
        private Label MouseMotionLabel;
        private Label WheelInertiaLabel;
        private Label ScrollingSizeLabel;
        private Label PollingRateLabel;
        private AlertPanel AlertPanel;
        private Label SpeedNotRecommendedLabel;
        private Button FixIt;
        private Panel ScrollingSizePanel;
        private FlyoutButton WheelOptions;
        private FlatRadioButton Lines;
        private FlatRadioButton Screen;
        private Label LinesLabel;
        private Label ScreenLabel;
        private Panel PollingRatePanel;
        private FlatRadioButton _125Hz;
        private FlatRadioButton _250Hz;
        private FlatRadioButton _500Hz;
        private FlatRadioButton _1000Hz;
        private Label _125HzLabel;
        private Label _250HzLabel;
        private Label _500HzLabel;
        private Label _1000HzLabel;
        private PictureBox CurrentDevicePicture;
        private Label WindowName;
        internal NoPaddingLabel DeviceNameLabel;

        /// <summary>
        /// Order matters here. this() must create the controls first, and LoadConfig runs last
        /// because GetNode reads viewModel.Device.
        /// </summary>
        public EuclidAdvancedSettings(ViewModel vm) : this()
        {
            viewModel = vm;
            viewModel.DeviceChanged += ViewModel_DeviceChanged;
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
            product = viewModel.Product;
            // Bluetooth products use a different resource key for the polling-rate heading.
            PollingRateLabel.Text =
                EmbeddedResources.GetString(DeviceHelper.IsBluetoothDevice(product) ?
                                            "PollingRateCMW" : "PollingRate");
            DeviceNameLabel.Text = DeviceHelper.GetProductName(product);
            CurrentDevicePicture.BackgroundImage =
                DeviceHelper.GetProductPicture(product);
            // Both the check box and its label are hidden for products without lift detection.
            // LoadConfig still loads the value into the hidden box.
            LiftDetection.Visible = LiftDetectionLabel.Visible =
                DeviceHelper.HasLiftDetection(product);
            LoadConfig();
        }

        /// <summary>
        /// Builds and localizes the controls, lays out the bottom buttons, starts watching the user
        /// file and fills the flyout. It reads no device state, so it needs no ViewModel.
        /// </summary>
        private EuclidAdvancedSettings()
        {
            InitializeComponent();
            WindowName.Text = EmbeddedResources.GetString("AdvancedSettings");
            MouseMotionLabel.Text = EmbeddedResources.GetString("MouseMotion");
            MouseAccelerationLabel.Text =
                EmbeddedResources.GetString("EnableAcceleration");
            LiftDetectionLabel.Text = EmbeddedResources.GetString("LiftDetection");
            var hz = EmbeddedResources.GetString("Hz");
            _125HzLabel.Text = string.Format(hz, 125);
            _250HzLabel.Text = string.Format(hz, 250);
            _500HzLabel.Text = string.Format(hz, 500);
            _1000HzLabel.Text = string.Format(hz, 1000);
            ScrollingSizeLabel.Text = EmbeddedResources.GetString("ScrollingSize");
            LinesLabel.Text = EmbeddedResources.GetString("Lines");
            ScreenLabel.Text = EmbeddedResources.GetString("Screen");
            WheelInertiaLabel.Text = EmbeddedResources.GetString("WheelInertia");
            EnableInertiaLabel.Text = EmbeddedResources.GetString("Enable");
            SpeedNotRecommendedLabel.Text =
                EmbeddedResources.GetString("SpeedNotRecommended");
            FixIt.Text = EmbeddedResources.GetString("FixIt");
            Defaults.Text = EmbeddedResources.GetString("RestoreDefaults");
            OK.Text = EmbeddedResources.GetString("CloseStr");
            // Each button is sized to its localized text plus 60 px. OK is then placed 31 px from
            // the right edge and Defaults 10 px to its left. For example, with a width of 700 and
            // OK text 40 px wide, OK is 100 wide at x = 569; Defaults text 95 px wide then gives a
            // 155-wide button at x = 404.
            OK.Width = OK.MeasureText().Width + 60;
            OK.Location = new Point(this.Width - OK.Width - 31, OK.Location.Y);
            Defaults.Width = Defaults.MeasureText().Width + 60;
            Defaults.Location = new Point(OK.Location.X - Defaults.Width - 10,
                                          OK.Location.Y);

            // Watches the folder and file name split from globalUserDocPath. OnGlobalUserChanged
            // hands each event to the UI thread.
            globalUserFileWatcher = new FileSystemWatcher();
            globalUserFileWatcher.NotifyFilter = NotifyFilters.LastWrite;
            globalUserFileWatcher.Path = Path.GetDirectoryName(globalUserDocPath);
            globalUserFileWatcher.Filter = Path.GetFileName(globalUserDocPath);
            globalUserFileWatcher.Changed += OnGlobalUserChanged;
            globalUserFileWatcher.EnableRaisingEvents = true;

            // Fixed popup size. WheelOptions_Click passes it to CheckScreenEdges when placing the
            // popup.
            flyoutForm.Size = new Size(78, 250);
            // Picking a node applies it at once. Losing activation only clears the button's flyout
            // flag.
            flyoutForm.TreeView.NodeSelected += FlyoutForm_NodeSelected;
            flyoutForm.Deactivate += FlyoutForm_Deactivate;
            WheelOptions.SplitImageSeparatorVisible = true;
            // One node per entry of scrollingLines, in array order.
            foreach (int lines in scrollingLines)
            {
                var text = lines.ToString();
                flyoutForm.TreeView.Nodes.Add(new TextNode
                {
                    Name = text,
                    Text = text
                });
            }
            // Called once, after all nodes have been added.
            flyoutForm.TreeView.ArrangeNodes();
        }

        /// <summary>
        /// Restores system defaults without needing a window. It zeros the three SPI_SETMOUSE
        /// values (both thresholds and the acceleration flag) and sets the wheel to 3 lines,
        /// persisting and broadcasting both. Failures are only logged here, whereas the event
        /// handlers below throw.
        /// </summary>
        internal static void ResetSystemStoredSettings()
        {
            var mouseValues = new int[3];
            // The array is pinned so its address stays fixed during the native call.
            var pMouseValues = GCHandle.Alloc(mouseValues, GCHandleType.Pinned).AddrOfPinnedObject();
            bool success = NativeMethods.SystemParametersInfo(NativeMethods.SPI_SETMOUSE,
                                                              0, pMouseValues,
                                                              NativeMethods.SPIF_UPDATEINIFILE | NativeMethods.SPIF_SENDCHANGE);
            if (!success)
                Log.Message("Failed to reset mouse acceleration", true);
            // For SPI_SETWHEELSCROLLLINES the line count goes in the uiParam argument and the
            // pointer argument is not used.
            success = NativeMethods.SystemParametersInfo(NativeMethods.SPI_SETWHEELSCROLLLINES,
                                                         3, (IntPtr)0,
                                                         NativeMethods.SPIF_UPDATEINIFILE | NativeMethods.SPIF_SENDCHANGE);
            if (!success)
                Log.Message("Failed to reset scroll line number", true);
        }

        protected void FlyoutForm_Deactivate(object sender, EventArgs e) =>
            WheelOptions.FlyoutActive = false;

        private void MinimizeBtn_Click(object sender, EventArgs e) => Minimize();

        #region Event handlers

        /// <summary>
        /// Leaving the window ends typing mode, which applies the typed value or restores the saved
        /// one.
        /// </summary>
        private void EuclidAdvancedSettings_Deactivate(object sender, EventArgs e)
        {
            if (keyboardInput)
                ChangeKeyboardInputMode(false);
        }

        /// <summary>
        /// A click on the background or on a static label also ends typing, then the event is
        /// passed on to BaseMouseDown.
        /// </summary>
        private void EuclidAdvancedSettings_MouseDown(object sender, MouseEventArgs e)
        {
            if (keyboardInput)
                ChangeKeyboardInputMode(false);
            BaseMouseDown(sender, e);
        }

        /// <summary>
        /// Attached only while typing mode is on. A digit key, from the top row or the numpad, is
        /// translated through the HID usage table to its name, reduced to digits and appended while
        /// the text is shorter than 3 characters. Backspace removes the last character and Enter
        /// applies the value.
        /// </summary>
        private void EuclidAdvancedSettings_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9
                || e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9)
            {
                // Examples: text "4" plus key 5 gives 45, which is appended. Text "10" plus key 5
                // gives 105, above 100, so the text becomes "100". An empty box plus key 0 gives
                // 0, which is neither appended nor clamped.
                if (WheelOptions.OwnerDrawText.Length < 3)
                {
                    int newNumber = int.Parse(
                        (WheelOptions.OwnerDrawText +
                        HIDUsageTable.HIDUsageIDToName(
                        HIDUsageTable.VKToHIDUsageID((uint)e.KeyCode))).ToDigitsOnly());
                    if (newNumber > 0 && newNumber <= MaxWheelOptionsValue)
                    {
                        WheelOptions.OwnerDrawText +=
                            HIDUsageTable.HIDUsageIDToName(
                            HIDUsageTable.VKToHIDUsageID((uint)e.KeyCode)).ToDigitsOnly();
                    }
                    else if (newNumber > MaxWheelOptionsValue)
                    {
                        WheelOptions.OwnerDrawText = MaxWheelOptionsValue.ToString();
                    }
                }
            }
            else if (e.KeyCode == Keys.Back)
            {
                if (WheelOptions.OwnerDrawText.Length > 0)
                {
                    WheelOptions.OwnerDrawText =
                        WheelOptions.OwnerDrawText.Remove(WheelOptions.OwnerDrawText.Length - 1);
                }
            }
            else if (e.KeyCode == Keys.Return)
            {
                ChangeKeyboardInputMode(false);
            }
        }

        /// <summary>
        /// Writes SPI_SETMOUSE as thresholds 6 and 10 with acceleration 1 when checked, or all
        /// zeros when unchecked. LoadConfig recognizes exactly these two triples. If Windows
        /// rejects the call, an exception is thrown.
        /// </summary>
        private void MouseAcceleration_CheckedChanged(object sender, EventArgs e)
        {
            var mouseValues = new int[3];
            if (MouseAcceleration.Checked)
            {
                // Imprecise
                mouseValues[0] = 6;
                mouseValues[1] = 10;
                mouseValues[2] = 1;
            }
            else
            {
                // Precise (no acceleration)
                mouseValues[0] = 0;
                mouseValues[1] = 0;
                mouseValues[2] = 0;
            }
            var pMouseValues = GCHandle.Alloc(mouseValues, GCHandleType.Pinned).AddrOfPinnedObject();
            bool success = NativeMethods.SystemParametersInfo(NativeMethods.SPI_SETMOUSE,
                                                              0, pMouseValues,
                                                              NativeMethods.SPIF_UPDATEINIFILE | NativeMethods.SPIF_SENDCHANGE);
            if (!success)
                throw new Exception("Failed to set mouse acceleration");
        }

        /// <summary>
        /// Rechecks the alert after a direct click on the box, because CheckedChanged does not
        /// update it.
        /// </summary>
        private void MouseAcceleration_Click(object sender, EventArgs e) =>
            SetAlertPanelVisibility();

        /// <summary>
        /// Keeps MouseWheelInertia only under the current device's parent ID. Entries under every
        /// other Device are removed first, then the parent's settings node from
        /// SelectDeviceSettingsNode gets a MouseWheelInertia child (found or created) holding
        /// "true" or "false", and the whole document is saved.
        /// </summary>
        private void EnableInertia_CheckedChanged(object sender, EventArgs e)
        {
            string parentDeviceID = DeviceHelper.GetParentDeviceID(viewModel.Device);
            // Selects the setting under devices whose ID differs. With parent ID A and devices A
            // and B in the document, only B's entry matches and is removed.
            string expression = $"//Devices/Device[ID!='{parentDeviceID}']/Settings/MouseWheelInertia";
            var otherNodes =
                XMLDocs.UserGlobal.DocumentElement.SelectNodes(expression);
            if (otherNodes != null)
            {
                // The parent is the Settings element. The null-conditional call skips a node that
                // is already detached.
                foreach (XmlNode node in otherNodes)
                    node.ParentNode?.RemoveChild(node);
            }
            var deviceNode =
                XMLDocs.UserGlobal.DocumentElement.SelectDeviceSettingsNode(
                parentDeviceID, true);
            var settingsNode = deviceNode.SelectSingleNode("MouseWheelInertia");
            // A missing element is created with no namespace and appended after the device's other
            // settings.
            if (settingsNode == null)
            {
                settingsNode = XMLDocs.UserGlobal.CreateNode(
                                        XmlNodeType.Element, "MouseWheelInertia", null);
                deviceNode.AppendChild(settingsNode);
            }
            var text = EnableInertia.Checked ? "true" : "false";
            settingsNode.InnerText = text;
            XMLDocs.UserGlobal.Save(globalUserDocPath);
        }

        /// <summary>
        /// Each of the four rate buttons raises this when it is checked and when it is unchecked,
        /// and only the newly checked one writes. Its Name ("125", "250", "500" or "1000") is
        /// stored as the UpdateRate text, which LoadPollingRate later matches by Name.
        /// </summary>
        private void PollingRateRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            var radioButton = sender as FlatRadioButton;
            if (radioButton.Checked)
            {
                string parentDeviceID = DeviceHelper.GetParentDeviceID(viewModel.Device);
                string expression = $"//Devices/Device[ID!='{parentDeviceID}']/Settings/UpdateRate";
                var otherNodes =
                    XMLDocs.UserGlobal.DocumentElement.SelectNodes(expression);
                if (otherNodes != null)
                {
                    foreach (XmlNode node in otherNodes)
                        node.ParentNode?.RemoveChild(node);
                }
                var deviceNode =
                    XMLDocs.UserGlobal.DocumentElement.SelectDeviceSettingsNode(
                    parentDeviceID, true);
                var settingsNode = deviceNode.SelectSingleNode("UpdateRate");
                if (settingsNode == null)
                {
                    settingsNode = XMLDocs.UserGlobal.CreateNode(
                                            XmlNodeType.Element, "UpdateRate", null);
                    deviceNode.AppendChild(settingsNode);
                }
                var text = radioButton.Name;
                settingsNode.InnerText = text;
                XMLDocs.UserGlobal.Save(globalUserDocPath);
            }
        }

        /// <summary>
        /// Same pattern as EnableInertia_CheckedChanged, for LiftDetection: other devices' entries
        /// are removed, the parent's entry is set to "true" or "false", and the file is saved.
        /// </summary>
        private void LiftDetection_CheckedChanged(object sender, EventArgs e)
        {
            string parentDeviceID = DeviceHelper.GetParentDeviceID(viewModel.Device);
            string expression = $"//Devices/Device[ID!='{parentDeviceID}']/Settings/LiftDetection";
            var otherNodes =
                XMLDocs.UserGlobal.DocumentElement.SelectNodes(expression);
            if (otherNodes != null)
            {
                foreach (XmlNode node in otherNodes)
                    node.ParentNode?.RemoveChild(node);
            }
            var deviceNode =
                XMLDocs.UserGlobal.DocumentElement.SelectDeviceSettingsNode(
                parentDeviceID, true);
            var settingsNode = deviceNode.SelectSingleNode("LiftDetection");
            if (settingsNode == null)
            {
                settingsNode = XMLDocs.UserGlobal.CreateNode(
                                        XmlNodeType.Element, "LiftDetection", null);
                deviceNode.AppendChild(settingsNode);
            }
            var text = LiftDetection.Checked ? "true" : "false";
            settingsNode.InnerText = text;
            XMLDocs.UserGlobal.Save(globalUserDocPath);
        }

        /// <summary>
        /// Shared by the title-bar close button and the bottom Close button.
        /// </summary>
        private void OK_Click(object sender, EventArgs e) => Close();

        /// <summary>
        /// Wired to both Click and DoubleClick. It toggles the box and refreshes the alert itself,
        /// since this path is not a click on the box.
        /// </summary>
        private void MouseAccelerationLabel_Click(object sender, EventArgs e)
        {
            MouseAcceleration.Checked = !MouseAcceleration.Checked;
            SetAlertPanelVisibility();
        }

        private void EnableInertiaLabel_Click(object sender, EventArgs e) =>
            EnableInertia.Checked = !EnableInertia.Checked;

        private void LiftDetectionLabel_Click(object sender, EventArgs e) =>
            LiftDetection.Checked = !LiftDetection.Checked;

        /// <summary>
        /// Applies the recommended pointer state. Unchecking acceleration writes zero thresholds
        /// through MouseAcceleration_CheckedChanged when the state actually changes, and
        /// SPI_SETMOUSESPEED sets speed 10, passed as the pointer argument's value. The button is
        /// then hidden while the alert fades out.
        /// </summary>
        private void FixIt_Click(object sender, EventArgs e)
        {
            MouseAcceleration.Checked = false;
            bool success = NativeMethods.SystemParametersInfo(
                                NativeMethods.SPI_SETMOUSESPEED, 0,
                                new IntPtr(10), NativeMethods.SPIF_UPDATEINIFILE | NativeMethods.SPIF_SENDCHANGE);
            if (!success)
                throw new Exception("Failed to set mouse speed");
            FixIt.Visible = false;
            // 100 ticks of 20 ms each (2000 / 100) make a fade of about two seconds.
            int duration = 2000;
            int steps = 100;
            var timer = new Timer();
            timer.Interval = duration / steps;
            var originalForeColor = SpeedNotRecommendedLabel.ForeColor;
            int currentStep = 0;
            // Before the last tick, progress = (100 - step) / 100, so opacity falls 1.0, 0.99 ...
            // 0.01 and the label colour moves toward grey (1 - progress) * 250. For example, step
            // 40 gives progress 0.6, opacity 0.6 and RGB 100,100,100. At step 100 the panel is
            // hidden, and opacity, the button and the colour are restored for the next time the
            // alert shows.
            timer.Tick += delegate
            {
                if (currentStep >= steps)
                {
                    AlertPanel.Visible = false;
                    AlertPanel.Opacity = 1;
                    FixIt.Visible = true;
                    SpeedNotRecommendedLabel.ForeColor = originalForeColor;
                    timer.Stop();
                    timer.Dispose();
                }
                else
                {
                    double progress = (double)(steps - currentStep) / steps;
                    int colorToGrey = (int)((1 - progress) * 250);
                    SpeedNotRecommendedLabel.ForeColor =
                        Color.FromArgb(colorToGrey, colorToGrey, colorToGrey);
                    AlertPanel.Opacity = progress;
                    currentStep++;
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Resets the wheel to 3 lines. Setting Lines off and then on forces a checked change, so
        /// ScrollingSizeRadioButton_CheckedChanged writes 3 to Windows even if Lines was already
        /// selected. FixIt_Click then resets acceleration and speed and starts the fade. Finally
        /// the inertia, lift-detection and polling-rate entries of every device are pruned and the
        /// file is saved, so later lookups through GetNode fall through to the default document.
        /// </summary>
        private void Defaults_Click(object sender, EventArgs e)
        {
            // Reset wheel options
            WheelOptions.OwnerDrawText = "3";
            Lines.Checked = false;
            Lines.Checked = true;

            FixIt_Click(null, null);

            var nodes =
                XMLDocs.UserGlobal.DocumentElement.SelectNodes(@"//Devices/Device/Settings/MouseWheelInertia");
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                    node.Prune();
            }

            nodes = XMLDocs.UserGlobal.DocumentElement.SelectNodes(@"//Devices/Device/Settings/LiftDetection");
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                    node.Prune();
            }

            nodes = XMLDocs.UserGlobal.DocumentElement.SelectNodes(@"//Devices/Device/Settings/UpdateRate");
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                    node.Prune();
            }

            XMLDocs.UserGlobal.Save(globalUserDocPath);
        }

        /// <summary>
        /// Runs on a watcher thread. Raising is switched off while LoadUserConfig runs
        /// synchronously on the UI thread through Invoke, so writes during the reload raise no new
        /// events. Any exception, such as Invoke failing on a disposed window, is logged rather
        /// than escaping the thread.
        /// </summary>
        private void OnGlobalUserChanged(object source, FileSystemEventArgs e)
        {
            globalUserFileWatcher.EnableRaisingEvents = false;
            try
            {
                this.Invoke(new MethodInvoker(() => LoadUserConfig()));
            }
            catch (Exception exception)
            {
                Log.Message($"Exception: {exception.Message}", true);
            }
            globalUserFileWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Each option label's Tag holds its radio button, so one handler serves all of them.
        /// </summary>
        private void RadioButtonLabel_Click(object sender, EventArgs e) =>
            (((sender as Label).Tag) as FlatRadioButton).Checked = true;

        /// <summary>
        /// Only the newly checked button acts. Screen disables the line box and writes -1, which
        /// Windows treats as scrolling one page. Lines enables the box and writes its number, and
        /// skips the call when the box is empty.
        /// </summary>
        private void ScrollingSizeRadioButton_CheckedChanged(object sender,
                                                             EventArgs e)
        {
            if ((sender as FlatRadioButton).Checked)
            {
                if (sender == Screen)
                {
                    WheelOptions.Enabled = false;
                    bool success =
                        NativeMethods.SystemParametersInfo(
                            NativeMethods.SPI_SETWHEELSCROLLLINES, -1,
                            (IntPtr)0, NativeMethods.SPIF_UPDATEINIFILE | NativeMethods.SPIF_SENDCHANGE);
                    if (!success)
                        throw new Exception("Failed to set scroll line number");
                }
                else
                {
                    WheelOptions.Enabled = true;
                    if (!string.IsNullOrEmpty(WheelOptions.OwnerDrawText))
                    {
                        bool success =
                            NativeMethods.SystemParametersInfo(
                                NativeMethods.SPI_SETWHEELSCROLLLINES,
                                Convert.ToInt32(WheelOptions.OwnerDrawText), (IntPtr)0,
                                NativeMethods.SPIF_UPDATEINIFILE | NativeMethods.SPIF_SENDCHANGE);
                        if (!success)
                            throw new Exception("Failed to set scroll line number");
                    }

                }
            }
        }

        /// <summary>
        /// A click has three outcomes. While typing, any click ends typing. A mouse click within 24
        /// px of the right edge opens the flyout: on the 52 px button, X of 28 or more qualifies.
        /// Any other click, including one without mouse arguments, starts typing.
        /// </summary>
        private void WheelOptions_Click(object sender, EventArgs e)
        {
            if (keyboardInput)
                ChangeKeyboardInputMode(false);
            else if (e is MouseEventArgs &&
                     (e as MouseEventArgs).X >= WheelOptions.Width - 24)
            {
                WheelOptions.FlyoutActive = true;
                // The flyout is placed 9 px right of the button, with its top 13 px above the
                // button's vertical centre, converted to screen coordinates and adjusted by
                // CheckScreenEdges for the flyout size.
                flyoutForm.Location =
                    MainPanel.CheckScreenEdges(ScrollingSizePanel.PointToScreen(
                                            new Point(WheelOptions.Right + 9,
                                                      WheelOptions.Top +
                                                (WheelOptions.Height / 2) - 13)),
                                     flyoutForm.Size, this);
                flyoutForm.SetRegion();
                // The node whose name matches the current text is selected and scrolled into view
                // before the flyout shows.
                flyoutForm.TreeView.SelectNode(WheelOptions.OwnerDrawText);
                flyoutForm.ScrollToSelection();
                flyoutForm.Show(this);
            }
            else
                ChangeKeyboardInputMode(true);
        }

        /// <summary>
        /// Hides the flyout, shows the chosen text and writes the node's Name, the same number
        /// string, as the line count.
        /// </summary>
        private void FlyoutForm_NodeSelected(object sender, NodeSelectedEventArgs e)
        {
            flyoutForm.Hide();
            WheelOptions.OwnerDrawText = e.Node.Text;
            bool success = NativeMethods.SystemParametersInfo(
                                                NativeMethods.SPI_SETWHEELSCROLLLINES,
                                                Convert.ToInt32(e.Node.Name), (IntPtr)0,
                                                NativeMethods.SPIF_UPDATEINIFILE | NativeMethods.SPIF_SENDCHANGE);
            if (!success)
                throw new Exception("Failed to set scroll line number");
        }

        #endregion Event handlers

        #region Methods

        /// <summary>
        /// Reads the current Windows state into the controls with their handlers detached. An
        /// acceleration triple of 6,10,1 maps to checked, all zeros to unchecked, and anything else
        /// to indeterminate.
        /// </summary>
        void LoadConfig()
        {
            //Get the value of mouse acceleration configured in Windows
            var mouseValues = new int[3];
            var pMouseValues = GCHandle.Alloc(mouseValues, GCHandleType.Pinned).AddrOfPinnedObject();
            bool success = NativeMethods.SystemParametersInfo(NativeMethods.SPI_GETMOUSE,
                                                              0, pMouseValues, 0);
            if (!success)
                throw new Exception("Failed to get mouse acceleration");
            // Detached so that setting the state does not write back to Windows.
            MouseAcceleration.CheckedChanged -= MouseAcceleration_CheckedChanged;
            if (mouseValues[0] == 6 && mouseValues[1] == 10 && mouseValues[2] == 1)
            {
                //Enhanced Pointer Precision or using the old mouse acceleration setting
                MouseAcceleration.CheckState = CheckState.Checked;
            }
            else if (mouseValues[0] == 0 && mouseValues[1] == 0 && mouseValues[2] == 0)
            {
                //Disable
                MouseAcceleration.CheckState = CheckState.Unchecked;
            }
            else
            {
                //Mixed state
                MouseAcceleration.CheckState = CheckState.Indeterminate;
            }
            MouseAcceleration.CheckedChanged += MouseAcceleration_CheckedChanged;

            //Get the value of scroll lines number configured in Windows
            var lineValues = new int[1];
            var pLineValues = GCHandle.Alloc(lineValues, GCHandleType.Pinned).AddrOfPinnedObject();
            success = NativeMethods.SystemParametersInfo(NativeMethods.SPI_GETWHEELSCROLLLINES,
                                                         0, pLineValues, 0);
            if (!success)
                throw new Exception("Failed to get scroll lines number");
            // -1 means page scrolling. Any other count selects Lines and is shown in the box.
            if (lineValues[0] == -1)
            {
                Screen.CheckedChanged -= ScrollingSizeRadioButton_CheckedChanged;
                Screen.Checked = true;
                Screen.CheckedChanged += ScrollingSizeRadioButton_CheckedChanged;
                WheelOptions.Enabled = false;
            }
            else
            {
                Lines.CheckedChanged -= ScrollingSizeRadioButton_CheckedChanged;
                Lines.Checked = true;
                Lines.CheckedChanged += ScrollingSizeRadioButton_CheckedChanged;
                WheelOptions.Enabled = true;
                WheelOptions.OwnerDrawText = lineValues[0].ToString();
            }

            // The alert depends on the acceleration state just set, so it must come after it. The
            // XML-backed controls load last.
            SetAlertPanelVisibility();
            LoadUserConfig();
        }

        /// <summary>
        /// Shows the alert when the Windows pointer speed is above 10 or acceleration is checked or
        /// indeterminate. For example, speed 12 with acceleration off shows it, and speed 10 with
        /// acceleration off hides it.
        /// </summary>
        private void SetAlertPanelVisibility()
        {
            var mouseSpeedValue = new int[1];
            var pMouseSpeedValue =
                GCHandle.Alloc(mouseSpeedValue, GCHandleType.Pinned).AddrOfPinnedObject();
            bool success = NativeMethods.SystemParametersInfo(
                NativeMethods.SPI_GETMOUSESPEED, 0, pMouseSpeedValue, 0);

            if (!success)
                throw new Exception("Failed to get mouse speed");

            AlertPanel.Visible = mouseSpeedValue[0] > 10 ||
                                        MouseAcceleration.CheckState != CheckState.Unchecked;
        }

        /// <summary>
        /// Called by LoadConfig and by the file watcher. Each loader detaches its control's
        /// handler, so a reload never writes or saves.
        /// </summary>
        private void LoadUserConfig()
        {
            LoadWheelInertia();
            LoadLiftDetection();
            LoadPollingRate();
        }

        /// <summary>
        /// Checked only when a node exists and its text is "true" in any letter case. A missing
        /// node means unchecked.
        /// </summary>
        private void LoadWheelInertia()
        {
            var wheelInertiaNode = GetNode("MouseWheelInertia");

            EnableInertia.CheckedChanged -= EnableInertia_CheckedChanged;
            EnableInertia.Checked = wheelInertiaNode != null &&
                                    wheelInertiaNode.InnerText.ToLower() == "true";
            EnableInertia.CheckedChanged += EnableInertia_CheckedChanged;
        }

        private void LoadLiftDetection()
        {
            var node = GetNode("LiftDetection");

            LiftDetection.CheckedChanged -= LiftDetection_CheckedChanged;
            LiftDetection.Checked = node != null && node.InnerText.ToLower() == "true";
            LiftDetection.CheckedChanged += LiftDetection_CheckedChanged;
        }

        /// <summary>
        /// Walks the panel's controls in order, skipping labels and unchecking each radio button
        /// until the one whose Name equals the stored text is checked (handler detached) and the
        /// method returns. Buttons after the match are not touched. With no node the text is empty,
        /// no Name matches, and all four end up unchecked.
        /// </summary>
        private void LoadPollingRate()
        {
            var node = GetNode("UpdateRate");
            string text = (node != null) ? node.InnerText : string.Empty;
            foreach (Control control in PollingRatePanel.Controls)
            {
                if (control is FlatRadioButton)
                {
                    if (control.Name == text)
                    {
                        (control as FlatRadioButton).CheckedChanged -=
                            PollingRateRadioButton_CheckedChanged;
                        (control as FlatRadioButton).Checked = true;
                        (control as FlatRadioButton).CheckedChanged +=
                            PollingRateRadioButton_CheckedChanged;
                        return;
                    }
                    (control as FlatRadioButton).Checked = false;
                }
            }
        }

        /// <summary>
        /// Lookup order, where the first hit wins: user document by exact device ID, user document
        /// by parent ID, default document by exact ID, default document by parent ID. For example,
        /// a user entry stored only under the parent beats a default stored under the exact device.
        /// </summary>
        private XmlNode GetNode(string nodeName)
        {
            string parentDeviceID = DeviceHelper.GetParentDeviceID(viewModel.Device);
            XmlNode node = XMLDocs.UserGlobal.DocumentElement.SelectSingleNode(
                $"//Devices/Device[ID='{viewModel.Device}']/Settings/{nodeName}");

            if (node == null)
            {
                node =
                    XMLDocs.UserGlobal.DocumentElement.SelectSingleNode(
                        $"//Devices/Device[ID='{parentDeviceID}']/Settings/{nodeName}");
            }

            if (node == null)
            {
                node = XMLDocs.DefaultGlobal.DocumentElement.SelectSingleNode(
                    $"//Devices/Device[ID='{viewModel.Device}']/Settings/{nodeName}");
            }

            if (node == null)
            {
                node = XMLDocs.DefaultGlobal.DocumentElement.SelectSingleNode(
                    $"//Devices/Device[ID='{parentDeviceID}']/Settings/{nodeName}");
            }

            return node;
        }

        /// <summary>
        /// Turning typing on saves and clears the text, sets the focus flag, hooks KeyDown and
        /// clears ActiveControl so no child control takes the keys. Turning it off unhooks the keys
        /// and applies the typed count to Windows. An empty box or 0 restores the saved text and
        /// returns before the repaint.
        /// </summary>
        private void ChangeKeyboardInputMode(bool enableInput)
        {
            keyboardInput = enableInput;
            if (enableInput)
            {
                currentWheelOptionsText = WheelOptions.OwnerDrawText;
                WheelOptions.OwnerDrawText = string.Empty;
                WheelOptions.Focus = true;
                KeyDown += EuclidAdvancedSettings_KeyDown;
                ActiveControl = null;
            }
            else
            {
                WheelOptions.Focus = false;
                KeyDown -= EuclidAdvancedSettings_KeyDown;
                if (!string.IsNullOrEmpty(WheelOptions.OwnerDrawText))
                {
                    int lines = Convert.ToInt32(WheelOptions.OwnerDrawText);
                    if (lines == 0)
                    {
                        WheelOptions.OwnerDrawText = currentWheelOptionsText;
                        return;
                    }
                    else
                    {
                        bool success = NativeMethods.SystemParametersInfo(
                                NativeMethods.SPI_SETWHEELSCROLLLINES, lines, (IntPtr)0,
                                NativeMethods.SPIF_UPDATEINIFILE | NativeMethods.SPIF_SENDCHANGE);
                        if (!success)
                            throw new Exception("Failed to set scroll line number");
                    }
                }
                else
                {
                    WheelOptions.OwnerDrawText = currentWheelOptionsText;
                    return;
                }
            }

            WheelOptions.Invalidate();
        }

        #endregion Methods

        #region Callbacks

        private void ViewModel_PropertyChanged(object sender,
                                               PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// A change to a different product closes the window. Events for the same product leave it
        /// open.
        /// </summary>
        private void ViewModel_DeviceChanged(object sender,
                                             DeviceChangedEventArgs eventArgs)
        {
            if (product != eventArgs.ProductId)
            {
                Close();
                return;
            }
        }

        #endregion Callbacks

        #region Component Designer generated code

        /// <summary>
        /// Disposes the components container when disposing, then lets the base class finish.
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
        /// Creates every control and sets fixed positions, fonts and placeholder text, which the
        /// constructors overwrite with localized strings. It also wires the event handlers. Each
        /// option label carries its radio button in Tag, and each polling-rate button is named by
        /// its rate; other methods rely on both.
        /// </summary>
        private void InitializeComponent()
        {
            this.CloseButton = new FlatButton();
            this.MinimizeBtn = new FlatButton();
            this.OK = new FlatButton();
            this.Defaults = new FlatButton();
            this.MouseAcceleration = new FlatCheckBox();
            this.EnableInertia = new FlatCheckBox();
            this.LiftDetection = new FlatCheckBox();
            this.MouseAccelerationLabel = new Label();
            this.EnableInertiaLabel = new Label();
            this.LiftDetectionLabel = new Label();
            this.PollingRateLabel = new Label();
            this.MouseMotionLabel = new Label();
            this.WheelInertiaLabel = new Label();
            this.ScrollingSizeLabel = new Label();
            this.AlertPanel = new AlertPanel();
            this.SpeedNotRecommendedLabel = new Label();
            this.FixIt = new Button();
            this.ScrollingSizePanel = new Panel();
            this.WheelOptions = new FlyoutButton();
            this.Lines = new FlatRadioButton();
            this.Screen = new FlatRadioButton();
            this.LinesLabel = new Label();
            this.ScreenLabel = new Label();
            this.PollingRatePanel = new Panel();
            this._125Hz = new FlatRadioButton();
            this._250Hz = new FlatRadioButton();
            this._500Hz = new FlatRadioButton();
            this._1000Hz = new FlatRadioButton();
            this._125HzLabel = new Label();
            this._250HzLabel = new Label();
            this._500HzLabel = new Label();
            this._1000HzLabel = new Label();
            this.CurrentDevicePicture = new PictureBox();
            this.WindowName = new Label();
            this.DeviceNameLabel = new NoPaddingLabel();
            this.AlertPanel.SuspendLayout();
            this.ScrollingSizePanel.SuspendLayout();
            this.PollingRatePanel.SuspendLayout();
            ((ISupportInitialize)this.CurrentDevicePicture).BeginInit();
            this.SuspendLayout();
            //
            // CloseButton
            //
            this.CloseButton.BackColor = Color.Transparent;
            this.CloseButton.FlatAppearance.BorderSize = 0;
            this.CloseButton.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Close_hover;
            this.CloseButton.Image = Resource.SmartUI_BTN_Close;
            this.CloseButton.Location = new Point(652, 11);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new Size(29, 22);
            this.CloseButton.TabIndex = 52;
            this.CloseButton.UseVisualStyleBackColor = false;
            this.CloseButton.Click += new EventHandler(this.OK_Click);
            //
            // MinimizeBtn
            //
            this.MinimizeBtn.BackColor = Color.Transparent;
            this.MinimizeBtn.FlatAppearance.BorderSize = 0;
            this.MinimizeBtn.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Min_hover;
            this.MinimizeBtn.Image = Resource.SmartUI_BTN_Min;
            this.MinimizeBtn.Location = new Point(623, 11);
            this.MinimizeBtn.Name = "MinimizeBtn";
            this.MinimizeBtn.Size = new Size(29, 22);
            this.MinimizeBtn.TabIndex = 51;
            this.MinimizeBtn.UseVisualStyleBackColor = false;
            this.MinimizeBtn.Click += new EventHandler(this.MinimizeBtn_Click);
            //
            // OK
            //
            this.OK.BackColor = Color.White;
            this.OK.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            this.OK.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.OK.ImeMode = ImeMode.NoControl;
            this.OK.Location = new Point(561, 471);
            this.OK.Name = "OK";
            this.OK.Size = new Size(90, 28);
            this.OK.TabIndex = 49;
            this.OK.Text = "Close";
            this.OK.UseVisualStyleBackColor = false;
            this.OK.Click += new EventHandler(this.OK_Click);
            //
            // Defaults
            //
            this.Defaults.BackColor = Color.White;
            this.Defaults.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            this.Defaults.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.Defaults.ImeMode = ImeMode.NoControl;
            this.Defaults.Location = new Point(396, 471);
            this.Defaults.Name = "Defaults";
            this.Defaults.Size = new Size(155, 28);
            this.Defaults.TabIndex = 50;
            this.Defaults.Text = "Restore Defaults";
            this.Defaults.UseVisualStyleBackColor = false;
            this.Defaults.Click += new EventHandler(this.Defaults_Click);
            //
            // MouseAcceleration
            //
            this.MouseAcceleration.Location = new Point(31, 146);
            this.MouseAcceleration.Name = "MouseAcceleration";
            this.MouseAcceleration.Size = new Size(14, 14);
            this.MouseAcceleration.TabIndex = 2;
            this.MouseAcceleration.UseVisualStyleBackColor = true;
            this.MouseAcceleration.CheckedChanged += new EventHandler(this.MouseAcceleration_CheckedChanged);
            this.MouseAcceleration.Click += new EventHandler(this.MouseAcceleration_Click);
            //
            // EnableInertia
            //
            this.EnableInertia.Location = new Point(271, 242);
            this.EnableInertia.Name = "EnableInertia";
            this.EnableInertia.Size = new Size(14, 14);
            this.EnableInertia.TabIndex = 59;
            this.EnableInertia.UseVisualStyleBackColor = true;
            this.EnableInertia.CheckedChanged += new EventHandler(this.EnableInertia_CheckedChanged);
            //
            // LiftDetection
            //
            this.LiftDetection.Location = new Point(31, 170);
            this.LiftDetection.Name = "LiftDetection";
            this.LiftDetection.Size = new Size(14, 14);
            this.LiftDetection.TabIndex = 60;
            this.LiftDetection.UseVisualStyleBackColor = true;
            this.LiftDetection.CheckedChanged += new EventHandler(this.LiftDetection_CheckedChanged);
            //
            // MouseAccelerationLabel
            //
            this.MouseAccelerationLabel.BackColor = Color.Transparent;
            this.MouseAccelerationLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.MouseAccelerationLabel.ForeColor = Color.Black;
            this.MouseAccelerationLabel.Location = new Point(55, 146);
            this.MouseAccelerationLabel.Name = "MouseAccelerationLabel";
            this.MouseAccelerationLabel.Size = new Size(186, 14);
            this.MouseAccelerationLabel.TabIndex = 55;
            this.MouseAccelerationLabel.Text = "Enable acceleration";
            this.MouseAccelerationLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.MouseAccelerationLabel.Click += new EventHandler(this.MouseAccelerationLabel_Click);
            this.MouseAccelerationLabel.DoubleClick += new EventHandler(this.MouseAccelerationLabel_Click);
            //
            // EnableInertiaLabel
            //
            this.EnableInertiaLabel.BackColor = Color.Transparent;
            this.EnableInertiaLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.EnableInertiaLabel.ForeColor = Color.Black;
            this.EnableInertiaLabel.Location = new Point(295, 242);
            this.EnableInertiaLabel.Name = "EnableInertiaLabel";
            this.EnableInertiaLabel.Size = new Size(356, 14);
            this.EnableInertiaLabel.TabIndex = 56;
            this.EnableInertiaLabel.Text = "Enable";
            this.EnableInertiaLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.EnableInertiaLabel.Click += new EventHandler(this.EnableInertiaLabel_Click);
            this.EnableInertiaLabel.DoubleClick += new EventHandler(this.EnableInertiaLabel_Click);
            //
            // LiftDetectionLabel
            //
            this.LiftDetectionLabel.BackColor = Color.Transparent;
            this.LiftDetectionLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.LiftDetectionLabel.ForeColor = Color.Black;
            this.LiftDetectionLabel.Location = new Point(55, 170);
            this.LiftDetectionLabel.Name = "LiftDetectionLabel";
            this.LiftDetectionLabel.Size = new Size(186, 14);
            this.LiftDetectionLabel.TabIndex = 56;
            this.LiftDetectionLabel.Text = "Enable lift-off detection";
            this.LiftDetectionLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.LiftDetectionLabel.Click += new EventHandler(this.LiftDetectionLabel_Click);
            this.LiftDetectionLabel.DoubleClick += new EventHandler(this.LiftDetectionLabel_Click);
            //
            // PollingRateLabel
            //
            this.PollingRateLabel.BackColor = Color.Transparent;
            this.PollingRateLabel.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.PollingRateLabel.ForeColor = Color.FromArgb(77, 77, 77);
            this.PollingRateLabel.Location = new Point(31, 207);
            this.PollingRateLabel.Name = "PollingRateLabel";
            this.PollingRateLabel.Size = new Size(210, 25);
            this.PollingRateLabel.TabIndex = 57;
            this.PollingRateLabel.Text = "Sensor Polling Rate";
            this.PollingRateLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.PollingRateLabel.MouseDown += new MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            //
            // MouseMotionLabel
            //
            this.MouseMotionLabel.BackColor = Color.Transparent;
            this.MouseMotionLabel.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.MouseMotionLabel.ForeColor = Color.FromArgb(77, 77, 77);
            this.MouseMotionLabel.Location = new Point(31, 111);
            this.MouseMotionLabel.Name = "MouseMotionLabel";
            this.MouseMotionLabel.Size = new Size(210, 25);
            this.MouseMotionLabel.TabIndex = 31;
            this.MouseMotionLabel.Text = "Mouse Motion";
            this.MouseMotionLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.MouseMotionLabel.MouseDown += new MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            //
            // WheelInertiaLabel
            //
            this.WheelInertiaLabel.BackColor = Color.Transparent;
            this.WheelInertiaLabel.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.WheelInertiaLabel.ForeColor = Color.FromArgb(77, 77, 77);
            this.WheelInertiaLabel.Location = new Point(271, 207);
            this.WheelInertiaLabel.Name = "WheelInertiaLabel";
            this.WheelInertiaLabel.Size = new Size(380, 25);
            this.WheelInertiaLabel.TabIndex = 61;
            this.WheelInertiaLabel.Text = "Smart Scrolling";
            this.WheelInertiaLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.WheelInertiaLabel.MouseDown += new MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            //
            // ScrollingSizeLabel
            //
            this.ScrollingSizeLabel.BackColor = Color.Transparent;
            this.ScrollingSizeLabel.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.ScrollingSizeLabel.ForeColor = Color.FromArgb(77, 77, 77);
            this.ScrollingSizeLabel.Location = new Point(271, 111);
            this.ScrollingSizeLabel.Name = "ScrollingSizeLabel";
            this.ScrollingSizeLabel.Size = new Size(380, 25);
            this.ScrollingSizeLabel.TabIndex = 32;
            this.ScrollingSizeLabel.Text = "Wheel Scrolling Size";
            this.ScrollingSizeLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.ScrollingSizeLabel.MouseDown += new MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            //
            // AlertPanel
            //
            this.AlertPanel.BackColor = Color.Transparent;
            this.AlertPanel.Controls.Add(this.SpeedNotRecommendedLabel);
            this.AlertPanel.Controls.Add(this.FixIt);
            this.AlertPanel.Location = new Point(271, 357);
            this.AlertPanel.Name = "AlertPanel";
            this.AlertPanel.Size = new Size(380, 70);
            this.AlertPanel.TabIndex = 62;
            this.AlertPanel.Opacity = 1D;
            this.AlertPanel.MouseDown += new MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            //
            // SpeedNotRecommendedLabel
            //
            this.SpeedNotRecommendedLabel.BackColor = Color.Transparent;
            this.SpeedNotRecommendedLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.SpeedNotRecommendedLabel.ForeColor = Color.Black;
            this.SpeedNotRecommendedLabel.Location = new Point(65, 10);
            this.SpeedNotRecommendedLabel.Name = "SpeedNotRecommendedLabel";
            this.SpeedNotRecommendedLabel.Size = new Size(200, 50);
            this.SpeedNotRecommendedLabel.TabIndex = 0;
            this.SpeedNotRecommendedLabel.Text = "Windows mouse speed settings are not at a recommended level.";
            this.SpeedNotRecommendedLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.SpeedNotRecommendedLabel.MouseDown += new MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            //
            // FixIt
            //
            this.FixIt.BackColor = Color.FromArgb(77, 77, 77);
            this.FixIt.FlatAppearance.MouseOverBackColor = Color.Black;
            this.FixIt.FlatStyle = FlatStyle.Flat;
            this.FixIt.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.FixIt.ForeColor = Color.White;
            this.FixIt.ImeMode = ImeMode.NoControl;
            this.FixIt.Location = new Point(284, 21);
            this.FixIt.Name = "FixIt";
            this.FixIt.Size = new Size(75, 28);
            this.FixIt.TabIndex = 1;
            this.FixIt.Text = "Fix it";
            this.FixIt.UseVisualStyleBackColor = false;
            this.FixIt.Click += new EventHandler(this.FixIt_Click);
            //
            // ScrollingSizePanel
            //
            this.ScrollingSizePanel.BackColor = Color.Transparent;
            this.ScrollingSizePanel.Controls.Add(this.WheelOptions);
            this.ScrollingSizePanel.Controls.Add(this.Lines);
            this.ScrollingSizePanel.Controls.Add(this.Screen);
            this.ScrollingSizePanel.Controls.Add(this.LinesLabel);
            this.ScrollingSizePanel.Controls.Add(this.ScreenLabel);
            this.ScrollingSizePanel.Location = new Point(271, 142);
            this.ScrollingSizePanel.Name = "ScrollingSizePanel";
            this.ScrollingSizePanel.Size = new Size(380, 60);
            this.ScrollingSizePanel.TabIndex = 63;
            this.ScrollingSizePanel.MouseDown += new MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            //
            // WheelOptions
            //
            this.WheelOptions.BackColor = Color.White;
            this.WheelOptions.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            this.WheelOptions.FlatAppearance.MouseDownBackColor = Color.White;
            this.WheelOptions.FlatAppearance.MouseOverBackColor = Color.White;
            this.WheelOptions.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.WheelOptions.Location = new Point(70, 0);
            this.WheelOptions.Name = "WheelOptions";
            this.WheelOptions.OwnerDrawText = null;
            this.WheelOptions.ShowIcon = false;
            this.WheelOptions.Size = new Size(52, 22);
            this.WheelOptions.TabIndex = 0;
            this.WheelOptions.UseVisualStyleBackColor = true;
            this.WheelOptions.Click += new EventHandler(this.WheelOptions_Click);
            //
            // Lines
            //
            this.Lines.BackColor = Color.Transparent;
            this.Lines.Location = new Point(0, 4);
            this.Lines.Name = "Lines";
            this.Lines.Size = new Size(14, 14);
            this.Lines.TabIndex = 1;
            this.Lines.UseVisualStyleBackColor = false;
            this.Lines.CheckedChanged += new EventHandler(this.ScrollingSizeRadioButton_CheckedChanged);
            //
            // Screen
            //
            this.Screen.BackColor = Color.Transparent;
            this.Screen.Location = new Point(0, 28);
            this.Screen.Name = "Screen";
            this.Screen.Size = new Size(14, 14);
            this.Screen.TabIndex = 2;
            this.Screen.UseVisualStyleBackColor = false;
            this.Screen.CheckedChanged += new EventHandler(this.ScrollingSizeRadioButton_CheckedChanged);
            //
            // LinesLabel
            //
            this.LinesLabel.BackColor = Color.Transparent;
            this.LinesLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.LinesLabel.ForeColor = Color.Black;
            this.LinesLabel.Location = new Point(24, 4);
            this.LinesLabel.Name = "LinesLabel";
            this.LinesLabel.Size = new Size(50, 14);
            this.LinesLabel.TabIndex = 3;
            this.LinesLabel.Tag = this.Lines;
            this.LinesLabel.Text = "Lines";
            this.LinesLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.LinesLabel.Click += new EventHandler(this.RadioButtonLabel_Click);
            //
            // ScreenLabel
            //
            this.ScreenLabel.BackColor = Color.Transparent;
            this.ScreenLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.ScreenLabel.ForeColor = Color.Black;
            this.ScreenLabel.Location = new Point(24, 28);
            this.ScreenLabel.Name = "ScreenLabel";
            this.ScreenLabel.Size = new Size(356, 14);
            this.ScreenLabel.TabIndex = 4;
            this.ScreenLabel.Tag = this.Screen;
            this.ScreenLabel.Text = "One page / one screen";
            this.ScreenLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.ScreenLabel.Click += new EventHandler(this.RadioButtonLabel_Click);
            //
            // PollingRatePanel
            //
            this.PollingRatePanel.BackColor = Color.Transparent;
            this.PollingRatePanel.Controls.Add(this._125Hz);
            this.PollingRatePanel.Controls.Add(this._250Hz);
            this.PollingRatePanel.Controls.Add(this._500Hz);
            this.PollingRatePanel.Controls.Add(this._1000Hz);
            this.PollingRatePanel.Controls.Add(this._125HzLabel);
            this.PollingRatePanel.Controls.Add(this._250HzLabel);
            this.PollingRatePanel.Controls.Add(this._500HzLabel);
            this.PollingRatePanel.Controls.Add(this._1000HzLabel);
            this.PollingRatePanel.Location = new Point(31, 242);
            this.PollingRatePanel.Name = "PollingRatePanel";
            this.PollingRatePanel.Size = new Size(210, 120);
            this.PollingRatePanel.TabIndex = 64;
            this.PollingRatePanel.MouseDown += new MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            //
            // _125Hz
            //
            this._125Hz.BackColor = Color.Transparent;
            this._125Hz.Location = new Point(0, 0);
            this._125Hz.Name = "125";
            this._125Hz.Size = new Size(14, 14);
            this._125Hz.TabIndex = 0;
            this._125Hz.UseVisualStyleBackColor = false;
            this._125Hz.CheckedChanged += new EventHandler(this.PollingRateRadioButton_CheckedChanged);
            //
            // _250Hz
            //
            this._250Hz.BackColor = Color.Transparent;
            this._250Hz.Location = new Point(0, 24);
            this._250Hz.Name = "250";
            this._250Hz.Size = new Size(14, 14);
            this._250Hz.TabIndex = 1;
            this._250Hz.UseVisualStyleBackColor = false;
            this._250Hz.CheckedChanged += new EventHandler(this.PollingRateRadioButton_CheckedChanged);
            //
            // _500Hz
            //
            this._500Hz.BackColor = Color.Transparent;
            this._500Hz.Location = new Point(0, 48);
            this._500Hz.Name = "500";
            this._500Hz.Size = new Size(14, 14);
            this._500Hz.TabIndex = 2;
            this._500Hz.UseVisualStyleBackColor = false;
            this._500Hz.CheckedChanged += new EventHandler(this.PollingRateRadioButton_CheckedChanged);
            //
            // _1000Hz
            //
            this._1000Hz.BackColor = Color.Transparent;
            this._1000Hz.Location = new Point(0, 72);
            this._1000Hz.Name = "1000";
            this._1000Hz.Size = new Size(14, 14);
            this._1000Hz.TabIndex = 3;
            this._1000Hz.UseVisualStyleBackColor = false;
            this._1000Hz.CheckedChanged += new EventHandler(this.PollingRateRadioButton_CheckedChanged);
            //
            // _125HzLabel
            //
            this._125HzLabel.BackColor = Color.Transparent;
            this._125HzLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this._125HzLabel.ForeColor = Color.Black;
            this._125HzLabel.Location = new Point(24, 0);
            this._125HzLabel.Name = "_125HzLabel";
            this._125HzLabel.Size = new Size(186, 14);
            this._125HzLabel.TabIndex = 4;
            this._125HzLabel.Tag = this._125Hz;
            this._125HzLabel.Text = "125 Hz";
            this._125HzLabel.TextAlign = ContentAlignment.MiddleLeft;
            this._125HzLabel.Click += new EventHandler(this.RadioButtonLabel_Click);
            //
            // _250HzLabel
            //
            this._250HzLabel.BackColor = Color.Transparent;
            this._250HzLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this._250HzLabel.ForeColor = Color.Black;
            this._250HzLabel.Location = new Point(24, 24);
            this._250HzLabel.Name = "_250HzLabel";
            this._250HzLabel.Size = new Size(186, 14);
            this._250HzLabel.TabIndex = 5;
            this._250HzLabel.Tag = this._250Hz;
            this._250HzLabel.Text = "250 Hz";
            this._250HzLabel.TextAlign = ContentAlignment.MiddleLeft;
            this._250HzLabel.Click += new EventHandler(this.RadioButtonLabel_Click);
            //
            // _500HzLabel
            //
            this._500HzLabel.BackColor = Color.Transparent;
            this._500HzLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this._500HzLabel.ForeColor = Color.Black;
            this._500HzLabel.Location = new Point(24, 48);
            this._500HzLabel.Name = "_500HzLabel";
            this._500HzLabel.Size = new Size(186, 14);
            this._500HzLabel.TabIndex = 6;
            this._500HzLabel.Tag = this._500Hz;
            this._500HzLabel.Text = "500 Hz";
            this._500HzLabel.TextAlign = ContentAlignment.MiddleLeft;
            this._500HzLabel.Click += new EventHandler(this.RadioButtonLabel_Click);
            //
            // _1000HzLabel
            //
            this._1000HzLabel.BackColor = Color.Transparent;
            this._1000HzLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this._1000HzLabel.ForeColor = Color.Black;
            this._1000HzLabel.Location = new Point(24, 72);
            this._1000HzLabel.Name = "_1000HzLabel";
            this._1000HzLabel.Size = new Size(186, 14);
            this._1000HzLabel.TabIndex = 7;
            this._1000HzLabel.Tag = this._1000Hz;
            this._1000HzLabel.Text = "1000 Hz";
            this._1000HzLabel.TextAlign = ContentAlignment.MiddleLeft;
            this._1000HzLabel.Click += new EventHandler(this.RadioButtonLabel_Click);
            //
            // CurrentDevicePicture
            //
            this.CurrentDevicePicture.BackColor = Color.Transparent;
            this.CurrentDevicePicture.BackgroundImageLayout = ImageLayout.Zoom;
            this.CurrentDevicePicture.Location = new Point(466, 41);
            this.CurrentDevicePicture.Name = "CurrentDevicePicture";
            this.CurrentDevicePicture.Size = new Size(200, 120);
            this.CurrentDevicePicture.TabIndex = 65;
            this.CurrentDevicePicture.TabStop = false;
            this.CurrentDevicePicture.MouseDown += new MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            //
            // WindowName
            //
            this.WindowName.BackColor = Color.Transparent;
            this.WindowName.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.WindowName.ForeColor = Color.FromArgb(133, 133, 133);
            this.WindowName.Location = new Point(31, 36);
            this.WindowName.Name = "WindowName";
            this.WindowName.Size = new Size(210, 20);
            this.WindowName.TabIndex = 66;
            this.WindowName.Text = "Advanced Settings";
            this.WindowName.TextAlign = ContentAlignment.MiddleLeft;
            this.WindowName.MouseDown += new MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            //
            // DeviceNameLabel
            //
            this.DeviceNameLabel.AutoEllipsis = true;
            this.DeviceNameLabel.BackColor = Color.Transparent;
            this.DeviceNameLabel.Font = new Font("Tahoma", 18F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.DeviceNameLabel.ForeColor = Color.Black;
            this.DeviceNameLabel.Location = new Point(31, 58);
            this.DeviceNameLabel.Name = "DeviceNameLabel";
            this.DeviceNameLabel.Size = new Size(400, 25);
            this.DeviceNameLabel.TabIndex = 67;
            this.DeviceNameLabel.Text = "Current Device Name";
            this.DeviceNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.DeviceNameLabel.MouseDown += new MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            //
            // EuclidAdvancedSettings
            //
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(250, 250, 250);
            this.BackgroundImage = Resource.EuclidAdvancedSettingsBack;
            this.BackgroundImageLayout = ImageLayout.None;
            this.ClientSize = new Size(682, 516);
            this.Controls.Add(this.DeviceNameLabel);
            this.Controls.Add(this.WindowName);
            this.Controls.Add(this.CurrentDevicePicture);
            this.Controls.Add(this.EnableInertiaLabel);
            this.Controls.Add(this.LiftDetectionLabel);
            this.Controls.Add(this.PollingRateLabel);
            this.Controls.Add(this.MouseAccelerationLabel);
            this.Controls.Add(this.EnableInertia);
            this.Controls.Add(this.LiftDetection);
            this.Controls.Add(this.MouseAcceleration);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.MinimizeBtn);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.Defaults);
            this.Controls.Add(this.MouseMotionLabel);
            this.Controls.Add(this.WheelInertiaLabel);
            this.Controls.Add(this.ScrollingSizeLabel);
            this.Controls.Add(this.AlertPanel);
            this.Controls.Add(this.ScrollingSizePanel);
            this.Controls.Add(this.PollingRatePanel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Margin = new Padding(3, 2, 3, 2);
            this.MaximizeBox = false;
            this.Name = "EuclidAdvancedSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Advanced Settings";
            this.Deactivate += new EventHandler(this.EuclidAdvancedSettings_Deactivate);
            this.MouseDown += new MouseEventHandler(this.EuclidAdvancedSettings_MouseDown);
            this.AlertPanel.ResumeLayout(false);
            this.ScrollingSizePanel.ResumeLayout(false);
            this.PollingRatePanel.ResumeLayout(false);
            ((ISupportInitialize)this.CurrentDevicePicture).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
