/*
 * A flat button that cannot take focus, swaps its border colour and image while hovered, and can
 * paint itself as a split button with a left command section and a 23-pixel arrow section on the
 * right. The mouse-move and mouse-leave handlers set the hover flags, the Focus and FlyoutActive
 * setters set the active flags, and OnPaint reads all four to choose highlights. When Text is
 * empty, OwnerDrawText is laid out one character at a time and cut with an ellipsis if too wide.
 * WndProc keeps lone releases and activating clicks working as presses.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    public partial class NoSelectButton : Button
    {

        #region Members

        /// <summary>
        /// When false, owner-drawn text starts at the left edge instead of after the icon slot.
        /// </summary>
        public bool ShowIcon { get; set; } = true;
        /// <summary>
        /// Restored on mouse leave, but only when it is not null.
        /// </summary>
        public Image RegularImage { get; set; } = null;
        /// <summary>
        /// Applied on mouse move only when SplitImage is false.
        /// </summary>
        public Image HoverImage { get; set; } = null;
        public bool SplitImage { get; set; } = false;
        /// <summary>
        /// When false, mouse move marks both sections hovered together and no separator line is
        /// drawn.
        /// </summary>
        public bool SplitImageSeparatorVisible { get; set; } = true;

        /// <summary>
        /// Painted only while Text is null or empty.
        /// </summary>
        private string ownerDrawText;
        private readonly Color borderColor = Color.FromArgb(217, 217, 217);
        private readonly Color hoverBorderColor = Color.FromArgb(102, 102, 102);
        private readonly Pen hoverBorderPen = new Pen(Color.FromArgb(217, 217, 217));
        private readonly Brush hoverBrush = new SolidBrush(Color.FromArgb(235, 235, 235));
        private readonly Pen activeBorderPen = new Pen(Color.FromArgb(102, 102, 102));
        /// <summary>
        /// Used both to measure and to draw each character, so the measured positions match the
        /// drawn glyphs.
        /// </summary>
        private readonly StringFormat stringFormat = StringFormat.GenericTypographic;
        private readonly ToolTip toolTip = new ToolTip();
        private Image commandImage = null;
        /// <summary>
        /// Set through the Focus property and read by OnPaint to highlight the text section.
        /// </summary>
        private bool textActive = false;
        private bool flyoutActive = false;
        private bool textMouseOver = false;
        private bool imageMouseOver = false;
        /// <summary>
        /// True from a WM_LBUTTONDOWN until the next WM_LBUTTONUP, so WndProc can spot a release
        /// that had no press.
        /// </summary>
        private bool lbuttonDown = false;
        #endregion

        public NoSelectButton()
        {
            InitializeComponent();
            // Clicking or tabbing never moves keyboard focus onto this button.
            SetStyle(ControlStyles.Selectable, false);

            // Without MeasureTrailingSpaces a lone space measures near zero width, so spaces in
            // the owner-drawn text would collapse.
            stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoClip;
        }

        public Image CommandImage
        {
            get => commandImage;
            set
            {
                commandImage = value;
                Invalidate();
            }
        }

        public string OwnerDrawText
        {
            get => ownerDrawText;
            set
            {
                ownerDrawText = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Write-only; it invalidates only when the value changes, which avoids needless repaints.
        /// </summary>
        public bool Focus
        {
            set
            {
                if (!(textActive == value))
                {
                    textActive = value;
                    Invalidate();
                }
            }
        }

        public bool FlyoutActive
        {
            set
            {
                if (!(flyoutActive == value))
                {
                    flyoutActive = value;
                    Invalidate();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // X offset of the icon slot's right edge, used as the start of owner-drawn text.
            int left = 0;
            if (SplitImage)
            {
                // hightlight sections of split image
                if (textActive)
                {
                    // The text section ends where the arrow section begins: with a width of 100,
                    // the outline spans x 0 to 77 and the arrow box starts at 77, so they share
                    // one border.
                    e.Graphics.FillRectangle(new SolidBrush(Color.Azure), 1, 1, ClientRectangle.Width - 24, ClientRectangle.Height - 2);
                    e.Graphics.DrawRectangle(activeBorderPen, 0, 0, ClientRectangle.Width - 23, ClientRectangle.Height - 1);
                }
                else if (textMouseOver)
                {
                    e.Graphics.FillRectangle(hoverBrush, 1, 1, ClientRectangle.Width - 23, ClientRectangle.Height - 2);
                }

                if (flyoutActive)
                {
                    e.Graphics.FillRectangle(hoverBrush, ClientRectangle.Width - 22, 1, 21, ClientRectangle.Height - 2);
                    e.Graphics.DrawRectangle(activeBorderPen, ClientRectangle.Width - 23, 0, 22, ClientRectangle.Height - 1);

                    e.Graphics.DrawImage(Resource.Arrow_active, ClientRectangle.Width - 14, (ClientRectangle.Height / 2) - 4);
                }
                else if (imageMouseOver)
                {
                    e.Graphics.FillRectangle(hoverBrush, ClientRectangle.Width - 22, 1, 21, ClientRectangle.Height - 2);
                    e.Graphics.DrawImage(Resource.Arrow_hover, ClientRectangle.Width - 14, (ClientRectangle.Height / 2) - 4);
                }
                else
                {
                    e.Graphics.DrawImage(Resource.Arrow, ClientRectangle.Width - 14, (ClientRectangle.Height / 2) - 4);
                }

                // show split image separator if visible/default
                if ((textMouseOver || imageMouseOver) && !(textActive || flyoutActive) && SplitImageSeparatorVisible)
                {
                    e.Graphics.DrawLine(hoverBorderPen, ClientRectangle.Width - 23, 0, ClientRectangle.Width - 23, ClientRectangle.Height - 1);
                }

                // 16 by 16 icon slot at x 7, vertically centred; a height of 28 puts it at y 6.
                var rect = new RectangleF(7, (ClientRectangle.Height / 2) - 8, 16, 16);
                if (CommandImage != null)
                {
                    // Calculate image width
                    var ratio = (float)CommandImage.Width / CommandImage.Height;
                    // Keeps the aspect ratio at the slot height: a 32 by 16 image gives ratio 2
                    // and is drawn 32 wide and 16 high.
                    var imageRectangle = new RectangleF(rect.X, rect.Y, rect.Height * ratio, rect.Height);
                    // Only PixelOffsetMode is saved here and restored after drawing.
                    var previousInterpolationMode = e.Graphics.PixelOffsetMode;

                    e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
                    e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    e.Graphics.DrawImage(CommandImage, imageRectangle);
                    e.Graphics.PixelOffsetMode = previousInterpolationMode;
                }

                // Always 23 in split mode, whether or not a CommandImage exists.
                left += (int)(rect.Left + rect.Width);
            }

            // clear left offset if too small for icon
            if (ClientRectangle.Width < 60 || !ShowIcon)
            {
                // Text then starts at x 6 instead of 29.
                left = 0;
            }

            // if drawable text exists and .Text is null
            if (string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(ownerDrawText))
            {
                // Characters whose start x would pass this limit are not laid out.
                int sectionWidth = Width - 32;
                bool exceeds = false;
                var pos = new System.Collections.Generic.List<float>();
                // quickly measure which characters will be drawn
                // and their respective X-axis positions
                float y = (ClientRectangle.Height - Font.Height) / 2;
                float x = left + 6;
                foreach (char c in ownerDrawText)
                {
                    // Stops at the first character starting past the limit; every earlier
                    // character keeps its start x in pos.
                    if (x > sectionWidth)
                    {
                        exceeds = true;
                        break;
                    }
                    pos.Add(x);

                    // letters have some inevitable bookended padding, we cut from the right side
                    // in attempts to compensate and give more negative space preference.
                    x += e.Graphics.MeasureString(c.ToString(), Font, sectionWidth, stringFormat).Width - 0.3f;
                }

                // Keeps two fewer characters than positions so the ellipsis fits: 10 positions
                // give 8 characters plus the ellipsis. Math.Max keeps the length at zero or more
                // when fewer than two positions fit.
                var text = exceeds ? ownerDrawText.Substring(0, Math.Max(0, pos.Count - 2)) + "…" : ownerDrawText;
                using (Brush fontBrush = new SolidBrush(ForeColor))
                {
                    // Bounded by both counts because text without truncation has one position per
                    // character, while truncated text is shorter than pos.
                    for (int i = 0; i < text.Length && i < pos.Count; i++)
                    {
                        e.Graphics.DrawString(text[i].ToString(), Font, fontBrush, pos[i], y, stringFormat);
                    }
                }

                // if hovered, show tooltip of full text
                toolTip.SetToolTip(this, textMouseOver && exceeds ? ownerDrawText : null);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // A release with no press seen here is first passed to the base as a press, then
            // restored and passed on as a release, so the base button sees a whole click.
            if (m.Msg == NativeMethods.WM_LBUTTONUP)
            {
                if (!lbuttonDown)
                {
                    // come around again as a mouse down message
                    m.Msg = NativeMethods.WM_LBUTTONDOWN;
                    base.WndProc(ref m);
                    m.Msg = NativeMethods.WM_LBUTTONUP;
                }
                lbuttonDown = false;
            }
            else if (m.Msg == NativeMethods.WM_LBUTTONDOWN)
            {
                // track if mouse was down during button press
                lbuttonDown = true;
            }

            base.WndProc(ref m);

            // on mouse activation, keep the click instead of discarding it
            if (m.Msg == NativeMethods.WM_MOUSEACTIVATE)
            {
                // Keeps the activation but not the discard of the mouse message, so the click that
                // activates the window also presses the button.
                if (m.Result == (IntPtr)NativeMethods.MA_ACTIVATEANDEAT)
                    m.Result = (IntPtr)NativeMethods.MA_ACTIVATE;
                else if (m.Result == (IntPtr)NativeMethods.MA_NOACTIVATEANDEAT)
                    m.Result = (IntPtr)NativeMethods.MA_NOACTIVATE;
            }

        }

        private void NoSelectButton_MouseMove(object sender, MouseEventArgs e)
        {
            if (SplitImage)
            {
                if (SplitImageSeparatorVisible)
                {
                    // if mouse is hovering over command text or image
                    bool onText;
                    bool onImage;
                    // The right 24 pixels count as the arrow section; with a width of 100, x 76
                    // and above is the arrow.
                    if (e.X >= Width - 24)
                    {
                        Cursor = Cursors.Default;
                        onText = false;
                        onImage = true;
                    }
                    else
                    {
                        Cursor = Cursors.IBeam;
                        onText = true;
                        onImage = false;
                    }

                    // trigger repaint if change in hover states
                    if (onText != textMouseOver || onImage != imageMouseOver)
                    {
                        Invalidate();
                    }
                    textMouseOver = onText;
                    imageMouseOver = onImage;
                }
                else
                {
                    textMouseOver = true;
                    imageMouseOver = true;
                }
            }
            else
            {
                // Outside split mode, hover only changes the border colour and, if set, the image.
                FlatAppearance.BorderColor = hoverBorderColor;

                if (HoverImage != null)
                {
                    Image = HoverImage;
                }
            }
        }

        private void NoSelectButton_MouseLeave(object sender, EventArgs e)
        {
            // Clears both hover flags and restores the resting border; if RegularImage is null,
            // the last image set stays.
            Cursor = Cursors.Default;
            textMouseOver = false;
            imageMouseOver = false;
            FlatAppearance.BorderColor = borderColor;

            if (RegularImage != null)
            {
                Image = RegularImage;
            }
        }
    }
}
