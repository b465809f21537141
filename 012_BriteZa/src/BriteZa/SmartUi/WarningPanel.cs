/*
 * A borderless modal window that shows a message, an optional heading, and either OK alone or OK
 * and Cancel in its lower right. The constructor builds the controls, puts localized captions from
 * EmbeddedResources on the buttons, sizes each button to its caption plus 60 px, and right-aligns
 * them. The button handlers set DialogResult and close the window, and the close glyph uses the
 * Cancel handler. Mouse presses on the window, the heading and the message all go to
 * BaseMouseDown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    public class WarningPanel:SingleBorderPanel
    {
        /// <summary>
        /// Chooses which buttons the constructor shows.
        /// </summary>
        public enum WarningPanelButtons
        {
            OK,
            OKCancel
        }
        private IContainer components = null;

        private NoSelectButton CloseButton;

        private NoSelectButton OKBtn;

        internal Label WarningText;

        private Label TitleLabel;

        private NoSelectButton CancelBtn;

        /// <summary>
        /// InitializeComponent must run first, because everything below changes the controls it
        /// creates.
        /// </summary>
        public WarningPanel(WarningPanel.WarningPanelButtons buttons = WarningPanel.WarningPanelButtons.OK)
        {
            this.InitializeComponent();
            this.OKBtn.Text = EmbeddedResources.GetString("OK");
            // Width must be set before any Location below, because the positions are computed from
            // it.
            this.OKBtn.Width = this.OKBtn.MeasureText().Width + 60;
            this.OKBtn.Visible = true;
            if (buttons == WarningPanel.WarningPanelButtons.OKCancel)
            {
                this.CancelBtn.Text = EmbeddedResources.GetString("Cancel");
                this.CancelBtn.Width = this.CancelBtn.MeasureText().Width + 60;
                this.CancelBtn.Visible = true;
                // Cancel sits 32 px from the right edge, and OK goes 10 px to its left. With Width
                // 302, Cancel 100 and OK 80, Cancel X = 170 and OK X = 80.
                this.CancelBtn.Location = new Point(this.Width - this.CancelBtn.Width - 32, this.OKBtn.Location.Y);
                this.OKBtn.Location = new Point(this.CancelBtn.Location.X - this.OKBtn.Width - 10, this.OKBtn.Location.Y);
                // Returning here keeps the OK-only placement from moving OK again.
                return;
            }
            if (buttons == WarningPanel.WarningPanelButtons.OK)
            {
                // With Width 302 and OK 80, OK lands at X = 190, 32 px from the right edge.
                this.OKBtn.Location = new Point(this.Width - this.OKBtn.Width - 32, this.OKBtn.Location.Y);
            }
        }

        /// <summary>
        /// The message; WarningText shows it.
        /// </summary>
        public override string Text
        {
            // The null-conditional returns null until InitializeComponent has created WarningText;
            // the setter has no such guard.
            get => WarningText?.Text;
            set => WarningText.Text = value;
        }

        /// <summary>
        /// The heading above the message; hidden while empty.
        /// </summary>
        public string Title
        {
            get => TitleLabel.Text;
            set
            {
                TitleLabel.Text = value;
                // A null or empty title hides the label.
                TitleLabel.Visible = !string.IsNullOrEmpty(value);
            }
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            // The close glyph also routes here, so dismissing with it also reports Cancel.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void OKBtn_Click(object sender, EventArgs e)
        {
            // OKBtn's Click runs this handler, so confirming with it reports OK.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void WarningPanel_MouseDown(object sender, MouseEventArgs e)
        {
            BaseMouseDown(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both push buttons start hidden at (185, 190); the constructor decides which ones appear
        /// and where.
        /// </summary>
        private void InitializeComponent()
        {
            CancelBtn = new NoSelectButton();
            WarningText = new Label();
            TitleLabel = new Label();
            CloseButton = new NoSelectButton();
            OKBtn = new NoSelectButton();
            SuspendLayout();
            CancelBtn.BackColor = Color.White;
            CancelBtn.CommandImage = null;
            CancelBtn.DialogResult = DialogResult.Cancel;
            CancelBtn.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            CancelBtn.FlatStyle = FlatStyle.Flat;
            CancelBtn.Font = new Font("Tahoma", 12f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            CancelBtn.HoverImage = null;
            CancelBtn.Location = new Point(185, 190);
            CancelBtn.Name = "CancelBtn";
            CancelBtn.OwnerDrawText = null;
            CancelBtn.RegularImage = null;
            CancelBtn.ShowIcon = true;
            CancelBtn.Size = new Size(100, 28);
            CancelBtn.TabIndex = 28;
            CancelBtn.Text = "Cancel";
            CancelBtn.UseVisualStyleBackColor = false;
            CancelBtn.Visible = false;
            CancelBtn.Click += new EventHandler(CancelBtn_Click);
            WarningText.BackColor = Color.Transparent;
            WarningText.Font = new Font("Tahoma", 14f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            WarningText.ForeColor = Color.FromArgb(77, 77, 77);
            WarningText.Location = new Point(31, 72);
            WarningText.Name = "WarningText";
            WarningText.Size = new Size(240, 86);
            WarningText.TabIndex = 27;
            WarningText.TextAlign = ContentAlignment.MiddleLeft;
            WarningText.MouseDown += new MouseEventHandler(WarningPanel_MouseDown);
            TitleLabel.BackColor = Color.Transparent;
            TitleLabel.Font = new Font("Tahoma", 18f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            TitleLabel.ForeColor = Color.Black;
            TitleLabel.Location = new Point(31, 36);
            TitleLabel.Name = "TitleLabel";
            TitleLabel.Size = new Size(240, 25);
            TitleLabel.TextAlign = ContentAlignment.MiddleLeft;
            TitleLabel.Visible = false;
            TitleLabel.MouseDown += new MouseEventHandler(WarningPanel_MouseDown);
            CloseButton.BackColor = Color.Transparent;
            CloseButton.CommandImage = null;
            CloseButton.DialogResult = DialogResult.Cancel;
            CloseButton.FlatAppearance.BorderSize = 0;
            CloseButton.FlatStyle = FlatStyle.Flat;
            CloseButton.HoverImage = Resource.SmartUI_BTN_Close_hover;
            CloseButton.Image = Resource.SmartUI_BTN_Close;
            CloseButton.Location = new Point(272, 5);
            CloseButton.Name = "CloseButton";
            CloseButton.OwnerDrawText = null;
            CloseButton.RegularImage = Resource.SmartUI_BTN_Close;
            CloseButton.ShowIcon = true;
            CloseButton.Size = new Size(29, 22);
            CloseButton.TabIndex = 26;
            CloseButton.UseVisualStyleBackColor = false;
            CloseButton.Click += new EventHandler(CancelBtn_Click);
            OKBtn.BackColor = Color.White;
            OKBtn.CommandImage = null;
            OKBtn.DialogResult = DialogResult.Cancel;
            OKBtn.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
            OKBtn.FlatStyle = FlatStyle.Flat;
            OKBtn.Font = new Font("Tahoma", 12f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            OKBtn.HoverImage = null;
            OKBtn.Location = new Point(185, 190);
            OKBtn.Name = "OKBtn";
            OKBtn.OwnerDrawText = null;
            OKBtn.RegularImage = null;
            OKBtn.ShowIcon = true;
            OKBtn.Size = new Size(100, 28);
            OKBtn.TabIndex = 25;
            OKBtn.Text = "OK";
            OKBtn.UseVisualStyleBackColor = false;
            OKBtn.Visible = false;
            OKBtn.Click += new EventHandler(OKBtn_Click);
            AutoScaleMode = AutoScaleMode.None;
            BackgroundImage = Resource.DeleteMacroBack;
            BackgroundImageLayout = ImageLayout.None;
            ClientSize = new Size(302, 232);
            Controls.Add(CancelBtn);
            Controls.Add(WarningText);
            Controls.Add(TitleLabel);
            Controls.Add(CloseButton);
            Controls.Add(OKBtn);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Name = "WarningPanel";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            MouseDown += new MouseEventHandler(WarningPanel_MouseDown);
            ResumeLayout(false);
        }
    }
}
