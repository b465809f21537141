/*
 * Shows a pairing-failed screen for one device type, with localized texts loaded in the
 * constructor over the designer defaults. The constructor sizes the Close and Retry buttons to
 * their captions and lays them out from the right edge. Retry brings the owner window back and
 * closes this panel. Close ends all panels, and the title-bar close button does too, but only
 * after a Yes in a confirmation.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace _dorbeTo
{
    public class PairingFailedPanel : SingleBorderPanel
    {
        /// <summary>
        /// Used only to tag the support link with the device type.
        /// </summary>
        private readonly DeviceType _deviceType;
        private IContainer components;
        private NoSelectButton CloseBtn;
        private NoSelectButton MinimizeBtn;
        private Label AppName;
        private Label TitleLbl;
        private NoSelectButton CloseAllBtn;
        private LinkLabel InstructionLbl;
        private NoSelectButton RetryBtn;

        public PairingFailedPanel(DeviceType deviceType)
        {
            InitializeComponent();

            _deviceType = deviceType;

            AppName.Text = EmbeddedResources.GetString("PairingAppName");
            TitleLbl.Text = EmbeddedResources.GetString("PairingFailed");
            RetryBtn.Text = EmbeddedResources.GetString("Retry");
            CloseAllBtn.Text = EmbeddedResources.GetString("Close");
            // The resource marks line breaks with a literal \line token, which is turned into real
            // newlines here.
            InstructionLbl.Text = EmbeddedResources.GetString("DetectionFailed").Replace("\\line", "\n");
            // The link runs from the first "dravaNo" to the end, so every translation must
            // contain that word.
            var idx = InstructionLbl.Text.IndexOf("dravaNo", StringComparison.Ordinal);
            InstructionLbl.LinkArea = new LinkArea(idx, InstructionLbl.Text.Length - idx);
            InstructionLbl.TabStop = false;

            // Each button is its caption width plus 56 pixels of padding, so a 40-pixel caption
            // gives 96, with Close placed 29 pixels in from the right edge.
            CloseAllBtn.Width = CloseAllBtn.MeasureText().Width + 56;
            CloseAllBtn.Left = Width - CloseAllBtn.Width - 29;

            // Retry must be sized after Close because its position depends on Close's left edge,
            // leaving a 10-pixel gap.
            RetryBtn.Width = RetryBtn.MeasureText().Width + 56;
            RetryBtn.Left = CloseAllBtn.Left - RetryBtn.Width - 10;
        }

        private void MainPanel_MouseDown(object sender, MouseEventArgs e)
        {
            BaseMouseDown(sender, e);
        }

        private void MinimizeBtn_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        protected override void CloseBtn_Click(object sender, EventArgs e)
        {
            if (AlertPanel.Show(EmbeddedResources.GetString("AskClose"), AlertPanelButtons.YesNo) != DialogResult.Yes)
                return;
            CloseAllPanels();
        }

        private void RetryBtn_Click(object sender, EventArgs e)
        {
            // The owner is moved and shown before this panel closes.
            Owner.Location = MeasureLocation(Owner);
            Owner.Show();
            Close();
        }

        private void CloseAllBtn_Click(object sender, EventArgs e)
        {
            CloseAllPanels();
        }

        private void InstructionLbl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(string.Format("http://www.vendor.example/support?utm_source=Driver&utm_medium=dorbeTo&utm_campaign=Pairing_Failed_{0}", _deviceType.ToString()));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The texts set here are replaced in the constructor. The labels and the panel itself all
        /// forward MouseDown to BaseMouseDown.
        /// </summary>
        private void InitializeComponent()
        {
            TitleLbl = new Label();
            RetryBtn = new NoSelectButton();
            InstructionLbl = new LinkLabel();
            CloseAllBtn = new NoSelectButton();
            AppName = new Label();
            MinimizeBtn = new NoSelectButton();
            CloseBtn = new NoSelectButton();
            SuspendLayout();

            TitleLbl.BackColor = Color.Transparent;
            TitleLbl.Font = new Font("Tahoma", 18f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            TitleLbl.ForeColor = Color.Black;
            TitleLbl.Location = new Point(31, 58);
            TitleLbl.Name = "TitleLbl";
            TitleLbl.Size = new Size(460, 25);
            TitleLbl.TabIndex = 19;
            TitleLbl.Text = "Pairing Failed";
            TitleLbl.TextAlign = ContentAlignment.MiddleLeft;
            TitleLbl.MouseDown += MainPanel_MouseDown;

            RetryBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            RetryBtn.BackColor = Color.White;
            RetryBtn.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            RetryBtn.FlatStyle = FlatStyle.Flat;
            RetryBtn.Font = new Font("Tahoma", 12f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            RetryBtn.HoverImage = null;
            RetryBtn.Location = new Point(490, 447);
            RetryBtn.Name = "RetryBtn";
            RetryBtn.Size = new Size(105, 28);
            RetryBtn.TabIndex = 1;
            RetryBtn.TabStop = false;
            RetryBtn.Text = "Retry";
            RetryBtn.UseVisualStyleBackColor = false;
            RetryBtn.Click += RetryBtn_Click;

            InstructionLbl.ActiveLinkColor = Color.FromArgb(0, 170, 230);
            InstructionLbl.BackColor = Color.Transparent;
            InstructionLbl.Cursor = Cursors.Default;
            InstructionLbl.Font = new Font("Tahoma", 13f, FontStyle.Regular, GraphicsUnit.Pixel);
            InstructionLbl.LinkColor = Color.FromArgb(0, 170, 230);
            InstructionLbl.Location = new Point(31, 129);
            InstructionLbl.Name = "InstructionLbl";
            InstructionLbl.Size = new Size(490, 180);
            InstructionLbl.TabIndex = 3;
            InstructionLbl.LinkClicked += InstructionLbl_LinkClicked;
            InstructionLbl.MouseDown += MainPanel_MouseDown;

            CloseAllBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            CloseAllBtn.BackColor = Color.White;
            CloseAllBtn.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            CloseAllBtn.FlatStyle = FlatStyle.Flat;
            CloseAllBtn.Font = new Font("Tahoma", 12f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            CloseAllBtn.HoverImage = null;
            CloseAllBtn.Location = new Point(601, 447);
            CloseAllBtn.Name = "CloseAllBtn";
            CloseAllBtn.Size = new Size(105, 28);
            CloseAllBtn.TabIndex = 2;
            CloseAllBtn.TabStop = false;
            CloseAllBtn.Text = "Close";
            CloseAllBtn.UseVisualStyleBackColor = false;
            CloseAllBtn.Click += CloseAllBtn_Click;

            AppName.BackColor = Color.Transparent;
            AppName.Font = new Font("Tahoma", 14f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            AppName.ForeColor = Color.FromArgb(113, 113, 113);
            AppName.Location = new Point(31, 36);
            AppName.Name = "AppName";
            AppName.Size = new Size(460, 20);
            AppName.TabIndex = 21;
            AppName.Text = "dravaNo Pairing";
            AppName.TextAlign = ContentAlignment.MiddleLeft;
            AppName.MouseDown += MainPanel_MouseDown;

            MinimizeBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            MinimizeBtn.BackColor = Color.Transparent;
            MinimizeBtn.FlatAppearance.BorderSize = 0;
            MinimizeBtn.FlatAppearance.MouseDownBackColor = Color.Transparent;
            MinimizeBtn.FlatAppearance.MouseOverBackColor = Color.Transparent;
            MinimizeBtn.FlatStyle = FlatStyle.Flat;
            MinimizeBtn.HoverImage = Properties.Resources.SmartUI_BTN_Min_hover;
            MinimizeBtn.Image = Properties.Resources.SmartUI_BTN_Min;
            MinimizeBtn.Location = new Point(677, 5);
            MinimizeBtn.Margin = new Padding(0);
            MinimizeBtn.Name = "MinimizeBtn";
            MinimizeBtn.Size = new Size(29, 22);
            MinimizeBtn.TabIndex = 4;
            MinimizeBtn.TabStop = false;
            MinimizeBtn.UseVisualStyleBackColor = false;
            MinimizeBtn.Click += MinimizeBtn_Click;

            CloseBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            CloseBtn.BackColor = Color.Transparent;
            CloseBtn.FlatAppearance.BorderSize = 0;
            CloseBtn.FlatAppearance.MouseDownBackColor = Color.Transparent;
            CloseBtn.FlatAppearance.MouseOverBackColor = Color.Transparent;
            CloseBtn.FlatStyle = FlatStyle.Flat;
            CloseBtn.HoverImage = Properties.Resources.SmartUI_BTN_Close_hover;
            CloseBtn.Image = Properties.Resources.SmartUI_BTN_Close;
            CloseBtn.Location = new Point(706, 5);
            CloseBtn.Margin = new Padding(0);
            CloseBtn.Name = "CloseBtn";
            CloseBtn.Size = new Size(29, 22);
            CloseBtn.TabIndex = 5;
            CloseBtn.TabStop = false;
            CloseBtn.UseVisualStyleBackColor = false;
            CloseBtn.Click += CloseBtn_Click;

            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(250, 243, 245);
            BackgroundImage = Properties.Resources.SmartUI_BG_Pairing;
            BackgroundImageLayout = ImageLayout.Center;
            ClientSize = new Size(736, 492);
            Controls.Add(TitleLbl);
            Controls.Add(RetryBtn);
            Controls.Add(InstructionLbl);
            Controls.Add(CloseAllBtn);
            Controls.Add(AppName);
            Controls.Add(MinimizeBtn);
            Controls.Add(CloseBtn);
            FormBorderStyle = FormBorderStyle.None;
            Icon = Properties.Resources._3dxicon;
            MaximizeBox = false;
            Name = "PairingFailedPanel";
            StartPosition = FormStartPosition.CenterParent;
            Text = "dravaNo Pairing";
            MouseDown += MainPanel_MouseDown;
            ResumeLayout(false);
        }
    }
}
