/*
 * Edits one device's mouse settings, which live in two places: Windows system parameters and a
 * per-device XML settings file. Acceleration, mouse speed and wheel scroll lines go straight to
 * the system through SystemParametersInfo with SPIF_UPDATEINIFILE. Wheel inertia, lift detection
 * and polling rate are written into XMLDocs.globalUserDoc and saved to Global.xml. The constructor
 * localizes the text, starts a watcher on that file and calls LoadConfig, which reads the system
 * values and then the XML ones. Each loader detaches a control's CheckedChanged handler while
 * setting it, so loading never writes back. The scroll-lines value is chosen from a flyout list or
 * typed in a keyboard mode.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

namespace _telraNo
{
    public partial class EuclidAdvancedSettings : SingleBorderPanel
    {
        /// <summary>
        /// Upper limit for a typed scroll-lines value. It equals the largest entry in
        /// scrollingLines, so typed and picked values share the range 1 to 100.
        /// </summary>
        private const int MaxWheelOptionsValue = 100;

        /// <summary>
        /// The same path is watched for changes and used as the save target for every XML write in
        /// this class.
        /// </summary>
        private readonly string globalUserDocPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"dravaNo\obviRoWare\Cfg\Global.xml");
        private string deviceID;
        /// <summary>
        /// Holds the button text from before keyboard editing, so it can be restored when the typed
        /// value is empty or zero.
        /// </summary>
        private string currentWheelOptionsText;
        /// <summary>
        /// True while WheelOptions is in keyboard entry mode. While it is set, KeyDown is
        /// subscribed and clicks or deactivation commit the value.
        /// </summary>
        private bool keyboardInput = false;
        private FileSystemWatcher globalUserFileWatcher;
        /// <summary>
        /// Entries listed in the flyout. Each node gets the number as both its name and its text.
        /// </summary>
        private int[] scrollingLines = { 1, 3, 6, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100 };

        private FlyoutForm flyoutForm = new FlyoutForm();

        public EuclidAdvancedSettings(string deviceID)
        {
            InitializeComponent();

            WindowName.Text = EmbeddedResources.GetString("AdvancedSettings");
            MouseMotionLabel.Text = EmbeddedResources.GetString("MouseMotion");
            MouseAccelerationLabel.Text = EmbeddedResources.GetString("EnableAcceleration");
            LiftDetectionLabel.Text = EmbeddedResources.GetString("LiftDetection");
            // Device "c651" gets a different resource key for the polling-rate heading; every
            // other device uses "PollingRate".
            PollingRateLabel.Text = EmbeddedResources.GetString(deviceID == "c651" ? "PollingRateCMW" : "PollingRate");
            // The "Hz" resource is a format string, and each label fills in its rate as argument
            // {0}.
            string Hz = EmbeddedResources.GetString("Hz");
            _125HzLabel.Text = string.Format(Hz, 125);
            _250HzLabel.Text = string.Format(Hz, 250);
            _500HzLabel.Text = string.Format(Hz, 500);
            _1000HzLabel.Text = string.Format(Hz, 1000);
            ScrollingSizeLabel.Text = EmbeddedResources.GetString("ScrollingSize");
            LinesLabel.Text = EmbeddedResources.GetString("Lines");
            ScreenLabel.Text = EmbeddedResources.GetString("Screen");
            WheelInertiaLabel.Text = EmbeddedResources.GetString("WheelInertia");
            EnableInertiaLabel.Text = EmbeddedResources.GetString("Enable");
            SpeedNotRecommendedLabel.Text = EmbeddedResources.GetString("SpeedNotRecommended");
            FixIt.Text = EmbeddedResources.GetString("FixIt");
            Defaults.Text = EmbeddedResources.GetString("RestoreDefaults");
            OK.Text = EmbeddedResources.GetString("CloseStr");

            // Sizes each button to its localized text plus 60 px, then right-aligns them. For
            // example, on the 682 px form a text 40 px wide gives OK a width of 100 and X = 682 -
            // 100 - 31 = 551. Defaults then sits 10 px to its left.
            OK.Width = OK.MeasureText().Width + 60;
            OK.Location = new Point(Width - OK.Width - 31, OK.Location.Y);
            Defaults.Width = Defaults.MeasureText().Width + 60;
            Defaults.Location = new Point(OK.Location.X - Defaults.Width - 10, OK.Location.Y);

            // Must be assigned before LoadConfig, because GetNode and the XPath queries build
            // their paths from deviceID.
            this.deviceID = deviceID;

            // Watches only LastWrite on Global.xml, which covers this form's own Save calls as
            // well as outside edits. Each such write makes OnGlobalUserChanged reload the
            // XML-backed controls.
            globalUserFileWatcher = new FileSystemWatcher();
            globalUserFileWatcher.NotifyFilter = NotifyFilters.LastWrite;
            globalUserFileWatcher.Path = Path.GetDirectoryName(globalUserDocPath);
            globalUserFileWatcher.Filter = Path.GetFileName(globalUserDocPath);
            globalUserFileWatcher.Changed += new FileSystemEventHandler(OnGlobalUserChanged);
            globalUserFileWatcher.EnableRaisingEvents = true;

            flyoutForm.Size = new Size(78, 250);
            flyoutForm.customTree.CommandSelected += flyOutTree_NodeMouseClick;
            flyoutForm.Deactivate += new EventHandler(FlyoutForm_Deactivate);

            CurrentDeviceName.Text = MainPanel.GetDeviceName(deviceID);
            CurrentDevicePicture.Image = (Image)MainPanel.GetDevicePicture(deviceID);

            // Draws WheelOptions as a split button. Clicks on its right-hand part open the flyout,
            // as WheelOptions_Click shows.
            WheelOptions.SplitImage = true;
            WheelOptions.SplitImageSeparatorVisible = true;
            foreach (int line in scrollingLines)
            {
                string name = line.ToString();
                flyoutForm.customTree.Nodes.Add(name, name, NodeState.Text, null, "true");
            }
            // Lays out the nodes once, after all scrollingLines entries have been added.
            flyoutForm.customTree.ArrangeNodes();

            // Runs last, after the controls, watcher, flyout and deviceID are all set up.
            LoadConfig();
        }

        /// <summary>
        /// Losing activation ends keyboard entry, which applies or discards the typed scroll-lines
        /// value.
        /// </summary>
        private void EuclidAdvancedSettings_Deactivate(object sender, EventArgs e)
        {
            if (keyboardInput)
            {
                ChangeKeyboardInputMode(false);
            }
        }

        /// <summary>
        /// A click anywhere on the form or its labels and panels also commits keyboard entry before
        /// the base mouse handling runs.
        /// </summary>
        private void EuclidAdvancedSettings_MouseDown(object sender, MouseEventArgs e)
        {
            if (keyboardInput)
            {
                ChangeKeyboardInputMode(false);
            }
            BaseMouseDown(sender, e);
        }

        /// <summary>
        /// Subscribed only while keyboard entry is active. It builds a value of at most three
        /// digits, where each digit is checked against the 1–100 range before it is appended.
        /// </summary>
        private void EuclidAdvancedSettings_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9) || (e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9))
            {
                if (WheelOptions.OwnerDrawText.Length < 3)
                {
                    // Trace: with text "1", key 5 makes 15, which is in range, so the digit is
                    // appended. With text "10", key 5 makes 105, which is over the limit, so the
                    // text becomes "100". With empty text, key 0 parses to 0, which fails both
                    // tests, so nothing changes.
                    int newNumber = int.Parse((WheelOptions.OwnerDrawText + HIDUsageTable.HIDUsageIDToName(HIDUsageTable.VKToHIDUsageID((uint)e.KeyCode))).ToDigitsOnly());
                    if (newNumber > 0 && newNumber <= MaxWheelOptionsValue)
                        WheelOptions.OwnerDrawText += HIDUsageTable.HIDUsageIDToName(HIDUsageTable.VKToHIDUsageID((uint)e.KeyCode)).ToDigitsOnly();
                    else if (newNumber > MaxWheelOptionsValue)
                        WheelOptions.OwnerDrawText = MaxWheelOptionsValue.ToString();
                }
            }
            else if (e.KeyCode == Keys.Back)
            {
                // Backspace drops the last character. With empty text it does nothing.
                if (WheelOptions.OwnerDrawText.Length > 0)
                {
                    WheelOptions.OwnerDrawText = WheelOptions.OwnerDrawText.Remove(WheelOptions.OwnerDrawText.Length - 1);
                }
            }
            else if (e.KeyCode == Keys.Return)
                ChangeKeyboardInputMode(false);
        }

        /// <summary>
        /// Writes the three-int array that SPI_SETMOUSE takes. The checked state writes {6, 10, 1}
        /// and the unchecked state writes all zeros, the two triples LoadConfig recognizes.
        /// </summary>
        private void MouseAcceleration_CheckedChanged(object sender, EventArgs e)
        {
            int[] lpSysParArr = new int[3];
            // The array is pinned so that its address stays fixed while the native call reads it.
            GCHandle GCh = GCHandle.Alloc(lpSysParArr, GCHandleType.Pinned);
            if (MouseAcceleration.Checked)
            {
                lpSysParArr[0] = 6;
                lpSysParArr[1] = 10;
                lpSysParArr[2] = 1;
            }
            else
            {
                lpSysParArr[0] = 0;
                lpSysParArr[1] = 0;
                lpSysParArr[2] = 0;
            }
            // SPIF_UPDATEINIFILE keeps the change in the user profile, not only in the current
            // session.
            bool ret = NativeMethods.SystemParametersInfo(NativeMethods.SPI_SETMOUSE, 0, GCh.AddrOfPinnedObject(), NativeMethods.SPIF_UPDATEINIFILE);
            if (!ret)
            {
                throw new Exception("Failed to set mouse acceleration");
            }
        }

        /// <summary>
        /// Runs after the checkbox has toggled, so the alert check sees the new state.
        /// </summary>
        private void MouseAcceleration_Click(object sender, EventArgs e)
        {
            SetAlertPanelVisibility();
        }

        /// <summary>
        /// Writes "true" or "false" into the device's MouseWheelInertia element. If the element is
        /// missing, it is created under the device's Settings node, which GetSettingsNode builds on
        /// demand. The file is then saved at once.
        /// </summary>
        private void EnableInertia_CheckedChanged(object sender, EventArgs e)
        {
            XmlNode node = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(string.Format(@"//Devices/Device[ProductID='{0}'][Name!='Euclid']/Settings/MouseWheelInertia", deviceID));
            if (node == null)
            {
                node = XMLDocs.globalUserDoc.CreateNode(XmlNodeType.Element, "MouseWheelInertia", null);
                GetSettingsNode().AppendChild(node);
            }
            node.InnerText = EnableInertia.Checked ? "true" : "false";
            XMLDocs.globalUserDoc.Save(globalUserDocPath);
        }

        private void PollingRateRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Each radio button in the group raises this event on check and on uncheck. Only the
            // newly checked one writes, so a change of rate saves exactly once.
            if ((sender as FlatRadioButton).Checked)
            {
                XmlNode node = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(string.Format(@"//Devices/Device[ProductID='{0}'][Name!='Euclid']/Settings/UpdateRate", deviceID));
                if (node == null)
                {
                    node = XMLDocs.globalUserDoc.CreateNode(XmlNodeType.Element, "UpdateRate", null);
                    GetSettingsNode().AppendChild(node);
                }
                // The button's Name ("125", "250", "500" or "1000") is stored as the UpdateRate
                // value. LoadPollingRate matches on that same Name.
                node.InnerText = (sender as FlatRadioButton).Name;
                XMLDocs.globalUserDoc.Save(globalUserDocPath);
            }
        }

        /// <summary>
        /// Same pattern as EnableInertia_CheckedChanged, for the LiftDetection element.
        /// </summary>
        private void LiftDetection_CheckedChanged(object sender, EventArgs e)
        {
            XmlNode node = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(string.Format(@"//Devices/Device[ProductID='{0}'][Name!='Euclid']/Settings/LiftDetection", deviceID));
            if (node == null)
            {
                node = XMLDocs.globalUserDoc.CreateNode(XmlNodeType.Element, "LiftDetection", null);
                GetSettingsNode().AppendChild(node);
            }
            node.InnerText = LiftDetection.Checked ? "true" : "false";
            XMLDocs.globalUserDoc.Save(globalUserDocPath);
        }

        protected override void MinimizeBtn_Click(object sender, EventArgs e)
        {
            base.MinimizeBtn_Click(sender, e);
        }

        private void OK_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Clicking or double-clicking the label toggles the checkbox, which applies the system
        /// change through CheckedChanged. The alert visibility is then checked again.
        /// </summary>
        private void MouseAccelerationLabel_Click(object sender, EventArgs e)
        {
            MouseAcceleration.Checked = !MouseAcceleration.Checked;
            SetAlertPanelVisibility();
        }

        private void EnableInertiaLabel_Click(object sender, EventArgs e)
        {
            EnableInertia.Checked = !EnableInertia.Checked;
        }

        private void LiftDetectionLabel_Click(object sender, EventArgs e)
        {
            LiftDetection.Checked = !LiftDetection.Checked;
        }

        /// <summary>
        /// Turns acceleration off through the checkbox handler and sets mouse speed 10. Speed 10 is
        /// the highest value SetAlertPanelVisibility treats as recommended.
        /// </summary>
        private void FixIt_Click(object sender, EventArgs e)
        {
            MouseAcceleration.Checked = false;

            bool ret = NativeMethods.SystemParametersInfo(NativeMethods.SPI_SETMOUSESPEED, 0, (IntPtr)10, NativeMethods.SPIF_UPDATEINIFILE);
            if (!ret)
            {
                throw new Exception("Failed to set mouse speed");
            }

            // The button is hidden during the fade so it can't be clicked again, and it is shown
            // again when the fade ends.
            FixIt.Visible = false;

            // 2000 ms in 100 steps gives a 20 ms timer interval.
            int duration = 2000;
            int steps = 100;
            Timer t = new Timer();
            t.Interval = duration / steps;
            Color labelForeColor = SpeedNotRecommendedLabel.ForeColor;

            int currentStep = 0;
            // The lambda captures currentStep, t and the original label color, so each click runs
            // its own timer, which stops and disposes itself.
            t.Tick += (arg1, arg2) =>
            {
                if (currentStep >= steps)
                {
                    // Final tick: the panel is hidden and its transparency, button and label color
                    // are reset, so it looks right if it is shown again.
                    AlertPanel.Visible = false;
                    AlertPanel.Transparency = 1;
                    FixIt.Visible = true;
                    SpeedNotRecommendedLabel.ForeColor = labelForeColor;
                    t.Stop();
                    t.Dispose();
                }
                else
                {
                    // progress falls from 1.0 to 0.01 over steps 0–99. The label gray rises from 0
                    // (black) through 125 at step 50 to 247 at step 99, and the panel's
                    // transparency follows progress.
                    double progress = (double)(steps - currentStep) / (double)steps;
                    int colorValue = (int)((1 - progress) * 250);
                    SpeedNotRecommendedLabel.ForeColor = Color.FromArgb(colorValue, colorValue, colorValue);
                    AlertPanel.Transparency = progress;
                    currentStep++;
                }
            };
            t.Start();
        }

        private void Defaults_Click(object sender, EventArgs e)
        {
            // Restores 3 lines. Setting Lines false and then true makes CheckedChanged fire with
            // Checked true even if Lines was already checked, so the system value is written as 3.
            WheelOptions.OwnerDrawText = "3";

            Lines.Checked = false;
            Lines.Checked = true;

            // Called directly with null arguments. It uses neither, and it turns acceleration off,
            // sets speed 10 and starts the fade.
            FixIt_Click(null, null);

            // The device's own overrides are removed. The loaders then fall back through GetNode
            // to the parent device or the defaults document. Each loader runs only if its node
            // existed.
            XmlNode node = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(string.Format(@"//Devices/Device[ProductID='{0}'][Name!='Euclid']/Settings/MouseWheelInertia", deviceID));
            if (node != null)
            {
                node.ParentNode.RemoveChild(node);
                LoadWheelInertia();
            }

            node = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(string.Format(@"//Devices/Device[ProductID='{0}'][Name!='Euclid']/Settings/LiftDetection", deviceID));
            if (node != null)
            {
                node.ParentNode.RemoveChild(node);
                LoadLiftDetection();
            }

            node = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(string.Format(@"//Devices/Device[ProductID='{0}'][Name!='Euclid']/Settings/UpdateRate", deviceID));
            if (node != null)
            {
                node.ParentNode.RemoveChild(node);
                LoadPollingRate();
            }
            // A single save after all removals, so the watcher sees the changes together.
            XMLDocs.globalUserDoc.Save(globalUserDocPath);
        }

        /// <summary>
        /// FileSystemWatcher raises this on a worker thread. Invoke runs the reload on the UI
        /// thread, and events are switched off during the reload so it is not entered again.
        /// Exceptions are logged, not rethrown.
        /// </summary>
        private void OnGlobalUserChanged(object source, FileSystemEventArgs e)
        {
            globalUserFileWatcher.EnableRaisingEvents = false;
            try
            {
                Invoke((MethodInvoker)delegate { LoadUserConfig(); });
            }
            catch (Exception ex)
            {
                Log.Message(string.Format("Exception: {0}", ex.Message), true);
            }
            globalUserFileWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// The label's Tag, set in the designer, holds the radio button it stands for.
        /// </summary>
        private void RadioButtonLabel_Click(object sender, EventArgs e)
        {
            ((sender as Label).Tag as FlatRadioButton).Checked = true;
        }

        /// <summary>
        /// Acts only for the newly checked button. Screen writes -1 to SPI_SETWHEELSCROLLLINES
        /// (page scrolling) and disables WheelOptions. Lines re-enables it and writes the displayed
        /// number, if there is one.
        /// </summary>
        private void ScrollingSizeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as FlatRadioButton).Checked)
            {
                if (sender == Screen)
                {
                    WheelOptions.Enabled = false;
                    bool ret = NativeMethods.SystemParametersInfo(NativeMethods.SPI_SETWHEELSCROLLLINES, -1, IntPtr.Zero, NativeMethods.SPIF_UPDATEINIFILE);
                    if (!ret)
                    {
                        throw new Exception("Failed to set scroll line number");
                    }
                }
                else
                {
                    WheelOptions.Enabled = true;
                    if (!string.IsNullOrEmpty(WheelOptions.OwnerDrawText))
                    {
                        bool ret = NativeMethods.SystemParametersInfo(NativeMethods.SPI_SETWHEELSCROLLLINES, Convert.ToInt32(WheelOptions.OwnerDrawText), IntPtr.Zero, NativeMethods.SPIF_UPDATEINIFILE);
                        if (!ret)
                        {
                            throw new Exception("Failed to set scroll line number");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A click while editing commits the edit. A mouse click within the rightmost 24 px opens
        /// the flyout; for the 52 px button that means X &gt;= 28. Any other click, including a
        /// Click raised without MouseEventArgs, enters keyboard mode.
        /// </summary>
        private void WheelOptions_Click(object sender, EventArgs e)
        {
            if (keyboardInput)
            {
                ChangeKeyboardInputMode(false);
            }
            else if (e is MouseEventArgs && (e as MouseEventArgs).X >= WheelOptions.Width - 24)
            {
                WheelOptions.FlyoutActive = true;
                // Puts the flyout 9 px to the right of the button, vertically centered minus 13
                // px. The point is converted to screen coordinates and passed through
                // MainPanel.CheckScreenEdges.
                flyoutForm.Location = MainPanel.CheckScreenEdges(ScrollingSizePanel.PointToScreen(new Point(WheelOptions.Right + 9, WheelOptions.Top + WheelOptions.Height / 2 - 13)), flyoutForm.Size, this);
                flyoutForm.SetRegion();
                // Preselects the current value and scrolls to it before the flyout is shown.
                flyoutForm.customTree.SelectNode(WheelOptions.OwnerDrawText);
                flyoutForm.ScrollToSelection();
                flyoutForm.Show(this);
            }
            else
            {
                ChangeKeyboardInputMode(true);
            }
        }

        /// <summary>
        /// The node's Text is shown on the button and its Name is applied as the line count. Both
        /// come from the same scrollingLines number.
        /// </summary>
        void flyOutTree_NodeMouseClick(object sender, CommandSelectEventArgs e)
        {
            flyoutForm.Hide();

            WheelOptions.OwnerDrawText = e.Node.Text;

            bool ret = NativeMethods.SystemParametersInfo(NativeMethods.SPI_SETWHEELSCROLLLINES, Convert.ToInt32(e.Node.Name), IntPtr.Zero, NativeMethods.SPIF_UPDATEINIFILE);
            if (!ret)
            {
                throw new Exception("Failed to set scroll line number");
            }
        }

        /// <summary>
        /// Clears the split-button flyout state when the flyout loses activation, for example after
        /// a pick or a click elsewhere.
        /// </summary>
        protected void FlyoutForm_Deactivate(object sender, EventArgs e)
        {
            WheelOptions.FlyoutActive = false;
        }

        /// <summary>
        /// Static, so it can be called without a form. It writes the zero mouse triple (what
        /// LoadConfig reads as unchecked) and 3 scroll lines. Failures are only logged.
        /// </summary>
        internal static void ResetSystemStoredSettings()
        {
            int[] lpSysParArr = new int[3];
            GCHandle GCh = GCHandle.Alloc(lpSysParArr, GCHandleType.Pinned);
            bool ret = NativeMethods.SystemParametersInfo(NativeMethods.SPI_SETMOUSE, 0, GCh.AddrOfPinnedObject(), NativeMethods.SPIF_UPDATEINIFILE);
            if (!ret)
            {
                Log.Message("Failed to reset mouse acceleration", true);
            }

            ret = NativeMethods.SystemParametersInfo(NativeMethods.SPI_SETWHEELSCROLLLINES, 3, IntPtr.Zero, NativeMethods.SPIF_UPDATEINIFILE);
            if (!ret)
            {
                Log.Message("Failed to reset scroll line number", true);
            }
        }

        /// <summary>
        /// Loads the system-backed controls, then the alert panel, then the XML-backed controls.
        /// Any failed system read throws.
        /// </summary>
        private void LoadConfig()
        {
            int[] lpSysParArr = new int[3];
            GCHandle GCh = GCHandle.Alloc(lpSysParArr, GCHandleType.Pinned);
            bool ret = NativeMethods.SystemParametersInfo(NativeMethods.SPI_GETMOUSE, 0, GCh.AddrOfPinnedObject(), 0);
            if (!ret)
            {
                throw new Exception("Failed to get mouse acceleration");
            }
            // The handler is detached so that showing the current state does not call SPI_SETMOUSE
            // again.
            MouseAcceleration.CheckedChanged -= MouseAcceleration_CheckedChanged;
            if (lpSysParArr[0] == 6 && lpSysParArr[1] == 10 && lpSysParArr[2] == 1)
            {
                MouseAcceleration.CheckState = CheckState.Checked;
            }
            else if (lpSysParArr[0] == 0 && lpSysParArr[1] == 0 && lpSysParArr[2] == 0)
            {
                MouseAcceleration.CheckState = CheckState.Unchecked;
            }
            else
            {
                // Any triple other than the two this class writes shows as indeterminate.
                // SetAlertPanelVisibility counts that as not unchecked and shows the alert.
                MouseAcceleration.CheckState = CheckState.Indeterminate;
            }
            MouseAcceleration.CheckedChanged += MouseAcceleration_CheckedChanged;

            int[] scrollLines = new int[1];
            GCh = GCHandle.Alloc(scrollLines, GCHandleType.Pinned);
            ret = NativeMethods.SystemParametersInfo(NativeMethods.SPI_GETWHEELSCROLLLINES, 0, GCh.AddrOfPinnedObject(), 0);
            if (!ret)
            {
                throw new Exception("Failed to get scroll lines number");
            }
            // -1 means page scrolling, so Screen is checked. Any other count checks Lines and
            // shows the number. In both branches the handler is detached, so nothing is written
            // back.
            if (scrollLines[0] == -1)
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
                WheelOptions.OwnerDrawText = scrollLines[0].ToString();
            }

            SetAlertPanelVisibility();

            LoadUserConfig();
        }

        /// <summary>
        /// Shown when the system speed is above 10 or acceleration is checked or indeterminate. For
        /// example, speed 12 with acceleration off shows it, and speed 10 with acceleration off
        /// hides it.
        /// </summary>
        private void SetAlertPanelVisibility()
        {
            int[] lpSysParArr = new int[1];
            GCHandle GCh = GCHandle.Alloc(lpSysParArr, GCHandleType.Pinned);
            bool ret = NativeMethods.SystemParametersInfo(NativeMethods.SPI_GETMOUSESPEED, 0, GCh.AddrOfPinnedObject(), 0);
            if (!ret)
            {
                throw new Exception("Failed to get mouse speed");
            }
            AlertPanel.Visible = (lpSysParArr[0] > 10) || MouseAcceleration.CheckState != CheckState.Unchecked;
        }

        /// <summary>
        /// Refreshes the three XML-backed controls. Also called when the file watcher fires.
        /// </summary>
        private void LoadUserConfig()
        {
            LoadWheelInertia();
            LoadLiftDetection();
            LoadPollingRate();
        }

        private void LoadWheelInertia()
        {
            XmlNode node = GetNode("MouseWheelInertia");
            EnableInertia.CheckedChanged -= EnableInertia_CheckedChanged;
            // A missing node and any text other than "true" (case-insensitive) both give
            // unchecked.
            EnableInertia.Checked = node != null && node.InnerText.ToLower() == "true";
            EnableInertia.CheckedChanged += EnableInertia_CheckedChanged;
        }

        private void LoadLiftDetection()
        {
            XmlNode node = GetNode("LiftDetection");
            LiftDetection.CheckedChanged -= LiftDetection_CheckedChanged;
            LiftDetection.Checked = node != null && node.InnerText.ToLower() == "true";
            LiftDetection.CheckedChanged += LiftDetection_CheckedChanged;
        }

        private void LoadPollingRate()
        {
            // With no node the value is "", which matches no button name, so all four buttons end
            // unchecked.
            XmlNode node = GetNode("UpdateRate");
            string val = node != null ? node.InnerText : "";
            // The panel holds the four buttons in the order 125, 250, 500, 1000. Buttons before
            // the match are unchecked and the matching one is checked without firing its handler.
            // The loop stops there, so buttons after the match are left as they are. For "500"
            // that means 125 and 250 are unchecked and 1000 is not touched.
            foreach (Control control in PollingRatePanel.Controls)
            {
                if (control is FlatRadioButton)
                {
                    if (control.Name == val)
                    {
                        (control as FlatRadioButton).CheckedChanged -= PollingRateRadioButton_CheckedChanged;
                        (control as FlatRadioButton).Checked = true;
                        (control as FlatRadioButton).CheckedChanged += PollingRateRadioButton_CheckedChanged;
                        break;
                    }
                    else
                    {
                        (control as FlatRadioButton).Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Lookup order: the user document by ProductID, then the user document by parent device
        /// name, then the defaults document in the same two ways. It returns null if none match.
        /// The Name!='Euclid' filter leaves out an entry named Euclid that shares the ProductID.
        /// </summary>
        private XmlNode GetNode(string nodeName)
        {
            string parentID = MainPanel.GetDeviceParentName(deviceID);
            XmlNode node = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(string.Format(@"//Devices/Device[ProductID='{0}'][Name!='Euclid']/Settings/{1}", deviceID, nodeName));
            if (node == null)
            {
                node = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(string.Format(@"//Devices/Device[Name='{0}']/Settings/{1}", parentID, nodeName));
            }
            if (node == null)
            {
                node = XMLDocs.globalDefDoc.DocumentElement.SelectSingleNode(string.Format(@"//Devices/Device[ProductID='{0}'][Name!='Euclid']/Settings/{1}", deviceID, nodeName));
            }
            if (node == null)
            {
                node = XMLDocs.globalDefDoc.DocumentElement.SelectSingleNode(string.Format(@"//Devices/Device[Name='{0}']/Settings/{1}", parentID, nodeName));
            }

            return node;
        }

        /// <summary>
        /// Makes sure that Devices, this device's Device and its Settings exist in the user
        /// document, creating each missing level, and returns the Settings node for the setters to
        /// append to.
        /// </summary>
        private XmlNode GetSettingsNode()
        {
            XmlNode devices = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode("//Devices");
            if (devices == null)
            {
                devices = XMLDocs.globalUserDoc.CreateNode(XmlNodeType.Element, "Devices", null);
                XMLDocs.globalUserDoc.DocumentElement.AppendChild(devices);
            }

            XmlNode node = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(string.Format(@"//Devices/Device[ProductID='{0}'][Name!='Euclid']", deviceID));
            if (node == null)
            {
                string devicePath = MainPanel.GetDeviceParentName(deviceID);
                // A new Device entry copies Name and VendorID from XMLDocs.baseDoc and records the
                // parent name in InheritsFrom. It is parsed from a string and appended under
                // Devices.
                string deviceName = XMLDocs.baseDoc.DocumentElement.SelectSingleNode(string.Format(@"//Devices/Device[ProductID='{0}'][Name!='Euclid']/Name", deviceID)).InnerText;
                string deviceVendorID = XMLDocs.baseDoc.DocumentElement.SelectSingleNode(string.Format(@"//Devices/Device[ProductID='{0}'][Name!='Euclid']/VendorID", deviceID)).InnerText;
                string newNode =
                    $"<Device><Name>{deviceName}</Name><VendorID>{deviceVendorID}</VendorID><ProductID>{deviceID}</ProductID><InheritsFrom>{devicePath}</InheritsFrom></Device>";
                node = XMLDocs.globalUserDoc.ReadNode(XmlReader.Create(new StringReader(newNode)));
                XMLDocs.globalUserDoc.DocumentElement["Devices"].AppendChild(node);
            }

            XmlNode settings = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(string.Format(@"//Devices/Device[ProductID='{0}'][Name!='Euclid']/Settings", deviceID));
            if (settings == null)
            {
                settings = XMLDocs.globalUserDoc.CreateNode(XmlNodeType.Element, "Settings", null);
                node.AppendChild(settings);
            }

            return settings;
        }

        /// <summary>
        /// Entering saves the current text, clears the display, marks the button focused and
        /// subscribes KeyDown. It also clears ActiveControl so that no child control keeps keyboard
        /// focus.
        /// </summary>
        private void ChangeKeyboardInputMode(bool enableInput)
        {
            keyboardInput = enableInput;
            if (enableInput)
            {
                currentWheelOptionsText = WheelOptions.OwnerDrawText;
                WheelOptions.OwnerDrawText = "";
                WheelOptions.Focus = true;
                this.KeyDown += EuclidAdvancedSettings_KeyDown;
                ActiveControl = null;
            }
            else
            {
                // Leaving unsubscribes KeyDown. Empty or zero input restores the saved text and
                // returns early, so nothing is written. Otherwise the number is applied to the
                // system.
                WheelOptions.Focus = false;
                this.KeyDown -= EuclidAdvancedSettings_KeyDown;

                if (string.IsNullOrEmpty(WheelOptions.OwnerDrawText))
                {
                    WheelOptions.OwnerDrawText = currentWheelOptionsText;
                    return;
                }
                else
                {
                    int scrollLinesNumber = Convert.ToInt32(WheelOptions.OwnerDrawText);
                    if (scrollLinesNumber == 0)
                    {
                        WheelOptions.OwnerDrawText = currentWheelOptionsText;
                        return;
                    }
                    else
                    {
                        bool ret = NativeMethods.SystemParametersInfo(NativeMethods.SPI_SETWHEELSCROLLLINES, scrollLinesNumber, IntPtr.Zero, NativeMethods.SPIF_UPDATEINIFILE);
                        if (!ret)
                        {
                            throw new Exception("Failed to set scroll line number");
                        }
                    }
                }
            }
            // Repaints after a value is committed or keyboard mode starts. The early returns skip
            // this repaint.
            WheelOptions.Invalidate();
        }
    }
}
