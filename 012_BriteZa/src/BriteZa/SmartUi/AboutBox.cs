/*
 * Builds the About window's runtime content: localized texts, the two version strings, the
 * update-status line and a scrollable list of devices, drawn from the service-state XML, the user
 * global XML and App.ViewModel. The constructor does the one-time setup and then calls
 * UpdateStatus and FillDeviceList. Load subscribes to ServiceState.File.Changed and
 * App.ViewModel.DeviceListChanged, which call those two methods again, and FormClosing
 * unsubscribes. Device rows are child controls of DevicePanel, which sits inside the clipping
 * Panel. The custom scroll bar moves rows by shifting DevicePanel.Top. Discontinued-device rows
 * share hover and click handlers that find their entry through the integer in each control's Tag.
 */
namespace BriteZa.SmartUi
{
  #region Using Directives

  using Microsoft.Win32;

  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Drawing;
  using System.Reflection;
  using System.Windows.Forms;
  using System.Xml;

  using BriteZa.SmartUi.Explorer;
  using BriteZa.Win32.User32;

  using Label = System.Windows.Forms.Label;
  #endregion

  public partial class AboutBox : SingleBorderPanel
  {
    #region Private Enumeration

    /// <summary>
    /// The member names matter, not just the values: UpdateStatus parses the XML Status text by
    /// name and uses the same name as the resource key for the status text.
    /// </summary>
    private enum Status
    {
      Status_Unknown = -1,
      Status_Disabled,
      Status_Enabled,
      Status_UpdateAvailable,
      Status_UpToDate,
      Status_Error,
      Status_ShowString
    }

    #endregion

    #region Definitions

    /// <summary>
    /// Window title that CheckUpdateBtn_Click looks up with FindWindow to post the
    /// check-for-updates message.
    /// </summary>
    private const string DriverWindowName = "Spaceware Driver Window";
    /// <summary>
    /// Height of every created label and also the vertical step between device rows, so N visible
    /// devices give a DevicePanel height of N * 20.
    /// </summary>
    private const int LabelHeight = 20;
    #endregion

    #region Instance Members

    /// <summary>
    /// Captured in the constructor from UpdateLink's designer color and restored by
    /// Link_MouseLeave.
    /// </summary>
    private readonly Color linkRegularColor;
    private readonly Color linkHoverColor = Color.Black;
    /// <summary>
    /// Maps a row index to its discontinued-device controls; the same index is stored in the
    /// controls' Tag so the hover and click handlers can find the entry.
    /// </summary>
    private readonly Dictionary<int, DiscontinuedDevice> discontinuedDevices = new Dictionary<int, DiscontinuedDevice>();
    /// <summary>
    /// InnerXml of the last DeviceInfoList that was rendered; FillDeviceList skips the rebuild when
    /// it is unchanged.
    /// </summary>
    private string deviceInfoList;
    /// <summary>
    /// Stays Status_Unknown until UpdateStatus finds a Status node whose text names a member.
    /// </summary>
    private Status status = Status.Status_Unknown;

    #endregion

    #region Constructor

    public AboutBox()
    {
      InitializeComponent();

      SuspendLayout();

      //Analytics
      {
        // Shows the "not installed" label exactly when the analytics checkbox is hidden. The
        // checkbox's Visible is bound to AnalyticsInstalled in the designer, so AnalyticsInstalled
        // false hides the checkbox and the Format handler turns false into true for this label.
        // Never keeps the label from writing back.
        Binding visibiityBinding = new Binding("Visible", CollectDataCheckBox, "Visible", true, DataSourceUpdateMode.Never);
        visibiityBinding.Format += (sender, e) =>
        {
          e.Value = !(bool)e.Value;
        };
        AnalyticsNotInstalledLabel.DataBindings.Add(visibiityBinding);
        // Read before any hover can change it, so it holds the designer color.
        linkRegularColor = UpdateLink.ForeColor;
        AnalyticsNotInstalledLabel.Text = EmbeddedResources.GetString("AnalyticsNotInstalled");
        AnalyticsDataLabel.Text = EmbeddedResources.GetString("ShareAnalyticsData");
        CollectDataCheckLabel.Text = EmbeddedResources.GetString("CollectAnalyticsData");
        AnalyticsLink.Text = EmbeddedResources.GetString("LearnAboutAnalytics");
      }

      WindowName.Text = EmbeddedResources.GetString("_obviRoWare");

      VersionsLabel.Text = EmbeddedResources.GetString("SoftwareVersions");
      _obviRoWareVerLabel.Text = EmbeddedResources.GetString("_obviRoWareVer");
      _obviRoWinCoreVerLabel.Text = EmbeddedResources.GetString("_obviRoWinCoreVer");

      UpdateCheckLabel.Text = EmbeddedResources.GetString("UpdateCheck");
      CheckUpdateBtn.Text = EmbeddedResources.GetString("CheckForUpdate");

      DevicesLabel.Text = EmbeddedResources.GetString("Devices");

      Copyright.Text = string.Format(EmbeddedResources.GetString("Copyright"), "2026");
      OK.Text = EmbeddedResources.GetString("CloseStr");

      // Either value is empty when the service-state XML lacks the node.
      _obviRoWareVer.Text = BriteZaWareVersion;
      _obviRoWinCoreVer.Text = BriteZaWinCoreVersion;

      // Registry fallback: a value of "1" becomes "true", and anything else, including a missing
      // value, becomes "false". A setting in the user global XML overrides it.
      string bAutoCheck = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare\AutoCheckForUpdates", string.Empty, "0")?.ToString() == "1" ? "true" : "false";
      XmlNode node = XMLDocs.UserGlobal.DocumentElement?.SelectSingleNode("//Settings/AutoCheckForUpdates");

      // The handler is detached while the stored value is applied, so loading the setting does not
      // write it back and save the document.
      UpdateCheckBox.CheckedChanged -= UpdateCheckBox_CheckedChanged;
      UpdateCheckBox.Checked = bool.Parse(node?.InnerText ?? bAutoCheck);
      UpdateCheckBox.CheckedChanged += UpdateCheckBox_CheckedChanged;

      UpdateStatusLabel.Text = string.Empty;
      UpdateLink.Visible = false;

      // Fills the status label and link from the current service state. If no valid Status is
      // found, they stay empty and hidden as set just above.
      UpdateStatus();

      // The button is sized to its localized text plus 60 pixels and right-aligned at x = 420. For
      // example, text 40 wide gives width 100 and Left 320.
      OK.Width = OK.MeasureText().Width + 60;
      OK.Left = 420 - OK.Width;

      // Each read-only version box starts right where its label's text ends, so longer
      // translations push it right.
      _obviRoWareVer.Left = _obviRoWareVerLabel.Left + _obviRoWareVerLabel.MeasureText().Width;
      _obviRoWinCoreVer.Left = _obviRoWinCoreVerLabel.Left + _obviRoWinCoreVerLabel.MeasureText().Width;

      CheckUpdateBtn.Width = CheckUpdateBtn.MeasureText().Width + 14;

      ResumeLayout(false);

      // Called after ResumeLayout. Setting DevicePanel.Height there raises SizeChanged, which
      // decides whether the scroll bar is shown.
      FillDeviceList();
    }

    #endregion

    #region Constants

    public static string BriteZaWinCoreVersion
    {
      get
      {
        XmlNode node = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode("//_obviRoWinCoreInfo/Version");
        return node?.InnerText ?? string.Empty;
      }
    }

    public static string BriteZaWareVersion
    {
      get
      {
        XmlNode node = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode("//_obviRoWareInfo/Version");
        return node?.InnerText ?? string.Empty;
      }
    }
    #endregion

    #region Protected Methods

    protected override void OnActivated(EventArgs e)
    {
      base.OnActivated(e);

      // Clears focus on activation so no control, such as a version box, shows a focus state or
      // selection when the window comes up.
      ActiveControl = null;
    }

    #endregion

    #region Private Methods

      /// <summary>
      /// Reads SoftwareUpdateInfo/Status from service state. Enum.IsDefined with a string matches
      /// member names only, so text like "Status_UpToDate" is accepted and any other text returns
      /// early without changing anything.
      /// </summary>
      private void UpdateStatus()
    {
      XmlNode node = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode("//SoftwareUpdateInfo/Status");

      if (node == null || !Enum.IsDefined(typeof(Status), node.InnerText))
        return;

      status = (Status)Enum.Parse(typeof(Status), node.InnerText);
      UpdateStatusLabel.Text = EmbeddedResources.GetString(status.ToString());

      // For this status, the text comes from the StatusString node instead of resources, and is
      // empty when that node is absent.
      if (status == Status.Status_ShowString)
      {
        XmlNode statusString = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode("//SoftwareUpdateInfo/StatusString");
        if (statusString != null)
          UpdateStatusLabel.Text = statusString.InnerText;
        else
          UpdateStatusLabel.Text = string.Empty;
      }

      var show = status == Status.Status_UpdateAvailable;
      UpdateLink.Visible = show;
      // A new Font is built from the current one on every call, switching only the style; the
      // label is bold only while an update is available.
      UpdateStatusLabel.Font = new Font(UpdateStatusLabel.Font, show ? FontStyle.Bold : FontStyle.Regular);

      if (show)
      {
        XmlNode latestNode = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode("//SoftwareUpdateInfo/AvailableVersion");
        UpdateLink.Text = latestNode?.InnerText ?? string.Empty;
        // Places the version link right after the measured status text, 3 pixels closer, and sizes
        // it to its own text.
        UpdateLink.Left = UpdateStatusLabel.Left + UpdateStatusLabel.MeasureText().Width - 3;
        UpdateLink.Width = UpdateLink.MeasureText().Width;
      }
    }

    /// <summary>
    /// Rebuilds the device rows. With a service-state document it reads DeviceInfoList/Device
    /// nodes. With no document element it falls back to the PID list in App.ViewModel.Devices,
    /// which has no firmware or serial data.
    /// </summary>
    private void FillDeviceList()
    {
      XmlNode deviceInfoListNode = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode("//DeviceInfoList");

      if (ServiceState.XmlDoc.DocumentElement != null)
      {
        // Skips the rebuild when the XML is unchanged. This also covers the first call when no
        // DeviceInfoList exists, since both sides are null and nothing is cleared.
        if (deviceInfoList == deviceInfoListNode?.InnerXml)
        {
          return;
        }

        deviceInfoList = deviceInfoListNode?.InnerXml;
        discontinuedDevices.Clear();
        DevicePanel.Controls.Clear();

        using (XmlNodeList deviceNodes = deviceInfoListNode?.SelectNodes("Device"))
        {
          if (deviceNodes == null)
          {
            return;
          }

          var top = 0;

          // i counts every Device node, hidden ones included, so the discontinued dictionary keys
          // can skip numbers; they still match the Tag values set below.
          for (var i = 0; i < deviceNodes.Count; i++)
          {
            if (!bool.Parse(deviceNodes[i]["ShowInGUI"].InnerText))
            {
              continue;
            }

            string pid = deviceNodes[i]["ProductID"].InnerText;
            string name = deviceNodes[i]["Name"].InnerText;
            // Optional fields become null when absent, and FormatInfo leaves them out.
            string firmwareVersion = deviceNodes[i]["FirmwareVersion"]?.InnerText;
            string serialNumber = deviceNodes[i]["SerialNumber"]?.InnerText;

            Label productInfoLabel = CreateLabel(name, FontStyle.Bold);
            productInfoLabel.Location = new Point(productInfoLabel.Left, top);

            // A read-only text box is used so firmware and serial text can be selected and copied,
            // unlike the bold name label.
            TextBox productAddLabel = CreateSelectableLabel(FormatInfo(firmwareVersion, serialNumber), FontStyle.Regular);
            productAddLabel.Location = new Point(productInfoLabel.Right - 3, top - 3);

            DevicePanel.Controls.Add(productAddLabel);
            DevicePanel.Controls.Add(productInfoLabel);

            // Only the presence of a Discontinued child marks the device; its content is not read.
            if (deviceNodes[i]["Discontinued"] != null)
            {
              var discontinuedDevice = new DiscontinuedDevice(pid);

              discontinuedDevice.Icon = new PictureBox();
              discontinuedDevice.Icon.Image = Resource.SmartUI_Icon_warning_grey;
              discontinuedDevice.Icon.Size = discontinuedDevice.Icon.Image.Size;
              discontinuedDevice.Icon.Cursor = Cursors.Hand;
              discontinuedDevice.Icon.MouseEnter += DiscontinuedDevice_MouseEnter;
              discontinuedDevice.Icon.MouseLeave += DiscontinuedDevice_MouseLeave;
              discontinuedDevice.Icon.MouseClick += DiscontinuedDevice_Click;
              discontinuedDevice.Icon.Location = new Point(productAddLabel.Right + 6, top + 1);
              // Icon and label get the same index, so hovering or clicking either finds the same
              // entry.
              discontinuedDevice.Icon.Tag = i;

              discontinuedDevice.Label = CreateLabel(EmbeddedResources.GetString("DiscontinuedDevice"), FontStyle.Regular);
              discontinuedDevice.Label.Height = 16;
              discontinuedDevice.Label.Cursor = Cursors.Hand;
              discontinuedDevice.Label.MouseEnter += DiscontinuedDevice_MouseEnter;
              discontinuedDevice.Label.MouseLeave += DiscontinuedDevice_MouseLeave;
              discontinuedDevice.Label.MouseClick += DiscontinuedDevice_Click;
              discontinuedDevice.Label.Location = new Point(discontinuedDevice.Icon.Right, top);
              discontinuedDevice.Label.Tag = i;

              discontinuedDevices.Add(i, discontinuedDevice);

              DevicePanel.Controls.Add(discontinuedDevice.Icon);
              DevicePanel.Controls.Add(discontinuedDevice.Label);
            }

            // Every shown row advances by LabelHeight, whether or not it has the discontinued
            // marker.
            top += LabelHeight;
          }

          // Triggers DevicePanel_SizeChanged. For example, three rows give 60, which fits the
          // 60-pixel Panel, while four give 80 and show the scroll bar.
          DevicePanel.Height = top;
        }
      }
      else
      {
        discontinuedDevices.Clear();
        DevicePanel.Controls.Clear();

        // Nothing to show: the panel stays empty and its height is left as it was.
        if ((App.ViewModel.Devices?.Count ?? 0) == 0)
        {
          return;
        }

        var top = 0;
        var deviceIndex = 0;

        foreach (string pid in App.ViewModel.Devices)
        {
          string id = DeviceHelper.ConvertPIDToDeviceID(pid);
          string name = DeviceHelper.GetProductName(pid);
          string firmwareVersion = null;
          string serialNumber = null;

          Label productInfoLabel = CreateLabel(name, FontStyle.Bold);
          productInfoLabel.Location = new Point(productInfoLabel.Left, top);

          // Both values are null here, so FormatInfo returns an empty string and this label
          // measures to an empty width.
          Label productAddLabel = CreateLabel(FormatInfo(firmwareVersion, serialNumber), FontStyle.Regular);
          productAddLabel.Location = new Point(productInfoLabel.Right - 3, top);

          DevicePanel.Controls.Add(productAddLabel);
          DevicePanel.Controls.Add(productInfoLabel);

          if (DeviceHelper.IsDiscontinuedDevice(id))
          {
            var discontinuedDevice = new DiscontinuedDevice(pid);

            discontinuedDevice.Icon = new PictureBox();
            discontinuedDevice.Icon.Image = Resource.SmartUI_Icon_warning_grey;
            discontinuedDevice.Icon.Size = discontinuedDevice.Icon.Image.Size;
            discontinuedDevice.Icon.Cursor = Cursors.Hand;
            discontinuedDevice.Icon.MouseEnter += DiscontinuedDevice_MouseEnter;
            discontinuedDevice.Icon.MouseLeave += DiscontinuedDevice_MouseLeave;
            discontinuedDevice.Icon.MouseClick += DiscontinuedDevice_Click;
            discontinuedDevice.Icon.Location = new Point(productAddLabel.Right + 6, top + 1);
            discontinuedDevice.Icon.Tag = deviceIndex;

            discontinuedDevice.Label = CreateLabel(EmbeddedResources.GetString("DiscontinuedDevice"), FontStyle.Regular);
            discontinuedDevice.Label.Height = 16;
            discontinuedDevice.Label.Cursor = Cursors.Hand;
            discontinuedDevice.Label.MouseEnter += DiscontinuedDevice_MouseEnter;
            discontinuedDevice.Label.MouseLeave += DiscontinuedDevice_MouseLeave;
            discontinuedDevice.Label.MouseClick += DiscontinuedDevice_Click;
            discontinuedDevice.Label.Location = new Point(discontinuedDevice.Icon.Right, top);
            discontinuedDevice.Label.Tag = deviceIndex;

            discontinuedDevices.Add(deviceIndex, discontinuedDevice);

            DevicePanel.Controls.Add(discontinuedDevice.Icon);
            DevicePanel.Controls.Add(discontinuedDevice.Label);
          }

          // deviceIndex counts every device because this branch hides none.
          deviceIndex++;
          top += LabelHeight;
        }

        DevicePanel.Height = top;
      }
    }

    /// <summary>
    /// Builds the suffix text: ("1.2", null) gives "FW: 1.2", (null, "A1") gives "PID: A1", both
    /// give "FW: 1.2 / PID: A1", and neither gives an empty string. The serial number appears under
    /// the "PID" prefix.
    /// </summary>
    private string FormatInfo(string firmwareVersion, string serialNumber)
    {
        if (string.IsNullOrEmpty(serialNumber))
      {
        if (string.IsNullOrEmpty(firmwareVersion))
        {
          return string.Empty;
        }

          return string.Format("FW: {0}", firmwareVersion);
      }

      if (string.IsNullOrEmpty(firmwareVersion))
      {
        return string.Format("PID: {0}", serialNumber);
      }

      return string.Format("FW: {0} / PID: {1}", firmwareVersion, serialNumber);
    }

    /// <summary>
    /// Creates a grey Tahoma 12-pixel label with a height of 20, sized to its text. MouseDown is
    /// routed to AboutBox_MouseDown like the designer's static labels.
    /// </summary>
    private Label CreateLabel(string text, FontStyle fontStyle)
    {
      var label = new Label();
      label.Font = new Font("Tahoma", 12, fontStyle, GraphicsUnit.Pixel);
      label.ForeColor = Color.FromArgb(126, 126, 126);
      label.MouseDown += AboutBox_MouseDown;
      label.TextAlign = ContentAlignment.TopLeft;

      label.Text = text;
      label.Height = LabelHeight;
      label.Width = label.MeasureText().Width;

      return label;
    }

    /// <summary>
    /// Borderless, read-only text box styled to look like a label on the form background. HideCaret
    /// on focus stops the Win32 text caret from blinking inside it.
    /// </summary>
    private TextBox CreateSelectableLabel(string text, FontStyle fontStyle)
    {
      var textBox = new FlatTextBox
                    {
                      BackColor = BackColor,
                      BorderStyle = BorderStyle.None,
                      Font = new Font("Tahoma", 12, fontStyle, GraphicsUnit.Pixel),
                      ForeColor = Color.FromArgb(126, 126, 126),
                      Height = LabelHeight,
                      Padding = new Padding(3),
                      ReadOnly = true,
                      Text = text
                    };

      textBox.Width = textBox.MeasureText().Width;
      textBox.GotFocus += (s, e) =>
                          {
                            BriteZa.Win32.User32.NativeMethods.HideCaret((s as Control).Handle);
                          };
      return textBox;
    }

    #endregion

    #region Events

    private void AboutBox_Load(object sender, EventArgs e)
    {
      // TrackState is set before subscribing to Changed, which is what feeds ServiceState_Changed.
      ServiceState.File.TrackState = true;
      ServiceState.File.Changed += ServiceState_Changed;

      App.ViewModel.DeviceListChanged += DeviceList_Changed;
    }

    private void AboutBox_FormClosing(object sender, FormClosingEventArgs e)
    {
      // These sources outlive the form, so the handlers are removed on closing; otherwise they
      // would keep calling into a closed form.
      ServiceState.File.Changed -= ServiceState_Changed;

      App.ViewModel.DeviceListChanged -= DeviceList_Changed;
    }

    private void OK_Click(object sender, EventArgs e)
    {
      Close();
    }

    private void AboutBox_MouseDown(object sender, MouseEventArgs e)
    {
      // Any click on the background or a label clears focus before the base mouse handling runs.
      ActiveControl = null;

      BaseMouseDown(sender, e);
    }

    private void CustomScrollBar_ScrollModified(object sender, ScrollEventArgs e)
    {
      // Scrolling moves the inner panel up inside the clipping Panel. A scroll value of 40 puts
      // DevicePanel.Top at -40.
      DevicePanel.Top = -e.NewValue;
    }

    private void Panel_MouseWheel(object sender, MouseEventArgs e)
    {
      // The wheel is hooked on the form and scrolls only when the list overflows. Each notch moves
      // 10 pixels, and a negative Delta scrolls down.
      if (customScrollBar.Visible)
      {
        customScrollBar.MouseWheelRotated(e.Delta < 0 ? 10 : -10);
      }
    }

    private void DevicePanel_SizeChanged(object sender, EventArgs e)
    {
      // Content taller than the viewport shows the scroll bar. If shrinking left the panel's
      // bottom above the viewport's bottom, it is pulled down to align. For example, with a 60
      // viewport, 100 content and Top -50, Bottom 50 becomes Top -40 and scroll value 40.
      if (DevicePanel.Height > Panel.ClientSize.Height)
      {
        customScrollBar.Visible = true;
        if (DevicePanel.Bottom < Panel.ClientSize.Height)
        {
          DevicePanel.Top = Panel.ClientSize.Height - DevicePanel.Height;
        }
        customScrollBar.SetScrollValues(-DevicePanel.Top, Panel.ClientSize.Height, DevicePanel.Height);
      }
      else
      {
        // Content that fits is reset to the top, and the scroll bar is hidden.
        DevicePanel.Top = Panel.ClientRectangle.Top;
        customScrollBar.Visible = false;
      }
    }

    private void DiscontinuedDevice_MouseEnter(object sender, EventArgs e)
    {
      var deviceIndex = (int)(sender as Control).Tag;
      if (discontinuedDevices.ContainsKey(deviceIndex))
      {
        discontinuedDevices[deviceIndex].Icon.Image = Resource.SmartUI_Icon_warning_black;
        discontinuedDevices[deviceIndex].Label.ForeColor = Color.Black;
      }
    }

    private void DiscontinuedDevice_MouseLeave(object sender, EventArgs e)
    {
      var deviceIndex = (int)(sender as Control).Tag;
      // The icon and label are adjacent, so moving from one to the other fires Leave; the grey
      // state is restored only when neither of them is under the pointer.
      if (!discontinuedDevices.ContainsKey(deviceIndex) || discontinuedDevices[deviceIndex].Icon.IsMouseHover() || discontinuedDevices[deviceIndex].Label.IsMouseHover())
      {
        return;
      }

      if (discontinuedDevices.ContainsKey(deviceIndex))
      {
        discontinuedDevices[deviceIndex].Icon.Image = Resource.SmartUI_Icon_warning_grey;
        discontinuedDevices[deviceIndex].Label.ForeColor = Color.FromArgb(128, 128, 128);
      }
    }

    private void DiscontinuedDevice_Click(object sender, MouseEventArgs e)
    {
      var deviceIndex = (int)(sender as Control).Tag;
      if (discontinuedDevices.ContainsKey(deviceIndex))
      {
        // The link template is filled with the core version and this device's PID, then opened
        // through Process.Start.
        var link = string.Format(Resource.DiscontinuedDeviceLinkTemplate, BriteZaWinCoreVersion, discontinuedDevices[deviceIndex].PID);
        Process.Start(link);
      }
    }

    private void UpdateCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      // The setting lives at /Global/Settings/AutoCheckForUpdates. Missing Settings or
      // AutoCheckForUpdates elements are created under the document element first.
      XmlNode mainNode = XMLDocs.UserGlobal.DocumentElement.SelectSingleNode(@"/Global/Settings/AutoCheckForUpdates");

      if (mainNode == null)
      {
        mainNode = XMLDocs.UserGlobal.CreateNode(XmlNodeType.Element, "AutoCheckForUpdates", null);
        XmlNode parent = XMLDocs.UserGlobal.DocumentElement.SelectSingleNode(@"/Global/Settings");
        if (parent == null)
        {
          parent = XMLDocs.UserGlobal.CreateNode(XmlNodeType.Element, "Settings", null);
          XMLDocs.UserGlobal.DocumentElement.AppendChild(parent);
        }
        parent.AppendChild(mainNode);
      }

      // Saves only when the node is empty or holds the opposite value, and writes lowercase "true"
      // or "false", which bool.Parse reads back in the constructor.
      if (string.IsNullOrEmpty(mainNode.InnerText) || bool.Parse(mainNode.InnerText) != UpdateCheckBox.Checked)
      {
        mainNode.InnerText = UpdateCheckBox.Checked.ToString().ToLower();
        XMLDocs.SaveUserGlobalDocument();
      }
    }

    private void CheckUpdateBtn_Click(object sender, EventArgs e)
    {
      // The old status is cleared at once. The new one arrives later through ServiceState_Changed
      // when the service state file changes.
      UpdateStatusLabel.Text = string.Empty;
      UpdateLink.Visible = false;

      // The service state supplies the name of the window message to send; without it, nothing is
      // sent.
      XmlNode node = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode("//SoftwareUpdateInfo/CheckForUpdatesMessage");
      
      if (node == null)
      {
        return;
      }

      var wnd = NativeMethods.FindWindow(null, DriverWindowName);
      
      if (wnd != IntPtr.Zero)
      {
        // RegisterWindowMessage returns the same message id for the same string in every process,
        // so the driver window can recognise it. wParam is 1 and lParam is zero.
        var msg = NativeMethods.RegisterWindowMessage(node.InnerText);
        var param = new IntPtr(1);
        NativeMethods.PostMessage(wnd, msg, param, IntPtr.Zero);
      }
    }

    private void Link_MouseEnter(object sender, EventArgs e)
    {
      var control = (sender as Control);
      if (control != null)
      {
        control.ForeColor = linkHoverColor;
      }
    }

    private void Link_MouseLeave(object sender, EventArgs e)
    {
      var control = (sender as Control);
      if (control != null)
      {
        control.ForeColor = linkRegularColor;
      }
    }

    private void UpdateLink_Click(object sender, EventArgs e)
    {
      XmlNode node = ServiceState.XmlDoc.DocumentElement?.SelectSingleNode("//SoftwareUpdateInfo/UpdateURL");

      if (node != null)
      {
        Process.Start(node.InnerText);
      }
    }

    private void ServiceState_Changed(object sender, EventArgs eventArgs)
    {
      // File-change notifications may arrive off the UI thread; InvokeIfRequired moves the label
      // updates onto the form's thread.
      this.InvokeIfRequired(() =>
      {
        UpdateStatus();
      });
    }

    private void DeviceList_Changed(object sender, EventArgs eventArgs)
    {
      // The cached DeviceInfoList comparison makes repeated notifications cheap when the XML has
      // not changed.
      FillDeviceList();
    }

    private void AnalyticsLink_LinkClicked(object sender, EventArgs e)
    {
      var link = "http://www.devicemaker.example/driver-analytics/";
      Process.Start(link);
    }

    private void CollectDataCheckBox_CheckedChanged(object sender, EventArgs e)
    {
    }

      /// <summary>
      /// Clicking the text toggles the box. Its Checked binding to App.ViewModel.Analytics carries
      /// the change to the view model.
      /// </summary>
      private void CollectDataCheckLabel_Click(object sender, EventArgs e)
      {
      CollectDataCheckBox.Checked = !CollectDataCheckBox.Checked;
        }
      #endregion

    #region Private Classes

    /// <summary>
    /// Holds the PID used to build the discontinued-device link, plus the icon and label whose
    /// colors change together on hover.
    /// </summary>
    private sealed class DiscontinuedDevice
    {
      public DiscontinuedDevice(string pid)
      {
        PID = pid;
      }

      public string PID { get; set; }

      public PictureBox Icon { get; set; }

      public Label Label { get; set; }
    }

    #endregion
    }
}
