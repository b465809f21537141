/*
 * Shows the receiver found among the connected devices together with the devices paired to it, and
 * keeps that view current as devices are plugged in and out. Device-interface broadcasts reach
 * WndProc, which queues qualifying arrivals in _arrivedDevices and restarts a 250 ms one-shot
 * timer. When that timer fires on the UI thread, OnDevicesTimer_Elapsed reconciles
 * _connectedDevices, handles the selected receiver leaving or returning, and refreshes the
 * controls. _expectReconnecting and _disconnectingTimer separate an expected receiver restart
 * (after pairing, unpairing or a firmware flash) from a real unplug: if the receiver is not back
 * before the timer fires, the form closes with a message. Other panels reach this form through the
 * static Instance to start device tracking, open pairing or flash firmware.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace _dorbeTo
{
    /// <summary>
    /// Two layouts are built on one form: an IsDR welcome page with a Continue button, and a
    /// paired-devices grid for the other receivers.
    /// </summary>
    public sealed class OverviewPanel : SingleBorderPanel
    {
        /// <summary>
        /// Only the first constructed panel is stored here, because the constructor never replaces
        /// an existing value. ShowPairingPanel and IsDfuAvailable read the receiver through this
        /// property rather than through this.
        /// </summary>
        public static OverviewPanel Instance { get; private set; }
        /// <summary>
        /// SetReceiver replaces this with a new object built from the first receiver in
        /// _connectedDevices. When no receiver is connected, it keeps its previous value.
        /// </summary>
        public ReceiverInfo Receiver { get; private set; }
        /// <summary>
        /// Backed by a static field, so every instance shares one value. The flashing thread writes
        /// it and the UI thread reads it for the failure message.
        /// </summary>
        public uint Percent { get => percent; private set => percent = value; }
        /// <summary>
        /// Recounted over _connectedDevices on every read, so it reflects removals made earlier in
        /// the same timer pass.
        /// </summary>
        private int ReceiversCount => _connectedDevices.Where(d => d.IsReceiver).Count();

        /// <summary>
        /// Handle returned by RegisterDeviceNotification. FormClosed unregisters it when it is
        /// non-zero.
        /// </summary>
        private readonly IntPtr _notificationHandle = IntPtr.Zero;
        /// <summary>
        /// Set while a receiver removal is anticipated. The devices timer then arms
        /// _disconnectingTimer instead of closing at once, and a matching arrival of the same
        /// receiver Id clears it again.
        /// </summary>
        private bool _expectReconnecting = false;
        /// <summary>
        /// _alertPanel holds whichever alert is currently up. While it is non-null, an unexpected
        /// receiver removal does not close the form and the reconnect handling is skipped.
        /// _alertCable is non-null only while the cable alert in ShowPairingPanel is showing.
        /// </summary>
        private AlertPanel _alertPanel, _alertCable;
        /// <summary>
        /// Non-null while a pairing dialog opened from here is active. It receives the newly paired
        /// device and is cleared when this form becomes visible again.
        /// </summary>
        private PairingPanel _pairingPanel = null;
        /// <summary>
        /// Lets a cable-removal pass close the cable alert once no cable device of this type
        /// remains.
        /// </summary>
        private DeviceType _deviceTypeToBePaired = DeviceType.None;
        /// <summary>
        /// _connectedDevices is the caller's list and is changed in place. _arrivedDevices holds
        /// arrivals waiting for the next devices-timer pass, with one entry per path.
        /// </summary>
        private List<DevicePathEx> _connectedDevices, _arrivedDevices;
        /// <summary>
        /// Interface names that arrived without a driver. While any remain, new arrivals are only
        /// queued and do not restart the devices timer.
        /// </summary>
        private List<string> _waitingDevices;
        /// <summary>
        /// Contexts started by StartTracking. StopTrackingAll empties this list after stopping each
        /// context.
        /// </summary>
        private IList<DeviceContext> _trackingDevices = new List<DeviceContext>();
        /// <summary>
        /// Controls created on each refresh. RemoveTemporaryControls detaches and forgets them
        /// before the next refresh adds new ones.
        /// </summary>
        private IList<Control> _temporaryControls = new List<Control>();
        /// <summary>
        /// Both timers are one-shot and report on the UI thread.
        /// </summary>
        private System.Timers.Timer _devicesTimer, _disconnectingTimer;
        /// <summary>
        /// Normal grace period in milliseconds for the receiver to come back. UpdateFirmware widens
        /// it during flashing and restores this value afterwards.
        /// </summary>
        private double DISCONNECT_TIMER_INTERVAL = 3000;
        /// <summary>
        /// Records whether a driverless arrival paused a running disconnect timer, so the next
        /// ordinary removal can start it again.
        /// </summary>
        private bool _restartDisconnectTimer;
        private static uint percent;

        private IContainer components = null;
        private NoSelectButton CloseBtn;
        private NoSelectButton MinimizeBtn;
        private Label AppName;
        private PictureBox ReceiverImg;
        private NoSelectButton OverviewCloseBtn;
        private Label TitleLbl;
        private Label FirmwareLbl;
        private NoSelectButton PairBtn;
        private Label PairedDevicesLbl;
        private NoSelectButton AddDeviceImg;
        private Panel AlertPnl;
        private Label AlertLbl;
        private PictureBox pictureBox1;
        private TransparentLabel ReceiverInfoLbl;
        private TransparentLabel ContinueLbl;

        /// <summary>
        /// Order matters here. The controls must exist before RebuildUI, the lists and timers must
        /// exist before CreateNotification, and Receiver must be chosen before any layout code
        /// reads it.
        /// </summary>
        public OverviewPanel(List<DevicePathEx> connectedDevices)
        {
            // A later instance leaves the existing Instance untouched.
            if (Instance == null) Instance = this;
            InitializeComponent();

            // Init timer.
            _devicesTimer = new System.Timers.Timer(250);
            // Elapsed is marshalled through this form, so the handler can touch controls and the
            // lists shared with WndProc without locks.
            _devicesTimer.SynchronizingObject = this;
            // Fires once per Start. A Stop followed by Start reopens the full 250 ms window, so a
            // burst of broadcasts is handled in one pass.
            _devicesTimer.AutoReset = false;
            _devicesTimer.Elapsed += OnDevicesTimer_Elapsed;

            // Reuses the same synchronisation and one-shot setup with the 3000 ms grace interval.
            _disconnectingTimer = new System.Timers.Timer(DISCONNECT_TIMER_INTERVAL);
            _disconnectingTimer.SynchronizingObject = this;
            _disconnectingTimer.AutoReset = false;
            _disconnectingTimer.Elapsed += DisconnectingTimer_Elapsed;

            // Init connected devices.
            _connectedDevices = connectedDevices;
            // Starts empty; WndProc fills it and OnDevicesTimer_Elapsed drains it.
            _arrivedDevices = new List<DevicePathEx>();
            _waitingDevices = new List<string>();
            // Reading Handle creates the window, so device messages can start arriving from here
            // on. That is why the lists and timers above are created first.
            _notificationHandle = CreateNotification();
            // Picks the receiver and may queue a not-responding alert before the layout is built.
            SetReceiver();

            // If cmd line argument is used to add device, keep the form invisible until the right moment to avoid flickering.
            Visible = !CmdLineArgs.AddDevice;

            // Init UI.
            RebuildUI();
        }

        /// <summary>
        /// Sets the parts of the layout that depend on the receiver kind, then hands the per-device
        /// controls to UpdateUIWithSuspendedLayout. Runs at construction and again when a second
        /// receiver goes away.
        /// </summary>
        private void RebuildUI()
        {
            SuspendLayout();
            BackgroundImage = Receiver.IsDR
                ? Properties.Resources.SmartUI_BG_Pairing
                : Properties.Resources.SmartUI_BG_Overview;
            // The form takes the size of the background image, so the two layouts can differ in
            // height.
            Size = BackgroundImage.Size;

            // OverviewCloseBtn
            OverviewCloseBtn.Text = EmbeddedResources.GetString(Receiver.IsDR ? "Continue" : "Close");
            // Button width is the text width plus 56 px, with the right edge kept 29 px from the
            // form edge. For example, a 44 px text gives a width of 100 and, on a 734 px form, a
            // Left of 605.
            OverviewCloseBtn.Width = OverviewCloseBtn.MeasureText().Width + 56;
            OverviewCloseBtn.Left = Width - OverviewCloseBtn.Width - 29;
            // The button sits lower in the paired-devices layout than on the IsDR page.
            OverviewCloseBtn.Top = Receiver.IsDR ? 447 : 669;

            // The IsDR layout shows receiver details and a Continue prompt and hides the
            // add-device controls.
            if (Receiver.IsDR)
            {
                AppName.Text = EmbeddedResources.GetString("PairingAppName");
                TitleLbl.Text = EmbeddedResources.GetString("Welcome");
                ReceiverInfoLbl.Visible = true;
                ContinueLbl.Visible = true;
                ContinueLbl.SelectionAlignment = HorizontalAlignment.Center;
                PairedDevicesLbl.Visible = false;
                AddDeviceImg.Visible = false;
                PairBtn.Visible = false;

                // Receiver info
                StringBuilder info = new StringBuilder(EmbeddedResources.GetString("NameFirmwareVersion"));
                // Placeholders are replaced literally instead of with string.Format, because the
                // text is RTF and its braces would be read as format items.
                info.Replace("{1}", Receiver.Name);
                info.Replace("{2}", Receiver.VersionNumber);
                ReceiverInfoLbl.Rtf = info.ToString();
                // The SMW type gets its own receiver picture; every other IsDR receiver shares the
                // second one.
                ReceiverImg.Image = Receiver.Type == ReceiverType.SMW
                    ? Properties.Resources.SmartUI_SMW_Receiver
                    : Properties.Resources.SmartUI_SMPW_Receiver;
            }
            else
            {
                // The header and title depend on whether the receiver is a UR type.
                AppName.Text = EmbeddedResources.GetString(Receiver.Type == ReceiverType.UR ? "AdvancedSettings" : "PairedDevices");
                TitleLbl.Text = EmbeddedResources.GetString(Receiver.Type == ReceiverType.UR ? "UniversalReceiver" : "ScoutProductName");

                ContinueLbl.Visible = false;
                // Text for the strip that UpdateUIWithSuspendedLayout shows when every slot is
                // used.
                AlertLbl.Text = EmbeddedResources.GetString("AlertDevicesCount");

                // From https://stackoverflow.com/questions/33568954/create-circular-clickable-button-winforms
                var gp = new System.Drawing.Drawing2D.GraphicsPath();
                // Builds a 42 px circle centred on the button. With the designer size of 200x120,
                // its top-left corner is at (79, 39).
                gp.AddEllipse(AddDeviceImg.Width / 2f - 21, AddDeviceImg.Height / 2f - 21, 42, 42);
                AddDeviceImg.AddRegion(new Region(gp));
                AddDeviceImg.Selectable = false;

                // PairBtn
                PairBtn.Text = EmbeddedResources.GetString("AddDevice");
                // Same sizing rule as the close button: text width plus 56 px.
                PairBtn.Width = PairBtn.MeasureText().Width + 56;
                // Centres the button under the add tile. With Left 36, width 200 and button width
                // 116, Left becomes 36 + 42 = 78.
                PairBtn.Left = AddDeviceImg.Left + (AddDeviceImg.Width - PairBtn.Width) / 2;

                // Picture for the paired-devices layout; it differs only for UR receivers.
                ReceiverImg.Image = Receiver.Type == ReceiverType.UR
                    ? Properties.Resources.SmartUI_Universal_Receiver
                    : Properties.Resources.SmartUI_Device_Scout;
            }

            // Remove controls from panel
            UpdateUIWithSuspendedLayout();
            // Layout resumes only after the temporary controls are back, so the whole rebuild is
            // laid out once.
            ResumeLayout();
        }

        /// <summary>
        /// Handles WM_DEVICECHANGE arrival and removal for device interfaces whose name passes
        /// IsdravaNo. Every message, handled or not, still reaches the base class afterwards.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int DBT_DEVICEARRIVAL = 0x8000,
                      DBT_DEVICEREMOVECOMPLETE = 0x8004,
                      DBT_DEVTYP_DEVICEINTERFACE = 0x0005,
                      WM_DEVICECHANGE = 0x0219;

            if (m.Msg == WM_DEVICECHANGE)
            {
                // For WM_DEVICECHANGE, WParam carries the event code and LParam points at a
                // broadcast structure.
                switch ((int)m.WParam)
                {
                    // https://docs.microsoft.com/en-us/windows/win32/api/dbt/ns-dbt-dev_broadcast_devicei%20nterfacew
                    case DBT_DEVICEARRIVAL:
                        // The common header is read first, and the larger interface structure only
                        // once its type is confirmed.
                        NativeMethods.DEV_BROADCAST_HDR dbhdr = m.LParam.ToStructure<NativeMethods.DEV_BROADCAST_HDR>();
                        if (dbhdr.dbch_devicetype == DBT_DEVTYP_DEVICEINTERFACE)
                        {
                            var di = m.LParam.ToStructure<NativeMethods.DEV_BROADCAST_DEVICEINTERFACE>();
                            if (DevicePathEx.IsdravaNo(di.dbcc_name))
                            {
                                // Interface name, instance handle and driver state together decide
                                // whether the arrival is queued or parked.
                                uint devInst = 0;
                                bool hasDriver = false;
                                // If the install state cannot be read, the arrival is dropped
                                // without logging.
                                if (DevicePathEx.GetDeviceInstanceHandleAndInstallState(di.dbcc_name, out devInst, out hasDriver))
                                {
                                    // A device with a driver goes to the arrival queue; one
                                    // without a driver is parked in _waitingDevices.
                                    if (hasDriver)
                                    {
                                        var devicePath = new DevicePathEx(di.dbcc_name, devInst);

                                        // Registration each device arrival notification may result in handling one device for several times (in case of several notifications are regestered for one device).
                                        // Check whether the handled device has been added to _arrivedDevices or not to resolve this issue.
                                        if (!_arrivedDevices.Exists(d => d.Path.Equals(devicePath.Path)))
                                        {
                                            // Queued only; the device is classified later, in
                                            // OnDevicesTimer_Elapsed.
                                            _arrivedDevices.Add(devicePath);
                                            // With devices still parked, the timer stays stopped.
                                            // The queued arrival is processed after a later
                                            // ordinary removal or arrival restarts the timer.
                                            if (_waitingDevices.Count == 0)
                                            {
                                                // Restarting the 250 ms window coalesces several
                                                // broadcasts for the same plug-in into one pass.
                                                _devicesTimer.Stop();
                                                _devicesTimer.Start();

                                                // According to the timer's SynchronizingObject property,
                                                // the _disconnectingTimer Elapsed event will not be raised during the execution of the WndProc method prior to the '_devicesTimer method.
                                                // This ensures that when a device arrival and disconnect notification messages occur at the same time, the _disconnectingTimer method does not override the action results of the _devicesTimer method.
                                                if (_disconnectingTimer.Enabled)
                                                {
                                                    // Only a disconnect timer that is already running is
                                                    // pushed back by its full interval from now; a
                                                    // stopped one stays stopped.
                                                    _disconnectingTimer.Stop();
                                                    _disconnectingTimer.Start();
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Stops any pending devices pass and pauses the disconnect
                                        // countdown until this device is removed. That keeps a
                                        // driverless receiver from being treated as gone or back.
                                        _waitingDevices.Add(di.dbcc_name);
                                        _devicesTimer.Stop();
                                        _restartDisconnectTimer = _disconnectingTimer.Enabled;
                                        _disconnectingTimer.Stop();
                                        Log.WriteLine("WARNING: driver not installed for device: " + di.dbcc_name);
                                        Log.WriteLine(string.Format("  Waiting for the removal of {0} device(s).", _waitingDevices.Count));
                                    }
                                }
                            }
                        }

                        break;

                    // https://docs.microsoft.com/en-us/windows/win32/api/dbt/ns-dbt-dev_broadcast_devicei%20nterfacew
                    case DBT_DEVICEREMOVECOMPLETE:
                        // Removal uses the same header check as arrival.
                        dbhdr = m.LParam.ToStructure<NativeMethods.DEV_BROADCAST_HDR>();
                        if (dbhdr.dbch_devicetype == DBT_DEVTYP_DEVICEINTERFACE)
                        {
                            var di = m.LParam.ToStructure<NativeMethods.DEV_BROADCAST_DEVICEINTERFACE>();
                            if (DevicePathEx.IsdravaNo(di.dbcc_name))
                            {
                                // Removing a parked device only logs and restarts no timer.
                                // _restartDisconnectTimer therefore stays pending until an
                                // ordinary removal.
                                if (_waitingDevices.Remove(di.dbcc_name))
                                {
                                    Log.WriteLine("Waiting device removed: " + di.dbcc_name);
                                    Log.WriteLine(string.Format("  Waiting for the removal of {0} device(s).", _waitingDevices.Count));
                                }
                                else
                                {
                                    // Matches on the upper-cased broadcast name, so an arrival
                                    // still queued for the same device is dropped before it is
                                    // processed.
                                    _arrivedDevices.RemoveAll(d => d.Path.Equals(di.dbcc_name.ToUpperInvariant()));

                                    // The next pass finds the gone device by polling
                                    // IsDeviceConnected on each entry, since the broadcast name
                                    // itself is not looked up there.
                                    _devicesTimer.Stop();
                                    _devicesTimer.Start();
                                    // Resumes the countdown that a driverless arrival paused, with
                                    // its full interval.
                                    if (_restartDisconnectTimer)
                                    {
                                        _disconnectingTimer.Start();
                                        _restartDisconnectTimer = false;
                                    }
                                }
                            }
                        }
                        break;
                }
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// First drops connected devices that no longer report as connected, then classifies the
        /// queued arrivals. Returns early when closing, or when a receiver's driver is not ready
        /// yet.
        /// </summary>
        private void OnDevicesTimer_Elapsed(object source, System.Timers.ElapsedEventArgs e)
        {
            // Iterates a copy because entries are removed from _connectedDevices inside the loop.
            foreach (var d in _connectedDevices.ToList())
            {
                if (!d.IsDeviceConnected)
                {
                    Log.WriteLine(string.Format("Removed: {0}", d));
                    _connectedDevices.Remove(d);

                    // Losing the selected receiver ends all tracking. When a restart is expected,
                    // the receiver must reappear before _disconnectingTimer fires (3000 ms, or
                    // 120000 ms while flashing), otherwise the form closes.
                    if (d.IsReceiver && d.Id == Receiver.Id)
                    {
                        StopTrackingAll();
                        if (_expectReconnecting)
                        {
                            _disconnectingTimer.Start();
                            Log.WriteLine("Receiver removed as expected.");
                        }
                        else
                        {
                            // Avoid showing the generic message if an alert panel is showing at the moment.
                            if (_alertPanel == null)
                            {
                                // With no alert up, the loss is final: the form shows the
                                // unplugged message and closes.
                                Log.WriteLine("Unexpected receiver removal (" + d.Path + ")");
                                Close(string.Format(EmbeddedResources.GetString("ReceiverUnplugged"), Receiver.Name));
                                return; // no updates are required when the form is closing.
                            }
                        }
                    }

                    // Close alert panel if only one receiver is connected after one receiver is disconnected.
                    if (_alertPanel != null && ReceiversCount == 1)
                    {
                        // The too-many-receivers alert is no longer needed once a single receiver
                        // remains. The remaining receiver is selected again and the layout
                        // rebuilt, since its kind may differ.
                        _alertPanel.Close();
                        _alertPanel = null;
                        SetReceiver();
                        RebuildUI();
                    }

                    // Close cable alert if required device type is not connected.
                    if (_alertCable != null && !ExistsCableConnection(_deviceTypeToBePaired))
                    {
                        // The cable that blocked pairing is gone, so its alert is dismissed.
                        _alertCable.Close();
                        _alertCable = null;
                    }
                }
            }

            // Entries that fail IsDeviceTrackable are discarded by the Clear at the end of the
            // pass.
            foreach (var device in _arrivedDevices)
            {
                if (device.IsDeviceTrackable())
                {
                    // The receiver is not reporting as connected yet.
                    if (device.IsReceiver && !device.IsDeviceConnected)
                    {
                        // Returning without clearing keeps the queue intact for a later pass.
                        // Arrivals handled earlier in this loop are protected from double
                        // insertion by the Exists check below.
                        Log.WriteLine("Receiver not ready. Delaying processing. Path: " + device.Path);
                        return; // Break if the device driver is not installed.
                    }

                    Log.WriteLine(string.Format("Arrived: {0}", device));
                    // Duplicate paths are not added to _connectedDevices again.
                    if (!_connectedDevices.Exists(d => d.Path == device.Path))
                        _connectedDevices.Add(device);

                    // When the receiver is put to pairing mode, this method will be called twice.
                    if (device.IsReceiver && device.Id == Receiver.Id)
                    {
                        // Reconnect handling runs only while a restart is expected and no alert is
                        // up. It ends the countdown and clears any pending resume.
                        if (_alertPanel == null && _expectReconnecting)
                        {
                            _expectReconnecting = false;
                            _disconnectingTimer.Stop();
                            _restartDisconnectTimer = false;
                            Log.WriteLine("Receiver arrived as expected. Path: " + device.Path);

                            // Pairings are snapshotted before SetReceiver replaces the receiver
                            // object, so new pairings can be found by slot. For example, before
                            // slots {0, 2} and after slots {0, 1, 2} give slot 1 as the new one.
                            // Only the first new slot is reported.
                            var currentPairings = Receiver.ConnectedDevices.ToList();
                            SetReceiver();
                            if (_pairingPanel != null)
                            {
                                bool isNewPairing = false;
                                foreach (var dev in Receiver.ConnectedDevices)
                                {
                                    if (!currentPairings.Any(d => d.SlotIndex == dev.SlotIndex))
                                    {
                                        // Removes alert panel showing before checking the new paired device.
                                        if (_alertPanel != null)
                                        {
                                            _alertPanel.Close();
                                            _alertPanel = null;
                                        }
                                        if (dev.DevicePath != null)
                                        {
                                            // Hands the newly paired device to the open pairing
                                            // dialog instead of refreshing this form.
                                            _pairingPanel.OnPairingDone(dev.DevicePath);
                                            isNewPairing = true;
                                        }
                                        else
                                            Log.WriteLine("ERROR: device path not set.");
                                        break;
                                    }
                                }

                                // The receiver came back but no new slot appeared, so only the
                                // grid is refreshed.
                                if (!isNewPairing)
                                {
                                    UpdateUI();
                                    Log.WriteLine("New pairing not found.");
                                }
                            }
                            else
                                UpdateUI();
                        }
                    }

                    // A receiver with a different Id has arrived while one is already selected.
                    if (device.IsReceiver && device.Id != Receiver.Id && _alertPanel == null)
                    {
                        // The too-many-receivers alert is posted to run after this handler
                        // returns, and _alertPanel is assigned only when it runs.
                        this.BeginInvoke((MethodInvoker)delegate ()
                        {
                            _alertPanel = new AlertPanel() { Owner = this };
                            _alertPanel.ShowWithoutDialogResult(EmbeddedResources.GetString("TooManyReceivers"), AlertPanelButtons.Close);
                        });
                    }
                }
            }
            // Reached only when no arrival returned early, so every queued arrival has been
            // handled or discarded.
            _arrivedDevices.Clear();
        }

        /// <summary>
        /// Decides the first action once the form loads.
        /// </summary>
        private void OverviewPanel_Load(object sender, EventArgs e)
        {
            // With several receivers, the too-many-receivers alert comes first.
            if (ReceiversCount > 1)
            {
                this.BeginInvoke((MethodInvoker)delegate ()
                {
                    _alertPanel = new AlertPanel(this);
                    _alertPanel.ShowWithoutDialogResult(EmbeddedResources.GetString("TooManyReceivers"), AlertPanelButtons.Close);
                });
            }
            else if (CmdLineArgs.AddDevice && Receiver != null && !Receiver.IsDR && Receiver.ConnectedDevices.Count < Receiver.MaxSlotCount)
            {
                // With the add-device argument and a free slot, pairing opens directly.
                PairButtonAction();
            }
        }

        /// <summary>
        /// Fires when the form is shown again after the pairing dialog hid it. It resets the
        /// pairing state and rebuilds the grid.
        /// </summary>
        private void OverviewPanel_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                // An open alert keeps the expected-reconnect state, so an alert flow in progress
                // is not cut short.
                if (_alertPanel == null)
                    _expectReconnecting = false;

                _pairingPanel = null;
                UpdateUI();
                // In tab mode, focus is cleared and tab handling re-armed.
                if (TabMode)
                {
                    ActiveControl = null;
                    ActivateTabMode();
                }
            }
        }

        /// <summary>
        /// On the IsDR page the button reads Continue and starts pairing; otherwise it closes the
        /// form.
        /// </summary>
        private void OverviewCloseBtn_Click(object sender, EventArgs e)
        {
            if (Receiver.IsDR)
                PairDevice_Click(sender, e);
            else
                CloseBtn_Click(sender, e);
        }

        /// <summary>
        /// Overrides the base close handler only to call it.
        /// </summary>
        protected override void CloseBtn_Click(object sender, EventArgs e)
        {
            base.CloseBtn_Click(sender, e);
        }

        /// <summary>
        /// Wired to the background, labels and pictures so that presses on them reach
        /// BaseMouseDown.
        /// </summary>
        private void MainPanel_MouseDown(object sender, MouseEventArgs e)
        {
            BaseMouseDown(sender, e);
        }

        private void MinimizeBtn_Click(object sender, EventArgs e)
        {
            // Minimising is the only window-state change offered; the form has no border and no
            // maximise box.
            WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Removes the pairing in the slot stored in the sender's Tag. For any slot other than 5,
        /// the receiver is expected to drop and come back, so all device panels are disabled until
        /// the reconnect pass rebuilds them.
        /// </summary>
        void Device_DeleteClicked(object sender, EventArgs e)
        {
            ActiveControl = null;
            // The add controls stay disabled until the next grid refresh decides their state
            // again.
            PairBtn.Enabled = false;
            AddDeviceImg.Enabled = false;
            // The Tag holds the slot number.
            int slot = Convert.ToInt32((sender as Control).Tag);
            if (slot != 5)
            {
                _expectReconnecting = true;
                foreach (var c in _temporaryControls) c.Enabled = false;
            }
            // A failed removal is only logged, and the controls disabled above are not re-enabled
            // here.
            if (!Receiver.FreeSlot(slot))
            {
                Log.WriteLine(string.Format("Remove pairing failed on slot {0}, receiver: {1}", slot, Receiver.DevicePath.Path));
            }

            if (slot == 5)
            {
                // For slot 5 no reconnect is awaited, so the receiver data is re-read and the grid
                // rebuilt in a posted call.
                this.BeginInvoke((MethodInvoker)delegate ()
                {
                    Receiver.RefreshConnectedDeviceData();
                    UpdateUI();
                });
            }
        }

        /// <summary>
        /// Shared by the add tile and the Add device button.
        /// </summary>
        private void PairDevice_Click(object sender, EventArgs e)
        {
            PairButtonAction();
        }

        /// <summary>
        /// Unregisters the device notification and disposes the receiver that SetReceiver last
        /// created.
        /// </summary>
        private void OverviewPanel_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_notificationHandle != IntPtr.Zero)
                NativeMethods.UnregisterDeviceNotification(_notificationHandle);

            if (Receiver != null)
                Receiver.Dispose();
        }

        /// <summary>
        /// The receiver did not come back within the interval, so the form closes with the
        /// unplugged message.
        /// </summary>
        private void DisconnectingTimer_Elapsed(object sender, EventArgs e)
        {
            _disconnectingTimer.Stop();
            Close(string.Format(EmbeddedResources.GetString("ReceiverUnplugged"), Receiver.Name));
        }

        /// <summary>
        /// CM matches any cable device of a mouse type, and NP any cable device of a keyboard type.
        /// Every other type needs an exact match of the type derived from the Pid.
        /// </summary>
        public bool ExistsCableConnection(DeviceType type)
        {
            return _connectedDevices.Exists(d => d.IsCableConnected && (
                type == DeviceType.CM
                    ? DeviceInfo.IsMouseType(DeviceInfo.GetCableDeviceType(d.Pid))
                    : type == DeviceType.NP
                    ? DeviceInfo.IsKeyboardType(DeviceInfo.GetCableDeviceType(d.Pid))
                    : DeviceInfo.GetCableDeviceType(d.Pid) == type
            ));
        }

        /// <summary>
        /// Tracks the paired device whose path equals devPath. Returns null, and tracks nothing,
        /// when the receiver has no such pairing.
        /// </summary>
        public DeviceContext StartTracking(DevicePathEx devPath)
        {
            if (Receiver.ConnectedDevices.Exists(d => d.DevicePath.Path.Equals(devPath.Path)))
            {
                var devContext = new DeviceContext(Receiver.ConnectedDevices.First(d => d.DevicePath.Path.Equals(devPath.Path)));
                devContext.StartTracking();
                _trackingDevices.Add(devContext);
                return devContext;
            }
            return null;
        }

        /// <summary>
        /// Restarts tracking for every paired device of the given type.
        /// </summary>
        public IList<DeviceContext> StartTrackingAll(DeviceType type)
        {
            if (_trackingDevices.Count > 0)
                Log.WriteLine("Method called but list of tracking devices is not empty");
            // Entries left from before are forgotten without calling StopTracking on them.
            _trackingDevices.Clear(); // Just in case...

            foreach (var dev in Receiver.ConnectedDevices.FindAll(d => d.Type == type))
                StartTracking(dev.DevicePath);

            // The returned list is _trackingDevices itself, so later Stop calls change what the
            // caller holds.
            return _trackingDevices;
        }

        /// <summary>
        /// Each StopTracking runs on the thread pool without being awaited, and the list is emptied
        /// at once.
        /// </summary>
        public void StopTrackingAll()
        {
            foreach (var dev in _trackingDevices)
                Task.Run(() => dev.StopTracking());
            _trackingDevices.Clear();
        }

        /// <summary>
        /// The kept device is taken out first so it is not stopped, and is put back only if it was
        /// in the list.
        /// </summary>
        public void StopTrackingAllExcept(DeviceContext device)
        {
            var stopped = _trackingDevices.Remove(device);
            StopTrackingAll();
            if (stopped)
                _trackingDevices.Add(device);
        }

        /// <summary>
        /// Blocks pairing while a cable of the wanted type is attached, runs a firmware update
        /// first when the receiver needs one, and then shows the pairing dialog modally, hiding the
        /// owner.
        /// </summary>
        public void ShowPairingPanel(Form owner, DeviceType deviceType)
        {
            _deviceTypeToBePaired = deviceType;
            // Pairing does not start while a cable device of this type is attached.
            if (ExistsCableConnection(_deviceTypeToBePaired))
            {
                // DeviceSelectOptions have been registered to _trackingDevices before showing pairingPanel.
                _alertCable = new AlertPanel(this);
                _alertCable.ShowWithoutDialogResult(
                    string.Format(EmbeddedResources.GetString("CableConnected"), DeviceInfo.GetDeviceName(_deviceTypeToBePaired)),
                    AlertPanelButtons.Back);
                // Cleared again after the cable alert returns.
                _alertCable = null;
                return;
            }

            var needDeviceUpdate = false;
            // A UR receiver that already has a mouse pairing needs firmware 1.04 or newer before
            // another mouse is paired.
            if (DeviceInfo.IsMouseType(deviceType)
                && Receiver.Type == ReceiverType.UR)
            {
                if (Receiver.ConnectedDevices.Any(d => d.IsMouse))
                {
                    Log.WriteLine("Receiver has mouse pairings.");
                    var version = new Version(OverviewPanel.Instance.Receiver.VersionNumber);
                    // Version compares part by part as numbers. For example, 1.03 is older (3 <
                    // 4), while 1.10 is newer because 10 > 4.
                    if (version.CompareTo(new Version("1.04")) < 0)
                    {
                        Log.WriteLine(string.Format("UR firmware version is old ({0}).", version));
                        needDeviceUpdate = true;
                    }
                }
            }
            else if (DeviceInfo.IsSpaceMouseType(deviceType) && Receiver.Type == ReceiverType.KBP_C668)
            {
                // A space-mouse type on a KBP_C668 receiver needs firmware 2.02 or newer.
                var version = new Version(OverviewPanel.Instance.Receiver.VersionNumber);
                if (version.CompareTo(new Version("2.02")) < 0)
                {
                    Log.WriteLine(string.Format("KBP firmware version is old ({0}).", version));
                    needDeviceUpdate = true;
                }
            }

            // If an update is needed but the flashing library does not answer, pairing stops
            // before the owner is hidden.
            if (needDeviceUpdate && !IsDfuAvailable())
            {
                Log.WriteLine("Required dependencies for DFU are unavailable.");
                AlertPanel.Show(EmbeddedResources.GetString("DfuUnavailable"), AlertPanelButtons.Close);
                return;
            }

            // The owner stays hidden during the update and pairing dialogs. VisibleChanged handles
            // its return.
            owner.Hide();

            if (needDeviceUpdate)
            {
                // Pairing continues only if the update dialog ends with OK.
                if (new DeviceUpdatePanel().ShowDialog(owner) != DialogResult.OK)
                {
                    Log.WriteLine("DeviceUpdatePanel closed without updating device.");
                    return;
                }
            }

            // The receiver restart is expected for every pairing except on IsDR receivers or for
            // keyboard types.
            _expectReconnecting = !Receiver.IsDR && !DeviceInfo.IsKeyboardType(deviceType);
            _pairingPanel = new PairingPanel(deviceType);
            _pairingPanel.ShowDialog(owner);
        }

        /// <summary>
        /// Probes the flashing library by asking it for the receiver's version. A missing DLL or a
        /// zero version counts as unavailable; other exceptions propagate to the caller.
        /// </summary>
        private bool IsDfuAvailable()
        {
            ushort version = 0;
            try
            {
                version = DeviceUpdate.GetFirmwareVersion(OverviewPanel.Instance.Receiver);
            }
            catch (DllNotFoundException dle)
            {
                Log.WriteLine("A required library was not found. Message: " + dle.Message);
            }
            return version != 0;
        }

        /// <summary>
        /// Flashes the receiver on a background thread and returns true at once. It returns false,
        /// after closing the form, only when a connected receiver already reports DFU mode.
        /// </summary>
        public bool UpdateFirmware(Form owner, Action<bool> doneAction)
        {
            Percent = 0;
            foreach (var d in _connectedDevices)
            {
                // A receiver already in DFU mode ends the form instead of flashing.
                if (d.IsReceiverInDfuMode)
                {
                    Close(EmbeddedResources.GetString("DeviceUpdateErrorDfu"));
                    return false;
                }
            }

            var thread = new Thread(() =>
            {
                bool updateSuccess = false;

                // The progress callback writes Percent only when the value changes.
                UInt32 result = DeviceUpdate.FlashDevice(Receiver, p =>
                {
                    if (Percent != p)
                    {
                        Percent = p;
                    }
                });

                // A result of 0 counts as success; any other code is logged with its number.
                if (result == 0)
                {
                    updateSuccess = true;
                    Percent = 100;
                }
                else
                {
                    Log.WriteLine(string.Format("ERROR: device update failed with error code {0}.", result));
                }

                // update UI on UI thread.
                this.Invoke((MethodInvoker)delegate ()
                {
                    // Back on the UI thread, the normal grace interval is restored. On failure the
                    // countdown is stopped and the last reached percentage is shown.
                    _disconnectingTimer.Interval = DISCONNECT_TIMER_INTERVAL;
                    if (!updateSuccess)
                    {
                        Log.WriteLine(string.Format("Display update error message (percent: {0}).", Percent));
                        _disconnectingTimer.Stop();
                        AlertPanel.Show(EmbeddedResources.GetString("DeviceUpdateFailure").Replace("{0}", Percent.ToString()), AlertPanelButtons.OK);
                    }
                });

                // Called on the worker thread, after the UI-thread block has finished.
                doneAction?.Invoke(updateSuccess);
            });

            // This is used to detect the expected receiver removal in OnDevicesTimer_Elapsed.
            _expectReconnecting = true;

            // The receiver gets two minutes to return during flashing. This is set before the
            // thread starts, so a removal seen during the flash uses the long interval.
            _disconnectingTimer.Interval = 120000;
            thread.Start();

            return true;
        }

        /// <summary>
        /// Clears the cable-alert type, then either pairs the IsDR receiver's fixed device type
        /// directly or lets the user choose one.
        /// </summary>
        private void PairButtonAction()
        {
            _deviceTypeToBePaired = DeviceType.None;
            if (Receiver.IsDR)
                ShowPairingPanel(this, Receiver.Type == ReceiverType.SMW ? DeviceType.SpaceExplorer : DeviceType.SpaceNavigator);
            else
                ShowDialog<DeviceSelectionPanel>();
        }

        /// <summary>
        /// Registers this window for device-interface broadcasts. With
        /// DEVICE_NOTIFY_ALL_INTERFACE_CLASSES set, the class GUID is ignored and every interface
        /// class is reported, so WndProc does the filtering.
        /// </summary>
        private IntPtr CreateNotification()
        {
            var devBroadcastDeviceInterface = new NativeMethods.DEV_BROADCAST_DEVICEINTERFACE();
            int size = Marshal.SizeOf(devBroadcastDeviceInterface);
            const int DBT_DEVTYP_DEVICEINTERFACE = 5,
                      DEVICE_NOTIFY_WINDOW_HANDLE = 0x00000000,
                      DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 0x00000004;
            // The size field must hold the marshalled size of the structure.
            devBroadcastDeviceInterface.dbcc_size = (uint)size;
            devBroadcastDeviceInterface.dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE;
            devBroadcastDeviceInterface.dbcc_classguid = NativeMethods.HidGuid;
            // Requires a window handle, which reading Handle creates if needed.
            return NativeMethods.RegisterDeviceNotification(Handle, ref devBroadcastDeviceInterface, DEVICE_NOTIFY_WINDOW_HANDLE | DEVICE_NOTIFY_ALL_INTERFACE_CLASSES);
        }

        /// <summary>
        /// Builds the receiver object for the first receiver in _connectedDevices, according to
        /// which receiver class accepts its Pid.
        /// </summary>
        private void SetReceiver()
        {
            if (ReceiversCount == 0)   // This can happen if all receivers are removed while displaying the overview panel.
                return;

            // With several receivers present, list order alone decides which one is selected.
            var devicePath = _connectedDevices.First(d => d.IsReceiver);

            if (UniversalReceiver.IsReceiver((ReceiverType)devicePath.Pid))
                Receiver = new UniversalReceiver(devicePath, 5);
            else if (IntegratedReceiverC664.IsReceiver((ReceiverType)devicePath.Pid))
                Receiver = new IntegratedReceiverC664(devicePath);
            else if (IntegratedReceiverC668.IsReceiver((ReceiverType)devicePath.Pid))
                Receiver = new IntegratedReceiverC668(devicePath);
            else if (DedicatedReceiver.IsReceiver((ReceiverType)devicePath.Pid))
                Receiver = new DedicatedReceiver(devicePath);
            else
                throw new ArgumentException("Unknown receiver type: " + devicePath.Path);

            // checking receiver presence
            if (Receiver.IsWithError)
            {
                // A receiver that reports an error replaces any current alert.
                if (_alertPanel != null)
                {
                    _alertPanel.Close();
                    _alertPanel = null;
                }
                if (_pairingPanel != null)
                    _pairingPanel.StopTimer();

                // The not-responding alert is posted, so it opens after the current handler
                // finishes.
                this.BeginInvoke((MethodInvoker)delegate ()
                {
                    _alertPanel = new AlertPanel(this);
                    _alertPanel.ShowWithoutDialogResult(EmbeddedResources.GetString("ReceiverNotResponse"), AlertPanelButtons.Close);
                });
            }
        }

        /// <summary>
        /// Wraps the refresh in one layout suspension.
        /// </summary>
        private void UpdateUI()
        {
            SuspendLayout();
            UpdateUIWithSuspendedLayout();
            ResumeLayout();
        }

        /// <summary>
        /// Rebuilds the temporary controls from the receiver's current pairings, for whichever
        /// layout is active.
        /// </summary>
        private void UpdateUIWithSuspendedLayout()
        {
            RemoveTemporaryControls();

            if (Receiver.IsDR)
            {
                // Display connected device info at (268, 212).
                var devices = Receiver.ConnectedDevices;
                // The IsDR page shows a device picture and prompt only when exactly one device is
                // paired.
                if (devices.Count == 1)
                {
                    var device = devices[0];
                    var pb = DevicePanel.GetDevicePictureBox(device.Type);
                    pb.Location = new Point(268, 212);
                    pb.MouseDown += MainPanel_MouseDown;
                    _temporaryControls.Add(pb);

                    ContinueLbl.Rtf = EmbeddedResources.GetString("PressContinue").Replace("{0}", DeviceInfo.GetDeviceName(device.Type));
                    ContinueLbl.SelectionAlignment = HorizontalAlignment.Center;
                }
            }
            else
            {
                // Load connected device data at receiver
                var devices = Receiver.ConnectedDevices;

                // Update header.
                PairedDevicesLbl.Text = string.Format(EmbeddedResources.GetString("PairedDevicesCount"), devices.Count, Receiver.MaxSlotCount);

                // A full receiver shows the alert strip.
                bool slotAvailable = devices.Count != Receiver.MaxSlotCount;
                AlertPnl.Visible = !slotAvailable;
                int controlIdx = 1;
                // When an integrated receiver is full, the add tile is hidden and devices start in
                // the first grid cell. Otherwise cell 0 belongs to the add tile.
                if (!slotAvailable && Receiver.IsIntegratedReceiver)
                {
                    // For C664 and C668, hide add pairing button.
                    controlIdx = 0;
                    PairBtn.Visible = false;
                    AddDeviceImg.Visible = false;
                }
                else
                {
                    PairBtn.Visible = true;
                    AddDeviceImg.Visible = true;
                    // With all slots used, the tile and button stay visible but disabled and show
                    // the inactive icon.
                    PairBtn.Enabled = slotAvailable;
                    AddDeviceImg.Enabled = slotAvailable;
                    AddDeviceImg.Image = slotAvailable ? Properties.Resources.SmartUI_icon_add_device : Properties.Resources.SmartUI_icon_add_device_inactive;
                }

                // Refresh the device list.
                for (int i = 0; i < devices.Count; ++i)
                {
                    var device = devices[i];
                    var panel = new DevicePanel(device);
                    panel.DeleteClicked += Device_DeleteClicked;
                    // Tab order follows the slot index, offset by 2.
                    panel.TabIndex = device.SlotIndex + 2;
                    panel.TabStop = false;
                    // Three cells per row: the column is controlIdx % 3 and the row is controlIdx
                    // / 3. For example, index 4 lands in column 1, row 1, one panel width plus 6
                    // px right and one panel height plus 12 px down from (31, 183).
                    panel.Location = new Point(31, 183) + new Size((panel.Width + 6) * (controlIdx % 3), (panel.Height + 12) * (controlIdx / 3));
                    panel.DeleteBtn.TabIndex = 0;
                    panel.DeleteBtn.TabStop = false;
                    _temporaryControls.Add(panel);

                    controlIdx++;
                }
            }
            // Adds whatever this pass created; on the IsDR page this is empty unless exactly one
            // device is paired.
            AddTemporaryControls();
        }

        /// <summary>
        /// Attaches the controls collected during the current refresh.
        /// </summary>
        private void AddTemporaryControls()
        {
            foreach (var c in _temporaryControls)
                Controls.Add(c);
        }

        /// <summary>
        /// Detaches the previous refresh's controls so device panels do not pile up.
        /// </summary>
        private void RemoveTemporaryControls()
        {
            foreach (var c in _temporaryControls)
                Controls.Remove(c);
            _temporaryControls.Clear();
        }

        /// <summary>
        /// Builds a transparent 12 px Tahoma label whose width is fitted to its text. It is wired
        /// to MouseDown like the static labels.
        /// </summary>
        private Label CreateLabel(string text, FontStyle fontStyle)
        {
            var label = new Label()
            {
                Font = new Font("Tahoma", 12f, fontStyle, GraphicsUnit.Pixel),
            };

            label.MouseDown += MainPanel_MouseDown;
            label.BackColor = Color.Transparent;
            label.ForeColor = Color.Black;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Text = text;
            // Width is measured after the font and text are set.
            label.Width = label.MeasureText().Width;
            return label;
        }

        /// <summary>
        /// Shows the message, then closes the form. Assigning _alertPanel first means the
        /// unexpected-removal path sees an alert and does not try to close again.
        /// </summary>
        private void Close(string messageText)
        {
            // This can occur while trying to change pairing or removing from Webconfiguration.
            // Give time for user to read the message.
            _alertPanel = new AlertPanel() { Owner = this };
            _alertPanel.ShowWithoutDialogResult(messageText, AlertPanelButtons.OK);
            Close();
        }

        /// <summary>
        /// Disposes the designer component container before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only a managed dispose with a container releases it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the static controls on a 734x712 borderless form. Almost every label
        /// and picture forwards MouseDown to MainPanel_MouseDown; the alert strip and firmware
        /// label start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.AlertPnl = new Panel();
            this.pictureBox1 = new PictureBox();
            this.AlertLbl = new Label();
            this.AddDeviceImg = new NoSelectButton();
            this.FirmwareLbl = new Label();
            this.PairedDevicesLbl = new Label();
            this.PairBtn = new NoSelectButton();
            this.OverviewCloseBtn = new NoSelectButton();
            this.TitleLbl = new Label();
            this.AppName = new Label();
            this.ReceiverImg = new PictureBox();
            this.MinimizeBtn = new NoSelectButton();
            this.CloseBtn = new NoSelectButton();
            this.ReceiverInfoLbl = new TransparentLabel();
            this.ContinueLbl = new TransparentLabel();
            this.AlertPnl.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((ISupportInitialize)(this.ReceiverImg)).BeginInit();
            this.SuspendLayout();
            // 
            // AlertPnl
            // 
            this.AlertPnl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.AlertPnl.BackColor = Color.FromArgb(77, 77, 77);
            this.AlertPnl.Controls.Add(this.pictureBox1);
            this.AlertPnl.Controls.Add(this.AlertLbl);
            this.AlertPnl.Location = new Point(1, 608);
            this.AlertPnl.Name = "AlertPnl";
            this.AlertPnl.Size = new Size(732, 50);
            this.AlertPnl.TabIndex = 25;
            this.AlertPnl.Visible = false;
            this.AlertPnl.MouseDown += new MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Properties.Resources.SmartUI_icon_alert_small;
            this.pictureBox1.Location = new Point(29, 15);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(24, 20);
            this.pictureBox1.TabIndex = 27;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseDown += new MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // AlertLbl
            // 
            this.AlertLbl.BackColor = Color.Transparent;
            this.AlertLbl.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.AlertLbl.ForeColor = Color.White;
            this.AlertLbl.Location = new Point(73, 10);
            this.AlertLbl.Name = "AlertLbl";
            this.AlertLbl.Size = new Size(630, 25);
            this.AlertLbl.TabIndex = 26;
            this.AlertLbl.Text = "The maximum amount of devices is already paired. Please remove one device.";
            this.AlertLbl.TextAlign = ContentAlignment.MiddleLeft;
            this.AlertLbl.MouseDown += new MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // AddDeviceImg
            // 
            this.AddDeviceImg.BackColor = Color.Transparent;
            this.AddDeviceImg.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            this.AddDeviceImg.FlatAppearance.BorderSize = 0;
            this.AddDeviceImg.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.AddDeviceImg.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.AddDeviceImg.FlatStyle = FlatStyle.Flat;
            this.AddDeviceImg.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.AddDeviceImg.HoverImage = Properties.Resources.SmartUI_icon_add_device_hover;
            this.AddDeviceImg.Image = Properties.Resources.SmartUI_icon_add_device;
            this.AddDeviceImg.Location = new Point(36, 212);
            this.AddDeviceImg.Name = "AddDeviceImg";
            this.AddDeviceImg.Size = new Size(200, 120);
            this.AddDeviceImg.TabIndex = 24;
            this.AddDeviceImg.TabStop = false;
            this.AddDeviceImg.UseVisualStyleBackColor = false;
            this.AddDeviceImg.Click += new EventHandler(this.PairDevice_Click);
            // 
            // FirmwareLbl
            // 
            this.FirmwareLbl.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.FirmwareLbl.BackColor = Color.Transparent;
            this.FirmwareLbl.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.FirmwareLbl.ForeColor = Color.Gray;
            this.FirmwareLbl.Location = new Point(518, 161);
            this.FirmwareLbl.Name = "FirmwareLbl";
            this.FirmwareLbl.Size = new Size(200, 15);
            this.FirmwareLbl.TabIndex = 21;
            this.FirmwareLbl.Text = "FW: x.xx";
            this.FirmwareLbl.TextAlign = ContentAlignment.MiddleCenter;
            this.FirmwareLbl.Visible = false;
            this.FirmwareLbl.MouseDown += new MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // PairedDevicesLbl
            // 
            this.PairedDevicesLbl.BackColor = Color.Transparent;
            this.PairedDevicesLbl.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.PairedDevicesLbl.ForeColor = Color.FromArgb(77, 77, 77);
            this.PairedDevicesLbl.Location = new Point(31, 147);
            this.PairedDevicesLbl.Name = "PairedDevicesLbl";
            this.PairedDevicesLbl.Size = new Size(450, 25);
            this.PairedDevicesLbl.TabIndex = 23;
            this.PairedDevicesLbl.Text = "Currently paired devices (5/5)";
            this.PairedDevicesLbl.TextAlign = ContentAlignment.MiddleLeft;
            this.PairedDevicesLbl.MouseDown += new MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // PairBtn
            // 
            this.PairBtn.BackColor = Color.White;
            this.PairBtn.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            this.PairBtn.FlatStyle = FlatStyle.Flat;
            this.PairBtn.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.PairBtn.HoverImage = null;
            this.PairBtn.Location = new Point(78, 337);
            this.PairBtn.Name = "PairBtn";
            this.PairBtn.Size = new Size(116, 28);
            this.PairBtn.TabIndex = 1;
            this.PairBtn.TabStop = false;
            this.PairBtn.Text = "Add device";
            this.PairBtn.UseVisualStyleBackColor = false;
            this.PairBtn.Click += new EventHandler(this.PairDevice_Click);
            // 
            // OverviewCloseBtn
            // 
            this.OverviewCloseBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.OverviewCloseBtn.BackColor = Color.White;
            this.OverviewCloseBtn.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            this.OverviewCloseBtn.FlatStyle = FlatStyle.Flat;
            this.OverviewCloseBtn.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.OverviewCloseBtn.HoverImage = null;
            this.OverviewCloseBtn.Location = new Point(604, 669);
            this.OverviewCloseBtn.Name = "OverviewCloseBtn";
            this.OverviewCloseBtn.Size = new Size(100, 28);
            this.OverviewCloseBtn.TabIndex = 7;
            this.OverviewCloseBtn.TabStop = false;
            this.OverviewCloseBtn.Text = "Close";
            this.OverviewCloseBtn.UseVisualStyleBackColor = false;
            this.OverviewCloseBtn.Click += new EventHandler(this.OverviewCloseBtn_Click);
            // 
            // TitleLbl
            // 
            this.TitleLbl.BackColor = Color.Transparent;
            this.TitleLbl.Font = new Font("Tahoma", 18F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.TitleLbl.ForeColor = Color.Black;
            this.TitleLbl.Location = new Point(31, 58);
            this.TitleLbl.Name = "TitleLbl";
            this.TitleLbl.Size = new Size(340, 25);
            this.TitleLbl.TabIndex = 24;
            this.TitleLbl.Text = "SpaceMouse Wireless Receiver";
            this.TitleLbl.TextAlign = ContentAlignment.MiddleLeft;
            this.TitleLbl.MouseDown += new MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // AppName
            // 
            this.AppName.BackColor = Color.Transparent;
            this.AppName.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.AppName.ForeColor = Color.FromArgb(113, 113, 113);
            this.AppName.Location = new Point(31, 36);
            this.AppName.Name = "AppName";
            this.AppName.Size = new Size(340, 20);
            this.AppName.TabIndex = 30;
            this.AppName.Text = "dravaNo Pairing";
            this.AppName.TextAlign = ContentAlignment.MiddleLeft;
            this.AppName.MouseDown += new MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // ReceiverImg
            // 
            this.ReceiverImg.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ReceiverImg.BackColor = Color.Transparent;
            this.ReceiverImg.Location = new Point(520, 41);
            this.ReceiverImg.Name = "ReceiverImg";
            this.ReceiverImg.Size = new Size(200, 120);
            this.ReceiverImg.SizeMode = PictureBoxSizeMode.CenterImage;
            this.ReceiverImg.TabIndex = 19;
            this.ReceiverImg.TabStop = false;
            this.ReceiverImg.MouseDown += new MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // MinimizeBtn
            // 
            this.MinimizeBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.MinimizeBtn.BackColor = Color.Transparent;
            this.MinimizeBtn.FlatAppearance.BorderSize = 0;
            this.MinimizeBtn.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.MinimizeBtn.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.MinimizeBtn.FlatStyle = FlatStyle.Flat;
            this.MinimizeBtn.HoverImage = Properties.Resources.SmartUI_BTN_Min_hover;
            this.MinimizeBtn.Image = Properties.Resources.SmartUI_BTN_Min;
            this.MinimizeBtn.Location = new Point(675, 4);
            this.MinimizeBtn.Margin = new Padding(0);
            this.MinimizeBtn.Name = "MinimizeBtn";
            this.MinimizeBtn.Size = new Size(29, 22);
            this.MinimizeBtn.TabIndex = 8;
            this.MinimizeBtn.TabStop = false;
            this.MinimizeBtn.UseVisualStyleBackColor = false;
            this.MinimizeBtn.Click += new EventHandler(this.MinimizeBtn_Click);
            // 
            // CloseBtn
            // 
            this.CloseBtn.BackColor = Color.Transparent;
            this.CloseBtn.FlatAppearance.BorderSize = 0;
            this.CloseBtn.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.CloseBtn.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.CloseBtn.FlatStyle = FlatStyle.Flat;
            this.CloseBtn.HoverImage = Properties.Resources.SmartUI_BTN_Close_hover;
            this.CloseBtn.Image = Properties.Resources.SmartUI_BTN_Close;
            this.CloseBtn.Location = new Point(704, 4);
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.Size = new Size(29, 22);
            this.CloseBtn.TabIndex = 9;
            this.CloseBtn.TabStop = false;
            this.CloseBtn.UseVisualStyleBackColor = false;
            this.CloseBtn.Click += new EventHandler(this.CloseBtn_Click);
            // 
            // ReceiverInfoLbl
            // 
            this.ReceiverInfoLbl.BorderStyle = BorderStyle.None;
            this.ReceiverInfoLbl.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.ReceiverInfoLbl.ForeColor = Color.Black;
            this.ReceiverInfoLbl.Location = new Point(31, 129);
            this.ReceiverInfoLbl.Name = "ReceiverInfoLbl";
            this.ReceiverInfoLbl.ScrollBars = RichTextBoxScrollBars.None;
            this.ReceiverInfoLbl.Size = new Size(492, 40);
            this.ReceiverInfoLbl.TabIndex = 31;
            this.ReceiverInfoLbl.Text = "";
            this.ReceiverInfoLbl.MouseDown += new MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // ContinueLbl
            // 
            this.ContinueLbl.BorderStyle = BorderStyle.None;
            this.ContinueLbl.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.ContinueLbl.ForeColor = Color.Black;
            this.ContinueLbl.Location = new Point(31, 347);
            this.ContinueLbl.Name = "ContinueLbl";
            this.ContinueLbl.ScrollBars = RichTextBoxScrollBars.None;
            this.ContinueLbl.Size = new Size(674, 20);
            this.ContinueLbl.TabIndex = 32;
            this.ContinueLbl.Text = "";
            this.ContinueLbl.Visible = false;
            this.ContinueLbl.MouseDown += new MouseEventHandler(this.MainPanel_MouseDown);
            // 
            // OverviewPanel
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(250, 243, 245);
            this.BackgroundImage = Properties.Resources.SmartUI_BG_Overview;
            this.BackgroundImageLayout = ImageLayout.Center;
            this.ClientSize = new Size(734, 712);
            this.Controls.Add(this.ReceiverInfoLbl);
            this.Controls.Add(this.ContinueLbl);
            this.Controls.Add(this.AlertPnl);
            this.Controls.Add(this.AddDeviceImg);
            this.Controls.Add(this.FirmwareLbl);
            this.Controls.Add(this.PairedDevicesLbl);
            this.Controls.Add(this.PairBtn);
            this.Controls.Add(this.OverviewCloseBtn);
            this.Controls.Add(this.TitleLbl);
            this.Controls.Add(this.AppName);
            this.Controls.Add(this.ReceiverImg);
            this.Controls.Add(this.MinimizeBtn);
            this.Controls.Add(this.CloseBtn);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = Properties.Resources._3dxicon;
            this.MaximizeBox = false;
            this.Name = "OverviewPanel";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "dravaNo Pairing";
            this.FormClosed += new FormClosedEventHandler(this.OverviewPanel_FormClosed);
            this.Load += new EventHandler(this.OverviewPanel_Load);
            this.VisibleChanged += new EventHandler(this.OverviewPanel_VisibleChanged);
            this.MouseDown += new MouseEventHandler(this.MainPanel_MouseDown);
            this.AlertPnl.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            ((ISupportInitialize)(this.ReceiverImg)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
