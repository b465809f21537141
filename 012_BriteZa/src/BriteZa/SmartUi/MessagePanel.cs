/*
 * Borderless dialog that shows an optional caption, a warning symbol and a wrapped message, and
 * closes with DialogResult OK or Cancel. The button set chosen in the constructor drives the
 * layout: LayoutButtons sizes each button to its text and right-aligns it, and for OK/Cancel it
 * switches to a wider background when the buttons leave too little room. Long messages grow the
 * auto-sized label inside a fixed view. The label's size events then show a custom scroll bar, and
 * the bar's scroll events move the label up.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
	public class MessagePanel : SingleBorderPanel
	{
		/// <summary>
		/// Fixed at construction; it decides both the button layout and which result the close
		/// button gives.
		/// </summary>
		readonly Buttons panelButtons = Buttons.OK;

		IContainer components = null;
		FlatButton CloseButton;
		FlatButton OKButton;
		Label CaptionLabel;
		Label messageLabel;
		Panel messageView;
		CustomScrollBar messageScrollBar;
		FlatButton CancelButton;
		PictureBox Symbol;

		public enum Buttons
		{
			OK,
			OKCancel
		}
		public enum Icon
		{
			None,
			Warning
		}

		public MessagePanel(Buttons buttons = Buttons.OK, Icon icon = Icon.Warning)
		{
			panelButtons = buttons;

			InitializeComponent();

			SuspendLayout();

			// Set Button Text
			OKButton.Text = EmbeddedResources.GetString("OK");
			// Each button is its measured text width plus 60 pixels, so translated text fits.
			OKButton.Width = OKButton.MeasureText().Width + 60;

			CancelButton.Text = EmbeddedResources.GetString("Cancel");
			CancelButton.Width = CancelButton.MeasureText().Width + 60;

			// Setup Messasge Icon
			switch (icon)
			{
				case Icon.Warning:
					Symbol.Image = Resource.SmartUI_warning_icon;
					break;
			}

			LayoutButtons();

			ResumeLayout();
		}

		public string Cancel
		{
			get
			{
				return CancelButton.Text;
			}
			set
			{
				// Skips the relayout when the text is unchanged.
				if (value != Cancel)
				{
					SuspendLayout();

					CancelButton.Text = value;
					CancelButton.Width = CancelButton.MeasureText().Width + 60;

					LayoutButtons();

					ResumeLayout();
				}
			}
		}

		public string OK
		{
			get
			{
				return OKButton.Text;
			}
			set
			{
				if (value != OK)
				{
					SuspendLayout();

					OKButton.Text = value;
					OKButton.Width = OKButton.MeasureText().Width + 60;

					LayoutButtons();

					ResumeLayout();
				}
			}
		}

		public override string Text
		{
			get
			{
				// Returns null while the label has not been created yet.
				return messageLabel?.Text;
			}
			set
			{
				messageLabel.Text = value;
			}
		}

		public string Caption
		{
			get
			{
				return CaptionLabel?.Text;
			}
			set
			{
				// Null or empty hides the caption but leaves its previous text in place.
				if (string.IsNullOrEmpty(value))
				{
					CaptionLabel.Visible = false;
					return;
				}

				CaptionLabel.Text = value;
				CaptionLabel.Visible = true;
			}
		}

		void LayoutButtons()
		{
			if(panelButtons == Buttons.OKCancel)
			{
				int CancelButtonAndMargin = CancelButton.Width + 32; // 32 is right margin
				int OkButtonAndMargin = CancelButtonAndMargin + OKButton.Width + 10; // 10 is gap between buttons

				// Example: with 100-pixel buttons, 132 + 100 + 10 = 242, and 452 - 242 = 210,
				// which keeps the standard background; once wider text leaves under 195 pixels
				// left of OK, the wide background is used.
				if (Width - OkButtonAndMargin < 195)
				{
					BackgroundImage = Resource.SmartUI_BG_alert_wide;
				}
				else
				{
					BackgroundImage = Resource.SmartUI_BG_alert;
				}

				// The form is resized to the background plus a 1-pixel border on each side, and
				// the buttons below are placed from this new Width.
				ClientSize = new Size(BackgroundImage.Width + 2, BackgroundImage.Height + 2);

				// For this cfg we need to show both buttons
				CancelButton.Location = new Point(Width - CancelButtonAndMargin, OKButton.Location.Y);
				CancelButton.Visible = true;

				OKButton.Location = new Point(Width - OkButtonAndMargin, OKButton.Location.Y);
			}
			else if (panelButtons == Buttons.OK)
			{
				// Move OK Button to right
				OKButton.Location = new Point(Width - OKButton.Width - 32, OKButton.Location.Y);
			}
		}

		void CancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		void CloseButton_Click(object sender, EventArgs e)
		{
			// With only OK, closing counts as OK; otherwise it counts as Cancel.
			if (panelButtons == Buttons.OK)
			{
				OKButton_Click(sender, e);
			}
			else
			{
				CancelButton_Click(sender, e);
			}
		}

		void OKButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		void MessageView_SizeChanged(object sender, EventArgs e)
		{
			// Height 0 leaves the height unbounded, so the auto-sized label wraps at the view
			// width and grows downward, which raises MessageLabel_SizeChanged.
			messageLabel.MaximumSize = new Size(messageView.ClientSize.Width, 0);
		}

		void MessageLabel_SizeChanged(object sender, EventArgs e)
		{
			// User has to scroll to see any more
			if (messageLabel.Height > messageView.ClientSize.Height)
			{
				messageScrollBar.Visible = true;
				messageLabel.Padding = new Padding(0, 0, 15, 0);
				// Right padding keeps text clear of the bar; the scroll position is the label's
				// negated Top, the page is the view height and the range is the label height.
				messageScrollBar.SetScrollValues(-messageLabel.Top, messageView.ClientSize.Height, messageLabel.Height);
			}
			// Scrollbar no longer needed to show everything
			else
			{
				// Resets any scroll offset so shorter text starts at the top.
				messageLabel.Top = messageView.ClientRectangle.Top;
				messageLabel.Padding = new Padding(0);
				messageScrollBar.Visible = false;
			}
		}

		void MessageScrollBar_MouseWheel(object sender, MouseEventArgs e)
		{
			// A negative delta, wheel toward the user, scrolls down by 10.
			messageScrollBar.MouseWheelRotated((e.Delta < 0) ? +10 : -10);
		}

		void MessagePanel_MouseDown(object sender, MouseEventArgs e)
		{
			BaseMouseDown(sender, e);
		}
		void MessageScrollBar_ScrollModified(object sender, ScrollEventArgs e)
		{
			// Scroll value N moves the label up by N pixels inside the view.
			messageLabel.Top = -e.NewValue;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		void InitializeComponent()
		{
			CancelButton = new FlatButton();
			CaptionLabel = new Label();
			messageLabel = new Label();
			messageView = new Panel();
			messageScrollBar = new CustomScrollBar();
			CloseButton = new FlatButton();
			OKButton = new FlatButton();
			Symbol = new PictureBox();
			messageView.SuspendLayout();
			((ISupportInitialize)Symbol).BeginInit();
			SuspendLayout();

			// CancelButton
			CancelButton.BackColor = Color.White;
			CancelButton.DialogResult = DialogResult.Cancel;
			CancelButton.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
			CancelButton.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, (byte)(0));
			CancelButton.Image = null;
			CancelButton.ImageMargin = new Padding(0);
			CancelButton.Location = new Point(316, 237);
			CancelButton.Name = "CancelButton";
			CancelButton.Size = new Size(100, 28);
			CancelButton.TabIndex = 28;
			CancelButton.Text = "Cancel";
			CancelButton.UseVisualStyleBackColor = false;
			CancelButton.Visible = false;
			CancelButton.Click += CancelButton_Click;

			// CaptionLabel
			CaptionLabel.BackColor = Color.White;
			CaptionLabel.Font = new Font("Tahoma", 18F, FontStyle.Regular, GraphicsUnit.Pixel, (byte)(0));
			CaptionLabel.ForeColor = Color.Black;
			CaptionLabel.Location = new Point(31, 36);
			CaptionLabel.Name = "CaptionLabel";
			CaptionLabel.Size = new Size(390, 25);
			CaptionLabel.TabIndex = 3;
			CaptionLabel.TextAlign = ContentAlignment.MiddleLeft;
			CaptionLabel.MouseDown += MessagePanel_MouseDown;

			// messageLabel
			messageLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			messageLabel.AutoSize = true;
			messageLabel.BackColor = Color.FromArgb(250, 250, 250);
			messageLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, (byte)(0));
			messageLabel.ForeColor = Color.Black;
			messageLabel.Location = new Point(0, 0);
			messageLabel.MaximumSize = new Size(322, 0);
			messageLabel.MinimumSize = new Size(322, 92);
			messageLabel.Name = "messageLabel";
			messageLabel.Size = new Size(322, 92);
			messageLabel.TabIndex = 27;
			messageLabel.Text = "The Message";
			messageLabel.SizeChanged += MessageLabel_SizeChanged;
			messageLabel.MouseDown += MessagePanel_MouseDown;

			// messageView
			messageView.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			messageView.BackColor = Color.FromArgb(250, 250, 250);
			messageView.Controls.Add(messageScrollBar);
			messageView.Controls.Add(messageLabel);
			messageView.Location = new Point(99, 100);
			messageView.Name = "messageView";
			messageView.Size = new Size(322, 92);
			messageView.TabIndex = 27;
			messageView.SizeChanged += MessageView_SizeChanged;

			// messageScrollBar
			messageScrollBar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			messageScrollBar.Location = new Point(307, 5);
			messageScrollBar.Name = "messageScrollBar";
			messageScrollBar.Size = new Size(9, 82);
			messageScrollBar.TabIndex = 28;
			messageScrollBar.Visible = false;
			messageScrollBar.ScrollModified += MessageScrollBar_ScrollModified;
			messageScrollBar.MouseWheel += MessageScrollBar_MouseWheel;

			// CloseButton
			CloseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			CloseButton.BackColor = Color.White;
			CloseButton.DialogResult = DialogResult.Cancel;
			CloseButton.FlatAppearance.BorderSize = 0;
			CloseButton.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Close_hover;
			CloseButton.Image = Resource.SmartUI_BTN_Close;
			CloseButton.ImageMargin = new Padding(0);
			CloseButton.Location = new Point(422, 5);
			CloseButton.Name = "CloseButton";
			CloseButton.Size = new Size(29, 22);
			CloseButton.TabIndex = 26;
			CloseButton.UseVisualStyleBackColor = false;
			CloseButton.Click += CloseButton_Click;

			// OKButton
			OKButton.BackColor = Color.White;
			OKButton.DialogResult = DialogResult.Cancel;
			OKButton.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
			OKButton.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, (byte)(0));
			OKButton.Image = null;
			OKButton.ImageMargin = new Padding(0);
			OKButton.Location = new Point(316, 237);
			OKButton.Name = "OKButton";
			OKButton.Size = new Size(100, 28);
			OKButton.TabIndex = 25;
			OKButton.Text = "OK";
			OKButton.UseVisualStyleBackColor = false;
			OKButton.Click += OKButton_Click;

			// Symbol
			Symbol.BackColor = Color.FromArgb(250, 250, 250);
			Symbol.Location = new Point(31, 100);
			Symbol.Name = "Symbol";
			Symbol.Size = new Size(48, 40);
			Symbol.TabIndex = 33;
			Symbol.TabStop = false;

			// MessagePanel
			AutoScaleMode = AutoScaleMode.None;
			BackColor = Color.FromArgb(250, 243, 245);
			BackgroundImage = Resource.SmartUI_BG_alert;
			ClientSize = new Size(452, 282);
			Controls.Add(CancelButton);
			Controls.Add(CaptionLabel);
			Controls.Add(Symbol);
			Controls.Add(messageView);
			Controls.Add(CloseButton);
			Controls.Add(OKButton);
			DoubleBuffered = true;
			FormBorderStyle = FormBorderStyle.None;
			Name = "MessagePanel";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			MouseDown += MessagePanel_MouseDown;
			messageView.ResumeLayout(false);
			messageView.PerformLayout();
			((ISupportInitialize)Symbol).EndInit();
			ResumeLayout(false);
		}
	}
}
