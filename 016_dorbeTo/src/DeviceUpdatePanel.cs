/*
 * Runs a borderless firmware-update dialog. The constructor places the labels, a two-layer
 * progress bar and the Update and Back buttons. UpdateBtn_Click disables both buttons and calls
 * OverviewPanel.UpdateFirmware with a completion callback. It starts the 200 ms timer only when
 * that call returns true. Timer_Tick polls OverviewPanel.Instance.Percent to draw the bar and the
 * text. The callback records the outcome in _done and _updatedReceiver, which Timer_Tick reads to
 * decide when to finish. On failure the callback goes through BackBtn_Click, which stops the
 * timer, closes this panel and shows the owner again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _dorbeTo
{
    /// <summary>
    /// Receiver firmware update asked for before pairing: Update flashes the receiver through
    /// OverviewPanel.UpdateFirmware and shows its Percent; the dialog ends with OK once the updated
    /// receiver is back, and Back returns to the owner.
    /// </summary>
    public class DeviceUpdatePanel : SingleBorderPanel
    {
        private readonly Label AppName = new Label();
        private readonly Label TitleLbl = new Label();
        private readonly Label MessageLbl = new Label();
        private readonly Label PercentLbl = new Label();
        private readonly PictureBox ProgressBarImg = new PictureBox();
        private readonly Panel ProgressBar = new Panel();
        private readonly NoSelectButton UpdateBtn = new NoSelectButton();
        private readonly NoSelectButton BackBtn = new NoSelectButton();
        private readonly Timer timer = new Timer { Interval = 200 };
        /// <summary>
        /// Holds the receiver that was current when the update started, or null after a failed
        /// update. OK is only possible while it is non-null.
        /// </summary>
        private ReceiverInfo _updatedReceiver;
        /// <summary>
        /// Set only inside the callback that BeginInvoke marshals to the UI thread, so Timer_Tick
        /// reads it on the same thread.
        /// </summary>
        private bool _done;

        public DeviceUpdatePanel()
        {
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(250, 243, 245);
            BackgroundImage = Properties.Resources.SmartUI_BG_Pairing;
            ClientSize = BackgroundImage.Size;
            FormBorderStyle = FormBorderStyle.None;
            Icon = Properties.Resources._3dxicon;
            StartPosition = FormStartPosition.CenterParent;
            Text = "dravaNo Pairing";

            AddLabel(AppName, EmbeddedResources.GetString("PairingAppName"), new Point(31, 36), 14F, Color.FromArgb(113, 113, 113));
            AddLabel(TitleLbl, EmbeddedResources.GetString("FirmwareUpdate"), new Point(31, 58), 18F, Color.Black);
            // The text is built once, here, from the receiver present when the panel is created.
            // {0} becomes its name and {1} its version number.
            AddLabel(MessageLbl, EmbeddedResources.GetString("FirmwareUpdateInfo").Replace("{0}", OverviewPanel.Instance.Receiver.Name).Replace("{1}", OverviewPanel.Instance.Receiver.VersionNumber), new Point(31, 129), 12F, Color.Black);
            MessageLbl.Size = new Size(674, 60);
            AddLabel(PercentLbl, "", new Point(178, 350), 12F, Color.Black);
            ProgressBarImg.Image = Properties.Resources.SmartUI_pairingconfirmation_progress_bar_bg;
            ProgressBarImg.SetBounds(178, 324, 380, 20);
            ProgressBar.BackColor = Color.FromArgb(0, 170, 230);
            ProgressBar.SetBounds(178, 324, 0, 20);
            // Controls added earlier sit higher in the z-order. The coloured bar, added first, is
            // therefore drawn over the image that has the same bounds.
            Controls.Add(ProgressBar);
            Controls.Add(ProgressBarImg);

            // Update's right edge is 29 pixels in from the panel edge. Back ends 10 pixels left of
            // Update.
            AddButton(UpdateBtn, EmbeddedResources.GetString("Update"), Width - 29);
            AddButton(BackBtn, EmbeddedResources.GetString("Back"), UpdateBtn.Left - 10);
            UpdateBtn.Click += UpdateBtn_Click;
            BackBtn.Click += BackBtn_Click;
            timer.Tick += Timer_Tick;
            MouseDown += (s, e) => BaseMouseDown(s, e);
        }

        private void AddLabel(Label label, string text, Point location, float size, Color color)
        {
            label.BackColor = Color.Transparent;
            label.Font = new Font("Tahoma", size, FontStyle.Regular, GraphicsUnit.Pixel);
            label.ForeColor = color;
            label.Location = location;
            // The height follows the font size: 18 gives 26 pixels and 12 gives 20.
            label.Size = new Size(560, (int)size + 8);
            label.Text = text;
            Controls.Add(label);
        }

        private void AddButton(NoSelectButton button, string text, int right)
        {
            button.BackColor = Color.White;
            button.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            button.FlatStyle = FlatStyle.Flat;
            button.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            button.Text = text;
            // The width is the measured text plus 56. Text measuring 50 pixels gives a 106-pixel
            // button, placed so its right edge lands on right.
            button.Size = new Size(button.MeasureText().Width + 56, 28);
            button.Location = new Point(right - button.Width, 447);
            Controls.Add(button);
        }

        private void UpdateBtn_Click(object sender, EventArgs e)
        {
            UpdateBtn.Enabled = BackBtn.Enabled = false;
            // The receiver is captured before flashing so the callback can keep this exact object
            // for Timer_Tick to compare against.
            var receiver = OverviewPanel.Instance.Receiver;
            // The callback may arrive off the UI thread. BeginInvoke runs the field updates and
            // BackBtn_Click on the form's thread.
            if (OverviewPanel.Instance.UpdateFirmware(this, success => BeginInvoke((MethodInvoker)delegate
            {
                _done = true;
                _updatedReceiver = success ? receiver : null;
                if (!success)
                    BackBtn_Click(sender, e);
            })))
                timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            var percent = OverviewPanel.Instance.Percent;
            // The percent is capped at 100 before scaling to the 380-pixel image. 50 gives 50 *
            // 380 / 100 = 190 pixels.
            ProgressBar.Width = (int)(Math.Min(percent, 100) * ProgressBarImg.Width / 100);
            PercentLbl.Text = EmbeddedResources.GetString("FirmwareUpdating").Replace("{0}", percent.ToString());
            // The update is over once the receiver has re-enumerated with its new firmware.
            if (_done && _updatedReceiver != null && OverviewPanel.Instance.Receiver != _updatedReceiver)
            {
                timer.Stop();
                // Setting DialogResult closes a form that was shown with ShowDialog and hands OK
                // to the caller.
                DialogResult = DialogResult.OK;
            }
        }

        private void BackBtn_Click(object sender, EventArgs e)
        {
            timer.Stop();
            Close();
            Owner.Location = MeasureLocation(Owner);
            Owner.Show();
        }
    }
}
