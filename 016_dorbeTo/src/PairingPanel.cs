/*
 * A borderless wizard window that guides the user through pairing one device type with the
 * receiver held by OverviewPanel.Instance. The constructor chooses instruction texts and images
 * for the type. Showing the window switches the receiver into that type's pairing mode, subscribes
 * to its PairingDone and PairingError events, and starts a 500 ms timer that animates three dots
 * and gives up after a fixed time. For types that are neither mouse nor keyboard, device contexts
 * are also tracked, and WndProc feeds them raw input messages. Success enables Continue and clicks
 * it automatically, while Back, Close and timeout all turn pairing off and stop tracking.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace _dorbeTo
{
    public partial class PairingPanel : SingleBorderPanel
    {
        /// <summary>
        /// Timeout in seconds; timer_Tick turns it into a tick count, 55 * (1000 / 500) = 110 ticks
        /// at the designer's 500 ms interval.
        /// </summary>
        private const int PairingInterval = 55;

        /// <summary>
        /// Last mode sent to the receiver; SetPairingMode compares against it so repeated calls
        /// neither resubscribe events nor restart the timer.
        /// </summary>
        private bool _pairingMode;
        /// <summary>
        /// Filled by OnPairingDone and handed to the confirmation panel when Continue is clicked.
        /// </summary>
        private DevicePathEx _devicePath;
        private DeviceType _deviceType;
        /// <summary>
        /// Contexts returned by StartTrackingAll; WndProc dispatches raw input to each, and every
        /// exit path clears the list.
        /// </summary>
        private IList<DeviceContext> _deviceContexts = new List<DeviceContext>();
        private System.Timers.Timer _continueTimer;

        /// <summary>
        /// SetPairingMode looks up _deviceType here when enabling pairing, so every type given to
        /// the constructor needs an entry.
        /// </summary>
        private static IDictionary<DeviceType, EuclidControl.PairingMode> _pairingModes =
            new Dictionary<DeviceType, EuclidControl.PairingMode>
            {
                { DeviceType.None, EuclidControl.PairingMode.Disabled },
                { DeviceType.SMW, EuclidControl.PairingMode.RoundRobin },
                { DeviceType.SMPW, EuclidControl.PairingMode.RoundRobin },
                { DeviceType.SMPWBE, EuclidControl.PairingMode.RoundRobin },
                { DeviceType.CM, EuclidControl.PairingMode.EuclidOnly },
                { DeviceType.NP, EuclidControl.PairingMode.Integrated }
            };

        public PairingPanel(DeviceType deviceType)
        {
            InitializeComponent();

            AppName.Text = EmbeddedResources.GetString("PairingAppName");
            TitleLbl.Text = EmbeddedResources.GetString("DeviceDetection");
            BackBtn.Text = EmbeddedResources.GetString("Back");
            ContinueBtn.Text = EmbeddedResources.GetString("Continue");
            // Buttons size to their localized text plus 56 px and sit right-aligned, Continue 29
            // px from the right edge and Back 10 px left of it; e.g. text 60 px wide gives width
            // 116 and Left 734 - 116 - 29 = 589.
            ContinueBtn.Width = ContinueBtn.MeasureText().Width + 56;
            ContinueBtn.Left = Width - ContinueBtn.Width - 29;
            BackBtn.Width = BackBtn.MeasureText().Width + 56;
            BackBtn.Left = ContinueBtn.Left - BackBtn.Width - 10;

            // One-shot (AutoReset false) 10 ms timer; SynchronizingObject makes Elapsed run on the
            // form's UI thread, where it can click ContinueBtn.
            _continueTimer = new System.Timers.Timer(10);
            _continueTimer.SynchronizingObject = this;
            _continueTimer.AutoReset = false;
            _continueTimer.Elapsed += ContinueTimer_Tick;

            _deviceType = deviceType;
            if (_deviceType == DeviceType.SMPW || _deviceType == DeviceType.SMPWBE)
            {
                InstructionImg1.Image = global::_dorbeTo.Properties.Resources.SmartUI_pairingstep_thumb_01_SMPW;
            }

            var deviceName = DeviceInfo.GetDeviceName(_deviceType);
            DetectingLbl.Text = EmbeddedResources.GetString("MouseDetecting").Replace("{0}", deviceName);
            InstructionLbl1.Rtf = EmbeddedResources.GetString("ConnectInstructionCable").Replace("{0}", deviceName);
            // SMW and SMPW have two steps, so the switch-off text is numbered 2; other mice insert
            // a mode step and number it 3. Keyboards get their own images and the PIN label, and
            // their step 3 text is filled when the window becomes visible.
            if (_deviceType.Equals(DeviceType.SMW) || _deviceType.Equals(DeviceType.SMPW))
            {
                InstructionLbl2.Rtf = EmbeddedResources.GetString("ConnectInstructionSwitchOff")
                    .Replace("{0}", DeviceInfo.GetDeviceName(_deviceType))
                    .Replace("{1}", "2");
            }
            else if (DeviceInfo.IsMouseType(_deviceType))
            {
                InstructionLbl2.Rtf = EmbeddedResources.GetString("ConnectInstructionMode").Replace("{0}", deviceName);
                InstructionLbl3.Rtf = EmbeddedResources.GetString("ConnectInstructionSwitchOff")
                    .Replace("{0}", DeviceInfo.GetDeviceName(_deviceType))
                    .Replace("{1}", "3");
            }
            else if (DeviceInfo.IsKeyboardType(_deviceType))
            {
                InstructionImgCmw1.Image = global::_dorbeTo.Properties.Resources.SmartUI_pairingstep_np_01;
                InstructionImgCmw2.Image = global::_dorbeTo.Properties.Resources.SmartUI_pairingstep_np_02;
                InstructionImgCmw3.Image = global::_dorbeTo.Properties.Resources.SmartUI_pairingstep_np_03;
                InstructionLbl2.Rtf = EmbeddedResources.GetString("ConnectInstructionSwitchOff")
                    .Replace("{0}", deviceName)
                    .Replace("{1}", "2");
                PinLabel.Visible = true;
            }
            else
            {
                // Construction continues with the designer's placeholder texts.
                Log.WriteLine("ERROR: Unknown device type.");
            }

            // Only SMW and SMPW use the two-column layout, moving labels over the thumbnails; all
            // other types, SMPWBE included, show the three Cmw image columns.
            if (_deviceType.Equals(DeviceType.SMW) || _deviceType.Equals(DeviceType.SMPW))
            {
                InstructionLbl1.Visible = true;
                InstructionLbl2.Visible = true;
                InstructionLbl1.Left = InstructionImg1.Left;
                InstructionLbl2.Left = InstructionImg2.Left;
                InstructionImg1.Visible = true;
                InstructionImg2.Visible = true;
            }
            else
            {
                InstructionLbl1.Visible = true;
                InstructionLbl2.Visible = true;
                InstructionLbl3.Visible = true;
                InstructionImgCmw1.Visible = true;
                InstructionImgCmw2.Visible = true;
                InstructionImgCmw3.Visible = true;
            }
        }

        /// <summary>
        /// Runs on both show and hide, so pairing is enabled exactly while the window is visible.
        /// </summary>
        private void PairingPanel_VisibleChanged(object sender, EventArgs e)
        {
            SetPairingMode(Visible);
            if (Visible)
            {
                if (DeviceInfo.IsKeyboardType(_deviceType))
                {
                    // The PIN is read from the receiver on each show, so the text and PinLabel
                    // match its current PIN.
                    var pairingPin = OverviewPanel.Instance.Receiver.PairingPINToString;
                    InstructionLbl3.Rtf = EmbeddedResources.GetString("ConnectInstructionPIN")
                        .Replace("{0}", DeviceInfo.GetDeviceName(_deviceType))
                        .Replace("{1}", pairingPin);
                    PinLabel.Text = pairingPin;
                }

                // Continue stays disabled until OnPairingDone; its Enabled state doubles as the
                // completion flag.
                Dot1.Visible = Dot2.Visible = Dot3.Visible = true;
                ContinueBtn.Enabled = false;
                BackBtn.Enabled = true;

                // These types can also report completion through OnDeviceConnected; the Enabled
                // guard in OnPairingDone ignores whichever signal arrives second.
                if (!DeviceInfo.IsMouseType(_deviceType) && !DeviceInfo.IsKeyboardType(_deviceType))
                {
                    _deviceContexts = OverviewPanel.Instance.StartTrackingAll(_deviceType);
                    foreach (var deviceContext in _deviceContexts)
                    {
                        deviceContext.OnDeviceConnected += OnPairingDone;
                    }
                }
                Log.WriteLine(string.Format("Pairing device type {0}", _deviceType));
            }
        }

        protected override void CloseBtn_Click(object sender, EventArgs e)
        {
            // Anything but Yes leaves pairing and tracking running.
            if (AlertPanel.Show(EmbeddedResources.GetString("AskClose"), AlertPanelButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }

            SetPairingMode(false);
            OverviewPanel.Instance.StopTrackingAll();
            _deviceContexts.Clear();

            CloseAllPanels();
        }

        private void BackBtn_Click(object sender, EventArgs e)
        {
            // Pairing is disabled and tracking stopped before closing, then the owner is
            // repositioned and shown again.
            SetPairingMode(false);
            OverviewPanel.Instance.StopTrackingAll();
            _deviceContexts.Clear();

            Close();
            Owner.Location = MeasureLocation(Owner);
            Owner.Show();
        }

        private void ContinueBtn_Click(object sender, EventArgs e)
        {
            // Keyboards go straight to the confirmed panel; other types get the path captured in
            // OnPairingDone.
            if (DeviceInfo.IsKeyboardType(_deviceType))
            {
                this.ShowDialog<PairingConfirmedPanel, DeviceType>(_deviceType);
            }
            else
            {
                this.ShowDialog<PairingConfirmationPanel, DevicePathEx>(_devicePath);
            }
        }

        private void MainPanel_MouseDown(object sender, MouseEventArgs e)
        {
            BaseMouseDown(sender, e);
        }

        private void MinimizeBtn_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Tag holds the tick count set by StartTimer. Ticks 0, 1, 2, 3 light Dot1, Dot2, Dot3,
            // Dot2, giving a back-and-forth sweep every four ticks.
            var currentState = (int)timer.Tag;
            Dot1.Image = currentState % 4 == 0
                ? global::_dorbeTo.Properties.Resources.SmartUI_Detecting_Dot_highlight
                : global::_dorbeTo.Properties.Resources.SmartUI_Detecting_Dot;
            Dot2.Image = currentState % 2 == 1
                ? global::_dorbeTo.Properties.Resources.SmartUI_Detecting_Dot_highlight
                : global::_dorbeTo.Properties.Resources.SmartUI_Detecting_Dot;
            Dot3.Image = currentState % 4 == 2
                ? global::_dorbeTo.Properties.Resources.SmartUI_Detecting_Dot_highlight
                : global::_dorbeTo.Properties.Resources.SmartUI_Detecting_Dot;

            // At tick 110 the count stops growing; SetPairingMode(false) stops this timer before
            // the failure dialog opens.
            if (currentState >= PairingInterval * (1000 / timer.Interval))
            {
                SetPairingMode(false);
                OverviewPanel.Instance.StopTrackingAll();
                _deviceContexts.Clear();
                this.ShowDialog<PairingFailedPanel, DeviceType>(_deviceType);
            }
            else
            {
                timer.Tag = currentState + 1;
            }
        }

        public void StartTimer()
        {
            // Tag must be set before Start because timer_Tick unboxes it as int.
            timer.Tag = 0;
            timer.Start();
        }

        public void StopTimer()
        {
            timer.Stop();
        }

        /// <summary>
        /// Clicking programmatically takes the same path as a user clicking Continue.
        /// </summary>
        private void ContinueTimer_Tick(object sender, EventArgs e)
        {
            _continueTimer.Stop();
            ContinueBtn.PerformClick();
        }

        public void OnPairingDone(DevicePathEx devicePath)
        {
            // Completion can arrive off the UI thread from the receiver or a device context, so
            // the call is re-run through Invoke.
            if (InvokeRequired)
            {
                Invoke(new Action(() => OnPairingDone(devicePath)));
                return;
            }

            if (!ContinueBtn.Enabled)
            {
                BackBtn.Enabled = false;
                ContinueBtn.Enabled = true;
                if (TabMode)
                {
                    // Moves focus forward from the now disabled Back button.
                    SelectNextControl(BackBtn, true, true, true, true);
                }

                Dot1.Visible = Dot2.Visible = Dot3.Visible = false;
                _devicePath = devicePath;

                // Also stops the timeout timer and unsubscribes the receiver events, so no failure
                // can follow success.
                SetPairingMode(false);
                _continueTimer.Start();
            }
        }

        public void OnPairingError(int error_code)
        {
            // Only code 2 is handled; BeginInvoke queues the alert on the UI thread without
            // blocking the caller, and clicking Back then disables pairing and returns to the
            // owner.
            if (error_code == 2) // ScoutError.PairingPinEntry
            {
                BeginInvoke(new Action(() =>
                {
                    AlertPanel.Show(EmbeddedResources.GetString("ScoutErrorEnteringPIN"), AlertPanelButtons.Back);
                    BackBtn.PerformClick();
                }));
            }
        }

        private void SetPairingMode(bool pairingMode)
        {
            // Acting only on a change keeps each += matched by exactly one -=.
            if (_pairingMode != pairingMode)
            {
                _pairingMode = pairingMode;

                var receiver = OverviewPanel.Instance.Receiver;
                receiver.SetPairingMode(_pairingMode
                    ? _pairingModes[_deviceType]
                    : EuclidControl.PairingMode.Disabled);

                if (_pairingMode)
                {
                    receiver.PairingDone += OnPairingDone;
                    receiver.PairingError += OnPairingError;
                    StartTimer();
                }
                else
                {
                    StopTimer();
                    receiver.PairingDone -= OnPairingDone;
                    receiver.PairingError -= OnPairingError;
                }
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Raw input messages are dispatched to every tracked context before normal processing
            // continues.
            if (DeviceContext.GetWmInputMessage(ref m))
            {
                foreach (var deviceContext in _deviceContexts)
                {
                    deviceContext.DispatchWmInputMessage();
                }
            }
            base.WndProc(ref m);
        }
    }
}
