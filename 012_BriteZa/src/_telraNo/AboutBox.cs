/*
 * Shows an about panel that reads software versions, update status and a device list from shared
 * XML documents held by XMLDocs, and keeps them current. The constructor sets localized label
 * text, loads the auto-check setting, calls UpdateStatus and FillDeviceList once, and sizes
 * controls from their measured text. While the panel is open, Load subscribes both methods to the
 * main panel's service-state change event, and FormClosing removes them. The device rows live in
 * DevicePanel inside the fixed-height panel1, and scrolling works by moving DevicePanel's Top
 * through the custom scrollbar. Clicking the update link or a discontinued-device marker opens a
 * URL with Process.Start, and the check button posts a registered window message to a window found
 * by its title.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace _telraNo {

    public partial class AboutBox : SingleBorderPanel {

        /// <summary>
        /// CheckUpdateBtn_Click looks up this title with FindWindow, and the message is only posted
        /// if a top-level window with exactly this title exists.
        /// </summary>
        private const string DriverWindowName = "Spaceware Driver Window";
        /// <summary>
        /// This is the row height for each device line and the step added to the y offset per shown
        /// device, so three shown devices make DevicePanel 60 pixels tall.
        /// </summary>
        private const int LabelHeight = 20;

        /// <summary>
        /// It is copied from the designer color in the constructor so that MouseLeave can restore
        /// it after a hover.
        /// </summary>
        readonly private Color _linkRegularColor;
        readonly private Color _linkHoverColor = Color.Black;

        /// <summary>
        /// Keys are the device's index among all Device nodes, the same int stored in the Tag of
        /// its icon and label, so the mouse handlers can find the pair from either control.
        /// </summary>
        private Dictionary<int, DiscontinuedDevice> _discontinuedDevices = new Dictionary<int, DiscontinuedDevice>();

        /// <summary>
        /// Holds the last parsed update status, which stays Status_Unknown until the state document
        /// holds a Status text matching one of the enum names.
        /// </summary>
        private Status _status = Status.Status_Unknown;

        /// <summary>
        /// Holds the inner XML of the DeviceInfoList node last rendered, which FillDeviceList
        /// compares against to skip rebuilding an unchanged list. Null at start forces the first
        /// build.
        /// </summary>
        private string _deviceInfoList = null;

        /// <summary>
        /// Keeps the product ID together with the warning icon and label made for one discontinued
        /// device, so the hover and click handlers can restyle them together and build the link.
        /// </summary>
        private class DiscontinuedDevice
        {
            public string PID { get; set; }
            public PictureBox Icon { get; set; }
            public Label Label { get; set; }

            public DiscontinuedDevice(string pid)
            {
                PID = pid;
            }
        }

        /// <summary>
        /// Reads the version text from the service state document on every access and returns an
        /// empty string when the node is absent. The discontinued-device URL also uses this value.
        /// </summary>
        public static string _obviRoWinCoreVersion {
            get {
                XmlNode versionNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(@"//_obviRoWinCoreInfo/Version");
                return versionNode != null ? versionNode.InnerText : "";
            }
        }

        public static string _obviRoWareVersion {
            get {
                XmlNode versionNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(@"//_obviRoWareInfo/Version");
                return versionNode != null ? versionNode.InnerText : "";
            }
        }

        /// <summary>
        /// Values are parsed by name, not by number: Enum.IsDefined and Enum.Parse get the node's
        /// text, so the XML must contain strings like "Status_UpToDate". The same name is also the
        /// resource key for the status text.
        /// </summary>
        enum Status
        {
            Status_Unknown = -1,
            Status_Disabled = 0,
            Status_Enabled,
            Status_UpdateAvailable,
            Status_UpToDate,
            Status_Error,
            Status_ShowString
        }

        public AboutBox() {
            InitializeComponent();

            // This must run after InitializeComponent, which sets the designer link color that
            // this field keeps.
            _linkRegularColor = UpdateLink.ForeColor;

            //Draw the lable text with embedded string
            WindowName.Text = EmbeddedResources.GetString("_obviRoWare");
            VersionsLabel.Text = EmbeddedResources.GetString("SoftwareVersions");
            _obviRoWareVerLabel.Text = EmbeddedResources.GetString("_obviRoWareVer");
            _obviRoWinCoreVerLabel.Text = EmbeddedResources.GetString("_obviRoWinCoreVer");
            UpdateCheckLabel.Text = EmbeddedResources.GetString("UpdateCheck");
            CheckUpdateBtn.Text = EmbeddedResources.GetString("CheckForUpdate");
            DevicesLabel.Text = EmbeddedResources.GetString("Devices");
            Copyright.Text = EmbeddedResources.GetString("Copyright");
            OK.Text = EmbeddedResources.GetString("CloseStr");

            //Draw the version values
            _obviRoWareVer.Text = _obviRoWareVersion;
            _obviRoWinCoreVer.Text = _obviRoWinCoreVersion;




            // The setting is looked up with fallbacks in order: the user's AutoCheckForUpdates,
            // then the user's InstallerAutoCheckForUpdates, then AutoCheckForUpdates in the
            // default document.
            XmlNode updateCheckBox = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(@"//Settings/AutoCheckForUpdates");
            if (updateCheckBox == null) updateCheckBox = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(@"//Settings/InstallerAutoCheckForUpdates");

            if (updateCheckBox == null) updateCheckBox = XMLDocs.globalDefDoc.DocumentElement.SelectSingleNode(@"//Settings/AutoCheckForUpdates");

            // The handler is detached while the stored value loads, so setting Checked here does
            // not write the same value back and save the user document.
            UpdateCheckBox.CheckedChanged -= UpdateCheckBox_CheckedChanged;
            UpdateCheckBox.Checked = bool.Parse(updateCheckBox.InnerText);
            UpdateCheckBox.CheckedChanged += UpdateCheckBox_CheckedChanged;

            // Cleared first, so if UpdateStatus finds no valid status node the label stays empty
            // and the link stays hidden.
            UpdateStatusLabel.Text = string.Empty;
            UpdateLink.Visible = false;
            UpdateStatus();

            //set elements width and position
            OK.Width = OK.MeasureText().Width + 60;
            // The right edge stays at x=420 while the width follows the localized text; for
            // example, text 40 px wide gives Width 100 and Left 320.
            OK.Left = 420 - OK.Width;

            // Each value label starts just after its measured caption, overlapping it by 3 pixels.
            _obviRoWareVer.Left = _obviRoWareVerLabel.Left + _obviRoWareVerLabel.MeasureText().Width - 3;
            _obviRoWinCoreVer.Left = _obviRoWinCoreVerLabel.Left + _obviRoWinCoreVerLabel.MeasureText().Width - 3;
            CheckUpdateBtn.Width = CheckUpdateBtn.MeasureText().Width + 14;

            FillDeviceList();
        }

        /// <summary>
        /// Refreshes the status line from SoftwareUpdateInfo, both from the constructor and on each
        /// service-state change. If the status node is missing or its text is no enum name, nothing
        /// changes and the previous text stays.
        /// </summary>
        private void UpdateStatus()
        {
            XmlNode statusNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(@"//SoftwareUpdateInfo/Status");
            if (statusNode != null && Enum.IsDefined(typeof(Status), statusNode.InnerText))
            {
                _status = (Status)Enum.Parse(typeof(Status), statusNode.InnerText);
                UpdateStatusLabel.Text = EmbeddedResources.GetString(_status.ToString());

                // For Status_ShowString, the resource text set just above is replaced by the
                // literal StatusString from the document, or by an empty string if that node is
                // absent.
                if (_status == Status.Status_ShowString)
                {
                    XmlNode statusStringNode =
                        XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(
                            @"//SoftwareUpdateInfo/StatusString");
                    UpdateStatusLabel.Text = statusStringNode != null ? statusStringNode.InnerText : string.Empty;
                }

                // Only Status_UpdateAvailable shows the link and bolds the status text; any other
                // valid status hides the link and sets the regular style again.
                bool show = _status == Status.Status_UpdateAvailable;
                UpdateLink.Visible = show;
                UpdateStatusLabel.Font = new Font(UpdateStatusLabel.Font, show ? FontStyle.Bold : FontStyle.Regular);
                if (show)
                {
                    XmlNode availableVersionNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(@"//SoftwareUpdateInfo/AvailableVersion");
                    UpdateLink.Text = availableVersionNode != null ? availableVersionNode.InnerText : string.Empty;
                    // The link is placed right after the status text, measured after the bold font
                    // is applied, so the offset matches the wider bold text.
                    UpdateLink.Left = UpdateStatusLabel.Left + UpdateStatusLabel.MeasureText().Width - 3;
                    UpdateLink.Width = UpdateLink.MeasureText().Width;
                }
            }
        }

        /// <summary>
        /// Rebuilds the device rows from DeviceInfoList, one row per Device whose ShowInGUI is
        /// true. It then sets DevicePanel's height to the total of the rows, which triggers
        /// DevicePanel_SizeChanged to update scrolling.
        /// </summary>
        private void FillDeviceList()
        {
            XmlNode deviceInfoListNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(@"//DeviceInfoList");

            if (_deviceInfoList == deviceInfoListNode.InnerXml)
                return;

            _deviceInfoList = deviceInfoListNode.InnerXml;
            // The dictionary and the controls are cleared together, so no stale index points to a
            // removed control.
            _discontinuedDevices.Clear();
            DevicePanel.Controls.Clear();
            XmlNodeList deviceNodes = deviceInfoListNode.SelectNodes("Device");
            if (deviceNodes == null)
                return;
            int yCoordinates = 0;

            for (var i = 0; i < deviceNodes.Count; ++i)
            {
                // Hidden devices are skipped before yCoordinates advances, so they leave no gap,
                // but the key i still counts them, so the keys can skip numbers.
                if (!bool.Parse(deviceNodes[i]["ShowInGUI"].InnerText))
                    continue;

                string productID = deviceNodes[i]["ProductID"].InnerText;
                string name = deviceNodes[i]["Name"].InnerText;
                string fw = deviceNodes[i]["FirmwareVersion"] != null ? deviceNodes[i]["FirmwareVersion"].InnerText : null;
                string sn = deviceNodes[i]["SerialNumber"] != null ? deviceNodes[i]["SerialNumber"].InnerText : null;
                Label deviceName = CreateLabel(name, FontStyle.Bold);
                deviceName.Location = new Point(0, yCoordinates);
                Label fwSn = CreateLabel(FormatInfo(fw, sn), FontStyle.Regular);
                // The firmware and serial text starts after the bold name, overlapping it by 3
                // pixels as the version lines do.
                fwSn.Location = new Point(deviceName.Right - 3, yCoordinates);
                DevicePanel.Controls.Add(fwSn);
                DevicePanel.Controls.Add(deviceName);

                // Any Discontinued child marks the device, whatever its content. The row then gets
                // a grey warning icon and a label after the info text, both with the same handlers
                // and Tag i.
                if (deviceNodes[i]["Discontinued"] != null)
                {
                    DiscontinuedDevice dxd = new DiscontinuedDevice(productID);
                    dxd.Icon = new PictureBox();
                    dxd.Icon.Image = Resource.SmartUI_Icon_warning_grey;
                    dxd.Icon.Size = dxd.Icon.Image.Size;
                    dxd.Icon.Cursor = Cursors.Hand;
                    dxd.Icon.MouseEnter += DiscontinuedDevice_MouseEnter;
                    dxd.Icon.MouseLeave += DiscontinuedDevice_MouseLeave;
                    dxd.Icon.MouseClick += DiscontinuedDevice_Click;
                    // The icon sits one pixel lower than the row's text.
                    dxd.Icon.Location = new Point(fwSn.Right + 6, yCoordinates + 1);
                    dxd.Icon.Tag = i;

                    dxd.Label = CreateLabel(EmbeddedResources.GetString("DiscontinuedDevice"), FontStyle.Regular);
                    dxd.Label.Height = 16;
                    dxd.Label.Cursor = Cursors.Hand;
                    dxd.Label.MouseEnter += DiscontinuedDevice_MouseEnter;
                    dxd.Label.MouseLeave += DiscontinuedDevice_MouseLeave;
                    dxd.Label.MouseClick += DiscontinuedDevice_Click;
                    dxd.Label.Location = new Point(dxd.Icon.Right, yCoordinates);
                    dxd.Label.Tag = i;

                    _discontinuedDevices.Add(i, dxd);

                    DevicePanel.Controls.Add(dxd.Icon);
                    DevicePanel.Controls.Add(dxd.Label);
                }

                yCoordinates += LabelHeight;
            }
            DevicePanel.Height = yCoordinates;
        }

        /// <summary>
        /// Builds the bracketed suffix from whichever values are non-empty: "(FW: 1.2 / PID: 123)"
        /// with both, "(FW: 1.2)" or "(PID: 123)" with one, and an empty string with neither. The
        /// serial number is shown after "PID:".
        /// </summary>
        private string FormatInfo(string firmwareVersion, string serialNumber)
        {
            if (string.IsNullOrEmpty(serialNumber))
            {
                if (string.IsNullOrEmpty(firmwareVersion))
                    return "";
                else
                    return string.Format("(FW: {0})", firmwareVersion);
            }

            if (string.IsNullOrEmpty(firmwareVersion))
                return string.Format("(PID: {0})", serialNumber);
            else
                return string.Format("(FW: {0} / PID: {1})", firmwareVersion, serialNumber);
        }

        /// <summary>
        /// Creates each device-row label with a fixed font and grey color and a width fitted to its
        /// text. It also routes MouseDown to the panel's drag handler.
        /// </summary>
        private Label CreateLabel(string text, FontStyle fontStyle)
        {
            Label label = new Label();
            label.Font = new Font("Tahoma", 12f, fontStyle, GraphicsUnit.Pixel);
            label.ForeColor = Color.FromArgb(126, 126, 126);
            label.MouseDown += AboutBox_MouseDown;
            label.TextAlign = ContentAlignment.TopLeft;
            label.Text = text;
            label.Height = LabelHeight;
            label.Width = label.MeasureText().Width;
            return label;
        }

        #region Event handlers

        /// <summary>
        /// Service-state tracking is switched on and both refresh methods are subscribed only once
        /// the panel loads, and FormClosing removes them so a closed panel is no longer updated.
        /// </summary>
        private void AboutBox_Load(object sender, EventArgs e) {
            App.MainPanel.TrackServiceStateUpdates(true);
            App.MainPanel.OnServiceStateChanged += UpdateStatus;
            App.MainPanel.OnServiceStateChanged += FillDeviceList;
        }

        private void AboutBox_FormClosing(object sender, FormClosingEventArgs e) {
            App.MainPanel.OnServiceStateChanged -=UpdateStatus;
            App.MainPanel.OnServiceStateChanged -= FillDeviceList;
        }

        private void OK_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Every label and panel routes MouseDown here, so pressing anywhere on the background goes
        /// to BaseMouseDown of SingleBorderPanel.
        /// </summary>
        private void AboutBox_MouseDown(object sender, MouseEventArgs e) {
            BaseMouseDown(sender, e);
        }

        private void customScrollBar1_ScrollModified(object sender, ScrollEventArgs e) {
            // The scroll value is the number of pixels hidden above panel1, so DevicePanel moves
            // up by that amount.
            DevicePanel.Top = -e.NewValue;
        }

        private void panel1_MouseWheel(object sender, MouseEventArgs e) {
            if (customScrollBar1.Visible) {
                // Scrolls only when the list overflows; wheel down (negative Delta) passes 10 and
                // wheel up passes -10.
                customScrollBar1.MouseWheelRotated(e.Delta < 0 ? 10 : -10);
            }
        }

        /// <summary>
        /// When the list is taller than panel1, shows the scrollbar, and if a shrink left blank
        /// space below the last row, moves DevicePanel down so its bottom meets panel1's bottom.
        /// For example, with panel 80 and a list of 100 at Top -40, Bottom is 60, so Top becomes
        /// -20. Otherwise the list goes back to the top and the scrollbar is hidden.
        /// </summary>
        private void DevicePanel_SizeChanged(object sender, EventArgs e)
        {
            if (DevicePanel.Height > panel1.ClientSize.Height)
            {
                customScrollBar1.Visible = true;
                if (DevicePanel.Bottom < panel1.ClientSize.Height)
                {
                    DevicePanel.Top = panel1.ClientSize.Height - DevicePanel.Height;
                }
                customScrollBar1.SetScrollValues(-DevicePanel.Top, panel1.ClientSize.Height, DevicePanel.Height);
            }
            else
            {
                DevicePanel.Top = panel1.ClientRectangle.Top;
                customScrollBar1.Visible = false;
            }
        }

        private void DiscontinuedDevice_MouseEnter(object sender, EventArgs e)
        {
            int i = (int)(sender as Control).Tag;
            if (_discontinuedDevices.ContainsKey(i))
            {
                _discontinuedDevices[i].Icon.Image = Resource.SmartUI_Icon_warning_black;
                _discontinuedDevices[i].Label.ForeColor = Color.Black;
            }
        }

        private void DiscontinuedDevice_MouseLeave(object sender, EventArgs e)
        {
            int i = (int)(sender as Control).Tag;
            // Moving from one control to its partner fires MouseLeave on the first, so the hover
            // check keeps the highlight while the pointer is still on the icon or the label.
            if (!_discontinuedDevices.ContainsKey(i) || _discontinuedDevices[i].Icon.IsMouseHover() || _discontinuedDevices[i].Label.IsMouseHover())
                return;

            if (_discontinuedDevices.ContainsKey(i))
            {
                _discontinuedDevices[i].Icon.Image = Resource.SmartUI_Icon_warning_grey;
                _discontinuedDevices[i].Label.ForeColor = Color.FromArgb(128, 128, 128);
            }
        }

        private void DiscontinuedDevice_Click(object sender, MouseEventArgs e)
        {
            int i = (int)(sender as Control).Tag;
            if (_discontinuedDevices.ContainsKey(i))
            {
                // The URL comes from a resource template with the core version as {0} and the
                // device's product ID as {1}.
                string url = string.Format(Resource.DiscontinuedDeviceLinkTemplate, _obviRoWinCoreVersion, _discontinuedDevices[i].PID);
                System.Diagnostics.Process.Start(url);
            }
        }

        /// <summary>
        /// Writes the checkbox state to the user document's AutoCheckForUpdates, creating Settings
        /// and that node when they are absent. It saves only when the stored text is empty or
        /// differs, and writes lower-case "true" or "false".
        /// </summary>
        private void UpdateCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            XmlNode checkBoxValue = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(@"/Global/Settings/AutoCheckForUpdates");
            if (checkBoxValue == null)
            {
                checkBoxValue = XMLDocs.globalUserDoc.CreateNode(XmlNodeType.Element, "AutoCheckForUpdates", null);
                XmlNode settings = XMLDocs.globalUserDoc.DocumentElement.SelectSingleNode(@"/Global/Settings");
                if(settings == null)
                {
                    settings = XMLDocs.globalUserDoc.CreateNode(XmlNodeType.Element, "Settings", null);
                    XMLDocs.globalUserDoc.DocumentElement.AppendChild(settings);
                }
                settings.AppendChild(checkBoxValue);
            }
            if (string.IsNullOrEmpty(checkBoxValue.InnerText) || (bool.Parse(checkBoxValue.InnerText) != UpdateCheckBox.Checked))
            {
                checkBoxValue.InnerText = UpdateCheckBox.Checked.ToString().ToLower();
                App.MainPanel.SaveGlobalUserXML();
            }
        }

        /// <summary>
        /// The status is cleared at once, and a new result comes back through
        /// OnServiceStateChanged, which calls UpdateStatus. The message name comes from the state
        /// document, is registered system-wide, and is posted with wParam 1 and lParam 0. Nothing
        /// is sent if the node or the window is missing.
        /// </summary>
        private void CheckUpdateBtn_Click(object sender, EventArgs e)
        {
            UpdateStatusLabel.Text = string.Empty;
            UpdateLink.Visible = false;

            XmlNode checkUpdateMessageNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(@"//SoftwareUpdateInfo/CheckForUpdatesMessage");
            if (checkUpdateMessageNode != null)
            {
                IntPtr driverWindow = NativeMethods.FindWindow(null, DriverWindowName);
                if (driverWindow != IntPtr.Zero)
                {
                    int messageId = NativeMethods.RegisterWindowMessage(checkUpdateMessageNode.InnerText);
                    NativeMethods.PostMessage(driverWindow, messageId, new IntPtr((int) 1), IntPtr.Zero);
                }
            }
        }

        private void UpdateLink_MouseEnter(object sender, EventArgs e)
        {
            UpdateLink.ForeColor = _linkHoverColor;
        }

        private void UpdateLink_MouseLeave(object sender, EventArgs e)
        {
            UpdateLink.ForeColor = _linkRegularColor;
        }

        /// <summary>
        /// The UpdateURL is read from the state document at click time, so it reflects the latest
        /// service state.
        /// </summary>
        private void UpdateLink_Click(object sender, EventArgs e)
        {
            XmlNode urlNode = XMLDocs.serviceStateDoc.DocumentElement.SelectSingleNode(@"//SoftwareUpdateInfo/UpdateURL");
            if (urlNode != null)
                System.Diagnostics.Process.Start(urlNode.InnerText);
        }
        #endregion
    }
}
