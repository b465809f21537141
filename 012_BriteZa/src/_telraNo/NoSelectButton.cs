/*
 * A flat Button that can swap its image and border on hover and draw its text itself character by
 * character. In split mode it instead divides its face into a text area with a 16-pixel icon on
 * the left and a flyout arrow area about 23 pixels wide on the right. The MouseMove and MouseLeave
 * handlers set the hover flags, callers set the Focus and FlyoutActive states, and OnPaint draws
 * from both after the base button paint. WndProc pairs stray button-up messages with a synthetic
 * button-down. It also changes the activation result so that the click which activates the window
 * still reaches the button.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace _dorbeTo
{
	public class NoSelectButton : System.Windows.Forms.Button
	{
        // Property to get or set the button image
        public Image CommandImage
        {
            // Gets the m_commandImage value.
            get { return m_commandImage; }
            // Sets the m_commandImage value to the value passed in.
            set { m_commandImage = value; }
        }
        /// <summary>
        /// In non-split mode, MouseLeave assigns this to Image and MouseMove assigns HoverImage. A
        /// null value leaves Image as it is.
        /// </summary>
        public Image RegularImage { get; set; }

        /// <summary>
        /// Whether the button can take the focus, e.g. by the Tab key, and be clicked by PerformClick.
        /// </summary>
        public bool Selectable
        {
            // Reads and writes the control style flag directly, so the change takes effect
            // immediately.
            get { return GetStyle(ControlStyles.Selectable); }
            set { SetStyle(ControlStyles.Selectable, value); }
        }

        /// <summary>
        /// Adds the area to the button's clickable and drawn region.
        /// </summary>
        public void AddRegion(Region region)
        {
            // The first call adopts the caller's Region object itself. Later calls union into that
            // same object in place.
            if (Region == null)
                Region = region;
            else
                Region.Union(region);
        }
        public Image HoverImage { get; set; }
        /// <summary>
        /// Drawn only when Text is empty. The setter always invalidates, even when the value is
        /// unchanged.
        /// </summary>
        public string OwnerDrawText
        {
            get { return ownerDrawText; }
            set
            {
                ownerDrawText = value;
                this.Invalidate();
            }
        }

        // Property to get or set the active status of the text portion of the button
        public bool Focus
        {
            // Write-only. It marks the split text area active (Azure fill with a dark border) and
            // repaints only when the value changes.
            set
            {
                if (m_textActive != value)
                {
					m_textActive = value;
					this.Invalidate();
				}
            }
        }

        // Property to get or set the active status of the flyout portion of the button
        public bool FlyoutActive
        {
            // Write-only. It marks the flyout area active, drawing the active arrow with a border,
            // and repaints only on change.
            set
            {
                if (m_flyoutActive != value)
                {
                    m_flyoutActive = value;
                    this.Invalidate();
                }
            }
        }

        // Property to get or set whether or not should show icon button
        public bool ShowIcon
        {
            // When false, owner-drawn text starts at x = 6 instead of after the icon.
            set
            {
                m_showIcon = value;
            }
            get
            {
                return m_showIcon;
            }
        }

        /// <summary>
        /// Backs CommandImage, which is drawn only in split mode, scaled to 16 pixels high with its
        /// aspect ratio kept.
        /// </summary>
        private Image m_commandImage;
        private bool m_showIcon = true;
        private string ownerDrawText;

        public bool SplitImage = false;
        public bool SplitImageSeparatorVisible = true;
        private bool m_textActive = false;
        private bool m_flyoutActive = false;
        /// <summary>
        /// Hover flags for the two split areas. Only MouseMove and MouseLeave change them, and
        /// OnPaint reads them.
        /// </summary>
        private bool textMouseOver = false;
        private bool imageMouseOver = false;
        private Color borderColor = Color.FromArgb(217, 217, 217);
        private Color hoverBorderColor = Color.FromArgb(102, 102, 102);
        /// <summary>
        /// Draws the split separator. It uses the same grey as borderColor.
        /// </summary>
        private Pen hoverBorderPen = new Pen(Color.FromArgb(217, 217, 217));
        private Brush hoverBrush = new SolidBrush(Color.FromArgb(235, 235, 235));
        private Pen activeBorderPen = new Pen(Color.FromArgb(102, 102, 102));
        private ToolTip toolTip = new ToolTip();
        /// <summary>
        /// True between a WM_LBUTTONDOWN seen here and the next WM_LBUTTONUP.
        /// </summary>
        private bool lbuttonDown = false;
        private StringFormat stringFormat;
        private System.ComponentModel.IContainer components = null;

        public NoSelectButton()
		{
            InitializeComponent();

            // Initially, there is no image to display
            CommandImage = null ;
            RegularImage = null;
            HoverImage = null;

            // The panels' buttons can be selected (PerformClick and tab mode need it) unless
            // Selectable is cleared.

            stringFormat = StringFormat.GenericTypographic;
            // Measuring trailing spaces gives spaces a real width when advances are summed per
            // character, and NoClip lets glyphs spill past their layout box.
            stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoClip;
        }

        private void NoSelectButton_MouseMove(object sender, MouseEventArgs e)
        {
            if (SplitImage)
            {
                if (SplitImageSeparatorVisible)
                {
                    // The right 24 pixels count as the arrow area. For example, at Width 200, x
                    // below 176 is the text area and x from 176 upward is the arrow area.
                    // Repainting happens only when the pointer crosses between the areas.
                    if (e.X < this.Width - 24)
                    {
                        this.Cursor = Cursors.IBeam;
                        if (textMouseOver == false || imageMouseOver == true)
                        {
                            this.Invalidate();
						}
                        textMouseOver = true;
                        imageMouseOver = false;
					}
					else
					{
                        this.Cursor = Cursors.Default;
						if (textMouseOver == true || imageMouseOver == false)
						{
							this.Invalidate();
						}
						textMouseOver = false;
						imageMouseOver = true;
					}
				}
                else
                {
                    // Without a separator both areas light together, and no repaint is requested
                    // on movement.
                    textMouseOver = true;
                    imageMouseOver = true;
                }
			}
			else
			{
				// Non-split hover only changes the flat border colour and, if one is set, the
				// image.
				this.FlatAppearance.BorderColor = hoverBorderColor;
				if (HoverImage != null)
					this.Image = HoverImage;
			}
		}

		private void NoSelectButton_MouseLeave(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.Default;
			textMouseOver = false;
			imageMouseOver = false;
			this.FlatAppearance.BorderColor = borderColor;
			if (RegularImage != null)
				this.Image = RegularImage;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The base button paints first, and everything below draws over it.
			base.OnPaint(e);
			int k = 0; // iconWidth offset

			if (SplitImage)
			{
				if (m_textActive)
				{
					e.Graphics.FillRectangle(new SolidBrush(Color.Azure), 1, 1, this.ClientRectangle.Width - 24, this.ClientRectangle.Height - 2);
					e.Graphics.DrawRectangle(activeBorderPen, 0, 0, this.ClientRectangle.Width - 23, this.ClientRectangle.Height - 1);
				}
				else if (textMouseOver)
					e.Graphics.FillRectangle(hoverBrush, 1, 1, this.ClientRectangle.Width - 23, this.ClientRectangle.Height - 2);

				// The flyout area spans 22 pixels at the right edge, with the arrow drawn 14
				// pixels in from the edge and 4 pixels above centre.
				if (m_flyoutActive)
				{
					e.Graphics.FillRectangle(hoverBrush, this.ClientRectangle.Width - 22, 1, 21, this.ClientRectangle.Height - 2);
					e.Graphics.DrawRectangle(activeBorderPen, this.ClientRectangle.Width - 23, 0, 22, this.ClientRectangle.Height - 1);
					e.Graphics.DrawImage(Resource.Arrow_active, this.ClientRectangle.Width - 14, this.ClientRectangle.Height / 2 - 4);
				}
				else if (imageMouseOver)
				{
					e.Graphics.FillRectangle(hoverBrush, this.ClientRectangle.Width - 22, 1, 21, this.ClientRectangle.Height - 2);
					e.Graphics.DrawImage(Resource.Arrow_hover, this.ClientRectangle.Width - 14, this.ClientRectangle.Height / 2 - 4);
				}
				else
					e.Graphics.DrawImage(Resource.Arrow, this.ClientRectangle.Width - 14, this.ClientRectangle.Height / 2 - 4);

				// The separator appears only while hovering, with neither area active and the
				// separator enabled.
				if (((textMouseOver == true) || (imageMouseOver == true)) && (m_textActive == false) && (m_flyoutActive == false) && (SplitImageSeparatorVisible))
					e.Graphics.DrawLine(hoverBorderPen, this.ClientRectangle.Width - 23, 0, this.ClientRectangle.Width - 23, this.ClientRectangle.Height - 1);

				RectangleF iconRect = new RectangleF(7, this.ClientRectangle.Height / 2 - 8, 16, 16);

				if (CommandImage != null)
				{
					float aspectRatio = (float)CommandImage.Width / (float)CommandImage.Height;
					// Height is fixed at 16 and width follows the aspect ratio, so a 32×16 image
					// renders 32 pixels wide.
					RectangleF renderRect = new RectangleF(iconRect.X, iconRect.Y, iconRect.Height * aspectRatio, iconRect.Height);

					// Save off the old values
					var oldPixelOffsetMode = e.Graphics.PixelOffsetMode;

					// Set the new interpolated values so that the image doesn't look terrible
					e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
					// Only PixelOffsetMode is restored afterwards. The other three quality
					// settings stay in force for the rest of this paint.
					e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
					e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
					e.Graphics.DrawImage(CommandImage, renderRect);

					// Reset the saved off values
					e.Graphics.PixelOffsetMode = oldPixelOffsetMode;
				}
				// k becomes 7 + 16 = 23 in split mode, even when no image is set.
				k += (int)(iconRect.Left + iconRect.Width);
			}
			// Narrow buttons (under 60 pixels) and ShowIcon = false drop the icon offset.
			if ((this.ClientRectangle.Width < 60) || (m_showIcon == false))
				k = 0;

			#region handle OWNERDRAW rendering of text, e.g. CAT
			if (string.IsNullOrEmpty(this.Text) && !string.IsNullOrEmpty(ownerDrawText))
			{
				// Characters are placed while their start position stays within Width − 32.
				int textWidth = this.Width - 32;
				bool clipped = false;
				var xAdvances = new System.Collections.Generic.List<float>();
				// Both operands are ints, so the centring offset is floored. For example, Height
				// 30 and font height 15 give 7.
				float YOffset = (this.ClientRectangle.Height - this.Font.Height) / 2;
				float XAdvance = k + 6;

				foreach (char c in ownerDrawText)
				{
					if (XAdvance > textWidth)
					{
						clipped = true;
						break;
					}
					xAdvances.Add(XAdvance);
					// Each advance is the measured glyph width minus 0.3 pixels, which tightens
					// spacing slightly.
					XAdvance += e.Graphics.MeasureString(c.ToString(), this.Font, textWidth, stringFormat).Width -0.3f;
				}
				// When clipped, two fewer characters than fitted are kept and an ellipsis is
				// appended. For example, 7 fitting characters out of 10 give the first 5 plus "…".
				string UnClippedOwnerDrawText = clipped ? ownerDrawText.Substring(0, Math.Max(0, xAdvances.Count - 2)) + "…" : ownerDrawText;

				using (Brush ForeBrush = new SolidBrush(this.ForeColor))
				{
					// Both bounds are needed: the ellipsised string and the list of positions can
					// differ in length.
					for (int i=0;i<UnClippedOwnerDrawText.Length && i<xAdvances.Count;i++)
					{
						e.Graphics.DrawString(UnClippedOwnerDrawText[i].ToString(), this.Font, ForeBrush, xAdvances[i], YOffset, stringFormat);
					}
				}
				// Shows the full text only while hovering the text area of clipped text.
				// textMouseOver is set only by split-mode MouseMove.
				toolTip.SetToolTip(this, textMouseOver && clipped ? ownerDrawText : null);
			}
            #endregion
        }

        // This deals with the client area that is allocated for the button.  Will return what ever type it is getting.
        protected override void WndProc(ref Message m)
        {
            #region workaround setCapture https://support.microsoft.com/en-ph/help/917271/you-cannot-capture-the-mouse-by-using-the-setcapture-function-after-y
            // A button-up that arrives without a button-down seen by this control is passed to the
            // base as a synthetic WM_LBUTTONDOWN first, then as the real WM_LBUTTONUP. This keeps
            // the Button's press state paired.
            if (m.Msg == NativeMethods.WM_LBUTTONUP)
            {
                if (!lbuttonDown)
                {
                    /*
                     * Incorrect implementation of the WM_LBUTTONUP Windows message handling means that the control captures the mouse.
                     * Workaround
                     * To work around this issue, follow these steps:
                     * https://support.microsoft.com/en-ph/help/917271/you-cannot-capture-the-mouse-by-using-the-setcapture-function-after-y
                     * 
                     */
                    m.Msg = NativeMethods.WM_LBUTTONDOWN;
                    base.WndProc(ref m);
                    m.Msg = NativeMethods.WM_LBUTTONUP;
                }
                lbuttonDown = false;
            }
            else if (m.Msg == NativeMethods.WM_LBUTTONDOWN)
            {
                lbuttonDown = true;
            }
            #endregion
            base.WndProc(ref m);

            // After the base has chosen an activation result, eating results become their
            // non-eating counterparts (2 becomes 1, 4 becomes 3). The click that activates the
            // window is therefore also delivered to the button.
            if (m.Msg == NativeMethods.WM_MOUSEACTIVATE)
            {
                if (m.Result.ToInt64() == NativeMethods.MA_ACTIVATEANDEAT)
                    m.Result = new IntPtr(NativeMethods.MA_ACTIVATE);
                else if (m.Result.ToInt64() == NativeMethods.MA_NOACTIVATEANDEAT)
                    m.Result = new IntPtr(NativeMethods.MA_NOACTIVATE);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // NoSelectButton
            // 
            this.MouseLeave += new System.EventHandler(this.NoSelectButton_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.NoSelectButton_MouseMove);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
