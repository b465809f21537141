/*
 * A flat button split into a main area and an arrow zone 24 pixels wide at its right edge. A mouse
 * click in the arrow zone positions and shows the Flyout form beside the button, marks the flyout
 * active until that form deactivates, and raises ShowFlyout; any other click is a normal Click.
 * Mouse moves track which zone is hovered. OnPaint layers the highlight or hover background, the
 * arrow image for its state, an optional separator, a scaled icon and, when Text is empty,
 * OwnerDrawText drawn one character at a time with an ellipsis when it does not fit. WndProc pairs
 * stray button-up messages with a synthetic down and changes the mouse activation result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriteZa.Win32;
using Point = System.Drawing.Point;

namespace BriteZa.SmartUi
{
    public class FlyoutButton : Button
    {
        private Image image;
        /// <summary>
        /// Highlight flag behind the Focus property. It changes painting only, not keyboard focus.
        /// </summary>
        private bool focus;
        private bool flyoutActive;
        private bool isMouseOverText;
        private bool isMouseOverArrow;
        private bool isMouseOver;
        /// <summary>
        /// Whether a left-button down has been seen since the last up. WndProc uses it to pair the
        /// messages.
        /// </summary>
        private bool lbuttonDown;
        private string ownerDrawText;
        private IContainer components;

        private readonly Bitmap arrow = Resource.Arrow;
        private readonly Bitmap arrowActive = Resource.Arrow_active;
        private readonly Bitmap arrowHover = Resource.Arrow_hover;
        private readonly Brush mouseOverBrush = new SolidBrush(System.Drawing.Color.FromArgb(235, 235, 235));
        private readonly Pen activeBorderPen = new Pen(System.Drawing.Color.FromArgb(102, 102, 102));
        /// <summary>
        /// The constructor adds MeasureTrailingSpaces, so a space measured alone still has a width
        /// when OwnerDrawText is laid out one character at a time.
        /// </summary>
        private readonly StringFormat stringFormat = StringFormat.GenericTypographic;
        private readonly ToolTip toolTip = new ToolTip();

        public bool ShowIcon { get; set; } = true;

        public bool SplitImageSeparatorVisible { get; set; } = true;

        public FlyoutButton()
        {
            InitializeComponent();
            base.FlatStyle = FlatStyle.Flat;
            FlatAppearance = new FlatButtonAppearance(this);
            FlatAppearance.BorderColor = Color.Gray_xD9;
            // The button starts out unable to take focus. The Selectable property can turn this
            // style back on.
            SetStyle(ControlStyles.Selectable, false);
            stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoClip;
        }

        public event EventHandler ShowFlyout;

        public event EventHandler MouseOverChanged;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FlatStyle FlatStyle => base.FlatStyle;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FlatButtonAppearance FlatAppearance { get; }

        public Form_ExStyle Flyout { get; set; }

        public bool IsMouseOver
        {
            get
            {
                return isMouseOver;
            }
            private set
            {
                if (isMouseOver != value)
                {
                    isMouseOver = value;
                    OnMouseOverChanged(EventArgs.Empty);
                }
            }
        }

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                Invalidate();
            }
        }

        public string OwnerDrawText
        {
            get
            {
                return ownerDrawText;
            }
            set
            {
                ownerDrawText = value;
                // Raises TextChanged even though Text is unchanged. The string is drawn only while
                // Text is empty.
                OnTextChanged(EventArgs.Empty);
                Invalidate();
            }
        }

        public bool Selectable
        {
            get { return GetStyle(ControlStyles.Selectable); }
            set { SetStyle(ControlStyles.Selectable, value); }
        }

        public bool Focus
        {
            get { return focus; }
            set
            {
                if (focus != value)
                {
                    focus = value;
                    Invalidate();
                }
            }
        }

        public bool FlyoutActive
        {
            get { return flyoutActive; }
            set
            {
                if (flyoutActive != value)
                {
                    flyoutActive = value;
                    Invalidate();
                }
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // Only a mouse click in the rightmost 24 pixels opens the flyout. Keyboard or
            // programmatic clicks carry no MouseEventArgs and take the plain path. Click handlers
            // run before the flyout is shown, and ShowFlyout is raised after it.
            if (Flyout != null && e is MouseEventArgs mouse && mouse.X >= Width - 24)
            {
                FlyoutActive = true;
                // Targets 9 pixels right of the button and 13 above its middle. A 200 by 30 button
                // gives (209, 2) in client coordinates, which is converted to screen coordinates
                // and passed with the flyout's size through CheckScreenEdges.
                Point point = new Point(Width + 9, (Height / 2) - 13);
                Flyout.Location = Flyout.Owner.CheckScreenEdges(PointToScreen(point), Flyout.Size);
                // Deactivate clears FlyoutActive, so the arrow zone is drawn as active until the
                // flyout loses activation.
                Flyout.Deactivate += Flyout_Deactivate;
                base.OnClick(e);
                Flyout.Show();
                OnShowFlyout(e);
            }
            else
            {
                base.OnClick(e);
            }
        }

        protected virtual void OnMouseOverChanged(EventArgs e)
        {
            MouseOverChanged?.Invoke(this, e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The highlight takes precedence over text hover in the main area. Both leave the
            // 22-pixel arrow zone for the next block.
            if (focus)
            {
                e.Graphics.FillRectangle(new SolidBrush(System.Drawing.Color.Azure), 1, 1, ClientRectangle.Width - 24, ClientRectangle.Height - 2);
                e.Graphics.DrawRectangle(activeBorderPen, 0, 0, ClientRectangle.Width - 23, ClientRectangle.Height - 1);
            }
            else if (isMouseOverText)
            {
                e.Graphics.FillRectangle(mouseOverBrush, 1, 1, ClientRectangle.Width - 23, ClientRectangle.Height - 2);
            }
            if (flyoutActive)
            {
                e.Graphics.FillRectangle(mouseOverBrush, ClientRectangle.Width - 22, 1, 21, ClientRectangle.Height - 2);
                e.Graphics.DrawRectangle(activeBorderPen, ClientRectangle.Width - 23, 0, 22, ClientRectangle.Height - 1);
                e.Graphics.DrawImage(arrowActive, ClientRectangle.Width - 14, ClientRectangle.Height / 2 - 4);
            }
            else if (isMouseOverArrow)
            {
                e.Graphics.FillRectangle(mouseOverBrush, ClientRectangle.Width - 22, 1, 21, ClientRectangle.Height - 2);
                e.Graphics.DrawImage(arrowHover, ClientRectangle.Width - 14, ClientRectangle.Height / 2 - 4);
            }
            else
            {
                e.Graphics.DrawImage(arrow, ClientRectangle.Width - 14, ClientRectangle.Height / 2 - 4);
            }

            // The separator at x Width − 23 appears only while the button is hovered, not
            // highlighted and not showing its flyout.
            if (SplitImageSeparatorVisible && IsMouseOver && !focus && !flyoutActive)
            {
                e.Graphics.DrawLine(new Pen(FlatAppearance.BorderColor), ClientRectangle.Width - 23, 0, ClientRectangle.Width - 23, ClientRectangle.Height - 1);
            }

            int x = 0;
            if (ShowIcon)
            {
                // The 16-pixel icon slot is used only on buttons wider than 59 pixels. The text
                // then starts after the slot even when Image is null.
                if (ClientRectangle.Width > 59)
                {
                    Rectangle rectangle = new Rectangle(7, ClientRectangle.Height / 2 - 8, 16, 16);
                    if (Image != null)
                    {
                        // Scales the image to 16 pixels high keeping its aspect ratio, or to 16
                        // wide if that would be wider. A 32 by 16 image (ratio 2) becomes 16 by 8,
                        // and on a 30-high button it is placed at y floor(22 / 2) = 11.
                        float ratio = (float)Image.Width / Image.Height;
                        RectangleF rectangleF = new RectangleF(rectangle.X, rectangle.Y, rectangle.Height * ratio, rectangle.Height);
                        if (rectangleF.Width > 16)
                        {
                            rectangleF.Width = 16;
                            rectangleF.Height = rectangleF.Width / ratio;
                            rectangleF.Y = (float)Math.Floor((ClientRectangle.Height - rectangleF.Height) / 2);
                        }
                        PixelOffsetMode mode = e.Graphics.PixelOffsetMode;
                        e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
                        e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                        e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
                        e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        e.Graphics.DrawImage(Image, rectangleF);
                        e.Graphics.PixelOffsetMode = mode;
                    }
                    x += rectangle.Left + rectangle.Width;
                }
            }
            if (string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(ownerDrawText))
            {
                // The text must end 32 pixels before the right edge, which keeps it clear of the
                // arrow zone.
                int width = Width - 32;
                bool isTooLong = false;
                List<float> markers = new List<float>();
                float y = (ClientRectangle.Height - Font.Height) / 2F;
                float drawX = x + 6F;
                // Records each character's x and advances by its measured width less 0.3, which
                // tightens the spacing. It stops at the first character whose start lies beyond
                // the limit.
                foreach (char c in ownerDrawText)
                {
                    if (drawX > width)
                    {
                        isTooLong = true;
                        break;
                    }
                    markers.Add(drawX);
                    drawX += e.Graphics.MeasureString(c.ToString(), Font, width, stringFormat).Width + -0.3F;
                }
                // When the text is cut, it keeps all but the last two recorded characters and
                // appends an ellipsis. With 10 recorded positions, 8 characters are drawn and the
                // ellipsis lands at the ninth position.
                string text = isTooLong ? ownerDrawText.Substring(0, Math.Max(0, markers.Count - 2)) + "…" : ownerDrawText;
                using (Brush brush = new SolidBrush(ForeColor))
                {
                    for (int i = 0; i < text.Length && i < markers.Count; i++)
                    {
                        e.Graphics.DrawString(text[i].ToString(), Font, brush, markers[i], y, stringFormat);
                    }
                }
                // Runs on every paint. The full text becomes the tooltip only while the text area
                // is hovered and the text was cut; otherwise null clears the tooltip.
                toolTip.SetToolTip(this, isMouseOverText & isTooLong ? ownerDrawText : null);
            }
        }

        protected virtual void OnShowFlyout(EventArgs e)
        {
            ShowFlyout?.Invoke(this, e);
        }

        /// <summary>
        /// A left-button up with no down seen since the
        /// last up is preceded by a synthesized down, so the base Button processes a complete press
        /// and can raise Click.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == (int)WM.LeftButtonUp)
            {
                if (!lbuttonDown)
                {
                    // Only Msg is changed, so the synthetic down keeps the up's wParam and lParam,
                    // including its coordinates.
                    m.Msg = (int)WM.LeftButtonDown;
                    base.WndProc(ref m);
                    m.Msg = (int)WM.LeftButtonUp;
                }
                // Cleared on every up, so the next up that arrives without its own down gets
                // paired again.
                lbuttonDown = false;
            }
            else if (m.Msg == (int)WM.LeftButtonDown)
            {
                lbuttonDown = true;
            }
            base.WndProc(ref m);

            // The WM_MOUSEACTIVATE "eat" results 2 and 4 become their non-eat forms 1 and
            // 3, so a click that activates the window still reaches the button.
            if (m.Msg == (int)WM.MouseActivate)
            {
                if (m.Result == (IntPtr)2)
                {
                    m.Result = (IntPtr)1;
                }
                else if (m.Result == (IntPtr)4)
                {
                    m.Result = (IntPtr)3;
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs mevent)
        {
            base.OnMouseMove(mevent);
            // Both flags start true. With the separator hidden, both zones paint as hovered
            // everywhere and the cursor is left unchanged.
            bool isMouseOverText = true;
            bool isMouseOverArrow = true;
            if (SplitImageSeparatorVisible)
            {
                // The 24-pixel threshold matches OnClick, so the zone painted as hovered is the
                // one that opens the flyout.
                if (mevent.X >= Width - 24)
                {
                    Cursor = Cursors.Default;
                    isMouseOverText = false;
                    isMouseOverArrow = true;
                }
                else
                {
                    Cursor = Cursors.IBeam;
                    isMouseOverText = true;
                    isMouseOverArrow = false;
                }
            }
            // Repaints only when a zone flag changes. IsMouseOver raises MouseOverChanged only
            // when its value changes, which means once per entry.
            if (isMouseOverText != this.isMouseOverText || isMouseOverArrow != this.isMouseOverArrow)
            {
                Invalidate();
            }
            this.isMouseOverText = isMouseOverText;
            this.isMouseOverArrow = isMouseOverArrow;
            IsMouseOver = true;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            Cursor = Cursors.Default;
            isMouseOverText = false;
            isMouseOverArrow = false;
            IsMouseOver = false;
        }

        private void Flyout_Deactivate(object sender, EventArgs e)
        {
            FlyoutActive = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            ResumeLayout(false);
        }
    }
}
